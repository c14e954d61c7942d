/*
 * Exposes a single settable string property named Data for an SVG path.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetSvgPath
	{
		string Data { get; set; }
	}
}
