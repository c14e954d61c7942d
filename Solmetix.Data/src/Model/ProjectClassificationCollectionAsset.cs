/*
 * Holds a project classification collection node; its default and Guid constructors set AssetType
 * to ProjectClassificationCollection, and every constructor starts Children empty.
 */
using System;
using Solmetix.PrintShop.SKUs;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class ProjectClassificationCollectionAsset: Asset, IAssetHierarchy
    {
        public ProjectClassificationCollectionAsset()
        {
            AssetType = EnumAssetType.ProjectClassificationCollection;
            Children = new List<Asset>();
        }
        public ProjectClassificationCollectionAsset(Guid id) : base(id, EnumAssetType.ProjectClassificationCollection)
        {
            Children = new List<Asset>();
        }
        /// <summary>
        /// Built from a ProjectCollectionAsset, it takes Id, AssetType and FriendlyName from it
        /// unchanged, so AssetType is whatever the source holds.
        /// </summary>
        public ProjectClassificationCollectionAsset(ProjectCollectionAsset a)
        {
            Id = a.Id;
            AssetType = a.AssetType;
            FriendlyName = a.FriendlyName;
            Children = new List<Asset>();
        }

        public List<Asset> Children {get; set;}
    }
}
