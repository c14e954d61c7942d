/*
 * An Asset of type LayoutList that can hold child assets; every constructor starts it with a new,
 * empty Children list.
 */
using System;
using System.Collections.Generic;
using AsyncGen;

namespace Solmetix.Data.Model
{
    public class LayoutListAsset : Asset, IAssetHierarchy
    {
        public LayoutListAsset()
        {
            this.AssetType = EnumAssetType.LayoutList;
            Children = new List<Asset>();
        }

        public LayoutListAsset(Guid id) : base(id, EnumAssetType.LayoutList)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// Copies only the name and Id and sets the type; the source's children are not carried
        /// over, so the copy's Children list starts empty.
        /// </summary>
        public LayoutListAsset(LayoutListAsset a)
        {
            this.AssetType = EnumAssetType.LayoutList;
            this.FriendlyName = a.FriendlyName;
            this.Id = a.Id;
            Children = new List<Asset>();
        }

        public List<Asset> Children { get; set; }
    }
}
