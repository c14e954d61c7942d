#region
using System.Windows;
using Solmetix.Common.Data.Project.RasterImageFrame;
using static Solmetix.PrintShop.SKUs.Constants;
#endregion

namespace Solmetix.Common.Data.Project
{
    /// <summary>
    ///     The backing data for image edits on a single image.  The effect chain
    ///     is hard coded into the application.  So, these values are singley
    ///     changeable.
    /// </summary>
    public interface IImageEditData
    {
        #region Public Properties

        /// <summary>
        ///     The value of the brightness slider in the printshop.
        /// </summary>
        int? BrightnessValue { get; set; }

        /// <summary>
        ///     The value of the contrast slider in the printshop.
        /// </summary>
        int? ContrastValue { get; set; }

        /// <summary>
        ///     The amounts cropped off of each side of the image.
        /// </summary>
        CropData Crop { get; set; }

        /// <summary>
        ///     The source data for this object, the original.  All other values
        ///     on this object are edits made from this argument. Derived effects
        ///     will not be included. This is used as the input to the effects
        ///     chain, and cropping chain.
        /// </summary>
        byte[] DataBytes { get; set; }

        /// <summary>
        ///     The value of the edge detection brightness parameter in the printshop.
        /// </summary>
        int? EdgeDetectBrightness { get; set; }

        /// <summary>
        ///     The value of the threshold of the edge detection in the printshop.
        /// </summary>
        int? EdgeDetectThreshold { get; set; }

        /// <summary>
        ///     The value of the emboss slider in the printshop.
        /// </summary>
        int? EmbossValue { get; set; }

        /// <summary>
        ///     The friendly name of this data object's image.
        /// </summary>
        string FriendlyName { get; set; }

        /// <summary>
        /// The format of the image. This is needed so that when
        /// the <see cref="DataBytes"/> property is interpretted, the
        /// code can choose the correct decoder.
        /// </summary>
        FileTypes ImageDataFormat { get; set; }

        /// <summary>
        ///     The height of the image.
        /// </summary>
        double ImageHeight { get; set; }

        /// <summary>
        ///     The width of the image.
        /// </summary>
        double ImageWidth { get; set; }

        /// <summary>
        /// The size of the original image.
        /// </summary>
        /// <value>The size of the original.</value>
        Size OriginalSize { get; set; }

        /// <summary>
        ///     The value of the posterize slider in the printshop.
        /// </summary>
        int? PosterizeValue { get; set; }

        /// <summary>
        ///     The current rotation of the image in degrees.
        /// </summary>
        double RotationAngle { get; set; }

        /// <summary>
        ///     The value of the solarize slider in the printshop.
        /// </summary>
        int? SolarizeValue { get; set; }
        #endregion
    }
}
