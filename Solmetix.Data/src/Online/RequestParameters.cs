/*
 * Builds the query string for a request to an online server. Parameters collect in two
 * dictionaries, keyed by the short constants in RequestParameters: one for values that may be
 * encrypted and one for values always sent in the clear. The constructor stores the encryption key
 * and key id and adds the session values; callers then add search, file or project values through
 * the AddParameters overloads. GetEncodedRequest joins both sets, encrypting the first set into a
 * single parameter when a key is present. ApplyEncodedRequestToUrl attaches the result to a URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
    /// <summary>
    /// Each constant is a literal query-string key written by EncodeRequestParameters. All values
    /// are distinct, which matters because both dictionaries throw on a repeated key.
    /// </summary>
    public class RequestParameters
    {
        public const string parameterAuthorizationData = "a";
        public const string parameterClientId = "c";
        public const string parameterEncryptedDataCheck = "ec";
        public const string parameterEncryptedData = "ed";
        public const string parameterEncryptionKeyId = "ek";
        public const string parameterSessionId = "s";
        public const string parameterApplicationTicks = "t";
        public const string parameterArtSearchStart = "st";
        public const string parameterArtSearchCount = "ct";
        public const string parameterArtSearchSize = "sz";
        public const string parameterArtSearchFilterBy = "fb";
        public const string parameterArtSearchKeywords = "kw";
        public const string parameterArtSearchInvertFilter = "if";
        public const string parameterArtSearchCollectionsFilter = "fc";
        public const string parameterArtSearchCategoriesFilter = "fa";
        public const string parameterArtSearchSubcategoriesFilter = "fs";
        public const string parameterAssetTypes = "at";
        public const string parameterArtCollectionId = "ac";
        public const string parameterArtFilename = "af";
        public const string parameterFavorites = "fv";
        public const string parameterCommercialUseRightFiltered = "cf";
        public const string parameterPortraitOrientationFiltered = "pf";
        public const string parameterPaperstockFiltered = "sf";
        public const string parameterFacetCountFiltered = "ff";
        public const string parameterProjectLayoutFiltered = "lf";
        public const string parameterProjectCollectionId = "cid";
        public const string parameterProjectAssetId = "aid";
        public const string parameterProjectClassificationId = "pc";
    }

    public class EncodeRequestParameters
    {
        /// <summary>
        /// In the shown code only the client id is placed here, so it is the only value that can
        /// end up inside the encrypted payload.
        /// </summary>
        protected Dictionary<string, string> ParametersEncrypted { get; private set; }
        protected Dictionary<string, string> ParametersUnencrypted { get; private set; }
        /// <summary>
        /// Creates both dictionaries, so it must run before any AddParameters call.
        /// </summary>
        protected void Initialize(string encryptionKey, IServerSessionInfo request)
        {
            ParametersEncrypted = new Dictionary<string, string>();
            ParametersUnencrypted = new Dictionary<string, string>();

            _encryptionKey = encryptionKey;
            // The key id is kept so GetEncodedRequest can put it inside the encrypted payload as a
            // check entry.
            _encryptionKeyId = request.EncryptionKeyId;
        }

        /// <summary>
        /// An empty or null key switches GetEncodedRequest to plain output, with no encryption.
        /// </summary>
        string _encryptionKey = string.Empty;
        private long _encryptionKeyId = (long)0;
        public EncodeRequestParameters(string encryptionKey, IServerSessionInfo request)
        {
            Initialize(encryptionKey, request);
            AddParameters(request);
        }

        /// <summary>
        /// Guid.Empty ids and a zero key id count as absent and are left out. Application ticks are
        /// always added, so the encoded request is never empty.
        /// </summary>
        void AddParameters(IServerSessionInfo request)
        {
            if (request.ClientId != Guid.Empty)
            {
                ParametersEncrypted.Add(RequestParameters.parameterClientId, request.ClientId.ToString());
            }

            if (request.SessionId != Guid.Empty)
            {
                ParametersUnencrypted.Add(RequestParameters.parameterSessionId, request.SessionId.ToString());
            }

            if (request.EncryptionKeyId != (long)0)
            {
                ParametersUnencrypted.Add(RequestParameters.parameterEncryptionKeyId, request.EncryptionKeyId.ToString());
            }

            ParametersUnencrypted.Add(RequestParameters.parameterApplicationTicks, request.ApplicationTicks.ToString());
        }

        /// <summary>
        /// Only the first element is tested against Guid.Empty. A list such as [Empty, X] is
        /// dropped entirely, while [X, Empty] is sent whole.
        /// </summary>
        void AddParameter(List<Guid> assetIds, string parameter)
        {
            if (assetIds != null && assetIds.Count > 0 && assetIds[0] != Guid.Empty)
            {
                ParametersUnencrypted.Add(parameter, DataModelSupport.ConvertListToString(assetIds, ","));
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this overload can run only once per
        /// instance. Start, count, commercial-use flag, filter, keywords and classification are
        /// always written. Portrait orientation and facet count are written only when not null, and
        /// result size only when positive.
        /// </summary>
        internal void AddParameters(ISearchForArtRequest request, uint start, uint count, bool favoritesAreBeingPosted)
        {
            ParametersUnencrypted.Add(RequestParameters.parameterArtSearchStart, start.ToString());
            ParametersUnencrypted.Add(RequestParameters.parameterArtSearchCount, count.ToString());

            ParametersUnencrypted.Add(RequestParameters.parameterCommercialUseRightFiltered, request.HasCommercialUseRights.ToString());
            if (request.IsPortraitOrientation != null)
            {
                ParametersUnencrypted.Add(RequestParameters.parameterPortraitOrientationFiltered, request.IsPortraitOrientation.ToString());
            }

            if (request.ResultSize > 0)
            {
                ParametersUnencrypted.Add(RequestParameters.parameterArtSearchSize, request.ResultSize.ToString());
            }

            ParametersUnencrypted.Add(RequestParameters.parameterArtSearchFilterBy, request.FilterBy.ToString());
            ParametersUnencrypted.Add(RequestParameters.parameterArtSearchKeywords, DataModelSupport.ConvertListToString(request.Keywords, ","));
            ParametersUnencrypted.Add(RequestParameters.parameterProjectClassificationId, request.ProjectClassification.ToString());

            AddParameter(request.AssetTypes, RequestParameters.parameterAssetTypes);
            AddParameter(request.CollectionsFilter, RequestParameters.parameterArtSearchCollectionsFilter);
            AddParameter(request.CategoriesFilter, RequestParameters.parameterArtSearchCategoriesFilter);
            AddParameter(request.SubcategoriesFilter, RequestParameters.parameterArtSearchSubcategoriesFilter);
            AddParameter(request.PaperstockFilter, RequestParameters.parameterPaperstockFiltered);
            AddParameter(request.ProjectLayoutFilter, RequestParameters.parameterProjectLayoutFiltered);

            if (request.FacetCountFilter != null)
            {
                ParametersUnencrypted.Add(RequestParameters.parameterFacetCountFiltered, request.FacetCountFilter.ToString());
            }

            // When the caller reports that favorites are being posted, the favorites key is left
            // out of the query.
            if (!favoritesAreBeingPosted)
            {
                AddParameter(request.Favorites, RequestParameters.parameterFavorites);
            }
        }

        /// <summary>
        /// Overload for asset-type lists. A null list gives null and an empty list gives "", so
        /// both add nothing.
        /// </summary>
        void AddParameter(List<EnumAssetType> list, string param)
        {
            string strList = AssetTypeListToString(list);
            if (strList != null && strList.Length > 0)
            {
                ParametersUnencrypted.Add(param, strList);
            }
        }

        /// <summary>
        /// Joins the numeric values of the enum with commas. For example, two types whose values
        /// are 1 and 4 give "1,4". An empty list gives "".
        /// </summary>
        internal static string AssetTypeListToString(List<EnumAssetType> list)
        {
            if (list == null)
            {
                return null;
            }

            StringBuilder str = new StringBuilder();
            bool first = true;
            foreach (EnumAssetType type in list)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    str.Append(",");
                }
                // The cast to long writes the number rather than the enum member's name.
                str.Append((long)type);
            }

            return str.ToString();
        }

        /// <summary>
        /// Adds the filename and collection keys. Like the other overloads, a second call would
        /// throw on the repeated keys.
        /// </summary>
        internal void AddParameters(Guid collectionId, string filename)
        {
            ParametersUnencrypted.Add(RequestParameters.parameterArtFilename, filename);
            ParametersUnencrypted.Add(RequestParameters.parameterArtCollectionId, collectionId.ToString());
        }

        internal void AddParameters(Guid assetID, Guid collectionId)
        {
            ParametersUnencrypted.Add(RequestParameters.parameterProjectAssetId, assetID.ToString());
            ParametersUnencrypted.Add(RequestParameters.parameterProjectCollectionId, collectionId.ToString());
        }

        /// <summary>
        /// Each pair is written as "&amp;key=value" with both parts URL-encoded, so the result
        /// always begins with '&amp;'. Pairs follow the dictionaries' enumeration order.
        /// </summary>
        public string GetEncodedRequest()
        {
            StringBuilder param = new StringBuilder(256);
            foreach (string key in ParametersEncrypted.Keys)
            {
                param.Append(string.Format("&{0}={1}", OnlineServerSupport.UrlEncode(key), OnlineServerSupport.UrlEncode(ParametersEncrypted[key])));
            }

            StringBuilder request = new StringBuilder(512);
            foreach (string key in ParametersUnencrypted.Keys)
            {
                request.Append(string.Format("&{0}={1}", OnlineServerSupport.UrlEncode(key), OnlineServerSupport.UrlEncode(ParametersUnencrypted[key])));
            }

            // With no key, the encrypted-bound values are appended in the clear after the
            // unencrypted ones.
            if (string.IsNullOrEmpty(_encryptionKey))
            {
                request.Append(param.ToString());
            }
            else
            {
                // The key id is added to the payload before encryption, so it travels inside the
                // ciphertext. It is a number, so it is appended without URL-encoding.
                param.Append(string.Format("&{0}={1}", OnlineServerSupport.UrlEncode(RequestParameters.parameterEncryptedDataCheck), _encryptionKeyId));

                Encryption encryption = new Encryption();
                // The plaintext passed to Encrypt still starts with '&'. The ciphertext is
                // URL-encoded and sent as the single "ed" parameter.
                string encoded = encryption.Encrypt(_encryptionKey, param.ToString());
                request.Append(string.Format("&{0}={1}", OnlineServerSupport.UrlEncode(RequestParameters.parameterEncryptedData), OnlineServerSupport.UrlEncode(encoded)));
            }

            return request.ToString();
        }

        public string ApplyEncodedRequestToUrl(string url)
        {
            string str = GetEncodedRequest();
            // If the URL already has a query, the leading '&' joins onto it directly.
            if (url.Contains("?"))
            {
                return url + str;
            }
            else
            {
                // Otherwise the leading '&' is swapped for '?'. For example, "api/search" with
                // "&t=5" becomes "api/search?t=5". Substring(1) is safe here because the ticks
                // entry makes the string non-empty.
                return url + "?" + str.Substring(1); //get rid of the &
            }
        }
    }
}
