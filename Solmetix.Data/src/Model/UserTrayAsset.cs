/*
 * Represents a user tray asset that holds child assets; each constructor sets AssetType to
 * UserTray.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class UserTrayAsset : Asset, IAssetHierarchy
    {
        public UserTrayAsset()
        {
            this.AssetType = EnumAssetType.UserTray;
        }
        public UserTrayAsset(Guid id)
            : base(id, EnumAssetType.UserTray)
        {
        }
        /// <summary>
        /// Copies only Id and FriendlyName; Children starts as a new empty list rather than the
        /// source's list.
        /// </summary>
        public UserTrayAsset(UserTrayAsset uta)
        {
            this.AssetType = EnumAssetType.UserTray;
            this.Id = uta.Id;
            this.FriendlyName = uta.FriendlyName;
            this.Children = new List<Asset>();
        }

        #region IAssetHierarchy Members
        public List<Asset> Children { get; set; }
        #endregion
    }
}
