using System;
using System.Collections.Generic;
using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
    #region ArtCollectionAsset.cs

    /// <summary>
    /// An art collection that holds child assets; every constructor starts it with an empty,
    /// non-null Children list.
    /// </summary>
    public class ArtCollectionAsset : Asset, IAssetEditable, IAssetHierarchy
    {
        #region Constructors

        /// <summary>
        /// Creates a new, empty, ArtCollectionAsset object.
        /// </summary>
        public ArtCollectionAsset()
        {
            AssetType = EnumAssetType.ArtCollection;
            Children = new List<Asset>();
        }

        /// <summary>
        /// Creates a new ArtCollectionAsset
        /// </summary>
        /// <param name="id">The unique ID of the new asset</param>
        public ArtCollectionAsset(Guid id)
            : base(id, EnumAssetType.ArtCollection)
        {
            // Editable keeps its default of false when the asset is created with a given ID.
            Children = new List<Asset>();
        }

        /// <summary>
        /// Creates a new ArtCollectionAsset from an existing one. Copies the ID, type, editable flag and
        /// friendly name of the original asset, and starts with an empty list of children.
        /// </summary>
        /// <param name="a">The asset to copy</param>
        public ArtCollectionAsset(ArtCollectionAsset a)
        {
            // The Id is copied, so both objects have the same identity; a null source throws on
            // this line.
            Id = a.Id;
            AssetType = a.AssetType;
            Editable = a.Editable;
            FriendlyName = a.FriendlyName;

            // Source children are not carried over; the copy gets its own empty list, separate
            // from the original's.
            Children = new List<Asset>();
        }

        #endregion // Constructors

        #region IAssetEditable Members

        /// <summary>
        /// Indicates whether the item is editable or not.
        /// </summary>
        public bool Editable { get; set; }

        #endregion // IAssetEditable Members

        #region IAssetHierarchy Members

        /// <summary>
        /// A list of all child assets held within a collection.
        /// </summary>
        public List<Asset> Children { get; set; }

        #endregion // IAssetHierarchy Members
    }

    #endregion // ArtCollectionAsset.cs
}
