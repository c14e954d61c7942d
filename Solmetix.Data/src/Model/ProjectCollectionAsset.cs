/*
 * Models a project-collection asset that holds child assets and carries an editable flag. Every
 * constructor starts the instance with its own empty Children list, so Children is non-null after
 * construction unless a caller later assigns null.
 */
namespace Solmetix.Data.Model
{
    using System.Collections.Generic;

    public class ProjectCollectionAsset : Solmetix.Data.Model.Asset, IAssetEditable, IAssetHierarchy
    {
        #region Constructors and Destructors

        /// <summary>
        /// Sets the asset type directly, while the Guid constructor hands the id and type to the
        /// base constructor instead.
        /// </summary>
        public ProjectCollectionAsset()
        {
            this.AssetType = EnumAssetType.ProjectCollection;
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        public ProjectCollectionAsset(System.Guid id)
            : base(id, EnumAssetType.ProjectCollection)
        {
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        /// <summary>
        /// Copies id, type, editable flag and friendly name, but the new instance starts with an
        /// empty Children list instead of sharing or cloning the source's children.
        /// </summary>
        public ProjectCollectionAsset(ProjectCollectionAsset a)
        {
            this.Id = a.Id;
            this.AssetType = a.AssetType;
            this.Editable = a.Editable;
            this.FriendlyName = a.FriendlyName;
            this.Children = new List<Solmetix.Data.Model.Asset>();
        }

        #endregion

        #region Public Properties

        public bool Editable { get; set; }

        public List<Solmetix.Data.Model.Asset> Children { get; set; }

        #endregion
    }
}
