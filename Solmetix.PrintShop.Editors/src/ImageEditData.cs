using System;
using Solmetix.Common.Data;
using Solmetix.Common.Data.Project;
using static Solmetix.PrintShop.SKUs.Constants;
using Size = System.Windows.Size;

namespace Solmetix.PrintShop.Editors
{
    /// <summary>
    /// Concrete implementation of ImageEditData
    /// </summary>
    public class ImageEditData : IDisposable, IImageEditData
    {
        /// <summary>
        /// Private arrays. Every getter and setter copies them, so callers never share them with
        /// this record.
        /// </summary>
        private byte[] dataBytes;
        private byte[] thumbnailBytes;
        private Size _originalSize = new Size(0, 0);

        /// <summary>
        /// Class constructor
        /// </summary>
        public ImageEditData()
        {
            this.InitializeImageEditData(0, 0, null);
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public ImageEditData(int arraySize)
        {
            dataBytes = new byte[arraySize];
            dataBytes.Initialize();
            // The DataBytes setter copies this zeroed array, so the record holds a fresh array of
            // arraySize bytes.
            this.InitializeImageEditData(0, 0, this.dataBytes);
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public ImageEditData(double width, double height, byte[] dataBytes)
        {
            this.InitializeImageEditData(width, height, dataBytes);
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="imageData">Creat new Image Edit Data from given IImageEditData</param>
        public ImageEditData(IImageEditData imageData)
            : this()
        {
            ImageWidth = imageData.ImageWidth;
            ImageHeight = imageData.ImageHeight;
            // Thumbnail bytes are not taken from the source, so ThumbnailBytes stays null here.
            DataBytes = imageData.DataBytes;
            FriendlyName = imageData.FriendlyName;
            ImageDataFormat = imageData.ImageDataFormat;
            OriginalSize = imageData.OriginalSize;
            RotationAngle = imageData.RotationAngle;
            SolarizeValue = imageData.SolarizeValue;
            PosterizeValue = imageData.PosterizeValue;
            EmbossValue = imageData.EmbossValue;
            EdgeDetectBrightness = imageData.EdgeDetectBrightness;
            EdgeDetectThreshold = imageData.EdgeDetectThreshold;
            BrightnessValue = imageData.BrightnessValue;
            ContrastValue = imageData.ContrastValue;
            // Cloned so that changing one record's crop leaves the other unchanged. With no source
            // crop, Crop stays null from this().
            if ((imageData.Crop) != null)
                Crop = imageData.Crop.Clone();
        }

        /// <summary>
        /// Initializes the image edit data.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="dataBytes">The data bytes.</param>
        private void InitializeImageEditData(double width, double height, byte[] dataBytes)
        {
            this.ImageWidth = width;
            this.ImageHeight = height;
            this.ThumbnailBytes = null;
            this.DataBytes = dataBytes;
            this.ImageDataFormat = FileTypes.Unknown;
            this.FriendlyName = string.Empty;
            this.Crop = null;
        }

        public Size OriginalSize
        {
            get
            {
                // A 0x0 size counts as unset. The first read captures the current width and
                // height, so 800x600 stays 800x600 even if ImageWidth changes afterwards.
                if(_originalSize.Height == 0 && _originalSize.Width == 0)
                {
                    _originalSize = new Size(ImageWidth, ImageHeight);
                }
                return _originalSize;
            }
            set
            {
                _originalSize = value;
            }
        }
        public double RotationAngle { get; set; }

        public int? SolarizeValue { get; set; }

        public int? PosterizeValue { get; set; }

        public int? EmbossValue { get; set; }

        public int? EdgeDetectBrightness { get; set; }

        public int? EdgeDetectThreshold { get; set; }

        public int? BrightnessValue { get; set; }

        public int? ContrastValue { get; set; }

        #region IImageEditData Members
        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        /// <value>The data bytes.</value>
        public byte[] DataBytes
        {
            get
            {
                if (dataBytes == null)
                    return null;

                byte[] d = new byte[dataBytes.Length];
                dataBytes.CopyTo(d, 0);
                return d;
            }
            set
            {
                // A null value is ignored and the existing array is kept.
                if (value != null)
                {
                    if (dataBytes != null)
                        dataBytes = null;

                    dataBytes = new byte[value.Length];
                    value.CopyTo(dataBytes, 0);
                }
            }
        }

        /// <summary>
        /// Gets the thumbnail bytes.
        /// </summary>
        /// <value>The thumbnail bytes.</value>
        public byte[] ThumbnailBytes
        {
            get
            {
                if (thumbnailBytes == null)
                    return null;

                byte[] d = new byte[thumbnailBytes.Length];
                thumbnailBytes.CopyTo(d, 0);
                return d;
            }
            set
            {
                if (value != null)
                {
                    if (thumbnailBytes != null)
                        thumbnailBytes = null;

                    thumbnailBytes = new byte[value.Length];
                    value.CopyTo(thumbnailBytes, 0);
                }
            }
        }

        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        /// <value>The width of the image.</value>
        public double ImageWidth { get; set; }

        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        /// <value>The height of the image.</value>
        public double ImageHeight { get; set; }

        /// <summary>
        /// Gets the image data format.
        /// </summary>
        /// <value></value>
        public FileTypes ImageDataFormat { get; set; }
 

        /// <summary>
        ///     Used to get or set friendly name of the image.
        /// </summary>
        public string FriendlyName { get; set; }

        #endregion IImageEditData Members

        #region IDisposable Members

        /// <summary>
        /// Implements IDisposable interface to properly dispose of the image edit data object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// FULL dispose of image edit data object.  
        /// This method performs all clean up so please do not try
        /// to use this object after calling the Dispose method.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c>dispose.</param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                GC.SuppressFinalize(this);

                this.DataBytes = null;
                this.ThumbnailBytes = null;
            }
        }


        #endregion

        /// <summary>
        /// Copies the IImageEditData properties of this one to the given asset.
        /// </summary>
        /// <param name="asset">The asset to copy data into.</param>
        public void CopyTo(IImageEditData asset)
        {
            asset.DataBytes = this.DataBytes;
            asset.ImageWidth = this.ImageWidth;
            asset.ImageHeight = this.ImageHeight;
            // Reading OriginalSize here can fix it to the current width and height if it was still
            // 0x0.
            asset.OriginalSize = this.OriginalSize;

            asset.RotationAngle = this.RotationAngle;
            asset.SolarizeValue = this.SolarizeValue;
            asset.PosterizeValue = this.PosterizeValue;
            asset.EmbossValue = this.EmbossValue;
            asset.EdgeDetectBrightness = this.EdgeDetectBrightness;
            asset.EdgeDetectThreshold = this.EdgeDetectThreshold;
            asset.BrightnessValue = this.BrightnessValue;
            asset.ContrastValue = this.ContrastValue;
            // Unlike the copy constructor, this overwrites the asset's crop, setting it to null
            // when this record has none. FriendlyName, ImageDataFormat and thumbnail bytes are not
            // copied.
            if ((Crop) != null)
                asset.Crop = Crop.Clone();
            else
                asset.Crop = null;
        }

        #region IImageEditData Members


        public CropData Crop { get; set; }

        #endregion
    }
}
