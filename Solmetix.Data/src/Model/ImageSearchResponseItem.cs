/*
 * A search result for an image, holding its size, units, format, crop, rotation, byte size,
 * original filename and last-used value as plain properties, plus a WPF thumbnail bitmap that
 * notifies bound views when replaced. Two download-state flags sit beside it, and tagging
 * permission comes from SKU.
 */
using System.Windows.Media.Imaging;
using Solmetix.Common.Data;
using System.ComponentModel;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    public class ImageSearchResponseItem : SearchResponseItem, IAssetImage, IThumbnailSearchResponse, INotifyPropertyChanged
    {
        public ImageSearchResponseItem()
        {
        }

        public CropData Crop { get; set; }
        public double ImageHeight { get; set; }
        public double ImageWidth { get; set; }
        public EnumMeasurementUnit ImageUnit { get; set; }
        public EnumImageFormat ImageFormat { get; set; }
        public EnumImageType ImageType { get; set; }
        public double RotationAngle { get; set; }
        public long Size { get; set; }
        public string OriginalFilename { get; set; }
        public long LastUsed { get; set; }

        private BitmapImage _thumbnail;
        public BitmapImage Thumbnail
        {
            get { return _thumbnail; }
            // Raising the notification lets a view already bound to this item show the bitmap when
            // it is assigned later.
            set { _thumbnail = value; OnPropertyChanged("Thumbnail"); }
        }

        private bool _isThumbnailDownloadCompleted = false;
        /// <summary>
        /// Neither download flag raises PropertyChanged, so bindings to them won't refresh when
        /// they change.
        /// </summary>
        public bool IsThumbnailDownloadCompleted
        {
            get { return _isThumbnailDownloadCompleted; }
            set { _isThumbnailDownloadCompleted = value; }
        }

        private bool _isThumbnailDownloadInProgress;
        public bool IsThumbnailDownloadInProgress
        {
            get { return _isThumbnailDownloadInProgress; }
            set { _isThumbnailDownloadInProgress = value; }
        }

        public bool CanImageTag
        {
            // Read from SKU on every access rather than stored.
            get { return SKU.AllowImageTagging; }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
