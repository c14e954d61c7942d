using System.Collections.Generic;
using System.Linq;
using Solmetix.Common.Utilities.Table;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// Applies the table panel's changes to the selected tables of the open project, at the rows
    /// and columns of their selected cells. The selection is the table panel's DesignElements.
    /// There is no undo here (the design desk keeps it), so the save-undo flags change nothing.
    /// </summary>
    public class TableChangeManager : ITableChangeManager
    {
        public IEnumerable<IDesignElement> Selection { get; set; }

        private IEnumerable<TableElement> Tables
        {
            get { return Selection == null ? Enumerable.Empty<TableElement>() : Selection.OfType<TableElement>().ToList(); }
        }

        /// <summary>
        /// The rows or columns of a table's selected cells.
        /// </summary>
        private static List<int> Selected(TableElement table, bool isRow)
        {
            return table.SelectedItems.Select(cell => isRow ? cell.Row : cell.Column).Distinct().OrderBy(i => i).ToList();
        }

        public void AddRow(TableInsertLocation tableInsertLocation)
        {
            Add(true, tableInsertLocation);
        }

        public void AddColumn(TableInsertLocation tableInsertLocation)
        {
            Add(false, tableInsertLocation);
        }

        public void DeleteRowFromTable()
        {
            Delete(true);
        }

        public void DeleteColumnFromTable()
        {
            Delete(false);
        }

        public void AutoDistributeTableRowHeight()
        {
            foreach (TableElement table in Tables)
            {
                table.AutoDistributeHeight();
            }
        }

        public void AutoDistributeTableColumnWidth()
        {
            foreach (TableElement table in Tables)
            {
                table.AutoDistributeWidth();
            }
        }

        public void ChangeTableRowHeight(double rowHeight, bool saveRowHeightUndo)
        {
            ChangeSize(true, rowHeight);
        }

        public void ChangeTableColumnWidth(double columnWidth, bool saveColumnWidthUndo)
        {
            ChangeSize(false, columnWidth);
        }

        /// <summary>
        /// A row or column goes before the first or after the last of the selected ones.
        /// </summary>
        private void Add(bool isRow, TableInsertLocation location)
        {
            foreach (TableElement table in Tables)
            {
                List<int> selected = Selected(table, isRow);
                if (selected.Any())
                {
                    table.Insert(isRow, location == TableInsertLocation.Before ? selected.First() : selected.Last() + 1);
                }
            }
        }

        /// <summary>
        /// Deletes the selected rows or columns, last first; a table keeps at least one.
        /// </summary>
        private void Delete(bool isRow)
        {
            foreach (TableElement table in Tables)
            {
                foreach (int index in Enumerable.Reverse(Selected(table, isRow)))
                {
                    if ((isRow ? table.TableData.Rows : table.TableData.Columns) > 1)
                    {
                        table.Delete(isRow, index);
                    }
                }
            }
        }

        private void ChangeSize(bool isRow, double size)
        {
            foreach (TableElement table in Tables)
            {
                foreach (int index in Selected(table, isRow))
                {
                    table.SetSize(isRow, index, size);
                }
            }
        }
    }
}
