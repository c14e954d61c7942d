/*
 * A ShapeCollection asset that can hold child assets; every constructor starts it with a new,
 * empty Children list.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class ShapeCollectionAsset : Asset, IAssetHierarchy
    {
        public ShapeCollectionAsset()
        {
            AssetType = EnumAssetType.ShapeCollection;
            Children = new List<Asset>();
        }

        public ShapeCollectionAsset(Guid id) : base(id, EnumAssetType.ShapeCollection)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// This copy takes AssetType from the source instead of setting ShapeCollection, and does
        /// not carry over the source's children.
        /// </summary>
        public ShapeCollectionAsset(ShapeCollectionAsset a)
        {
            this.Id = a.Id;
            this.AssetType = a.AssetType;
            this.FriendlyName = a.FriendlyName;
            this.Children = new List<Asset>();
        }

        public List<Asset> Children { get; set; }
    }
}
