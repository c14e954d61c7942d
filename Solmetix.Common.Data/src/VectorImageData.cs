using System;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;

using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    /// <summary>
    /// Vector image data class.
    /// </summary>
    public class VectorImageData : DesignElementData
    {
        #region "Constructors and Finalizers"

        /// <summary>
        /// Default constructors.
        /// </summary>
        public VectorImageData()
        {
            Format = EnumImageFormat.Xaml;
            MeasurementUnit = EnumMeasurementUnit.Pixels;
        }

        /// <summary>
        /// Constructors with copy of other instance.
        /// </summary>
        /// <param name="data"></param>
        public VectorImageData(VectorImageData data) : base(data)
        {
            Copy(data);
        }

        /// <summary>
        /// Copy operation.
        /// </summary>
        /// <param name="data"></param>
        protected void Copy(VectorImageData data)
        {
            if (data.Bytes != null)
            {
                Bytes = new byte[data.Bytes.Length];
                data.Bytes.CopyTo(Bytes, 0);
            }
            else
            {
                // This branch writes to the source, which already holds null, so the copy's Bytes
                // keeps its current value.
                data.Bytes = null;
            }
            PixelWidth = data.PixelWidth;
            PixelHeight = data.PixelHeight;
            VectorAssetId = data.VectorAssetId;
            MeasurementUnit = data.MeasurementUnit;
            OriginalFileName = data.OriginalFileName;
            Format = data.Format;
            ImageType = data.ImageType;
        }

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Bytes of the image.
        /// </summary>
        [XmlIgnore]
        public Byte[] Bytes { get; set; }

        /// <summary>
        /// Pixel width
        /// </summary>
        public double PixelWidth { get; set; }

        /// <summary>
        /// Pixel height
        /// </summary>
        public double PixelHeight { get; set; }

        /// <summary>
        /// Vector id.
        /// </summary>
        public Guid VectorAssetId { get; set; }

        /// <summary>
        /// Image format information.
        /// </summary>
        public EnumImageFormat Format { get; set; }

        /// <summary>
        /// Measurement unit, e.g. inches, cms, pxs.
        /// </summary>
        public EnumMeasurementUnit MeasurementUnit { get; set; }

        /// <summary>
        /// Type of image, photo or clipart
        /// </summary>
        public EnumImageType ImageType { get; set; }

        /// <summary>
        /// Original file name with path.
        /// </summary>
        public String OriginalFileName { get; set; }

        /// <summary>
        /// Width over height, e.g. 800 by 400 gives 2; a zero on either side gives 1 instead of
        /// dividing by zero.
        /// </summary>
        public double GetAspectRatio()
        {
            if (PixelWidth != 0 && PixelHeight != 0)
                return PixelWidth / PixelHeight;

            return 1;
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Copy method. - Override method.
        /// </summary>
        /// <returns></returns>
        public override DesignElementData Copy()
        {
            return new VectorImageData(this);
        }

        /// <summary>
        /// Create a instance from given parameters.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static VectorImageData CreateFromFile(Object sender, string filePath)
        {
            VectorImageData data = null;

            try
            {
                byte[] bytes = File.ReadAllBytes(filePath);

                if (bytes != null && bytes.Length > 0)
                {
                    data = new VectorImageData();
                    if (data != null)
                    {
                        data.Bytes = bytes;
                        // Each load gets a new asset id, so loading the same file twice yields two
                        // distinct assets.
                        data.VectorAssetId = Guid.NewGuid();
                        data.OriginalFileName = filePath;
                        data.Format = EnumImageFormat.Xaml;
                        data.FriendlyName = filePath;
                        data.MeasurementUnit = EnumMeasurementUnit.Pixels;
                        data.ImageType = EnumImageType.ClipArt;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.SLogException(sender, Logger.Level.Error, string.Format("VectorImageData.CreateFromFile failed for {0}", filePath), e);
            }

            return data;
        }

        /// <summary>
        /// A missing or unparsable attribute falls back to 0 for the position and 272 for the size.
        /// </summary>
        public static VectorImageData ReadFromXml(XElement imageRec, Size pageSize)
        {
            double left;
            if (!double.TryParse(imageRec.Attribute("left").ToStringOrDefault(), out left))
            {
                left = 0;
            }

            double top;
            if (!double.TryParse(imageRec.Attribute("top").ToStringOrDefault(), out top))
            {
                top = 0d;
            }

            double width;
            if (!double.TryParse(imageRec.Attribute("width").ToStringOrDefault(), out width))
            {
                width = 272d;
            }

            double height;
            if (!double.TryParse(imageRec.Attribute("height").ToStringOrDefault(), out height))
            {
                height = 272d;
            }

            // If the left is off the page, default the left to 0 without changing width
            if (left + width > pageSize.Width)
            {
                left = 0;
            }

            // If the width is bigger than the page width, default the width to the page width
            if (width > pageSize.Width)
            {
                width = pageSize.Width;
            }

            if (top + height > pageSize.Height)
            {
                top = 0;
            }

            if (height > pageSize.Height)
            {
                height = pageSize.Height;
            }

            // The clamped values are not stored anywhere; the method always returns null.
            return null;
        }
        #endregion
    }
}
