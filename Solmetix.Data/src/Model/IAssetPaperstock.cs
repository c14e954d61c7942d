/*
 * Describes a paperstock as a sheet size in a measurement unit split into a grid of rows and
 * columns, with indents, gutters, flags and a layout Guid. It redeclares the inherited
 * AssociatedProjectType, which one implicit property satisfies, and Orientation has no setter.
 */
using System;

using Solmetix.Common.Data;


namespace Solmetix.Data.Model
{
    public interface IAssetPaperstock : IAssociatedProjectType
	{
		EnumMeasurementUnit	Unit				{ get; set; }
		double				PsWidth				{ get; set; }
		double				PsHeight			{ get; set; }
		long				NumRows				{ get; set; }
		long				NumCols				{ get; set; }
		double				TopIndent			{ get; set; }
		double				LeftIndent			{ get; set; }
		double				RowGutter			{ get; set; }
		double				ColumnGutter		{ get; set; }
		bool				IsCircular			{ get; set; }
		bool				IsDisabled			{ get; set; }
		Guid				UniqueLayoutGuid	{ get; set; }
        Guid AssociatedProjectType { get; set; }

		EnumOrientation		Orientation			{ get; }
	}
}
