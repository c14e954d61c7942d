/*
 * Places a facet by side, rotation, fold row and column, and spans, with a description.
 */
namespace Solmetix.Data.Model
{
	public interface IAssetFacetLayout
	{
		long Side { get; set; }
		double FacetRotation { get; set; }
		long FoldColumnSpan { get; set; }
		long FoldRowSpan { get; set; }
		long FoldColumn { get; set; }
		long FoldRow { get; set; }
		string Description { get; set; }
	}
}
