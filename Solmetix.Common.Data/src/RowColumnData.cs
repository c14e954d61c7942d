/*
 * Holds a table layout as a list of row heights and a list of column widths, both exposed directly
 * through properties. The copy constructor builds new lists with the same values, so later edits
 * to one instance's lists do not reach the other. The property setters, by contrast, store the
 * caller's list itself.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class RowColumnData
    {
        private List<Double> _columnWidths;
        private List<Double> _rowHeights;

        #region Constructor region
        public RowColumnData()
        {
            _columnWidths = new List<Double>();
            _rowHeights = new List<Double>();
        }

        public RowColumnData(RowColumnData data)
        {
            _columnWidths = new List<Double>(data._columnWidths);
            _rowHeights = new List<Double>(data._rowHeights);
        }
        #endregion

        #region Property region
        public List<Double> RowHeights
        {
            get
            {
                return _rowHeights;
            }
            set
            {
                _rowHeights = value;
            }
        }
        public List<Double> ColumnWidths
        {
            get
            {
                return _columnWidths;
            }
            set
            {
                _columnWidths = value;
            }
        }
        #endregion
    }
}
