/*
 * Wraps one CellData as a cell of its TableElement. The cell's own place is read from and written
 * to the data. Row height and column width are looked up by that place in the table's shared size
 * lists, so every cell of a row reports and changes the same height. TableElement builds these
 * cells in Refresh and reuses the one whose Data is the same CellData object, so a cell keeps its
 * identity and selection across inserts and deletes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements.TableSupport;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// A cell of a table of the open project over its CellData: its place, and the height of its
    /// row and the width of its column in the table. Its text is a rich-text document that only the
    /// design desk's cell editor shows and edits: those members throw NotSupportedException.
    /// </summary>
    public class TableCell : ITableCell
    {
        /// <summary>
        /// The owner whose size lists RowHeight and ColumnWidth index; being readonly, a cell never
        /// moves to another table.
        /// </summary>
        private readonly TableElement _table;

        public TableCell(TableElement table, CellData data)
        {
            _table = table;
            Data = data;
        }

        /// <summary>
        /// Set only in the constructor; TableElement.Refresh matches cells to data by this
        /// reference.
        /// </summary>
        public CellData Data { get; private set; }

        public int Row
        {
            get { return Data.Row; }
            // Writes the data alone; the table reorders its cells by row and column only in
            // Refresh, which its Insert and Delete call after shifting places.
            set { Data.Row = value; }
        }

        public int Column
        {
            get { return Data.Column; }
            set { Data.Column = value; }
        }

        public double RowHeight
        {
            // NaN when Row lies outside the table's row heights, as GetSize returns; the setter
            // then changes nothing and raises nothing.
            get { return _table.GetSize(true, Row); }
            set { _table.SetSize(true, Row, value); }
        }

        public double ColumnWidth
        {
            get { return _table.GetSize(false, Column); }
            set { _table.SetSize(false, Column, value); }
        }

        public Brush Background
        {
            // Null when the data holds no background.
            get { return Data.CellBackground == null ? null : Data.CellBackground.CreateBrush(true); }
            set { Data.CellBackground = BrushData.From(value); }
        }

        public bool IsEmpty
        {
            // True while the cell holds no text document.
            get { return Data.FlowDocumentData == null; }
        }

        public override string ToString()
        {
            // Place is zero-based, shown one-based: Row 0, Column 2 reads "Row 1, Column 3".
            return string.Format("Row {0}, Column {1}", Row + 1, Column + 1);
        }

        #region Cell editor (not in the tree)

        public Thickness GetDefaultThickness(int row, int column, double thicknessValue) { throw new NotSupportedException(); }
        public void ResetProperties() { throw new NotSupportedException(); }
        public ITableGrid Owner { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Thickness BorderThickness { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Brush BorderBrush { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool SnapsToDevicePixels { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool IsHitTestVisible { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public RichTextBox CellRichTextEditor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public double CellPadding { get { throw new NotSupportedException(); } }
        public Brush FontBrush { get { throw new NotSupportedException(); } }
        public FontFamily FontFamily { get { throw new NotSupportedException(); } }
        public double? FontSize { get { throw new NotSupportedException(); } }
        public bool IsBold { get { throw new NotSupportedException(); } }
        public bool IsItalic { get { throw new NotSupportedException(); } }
        public bool IsStrikethrough { get { throw new NotSupportedException(); } }
        public bool IsSubscript { get { throw new NotSupportedException(); } }
        public bool IsSuperscript { get { throw new NotSupportedException(); } }
        public bool IsUnderline { get { throw new NotSupportedException(); } }
        public TextAlignment TextAlignment { get { throw new NotSupportedException(); } }

        #endregion
    }
}
