using System;

namespace Solmetix.Data.Model
{
    /// <summary>
    /// Shared by assets that carry an id and a kind.
    /// </summary>
    public interface IAssetCommon
    {
        Guid Id { get; set; }
        EnumAssetType AssetType { get; set; }
    }

    /// <summary>
    /// Internal, so only this assembly can read or set raw asset bytes. BlobLoaded reports whether
    /// Blob was loaded.
    /// </summary>
    internal interface IAssetBlob
    {
        byte[] Blob { get; set; }

        bool BlobLoaded { get; }
    }

    public interface IAssetEditable
    {
        bool Editable { get; set; }
    }

    /// <summary>
    /// Catalogue node kinds, stored as their fixed int values. Some share names with EnumAssetType
    /// members, but the numbers differ, so the two enums cannot be cast into each other.
    /// </summary>
    public enum EnumGraphType : int
    {
        Invalid = -1,
        ArtSuperCollection = 1,
        ProjectSuperCollection = 2,
        ArtCollection = 3,
        ProjectCollection = 4,
        UserTray = 5,
        ProjectSetCollection = 6,
        TemplateGroupCollection = 7,
        ProjectClassificationCollection = 8,
        ShapeCollection = 9,
        SolidColorPaletteCollection = 10,
        HeadlinesCollection = 11,
        ProjectClassification = 12,
        ImageSku = 13,
        ProjectSku = 14,
        Guide = 15        
    }

    public enum EnumAssetType : int
    {
        /// <summary>
        /// Members without a value take the previous value plus one, so inserting a member shifts
        /// every later code up to the next explicit value. Stored or transmitted codes would then
        /// change meaning. Add new members only at the end.
        /// </summary>
        Invalid = -1,
        // base types
        Unknown = 0,
        RasterImage,
        VectorImage,
        NormalizedShape,
        Text, Font, NonExportableFont, FontTypeface,
        ColorPalette,

        // internal types
        HeadlineText, DatetimeText,
        MonthGrid,

        // shortcut types
        TextHeadline, Shape, TextBox, ShapeOutline,
        ProjectReference, ImageReference,
        /// <summary>
        /// Explicit values reset the count: Project is 20, Facet follows Subproject as 22, and
        /// GuideLine restarts at 30.
        /// </summary>
        Project = 20, Subproject,

        // WSO project structure
        Facet, Frame, Layer, Page,
        GuideLine = 30, Guide,

        PrintDestination = 40, Paperstock, StockSheet, StockSide,
        FacetHole, NewSheetLogic, FacetLayout, LayoutStyle,
        ProjectType, ProjectDescription, ProjectClassification,
        ProjectCreation,

        // lists of items
        PaperstockList, LayoutList,

        ProjectDocument,
        FlowDocument, FlowText, FlowDocumentList, PageList,

        // static lists
        GlobalProductSettings = 60,

        // graph elements
        Category,
        BinaryData,
        EditContext, ProjectEditContext, SubprojectEditContext,

        NamedContainer,
        // art & project containers
        ArtCollection, ArtCategory, ArtSubCategory,
        ProjectCollection, ProjectCategory, ProjectSubCategory,

        ShapeCollection, ShapeCategory, ShapeSubCategory,
        HeadlinesCollection, HeadlinesCategory, HeadlinesSubCategory,

        SolidColorPalette, // soon to be depricated.. do not use.

        ArtSuperCollection,
        ProjectSuperCollection,

        UserProfile,

        ProjectSet, TemplateGroup, ProjectSetItem, TemplateGroupItem,
        ProjectSetCollection, TemplateGroupCollection,

        // user trays
        UserTray = 90, UserTrayItem,

        // project classification hierarchy
        ProjectClassificationCollection,

        // mktg assets
        // PrintAlignments constant backdrops
        PrintAlignment,

        SolidColorPaletteCollection,

        // graph elements added in v3.5
        ImageSku,
        ProjectSku,
        GuideList,

        LatestArtCollections, LatestProjectCollections,
        TemplatePack,

        // names the models use
        ProjectAsset = Project, ShapeAsset = Shape, GuideAsset = Guide,
        PrintAlignmentAsset = PrintAlignment, GuideLists = GuideList,
    }

    public enum EnumAssetAttr : int
    {
        // common
        Version = 1,
        FriendlyName,
        ImageType, ImageWidth, ImageHeight, ImageFormat,        
        LastUsed = 19,
        FontExportable = 24,
        /// <summary>
        /// OriginalReadyMadeGuid and ReferenceProjectGuid share the value 89. Parsing or formatting
        /// 89 cannot tell them apart, and ToString may return either name.
        /// </summary>
        OriginalTemplateGuid = 87, OriginalReadyMadeGuid = 89, ReferenceProjectGuid = 89,   // work around db upgrade inconsistencies between Prism and PSWS
        OriginalFilename = 90, HiddenFromSearches = 91,
        OriginalDirectory = 93, ImageSize = 94,
        ProjectBaseTime = 151,

