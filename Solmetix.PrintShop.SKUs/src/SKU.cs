/*
 * Holds one edition's product configuration as a process-wide single instance. Load reads an
 * encrypted SKUConfig file, validates it and stores it in _self, after which the static properties
 * read product text, resource images and feature switches from it. Before a successful Load, or
 * after a failed one, the properties return built-in fallbacks: false for features, null for
 * images, and the exclusion checks allow everything. The other static methods read and write
 * configurations in encrypted or plain XML form without touching the loaded instance. The nested
 * Encryption class derives its key and IV from a fixed password, so files written by SaveEncrypted
 * are read back by LoadEncrypted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.SKUs
{
  public class SKU
  {
    /// <summary>
    /// Feeds key derivation in both directions together with the fixed salt, so changing it makes
    /// every previously encrypted SKU file undecryptable.
    /// </summary>
    private const string EncryptionPassword = "SKU_CONFIG_PASSWORD_PLACEHOLDER";

    /// <summary>
    /// Set only inside Load, and every static accessor checks it and _self for null before reading.
    /// </summary>
    private SKUConfig _SKUConfig;
    private ImageSource _productIcon;
    private ImageSource _largeProductImage;
    private ImageSource _smallProductImage;
    
    public static bool Load(string configurationFile)
    {
      // Returns true without looking at the argument once an instance exists. The first successful
      // load therefore fixes the configuration for the process, and later calls with another path
      // have no effect.
      if (_self != null)
      {
        return true; 
      }

      try
      {
        // _self is non-null while the file is still being read and _SKUConfig is still null, which
        // is why every accessor checks both fields.
        _self = new SKU();

        _self._SKUConfig = LoadEncrypted(configurationFile);
        // A file that decrypts and parses but fails Validate is treated the same as an unreadable
        // one.
        if (!_self._SKUConfig.Validate())
        {
          throw new Exception("Invalid SKU Config");
        }
      }
      catch (Exception)
      {
        // Resetting _self lets a later Load retry; otherwise the early return above would report
        // success with no configuration.
        _self = null;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Tries the encrypted form first and reports through isEncrypted which form was actually read.
    /// </summary>
    public static SKUConfig Load(string filePath, out bool isEncrypted)
    {
      if (filePath == null)
      {
        throw new ArgumentNullException("filePath");
      }

      // As an out parameter it must be set before any return, including the successful encrypted
      // return just below.
      isEncrypted = true;

      try 
      {
        return LoadEncrypted(filePath);
      }
      catch (CryptographicException)
      {
        // fall down further    
      }
      catch (InvalidOperationException)
      {
        // fall down further    
      }

      // Reached only after a CryptographicException or InvalidOperationException from the
      // encrypted attempt. Other exceptions, such as a missing file, propagate from LoadEncrypted,
      // and so does any error from LoadNonEncrypted, so a file that neither form can read throws.
      isEncrypted = false;
      return LoadNonEncrypted(filePath);
    }

    public static SKUConfig LoadEncrypted(string filePath)
    {
      if (filePath == null)
      {
        throw new ArgumentNullException("filePath");
      }

      // The whole file is read into memory and decrypted in a single TransformFinalBlock call.
      byte[] encryptedBytes = File.ReadAllBytes(filePath);
      // For an empty file Decrypt returns null, and that null is what the deserializer then
      // receives.
      byte[] decryptedBytes = SKU.Encryption.Decrypt(EncryptionPassword, encryptedBytes);
      return (SKUConfig)XmlData.DeserializeObjectFromBytes(typeof (SKUConfig), decryptedBytes);
    }

    public static SKUConfig LoadNonEncrypted(string filePath)
    {
      if (filePath == null)
      {
        throw new ArgumentNullException("filePath");
      }

      return (SKUConfig) XmlData.DeserializeObject(typeof (SKUConfig), filePath);
    }

    public static void SaveEncrypted(SKUConfig config, string filePath)
    {
      if (config == null)
      {
        throw new ArgumentNullException("config");
      }
      
      if (filePath == null)
      {
        throw new ArgumentNullException("filePath");
      }

      // Encrypt zeroes this array in its finally block, so the serialized bytes must not be used
      // after that call.
      var serialisedBytes = XmlData.SerializeObject(config);
      byte[] encryptedBytes = SKU.Encryption.Encrypt(EncryptionPassword, serialisedBytes) ;
      
      // FileMode.Create truncates an existing file, and FileShare.None keeps other opens out until
      // the stream is disposed.
      using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        stream.Write(encryptedBytes, 0, encryptedBytes.Length);
      }
    }

    public static void Save(SKUConfig config, string filePath)
    {
      if (config == null)
      {
        throw new ArgumentNullException("config");
      }
      
      if (filePath == null)
      {
        throw new ArgumentNullException("filePath");
      }

      // Writes plain XML, which Load(filePath, out isEncrypted) reads only after its encrypted
      // attempt fails.
      XmlData.SerializeObject(config, filePath);
    }

    #region SKUConfig
    /// <summary>
    /// Each accessor in this region returns the loaded value when _self and _SKUConfig are both
    /// set, and a fixed fallback otherwise. A null value inside a loaded config is passed through
    /// unchanged.
    /// </summary>
    public static string SProductLine
    {
      get { return (_self == null || _self._SKUConfig == null) ? "ProductLine" : _self._SKUConfig.ProductLine; }
    }

    public static string SProductVersion
    {
      get { return (_self == null || _self._SKUConfig == null) ? "3.0" : _self._SKUConfig.ProductVersion; }
    }
    
    public static string SProductContent
    {
      get { return (_self == null || _self._SKUConfig == null) ? "SharedContent" : _self._SKUConfig.ProductContent; }
    }

    public static string SProductTitle_FS
    {
      get { return (_self == null || _self._SKUConfig == null) ? "ProductTitle_FS" : _self._SKUConfig.ProductTitle_FS; }
    }

    public static string SProductTitle_UI
    {
      get { return (_self == null || _self._SKUConfig == null) ? "ProductTitle_UI" : _self._SKUConfig.ProductTitle_UI; }
    }

    public static string SProductUrl
    {
      get { return (_self == null || _self._SKUConfig == null) ? "http://ProductUrl" : _self._SKUConfig.ProductUrl; }
    }

    public static string OrderPhoneNumber
    {
      get { return (_self == null || _self._SKUConfig == null) ? "1-800-555-0100" : _self._SKUConfig.OrderPhoneNumber; }
    }

    public static string PatchUrl
    {
      get { return (_self == null || _self._SKUConfig == null) ? "http://updates.example/2724/" : _self._SKUConfig.PatchUrl; }
    }
    
    public static string CanadianOrderPhoneNumber
    {
      get { return (_self == null || _self._SKUConfig == null) ? "555-555-0101" : _self._SKUConfig.CanadianOrderPhoneNumber; }
    }
    
    public static string OrderBusinessHours
    {
      get { return (_self == null || _self._SKUConfig == null) ? "8am - 5pm (CST)" : _self._SKUConfig.OrderBusinessHours; }
    }
    
    public static string OrderDvdsUrl
    {
      get { return (_self == null || _self._SKUConfig == null) ? "http://OrderDvdsUrl" : _self._SKUConfig.OrderDvdsUrl; }
    }

    public static string ProductMarketingRssSource
    {
      get { return (_self == null || _self._SKUConfig == null) ? "http://ProductMarketingRssSource" : _self._SKUConfig.ProductMarketingRssSource; }
    }

    public static string DatabaseExtension
    {
      get { return (_self == null || _self._SKUConfig == null) ? ".psdb" : _self._SKUConfig.DatabaseExtension; }
    }

    public static string MainDatabaseName
    {
      get { return (_self == null || _self._SKUConfig == null) ? "master.psDb" : _self._SKUConfig.MainDatabaseName; }
    }

    public static string DefaultUserDBName
    {
      get { return (_self == null || _self._SKUConfig == null) ? "userData.psDb" : _self._SKUConfig.DefaultUserDBName; }
    }

    /// <summary>
    /// The PDF settings fall back to an empty string rather than a placeholder value.
    /// </summary>
    public static string SPDFPrinterName
    {
      get { return (_self == null || _self._SKUConfig == null) ? string.Empty : _self._SKUConfig.PDFPrinterName; }
    }

    public static string SPDFLicenseKey
    {
      get { return (_self == null || _self._SKUConfig == null) ? string.Empty : _self._SKUConfig.PDFLicenseKey; }
    }

    public static string SPDFLicenseTo
    {
      get { return (_self == null || _self._SKUConfig == null) ? string.Empty : _self._SKUConfig.PDFLicenseTo; }
    }

    public static ImageSource ProductIcon
    {
      get 
      {
        if (_self == null || _self._SKUConfig == null)
        {
          return null;
        }

        try
        {  
          string resourceUri = string.Format("pack://application:,,/PrintShop;component/{0}", _self._SKUConfig.ProductIconResourceName);
          Uri productIconResource = new Uri(resourceUri);

          _self._productIcon = BitmapFrame.Create(productIconResource);
          return _self._productIcon;
        }
        catch
        {
        }

        return null;
      }
    }

    /// <summary>
    /// Returns only the formatted URI string without loading anything, so it cannot fail on a
    /// missing resource; before Load it is empty.
    /// </summary>
    public static string ProductIconResourceUriString
    {
      get 
      {
        return (_self == null || _self._SKUConfig == null) ?
          string.Empty : string.Format("pack://application:,,/PrintShop;component/{0}", _self._SKUConfig.SmallProductImageResourceName);
      }
    }

    /// <summary>
    /// Same construction as ProductIcon but with the large image name; a failure yields null
    /// instead of an exception.
    /// </summary>
    public static ImageSource LargeProductImage
    {
      get 
      {
        if (_self == null || _self._SKUConfig == null)
        {
          return null;
        }

        try
        {
          string resourceUri = string.Format("pack://application:,,/PrintShop;component/{0}", _self._SKUConfig.LargeProductImageResourceName);
          Uri productImageResource = new Uri(resourceUri);

          _self._largeProductImage = BitmapFrame.Create(productImageResource);
          return _self._largeProductImage;
        }
        catch
        {
        }

        return null;
      }
    }

    /// <summary>
    /// Same construction as ProductIcon with the small image name, reloaded on every read.
    /// </summary>
    public static ImageSource SmallProductImage
    {
      get 
      {
        if (_self == null || _self._SKUConfig == null)
        {
          return null;
        }

        try
        {
          string resourceUri = string.Format("pack://application:,,/PrintShop;component/{0}", _self._SKUConfig.SmallProductImageResourceName);
          Uri productImageResource = new Uri(resourceUri);

          _self._smallProductImage = BitmapFrame.Create(productImageResource);
          return _self._smallProductImage;
        }
        catch
        {
        }

        return null;
      }
    }

    /// <summary>
    /// Unlike the image properties, this returns a resource name rather than an image, and it falls
    /// back to a default name rather than null.
    /// </summary>
    public static string SplashResourceName
    {
      get { return (_self == null || _self._SKUConfig == null) ? "Images/splash.png" : _self._SKUConfig.SplashImageResourceName; }
    }

    /// <summary>
    /// Resolves against the Solmetix.PrintShop.SKUs assembly rather than PrintShop. UriSource and
    /// CacheOption can only be set between BeginInit and EndInit, and BitmapCacheOption.None keeps
    /// no decoded copy in memory.
    /// </summary>
    public static BitmapSource ProductBannerImage
    {
      get 
      {
        if (_self == null || _self._SKUConfig == null)
        {
          return null;
        }

        try
        {
          string resourceUri = string.Format("pack://application:,,/Solmetix.PrintShop.SKUs;component/{0}", _self._SKUConfig.ProductBannerImageResourceName);

          var productBanner = new BitmapImage();
          productBanner.BeginInit(); 
          productBanner.CacheOption = BitmapCacheOption.None; 
          productBanner.UriSource = new Uri(resourceUri); 
          productBanner.EndInit(); 

          return productBanner;
        }
        catch
        {
        }

        return null;
      }
    }

    /// <summary>
    /// Built the same way as ProductBannerImage but with the home image name, and a new BitmapImage
    /// is returned on each read.
    /// </summary>
    public static BitmapSource ProductHomeImage
    {
      get 
      {
        if (_self == null || _self._SKUConfig == null)
        {
          return null;
        }

        try
        {
          string resourceUri = string.Format("pack://application:,,/Solmetix.PrintShop.SKUs;component/{0}", _self._SKUConfig.ProductHomeImageResourceName);

          var productHome= new BitmapImage();
          productHome.BeginInit(); 
          productHome.CacheOption = BitmapCacheOption.None; 
          productHome.UriSource = new Uri(resourceUri); 
          productHome.EndInit(); 

          return productHome;
        }
        catch
        {
        }

        return null;
      }
    }

    /// <summary>
    /// Returns false only when the id appears in the configured exclusion list; with no instance,
    /// no config or a null list, every classification is allowed. object.Equals compares the boxed
    /// Guids by value, so with the list {A, B}, A gives false and C gives true. The scan is linear
    /// in the list length.
    /// </summary>
    public static bool AllowProjectClassification(Guid projectClassificationId)
    {
      if (_self == null || _self._SKUConfig == null || _self._SKUConfig.FeatureProjectClassificationExcludeList == null)
      {
        return true;
      }

      List<Guid> excludeList = _self._SKUConfig.FeatureProjectClassificationExcludeList;
      for (int index = 0; index < excludeList.Count; ++index)
      {
        if (object.Equals(excludeList[index], projectClassificationId))
        {
          return false;
        }
      }
      
      return true;
    }

    /// <summary>
    /// Applies the same rule as AllowProjectClassification, using the project type exclusion list.
    /// </summary>
    public static bool AllowProjectType(Guid projectTypeId)
    {
      if (_self == null || _self._SKUConfig == null || _self._SKUConfig.FeatureProjectTypeExcludeList == null)
      {
        return true;
      }

      List<Guid> excludeList = _self._SKUConfig.FeatureProjectTypeExcludeList;
      for (int index = 0; index < excludeList.Count; ++index)
      {
        if (object.Equals(excludeList[index], projectTypeId))
        {
          return false;
        }
      }
      
      return true;
    }

    /// <summary>
    /// The feature switches below are opt-in: each is false until a configuration is loaded, and
    /// then it mirrors its flag in SKUConfig.
    /// </summary>
    public static bool AllowHeadlines
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureHeadlines : false; }
    }

    public static bool AllowStandardImageEditing
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureImageEditingStandard : false; }
    }

    public static bool AllowDeluxeImageEditing
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureImageEditingDeluxe : false; }
    }

    public static bool AllowProfessionalImageEditing
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureImageEditingProfessional : false; }
    }

    public static bool AllowCommercialContent
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureCommercialContent : false; }
    }

    public static bool AllowToolTips
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureToolTips : false; }
    }

    public static bool AllowOutputPrinting
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureOutputPrinting : false; }
    }

    public static bool AllowAddRemovePages
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureAddRemovePages : false; }
    }

    public static bool AllowTransparentFills
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureTransparentFills : false; }
    }

    public static bool AllowSVGFileSupport
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureSVGFileSupport : false; }
    }

    public static bool AllowProductStoreIntegration
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureProductStoreIntegration : false; }
    }

    public static bool AllowTPS23Import
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureTPS23Import : false; }
    }

    public static bool AllowMailMerge
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureMailMerge : false; }
    }

    public static bool AllowShapeEditing
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureShapeEditing : false; }
    }

    public static bool AllowImageTagging
    {
      get {return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureImageTagging : false;}
    }
    
    public static bool AllowLockAndUnlockObjects
    {
      get {return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureLockAndUnlockObjects : false;}
    }

    /// <summary>
    /// Reads the FeatureStickersForCalendars flag.
    /// </summary>
    public static bool AllowStickers
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureStickersForCalendars : false; }
    }

    public static bool AllowReadyMadeGuides
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureReadyMadeGuides : false; }
    }

    public static bool AllowPlaceGuidesInLocations
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeaturePlaceGuidesInLocations : false; }
    }

    public static bool AllowSaveGuidesAsTemplates
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureSaveGuidesAsTemplates : false; }
    }

    public static bool AllowWatermarks
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureWatermarks : false; }
    }

    public static bool AllowTables
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureTables : false; }
    }

    public static bool AllowSaveAsHTML
    {
      get { return (_self != null && _self._SKUConfig != null) ? _self._SKUConfig.FeatureSaveAsHTML : false; }
    }

    /// <summary>
    /// Returns false regardless of any loaded configuration.
    /// </summary>
    public static bool AllowVerticalAlignment
    {
      get { return false; }
    }
    #endregion SKUConfig

    #region Encryption
    /// <summary>
    /// Symmetric encryption of serialized configs. Both directions build a Rijndael instance with
    /// ISO10126 padding and take the key and IV from one Rfc2898DeriveBytes stream, so Encrypt and
    /// Decrypt must request the same sizes in the same order.
    /// </summary>
    private class Encryption
    {
      /// <summary>
      /// Fixed prefix that GetSaltedPassword puts in front of the password to form the
      /// key-derivation salt.
      /// </summary>
      private static string salt = "printshop25".PadLeft(2, '.').PadRight(5, '.');

      private static byte[] GetSaltedPassword(string password)
      {
        // Encoding.Default depends on the platform, so for characters outside ASCII the salt
        // bytes, and with them the key, can differ between systems.
        return Encoding.Default.GetBytes(salt + password);
      }

        internal static byte[] Encrypt(string password, byte[] encodedBytes)
      {
        Rijndael crypt = null;
        try
        {
          // Key and IV depend only on the password, which lets Decrypt rebuild them without
          // anything stored in the file.
          Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, GetSaltedPassword(password));
          crypt = Rijndael.Create();
          crypt.Padding = PaddingMode.ISO10126;
          // The first 32 derived bytes form a 256-bit key and the next 16 the IV, matching
          // Rijndael's default 128-bit block. Swapping the two calls would give different values,
          // and old files would no longer decrypt.
          ICryptoTransform encryptor = crypt.CreateEncryptor(keyGenerator.GetBytes(32), keyGenerator.GetBytes(16));

          // ISO10126 padding always adds at least one byte and rounds up to a 16-byte multiple, so
          // 100 input bytes become 112 and 32 become 48.
          var encryptedBytes = encryptor.TransformFinalBlock(encodedBytes, 0, encodedBytes.Length);
          return encryptedBytes;
        }
        finally
        {
          if (crypt != null)
          {
            // Clear releases the algorithm object and the key material it holds.
            crypt.Clear();
          }
          
          // Clear the encoded bytes as a security measure
          if (encodedBytes != null)
          {
            // The caller's array is overwritten with zeros even when encryption throws, so its
            // contents are gone after the call.
            for (int count = 0; count < encodedBytes.Length; ++count)
            {
              encodedBytes[count] = 0;
            }
          }
        }
      }
        
      internal static byte[] Decrypt(string password, byte[] decodedBytes)
      {
        // Null or empty input returns null instead of throwing.
        if (decodedBytes == null || decodedBytes.Length == 0)
        {
          return null;
        }

        Rijndael crypt = null;
        try
        {
          Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, GetSaltedPassword(password));
          crypt = Rijndael.Create();
          crypt.Padding = PaddingMode.ISO10126;
          ICryptoTransform decryptor = crypt.CreateDecryptor(keyGenerator.GetBytes(32), keyGenerator.GetBytes(16));

          // Input whose length is not a multiple of 16 bytes, or whose final padding byte is out
          // of range, throws CryptographicException. Load(filePath, out isEncrypted) takes that as
          // its cue to try plain XML.
          var decryptedBytes = decryptor.TransformFinalBlock(decodedBytes, 0, decodedBytes.Length);
          return decryptedBytes;
        }
        finally
        {
          if (crypt != null)
          {
            crypt.Clear();
          }
        }
      }
    }
    #endregion Encryption

    #region Constructors
    /// <summary>
    /// The single shared instance: null until Load succeeds, and reset to null when it fails.
    /// </summary>
    private static SKU _self = null;
    static SKU()
    {
    }

    /// <summary>
    /// Private, so the only instance is the one Load creates.
    /// </summary>
    private SKU()
    {
    }

    #endregion Constructors
  }
}
