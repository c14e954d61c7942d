/*
 * A HeadlinesCollection asset that can hold child assets; every constructor starts it with a new,
 * empty Children list.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class TextHeadlineCollectionAsset : Asset, IAssetHierarchy
    {
        public TextHeadlineCollectionAsset()
        {
            AssetType = EnumAssetType.HeadlinesCollection;
            Children = new List<Asset>();
        }

        public TextHeadlineCollectionAsset(Guid id) : base(id, EnumAssetType.HeadlinesCollection)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// This copy takes AssetType from the source instead of setting HeadlinesCollection, and
        /// leaves the source's children behind, so Children starts empty.
        /// </summary>
        public TextHeadlineCollectionAsset(TextHeadlineCollectionAsset a)
        {
            this.Id = a.Id;
            this.AssetType = a.AssetType;
            this.FriendlyName = a.FriendlyName;
            this.Children = new List<Asset>();
        }

        public List<Asset> Children { get; set; }
    }
}
