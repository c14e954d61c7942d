using System;
using System.Collections.Generic;
using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
    #region ProjectSuperCollectionAsset.cs

    /// <summary>
    /// A project super collection that holds child assets; the constructors always give it a
    /// non-null, empty Children list.
    /// </summary>
    public class ProjectSuperCollectionAsset : Asset, IAssetEditable, IAssetHierarchy
    {
        #region Constructors

        /// <summary>
        /// Creates a new, empty, ProjectSuperCollectionAsset object.
        /// </summary>
        public ProjectSuperCollectionAsset()
        {
            // The type is set after the base parameterless constructor, so this value replaces
            // whatever that constructor assigned.
            AssetType = EnumAssetType.ProjectSuperCollection;
            Children = new List<Asset>();
        }

        /// <summary>
        /// Creates a new ProjectSuperCollectionAsset
        /// </summary>
        /// <param name="id">The unique ID of the new asset</param>
        public ProjectSuperCollectionAsset(Guid id)
            : base(id, EnumAssetType.ProjectSuperCollection)
        {
            // Editable is not set here, so an asset created by ID starts with Editable false.
            Children = new List<Asset>();
        }

        /// <summary>
        /// Creates a new ProjectSuperCollectionAsset from an existing one. Copies the ID, type, editable flag 
        /// and friendly name of the original asset, and starts with an empty list of children.
        /// </summary>
        /// <param name="a">The asset to copy</param>
        public ProjectSuperCollectionAsset(ProjectSuperCollectionAsset a)
        {
            // The copy keeps the source's Id, so the original and the copy share one identity; a
            // null source throws here.
            Id = a.Id;
            AssetType = a.AssetType;
            Editable = a.Editable;
            FriendlyName = a.FriendlyName;

            // Children are never copied, so the copy starts with no children, and changes to its
            // list never reach the original's list.
            Children = new List<Asset>();
        }

        #endregion // Constructors

        #region IAssetEditable Members

        /// <summary>
        /// Indicates whether the item is editable or not.
        /// </summary>
        public bool Editable { get; set; }

        #endregion // IAssetEditable Members

        #region IAssetHierarchy Members

        /// <summary>
        /// A list of all child assets held within a collection.
        /// </summary>
        public List<Asset> Children { get; set; }

        #endregion // IAssetHierarchy Members
    }

    #endregion // ProjectSuperCollectionAsset.cs
}
