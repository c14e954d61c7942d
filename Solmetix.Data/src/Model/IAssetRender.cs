/*
 * Pairs a settable byte array with a read-only flag reporting whether it is loaded.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetRender
	{
		byte[] RenderBlob { get; set; }

		bool RenderBlobLoaded { get; }
	}
}
