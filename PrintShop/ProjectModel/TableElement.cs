using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements.TableSupport;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// A table of the open project over its TableData: its cells, the cells selected, and the rows
    /// and columns that the table change manager adds, removes and sizes. A row's height and a
    /// column's width are kept in the data's RowColumnCollection. Every change raises
    /// PropertyChanged, on which the table panel reads the selection again.
    /// </summary>
    public class TableElement : DesignElement, ITableElement, IGrid
    {
        private List<TableCell> _cells = new List<TableCell>();

        public TableElement(TableData data)
            : base(data)
        {
            SelectedItems = new List<ITableCell>();
            Refresh();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<EventArgs> SelectedItemsChanged;

        public TableData TableData
        {
            get { return (TableData)Data; }
        }

        public List<TableCell> Cells
        {
            get { return _cells; }
        }

        public List<ITableCell> SelectedItems { get; private set; }

        public IGrid Grid
        {
            get { return this; }
        }

        List<IRichTextCell> IGrid.Cells
        {
            get { return _cells.Cast<IRichTextCell>().ToList(); }
        }

        List<IRichTextCell> IGrid.SelectedItems
        {
            get { return SelectedItems.Cast<IRichTextCell>().ToList(); }
        }

        public void Select(IEnumerable<ITableCell> cells)
        {
            SelectedItems = cells.ToList();
            if (SelectedItemsChanged != null)
            {
                SelectedItemsChanged(this, EventArgs.Empty);
            }
            OnPropertyChanged("SelectedItems");
        }

        /// <summary>
        /// The heights of the rows (isRow) or the widths of the columns.
        /// </summary>
        public List<double> Sizes(bool isRow)
        {
            return isRow ? TableData.RowColumnCollection.RowHeights : TableData.RowColumnCollection.ColumnWidths;
        }

        /// <summary>
        /// A row's height or a column's width; NaN where the data holds none (a table read from an
        /// older project keeps one size for each group of merged rows or columns).
        /// </summary>
        public double GetSize(bool isRow, int index)
        {
            List<double> sizes = Sizes(isRow);
            return index >= 0 && index < sizes.Count ? sizes[index] : double.NaN;
        }

        public void SetSize(bool isRow, int index, double size)
        {
            List<double> sizes = Sizes(isRow);
            if (index >= 0 && index < sizes.Count)
            {
                sizes[index] = size;
                OnPropertyChanged(isRow ? "RowHeight" : "ColumnWidth");
            }
        }

        /// <summary>
        /// Inserts an empty row or column at index: the cells at and after it move on by one.
        /// </summary>
        public void Insert(bool isRow, int index)
        {
            List<double> sizes = Sizes(isRow);
            sizes.Insert(Math.Min(index, sizes.Count), isRow ? TableData.DefaultRowHeight : TableData.DefaultColumnWidth);
            foreach (CellData cell in TableData.Cells)
            {
                if (isRow && cell.Row >= index)
                {
                    cell.Row++;
                }
                else if (!isRow && cell.Column >= index)
                {
                    cell.Column++;
                }
            }

            for (int i = 0; i < (isRow ? TableData.Columns : TableData.Rows); i++)
            {
                TableData.Cells.Add(isRow ? new CellData(index, i) : new CellData(i, index));
            }
            if (isRow)
            {
                TableData.Rows++;
            }
            else
            {
                TableData.Columns++;
            }
            Refresh();
        }

        /// <summary>
        /// Removes the row or column at index with its cells: the cells after it move back by one.
        /// </summary>
        public void Delete(bool isRow, int index)
        {
            TableData.Cells.RemoveAll(cell => (isRow ? cell.Row : cell.Column) == index);
            foreach (CellData cell in TableData.Cells)
            {
                if (isRow && cell.Row > index)
                {
                    cell.Row--;
                }
                else if (!isRow && cell.Column > index)
                {
                    cell.Column--;
                }
            }

            List<double> sizes = Sizes(isRow);
            if (index < sizes.Count)
            {
                sizes.RemoveAt(index);
            }
            if (isRow)
            {
                TableData.Rows--;
            }
            else
            {
                TableData.Columns--;
            }
            Refresh();
        }

        /// <summary>
        /// Gives every row the same height, keeping the table's height.
        /// </summary>
        public void AutoDistributeHeight()
        {
            AutoDistribute(true);
        }

        /// <summary>
        /// Gives every column the same width, keeping the table's width.
        /// </summary>
        public void AutoDistributeWidth()
        {
            AutoDistribute(false);
        }

        public void ApplyTableBorderThickness(double thickness)
        {
            TableData.BorderThickness = thickness;
        }

        public void ApplyTableBorderBrush(Brush borderBrush)
        {
            TableData.BorderBrush = BrushData.From(borderBrush);
        }

        private void AutoDistribute(bool isRow)
        {
            List<double> sizes = Sizes(isRow);
            if (sizes.Count > 0)
            {
                double size = sizes.Sum() / sizes.Count;
                for (int i = 0; i < sizes.Count; i++)
                {
                    sizes[i] = size;
                }
                OnPropertyChanged(isRow ? "RowHeight" : "ColumnWidth");
            }
        }

        /// <summary>
        /// Orders the cells row by row again, keeps the cells that stay and the selected ones among
        /// them, and makes cells for the new data.
        /// </summary>
        private void Refresh()
        {
            TableData.Cells.Sort((a, b) => a.Row != b.Row ? a.Row.CompareTo(b.Row) : a.Column.CompareTo(b.Column));
            _cells = TableData.Cells.Select(data => _cells.FirstOrDefault(cell => cell.Data == data) ?? new TableCell(this, data)).ToList();
            OnPropertyChanged("Cells");
            Select(SelectedItems.Where(cell => _cells.Contains(cell)));
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Design desk (not in the tree)

        public void SetDefaults(TableData defaults) { throw new NotSupportedException(); }
        public void Edit(int row, int column) { throw new NotSupportedException(); }
        public List<ImageBrush> GetCellBackgrounds() { throw new NotSupportedException(); }
        public void SetAutoSize() { throw new NotSupportedException(); }

        #endregion
    }
}
