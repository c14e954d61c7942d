/*
 * Declares the contract for a table laid out on a grid. It extends IGrid with row and column
 * counts, the cell list, border styling and cell backgrounds. It also declares operations that
 * insert, delete and auto-size rows and columns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements.TableSupport
{
    public interface ITableGrid : IGrid
    {
        /// <summary>
        /// Handlers receive plain EventArgs, so the event carries no details about the edit.
        /// </summary>
        event System.EventHandler<System.EventArgs> TableEditEnding;

        int Rows { get; }

        int Columns { get; }

        List<ITableCell> Cells { get; }

        double TableBorderThickness { get; set; }

        Brush TableBorderBrush { get; set; }

        bool IsSingleTableCellSelected { get; }
        void ChangeCellBackgrounds(Brush brush);

        List<ImageBrush> GetCellBackgrounds();

        int GetCellImageBackgroundCount();

        /// <summary>
        /// Row and column edits that take a position work relative to an existing row or column
        /// index.
        /// </summary>
        void AddRowBelow(int cellRowPosition);

        void AddRowAbove(int cellRowPosition);

        void DeleteRow(int cellRowPosition);

        /// <summary>
        /// These two column inserts take no position, unlike AddColumnAfter and AddColumnBefore.
        /// </summary>
        void InsertColumnAtEnd();

        void InsertColumnAtBeginning();

        void AddColumnAfter(int cellColumnPosition);

        void AddColumnBefore(int cellColumnPosition);

        void DeleteColumn(int cellColumnPosition);
        void AutoDistributeHeight();
        void AutoDistributeWidth();
        void SetAutoSize();

        /// <summary>
        /// Exposes the underlying WPF row and column definition collections directly.
        /// </summary>
        RowDefinitionCollection RowDefinitions { get; }
        ColumnDefinitionCollection ColumnDefinitions { get; }
    }
}
