using System;

namespace Solmetix.Common.Data
{
    /// <summary>
    /// Placement of one facet on a print sheet. No setter checks its range, so callers must keep
    /// Side 0-indexed and the fold values 1-indexed.
    /// </summary>
    public class FacetLayout
    {
        // These come from the input SKU.

        // The friendly name of the default facet. This is used to help identify exactly which 
        // facet is being laid out onto the sheet.
        protected string mDefaultFacetFriendlyName;

        // Which side this thing is placed on. Sides are 0-indexed.
        protected int mSide;

        // The rotation to apply to this thing. 0 is not rotated. 1 is 45CW, 2 is right 90CW, and 7 is 45CCW.
        protected int mRotation;

        // Fold row and column numbers are always 1-indexed.
        // Fold row for an item that spans multiple fold rows is its starting row.
        protected int mFoldRow;
        // Fold column for an item that spans multiple fold columns is its starting column.
        protected int mFoldCol;
        // Number of rows the item spans. Almost always 1, but when us using big sheetsize to print multiple sheets, can be > 1.
        protected int mFoldRowSpan;
        // Number of columns the item spans. Almost always 1, but when us using big sheetsize to print multiple sheets, can be > 1.
        protected int mFoldColSpan;

        // This is used to compile a map from the FacetLayouts called out by the SKU
        //    to the Facets that have been placed on the Layout. This way we can find the MinBleed for the Facet
        //    when laying out a Layout that has been made for us already, rather than by us. For example
        //    saved MI's or other tidbits. This could not be used in an RLD, because RLD's don't specify
        //    FacetLayouts at all. This is used for things like verifying that a file being edited by 
        //    Proofreader is legit.
        protected Guid mId;

        public FacetLayout()
        {
            // defaults
            mFoldColSpan = 1;
            // Spans start at 1 so a new layout covers exactly one fold cell. FoldRow and FoldCol
            // stay at 0, outside the 1-indexed range, until a caller sets them.
            mFoldRowSpan = 1;
            mSide = 0;
            mRotation = 0;
        }

        public FacetLayout( FacetLayout iFacetLayout )
        {
            // iFacetLayout must not be null; Copy reads from it straight away.
            Copy( iFacetLayout );
        }

        /// <summary>
        /// mId is not copied, so a copy keeps its own Id until one is assigned. The name string is
        /// shared by reference, but strings are immutable.
        /// </summary>
        protected void Copy( FacetLayout iFacetLayout )
        {
            mDefaultFacetFriendlyName = iFacetLayout.DefaultFacetFriendlyName;
            mSide = iFacetLayout.mSide;
            mRotation = iFacetLayout.mRotation;
            mFoldRow = iFacetLayout.mFoldRow;
            mFoldCol = iFacetLayout.mFoldCol;
            mFoldRowSpan = iFacetLayout.mFoldRowSpan;
            mFoldColSpan = iFacetLayout.mFoldColSpan;
        }

        public Guid Id
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
            }
        }

        public string DefaultFacetFriendlyName
        {
            get
            {
                return mDefaultFacetFriendlyName;
            }
            set
            {
                mDefaultFacetFriendlyName = value;
            }
        }
        
        public int Side
        {
            get
            {
                return mSide;
            }
            set
            {
                mSide = value;
            }
        }

        public int Rotation
        {
            get
            {
                return mRotation;
            }
            set
            {
                mRotation = value;
            }
        }

        public int FoldRow
        {
            get
            {
                return mFoldRow;
            }
            set
            {
                mFoldRow = value;
            }
        }

        public int FoldCol
        {
            get
            {
                return mFoldCol;
            }
            set
            {
                mFoldCol = value;
            }
        }

        /// <summary>
        /// Rows covered are FoldRow through FoldRow + FoldRowSpan - 1. For example, FoldRow 2 with
        /// span 2 covers rows 2 and 3.
        /// </summary>
        public int FoldRowSpan
        {
            get
            {
                return mFoldRowSpan;
            }
            set
            {
                mFoldRowSpan = value;
            }
        }

        public int FoldColSpan
        {
            get
            {
                return mFoldColSpan;
            }
            set
            {
                mFoldColSpan = value;
            }
        }
    }
}
