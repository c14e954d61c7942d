/*
 * Holds one table cell's row and column, its background brush and its content as raw bytes, with
 * constructors for an empty cell, a new cell and a copy.
 */
using System;
using System.Windows.Media;

namespace Solmetix.Common.Data
{
    public class CellData
    {
        /// <summary>
        /// Leaves CellBackground null, unlike the row-and-column constructor, which starts it
        /// transparent.
        /// </summary>
        public CellData() { }

        public CellData(int row, int column)
        {
            Row = row;
            Column = column;

            CellBackground = BrushData.From(Brushes.Transparent);
            FlowDocumentData = null;
        }

        public CellData(CellData data)
        {
            Copy(data);
        }

        private void Copy(CellData data)
        {
            Row = data.Row;
            Column = data.Column;
            CellBackground = data.CellBackground;
            // The copy shares the same byte array, so changing its contents changes both cells.
            FlowDocumentData = data.FlowDocumentData;
        }

        public int Row { get; set; }
        public int Column { get; set; }

        public BrushData CellBackground { get; set; }

        public Byte[] FlowDocumentData { get; set; }
    }
}
