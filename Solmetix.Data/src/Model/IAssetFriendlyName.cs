/*
 * Gives an asset a single settable display string named FriendlyName.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetFriendlyName
	{
		string FriendlyName { get; set; }
	}
}
