/*
 * Defines the message shapes exchanged with the online server: a status enum, base response and
 * session contracts, and contracts for session setup, project and blob retrieval, art and project
 * search, and active category and collection lists. Apart from
 * ISearchForArtRequest.ProjectClassification, every member exposes only a getter. Search responses
 * carry one array per field instead of one object per result, together with result-set and page
 * sizes and name-to-Guid mappings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
    #region Request/Response Enums
    /// <summary>
    /// Succeeded is first and so has value 0, making it the default of an unset
    /// ServerResponseStatus; later members are numbered in declaration order, so inserting one
    /// renumbers those after it.
    /// </summary>
    public enum ServerResponseStatus
    {
        Succeeded,
        Failed,

        // common response errors
        Failed_NullResponse,
        Failed_BadRequestParameters_InvalidOrIncomplete,
        Failed_ServerResponse_ParseFailure,
        Failed_ServerException,

        // Session;
        Failed_Session_InvalidOrExpired,
        Failed_Session_DataConflictsWithRequestData,
        Failed_Session_ImproperProtocol,

        // Product
        Failed_Product_Invalid,
        Failed_Product_InvalidVersion,
        Failed_Product_InvalidSku,
        Failed_Product_UnsupportedSku,

        Failed_Operation_Canceled,
    }

    /// <summary>
    /// IEstablishSessionResponse inherits this contract, so session replies report Status and
    /// StatusMessage alongside their session data.
    /// </summary>
    public interface IServerResponse
    {
        ServerResponseStatus Status { get; }

        string StatusMessage { get; }

        /// <summary>
        /// The total time required to process the request and receive a response
        /// </summary>
        long ResponseTicks { get; }
    }

    /// <summary>
    /// Both the session request and the session response inherit these ids, so each side exposes
    /// the same client, session and key-id fields.
    /// </summary>
    public interface IServerSessionInfo
    {
        Guid ClientId { get; }

        Guid SessionId { get; }

        long EncryptionKeyId { get; }

        /// <summary>
        /// Time that the request was composed
        /// </summary>
        long ApplicationTicks { get; }
    }

    public interface IEstablishSessionRequest : IServerSessionInfo
    {
        /// <summary>
        /// Authorization Data
        /// </summary>
        string AuthorizationData { get; }
    }

    /// <summary>
    /// Adds the EncryptionKey itself, whereas the shared session info carries only the key's id.
    /// </summary>
    public interface IEstablishSessionResponse : IServerResponse, IServerSessionInfo
    {
        string EncryptionKey { get; }
    }

    #endregion

    #region Asset Request/Response Definitions
    public interface IGetProjectResponse
    {
        /// <summary>
        /// Contains a local absolute path to a file if possible, where the
        /// entire file contents belong to the project in question
        /// </summary>
        string LocalFilePath { get; }
    }

    public interface IGetBlobResponse
    {
        byte[] Blob { get; }
    }

    /// <summary>
    /// Start, Count and ResultSize are unsigned, so none can be negative; IsPortraitOrientation and
    /// FacetCountFilter are nullable, so an unset value differs from false or zero.
    /// </summary>
    public interface ISearchForArtRequest
    {
        uint Start { get; }

        uint Count { get; }

        uint ResultSize { get; }

        List<string> Keywords { get; }

        SearchRequest.EnumFilterCriteria FilterBy { get; }

        List<EnumAssetType> AssetTypes { get; }

        Guid ProjectClassification { get; set; }

        List<Guid> CollectionsFilter { get; }

        List<Guid> CategoriesFilter { get; }

        List<Guid> SubcategoriesFilter { get; }

        List<Guid> AssetsFilter { get; }

        List<Guid> Favorites { get; }

        bool HasCommercialUseRights { get; }

        bool? IsPortraitOrientation { get; }

        List<Guid> PaperstockFilter { get; }

        int? FacetCountFilter { get; }

        List<Guid> ProjectLayoutFilter { get; }
    }

    /// <summary>
    /// AssetType, ImageType and ImageUnit arrive as long rather than as enums, so a consumer
    /// converts each value itself.
    /// </summary>
    public interface ISearchForArtResponse
    {
        string[] FriendlyName { get; }

        Guid[] AssetId { get; }

        Guid[] Category { get; }

        Guid[] Subcategory { get; }

        Guid[] Collection { get; }

        long[] FileExtensionId { get; }

        string[] OriginalFilename { get; }

        string[] KeywordList { get; }

        double[] ImageWidth { get; }

        double[] ImageHeight { get; }

        long[] Size { get; }

        long[] AssetType { get; }

        long[] ImageType { get; }

        long[] ImageUnit { get; }

        bool[] HasCommercialUseRights { get; }
            
        uint ResultSetSize { get; }

        uint ResultPageSize { get; }

        bool IsCommercialUseRightFiltered { get; }

        /// <summary>
        /// These mappings are lists of pairs, not dictionaries, so a name may repeat and finding
        /// one means scanning the list.
        /// </summary>
        List<KeyValuePair<string, Guid>> CategoryNameIdMapping { get; }

        List<KeyValuePair<string, Guid>> SubcategoryNameIdMapping { get; }

        Dictionary<string, List<string>> CategorySubcategoryNameMapping { get; }
    }

    /// <summary>
    /// Keeps the art request's paging, keyword, type and Guid filters but lacks its classification,
    /// favorites, commercial-use, orientation, paperstock, facet and layout members.
    /// </summary>
    public interface ISearchForProjectRequest
    {
        uint Start { get; }

        uint Count { get; }

        uint ResultSize { get; }

        List<string> Keywords { get; }

        SearchRequest.EnumFilterCriteria filterBy { get; }

        List<EnumAssetType> AssetTypes { get; }

        List<Guid> CollectionsFilter { get; }

        List<Guid> CategoriesFilter { get; }

        List<Guid> SubcategoriesFilter { get; }

        List<Guid> AssetsFilter { get; }
    }

    public interface ISearchForProjectResponse
    {
        Guid[] Id { get; }

        long[] AssetType { get; }

        SearchResponseItem.EnumSourceRepository[] SourceRepository { get; }

        Guid[] Collection { get; }

        string[] CollectionName { get; }

        Guid[] Subcategory { get; }

        string[] SubcategoryName { get; }

        Guid[] Category { get; }

        string[] CategoryName { get; }

        string[] FriendlyName { get; }

        long[] ProjectVersion { get; }

        long[] LastUsed { get; }

        Guid[] ReferenceProjectGuid { get; }

        Guid[] ProjectClassification { get; }

        string[] ProjectClassificationName { get; }

        Guid[] Paperstock { get; }

        string[] PaperstockName { get; }

        string[] ProjectLocation { get; }

        bool[] HasCommercialUseRights { get; }

        uint ResultSetSize { get; }

        uint ResultPageSize { get; }

        string[] KeywordList { get; }

        bool IsCommercialUseRightFiltered { get; }

        List<KeyValuePair<string, Guid>> CategoryNameIdMapping { get; }

        List<KeyValuePair<string, Guid>> SubcategoryNameIdMapping { get; }

        List<KeyValuePair<string, Guid>> PaperstockNameIdMapping { get; }

        List<KeyValuePair<string, Guid>> ProjectLayoutNameIdMapping { get; }

        /// <summary>
        /// Only this mapping is a Dictionary, so each category name appears once, mapping to a list
        /// of subcategory names.
        /// </summary>
        Dictionary<string, List<string>> CategorySubcategoryNameMapping { get; }

        bool[] IsPortraitOrientation { get; }

        bool[] PortraitOrientationFiltered {get;}

        int[] FacetCount { get; }

        int[] FacetCountFiltered { get;}

        Guid [] ProjectLayout { get; }

        string [] ProjectLayoutName { get; }
    }

    public interface IActiveArtCategoryResponse
    {
        /// <summary>
        /// Guids of Categories that have AssetTypes
        /// </summary>
        Guid[] CategoryId { get; }

        /// <summary>
        /// Names of Categories that have AssetTypes
        /// </summary>
        string[] CategoryName { get; }

        /// <summary>
        /// Guids of Subcategories that have AssetTypes
        /// </summary>
        Guid[] SubcategoryId { get; }

        /// <summary>
        /// Names of the Subcategories that have AssetTypes
        /// </summary>
        string[] SubcategoryName { get; }
    }

    /// <summary>
    /// Collections come as a Guid array alongside a string array of friendly names.
    /// </summary>
    public interface IActiveArtCollectionResponse
    {
        Guid[] AssetId { get; }

        string[] FriendlyName { get; }
    }
    #endregion
}
