/*
 * Builds the HTML page of featured products exposed through DocumentHtml and keeps it in step with
 * a remote product list. SetProductStoreHtml reads only the list's first line to learn its
 * revision and compares it with CurrentStoreVersion. It then reuses the local copy or the current
 * page, or downloads the whole list into the user's application-data folder. BuildProductList
 * turns the list's token lines into Product entries and sets CurrentStoreVersion from the revision
 * line. BuildHtml emits one table row per usable product, then applies text corrections that the
 * constructor read from app settings. An empty result or a WebException shows a fixed
 * not-available page and clears IsConnected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Solmetix.Common.Utilities;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace Solmetix.PrintShop.ViewModels
{
    [Export( typeof( ProductStoreViewModel ) )]
    public class ProductStoreViewModel : PrintShopViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Holds one parsed product. A value of -1 in ProductNumber or Price means that field has
        /// not been read from the list yet, and IsValid requires every field to be set.
        /// </summary>
        private class Product
        {
            public int ProductNumber { get; set; }
            public string Name { get; set; }
            public double Price { get; set; }
            public string PurchaseUrl { get; set; }
            public string ImageUrl { get; set; }

            public string PriceDescription
            {
                get
                {
                    // A price of 0 shows as Free!. Other prices use default double formatting in
                    // the current culture, so 4.5 becomes $4.5 and 5 becomes $5.
                    return ( Price == 0.0 ) ? "Free!" : $"${Price}";
                }
            }

            public string NameAndPrice
            {
                get
                {
                    return $"{Name} ({PriceDescription})";
                }
            }

            public Product()
            {
                ProductNumber = -1;
                Price = -1.0;
            }

            public bool IsValid
            {
                get
                {
                    // A parsed price of exactly -1 cannot be told apart from an unset one, so it
                    // also makes the product invalid.
                    return ProductNumber != -1 && !String.IsNullOrWhiteSpace( Name ) && !String.IsNullOrWhiteSpace( PurchaseUrl )
                           && !String.IsNullOrWhiteSpace( ImageUrl ) && Price != -1.0;
                }
            }
        }

        public const string PRODUCT_STORE_URL_CONFIG = "ProductStoreUrl";
        public const string PRODUCT_STORE_MORE_DESIGNS_URL_CONFIG = "ProductStoreMoreDesignsUrl";

        /// <summary>
        /// Names the properties checked by the IDataErrorInfo members. None are listed, so every
        /// property reports no error and IsValid is true.
        /// </summary>
        private static readonly string[] ValidatedProperties = new string[] { };

        public IMessenger DefaultMessenger { get; set; }

        public const string DocumentHtmlProperty = "DocumentHtml";
        private string _documentHtml = string.Empty;
        public string DocumentHtml
        {
            get
            {
                return _documentHtml;
            }

            set
            {
                _documentHtml = value;
                // The setter raises PropertyChanged on every assignment, even with unchanged text,
                // so each SetProductStoreHtml call notifies the view.
                RaisePropertyChanged( DocumentHtmlProperty );
            }
        }

        /// <summary>
        /// These defaults are replaced by the constructor with app-settings values.
        /// </summary>
        private string _productStoreUrl = "http://links.designstore.example/920";
        private string _productStoreMoreDesignsUrl = "http://links.designstore.example/921";

        public const string LOCAL_PRODUCT_STORE_FILE = "daily_products.txt";
        /// <summary>
        /// Computed and cached by ProductStoreFilePath on first use.
        /// </summary>
        private string _productStoreFilePath;

        private const string APP_CONFIG_URL_CORRECTION_KEY = "ProductStoreUrlCorrection";
        /// <summary>
        /// Maps text to find in the generated HTML to its replacement. The constructor fills it
        /// once.
        /// </summary>
        private Dictionary<string, string> _urlCorrections = new Dictionary<string, string>();

        /// <summary>
        /// Revision of the list last parsed by BuildProductList. It is null until a list has been
        /// read.
        /// </summary>
        public string CurrentStoreVersion { get; private set; }
        public bool IsConnected { get; private set; }

        public ProductStoreViewModel( object messageTarget )
            : this( messageTarget, new ConfigurationManagerWrapper(), Messenger.Default )
        {
        }

        public ProductStoreViewModel( object messageTarget, IConfigurationManagerWrapper configurationManager, IMessenger messenger )
        {
            MessageTarget = messageTarget;
            DefaultMessenger = messenger;

            _productStoreUrl = configurationManager.AppSettings[ PRODUCT_STORE_URL_CONFIG ];
            _productStoreMoreDesignsUrl = configurationManager.AppSettings[ PRODUCT_STORE_MORE_DESIGNS_URL_CONFIG ];

            // Each setting whose key starts with ProductStoreUrlCorrection, such as
            // ProductStoreUrlCorrection1, holds old|new. For example, a|b maps a to b. A value
            // with no bar splits into 1 part and one with two bars into 3, and both are ignored. A
            // second correction with the same old text makes Dictionary.Add throw.
            foreach ( string key in configurationManager.AppSettings.AllKeys )
            {
                if ( key.StartsWith( APP_CONFIG_URL_CORRECTION_KEY ) )
                {
                    string correction = configurationManager.AppSettings[ key ];
                    string[] correctionParts = correction.Split( '|' );
                    if ( correctionParts.Length == 2 )
                    {
                        _urlCorrections.Add( correctionParts[ 0 ], correctionParts[ 1 ] );
                    }
                }
            }
        }

        public void SetProductStoreHtml()
        {
            // In the designer nothing is fetched, and DocumentHtml and IsConnected keep their
            // values.
            if ( IsInDesignMode )
            {
                return;
            }

            string html = string.Empty;

            try
            {
                string htmlFromFile = string.Empty;

                // Determine whether the daily product list has changed - go get it if so
                // - If the file-list has changed, download and save it
                // - Read the product list
                // - Generate HTML and set the document HTML
                WebClient webClient = new WebClient();

                // Download the revision line of the daily_products.txt
                string fileRevision = string.Empty;
                // Only the first line is read here. The whole list is fetched further down, and
                // only when its revision differs.
                using ( Stream dataStream = webClient.OpenRead( _productStoreUrl ) )
                using ( StreamReader reader = new StreamReader( dataStream ) )
                {
                    // Only need the first line
                    fileRevision = reader.ReadLine();
                }

                // The first line must start with the revision token; for example, Revision = 12
                // yields 12. Otherwise html stays empty and the not-available page is shown.
                if ( !string.IsNullOrWhiteSpace( fileRevision ) && fileRevision.StartsWith( REVISION_TOKEN ) )
                {
                    fileRevision = fileRevision.Replace( REVISION_TOKEN, string.Empty );

                    // On the first call CurrentStoreVersion is empty, so an existing local copy is
                    // parsed. That parse sets CurrentStoreVersion from the copy's own revision
                    // line before the comparison below runs.
                    if ( string.IsNullOrWhiteSpace( CurrentStoreVersion ) && File.Exists( ProductStoreFilePath ) )
                    {
                        // Check local store version - if the same just read file and build HTML
                        var fileLines = File.ReadAllLines( ProductStoreFilePath );
                        htmlFromFile = BuildHtml( fileLines );
                    }

                    // A match means the local data is current. The code uses the page just built
                    // from the local copy, or on later calls the page already in DocumentHtml,
                    // without downloading.
                    if ( CurrentStoreVersion == fileRevision )
                    {
                        if ( !string.IsNullOrWhiteSpace( htmlFromFile ) )
                        {
                            html = htmlFromFile;
                        }
                        else
                        {
                            html = DocumentHtml;
                        }
                    }
                    else
                    {
                        // Overwrites the local copy with the full list, and parsing it updates
                        // CurrentStoreVersion to the downloaded revision. File and parse errors
                        // are not caught in this method; only WebException is.
                        webClient.DownloadFile( _productStoreUrl, ProductStoreFilePath );

                        // Creates the HTML from user specific application data
                        if ( File.Exists( ProductStoreFilePath ) )
                        {
                            var fileLines = File.ReadAllLines( ProductStoreFilePath );
                            html = BuildHtml( fileLines );
                        }
                    }
                }
            }
            catch ( WebException ex )
            {
                Logger.SLogException( this, Logger.Level.Error, "Failed to download the latest template store information", ex );
                html = string.Empty;
            }

            // An empty page results from a missing or malformed revision line, a list with no
            // numbered lines, or a failed download. IsConnected is true for any non-empty page,
            // including one reused from DocumentHtml.
            if ( string.IsNullOrWhiteSpace( html ) )
            {
                IsConnected = false;
                html = HTML_NOT_AVAILABLE;
            }
            else
            {
                IsConnected = true;
            }

            DocumentHtml = html;
        }

        private string ProductStoreFilePath
        {
            get
            {
                if ( string.IsNullOrWhiteSpace( _productStoreFilePath ) )
                {
                    // This is the correct location per MSDN
                    //          http://msdn.microsoft.com/en-us/library/system.environment.specialfolder.aspx
                    var localFilesFolder = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
                    // Uses a fixed subfolder under the roaming application-data folder. The folder
                    // is created on first access, and Create has no effect when it already exists.
                    localFilesFolder = Path.Combine( localFilesFolder, @"Solmetix\The Print Shop 3.5\" );
                    _productStoreFilePath = Path.Combine( localFilesFolder, LOCAL_PRODUCT_STORE_FILE );

                    // Create the directory if needed
                    var file = new FileInfo( _productStoreFilePath );
                    file.Directory.Create();
                }
                return _productStoreFilePath;
            }
        }

        private string BuildHtml( string[] fileLines )
        {
            // Build the list of products and enumerate
            if ( !BuildProductList( fileLines ) )
            {
                return string.Empty;
            }

            StringBuilder htmlBuilder = new StringBuilder();

            // Build the header definitions
            htmlBuilder.Append( HTML_PRE_FORMAT.Replace( HTML_PRE_STORE_TOKEN, _productStoreMoreDesignsUrl ) );

            // Build individual entries
            foreach ( Product product in _products.Values )
            {
                // Incomplete products are left out, as are those whose purchase or image address
                // is not absolute http or https. A list with only such entries still yields a
                // non-empty page of header and footer.
                if ( !product.IsValid || !IsWebUrl( product.PurchaseUrl ) || !IsWebUrl( product.ImageUrl ) )
                {
                    continue;
                }

                // Each value is HTML-encoded. NameAndPrice fills both alt attributes through the
                // repeated {1}.
                htmlBuilder.AppendFormat( HTML_ENTRY_FORMAT,
                                          WebUtility.HtmlEncode( product.PurchaseUrl ),
                                          WebUtility.HtmlEncode( product.NameAndPrice ),
                                          WebUtility.HtmlEncode( product.ImageUrl ),
                                          WebUtility.HtmlEncode( product.PriceDescription ),
                                          WebUtility.HtmlEncode( product.Name ) );
            }

            // Build the footer
            htmlBuilder.Append( HTML_POST );

            // Perform any URL corrections
            string rawHtml = htmlBuilder.ToString();
            // Corrections run over the whole page, header included, in dictionary order. One
            // correction's output can therefore be matched by a later one.
            foreach ( KeyValuePair<string, string> corrections in _urlCorrections )
            {
                rawHtml = rawHtml.Replace( corrections.Key, corrections.Value );
            }

            return rawHtml;
        }

        /// <summary>
        /// Accepts only absolute http or https addresses; a relative path or an ftp address returns
        /// false.
        /// </summary>
        private static bool IsWebUrl( string url )
        {
            Uri uri;
            return Uri.TryCreate( url, UriKind.Absolute, out uri )
                   && ( uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps );
        }

        private Dictionary<int, Product> _products = new Dictionary<int, Product>();

        private bool BuildProductList( string[] fileLines )
        {
            // Cleared first so products from an earlier list never carry over.
            _products.Clear();

            if ( fileLines == null || fileLines.Length == 0 )
            {
                return false;
            }

            foreach ( string line in fileLines )
            {
                // Determine if the line is the revision
                string revisionLine = line.Replace( REVISION_TOKEN, string.Empty );
                if ( revisionLine != line )
                {
                    CurrentStoreVersion = revisionLine;
                    continue;
                }

                // Example: prod3_price = 1.5 loses prod to give 3_price = 1.5. Its leading digits
                // give product 3, and the remainder _price = 1.5 matches the price token, leaving
                // 1.5.
                string revisedLine = line.Replace( PROD_PREFIX, string.Empty );

                // Determine the product number, add to the dictionary if needed
                string productNumber = new string( revisedLine.TakeWhile( c => char.IsDigit( c ) ).ToArray() );
                // Lines without leading digits after the prefix, such as blank lines, are skipped.
                if ( string.IsNullOrWhiteSpace( productNumber ) )
                {
                    continue;
                }

                // A digit run beyond the int range makes Convert.ToInt32 throw OverflowException.
                // SetProductStoreHtml catches only WebException, so the exception reaches its
                // caller.
                int productNumberInt = Convert.ToInt32( productNumber );

                Product product;
                // Several lines share one product through its number, and a later line for the
                // same field overwrites the earlier value.
                if ( !_products.TryGetValue( productNumberInt, out product ) )
                {
                    product = new Product();
                    product.ProductNumber = productNumberInt;
                    _products.Add( productNumberInt, product );
                }

                // A numbered line that matches none of the four tokens still leaves an entry.
                // IsValid later excludes that entry, but it counts toward the result below.
                string remainder = revisedLine.Remove( 0, productNumber.Length );

                // Determine if the line defines a name
                string result = remainder.Replace( PRODUCT_NAME_TOKEN, string.Empty );
                if ( result != remainder )
                {
                    product.Name = result;
                    continue;
                }

                // Determine if the line defines a price
                result = remainder.Replace( PRODUCT_PRICE_TOKEN, string.Empty );
                if ( result != remainder )
                {
                    double price;
                    // An unparsable price, tried in the current culture, leaves the previous value
                    // in place. If there was none, that value is -1 and the product stays invalid.
                    if ( double.TryParse( result, out price ) )
                    {
                        product.Price = price;
                    }
                    continue;
                }

                // Determine if the line defines a URL
                result = remainder.Replace( PRODUCT_URL_TOKEN, string.Empty );
                if ( result != remainder )
                {
                    product.PurchaseUrl = result;
                    continue;
                }

                // Determine if the line defines a image URL
                result = remainder.Replace( PRODUCT_IMAGE_URL_TOKEN, string.Empty );
                if ( result != remainder )
                {
                    product.ImageUrl = result;
                    continue;
                }
            }

            // True when at least one numbered line was seen, even if no product is complete.
            return _products.Count > 0;
        }

        #region Validations

        /// <summary>
        /// Gets a value indicating whether this Template is valid.  Valid is defined as having no validation
        /// errors.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach ( var property in ValidatedProperties )
                {
                    if ( GetValidationError( property ) != null )
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion // IsValid

        #region IDataErrorInfo Members

        /// <summary>
        /// This method is being used to implement IDataErrorInfo.  We are deferring to each type to implement this 
        /// property, but the interface is required for validation, etc.
        /// </summary>
        public string Error
        {
            // Null tells IDataErrorInfo consumers such as WPF bindings that there is no
            // object-level error.
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                // return the error message if there is one, otherwise return string.Empty.  
                // Wpf will check for a refrenced rule authentication template (in the binding) if string.Empty is returned.
                return GetValidationError( propertyName );
            }
        }

        #endregion // IDataErrorInfo Members

        #region Validation Helpers

        /// <summary>
        /// Returns a message if any validation rule is broken related to a property, and String.Empty
        /// if no validation rule is broken
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        string GetValidationError( string propertyName )
        {
            if ( Array.IndexOf( ValidatedProperties, propertyName ) < 0 )
            {
                return null;
            }

            return null;
        }

        #endregion

        #region HTML defines

        /// <summary>
        /// The product list starts with a Revision = &lt;version&gt; line, followed by lines such
        /// as prod&lt;number&gt;_name = &lt;text&gt;. The other fields use _price, _url and
        /// _pic_path, and each value is the text after its token.
        /// </summary>
        private const string PROD_PREFIX = "prod";
        private const string REVISION_TOKEN = @"Revision = ";
        private const string PRODUCT_NAME_TOKEN = @"_name = ";
        private const string PRODUCT_PRICE_TOKEN = @"_price = ";
        private const string PRODUCT_URL_TOKEN = @"_url = ";
        private const string PRODUCT_IMAGE_URL_TOKEN = @"_pic_path = ";

        /// <summary>
        /// Placeholder in HTML_PRE_FORMAT that is replaced by the more-designs address.
        /// </summary>
        private const string HTML_PRE_STORE_TOKEN = "STORE_URL";

        private const string HTML_PRE_FORMAT = @"<html><style type='text/css'> body { background-color:#E6EEF6; color: black; font-family: segoe ui, calibri; overflow-x: hidden; } a { color: black; font-family: calibri; font-size:12px; } th { color: black; font-family: segoe ui, caliber; font-size: 13px; } img { border-style: none; width: 100; } </style><body><table><tr><th><center>Featured Designs<br />available on designstore.example<br /><br /><button type='button' onclick=""javascript:window.open('STORE_URL');"" >More Designs</button><br /><br /></center></th></tr>";
        private const string HTML_POST = @"</table></body></html>";
        /// <summary>
        /// Placeholders: {0} purchase address, {1} name with price for the alt text, {2} image
        /// address, {3} price badge, {4} link text.
        /// </summary>
        private const string HTML_ENTRY_FORMAT = @"<tr><td><center><div style='position: relative; z-index:100'><a href=""{0}"" alt=""{1}""><img src=""{2}"" alt=""{1}"" /></a></div><div style='position: relative; direction: ltr; left: auto; right: -3em; top: -1em; z-index:5000; background-color:rgb(74,150,74); color:rgb(255,255,255); width: 40px; margin: -5 0 0 0; font-size:12px;'>{3}</div></center></td></tr><tr><td><div style='position: relative; z-index:100; margin: -5 0 0 0;'><center><a href=""{0}"" title=""Visit designstore.example to purchase!"">{4}</a></center><br /></div></td></tr>";

        /// <summary>
        /// Shown whenever no page could be produced. It has no placeholders, so it is used as is.
        /// </summary>
        private const string HTML_NOT_AVAILABLE = @"<html><style type='text/css'> body { background-color:#E6EEF6; color: black; font-family: segoe ui, calibri; overflow-x: hidden; } </style><body><center><b><p style='color: black; font-family: segoe ui, caliber; font-size: 13px;'>Featured Designs</p></b><p style='color: black; font-family: segoe ui, caliber; font-size: 12px;'>The template store is not currently available.  Please double check your internet connection.</p></center></body></html>";

        #endregion
    }
}
