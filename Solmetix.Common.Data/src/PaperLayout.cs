/*
 * Describes a paper layout: its orientation, its vertical and horizontal fold counts, a display
 * name, a Guid key, and the facet layouts it contains, both as a list of Guids and as FacetLayout
 * objects. The copy constructor copies the value fields. It rebuilds both lists, copying each
 * FacetLayout through FacetLayout's own copy constructor. ReadFromXml does not build a layout from
 * XML. It reads the orientation attribute of an element and picks the matching flat, single-facet
 * layout from a list the caller supplies.
 */
using Solmetix.Common.Utilities;
using static Solmetix.PrintShop.SKUs.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    public class PaperLayout
    {
        #region Xml Static Property Names
        /// <summary>
        /// Attribute names that ReadFromXml reads from the paper element.
        /// </summary>
        private static readonly string DOUBLE_SIDE_ATTRIBUTE = "DoubleSide";
        private static readonly string ORIENTATION_ATTRIBUTE = "Orientation";
        #endregion

        #region Protected Member variables
        /// <summary>
        /// The backing fields are protected, so derived classes can set them without going through
        /// the properties.
        /// </summary>
        protected PageOrientation _orientation;
        protected int _verticalFoldCount;
        protected int _horizontalFoldCount;
        protected string _friendlyName;
        protected Guid _id;
        protected List<Guid> _facetLayoutIds;
        [XmlIgnore]
        protected List<FacetLayout> _facetLayouts;
        #endregion

        #region Public Properties
        /// <summary>
        /// Key and reference to this layout
        /// </summary>
        public Guid Id 
        {
            get{ return _id; }
            set{ _id = value; }
        }

        /// <summary>
        /// The Orientation of this page
        /// </summary>
        public PageOrientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        /// <summary>
        /// The number of vertical Folds on this page
        /// </summary>
        public int VerticalFoldCount
        {
            get { return _verticalFoldCount; }
            set { _verticalFoldCount = value; }
        }    

        /// <summary>
        /// The number of Horizontal Folds on this page
        /// </summary>
        public int HorizontalFoldCount
        {
            get { return _horizontalFoldCount; }
            set { _horizontalFoldCount = value; }
        }

        /// <summary>
        /// The user friendly name for this layout
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }

        /// <summary>
        /// A list of the facets (keys) that will be contained in this layout
        /// </summary>
        public List<Guid> FacetLayoutIdList 
        {
            get { return _facetLayoutIds; }
            set { _facetLayoutIds = value; }
        }

        /// <summary>
        /// Deserialized facet layouts
        /// </summary>
        public List<FacetLayout> FacetLayouts
        {
            get { return _facetLayouts; }
            set { _facetLayouts = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a layout with an empty list of facet layouts
        /// </summary>
        public PaperLayout()
        {
            // Only the facet layout list is created here. FacetLayoutIdList stays null until it is
            // assigned or the layout is copied.
            _facetLayouts = new List<FacetLayout>();
        }
        #endregion

        #region Copy Constructor
        /// <summary>
        /// Copy Constructor
        /// </summary>
        public PaperLayout(PaperLayout layout)
        {
            this._orientation = layout._orientation;
            this._verticalFoldCount = layout._verticalFoldCount;
            this._horizontalFoldCount = layout._horizontalFoldCount;
            this._friendlyName = layout._friendlyName;
            this._id = layout._id;

            this._facetLayouts = new List<FacetLayout>();
            if (layout._facetLayouts != null)
            {
                foreach (var facetLayout in layout._facetLayouts)
                {
                    // Each facet layout is copied through FacetLayout's own copy constructor, so
                    // the copy does not hold the source's FacetLayout objects.
                    this._facetLayouts.Add(new FacetLayout(facetLayout));
                }
            }

            this._facetLayoutIds = new List<Guid>();
            if (layout._facetLayoutIds != null)
            {
                foreach (var facetLayoutId in layout._facetLayoutIds)
                {
                    // Guid is a value type, so copying the ids one by one gives a list that is
                    // fully independent of the source.
                    this._facetLayoutIds.Add(facetLayoutId);
                }
            }
        }
        #endregion

        /// <summary>
        /// returns the instance name
        /// </summary>
        public override string ToString()
        {
            // Returns null when no FriendlyName has been set.
            return this.FriendlyName;
        }

        #region Xml Serialization

        /// <summary>
        /// Returns the first layout, in list order, that has no folds, the orientation read from
        /// the element and exactly one facet layout. Returns null if none matches. A null paperInfo
        /// throws, and so does any candidate whose FacetLayouts is null.
        /// </summary>
        public static PaperLayout ReadFromXml(XElement paperInfo, List<PaperLayout> paperLayoutList)
        {
            // Each attribute is read as an int, with 0 passed as the default.
            int doubleSided = paperInfo.Attribute(DOUBLE_SIDE_ATTRIBUTE).ToInt32OrDefault(0).Value;
            int orientation = paperInfo.Attribute(ORIENTATION_ATTRIBUTE).ToInt32OrDefault(0).Value;

            // Only the value 1 means landscape. For example, "1" gives Landscape, while "0", "2"
            // or the default 0 all give Portrait.
            PageOrientation pageOrient = (orientation == 1) ? PageOrientation.Landscape : PageOrientation.Portrait;

            return paperLayoutList.Where(l => l.HorizontalFoldCount == 0 &&
                l.VerticalFoldCount == 0 && l.Orientation == pageOrient &&
                l.FacetLayouts.Count == 1).FirstOrDefault();
        }
        #endregion Xml Serialization
    }
}