        // shape
        BulgeMultiplier = 400,
        XAmplitude, XBulgeCenter, XDistort, XFrequency, XPhase, XShift, XSize,
        YAmplitude, YBulgeCenter, YDistort, YFrequency, YPhase, YShift, YSize,
        BlobHash = 417, RenderHash,
        ShapeAspectRatio,

        // generic, used by images
        UserEditable = 420,
        
        // found on image assets added with project
        ProjectLocation = 421,
        
        // found on image assets as imported into GraphicsLibrary
        ImageUnits = 423, Dpi = 424,

        // pagination
        ProjTypeNUp = 425,

        SheetsCanBeAdded,

        // stock sheets
        PaperStockRows, PaperStockColumns,
        PaperStockTopIndent, PaperStockLeftIndent,
        PaperStockRowGutter, PaperStockColumnGutter,

        // paper & sheet size
        PaperStockWidth, PaperStockHeight, PaperStockUnits,

        PaperStockIsCircular, PaperStockUniqueLayoutGuid,

        /// <summary>
        /// This explicit value sits after a run of implicit members starting at 425; check that the
        /// run does not reach 506 before adding members above it.
        /// </summary>
        PaperStockIsDisabled = 506,

        //paper stock
        PaperStockAssocProjectTypeGuid = 507,

        // project view
        FacetRotation = 438,
        FacetWidth, FacetHeight, FacetTrX, FacetTrY,
        FacetInFront,

        // wso project
        ProjectClassificationGuid = 446,
        PaperstockGuid,

        // wso project
        LayoutStyleGuid,

        // user profile
        UserProfileFirstName = 450,
        UserProfileLastName, UserProfileTitle,
        UserProfileCompany,
        UserProfileAddress1, UserProfileAddress2,
        UserProfileCity, UserProfileState,
        UserProfileZip, UserProfileCountry,
        UserProfilePhone1, UserProfilePhone2, UserProfileFax,
        UserProfileEmail, UserProfileWebsite, UserProfilePersonalGraphic,

        Description = 466,

        ProjectImageKeys = 470,

        UserTrayItemCollectionId = 471, UserTrayItemAssetId = 472,
        UserTrayItemImageName = 473, UserTrayItemAssetType = 474,

        UserProfileCollectionId = 475, UserProfileAssetId = 476,
        UserProfileImageName = 477, UserProfileAssetType = 478,

        LayoutStyleOrientation = 480, LayoutStyleVerticalFoldCount, LayoutStyleHorizontalFoldCount,
        ProjClassSupportsBlankCreation, ProjClassSupportsTemplateCreation, ProjClassMatchesProjectType, ProjTypeSheetsCanBeAdded,
        ProjTypeDefaultLayout, ProjTypeDefaultPaperstock,
        FacetLayoutRotation = 490, FacetLayoutFoldColumn, FacetLayoutFoldColumnSpan, FacetLayoutFoldRow,
        FacetLayoutFoldRowSpan, FacetLayoutSide,
        PrintAlignmentConstructedFromDefaults, PrintAlignmentOrientation, PrintAlignmentPaperstockGuid,
        PrintAlignmentSelectedUnits, PrintAlignmentUserLineABottomToPageBottom, PrintAlignmentUserLineBRightToPageRight,
        PrintAlignmentUserPageLeftToLineA, PrintAlignmentUserPageLeftToLineB, PrintAlignmentUserPageTopToLineA, PrintAlignmentUserPageTopToLineB,

        // other spellings of the keys above, as the readers name them
        PaperstockRows = PaperStockRows, PaperstockCols = PaperStockColumns,
        PaperstockTopIndent = PaperStockTopIndent, PaperstockLeftIndent = PaperStockLeftIndent,
        PaperstockRowGutter = PaperStockRowGutter, PaperstockColumnGutter = PaperStockColumnGutter,
        PaperstockWidth = PaperStockWidth, PaperstockHeight = PaperStockHeight, PaperstockMeasurementUnit = PaperStockUnits,
        PaperstockIsCircular = PaperStockIsCircular, PaperstockUniqueLayoutGuid = PaperStockUniqueLayoutGuid,
        PaperstockAssociatedProjectTypeGuid = PaperStockAssocProjectTypeGuid, ProductIsDisabled = PaperStockIsDisabled,
        ProfileAssocFirstName = UserProfileFirstName, ProfileAssocLastName = UserProfileLastName,
        ProfileAssocTitle = UserProfileTitle, ProfileAssocCompany = UserProfileCompany,
        ProfileAssocAddress1 = UserProfileAddress1, ProfileAssocAddress2 = UserProfileAddress2,
        ProfileAssocCity = UserProfileCity, ProfileAssocState = UserProfileState,
        ProfileAssocZip = UserProfileZip, ProfileAssocCountry = UserProfileCountry,
        ProfileAssocPhone1 = UserProfilePhone1, ProfileAssocPhone2 = UserProfilePhone2, ProfileAssocFax = UserProfileFax,
        ProfileAssocEmail = UserProfileEmail, ProfileAssocUrl = UserProfileWebsite,
        ProfileImageCollectionAssetGuid = UserProfileCollectionId, ProfileImageImageAssetGuid = UserProfileAssetId,
        ProfileImageFriendlyName = UserProfileImageName,
        ShapeEditable = UserEditable,
        // the image a tray item refers to (GetUserTrayItemAssetIdFromImageReference)
        UserTrayItemParent = UserTrayItemAssetId
    }

