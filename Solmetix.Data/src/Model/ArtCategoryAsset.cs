/*
 * Holds an art category node: the default and Guid constructors fix AssetType to ArtCategory, and
 * all three constructors start Children as a new empty list.
 */
using System;
using Solmetix.PrintShop.SKUs;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class ArtCategoryAsset: Asset, IAssetEditable, IAssetHierarchy
    {
        public ArtCategoryAsset()
        {
            AssetType = EnumAssetType.ArtCategory;
            Children = new List<Asset>();
        }
        public ArtCategoryAsset(Guid id) : base(id, EnumAssetType.ArtCategory)
        {
            Children = new List<Asset>();
        }
        /// <summary>
        /// Copies only Id, AssetType, Editable and FriendlyName, and the source's Children are not
        /// carried over, so the copy starts with no children.
        /// </summary>
        public ArtCategoryAsset(ArtCategoryAsset a)
        {
            Id = a.Id;
            AssetType = a.AssetType;
            Editable = a.Editable;
            FriendlyName = a.FriendlyName;
            Children = new List<Asset>();
        }

        public bool Editable { get; set; }
        public List<Asset> Children {get; set;}
    }
}
