/*
 * Serializable data objects for a design document: a base type giving each object a Guid Id and a
 * friendly name, page-numbering settings, and layers that hold a list of design elements. Each
 * type has a copy constructor that chains to its base and then calls its own Copy overload. The
 * BaseData step always assigns a fresh Guid, so a copied object, layer or list of layers never
 * carries its source's Id on the copied object itself.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    /// <summary>
    /// XmlSerializer can write and read a member declared as BaseData as any subtype listed here; a
    /// subtype not listed cannot be serialized through such a member.
    /// </summary>
    [XmlInclude(typeof(TableData))]
    [XmlInclude(typeof(ShapeData))]
    [XmlInclude(typeof(VectorImageData))]
    [XmlInclude(typeof(FlowTextData))]
    [XmlInclude(typeof(ContainerData))]
    [XmlInclude(typeof(HeadlineTextData))]
    [XmlInclude(typeof(RasterImageData))]
    [XmlInclude(typeof(MonthGridData))]
    [XmlInclude(typeof(LineArrowData))]
    [XmlInclude(typeof(PageMarkupData))]
    public class BaseData
    {
        /// <summary>
        /// Starts as Guid.Empty, but both BaseData constructors replace it; the four-argument
        /// LayerData constructor then overwrites it with the Id it is given.
        /// </summary>
        protected Guid   mId           = Guid.Empty;
        protected string mFriendlyName = string.Empty;

        public BaseData()
        {
            Id = Guid.NewGuid();
        }

        public BaseData(BaseData iData)
        {
            // Copy is non-virtual and the argument is typed BaseData, so this always runs the
            // BaseData version; derived copy constructors then call their own Copy overload.
            Copy(iData);
        }
        
        protected void Copy(BaseData iData)
        {
            // The copy gets a new Guid instead of the source's Id; only FriendlyName carries over.
            mId           = Guid.NewGuid();
            mFriendlyName = iData.FriendlyName;
        }
        
        public Guid Id
        {
            get { return mId; }
            set { mId = value; }
        }
        
        public string FriendlyName
        {
            get { return mFriendlyName; }
            set { mFriendlyName = value; }
        }
    }

    public class PageNumberingData : BaseData
    {
        public PageNumberingData()
        {
            ShowPageNumbers = false;
            FontName = "Arial";
            FontSize = 18;
            FontColor = BrushData.From(Brushes.Black);
            BeginNumberingAt = 1;
            IncludeOnFirstPage = true;
            Location = PageNumberLocation.LowerRight;
        }

        /// <summary>
        /// BaseData's copy runs first (new Id, friendly name), then the overload below fills in the
        /// page-numbering fields.
        /// </summary>
        public PageNumberingData(PageNumberingData iData)
            : base(iData)
        {
            // Resolves to Copy(PageNumberingData), the more specific overload, not the BaseData
            // one.
            Copy(iData);
        }

        protected void Copy(PageNumberingData iData)
        {
            ShowPageNumbers = iData.ShowPageNumbers;
            FontName = iData.FontName;
            FontSize = iData.FontSize;
            // Builds a new brush from the source's colour channels, so the two objects hold
            // separate brush instances. The source's FontColor must be a SolidColorBrushData, or
            // the cast throws InvalidCastException; a null FontColor throws
            // NullReferenceException.
            FontColor = new SolidColorBrushData(((SolidColorBrushData)iData.FontColor).A, ((SolidColorBrushData)iData.FontColor).R, ((SolidColorBrushData)iData.FontColor).G, ((SolidColorBrushData)iData.FontColor).B);
            BeginNumberingAt = iData.BeginNumberingAt;
            IncludeOnFirstPage = iData.IncludeOnFirstPage;
            Location = iData.Location;
        }

        public bool ShowPageNumbers { get; set; }
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public BrushData FontColor { get; set; }
        public int BeginNumberingAt { get; set; }
        public bool IncludeOnFirstPage { get; set; }

        public PageNumberLocation Location { get; set; }

        public enum PageNumberLocation
        {
            UpperLeft,
            UpperCenter,
            UpperRight,
            LowerLeft,
            LowerCenter,
            LowerRight
        };

    }

    public class LayerDataList : List<LayerData>
    {
        public LayerDataList()
            : base()
        { }

        /// <summary>
        /// Each layer goes through LayerData's copy constructor, so every entry in the new list is
        /// a new object with a new Id; a null list throws.
        /// </summary>
        public LayerDataList(LayerDataList iList)
        {
            for (int i = 0; i < iList.Count; i++)
                Add(new LayerData(iList[i]));
        }
    }

    public class LayerData : BaseData
    {
        protected LayerTypes mLayerType;
        protected BrushData mBackgroundBrush;
        protected DesignElementDataList mChildren;
        protected bool mIsLayerVisible = true;

        public LayerData()
            : base()
        {
            mChildren = new DesignElementDataList();
        }
        
        /// <summary>
        /// The implicitly called base constructor generates a Guid, which is replaced here by iId.
        /// Children is not created in this constructor, so it stays null until assigned.
        /// </summary>
        public LayerData(Guid iId, string iFriendlyName, bool iIsLayerVisible, LayerTypes iLayerType)
        {
            mId = iId;
            mFriendlyName = iFriendlyName;
            mIsLayerVisible = iIsLayerVisible;
            mLayerType = iLayerType;
        }
        
        public LayerData(LayerData iData)
            : base(iData)
        {
            Copy(iData);
        }
        
        /// <summary>
        /// Children gets a new list built from the source's children, while BackgroundBrush is
        /// assigned as it is rather than rebuilt.
        /// </summary>
        protected void Copy(LayerData iData)
        {
            mIsLayerVisible = iData.IsLayerVisible;
            mLayerType = iData.LayerType;
            mBackgroundBrush = iData.BackgroundBrush;
            mChildren = new DesignElementDataList(iData.Children);
        }
        
        public bool IsLayerVisible
        {
            get { return mIsLayerVisible; }
            set { mIsLayerVisible = value; }
        }
        
        public LayerTypes LayerType
        {
            get { return mLayerType; }
            set { mLayerType = value; }
        }
        
        public BrushData BackgroundBrush
        {
            get { return mBackgroundBrush; }
            set { mBackgroundBrush = value; }
        }
        
        public DesignElementDataList Children
        {
            get { return mChildren; }
            set { mChildren = value; }
        }
    }
}
