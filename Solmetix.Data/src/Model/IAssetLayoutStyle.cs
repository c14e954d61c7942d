/*
 * Holds an orientation and counts of vertical and horizontal folds.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetLayoutStyle
	{
		EnumOrientation	Orientation			{ get; set; }
		long			VerticalFoldCount	{ get; set; }
		long			HorizontalFoldCount	{ get; set; }
	}
}
