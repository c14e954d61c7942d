/*
 * Decodes keyed server replies into typed result objects, one class per kind of request: fetching
 * a blob or a project, establishing a session, searching art, listing active art and its
 * categories, and searching projects. Each class derives from ServerResponseDecoder and passes
 * either the raw reply string or a client-side status to the matching base constructor. Each also
 * overrides SetParameters, which calls the base version first and then reads its own fields
 * through inherited typed getters keyed by short codes. Two decoders do more than read: the
 * project decoder writes its blob to a temp file, and the session decoder decrypts its key with
 * the session manager's authorization data.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Windows;
using Solmetix.PrintShop.Resources;
using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
    #region Core Services
    /// <summary>
    /// Exposes a single byte payload read from the reply under key "b", or supplied directly by the
    /// caller through the byte-array constructor.
    /// </summary>
    public class GetBlobServerResponseDecoder : ServerResponseDecoder, IGetBlobResponse
    {
        #region Constructor
        /// <summary>
        /// Hands the raw reply text to the base decoder; the Blob value comes only from the
        /// SetParameters override.
        /// </summary>
        public GetBlobServerResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        /// <summary>
        /// Builds a successful response straight from bytes that are already in hand, with an empty
        /// status message and no reply text to parse. Blob is assigned here, after the base
        /// constructor returns.
        /// </summary>
        public GetBlobServerResponseDecoder(byte[] data)
            : base (ServerResponseStatus.Succeeded, string.Empty)
        {
            this.Blob = data;
        }

        #region Client Side Status Constructors
        /// <summary>
        /// Carries a status decided on the client side rather than read from a server reply; the
        /// base constructor takes the status alone, or the status with a message.
        /// </summary>
        public GetBlobServerResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public GetBlobServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Runs the base step first so the shared status fields are set before the payload is read.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            // The project decoder reads the same "b" key but stores the bytes on disk instead of
            // keeping them in memory.
            this.Blob = GetBlobValue("b");
        }
        #endregion

        #region IGetBlobResponse Members

        /// <summary>
        /// The setter is internal, so code outside this assembly can read the bytes but cannot
        /// replace them.
        /// </summary>
        public byte[] Blob
        {
            get;
            internal set;
        }
        #endregion
    }

    /// <summary>
    /// This class decodes server response strings that return a single project.
    /// </summary>
    public class GetProjectServerResponseDecoder : ServerResponseDecoder, IGetProjectResponse
    {
        #region Constructors
        /// <summary>
        /// The raw reply goes to the base decoder; the blob is turned into a file path later, in
        /// SetParameters.
        /// </summary>
        public GetProjectServerResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        #region Client Side Status Constructors
        public GetProjectServerResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public GetProjectServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Turns the reply's blob into a local file and exposes its path, so callers open the
        /// project from disk rather than from memory.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            byte[] blob = GetBlobValue("b");

            // A null blob and a zero-length blob are handled alike: no file is created, and
            // LocalFilePath becomes an empty string rather than null.
            if (blob != null && blob.Length > 0)
            {
                // Reads a list of temp file paths kept in the WPF application's resource
                // dictionary under "TempFileNames". The as-cast yields null if the entry is
                // missing or holds some other type, and a fresh list is then started.
                List<string> tempFileList = Application.Current.Resources["TempFileNames"] as List<string>;

                if (tempFileList == null)
                {
                    tempFileList = new List<string>();
                }

                // Path.GetTempFileName creates an empty file on disk and returns its path, so the
                // FileMode.Open below finds an existing file to write into.
                string tempFilePath = Path.GetTempFileName();

                // The path is recorded before any bytes are written, so it stays listed even if
                // the write that follows throws.
                tempFileList.Add(tempFilePath);

                // Storing the list back is what puts a newly created list into the resources; when
                // the list already existed this assigns the same object again.
                Application.Current.Resources["TempFileNames"] = tempFileList;

                // Write-only access over the freshly created empty file; the using block flushes
                // and closes the stream before the path is published.
                using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.Write))
                {
                    fileStream.Write(blob, 0, blob.Length);
                }

                // For example, a 2048-byte blob produces one new temp file of 2048 bytes, and its
                // path is both stored here and appended to the shared list.
                this.LocalFilePath = tempFilePath;
            }
            else
            {
                this.LocalFilePath = string.Empty;
            }
        }
        #endregion

        #region IGetProjectResponse Members

        /// <summary>
        /// Holds either the path of the file written in SetParameters or an empty string when the
        /// reply carried no blob bytes.
        /// </summary>
        public string LocalFilePath
        {
            get;
            internal set;
        }

        #endregion
    }
    #endregion

    #region Session Manager Services
    /// <summary>
    /// Reads the identifiers and the encryption key that a newly established session uses.
    /// </summary>
    public class EstablishSessionServerResponseDecoder : ServerResponseDecoder, IEstablishSessionResponse, IServerResponse, IServerSessionInfo
    {
        #region Constructors
        public EstablishSessionServerResponseDecoder(string serverResponse) : base(serverResponse)
        {
        }
        public EstablishSessionServerResponseDecoder(ServerResponseStatus serverResponseStatus) : base(serverResponseStatus)
        {
        }
        public EstablishSessionServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        protected override void SetParameters()
        {
            // The keys "cid", "sid", "ekid", "t" and "ek" are read after the base fields, each
            // through the getter that matches its target type.
            base.SetParameters();

            this.ClientId = GetGuidValue("cid");
            this.SessionId = GetGuidValue("sid");
            this.EncryptionKeyId = GetLongValue("ekid");
            this.ApplicationTicks = GetLongValue("t");
            // The key is decrypted with SessionManager.Instance.AuthorizationData as it stands
            // when this line runs, so that data has to be in place before the reply is decoded.
            // The decrypted string is stored in EncryptionKey.
            this.EncryptionKey = GetDecryptedValue("ek", SessionManager.Instance.AuthorizationData);
        }
        #endregion

        #region IEstablishServerSessionResponse Members

        public Guid ClientId { get; internal set; }
        public Guid SessionId { get; internal set; }
        public long EncryptionKeyId { get; internal set; }
        public long ApplicationTicks { get; internal set; }

        #endregion

        #region IEncryptedResponseDecoder Members

        /// <summary>
        /// Holds the key after decryption, not the text found under "ek" in the reply.
        /// </summary>
        public string EncryptionKey { get; internal set; }

        #endregion
    }
    #endregion

    #region Art Searching Services

    /// <summary>
    /// This class decodes server response strings that return Art search results.
    /// </summary>
    public class SearchForArtServerResponseDecoder : ServerResponseDecoder, ISearchForArtResponse
    {
        #region Constructors
        /// <summary>
        /// Raw reply text goes to the base decoder; the search fields are filled in by
        /// SetParameters.
        /// </summary>
        public SearchForArtServerResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        #region Client Side Status Constructors
        public SearchForArtServerResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public SearchForArtServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Reads paging totals, the filter flag, the name-to-id lookups and then one list per asset
        /// field, each from its own key.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            // "rs" and "ps" are read as unsigned integers, the same keys the project search
            // decoder uses for its paging fields.
            this.ResultSetSize = GetUIntValue("rs");
            this.ResultPageSize = GetUIntValue("ps");

            this.IsCommercialUseRightFiltered = GetBooleanValue("cf");

            // "nm" is read as a dictionary that maps each string key to a list of strings; "cm"
            // and "sm" are read as ordered lists of name and Guid pairs, so they can hold
            // duplicate names.
            this.CategorySubcategoryNameMapping = GetStringDict("nm");
            this.CategoryNameIdMapping = GetKeyValuePairList("cm");
            this.SubcategoryNameIdMapping = GetKeyValuePairList("sm");

            // Here "as" is read as a list of Guids. The project search decoder reads the same key
            // as a list of longs, so each decoder gives a key its own meaning.
            this.AssetId = GetGuidList("as");
            this.Category = GetGuidList("ca");
            this.Subcategory = GetGuidList("su");
            this.Collection = GetGuidList("co");
            this.FriendlyName = GetStringList("fn");
            this.OriginalFilename = GetStringList("of");
            this.FileExtensionId = GetLongList("fi");
            this.KeywordList = GetStringList("kl");
            // Widths and heights are read as doubles, while sizes and the type and unit codes are
            // read as longs.
            this.ImageWidth = GetDoubleList("iw");
            this.ImageHeight = GetDoubleList("ih");
            this.Size = GetLongList("is");
            this.AssetType = GetLongList("at");
            this.ImageType = GetLongList("it");
            this.ImageUnit = GetLongList("iu");
            this.HasCommercialUseRights = GetBooleanList("cu");
        }
        #endregion

        #region ISearchResponse Members
        public string[] FriendlyName { get; internal set; }
        public Guid[] AssetId { get; internal set; }
        public Guid[] Category { get; internal set; }
        public Guid[] Subcategory { get; internal set; }
        public Guid[] Collection { get; internal set; }
        public long[] FileExtensionId { get; internal set; }
        public string[] OriginalFilename { get; internal set; }
        public string[] KeywordList { get; internal set; }
        public double[] ImageWidth { get; internal set; }
        public double[] ImageHeight { get; internal set; }
        public long[] Size { get; internal set; }
        public long[] AssetType { get; internal set; }
        public long[] ImageType { get; internal set; }
        public long[] ImageUnit { get; internal set; }
        public Boolean[] HasCommercialUseRights { get; internal set; }
        #endregion

        #region IPagedSearchResponse Members
        /// <summary>
        /// The paging values come from "rs" and "ps"; the setters are internal, as with the other
        /// properties in this class.
        /// </summary>
        public uint ResultSetSize { get; internal set; }
        public uint ResultPageSize { get; internal set; }
        #endregion

        #region ISearchForArtResponse Members
        public bool IsCommercialUseRightFiltered { get; internal set; }
        public List<KeyValuePair<string, Guid>> CategoryNameIdMapping { get; internal set; }
        public List<KeyValuePair<string, Guid>> SubcategoryNameIdMapping { get; internal set; }
        public Dictionary<string, List<string>> CategorySubcategoryNameMapping { get; internal set; }
        #endregion
    }

    /// <summary>
    /// This class decodes server response strings that return a collection of active art.
    /// </summary>
    public class ArtCollectionResponseDecoder : ServerResponseDecoder, IActiveArtCollectionResponse
    {
        #region Constructors
        /// <summary>
        /// Reads only an asset id list and a friendly name list from the reply, under keys "as" and
        /// "fn".
        /// </summary>
        public ArtCollectionResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        #region Client Side Status Constructors
        public ArtCollectionResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public ArtCollectionResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Reads the same "as" and "fn" keys that the art search decoder reads, with the same
        /// types.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            this.AssetId = GetGuidList("as");
            this.FriendlyName = GetStringList("fn");
        }
        #endregion

        #region IActiveArtCollectionResponse Members
        public Guid[] AssetId { get; internal set; }
        public string[] FriendlyName { get; internal set; }
        #endregion
    }

    /// <summary>
    /// This class decodes server response strings that return cateogory and subcategory names and Guids for the
    /// active art in the collection.
    /// </summary>
    public class ArtCategoryResponseDecoder : ServerResponseDecoder, IActiveArtCategoryResponse
    {
        #region Constructors
        /// <summary>
        /// Reads category and subcategory ids and names as separate lists rather than as name and
        /// id pairs.
        /// </summary>
        public ArtCategoryResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        #region Client Side Status Constructors
        public ArtCategoryResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public ArtCategoryResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Ids come from "ca" and "su", names from "cn" and "sn"; each list is read on its own,
        /// independently of the others.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            this.CategoryId = GetGuidList("ca");
            this.CategoryName = GetStringList("cn");
            this.SubcategoryId = GetGuidList("su");
            this.SubcategoryName = GetStringList("sn");
        }
        #endregion

        #region IActiveArtCategoryResponse Members
        public Guid[] CategoryId { get; internal set; }
        public string[] CategoryName { get; internal set; }
        public Guid[] SubcategoryId { get; internal set; }
        public string[] SubcategoryName { get; internal set; }
        #endregion
    }

    #endregion

    #region Project Search Services

    /// <summary>
    /// This class decodes server response strings that return Project search results.
    /// </summary>
    public class SearchForProjectServerResponseDecoder : ServerResponseDecoder, ISearchForProjectResponse
    {
        #region Constructors
        /// <summary>
        /// Project search results carry public setters, unlike the internal setters in the other
        /// decoders, so any caller can assign them after decoding.
        /// </summary>
        public SearchForProjectServerResponseDecoder(string serverResponse)
            : base(serverResponse)
        {
        }

        #region Client Side Status Constructors
        public SearchForProjectServerResponseDecoder(ServerResponseStatus serverResponseStatus)
            : base(serverResponseStatus)
        {
        }
        public SearchForProjectServerResponseDecoder(ServerResponseStatus serverResponseStatus, string statusMessage)
            : base(serverResponseStatus, statusMessage)
        {
        }
        #endregion

        /// <summary>
        /// Fills paging values, the filter flag, the per-project lists and the facet data from the
        /// reply, in the order the keys appear below.
        /// </summary>
        protected override void SetParameters()
        {
            base.SetParameters();

            this.ResultSetSize = GetUIntValue("rs");
            this.ResultPageSize = GetUIntValue("ps");

            this.IsCommercialUseRightFiltered = GetBooleanValue("cf");

            this.Id = GetGuidList("pr");
            // Here "as" is read as a list of longs, so this class cannot share a parsed value with
            // the art search decoder, which reads that key as Guids.
            this.AssetType = GetLongList("as");
            // Source repositories are decoded straight into
            // SearchResponseItem.EnumSourceRepository values by a dedicated getter.
            this.SourceRepository = GetSourceRepositoryList("sr");
            this.Collection = GetGuidList("co");
            this.CollectionName = GetStringList("cl");
            this.Subcategory = GetGuidList("su");
            this.SubcategoryName = GetStringList("sn");
            this.Category = GetGuidList("ca");
            this.CategoryName = GetStringList("cn");
            this.FriendlyName = GetStringList("fn");
            this.ProjectVersion = GetLongList("pv");
            this.LastUsed = GetLongList("lu");
            this.ReferenceProjectGuid = GetGuidList("rp");
            this.ProjectClassification = GetGuidList("pc");
            this.ProjectClassificationName = GetStringList("pcn");
            this.Paperstock = GetGuidList("pa");
            this.PaperstockName = GetStringList("psn");
            this.ProjectLocation = GetStringList("pl");
            this.HasCommercialUseRights = GetBooleanList("cu");
            this.IsPortraitOrientation = GetBooleanList("po");

            // The lookup tables come after the per-project lists; "cm", "sm" and "nm" use the same
            // key names and types as in art search.
            this.CategoryNameIdMapping = GetKeyValuePairList("cm");
            this.SubcategoryNameIdMapping = GetKeyValuePairList("sm");
            this.CategorySubcategoryNameMapping = GetStringDict("nm");
            this.PortraitOrientationFiltered = GetBooleanList("pf");
            this.KeywordList = GetStringList("kl");
            this.PaperstockNameIdMapping = GetKeyValuePairList("pm");
            // Facet counts are read as int lists, the only int lists in this file; the matching
            // flags under "pf" are read as booleans.
            this.FacetCount = GetIntList("fc");
            this.FacetCountFiltered = GetIntList("ff");
            // Layout ids and names come from "lp" and "pn", and their pairs from "lm". The key
            // "pn" is distinct from "psn", which holds paperstock names.
            this.ProjectLayout = GetGuidList("lp");
            this.ProjectLayoutName = GetStringList("pn");
            this.ProjectLayoutNameIdMapping = GetKeyValuePairList("lm");
        }
        #endregion

        #region ISearchResponse Members
        /// <summary>
        /// Every property below has a public setter, so values read in SetParameters can be
        /// replaced after decoding.
        /// </summary>
        public Guid[] Id { get; set; }
        public long[] AssetType { get; set; }
        public SearchResponseItem.EnumSourceRepository[] SourceRepository { get; set; }
        public Guid[] Collection { get; set; }
        public string[] CollectionName { get; set; }
        public Guid[] Subcategory { get; set; }
        public string[] SubcategoryName { get; set; }
        public Guid[] Category { get; set; }
        public string[] CategoryName { get; set; }
        public string[] FriendlyName { get; set; }
        public long[] ProjectVersion { get; set; }
        public long[] LastUsed { get; set; }
        public Guid[] ReferenceProjectGuid { get; set; }
        public Guid[] ProjectClassification { get; set; }
        public string[] ProjectClassificationName { get; set; }
        public Guid[] Paperstock { get; set; }
        public string[] PaperstockName { get; set; }
        public string[] ProjectLocation { get; set; }
        public Boolean[] HasCommercialUseRights { get; set; }
        public Boolean[] IsPortraitOrientation { get; set; }
        #endregion

        #region ISearchForProjectResponse Members
        /// <summary>
        /// Read from "cf" as a single boolean, the same key and type the art search decoder uses.
        /// </summary>
        public bool IsCommercialUseRightFiltered { get; set; }
        public Boolean[] PortraitOrientationFiltered { get; set; }
        public int[] FacetCount { get; set; }
        public int[] FacetCountFiltered { get; set; }
        public Guid[] ProjectLayout { get; set; }
        public string[] ProjectLayoutName { get; set; }
        public string[] KeywordList { get; set; }
        public List<KeyValuePair<string, Guid>> CategoryNameIdMapping { get; set; }
        public List<KeyValuePair<string, Guid>> SubcategoryNameIdMapping { get; set; }
        public Dictionary<string, List<string>> CategorySubcategoryNameMapping { get; set; }
        public List<KeyValuePair<string, Guid>> PaperstockNameIdMapping { get; set; }
        public List<KeyValuePair<string, Guid>> ProjectLayoutNameIdMapping { get; set; }
        #endregion

        #region IPagedSearchResponse Members
        /// <summary>
        /// Read from "rs" and "ps" as unsigned integers, so negative totals cannot be represented.
        /// </summary>
        public uint ResultSetSize { get; set; }
        public uint ResultPageSize { get; set; }
        #endregion
    }
    #endregion
}
