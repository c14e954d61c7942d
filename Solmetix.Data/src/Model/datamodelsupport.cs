/*
 * Static helpers shared by the data model: tolerant parsers that turn strings or database cells
 * into Guids, numbers, booleans and colours, falling back to defaults instead of throwing;
 * builders that join ids from query rows into comma-separated text for SQL IN lists; readers for
 * resources embedded in the executing assembly; factories for web clients and requests that add a
 * user-agent and a client OS header; and thumbnail loading that writes image bytes to a temp file
 * and decodes them into a frozen BitmapImage. It also holds attribute key constants and a test
 * latency value that is stored and logged here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    public class DataModelSupport
    {
        /// <summary>
        /// Returns the Guid parsed from the trimmed text; null, empty or unparsable text gives
        /// Guid.Empty, and a parse failure is logged as an error rather than rethrown.
        /// </summary>
        public static System.Guid GuidFromString(string sGuid)
        {
            if ((null != sGuid) && (0 < sGuid.Length))
            {
                try
                {
                    return new System.Guid(sGuid.Trim());
                }
                catch (Exception e)
                {
                    SLogErrorLine(e, string.Format("{0}", e.ToString()));
                }
            }
            return new System.Guid();
        }

        /// <summary>
        /// Reads a boxed long or int as a long; null, or any other boxed type such as short or
        /// decimal, gives -1.
        /// </summary>
        internal static long GetLongVal(object o)
        {
            if (null != o)
            {
                Type t = o.GetType();
                if (typeof(long) == t)
                {
                    return (long)o;
                }
                else if (typeof(int) == t)
                {
                    return (int)o;
                }
            }
            return -1;
        }

        /// <summary>
        /// Joins the long found at the given column of each row into a comma-and-space list. A
        /// separator is written for every row after the first even when its cell is missing, null
        /// or not a long, so such rows leave empty slots: rows [[5],[null],[7]] with index 0 give
        /// '5, , 7'.
        /// </summary>
        internal static string LongListFromObjectList(Database db, List<List<Object>> llo, int index)
        {
            StringBuilder sb = new StringBuilder();
            bool firstItem = true;
            foreach (List<Object> theList in llo)
            {
                if (firstItem)
                {
                    firstItem = false;
                }
                else
                {
                    sb.Append(@", ");
                }
                if ((0 <= index) && (index < theList.Count) && (null != theList[index]))
                {
                    if (typeof(long) == theList[index].GetType())
                    {
                        long tmpLong = (long)theList[index];
                        sb.Append(tmpLong);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same walk as LongListFromObjectList but for Guid cells, each written in the form
        /// db.sqlGuid produces; cells that are not Guids still leave an empty slot between
        /// separators.
        /// </summary>
        internal static string GuidListFromObjectList(Database db, List<List<Object>> llo, int index)
        {
            StringBuilder sb = new StringBuilder();
            bool firstItem = true;
            foreach (List<Object> theList in llo)
            {
                if (firstItem)
                {
                    firstItem = false;
                }
                else
                {
                    sb.Append(@", ");
                }
                if ((0 <= index) && (index < theList.Count) && (null != theList[index]))
                {
                    if (typeof(Guid) == theList[index].GetType())
                    {
                        Guid theGuid = (Guid)theList[index];
                        sb.Append(db.sqlGuid(theGuid));
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the whole first matching resource as text; if no resource name ends with the given
        /// text, the stream is null and the StreamReader constructor throws.
        /// </summary>
        internal static string FindStringItemInAssembly(string resource)
        {
            string imageString = null;
            using (Stream iStream = GetResourceStreamFromAssembly(resource))
            {
                using (StreamReader reader = new StreamReader(iStream))
                {
                    imageString = reader.ReadToEnd();
                }
            }
            return imageString;
        }

        /// <summary>
        /// Returns the bytes only when the resource stream is an UnmanagedMemoryStream; any other
        /// stream type, or no matching resource, returns null.
        /// </summary>
        internal static byte[] FindByteStreamItemInAssembly(string resource)
        {
            using (Stream iStream = GetResourceStreamFromAssembly(resource))
            {
                if (iStream is UnmanagedMemoryStream)
                {
                    UnmanagedMemoryStream umStream = iStream as UnmanagedMemoryStream;
                    Byte[] buffer = new Byte[umStream.Length];
                    umStream.Read(buffer, 0, (int)iStream.Length);
                    return buffer;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Picks the first manifest resource whose full name ends with the given text, in the order
        /// the assembly lists them, so 'logo.png' would also match a name such as
        /// 'Assets.bluelogo.png'. Returns null when nothing matches.
        /// </summary>
        private static Stream GetResourceStreamFromAssembly(string resource)
        {
            Stream iStream = null;
            Assembly myA = Assembly.GetExecutingAssembly();
            String[] myResources = myA.GetManifestResourceNames();
            foreach (String myResource in myResources)
            {
                if (myResource.EndsWith(resource))
                {
                    iStream = myA.GetManifestResourceStream(myResource);
                    break;
                }
            }
            return iStream;
        }
        
        /// <summary>
        /// Builds the asset id list, avoiding duplicates.
        /// </summary>
        /// <returns>comma separated list of asset ids</returns>
        public static StringBuilder BuildAssetIdList<T>(ref List<List<object>> llo, int start, int count)
        {
            // Scans rows from start up to start+count-1, clipped at the end of the list, reading
            // column 0 of each as a T; each distinct id is written once in first-seen order,
            // comma-separated without spaces. For ids [3,4,3,9], start 1 and count 3 give '4,3,9'.
            // A start at or past the end gives an empty builder, and a cell that is not a T makes
            // the cast throw.
            StringBuilder sb = new StringBuilder(llo.Count * 40);
            Dictionary<T, bool> seenDictionary = new Dictionary<T, bool>();
            bool firstTime = true;
            int end = Math.Min(llo.Count, (start + count));
            for (int listIndex = start; listIndex < end; listIndex++)
            {
                List<object> theList = llo[listIndex];
                T assetId = (T)theList[0];
                if (!seenDictionary.ContainsKey(assetId))
                {
                    seenDictionary[assetId] = true;
                    if (firstTime)
                    {
                        firstTime = false;
                    }
                    else
                    {
                        sb.Append(@",");
                    }
                    sb.Append(string.Format("{0}", assetId));
                }
            }
            return sb;
        }

        /// <summary>
        /// Builds the asset id list, avoiding duplicates.
        /// </summary>
        /// <returns>comma separated list of asset ids</returns>
        public static StringBuilder BuildAssetIdList<T>(ref List<List<object>> llo)
        {
            // Same as the ranged overload over every row, so ids [3,4,3,9] give '3,4,9'.
            StringBuilder sb = new StringBuilder(llo.Count * 40);
            Dictionary<T, bool> seenDictionary = new Dictionary<T, bool>();
            bool firstTime = true;
            foreach (List<object> tmpList in llo)
            {
                T assetId = (T)tmpList[0];
                if (!seenDictionary.ContainsKey(assetId))
                {
                    seenDictionary[assetId] = true;
                    if (firstTime)
                    {
                        firstTime = false;
                    }
                    else
                    {
                        sb.Append(@",");
                    }
                    sb.Append(string.Format("{0}", assetId));
                }
            }
            return sb;
        }

        /// <summary>
        /// These three wrappers pass the object and message to Logger.SLogLine at Error, Verbose
        /// and Info level respectively.
        /// </summary>
        internal static void SLogErrorLine(Object o, string msg)
        {
            Logger.SLogLine(o, Logger.Level.Error, msg);
        }

        internal static void SLogVerboseLine(Object o, string msg)
        {
            Logger.SLogLine(o, Logger.Level.Verbose, msg);
        }

        internal static void SLogInfoLine(Object o, string msg)
        {
            Logger.SLogLine(o, Logger.Level.Info, msg);
        }

        /// <summary>
        /// Parses with en-US rules and NumberStyles.Number, so '1,234.5' reads as 1234.5 whatever
        /// the user's culture; null or unparsable text gives 0, since TryParse sets its out value
        /// to 0 on failure.
        /// </summary>
        internal static double DoubleFromString(string s)
        {
            double d = 0d;

            if (null != s)
            {
                var ci = new System.Globalization.CultureInfo(@"en-us");
                Double.TryParse(s, System.Globalization.NumberStyles.Number, ci, out d);
            }

            return d;
        }

        /// <summary>
        /// Accepts only 'true' or 'false' in any letter case, ignoring surrounding whitespace;
        /// anything else, or null, gives false.
        /// </summary>
        internal static bool BooleanFromString(string s)
        {
            bool b = false;

            if (null != s)
            {
                Boolean.TryParse(s, out b);
            }

            return b;
        }

        /// <summary>
        /// Parses with the current culture's integer rules; null, unparsable or out-of-range text
        /// gives 0.
        /// </summary>
        public static int IntFromString(string s)
        {
            int i = 0;

            if (null != s)
            {
                Int32.TryParse(s, out i);
            }

            return i;
        }

        /// <summary>
        /// Expects exactly four comma-separated byte values in A,R,G,B order: '255,0,128,64' gives
        /// A 255, R 0, G 128, B 64. Any other item count leaves the default brush data, and an
        /// unparsable or out-of-range part leaves only that channel at its default.
        /// </summary>
        internal static SolidColorBrushData SolidColorBrushDataFromString(string s)
        {
            SolidColorBrushData sc = new SolidColorBrushData();

            if (null != s)
            {
                string[] items = s.Split(',');
                if (4 == items.Length)
                {
                    Byte b;
                    Boolean ret = Byte.TryParse(items[0], out b); if (ret)
                    {
                        sc.A = b;
                    }
                    ret = Byte.TryParse(items[1], out b);
                    if (ret)
                    {
                        sc.R = b;
                    }
                    ret = Byte.TryParse(items[2], out b);
                    if (ret)
                    {
                        sc.G = b;
                    }
                    ret = Byte.TryParse(items[3], out b);
                    if (ret)
                    {
                        sc.B = b;
                    }
                }
            }
            return sc;
        }
        public const string DefaultKeywordSearch = "!ALL";
        public const int Testing_DefaultLatency = 0;

        // Attribute keys the writing side stores; the reading side names the same keys by EnumAssetAttr.
        public const int ATTR_ASSET_ASPECT_RATIO = (int)EnumAssetAttr.ShapeAspectRatio;
        public const int ATTR_ASSET_MUTABLE = (int)EnumAssetAttr.UserEditable;
        public const int ATTR_ASSET_PROJECT_REFERENCE = (int)EnumAssetAttr.ReferenceProjectGuid;
        public const int ATTR_ASSET_PROJECT_ASSET_REFERENCE = (int)EnumAssetAttr.ProjectImageKeys;
        public const int ATTR_ASSET_PROJECT_CLASSIFICATION = (int)EnumAssetAttr.ProjectClassificationGuid;
        public const int ATTR_ASSET_LAYOUT_STYLE = (int)EnumAssetAttr.LayoutStyleGuid;
        public const int ATTR_ASSET_DESCRIPTION = (int)EnumAssetAttr.Description;
        public const int ATTR_ASSET_PA_CONSTRUCTED_FROM_DEFAULTS = (int)EnumAssetAttr.PrintAlignmentConstructedFromDefaults;
        public const int ATTR_ASSET_PA_ORIENTATION = (int)EnumAssetAttr.PrintAlignmentOrientation;
        public const int ATTR_ASSET_PA_PAPERSTOCK_ID = (int)EnumAssetAttr.PrintAlignmentPaperstockGuid;
        public const int ATTR_ASSET_PA_SELECTED_UNITS = (int)EnumAssetAttr.PrintAlignmentSelectedUnits;
        public const int ATTR_ASSET_PA_USER_LINE_A_BOTTOM_TO_PAGE_BOTTOM = (int)EnumAssetAttr.PrintAlignmentUserLineABottomToPageBottom;
        public const int ATTR_ASSET_PA_USER_LINE_B_RIGHT_TO_PAGE_RIGHT = (int)EnumAssetAttr.PrintAlignmentUserLineBRightToPageRight;
        public const int ATTR_ASSET_PA_USER_PAGE_LEFT_TO_LINE_A = (int)EnumAssetAttr.PrintAlignmentUserPageLeftToLineA;
        public const int ATTR_ASSET_PA_USER_PAGE_LEFT_TO_LINE_B = (int)EnumAssetAttr.PrintAlignmentUserPageLeftToLineB;
        public const int ATTR_ASSET_PA_USER_PAGE_TOP_TO_LINE_A = (int)EnumAssetAttr.PrintAlignmentUserPageTopToLineA;
        public const int ATTR_ASSET_PA_USER_PAGE_TOP_TO_LINE_B = (int)EnumAssetAttr.PrintAlignmentUserPageTopToLineB;
        public const int ATTR_ASSET_FACET_ROTATION = (int)EnumAssetAttr.FacetLayoutRotation;
        public const int ATTR_ASSET_FACET_FOLD_COLUMN_SPAN = (int)EnumAssetAttr.FacetLayoutFoldColumnSpan;
        public const int ATTR_ASSET_FACET_FOLD_ROW_SPAN = (int)EnumAssetAttr.FacetLayoutFoldRowSpan;
        public const int ATTR_ASSET_FACET_SIDE = (int)EnumAssetAttr.FacetLayoutSide;
        public const int ATTR_ASSET_ORIENTATION = (int)EnumAssetAttr.LayoutStyleOrientation;
        public const int ATTR_ASSET_FLYER_FOLD_COUNT_ROW = (int)EnumAssetAttr.LayoutStyleVerticalFoldCount;
        public const int ATTR_ASSET_FLYER_FOLD_COUNT_COLUMN = (int)EnumAssetAttr.LayoutStyleHorizontalFoldCount;
        public const int ATTR_ASSET_DEFAULT_LAYOUT = (int)EnumAssetAttr.ProjTypeDefaultLayout;
        public const int ATTR_ASSET_DEFAULT_PAPERSTOCK = (int)EnumAssetAttr.ProjTypeDefaultPaperstock;
        public const int ATTR_ASSET_NUP = (int)EnumAssetAttr.ProjTypeNUp;
        public const int ATTR_ASSET_SHEETS_CAN_BE_ADDED = (int)EnumAssetAttr.ProjTypeSheetsCanBeAdded;
        public const int ATTR_ASSET_SUPPORTS_MATCH_TYPE = (int)EnumAssetAttr.ProjClassMatchesProjectType;
        public const int ATTR_ASSET_SUPPORTS_BLANK_CONSTRUCTION = (int)EnumAssetAttr.ProjClassSupportsBlankCreation;
        public const int ATTR_ASSET_SUPPORTS_TEMPLATE_CONSTRUCTION = (int)EnumAssetAttr.ProjClassSupportsTemplateCreation;
        public const int ATTR_ASSET_COLUMN_GUTTER = (int)EnumAssetAttr.PaperStockColumnGutter;
        public const int ATTR_ASSET_ROW_GUTTER = (int)EnumAssetAttr.PaperStockRowGutter;
        public const int ATTR_ASSET_DEFAULT_WIDTH = (int)EnumAssetAttr.PaperStockWidth;
        public const int ATTR_ASSET_DEFAULT_HEIGHT = (int)EnumAssetAttr.PaperStockHeight;
        public const int ATTR_ASSET_TOP_INDENT = (int)EnumAssetAttr.PaperStockTopIndent;
        public const int ATTR_ASSET_LEFT_INDENT = (int)EnumAssetAttr.PaperStockLeftIndent;
        public const int ATTR_ASSET_FLYER_DISPLAY_UNIT = (int)EnumAssetAttr.PaperStockUnits;
        public const int ATTR_ASSET_PAPERSTOCK_LAYOUT_NUM_COLUMNS = (int)EnumAssetAttr.PaperStockColumns;
        public const int ATTR_ASSET_PAPERSTOCK_LAYOUT_NUM_ROWS = (int)EnumAssetAttr.PaperStockRows;
        public const int ATTR_ASSET_CIRCULAR = (int)EnumAssetAttr.PaperStockIsCircular;
        public const int ATTR_ASSET_LAYOUT = (int)EnumAssetAttr.PaperStockUniqueLayoutGuid;
        public const int ATTR_ASSET_DISABLED = (int)EnumAssetAttr.PaperStockIsDisabled;
        public const int ATTR_ASSET_ASSOCIATED_PROJECT_TYPE = (int)EnumAssetAttr.PaperStockAssocProjectTypeGuid;
        public const int ATTR_ASSET_USER_PROFILE_FIRST_NAME = (int)EnumAssetAttr.UserProfileFirstName;
        public const int ATTR_ASSET_USER_PROFILE_LAST_NAME = (int)EnumAssetAttr.UserProfileLastName;
        public const int ATTR_ASSET_USER_PROFILE_TITLE = (int)EnumAssetAttr.UserProfileTitle;
        public const int ATTR_ASSET_USER_PROFILE_COMPANY = (int)EnumAssetAttr.UserProfileCompany;
        public const int ATTR_ASSET_USER_PROFILE_ADDRESS1 = (int)EnumAssetAttr.UserProfileAddress1;
        public const int ATTR_ASSET_USER_PROFILE_ADDRESS2 = (int)EnumAssetAttr.UserProfileAddress2;
        public const int ATTR_ASSET_USER_PROFILE_CITY = (int)EnumAssetAttr.UserProfileCity;
        public const int ATTR_ASSET_USER_PROFILE_STATE = (int)EnumAssetAttr.UserProfileState;
        public const int ATTR_ASSET_USER_PROFILE_ZIP = (int)EnumAssetAttr.UserProfileZip;
        public const int ATTR_ASSET_USER_PROFILE_COUNTRY = (int)EnumAssetAttr.UserProfileCountry;
        public const int ATTR_ASSET_USER_PROFILE_PHONE1 = (int)EnumAssetAttr.UserProfilePhone1;
        public const int ATTR_ASSET_USER_PROFILE_PHONE2 = (int)EnumAssetAttr.UserProfilePhone2;
        public const int ATTR_ASSET_USER_PROFILE_FAX = (int)EnumAssetAttr.UserProfileFax;
        public const int ATTR_ASSET_USER_PROFILE_EMAIL = (int)EnumAssetAttr.UserProfileEmail;
        public const int ATTR_ASSET_USER_PROFILE_WEBSITE = (int)EnumAssetAttr.UserProfileWebsite;
        public const int ATTR_ASSET_USER_PROFILE_COLLECTION_ASSET_ID = (int)EnumAssetAttr.UserProfileCollectionId;
        public const int ATTR_ASSET_USER_PROFILE_IMAGE_ASSET_ID = (int)EnumAssetAttr.UserProfileAssetId;
        public const int ATTR_ASSET_USER_PROFILE_IMAGE_FRIENDLY_NAME = (int)EnumAssetAttr.UserProfileImageName;
        public const int ATTR_ASSET_USER_PROFILE_IMAGE_ASSET_TYPE = (int)EnumAssetAttr.UserProfileAssetType;
        public const int ATTR_ASSET_USERTRAYITEM_COLLECTION_ASSET_ID = (int)EnumAssetAttr.UserTrayItemCollectionId;
        public const int ATTR_ASSET_USERTRAYITEM_IMAGE_ASSET_ID = (int)EnumAssetAttr.UserTrayItemAssetId;
        public const int ATTR_ASSET_USERTRAYITEM_IMAGE_FRIENDLY_NAME = (int)EnumAssetAttr.UserTrayItemImageName;
        public const int ATTR_ASSET_USERTRAYITEM_IMAGE_ASSET_TYPE = (int)EnumAssetAttr.UserTrayItemAssetType;
        private static uint _Latency = 0;
        private static string userAgent;

        /// <summary>
        /// Read once from the SKU's product title and cached; a null title is cached as an empty
        /// string, which makes both web factories below skip their extra headers.
        /// </summary>
        public static string UserAgent
        {
            get
            {
                if (null == userAgent)
                {
                    userAgent = Solmetix.PrintShop.SKUs.SKU.SProductTitle_FS;

                    if (null == userAgent)
                    {
                        userAgent = string.Empty;
                    }
                }
                return userAgent;
            }
        }

        /// <summary>
        /// Adds the user-agent and a ClientOs header only when UserAgent is non-empty. The header
        /// goes through the single-string overload, so the text before the colon is the name and
        /// the OS label the value, which is empty on an unrecognised OS.
        /// </summary>
        public static WebClient CreateWebClient()
        {
            WebClient wc = new WebClient();
            if (0 < UserAgent.Length)
            {
                wc.Headers.Add(HttpRequestHeader.UserAgent, UserAgent);
                string clientOs = getClientOs();
                wc.Headers.Add("ClientOs:" + clientOs);
            }
            return wc;
        }

        /// <summary>
        /// Maps Windows version numbers to a label: 6.0 gives 'Vista', 6.1 or any later 6.x gives
        /// 'Win7', and 5.1 or later 5.x gives 'WinXp'; every other version, such as 5.0 or 10.0,
        /// gives an empty string.
        /// </summary>
        private static string getClientOs()
        {
            string clientOs = string.Empty;
            OperatingSystem os = Environment.OSVersion;
            if (null != os)
            {
                if (6 == os.Version.Major)
                {
                    if (0 == os.Version.Minor)
                    {
                        clientOs = "Vista";
                    }
                    else if (0 < os.Version.Minor)
                    {
                        clientOs = "Win7";
                    }
                }
                else if ((5 == os.Version.Major) && (0 < os.Version.Minor))
                {
                    clientOs = "WinXp";
                }
            }
            return clientOs;
        }

        /// <summary>
        /// Applies the same headers as CreateWebClient, but only when the created request is an
        /// HttpWebRequest; requests for other schemes, such as file URIs, come back without them.
        /// </summary>
        public static WebRequest CreateWebRequest(Uri requestUri)
        {
            WebRequest wr = WebRequest.Create(requestUri);
            HttpWebRequest hwr = wr as HttpWebRequest;
            if ((null != hwr) && (0 < UserAgent.Length))
            {
                hwr.UserAgent = UserAgent;
                string clientOs = getClientOs();
                hwr.Headers.Add("ClientOs:" + clientOs);
            }
            return wr;
        }

        public static bool IsValidURL(string url)
        {
            // The response is closed at once; any exception from GetResponse, including HTTP error
            // statuses, counts as invalid. A malformed url throws from Create before the try.
            WebRequest webRequest = WebRequest.Create(url);
            try
            {
                webRequest.GetResponse().Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a string of concatenated items (including White Space) to a List of separate items.
        /// </summary>
        /// <param name="stringList">string containing the separated list.</param>
        /// <param name="separator">separator used to split the list.</param>
        /// <returns>List of separate items.</returns>
        public static List<string> ConvertStringToList(string stringList, char separator)
        {
            // Splits on the separator and drops items that are empty after trimming, so ' a, ,b '
            // with ',' gives ['a','b']. A null input throws at Trim.
            string[] items = stringList.Trim().Split(separator);
            List<string> ids = new List<string>();
            foreach (string id in items)
            {
                string tmp = id.Trim();
                if (string.Empty != tmp)
                {
                    ids.Add(tmp);
                }
            }
            return ids;
        }

        /// <summary>
        /// Converts a List of Guids to a string of separated items.
        /// </summary>
        /// <param name="guidList">List of Guids.</param>
        /// <param name="separator">separator placed between the items.</param>
        /// <returns>string containing the separated list.</returns>
        internal static string ConvertGuidListToString(List<Guid> guidList, char separator)
        {
            // Joins with the bare separator and Guid's default hyphenated form; null or empty
            // input gives an empty string.
            string ids = string.Empty;

            if ((null == guidList) || (0 == guidList.Count))
            {
                return ids;
            }

            bool first = true;

            StringBuilder sb = new StringBuilder(40 * guidList.Count);
            foreach (Guid g in guidList)
            {
                if (!first)
                {
                    sb.Append(separator);
                }
                else
                {
                    first = false;
                }
                sb.Append(g.ToString());
            }
            ids = sb.ToString();

            return ids;
        }       

        /// <summary>
        /// Converts a string of concatenated items (including White Space) to a List of separate Guids.
        /// </summary>
        /// <param name="guidList">string containing the separated list.</param>
        /// <param name="separator">separator used to split the list.</param>
        /// <returns>List of separate items.</returns>
        public static List<Guid> ConvertStringToGuidList(string guidList, char separator)
        {
            // Each non-blank piece goes through GuidFromString, so a malformed piece is kept as
            // Guid.Empty rather than dropped: 'abc,,' followed by a valid Guid yields Guid.Empty
            // and then that Guid.
            List<Guid> ids = new List<Guid>();

            if ((null == guidList) || (string.Empty == guidList))
            {
                return ids;
            }
            guidList = guidList.Trim();
            char[] seps = new char[] { separator };
            string[] items = guidList.Split(seps);
            foreach (string id in items)
            {
                string tmp = id.Trim();
                if (string.Empty != tmp)
                {
                    Guid guid = DataModelSupport.GuidFromString(tmp);
                    ids.Add(guid);
                }
            }
            return ids;
        }

        /// <summary>
        /// Converts a List of items to a string.
        /// </summary>
        /// <param name="strings">List of strings.</param>
        /// <returns>string version of the list.</returns>
        public static string ConvertListToString(List<string> strings, string separator)
        {
            // Appends the separator after every string and then trims the last one off, so
            // ['a','b'] with ', ' gives 'a, b'. An empty list leaves the builder shorter than the
            // separator, so nothing is trimmed and the result is empty; a null separator appends
            // and trims nothing.
            var sb = new StringBuilder(256);
            foreach (string s in strings)
            {
                sb.Append(s);
                sb.Append(separator);
            }

            int separatorLength = (null == separator) ? 0 : separator.Length;
            if (separatorLength <= sb.Length)
            {
                sb.Length -= separatorLength;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a List of items to a string.
        /// </summary>
        /// <param name="strings">List of strings.</param>
        /// <returns>string version of the list.</returns>
        public static string ConvertListToString(List<string> strings)
        {
            // Uses a single space between items.
            return ConvertListToString(strings, " ");
        }

        /// <summary>
        /// Converts a list of Id's to a string.
        /// </summary>
        /// <param name="ids">List of ids.</param>
        /// <returns>string version of the list.</returns>
        public static string ConvertListToString(List<Guid> ids, string separator)
        {
            // Null ids give an empty string; otherwise this is the same append-then-trim scheme as
            // the string overload, except that the separator must not be null because its Length
            // is read directly.
            if (null == ids)
            {
                return string.Empty;
            }

            var sb = new StringBuilder(256);
            foreach (Guid id in ids)
            {
                sb.Append(id.ToString());
                sb.Append(separator);
            }

            if (separator.Length <= sb.Length)
            {
                sb.Length -= separator.Length;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a list of Id's to a string.
        /// </summary>
        /// <param name="ids">List of ids.</param>
        /// <returns>string version of the list.</returns>
        public static string ConvertListToString(List<Guid> ids)
        {
            // Uses a single space between ids.
            return ConvertListToString(ids, " ");
        }

        /// <summary>
        /// Thumbnail loader for System.Windows.Controls.Image controls.
        /// Note: This method is expensive to call and should be
        ///       be done in a background thread.
        /// </summary>
        /// <param name="buffer">Thumbnail buffer</param>
        /// <returns>WPF Friend BitMapImage</returns>
        internal static BitmapImage LoadThumbnail(Byte[] buffer, BitmapCacheOption bitmapCacheOption = BitmapCacheOption.None)
        {
            // A null buffer returns null. Otherwise the bytes are written to a new temp file whose
            // path is appended to the application resource list 'TempFileNames', which is created
            // on first use, so the files can be found later. The image then decodes from that file
            // with both decode dimensions set to the default thumbnail size. This needs
            // Application.Current to exist.
            if (null == buffer) return null;

            List<string> tmpFileNames = Application.Current.Resources["TempFileNames"] as List<string>;
            if (null == tmpFileNames)
            {
                tmpFileNames = new List<string>();
            }
            string tmpFileName = Path.GetTempFileName();
            tmpFileNames.Add(tmpFileName);
            Application.Current.Resources["TempFileNames"] = tmpFileNames;
            File.WriteAllBytes(tmpFileName, buffer);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = bitmapCacheOption;
            image.DecodePixelWidth = (int)Solmetix.PrintShop.SKUs.Constants.DefaultThumbnailSize;
            image.DecodePixelHeight = (int)Solmetix.PrintShop.SKUs.Constants.DefaultThumbnailSize;
            image.UriSource = new Uri(tmpFileName);
            image.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it, as the background-thread use in the summary requires.
            image.Freeze();
            return image;
        }

        internal static BitmapImage LoadThumbnail(Dispatcher dispatcher, byte[] buffer)
        {
            BitmapImage image = null;

            if ((null != dispatcher) && (null != buffer))
            {
                // The decode is queued at Render priority and this method returns without waiting
                // for it; a null dispatcher or buffer queues nothing.
                dispatcher.BeginInvoke((ThreadStart)delegate
                {
                    DataModelSupport.LoadThumbnail(buffer, BitmapCacheOption.None);
                }, DispatcherPriority.Render);
            }
            return image;
        }



        /// <summary>
        /// Latency - Artificial Latency for testing.
        /// </summary>
        public static uint Latency
        {
            set
            {
                _Latency = value;
                // The log call receives the new value itself as its source object.
                SLogInfoLine(_Latency,
                    String.Format("Latency adjusted by WPF bound slider: {0}", value));
            }
            get
            {
                return _Latency;
            }
        }


        /// <summary>
        /// An empty postData means a GET whose bytes are decoded as UTF-8; any other text,
        /// including null, is treated as a POST, sent with ASCII encoding, and its reply decoded as
        /// ASCII. On any exception the error is logged and the call repeats once with retrying set;
        /// if that retry also fails, its exception propagates after a second log entry.
        /// </summary>
        public static string GetWebResponse(string url, bool retrying, string postData)
        {
            try
            {
                WebClient wc = DataModelSupport.CreateWebClient();
                UTF8Encoding utf8 = new UTF8Encoding();
                if (postData == string.Empty)
                {
                    return utf8.GetString(wc.DownloadData(url));
                }
                else
                {
                    byte[] response = wc.UploadData(url, "POST", System.Text.Encoding.ASCII.GetBytes(postData));
                    return System.Text.Encoding.ASCII.GetString(response);
                }                               
            }
            catch (System.Exception e)
            {
                SLogErrorLine(e, String.Format("GetWebResponse Exception url={0} message={1}",
                        url, e.Message));
                if (!retrying)
                {
                    return GetWebResponse(url, true, postData);
                }

                throw;

            }
        }

        public static string GetWebResponse(string url)
        {
            // A plain GET, retried once on failure.
            return GetWebResponse(url, false, String.Empty);
        }

        /// Replaces any single '(apostrophe) with two ''(a-p-o, a-p-o)
        public static string SanitizeKeywordData(string keyword)
        {
            // A null keyword gives an empty string rather than null.
            if (null != keyword)
            {
                string val = keyword.Replace("'", "''");
                return val;
            }
            return String.Empty;
        }
    }
}