    /// <summary>
    /// The attribute keys the catalogue readers use; each is the EnumAssetAttr key it is written under.
    /// </summary>
    public enum EnumAssetAttributeType : int
    {
        Description = EnumAssetAttr.Description,
        SupportsBlankCreation = EnumAssetAttr.ProjClassSupportsBlankCreation,
        SupportsTemplateCreation = EnumAssetAttr.ProjClassSupportsTemplateCreation,
        MatchesProjectType = EnumAssetAttr.ProjClassMatchesProjectType,
        FacetRotation = EnumAssetAttr.FacetLayoutRotation,
        FoldColumn = EnumAssetAttr.FacetLayoutFoldColumn,
        FoldColumnSpan = EnumAssetAttr.FacetLayoutFoldColumnSpan,
        FoldRow = EnumAssetAttr.FacetLayoutFoldRow,
        FoldRowSpan = EnumAssetAttr.FacetLayoutFoldRowSpan,
        Side = EnumAssetAttr.FacetLayoutSide,
        FoldsPerSheet = EnumAssetAttr.LayoutStyleOrientation,
        VerticalFoldCount = EnumAssetAttr.LayoutStyleVerticalFoldCount,
        HorizontalFoldCount = EnumAssetAttr.LayoutStyleHorizontalFoldCount,
        DefaultLayoutAssetId = EnumAssetAttr.ProjTypeDefaultLayout,
        DefaultPaperstockAssetId = EnumAssetAttr.ProjTypeDefaultPaperstock,
        SupportsNUp = EnumAssetAttr.ProjTypeNUp,
        SupportsAddingSheets = EnumAssetAttr.ProjTypeSheetsCanBeAdded
    }

    /// <summary>
    /// Metadata keys the local search reads: ExtendedAttrs keys, and enumRefUUID an AssetTextAttrs key.
    /// </summary>
    public enum EnumMetadataKeys : int
    {
        enumFavorite = EnumExtendedAttributes.Favorites,
        enumRotation = EnumExtendedAttributes.RasterImageRotationAngle,
        enumCrop = EnumExtendedAttributes.RasterImageCropMaskData,
        enumRefUUID = EnumAssetAttr.ReferenceProjectGuid
    }

    /// <summary>
    /// grType codes of the graphs LinkAsset creates under headline and palette collections.
    /// </summary>
    public enum GraphRootType : int
    {
        HeadlineInHeadlineContainer = EnumGraphType.HeadlinesCollection,
        ColorPalette = EnumGraphType.SolidColorPaletteCollection
    }

    /// <summary>
    /// The GraphRoot table.
    /// </summary>
    public static class GraphRoot
    {
        public enum EnumGraphType : int
        {
            ProjectClassification = Model.EnumGraphType.ProjectClassification,
            StandardUseByClassification = 16
        }
    }

    public enum EnumLocation : int
    {
        NotSpecified = 0,
        All = 1,
        Local = 2,
        PrintShop = 3,
        PrintShop_Local = 4,
        PrintShop_Online = 5,
        User = 6
    }

    public enum EnumOrientation : int
    {
        /// <summary>
        /// Zero is Invalid, so a default or unset orientation reads as Invalid, not Portrait.
        /// </summary>
        Invalid = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public enum EnumExtendedAttributes : int
    {
        Favorites = 1,
        Project,
        RasterImageOriginalSize = 3,
        RasterImageRotationAngle,
        RasterImageSolarizeValue,
        RasterImagePosterizeValue,
        RasterImageEmbossValue,
        RasterImageEdgeDetectBrightness,
        RasterImageEdgeDetectThreshold,
        RasterImageBrightnessValue,
        RasterImageContrastValue,
        RasterImageCropMaskData,

        Favorite = Favorites,
        // the upper-cased project file name a project reference is found by
        AssetReferenceProjectGuid = Project, FileName = Project,
    }

    public enum EnumSearchResultStatus : int
    {
        /// <summary>
        /// Zero means success, so a default-initialized status reads as Succeeded.
        /// </summary>
        Succeeded = 0,
        Canceled,

        AuthenticationFailure,

        InvalidArgument,

        ErrorApiLayer,

        ErrorDataLayer,

        ErrorConnectivity,

        ErrorOnlineServer, ErrorOnlineServer_DatabaseTimeout, ErrorOnlineServer_SessionFailure,

        ErrorIndeterminate,
        ErrorOther
    }

    /// <summary>
    /// The CustomizeItem delegate to be provided by the client program.
    /// The intention of the delegate is to allow the client program to customize a
    /// search response item to their own preference. That is, given a SearchResponseItem,
    /// the client program can take the item and customize it in any way of their liking.
    /// </summary>
    /// <param name="item"></param>
    public delegate void CustomizeItem(SearchResponseItem item);   
}
