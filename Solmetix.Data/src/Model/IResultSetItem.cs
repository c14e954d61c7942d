/*
 * Exposes two read-only unsigned indexes: one within the result set, one within a page.
 */
namespace Solmetix.Data.Model
{
	public interface IResultSetItem
	{
		uint ResultSetIndex { get; }

		uint ResultPageIndex { get; }
	}
}
