/*
 * Models a project SKU asset that holds child assets. Each constructor gives the instance its own
 * empty Children list.
 */
namespace Solmetix.Data.Model
{
    using System.Collections.Generic;

    public class ProjectSkuAsset : Solmetix.Data.Model.Asset, IAssetHierarchy
    {
        #region Constructors and Destructors

        public ProjectSkuAsset()
        {
            this.AssetType = EnumAssetType.ProjectSku;
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        public ProjectSkuAsset(System.Guid id)
            : base(id, EnumAssetType.ProjectSku)
        {
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        /// <summary>
        /// Copies id, type and friendly name only, and starts the copy with an empty Children list
        /// rather than the source's children.
        /// </summary>
        public ProjectSkuAsset(ProjectSkuAsset a)
        {
            this.Id = a.Id;
            this.AssetType = a.AssetType;
            this.FriendlyName = a.FriendlyName;
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        #endregion

        #region Public Properties

        public List<Solmetix.Data.Model.Asset> Children { get; set; }

        #endregion
    }
}
