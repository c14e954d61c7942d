/*
 * Describes an image brush as serializable settings (stretch, tiling, viewport, viewbox, decoded
 * pixel size and a raster asset id) plus raw image bytes that stay out of the XML. From captures
 * the settings from a brush backed by a BitmapImage but does not fill Bytes. CreateBrush needs
 * Bytes: it writes them to a temp file, decodes a frozen BitmapImage from that file and applies
 * the stored settings. The raster id moves between brush and data through RasterIdProperty, and
 * each temp file path created is appended to a list kept in the application resources under
 * TempFileNames.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Xml.Serialization;

using Solmetix.Common.Utilities;
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class ImageBrushData : BrushData
    {
        #region "Constructors and Finalizers"

        public ImageBrushData()
        {

        }

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Bytes is XmlIgnore, so a deserialized instance has no image data until a caller supplies
        /// it. Until then CreateBrush returns null.
        /// </summary>
        [XmlIgnore]
        public Byte[] Bytes
        {
            get { return mBytes; }
            set { mBytes = value; }
        }

        /// <summary>
        /// These lower-case property names become the XML element names, so renaming them changes
        /// the serialized format.
        /// </summary>
        public Stretch stretch { get; set; }

        public TileMode tileMode { get; set; }

        public BrushMappingMode viewportUnits { get; set; }

        public BrushMappingMode viewboxUnits { get; set; }

        public Rect viewport { get; set; }

        public Rect viewbox { get; set; }

        /// <summary>
        /// CreateBrush uses this as the decode width. Zero falls back to sMaxPixelWidth, which is
        /// 600.
        /// </summary>
        public int pixelWidth { get; set; }

        public int pixelHeight { get; set; }

        public Guid RasterAssetId { get; set; }

        #endregion

        #region "Override BrushData Methods"

        /// <summary>
        /// Returns null when Bytes is null or decoding fails. Otherwise it copies the stored
        /// settings onto a new ImageBrush.
        /// </summary>
        override public System.Windows.Media.Brush CreateBrush(bool iFreeze)
        {
            ImageSource imageSource = null;
            if (Bytes != null)
            {
                // The instance is passed as the log sender, and pixelWidth sets the decoded width.
                imageSource = ImageBrushData.ConvertBytesToBitmapImage(this, mBytes, pixelWidth);
            }

            if (imageSource != null)
            {
                ImageBrush brush = new ImageBrush(imageSource);
                if (brush != null)
                {
                    brush.Stretch = stretch;
                    brush.TileMode = tileMode;
                    brush.ViewportUnits = viewportUnits;
                    brush.Viewport = viewport;
                    brush.ViewboxUnits = viewboxUnits;
                    brush.Viewbox = viewbox;
                    if (brush.TileMode == TileMode.Tile)
                    {
                        brush.AlignmentX = System.Windows.Media.AlignmentX.Left;
                        brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
                    }

                    // Stores the asset id on the brush so that From, through GetId, can read it
                    // back when the brush is captured again.
                    brush.SetValue(RasterIdProperty, this.RasterAssetId);

                    // A frozen brush can no longer be modified and can be used from other threads.
                    if (iFreeze == true)
                    {
                        brush.Freeze();
                    }

                    return brush;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses reference equality only. A different instance with the same settings and bytes is
        /// not equal, and a null or non-image argument gives false.
        /// </summary>
        override public Boolean IsEqual(BrushData iBrushData)
        {
            ImageBrushData data = iBrushData as ImageBrushData;
            if (data != null)
            {
                if (data == this)
                {
                    return true;

                }
            }

            return false;
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Only brushes whose ImageSource is a BitmapImage are captured. Any other source, or a
        /// null brush or source, gives null. The recorded pixel size is the bitmap's decoded
        /// PixelWidth and PixelHeight.
        /// </summary>
        static public ImageBrushData From(ImageBrush iBrush)
        {
            if (iBrush != null)
            {
                if (iBrush.ImageSource != null)
                {
                    BitmapImage imageSource = iBrush.ImageSource as BitmapImage;
                    if (imageSource != null)
                    {
                        return new ImageBrushData
                        {
                            stretch = iBrush.Stretch,
                            tileMode = iBrush.TileMode,
                            viewportUnits = iBrush.ViewportUnits,
                            viewport = iBrush.Viewport,
                            viewboxUnits = iBrush.ViewboxUnits,
                            viewbox = iBrush.Viewbox,
                            RasterAssetId = GetId(iBrush),
                            pixelWidth = imageSource.PixelWidth,
                            pixelHeight = imageSource.PixelHeight,
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Encodes the bitmap as PNG into a new temp file, records the path under TempFileNames,
        /// then reads the whole file back as the result. Any exception is logged with sender, and
        /// the method then returns null.
        /// </summary>
        static public byte[] GetBitmapImageBytes(Object sender, BitmapImage iBitmap)
        {
            byte[] bytes = null;

            try
            {
                BitmapFrame frame = BitmapFrame.Create(iBitmap);
                frame.Freeze();

                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(frame);

                // An existing list is reused, otherwise a new one is created and stored, so paths
                // accumulate across calls.
                List<string> filenames = Application.Current.Resources["TempFileNames"] as List<string>;
                if (filenames == null)
                {
                    filenames = new List<string>();
                }
            
                // GetTempFileName creates the empty file, which is why FileMode.Open below
                // succeeds.
                var filename = Path.GetTempFileName();
                filenames.Add(filename);
                Application.Current.Resources["TempFileNames"] = filenames;

                using (var stream = System.IO.File.Open(filename, System.IO.FileMode.Open))
                {
                    encoder.Save(stream);
                }

                // The stream has already been closed by the using block, so the encoded data is
                // flushed before the file is read back.
                bytes = File.ReadAllBytes(filename);
            }
            catch (Exception e)
            {
                Logger.SLogException(sender, Logger.Level.Exception, "ImageHelpers.SGetBitmapImageBytes failed", e);
            }

            return bytes;
        }

        #endregion

        #region "Public Static Methods"

        /// <summary>
        /// Fallback decode width in pixels. It is a shared static, so changing it affects every
        /// later decode.
        /// </summary>
        protected static int sMaxPixelWidth = 600;

        /// <summary>
        /// Writes the bytes to a new temp file and loads the BitmapImage from that file's URI. Only
        /// the decode width is set (pixelWidth, or 600 when it is 0), so the decoded height follows
        /// the image's aspect ratio. Failures are logged and give null.
        /// </summary>
        protected static BitmapImage ConvertBytesToBitmapImage(Object sender, byte[] bytes, int pixelWidth)
        {
            try
            {
                List<string> filenames = Application.Current.Resources["TempFileNames"] as List<string>;
                if (filenames == null)
                {
                    filenames = new List<string>();
                }

                var filename = Path.GetTempFileName();
                filenames.Add(filename);
                Application.Current.Resources["TempFileNames"] = filenames;

                File.WriteAllBytes(filename, bytes);

                BitmapImage bitmap = new BitmapImage();

                bitmap.BeginInit();
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                // With CacheOption None, image requests are served from the file rather than from
                // a memory copy, so the temp file needs to stay in place while the bitmap is in
                // use.
                bitmap.CacheOption = BitmapCacheOption.None;
                if(pixelWidth != 0)
                {
                    bitmap.DecodePixelWidth = pixelWidth;
                }
                else
                {
                    bitmap.DecodePixelWidth = sMaxPixelWidth;
                }
                bitmap.UriSource = new Uri(filename);
                bitmap.EndInit();
                // Freezing makes the bitmap unmodifiable and lets it be shared across threads.
                bitmap.Freeze();

                return bitmap;
            }
            catch (Exception e)
            {
                Logger.SLogException(sender, Logger.Level.Exception, "ImageHelpers.ConvertBytesToBitmapImage failed", e);
            }

            return null;
        }

        /// <summary>
        /// Registered with this class as owner and set on ImageBrush instances. No metadata is
        /// given, so the default value is Guid.Empty.
        /// </summary>
        public static readonly DependencyProperty RasterIdProperty = DependencyProperty.Register("RasterId", typeof(Guid), typeof(ImageBrushData));

        /// <summary>
        /// Reads the asset id that CreateBrush stored. A brush that never had it set returns the
        /// property default, Guid.Empty.
        /// </summary>
        public static Guid GetId(ImageBrush iBrush)
        {
            object value = iBrush.GetValue(RasterIdProperty);

            if (value != null)
            {
                return (Guid)value;
            }
            else
            {
                // We should have a RasterId!
                return Guid.Empty;
            }
        }

        #endregion

        #region "Variables"

        /// <summary>
        /// Backing field for Bytes, which CreateBrush also reads directly.
        /// </summary>
        protected byte[] mBytes;

        #endregion
    }
}
