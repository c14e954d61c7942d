/*
 * Describes paper stocks. Each PaperStock stores its sizes in the unit named by UnitName and
 * derives converted values, tile size and label status from them, while PaperStocks holds a
 * serializable list of stocks. Only the stored PreConversion values and plain settings go to XML;
 * the converted values, the resolved layout and the image are marked XmlIgnore and are rebuilt or
 * set in memory. ReadFromXml maps a paper element, whose sizes are in 1800ths of an inch, onto an
 * existing stock with the same converted size, margins and project type, or else creates a new
 * user-defined stock in inches.
 */
using System;
using System.Collections.Generic;
using Solmetix.Common.Utilities;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Linq;
namespace Solmetix.Common.Data
{
    /// <summary>
    /// Holds the stock list, which stays null until it is set.
    /// </summary>
    public class PaperStocks : XmlData
    {
        private List<PaperStock> _paperStockList;


        public PaperStocks() { }

        public List<PaperStock> PaperStockList
        {
            get { return _paperStockList; }
            set { _paperStockList = value; }
        }

    }

    public class PaperStock
    {
        private double _widthPreConversion;
        private double _heightPreConversion;
        private int _rows;
        private int _cols;
        private double _rowGutterPreConversion;
        private double _colGutterPreConversion;
        private double _topIndentPreConversion;
        private double _leftIndentPreConversion;
        private bool _isCircularTile;
        private string _friendlyName;
        private Guid _id;
        private string _unitName;
        /// <summary>
        /// The UnitName setter keeps this in step with _unitName; every converted property reads
        /// it.
        /// </summary>
        private UnitConversion.Unit _unit;
        private Guid _uniquePaperLayoutId;

        private bool _isDisabled;
        private PaperLayout _uniquePaperLayout;
        private Guid _assocProjectTypeId;

        private bool _isSelected;
        private bool _isUserDefined;
        private ImageSource _paperStockImageSource;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public bool IsUserDefined
        {
            get { return _isUserDefined; }
            set { _isUserDefined = value; }
        }

        /// <summary>
        /// The image is kept in memory only; XmlIgnore keeps it out of serialized XML.
        /// </summary>
        [XmlIgnore]
        public ImageSource PaperStockImageSource
        {
            get { return _paperStockImageSource; }
            set { _paperStockImageSource = value; }
        }

        #region Accessors
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public double WidthPreConversion
        {
            get { return _widthPreConversion; }
            set { _widthPreConversion = value; }
        }

        public double HeightPreConversion
        {
            get { return _heightPreConversion; }
            set { _heightPreConversion = value; }
        }

        public double RowGutterPreConversion
        {
            get { return _rowGutterPreConversion; }
            set { _rowGutterPreConversion = value; }
        }

        public double ColGutterPreConversion
        {
            get { return _colGutterPreConversion; }
            set { _colGutterPreConversion = value; }
        }

        public double TopIndentPreConversion
        {
            get { return _topIndentPreConversion; }
            set { _topIndentPreConversion = value; }
        }

