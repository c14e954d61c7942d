/*
 * Holds one product configuration as plain get/set properties: product and folder names, contact
 * and update settings, database file names, image resource paths, feature flags and two Guid
 * lists. Most string properties start from built-in defaults held in backing fields, while the PDF
 * settings stay null and every flag stays false until assigned. Validate is meant to run once the
 * values are in place: it rewrites three name properties in place, then reports whether the
 * required names are present.
 */
using System;
using System.Collections.Generic;

using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.SKUs {
  public class SKUConfig : XmlData {

    public SKUConfig() {
      // init the list to something - even if it's empty for now
      FeatureProjectClassificationExcludeList = new List<Guid>();
      FeatureProjectTypeExcludeList = new List<Guid>();
    }


    #region XmlSerializable Members
    /// <summary>
    /// Each default below remains in effect unless the property is assigned, so a configuration
    /// that sets only some properties keeps these values for the rest.
    /// </summary>
    private string _productVersion = "3.0";
    public string ProductVersion {
      get { return _productVersion; }
      set { _productVersion = value; }
    }

    private string _productLine = "ProductLine";
    public string ProductLine {
      get { return _productLine; }
      set { _productLine = value; }
    }

    private string _productContent = "SharedContent";
    public string ProductContent {
      get { return _productContent; }
      set { _productContent = value; }
    }

    private string _productTitle_FS = "ProductTitle_FS";
    public string ProductTitle_FS {
      get { return _productTitle_FS; }
      set { _productTitle_FS = value; }
    }

    private string _productTitle_UI = "ProductTitle_UI";
    public string ProductTitle_UI {
      get { return _productTitle_UI; }
      set { _productTitle_UI = value; }
    }

    private string _productUrl = "http://www.publisher.example/";
    public string ProductUrl {
      get { return _productUrl; }
      set { _productUrl = value; }
    }

    private string _orderPhoneNumber = "1-800-555-0100";
    public string OrderPhoneNumber {
      get { return _orderPhoneNumber; }
      set { _orderPhoneNumber = value; }
    }

    private string _canadianOrderPhoneNumber = "555-555-0101";
    public string CanadianOrderPhoneNumber {
      get { return _canadianOrderPhoneNumber; }
      set { _canadianOrderPhoneNumber = value; }
    }

    private string _orderBusinessHours = "8am - 5pm (CST)";
    public string OrderBusinessHours {
      get { return _orderBusinessHours; }
      set { _orderBusinessHours = value; }
    }

    private string _orderDvdsUrl = "http://www.publisher.example/";
    public string OrderDvdsUrl {
      get { return _orderDvdsUrl; }
      set { _orderDvdsUrl = value; }
    }

    private string _patchUrl = "http://updates.vendor.example/2727/";
    public string PatchUrl {
      get { return _patchUrl; }
      set { _patchUrl = value; }
    }

    private string _productMarketingRssSource = "http://203.0.113.10/printshop2/gamenewsfeed/feed.xml ";
    public string ProductMarketingRssSource {
      get { return _productMarketingRssSource; }
      set { _productMarketingRssSource = value; }
    }

    /// <summary>
    /// This value keeps its leading dot, unlike the extension fields in Constants, and the database
    /// names below spell the extension as psDb, so comparisons between them need to ignore case.
    /// </summary>
    private string _databaseExtension = ".psdb";
    public string DatabaseExtension {
      get { return _databaseExtension; }
      set { _databaseExtension = value; }
    }

    private string _mainDatabaseName = "master.psDb";
    public string MainDatabaseName {
      get { return _mainDatabaseName; }
      set { _mainDatabaseName = value; }
    }

    private string _defaultUserDBName = "userData.psDb";
    public string DefaultUserDBName {
      get { return _defaultUserDBName; }
      set { _defaultUserDBName = value; }
    }

    /// <summary>
    /// No default value: these three properties are null until set.
    /// </summary>
    public string PDFPrinterName { get; set; }

    public string PDFLicenseKey { get; set; }

    public string PDFLicenseTo { get; set; }

    private string _splashImageResourceName = "Images/splash.png";
    public string SplashImageResourceName {
      get { return _splashImageResourceName; }
      set { _splashImageResourceName = value; }
    }

    private string _productIconResourceName = "Images/icon.ico";
    public string ProductIconResourceName {
      get { return _productIconResourceName; }
      set { _productIconResourceName = value; }
    }

    private string _largeProductImageResourceName = "Images/tps_big.png";
    public string LargeProductImageResourceName {
      get { return _largeProductImageResourceName; }
      set { _largeProductImageResourceName = value; }
    }

    private string _smallProductImageResourceName = "Images/tps.png";
    public string SmallProductImageResourceName {
      get { return _smallProductImageResourceName; }
      set { _smallProductImageResourceName = value; }
    }

    private string _productBannerImageResourceName = "Images/product_toolbar.jpg";
    public string ProductBannerImageResourceName {
      get { return _productBannerImageResourceName; }
      set { _productBannerImageResourceName = value; }
    }

    private string _productHomeImageResourceName = "Images/product_home.jpg";
    public string ProductHomeImageResourceName {
      get { return _productHomeImageResourceName; }
      set { _productHomeImageResourceName = value; }
    }

    public List<Guid> FeatureProjectClassificationExcludeList { get; set; }
    public List<Guid> FeatureProjectTypeExcludeList { get; set; }

    /// <summary>
    /// Every flag reads false until it is set to true.
    /// </summary>
    public bool FeatureHeadlines { get; set; }
    public bool FeatureImageEditingStandard { get; set; }
    public bool FeatureImageEditingDeluxe { get; set; }
    public bool FeatureImageEditingProfessional { get; set; }
    public bool FeatureCommercialContent { get; set; }
    public bool FeatureToolTips { get; set; }
    public bool FeatureOutputPrinting { get; set; }
    public bool FeatureAddRemovePages { get; set; }
    public bool FeatureTransparentFills { get; set; }
    public bool FeatureSVGFileSupport { get; set; }
    public bool FeatureProductStoreIntegration { get; set; }
    public bool FeatureTPS23Import { get; set; }
    public bool FeatureMailMerge { get; set; }
    public bool FeatureShapeEditing { get; set; }
    public bool FeatureImageTagging { get; set; }
    public bool FeatureLockAndUnlockObjects { get; set; }
    public bool FeatureStickersForCalendars { get; set; }
    public bool FeatureReadyMadeGuides { get; set; }
    public bool FeaturePlaceGuidesInLocations { get; set; }
    public bool FeatureSaveGuidesAsTemplates { get; set; }
    public bool FeatureWatermarks { get; set; }
    public bool FeatureTables { get; set; }
    public bool FeatureSaveAsHTML { get; set; }

    #endregion XmlSerializable Members

    #region Validation Methods
    /// <summary>
    /// Runs the replacement helper on ProductLine, ProductContent and ProductTitle_FS with a space
    /// as the replacement character and writes the results back, so the object is changed even when
    /// the method returns false.
    /// </summary>
    public bool Validate() {
      ProductLine = StringHelpers.SReplaceInvalidPathChars(ProductLine, ' ');
      ProductContent = StringHelpers.SReplaceInvalidPathChars(ProductContent, ' ');
      ProductTitle_FS = StringHelpers.SReplaceInvalidPathChars(ProductTitle_FS, ' ');

      // Returns false when any of ProductLine, ProductTitle_FS, ProductTitle_UI or
      // SplashImageResourceName is null or empty; nothing else is checked, so an empty
      // ProductTitle_UI fails while an empty ProductContent still passes.
      if (   (ProductLine == null) || (ProductLine.Length < 1)
          || (ProductTitle_FS == null) || (ProductTitle_FS.Length < 1)
          || (ProductTitle_UI == null) || (ProductTitle_UI.Length < 1)
       || (SplashImageResourceName == null) || (SplashImageResourceName.Length < 1)
      )
        return false;
      return true;
    }
    #endregion Validation Methods
  }
}
