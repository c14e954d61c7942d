/*
 * Holds a project classification node with a description, three creation and matching flags and a
 * child list; every constructor sets AssetType to ProjectClassification and starts Children as a
 * new empty list.
 */
using System;
using Solmetix.PrintShop.SKUs;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class ProjectClassificationAsset: Asset, IAssetHierarchy, IAssetProjectClassification
    {
        public ProjectClassificationAsset()
        {
            AssetType = EnumAssetType.ProjectClassification;
            Children = new List<Asset>();
        }
        public ProjectClassificationAsset(Guid id) : base(id, EnumAssetType.ProjectClassification)
        {
            Children = new List<Asset>();
        }
        /// <summary>
        /// Copies the scalar fields from the source but gives the copy its own empty Children list,
        /// so the source's children are neither shared nor copied into the new object.
        /// </summary>
        public ProjectClassificationAsset(ProjectClassificationAsset a)
        {
            AssetType = EnumAssetType.ProjectClassification;
            Description = a.Description;
            FriendlyName = a.FriendlyName;
            Id = a.Id;
            MatchesProjectType = a.MatchesProjectType;
            SupportsBlankCreation = a.SupportsBlankCreation;
            SupportsTemplateCreation = a.SupportsTemplateCreation;
            Children = new List<Asset>();
        }

        public string Description { get; set; }
        public bool SupportsBlankCreation { get; set; }
        public bool SupportsTemplateCreation { get; set; }
        public bool MatchesProjectType { get; set; }

        public List<Asset> Children {get; set;}
    }
}
