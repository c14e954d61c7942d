namespace Solmetix.PrintShop.Resources 
{
    /// <summary>
    /// Values are explicit and contiguous from 0; keep existing numbers unchanged when adding
    /// codes, since callers may store or compare the integer value.
    /// </summary>
    public enum ErrorCode : int
    {
        /// <summary>
        /// Zero is the default of an uninitialized ErrorCode, so an unset result reads as success.
        /// </summary>
        Ok = 0,
        Cancel = 1,
        GeneralFailure = 2,
        MissingDefaultImageBrush = 3,
        LinkAssetFailure = 4,
        UnlinkAssetFailure = 5,
        DatabaseNotFound = 6,
        InvocationError = 7,
        UnsupportedRequest = 8,
        ItemNotFound = 9,
        ProjectCloseFailure = 10,
        ProjectSaveFailure = 11,
        DirectoryNotFound = 12,
        FileNotFound = 13,
        ProjectOpenFailure = 14,
        UnsupportedWriteOperation = 15,
        DatabaseWriteFailure = 16,
        ItemCollectionNotFound = 17,
        DatabaseReadFailure = 18,
        DirectoryCreateError = 19,
        UninitializedCachingService = 20,
        MasterDbAccessFailure = 21,
        UserDbAccessFailure = 22,
        FileOverwriteFailure = 23
    };
}