        public double LeftIndentPreConversion
        {
            get { return _leftIndentPreConversion; }
            set { _leftIndentPreConversion = value; }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        public int Cols
        {
            get { return _cols; }
            set { _cols = value; }
        }

        public bool IsCircularTile
        {
            get { return _isCircularTile; }
            set { _isCircularTile = value; }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set { _isDisabled = value; }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }

        /// <summary>
        /// Set the unit through this property rather than Unit: the setter also parses the name
        /// into _unit, and XML deserialization goes through it, so the unit is restored on load.
        /// </summary>
        public string UnitName
        {
            get { return _unitName; }
            set
            {
                _unitName = value;
                _unit = UnitConversion.UnitFromString(_unitName);
            }
        }

        public Guid AssocProjectTypeId
        {
            get { return _assocProjectTypeId; }
            set { _assocProjectTypeId = value; }
        }

        public Guid UniquePaperLayoutId
        {
            get { return _uniquePaperLayoutId; }
            set { _uniquePaperLayoutId = value; }
        }

        #endregion Accessors

        /// <summary>
        /// Defaults to one row and one column; UnitName stays null, so _unit keeps the enum's
        /// default value until a name is set.
        /// </summary>
        public PaperStock() 
        {
            FriendlyName = string.Empty;
            Rows = 1;
            Cols = 1;
        }

        /// <summary>
        /// Copies every stored value and gives the copy its own PaperLayout built from the
        /// source's; IsSelected, IsUserDefined and the image source are not copied and keep their
        /// defaults.
        /// </summary>
        public PaperStock(PaperStock stock)
        {
            this._widthPreConversion = stock._widthPreConversion;
            this._heightPreConversion = stock._heightPreConversion;
            this._rows = stock._rows;
            this._cols = stock._cols;
            this._rowGutterPreConversion = stock._rowGutterPreConversion;
            this._colGutterPreConversion = stock._colGutterPreConversion;
            this._topIndentPreConversion = stock._topIndentPreConversion;
            this._leftIndentPreConversion = stock._leftIndentPreConversion;
            this._isCircularTile = stock._isCircularTile;
            this._isDisabled = stock._isDisabled;
            this._friendlyName = stock._friendlyName;
            this._id = stock._id;

            this._assocProjectTypeId = stock._assocProjectTypeId;

            this._unitName = stock._unitName;
            this._unit = stock._unit;

            this._uniquePaperLayoutId = stock._uniquePaperLayoutId;
            if (stock._uniquePaperLayout != null)
            {
                this._uniquePaperLayout = new PaperLayout(stock._uniquePaperLayout);
            }
            else
            {
                this._uniquePaperLayout = null;
            }
        }

        public void CreateNewId()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// A stock counts as a label when it has more than one row or column or a positive top or
        /// left indent, e.g. 1x1 with no indents gives false and 2x1 gives true.
        /// </summary>
        public bool IsStockALabel()
        {
            if (this._rows > 1 || this._cols > 1 ||
                this._topIndentPreConversion > 0.0 || this._leftIndentPreConversion > 0.0)
            {
                return true;
            }
            return false;
        }

        #region Unprocessed data

        [XmlIgnore]
        public PaperLayout UniquePaperLayout
        {
            get { return _uniquePaperLayout; }
            set { _uniquePaperLayout = value; }
        }

        #endregion Unprocessed data

        #region Processed Data

        [XmlIgnore]
        public UnitConversion.Unit Unit
        {
            get { return _unit; }
            protected set { _unit = value; }
        }

        /// <summary>
        /// Each converted value comes from UnitConversion using the stored unit, so changing
        /// UnitName changes all of them without touching the stored numbers.
        /// </summary>
        [XmlIgnore]
        public double Width
        {
            get { return UnitConversion._96thsFromUnit(_unit, _widthPreConversion); }
        }

        [XmlIgnore]
        public double Height
        {
            get { return UnitConversion._96thsFromUnit(_unit, _heightPreConversion); }
        }

        [XmlIgnore]
        public double RowGutter
        {
            get { return UnitConversion._96thsFromUnit(_unit, _rowGutterPreConversion); }
        }

        [XmlIgnore]
        public double ColGutter
        {
            get { return UnitConversion._96thsFromUnit(_unit, _colGutterPreConversion); }
        }

        [XmlIgnore]
        public double TopIndent
        {
            get { return UnitConversion._96thsFromUnit(_unit, _topIndentPreConversion); }
        }

        [XmlIgnore]
        public double LeftIndent
        {
            get { return UnitConversion._96thsFromUnit(_unit, _leftIndentPreConversion); }
        }

        [XmlIgnore]
        public Size PaperSize
        {
            get { return new Size(Width, Height); }
        }

        [XmlIgnore]
        public Size TileSize
        {
            // Each tile gets the usable width (paper width minus the gutters between columns and
            // an indent on both sides) divided by the column count, and the same for height;
            // counts below 1 are treated as 1. E.g. width 816, 2 columns, gutter 16 and indent 40
            // give (816 - 16 - 80) / 2 = 360.
            get { return new Size(((this.Width - this.ColGutter * ((this.Cols < 1 ? 1 : this.Cols) - 1) - this.LeftIndent * 2) / (this.Cols < 1 ? 1 : this.Cols)), ((this.Height - this.RowGutter * ((this.Rows < 1 ? 1 : this.Rows) - 1) - this.TopIndent * 2)) / (this.Rows < 1 ? 1 : this.Rows)); }
        }

        #endregion Processed Data

        public override string ToString()
        {
            return FriendlyName;
        }

        //Attributes
        static private readonly String DIM_X_1800_ATTRIBUTE = "DimX_1800";
        static private readonly String DIM_Y_1800_ATTRIBUTE = "DimY_1800";
        static private readonly String MARGIN_LEFT_1800_ATTRIBUTE = "MarginLeft_1800";
        static private readonly String MARGIN_TOP_1800_ATTRIBUTE = "MarginTop_1800";
        //Hardcoded ProductId's
        static public readonly Guid BUSINESS_CARD_PROJECT_TYPE_ID = new Guid("399cce40-fd85-4852-a1d7-6195a7748689");
        /// <summary>
        /// This id and the business-card id above make ReadFromXml add the margins a second time.
        /// </summary>
        static public readonly Guid LABEL_PROJECT_TYPE_ID = new Guid("31645dde-913e-4aff-96cb-5505bac5c7a0");
        static public readonly Guid STICKER_PROJECT_TYPE_ID = new Guid("5027ba2b-ee9d-4782-add8-8dd499d62d63");
        
        //Constants
        static private readonly double PIXELS_PER_1800TH_OF_AN_INCH = (96.0 / 1800.0);

        /// <summary>
        /// Reads the left margin and converts it from 1800ths of an inch to pixels at 96 per inch,
        /// passing 0.0 as the fallback, e.g. 1800 becomes about 96.
        /// </summary>
        public double Get23LeftMargin(XElement paperInfo)
        {
            double marginLeft = paperInfo.Attribute(MARGIN_LEFT_1800_ATTRIBUTE).ToDoubleOrDefault(0.0).Value;
            marginLeft = marginLeft * PIXELS_PER_1800TH_OF_AN_INCH;
            return marginLeft;
        }

        /// <summary>
        /// Same conversion as Get23LeftMargin, for the top margin.
        /// </summary>
        public double Get23TopMargin(XElement paperInfo)
        {
            double marginTop = paperInfo.Attribute(MARGIN_TOP_1800_ATTRIBUTE).ToDoubleOrDefault(0.0).Value;
            marginTop = marginTop * PIXELS_PER_1800TH_OF_AN_INCH;
            return marginTop;
        }

        static public PaperStock ReadFromXml(XElement paperInfo, List<PaperStock> paperStockList, Guid projectTypeId)
        {
            // The fallback sizes 15300 and 19800 convert to about 816 and 1056 pixels.
            double widthPixels = paperInfo.Attribute(DIM_X_1800_ATTRIBUTE).ToDoubleOrDefault(15300).Value;
            double heightPixels = paperInfo.Attribute(DIM_Y_1800_ATTRIBUTE).ToDoubleOrDefault(19800).Value;
            double marginLeft = paperInfo.Attribute(MARGIN_LEFT_1800_ATTRIBUTE).ToDoubleOrDefault(0.0).Value;
            double marginTop = paperInfo.Attribute(MARGIN_TOP_1800_ATTRIBUTE).ToDoubleOrDefault(0.0).Value;

            //Convert to proper unit
            widthPixels = widthPixels * PIXELS_PER_1800TH_OF_AN_INCH;
            heightPixels = heightPixels * PIXELS_PER_1800TH_OF_AN_INCH;
            marginLeft = marginLeft * PIXELS_PER_1800TH_OF_AN_INCH;
            marginTop = marginTop * PIXELS_PER_1800TH_OF_AN_INCH;

            // A margin is added on both sides, e.g. a width of 816 with a margin of 1800 (96
            // pixels) becomes 1008.
            widthPixels = widthPixels + marginLeft * 2;
            heightPixels = heightPixels + marginTop * 2;

            // Business-card and label types add both margins again, so in the example above the
            // width reaches 1200.
            if (projectTypeId.Equals(BUSINESS_CARD_PROJECT_TYPE_ID) ||
                projectTypeId.Equals(LABEL_PROJECT_TYPE_ID))
            {
                widthPixels = widthPixels + marginLeft * 2;
                heightPixels = heightPixels + marginTop * 2;
            }

            // The match uses exact double equality on the converted Width, Height, LeftIndent and
            // TopIndent, so a stored stock must convert to exactly these pixel values; the first
            // match in list order wins.
            PaperStock paperStock = paperStockList.Where
            (
                s =>
                    s.Width == widthPixels &&
                    s.Height == heightPixels &&
                    s.LeftIndent == marginLeft &&
                    s.TopIndent == marginTop &&
                    s.AssocProjectTypeId == projectTypeId
            ).FirstOrDefault();

            // A stock created here is returned without being added to paperStockList; it has no
            // project type and keeps one row and one column.
            if (paperStock == null)
            {
                paperStock = new PaperStock();
                paperStock.CreateNewId();
                paperStock.IsUserDefined = true;
                // The new stock is in inches: each pixel value is divided by 96 before storing,
                // so Width and the other converted values come back from UnitConversion.
                paperStock.UnitName = UnitConversion.StringFromUnit(UnitConversion.Unit.inch);
                paperStock.WidthPreConversion = widthPixels / 96;
                paperStock.HeightPreConversion = heightPixels / 96;
                paperStock.LeftIndentPreConversion = marginLeft / 96;
                paperStock.TopIndentPreConversion = marginTop / 96;
                paperStock.Rows = 1;
                paperStock.Cols = 1;
                paperStock.AssocProjectTypeId = Guid.Empty;
            }

            return paperStock;
        }
    }
}
