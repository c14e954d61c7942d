/*
 * Models a month calendar grid as a design element: the month it shows, the fonts, brushes and
 * alignment for the month title and day cells, whether neighbouring months are shown, and the
 * entries for each day. Saved settings are kept as font names and BrushData. The Resource
 * properties build WPF FontFamily and Brush objects from those settings on demand and cache them,
 * and PersistResources writes the cached objects back into the saved settings. ReadFromXml builds
 * an instance from an imported calendar element, matching its items by id to records under the
 * document's Tps23Export root.
 */
using Solmetix.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    public class MonthGridData : DesignElementData
    {
        #region Data Members
        /// <summary>
        /// These are the day font defaults for a new instance. ReadFromXml keeps them when the
        /// import has no usable date item record.
        /// </summary>
        public static readonly double DefaultDayFontSize = 24;
        public static readonly string DefaultDayFontName = "Segoe UI";
        /// <summary>
        /// These caches sit behind the Resource properties. Each stays null until its property is
        /// first read or set, and Copy does not carry them over.
        /// </summary>
        protected FontFamily _monthFontFamily;
        protected Brush _monthForeground;
        protected Brush _monthBorderBrush;
        protected FontFamily _dayFontFamily;
        protected Brush _dayForeground;
        /// <summary>
        /// XML names used by the import format: the calendar element's attributes and item lists,
        /// and the TextRecord and GraphicRec records those items point to by id.
        /// </summary>
        private const string TITLE_CALENDAR_ITEM_ID_ATTRIBUTE = "TitleCalendarItemId";
        private const string TEXT_ITEMS_ELEMENT = "TextItems";
        private const string GRAPHIC_ITEMS_ELEMENT = "GraphicItems";
        private const string DATE_ITEMS_ELEMENT = "DateItems";
        private const string GRAPHIC_REC_ID_ATTRIBUTE = "GraphicRecId";
        private const string GRAPHIC_ELEMENT = "GraphicRec";
        private const string HEADER_ITEMS_ELEMENT = "HeaderItems";
        private const string ITEM_ELEMENT = "Item";
        private const string ITEM_ID_ATTRIBUTE = "Id";
        private const string DAY_ATTRIBUTE = "Day";
        private const string TPS_23_EXPORT_ELEMENT = "Tps23Export";
        private const string TEXT_RECORD_ELEMENT = "TextRecord";
        private const string TEXT_RECORD_ID_ATTRIBUTE = "id";
        private static readonly double PIXELS_PER_1800TH_OF_AN_INCH = 0.05333333333333334;
        /// <summary>
        /// The calendar element's month and year attributes, read by ReadDisplayDateFromXml.
        /// </summary>
        private static readonly string MONTH_ATTRIBUTE = "Month";
        private static readonly string YEAR_ATTRIBUTE = "Year";
        #endregion
        #region Construction
        /// <summary>
        /// Sets the default settings: an Arial 18 month title, DefaultDayFontName at
        /// DefaultDayFontSize for days, black text, a light gray border, and day numbers at the top
        /// right. CalendarEventDataList is left null here; copying such an instance still works
        /// because the list copy constructor turns null into an empty list.
        /// </summary>
        public MonthGridData()
            : base()
        {
            this.ExcludedFromTextWrap = true;
            this.ShowPrevNextMonths = false;
            this.HolidaysHaveBeenApplied = false;
            this.DisplayDate = DateTimeHelper.DiscardDayTime(DateTime.Now);
            this.MonthFontName = "Arial";
            this.MonthFontSize = 18;
            this.MonthForeground = BrushData.From(Brushes.Black);
            this.MonthBorderBrush = BrushData.From(Brushes.LightGray);
            this.DayDisplayMode = DayDisplayMode.Short;
            this.DayFontName = DefaultDayFontName;
            this.DayFontSize = DefaultDayFontSize;
            this.DayForeground = BrushData.From(Brushes.Black);
            this.DayNumberHorizontalAlignment = HorizontalAlignment.Right;
            this.DayNumberVerticalAlignment = VerticalAlignment.Top;
        }
        /// <summary>
        /// Runs the base copy constructor first, then copies the grid settings through Copy.
        /// </summary>
        public MonthGridData(MonthGridData data)
            : base(data)
        {
            this.Copy(data);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copy
        /// </summary>
        protected void Copy(MonthGridData data)
        {
            // Copies only the saved settings, not the cached Resource objects, so a copy rebuilds
            // its WPF fonts and brushes from the names and BrushData on first use. Changes made
            // only through the Resource setters are lost unless PersistResources runs before the
            // copy.
            this.DisplayDate = data.DisplayDate;
            this.MonthFontName = data.MonthFontName;
            this.MonthFontSize = data.MonthFontSize;
            this.MonthForeground = data.MonthForeground;
            this.MonthBorderBrush = data.MonthBorderBrush;
            this.DayFontName = data.DayFontName;
            this.DayFontSize = data.DayFontSize;
            this.DayForeground = data.DayForeground;
            this.DayDisplayMode = data.DayDisplayMode;
            this.DayNumberHorizontalAlignment = data.DayNumberHorizontalAlignment;
            this.DayNumberVerticalAlignment = data.DayNumberVerticalAlignment;
            this.ShowPrevNextMonths = data.ShowPrevNextMonths;
            // Builds a new list object through the list copy constructor, which clones each entry.
            this.CalendarEventDataList = new CalendarEventDataList(data.CalendarEventDataList);
            this.HolidaysHaveBeenApplied = data.HolidaysHaveBeenApplied;
        }
        #endregion

        #region Properties
        public DateTime DisplayDate { get; set; }
        public string MonthFontName { get; set; }
        public double MonthFontSize { get; set; }
        public BrushData MonthForeground { get; set; }
        public BrushData MonthBorderBrush { get; set; }
        public string DayFontName { get; set; }
        public double DayFontSize { get; set; }
        public BrushData DayForeground { get; set; }
        public DayDisplayMode DayDisplayMode { get; set; }
        public HorizontalAlignment DayNumberHorizontalAlignment { get; set; }
        public VerticalAlignment DayNumberVerticalAlignment { get; set; }
        public bool ShowPrevNextMonths { get; set; }
        public CalendarEventDataList CalendarEventDataList { get; set; }
        public bool HolidaysHaveBeenApplied { get; set; }
        #endregion
        #region DesignElementData methods

        /// <summary>
        /// Copy
        /// </summary>
        public override DesignElementData Copy()
        {
            return new MonthGridData(this);
        }
        #endregion
        #region Resource methods
        /// <summary>
        /// PersistResources
        /// </summary>
        public void PersistResources()
        {
            // Each cache that exists overwrites its saved setting; caches never created leave the
            // setting as it is. For example, if ResourceDayFontFamily is set to a FontFamily built
            // from "Arial", DayFontName keeps its old value until this method runs and copies in
            // the family's Source.
            if (this._monthFontFamily != null)
                this.MonthFontName = this._monthFontFamily.Source;
            if (this._monthForeground != null)
                this.MonthForeground = BrushData.From(this._monthForeground);
            if (this._monthBorderBrush != null)
                this.MonthBorderBrush = BrushData.From(this._monthBorderBrush);
            if (this._dayFontFamily != null)
                this.DayFontName = this._dayFontFamily.Source;
            if (this._dayForeground != null)
                this.DayForeground = BrushData.From(this._dayForeground);
        }
        #endregion

        #region Resource properties
        /// <summary>
        /// Kept out of XML. It is built from MonthFontName on first read and then reused, so a
        /// later change to MonthFontName does not show here while the cache is set. Assigning null
        /// makes the next read rebuild it.
        /// </summary>
        [XmlIgnore]
        public FontFamily ResourceMonthFontFamily
        {
            get
            {
                if (this._monthFontFamily == null)
                    this._monthFontFamily = new FontFamily(this.MonthFontName);
                return this._monthFontFamily;
            }
            set
            {
                this._monthFontFamily = value;
            }
        }
        [XmlIgnore]
        public Brush ResourceMonthForeground
        {
            get
            {
                // MonthForeground must be non-null while the cache is empty, because CreateBrush
                // is called on it directly.
                if (this._monthForeground == null)
                    this._monthForeground = this.MonthForeground.CreateBrush(true);
                return this._monthForeground;
            }
            set
            {
                this._monthForeground = value;
            }
        }
        [XmlIgnore]
        public Brush ResourceMonthBorderBrush
        {
            get
            {
                if (this._monthBorderBrush == null)
                    this._monthBorderBrush = this.MonthBorderBrush.CreateBrush(true);
                return this._monthBorderBrush;
            }
            set
            {
                this._monthBorderBrush = value;
            }
        }
        [XmlIgnore]
        public FontFamily ResourceDayFontFamily
        {
            get
            {
                if (this._dayFontFamily == null)
                    this._dayFontFamily = new FontFamily(this.DayFontName);
                return this._dayFontFamily;
            }
            set
            {
                this._dayFontFamily = value;
            }
        }
        [XmlIgnore]
        public Brush ResourceDayForeground
        {
            get
            {
                // The same rule applies here: DayForeground must be non-null while the cache is
                // empty.
                if (this._dayForeground == null)
                    this._dayForeground = this.DayForeground.CreateBrush(true);
                return this._dayForeground;
            }
            set
            {
                this._dayForeground = value;
            }
        }
        #endregion
        /// <summary>
        /// Builds a grid with calendar-style settings that differ from the constructor's: previous
        /// and next months shown, Long day display, and Segoe UI at 32 for the month and 21 for
        /// days. DisplayDate is used as passed, with its time of day kept, and
        /// CalendarEventDataList stays null.
        /// </summary>
        public static MonthGridData CreateForCalendar(DateTime date)
        {
            return new MonthGridData()
            {
                ExcludedFromTextWrap = true,
                ShowPrevNextMonths = true,
                DisplayDate = date,
                MonthFontName = "Segoe UI",
                MonthFontSize = 32.0,
                MonthForeground = BrushData.From(Brushes.Black),
                MonthBorderBrush = BrushData.From(Brushes.LightGray),
                DayDisplayMode = DayDisplayMode.Long,
                DayFontName = "Segoe UI",
                DayFontSize = 21,
                DayForeground = BrushData.From(Brushes.Black),
                DayNumberHorizontalAlignment = HorizontalAlignment.Right,
                DayNumberVerticalAlignment = VerticalAlignment.Top
            };
        }
        #region Parse methods
        /// <summary>
        /// The order of steps matters. DisplayDate must be set before the event list is read,
        /// because every event date takes its year and month from it, and that reader also
        /// overwrites the day and month font settings on mgd.
        /// </summary>
        public static MonthGridData ReadFromXml(XDocument doc, XElement calendar, Size pageSize)
        {
            MonthGridData mgd = new MonthGridData();
            // Page
            mgd.Page = DesignElementData.ReadPageFromXml(calendar);
            // Z-Order
            mgd.ZOrder = DesignElementData.ReadZOrderFromXml(calendar);
            // Position and size
            double x, y, width, height;
            bool scaleX, scaleY;
            DesignElementData.ReadPositionAndSizeFromXml(
                calendar, pageSize, out x, out y, out width, out height, out scaleX, out scaleY);
            mgd.X = x; mgd.Y = y; mgd.Size = new Size(width, height);
            // A flip flag becomes a negative scale on that axis; with only scaleX set, Scaling is
            // (-1, 1). When neither flag is set, Scaling is not assigned here.
            if (scaleX || scaleY)
            {
                Point scaling = new Point(1, 1);
                if (scaleX)
                    scaling.X = -1;
                if (scaleY)
                    scaling.Y = -1;
                mgd.Scaling = scaling;
            }
            // Display date +- one month
            mgd.DisplayDate = ReadDisplayDateFromXml(calendar);
            mgd.ShowPrevNextMonths = true;
            // Calendar event data list
            mgd.CalendarEventDataList = MonthGridData.ReadCalendarEventDataListFromXml(doc, calendar, pageSize, mgd);
            // Done
            return mgd;
        }

        /// <summary>
        /// Builds the entries for each day in passes over the calendar element: text items, then
        /// graphic items, then the day and month font records. Each id lookup scans the records
        /// under the Tps23Export root and takes the first one whose id equals the item's id,
        /// treating a missing id as an empty string. Items with no matching record are skipped.
        /// </summary>
        static CalendarEventDataList ReadCalendarEventDataListFromXml(XDocument doc, XElement calendar, Size pageSize, MonthGridData mgd)
        {
            DateTime date = mgd.DisplayDate;
            CalendarEventDataList list = new CalendarEventDataList();
            Dictionary<DateTime, CalendarEventData> dictionary = new Dictionary<DateTime, CalendarEventData>();
            List<XElement> itemsList = calendar.Elements(TEXT_ITEMS_ELEMENT).Elements(ITEM_ELEMENT).Select(item => item).ToList();
            foreach (XElement element in itemsList)
            {
                // Get item id, find the item starting at page head
                string itemId = element.Attribute(ITEM_ID_ATTRIBUTE).ToStringOrDefault("");
                // Items whose Day attribute yields no value are skipped. Day is 0-based, so
                // Day="4" becomes the 5th of the display month.
                int? itemDay = element.Attribute(DAY_ATTRIBUTE).ToInt32OrDefault();
                if (itemDay.HasValue)
                {
                    itemDay = itemDay + 1; // Converting 0-based to 1-based
                    XElement textRecElement = doc.Elements(TPS_23_EXPORT_ELEMENT).Elements(TEXT_RECORD_ELEMENT).Where(
                        textRecord => textRecord.Attribute(TEXT_RECORD_ID_ATTRIBUTE).ToStringOrDefault("").CompareTo(itemId) == 0).FirstOrDefault();
                    if (textRecElement != null)
                    {
                        // Parse flow text element
                        FlowTextData ftd = FlowTextData.ReadFromXml(textRecElement, pageSize);
                        // Extract fields
                        TextRange range = new TextRange(ftd.Document.ContentStart, ftd.Document.ContentEnd);
                        // An out-of-range day makes DateTime throw; a second text item for the
                        // same day takes the first one's place in the dictionary.
                        CalendarEventData ced = new CalendarEventData(new DateTime(date.Year, date.Month, itemDay.Value), range.Text);
                        // The entry keeps only the record's plain text, taken through the
                        // TextRange, and its background as a solid brush; other formatting is
                        // dropped.
                        ced.Background = new SolidColorBrushData(ftd.Background);
                        // Both entries for a repeated day stay in the list, even though the
                        // dictionary keeps only one of them.
                        list.Add(ced);
                        // Save to dictionary
                        dictionary[ced.Date] = ced;
                    }
                }
            }
            // Graphic items set a day's background image. The image goes onto the text entry the
            // dictionary holds for that day, or onto a new entry with empty text. New entries are
            // not added to the dictionary, so two images for the same day with no text produce two
            // entries.
            List<XElement> graphicsList = calendar.Elements(GRAPHIC_ITEMS_ELEMENT).Elements(ITEM_ELEMENT).Select(item => item).ToList();
            foreach (XElement element in graphicsList)
            {
                // Get graphic rec id, find graphic rec starting at page head
                string graphicRecId = element.Attribute(GRAPHIC_REC_ID_ATTRIBUTE).ToStringOrDefault("");
                int? itemDay = element.Attribute(DAY_ATTRIBUTE).ToInt32OrDefault();
                if (itemDay.HasValue)
                {
                    itemDay = itemDay + 1; // Converting 0-based to 1-based
                    XElement graphicRecElement = doc.Elements(TPS_23_EXPORT_ELEMENT).Elements(GRAPHIC_ELEMENT).Where(
                        graphicRec => graphicRec.Attribute(GRAPHIC_REC_ID_ATTRIBUTE).ToStringOrDefault("").CompareTo(graphicRecId) == 0).FirstOrDefault();
                    if (graphicRecElement != null)
                    {
                        // Get background image
                        ImageBrushData imageData = GetCalendarBackgroundImage(graphicRecElement);
                        // A null image, from an empty file name or a failed read, leaves the day
                        // unchanged.
                        if (imageData != null)
                        {
                            // Get or create calendar event data
                            DateTime imageDate = new DateTime(date.Year, date.Month, itemDay.Value);
                            CalendarEventData ced;
                            if (!dictionary.TryGetValue(imageDate, out ced))
                            {
                                ced = new CalendarEventData(imageDate, "");
                                list.Add(ced);
                            }
                            // The image replaces the solid background taken from the text record.
                            ced.Background = imageData;
                        }
                    }
                }
            }
            // Day header font, taken from the first date item
            List<XElement> headerItemsList = calendar.Elements(DATE_ITEMS_ELEMENT).Elements(ITEM_ELEMENT).Select(item => item).ToList();
            // Only the first date item is used, and the font attributes come from its record's
            // first child element. Without that record or child, the constructor's day defaults
            // stay in place. A child without FontSize gives 21, and one without Foreground gives
            // Transparent.
            if (headerItemsList.Count > 0)
            {
                XElement element = headerItemsList[0]; // Taking first elementent
                string itemId = element.Attribute(ITEM_ID_ATTRIBUTE).ToStringOrDefault("");
                XElement textRecElement = doc.Elements(TPS_23_EXPORT_ELEMENT).Elements(TEXT_RECORD_ELEMENT).Where(
                textRecord => textRecord.Attribute(TEXT_RECORD_ID_ATTRIBUTE).ToStringOrDefault("").CompareTo(itemId) == 0).FirstOrDefault();
                if (textRecElement != null)
                {
                    XElement sectionElement = textRecElement.Elements().Select(section => section).FirstOrDefault();
                    if (sectionElement != null)
                    {
                        mgd.DayFontName = sectionElement.Attribute("FontFamily").ToStringOrDefault("Segoe UI");
                        mgd.DayFontSize = sectionElement.Attribute("FontSize").ToInt32OrDefault(21).Value;
                        mgd.DayForeground = new SolidColorBrushData(sectionElement.Attribute("Foreground").ToColorOrDefault(Colors.Transparent).Value);
                    }
                }
            }
            string titleId = calendar.Attribute(TITLE_CALENDAR_ITEM_ID_ATTRIBUTE).ToStringOrDefault("");
            // The title record sets the month font the same way, with 32 as the fallback size. A
            // blank TitleCalendarItemId keeps the constructor's Arial 18 in black.
            if (!string.IsNullOrWhiteSpace(titleId))
            {
                XElement textRecElement = doc.Elements(TPS_23_EXPORT_ELEMENT).Elements(TEXT_RECORD_ELEMENT).Where(
                    textRecord => textRecord.Attribute(TEXT_RECORD_ID_ATTRIBUTE).ToStringOrDefault("").CompareTo(titleId) == 0).FirstOrDefault();
                if (textRecElement != null)
                {
                    XElement sectionElement = textRecElement.Elements().Select(section => section).FirstOrDefault();
                    if (sectionElement != null)
                    {
                        mgd.MonthFontName = sectionElement.Attribute("FontFamily").ToStringOrDefault("Segoe UI");
                        mgd.MonthFontSize = sectionElement.Attribute("FontSize").ToInt32OrDefault(32).Value;
                        mgd.MonthForeground = new SolidColorBrushData(sectionElement.Attribute("Foreground").ToColorOrDefault(Colors.Transparent).Value);
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// Treats the GraphicRec's inner XML as a file path and loads that file's bytes into a
        /// brush that fills the whole box with uniform stretch. Each call gets a new random
        /// RasterAssetId. ValidateRasterImage fills in both width and height, but only the width is
        /// kept. Any exception, such as an unreadable file, returns null.
        /// </summary>
        static ImageBrushData GetCalendarBackgroundImage(XElement element)
        {
            // Get filename
            string fileName = GetFileName(element);
            if (string.IsNullOrWhiteSpace(fileName))
                return null;
            try
            {
                // Parse image
                ImageBrushData ibd = new ImageBrushData();
                ibd.RasterAssetId = Guid.NewGuid();
                FileWrapper wrapper = new FileWrapper();
                ibd.Bytes = wrapper.ReadAllBytes(fileName);
                ibd.viewbox = new Rect(0, 0, 1, 1);
                ibd.viewboxUnits = BrushMappingMode.RelativeToBoundingBox;
                ibd.viewport = new Rect(0, 0, 1, 1);
                ibd.viewportUnits = BrushMappingMode.RelativeToBoundingBox;
                ibd.tileMode = TileMode.None;
                ibd.stretch = Stretch.Uniform;
                int height = 0;
                int width = 0;
                Solmetix.Controls.ImageHelpers.ValidateRasterImage(null, ibd.Bytes, ref width, ref height);
                ibd.pixelWidth = width;
                return ibd;
            }
            catch { return null; }
        }

        static string GetFileName(XElement element)
        {
            if (element == null)
                return null;
            // ReadInnerXml returns the element's content as markup, so escaped characters stay
            // escaped: a path containing & comes back containing &amp;.
            using (var reader = element.CreateReader())
            {
                reader.MoveToContent();
                return reader.ReadInnerXml();
            }            
        }
        /// <summary>
        /// A missing Month falls back to DateTime.Now.Month - 1, which the increment turns into the
        /// current month; Month="11" gives December. A missing Year falls back to the previous year
        /// and is not incremented. The day is always the 1st, and a month value outside 0 to 11
        /// makes DateTime throw.
        /// </summary>
        static DateTime ReadDisplayDateFromXml(XElement calendar)
        {
            XAttribute monthAttr = calendar.Attribute(MONTH_ATTRIBUTE);
            int month = monthAttr.ToInt32OrDefault(DateTime.Now.Month - 1).Value;
            // Month is stored 0-based, DateTime expects a 1-based month
            month += 1;
            int year = calendar.Attribute(YEAR_ATTRIBUTE).ToInt32OrDefault(DateTime.Now.Year - 1).Value;
            return new DateTime(year, month, 1);
        }
        #endregion

    }
}
