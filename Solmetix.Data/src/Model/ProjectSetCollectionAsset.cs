/*
 * Asset for a project set collection that groups child assets and carries a classification Guid
 * and a description. Both constructors set the asset type to ProjectSetCollection and start with
 * an empty Children list.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class ProjectSetCollectionAsset : Asset, IAssetEditable, IAssetHierarchy
    {
        public ProjectSetCollectionAsset()
        {
            AssetType = EnumAssetType.ProjectSetCollection;
            Children = new List<Asset>();
        }

        public ProjectSetCollectionAsset(Guid id)
            : base(id, EnumAssetType.ProjectSetCollection)
        {
            Children = new List<Asset>();
        }

        public bool Editable { get; set; }

        public List<Asset> Children { get; set; }

        public Guid Classification { get; set; }

        public string Description { get; set; }
    }
}
