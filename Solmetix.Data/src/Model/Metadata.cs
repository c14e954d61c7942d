/*
 * Holds descriptive data for one item: collection, category and subcategory ids with their display
 * names, a friendly name, favorite and commercial-rights flags, keywords and tags. Only
 * FriendlyName and Favorite raise PropertyChanged; the other properties change without notice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
    public class Metadata : INotifyPropertyChanged
    {
        public const int ChangeCollection = 0;
        public const int ChangeCategory = 1;
        public const int ChangeSubcategory = 2;
        public const int ChangeFriendlyName = 3;
        public const int ChangeFavorite = 4;
        public const int ChangeKeywords = 5;
        public const int ChangeTags = 6;
        public event PropertyChangedEventHandler PropertyChanged;

        public long Changes { get; set; }
        public Guid Collection { get; set; }

        public string CollectionName { get; set; }

        public Guid Category { get; set; }

        public string CategoryName { get; set; }

        public Guid Subcategory { get; set; }

        public string SubcategoryName { get; set; }

        protected string _friendlyName;

        public string FriendlyName
        {
            get { return _friendlyName; }
            // Raises the event on every assignment, even when the new name equals the old one.
            set { _friendlyName = value; OnPropertyChanged("FriendlyName"); }
        }

        protected bool _favorite;

        public bool Favorite
        {
            get { return _favorite; }
            set { _favorite = value; OnPropertyChanged("Favorite"); }
        }

        public bool HasCommercialUseRights { get; set; }

        /// <summary>
        /// Only code in the same assembly can replace the list, but any caller can still add or
        /// remove entries.
        /// </summary>
        public List<string> Keywords { get; internal set; }

        public List<string> Tags { get; set; }

        protected void OnPropertyChanged(string name)
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if
            // the last subscriber detaches between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
