/*
 * A LayoutStyle asset that can hold children and also carries an orientation and vertical and
 * horizontal fold counts; each constructor starts Children as a new empty list.
 */
using System;
using System.Collections.Generic;
using AsyncGen;

namespace Solmetix.Data.Model
{
    public class LayoutStyleAsset : Asset, IAssetHierarchy, IAssetLayoutStyle
    {
        public LayoutStyleAsset()
        {
            this.AssetType = EnumAssetType.LayoutStyle;
            Children = new List<Asset>();
        }

        public LayoutStyleAsset(Guid id) : base(id, EnumAssetType.LayoutStyle)
        {
            Children = new List<Asset>();
        }

        /// <summary>
        /// Copies name, Id, orientation and both fold counts and sets the type, but does not copy
        /// children, so the copy's Children list is empty.
        /// </summary>
        public LayoutStyleAsset(LayoutStyleAsset a)
        {
            this.AssetType = EnumAssetType.LayoutStyle;
            this.FriendlyName = a.FriendlyName;
            this.HorizontalFoldCount = a.HorizontalFoldCount;
            this.Id = a.Id;
            this.Orientation = a.Orientation;
            this.VerticalFoldCount = a.VerticalFoldCount;
            Children = new List<Asset>();
        }

        public EnumOrientation Orientation { get; set; }

        public long VerticalFoldCount { get; set; }

        public long HorizontalFoldCount { get; set; }

        public List<Asset> Children { get; set; }
    }
}
