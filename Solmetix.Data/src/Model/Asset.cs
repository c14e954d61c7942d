/*
 * Defines the asset model: a base record with an id, a type tag and a display name, plus
 * subclasses for solid color palette collections and guides. The container subclasses own a
 * Children list of further assets, so assets can form a tree. Guides also carry an editable flag,
 * an associated project type and a byte blob. Each public subclass constructor fixes AssetType to
 * its own kind, while LeafAsset leaves the type to its derived classes.
 */
using System;
using System.Collections.Generic;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Model
{
    public class Asset : IAssetCommon, IAssetFriendlyName
    {
        /// <summary>
        /// Protected, so only subclasses create assets; this form leaves Id as Guid.Empty and
        /// AssetType at its default value.
        /// </summary>
        protected Asset() { }

        protected Asset(Guid id, EnumAssetType type)
        {
            Id = id;
            AssetType = type;
        }

        public Guid Id { get; set; }
        public EnumAssetType AssetType { get; set; }
        public string FriendlyName { get; set; }
    }

    public class SolidColorPaletteCollectionAsset : Asset, IAssetHierarchy
    {
        public SolidColorPaletteCollectionAsset()
        {
            AssetType = EnumAssetType.SolidColorPaletteCollection;
            Children = new List<Asset>();
        }

        public SolidColorPaletteCollectionAsset(Guid id)
            : base(id, EnumAssetType.SolidColorPaletteCollection)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// Copies id, type and name but starts with a new empty Children list, so the copy shares
        /// no children with the source.
        /// </summary>
        public SolidColorPaletteCollectionAsset(SolidColorPaletteCollectionAsset a)
        {
            Id = a.Id;
            AssetType = a.AssetType;
            FriendlyName = a.FriendlyName;
            Children = new List<Asset>();
        }
        #region IAssetHierarchy Members

        public List<Asset> Children { get; set; }

        #endregion
   }

    /// <summary>
    /// Adds nothing to Asset; because both constructors are protected, only derived types can
    /// create it, and they pass in their own type.
    /// </summary>
    public class LeafAsset : Asset
    {
        protected LeafAsset() { } 
        protected LeafAsset(Guid id, EnumAssetType type)
            : base(id, type)
        {
        }
    }

    public class GuideAsset : Asset, IAssetEditable
                                    , IAssetHierarchy
                                    , IAssetBlob
                                    , IAssociatedProjectType
    {

        public GuideAsset()
        {
            AssetType = EnumAssetType.Guide;
            Children = new List<Asset>();
        }

        public GuideAsset(Guid id)
            : base(id, EnumAssetType.Guide)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// Copies only the scalar fields: Children starts empty and Blob is left null, so the copy
        /// shares neither with the source.
        /// </summary>
        public GuideAsset(GuideAsset a)
        {
            Id = a.Id;
            AssetType = a.AssetType;
            Editable = a.Editable;
            FriendlyName = a.FriendlyName;
            AssociatedProjectType = a.AssociatedProjectType;
            Children = new List<Asset>();
        }

        #region IAssetHierarchy Members
        public List<Asset> Children { get; set; }
        #endregion

        #region IAssociatedProjectType Members

        public Guid AssociatedProjectType { get; set; }

        #endregion

        #region IAssetEditable Members

        public bool Editable { get; set; }
        #endregion

        #region IAssetBlob Members


        public byte[] Blob { get; set;}
        public bool BlobLoaded { get { throw new NotImplementedException(); } }
        #endregion
    }
}
