/*
 * Raster image asset that carries optional effect settings, such as solarize, posterize, emboss,
 * edge detection, brightness and contrast. It also exposes the base class's image data in other
 * forms. ImageDataFormat converts between the stored ImageFormat and a file-type constant through
 * extension methods on every get and set. DataBytes reads and writes Blob directly.
 */
using System;
using System.Windows;
using Solmetix.Common.Data.Extensions;
using Solmetix.Common.Data.Project;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    public class RasterImageAsset : ImageAsset, IImageEditData
    {
        public Size OriginalSize { get; set; }
        public int? SolarizeValue { get; set; }
        public int? PosterizeValue { get; set; }
        public int? EmbossValue { get; set; }

        public int? EdgeDetectBrightness { get; set; }
        public int? EdgeDetectThreshold { get; set; }
        
        public int? BrightnessValue { get; set; }
        public int? ContrastValue { get; set; }


        public RasterImageAsset()
        {
            AssetType = EnumAssetType.RasterImage;
        }

        public RasterImageAsset(Guid id)
            : base(id, EnumAssetType.RasterImage)
        {
        }

        /// <summary>
        /// Nothing is stored here. Each access converts through GetImageFileType or GetImageFormat,
        /// so a round trip holds only as far as those two conversions agree.
        /// </summary>
        public Constants.FileTypes ImageDataFormat
        {
            get
            {
                return ImageFormat.GetImageFileType();
            }

            set
            {
                ImageFormat = value.GetImageFormat();
            }
        }

        public byte[] DataBytes
        {
            get
            {
                return Blob;
            }

            set
            {
                Blob = value;
            }
        }
    }
}
