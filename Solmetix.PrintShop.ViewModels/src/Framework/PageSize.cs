/*
 * Describes one print media size by its System.Printing media name, width, height and display
 * name, all fixed at construction. Equality, hashing and ordering go by display name alone, so
 * sizes sharing a name but not dimensions count as equal.
 */
using System;
using System.Printing;

namespace Solmetix.PrintShop.ViewModels.Framework
{
    public class PageSize : IComparable
    {
        private PageMediaSizeName _pageMediaSizeName;
        private double _width;
        private double _height;
        private string _displayName;

        public PageMediaSizeName PageMediaSizeName
        {
            get { return _pageMediaSizeName; }
        }
        public double Width
        {
            get { return _width; }
        }
        public double Height
        {
            get { return _height; }
        }
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// displayName must be non-null, since CompareTo, Equals and GetHashCode call methods on
        /// it.
        /// </summary>
        public PageSize(PageMediaSizeName pageMediaSizeName, double width, double height, string displayName)
        {
            _pageMediaSizeName = pageMediaSizeName;
            _width = width;
            _height = height;
            _displayName = displayName;
        }

        #region Overrides

        public override string ToString()
        {
            return _displayName;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Stays null when obj is null or not a PageSize; string.CompareTo(null) then returns a
            // positive value, so this instance sorts after such objects.
            string otherDisplayName = null;

            PageSize otherPageSize = obj as PageSize;
            if (otherPageSize != null)
            {
                otherDisplayName = otherPageSize._displayName;
            }

            return _displayName.CompareTo(otherDisplayName);
        }

        #endregion

        #region Equatable

        public override bool Equals(object obj)
        {
            PageSize paperSize = obj as PageSize;

            // String.Equals here is an ordinal, case-sensitive match.
            return paperSize != null && _displayName.Equals(paperSize._displayName);
        }
        public override int GetHashCode()
        {
            // Hashing the same field Equals compares keeps equal instances in the same hash
            // bucket.
            return _displayName.GetHashCode();
        }

        #endregion
    }
}
