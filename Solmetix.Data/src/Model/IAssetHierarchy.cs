
/*
 * Gives an asset a settable list of child Asset objects.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetHierarchy
	{
		System.Collections.Generic.List<Asset> Children
		{
			get;
			set;
		}
	}
}
