/*
 * Defines string constants for responses. ResponseParameters holds short keys for session,
 * encryption, status, blob and file fields, the many search result fields and three prefixes that
 * mark fields, lists and dictionaries. ResponseDelimiters holds the markers that open and close a
 * response and two line separators.
 */
using System;

namespace Solmetix.Data.Online
{
    public class ResponseParameters
    {
        /// <summary>
        /// All three prefixes begin with '.' and differ only in the second character, so telling a
        /// field, a list and a dictionary apart takes both characters.
        /// </summary>
        public const string fieldPrefix = "..";
        public const string listPrefix = "._";
        public const string dictPrefix = ".+";

        public const string ClientId = "cid";
        public const string SessionId = "sid";
        /// <summary>
        /// Ticks under t and ResponseTicks under rt are separate keys.
        /// </summary>
        public const string Ticks = "t";
        public const string EncryptionKey = "ek";
        public const string EncryptionKeyId = "ekid";
        public const string ResponseStatus = "stat";
        public const string StatusMessage = "msg";
        public const string ResponseTicks = "rt";
        public const string Blob = "b";
        public const string FileExtension = "fe";

        /// <summary>
        /// Search result keys are two or three characters long, and some share a start, such as ps
        /// and psn or pc and pcn, so keys must be matched as whole strings and not by prefix.
        /// </summary>
        public const string searchResponseFriendlyNames = "fn";
        public const string searchResponseOriginalFilenames = "of";
        public const string searchResponseFileExtensionIds = "fi";
        public const string searchResponseCollectionIds = "co";
        public const string searchResponseAssetIds = "as";
        public const string searchResponseCategoryIds = "ca";
        public const string searchResponseCategoryNames = "cn";
        public const string searchResponseSubcategoryIds = "su";
        public const string searchResponseSubcategoryNames = "sn";
        public const string searchResponseResultSetSize = "rs";
        public const string searchResponseResultPageSize = "ps";
        public const string searchResponseKeywordList = "kl";
        public const string searchResponseCommercialUseRights = "cu";
        public const string searchResponsePortraitOrientation = "po";
        public const string searchResponseCommercialUseRightFiltered = "cf";
        public const string searchResponsePortraitOrientationFiltered = "pf";
        public const string searchResponseFacetCount = "fc";
        public const string searchResponseFacetCountFiltered = "ff";
        public const string searchResponseImageWidth = "iw";
        public const string searchResponseImageHeight = "ih";
        public const string searchResponseImageSize = "is";
        public const string searchResponseAssetType = "at";
        public const string searchResponseImgUnit = "iu";
        public const string searchResponseImgType = "it";
        public const string searchResponseCategoryNameIdMapping = "cm";
        public const string searchResponseSubcategoryNameIdMapping = "sm";
        public const string searchResponseCategorySubcategoryNameMapping = "nm";
        // using the same form as the category and subcategory fields above
        // we use map strings of type d.d.s where d is a Guid and s is a string
        public const string searchResponsePaperstockNameIdMapping = "pm";
        public const string searchResponseProjectLayoutNameIdMapping = "lm";
        public const string searchResponseProjectLayout = "lp";
        public const string searchResponseProjectLayoutName = "pn";
        public const string searchResponseProjectID = "pr";
        public const string searchResponseSourceRepository = "sr";
        public const string searchResponseCollectionName = "cl";
        public const string searchResponseFavorite = "fv";
        public const string searchResponseProjectVersion = "pv";
        public const string searchResponseLastUsed = "lu";
        public const string searchResponseReferenceProject = "rp";
        public const string searchResponseProjectClassification = "pc";
        public const string searchResponseProjectClassificationName = "pcn";
        public const string searchResponsePaperstock = "pa";
        public const string searchResponsePaperstockName = "psn";
        public const string searchResponseProjectLocation = "pl";
    }

    public class ResponseDelimiters
    {
        /// <summary>
        /// A response is framed by ResponseBegin and ResponseEnd, which mirror each other around
        /// the same tag.
        /// </summary>
        public const string ResponseBegin = "$PS2:";
        public const string ResponseEnd = ":PS2$";
        /// <summary>
        /// LineDelimiter is CR LF, and SafeLineDelimiter is the bare LF, which is also the last
        /// character of every CR LF pair.
        /// </summary>
        public const string LineDelimiter = "\r\n";
        public const string SafeLineDelimiter = "\n";
    }
}
