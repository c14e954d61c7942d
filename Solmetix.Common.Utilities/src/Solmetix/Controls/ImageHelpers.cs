using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using Solmetix.Common.Utilities;
using Svg2Xaml;

namespace Solmetix.Controls
{
    /// <summary>
    /// Static helpers that convert, validate and thumbnail images. Most of them write their data to
    /// a file from Path.GetTempFileName and add its path to the "TempFileNames" list in
    /// Application.Current.Resources so the file can be deleted later.
    /// </summary>
    public static class ImageHelpers
    {
        #region Conversion Helpers

        /// <summary>
        /// Decodes image bytes into a BitmapImage through a temp file. A decode width or height of
        /// 0 leaves that axis to the decoder. Returns null after logging if anything fails.
        /// </summary>
        public static BitmapImage ConvertBytesToBitmapImage(object sender, byte[] imageBytes, int decodePixelWidth, int decodePixelHeight, BitmapCacheOption bitmapCacheOption = BitmapCacheOption.None)
        {
            try
            {
                //save to temp file
                // BitmapImage doesn't load from bytearray only stream or bitmapSource

                string lTempFile = Path.GetTempFileName();

                //even working with images you cant be too careful. we've seen where images can be locked by explorer. We're storing locked file so that they can be cleaned up later.
                // this is most common when images are loaded from a network share

                if (Application.Current != null)
                {
                    // The tracked list is created on first use and stored back, so each temp file
                    // path is added to the one shared list.
                    List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                    if (tList == null)
                        tList = new List<string>();

                    tList.Add(lTempFile);
                    Application.Current.Resources["TempFileNames"] = tList;
                }

                // The file must hold the bytes before EndInit, because the image reads from
                // UriSource.
                File.WriteAllBytes(lTempFile, imageBytes); // Requires System.IO

                //read from temp file as stream
                var img = new BitmapImage();
                img.BeginInit();
                // With the default cache option the file may be read again after EndInit, so the
                // temp file has to stay on disk while the image is in use.
                img.CacheOption = bitmapCacheOption;
                img.DecodePixelWidth = decodePixelWidth;
                img.DecodePixelHeight = decodePixelHeight;
                img.UriSource = new Uri(lTempFile); // Requires uri
                img.EndInit();

                return img;
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.ConvertBytesToBitmapImage failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Parses SVG or XAML bytes into an XmlDocument by reading them back from a temp file.
        /// Returns null on any failure. This method reads Application.Current without a null check.
        /// </summary>
        public static XmlDocument ConvertBytesToXmlDocument(object sender, byte[] imageBytes)
        {
            try
            {
                // Save to temp file Requires System.IO

                // HACK to read SVG Document with additional XML elements specifically from Adobe results in an XmlException
                // Error: "There are multiple root elements, although ConformanceLevel is a document. Line 5, position 2"
                // Save to temp file and open as the only way to get around this exception?

                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;
                File.WriteAllBytes(lTempFile, imageBytes);

                using (FileStream lStream = File.Open(lTempFile, FileMode.Open))
                {
                    XmlReaderSettings tReaderSettings = new XmlReaderSettings();
                    // DTDs are ignored, so documents that carry a DOCTYPE still load without DTD
                    // processing.
                    tReaderSettings.DtdProcessing = DtdProcessing.Ignore;
                    using (XmlReader tXamlReader = XmlReader.Create(lStream, tReaderSettings))
                    {
                        var xmlDocument = new XmlDocument();
                        xmlDocument.Load(tXamlReader);
                        return xmlDocument;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.ConvertBytesToBitmapImage failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Scales the suggested width and caps it at maxPixelWidth. A scale of 0 or less counts as
        /// 1. Example: 400 at scale 1.5 gives 600, and with a max of 500 it returns 500.
        /// </summary>
        public static int GetPixelWidth(int suggestedPixelWidth, int maxPixelWidth, double scale)
        {
            double scaleFactor = 1;
            if (scale > 0)
                scaleFactor = scale;

            // The cast truncates: 333 * 0.5 = 166.5 becomes 166.
            int pixelWidth = (int)(suggestedPixelWidth * scaleFactor);
            if (pixelWidth > maxPixelWidth)
                return maxPixelWidth;

            return pixelWidth;
        }

        #endregion

        #region Health and thumbnail Helpers

        /// <summary>
        /// Returns true and fills width and height when the bytes decode as a raster image.
        /// </summary>
        public static bool ValidateRasterImage(object sender, byte[] imageBytes, ref int width, ref int height)
        {

            try
            {
                // Width and height of 0 make it decode at native size, so the ref values are the
                // true pixel dimensions.
                BitmapImage tBitmapImage = ImageHelpers.ConvertBytesToBitmapImage(sender, imageBytes, 0, 0);
                // ConvertBytesToBitmapImage returns null on failure, and then reading PixelWidth
                // throws. The catch turns that into a false result.
                width = tBitmapImage.PixelWidth;
                height = tBitmapImage.PixelHeight;
                tBitmapImage.StreamSource = null;
                tBitmapImage = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.Validate failed", ex);
            }

            return false;
        }

        /// <summary>
        /// Validates and loads an image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="imageBytes"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        /// <remarks>
        /// This method creates a seperate thread because of a limitation of XAMLReader which requires an STA thread
        /// </remarks>
        public static bool ValidateVectorImage(object sender, byte[] imageBytes, ref double width, ref double height)
        {

            try
            {
                // The worker thread writes its results into this object. They are read only after
                // Join returns.
                var vectorImageData = new VectorImageData() { FileBytes = imageBytes };

                //using a seperate thread for STA apartment model
                var thread = new Thread(ValidateVectorImage);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(vectorImageData);
                // Join blocks the caller until parsing ends, so the call behaves synchronously.
                thread.Join();

                width = vectorImageData.Width;
                height = vectorImageData.Height;

                return vectorImageData.IsValid;
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.Validate failed", ex);
            }

            return false;
        }

        /// <summary>
        /// Thread entry point for vector validation. Any other argument type is ignored. A parse
        /// failure sets IsValid to false and does not throw.
        /// </summary>
        public static void ValidateVectorImage(object data)
        {
            var vectorImageData = data as VectorImageData;
            if(vectorImageData!=null)
            {
                
                try
                {
                    //save to temp file
                    // BitmapImage doesn't load from bytearray only stream or bitmapSource

                    string lTempFile = Path.GetTempFileName();

                    //even working with images you cant be too careful. we've seen where images can be locked by explorer. We're storing locked file so that they can be cleaned up later.
                    // this is most common when images are loaded from a network share

                    if (Application.Current != null)
                    {
                        List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                        if (tList == null)
                            tList = new List<string>();

                        tList.Add(lTempFile);
                        Application.Current.Resources["TempFileNames"] = tList;
                    }

                    System.IO.File.WriteAllBytes(lTempFile, vectorImageData.FileBytes); // Requires System.IO


                    DrawingImage tDrawingImage;

                    //read from temp file as stream
                    using (FileStream lStream = File.Open(lTempFile, FileMode.Open))
                        tDrawingImage = SvgReader.Load(lStream, new SvgReaderOptions(true));

                    //some images like fonts that we've encountered use a 0x0 size. So we should just use the altenative image path for them.
                    vectorImageData.Height = GetSvgImageDimension(tDrawingImage.Height, 100);
                    // A NaN or infinite height falls back to 100. The width then falls back to
                    // that height, so an image with no usable size validates as 100 x 100.
                    vectorImageData.Width = GetSvgImageDimension(tDrawingImage.Width, vectorImageData.Height);
                    vectorImageData.IsValid = true;
                }
                catch
                {
                    vectorImageData.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Returns defaultValue for NaN or infinity. Any finite value, including 0, is passed
        /// through.
        /// </summary>
        private static double GetSvgImageDimension(double svgImageDimension, double defaultValue)
        {
            if (Double.IsNaN(svgImageDimension) || Double.IsInfinity(svgImageDimension))
            {
                return defaultValue;
            }

            return svgImageDimension;
        }
        
        /// <summary>
        /// Encodes the bitmap as BMP bytes through a temp file. Returns null on failure.
        /// </summary>
        public static byte[] GetBitmapImageBytes(object sender, BitmapImage bitmap)
        {
            try
            {
                BitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                //even working with images you cant be too careful. we've seen where images can be locked by explorer. We're storing locked file so that they can be cleaned up later.
                // this is most common when images are loaded from a network share
                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;

                // FileMode.Open works here because GetTempFileName has already created the empty
                // file.
                using (FileStream fileStream = File.Open(lTempFile, FileMode.Open))
                {
                    encoder.Save(fileStream);
                }

                // The file is read only after the using block has closed the stream, so the
                // encoder's output is flushed first.
                return File.ReadAllBytes(lTempFile);
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.SGetBitmapImageBytes failed", ex);
                return null;
            }
        }

        public static byte[] GetPngImageBytes(object sender, BitmapImage bitmap)
        {
            try
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                //even working with images you cant be too careful. we've seen where images can be locked by explorer. We're storing locked file so that they can be cleaned up later.
                // this is most common when images are loaded from a network share
                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;

                using (FileStream fileStream = File.Open(lTempFile, FileMode.Open))
                {
                    encoder.Save(fileStream);
                }
                return File.ReadAllBytes(lTempFile);
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.SGetBitmapImageBytes failed", ex);
                return null;
            }
        }

        public static byte[] GetJpegBytes(object sender, BitmapSource bitmap)
        {
            return ImageHelpers.GetImageBytes<JpegBitmapEncoder>(sender, bitmap);
        }

        /// <summary>
        /// Encodes a BitmapSource with any encoder type that has a parameterless constructor,
        /// through a temp file. Returns null on failure.
        /// </summary>
        public static byte[] GetImageBytes<T>(object sender, BitmapSource bitmap)
            where T : BitmapEncoder, new()
        {
            try
            {
                BitmapEncoder encoder = (T)Activator.CreateInstance(typeof(T));
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                //even working with images you cant be too careful. we've seen where images can be locked by explorer. We're storing locked file so that they can be cleaned up later.
                // this is most common when images are loaded from a network share
                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;

                using (FileStream fileStream = File.Open(lTempFile, FileMode.Open))
                {
                    encoder.Save(fileStream);
                }
                return File.ReadAllBytes(lTempFile);
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.SGetJpegBytes failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Renders raster bytes into a PNG that fits within maxPixelWidth on both sides while
        /// keeping the aspect ratio.
        /// </summary>
        public static byte[] GetThumbnailBytes(object sender, byte[] bytes, int maxPixelWidth)
        {
            try
            {
                double tFinalImageWidth = 0;
                double tFinalImageHeight = 0;

                // Decoding at maxPixelWidth limits memory use. Height 0 keeps the source aspect
                // ratio.
                BitmapImage lVectorImageBitmap = ImageHelpers.ConvertBytesToBitmapImage(sender, bytes, maxPixelWidth, 0);
                double lHeight = maxPixelWidth;
                double lWidth = maxPixelWidth;

                // Both sides start at maxPixelWidth, and SResizeToAspectRatio is expected to
                // shrink one of them to match the width-to-height ratio.
                GeometryHelpers.SResizeToAspectRatio(lVectorImageBitmap.Width / lVectorImageBitmap.Height, ref lWidth, ref lHeight);
                tFinalImageWidth = lWidth;
                tFinalImageHeight = lHeight;

                var drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                //draw the image into the visual
                drawingContext.DrawImage(lVectorImageBitmap, new Rect(0, 0, tFinalImageWidth, tFinalImageHeight));
                drawingContext.Close();

                //save the image to a PNG image
                var bitmap = new RenderTargetBitmap((int)tFinalImageWidth, (int)tFinalImageHeight, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(drawingVisual);

                //return rendered bits as a png
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));

                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;

                using (FileStream fileStream = File.Open(lTempFile, FileMode.Open))
                {
                    encoder.Save(fileStream);
                }

                return File.ReadAllBytes(lTempFile);
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.GetThumbnailBytes failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Vector thumbnail: renders SVG bytes at pixelWidth x pixelHeight on an STA thread, then
        /// reduces the result to maxPixelWidth. Returns null if the worker fails.
        /// </summary>
        public static byte[] GetThumbnailBytes(object sender, byte[] bytes, double pixelWidth, double pixelHeight, int maxPixelWidth)
        {
            try
            {
                var thumbnailData = new VectorImageThumbnailData() { FileBytes = bytes, ImageWidth = pixelWidth, ImageHeight = pixelHeight, ThumbnailSize = maxPixelWidth };

                //using a seperate thread for STA apartment model
                var thread = new Thread(GenerateVectorImageThumbnail);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(thumbnailData);
                thread.Join();

                return thumbnailData.ThumbnailBytes;
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.GetThumbnailBytes failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Thread entry point for vector thumbnails. On failure the error is logged and
        /// ThumbnailBytes stays null.
        /// </summary>
        public static void GenerateVectorImageThumbnail(object data)
        {
            var thumbnailData = data as VectorImageThumbnailData;
            if (thumbnailData != null)
            {
                try
                {
                    DrawingImage tDrawingImage;

                    //save to temp file
                    // BitmapImage doesn't load from bytearray only stream or bitmapSource
                    List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                    if (tList == null)
                        tList = new List<string>();

                    string lTempFile = Path.GetTempFileName();
                    tList.Add(lTempFile);
                    Application.Current.Resources["TempFileNames"] = tList;

                    System.IO.File.WriteAllBytes(lTempFile, thumbnailData.FileBytes); // Requires System.IO

                    //read from temp file as stream
                    using (FileStream lStream = File.Open(lTempFile, FileMode.Open))
                        tDrawingImage = SvgReader.Load(lStream, new SvgReaderOptions(true));

                    // Freezing makes the parsed drawing read-only before the brush is created from
                    // it.
                    tDrawingImage.Freeze();

                    var drawingBrush = new DrawingBrush(tDrawingImage.Drawing);
                    var vectorImageSize = new Size(thumbnailData.ImageWidth, thumbnailData.ImageHeight);
                    var canvasThumbnail = new Canvas()
                    {
                        Height = vectorImageSize.Height,
                        Width = vectorImageSize.Width,
                        Background = drawingBrush
                    };

                    // Arrange and UpdateLayout lay out the off-screen canvas, which is never
                    // shown, so it has a size when it is rendered.
                    canvasThumbnail.Arrange(new Rect(vectorImageSize));
                    canvasThumbnail.UpdateLayout();

                    BitmapSource renderingTarget = BitmapFromVisual(canvasThumbnail, vectorImageSize);
                    // The SVG is rendered at full size, encoded to PNG, and then sent through the
                    // raster thumbnail path to be scaled.
                    thumbnailData.ThumbnailBytes = GetThumbnailBytes(null, GetImageBytes<PngBitmapEncoder>(null, renderingTarget), thumbnailData.ThumbnailSize);
                }
                catch (Exception ex)
                {
                    Logger.SLogException(null, Logger.Level.Error, "ImageHelpers.GenerateVectorImageThumbnail failed", ex);
                }
            }
        }

        /// <summary>
        /// Carries input and output between the caller and the thumbnail worker thread.
        /// </summary>
        private class VectorImageThumbnailData
        {
            public double ImageHeight { get; set; }
            public byte[] FileBytes { get; set; }
            public double ImageWidth { get; set; }
            public Int32 ThumbnailSize { get; set; }
            public Byte[] ThumbnailBytes { get; set; }
        }

        /// <summary>
        /// Carries input and output between the caller and the validation worker thread.
        /// </summary>
        private class VectorImageData
        {
            public double Height { get; set; }
            public double Width { get; set; }
            public bool IsValid { get; set; }
            public byte[] FileBytes { get; set; }
        }
        #endregion

        #region Other Helpers
        /// <summary>
        /// Returns a frozen, fully decoded copy of the image that can be used from other threads.
        /// Returns null on failure. A max of 0 keeps native size on that axis.
        /// </summary>
        public static CachedBitmap GetCachedBitmapImage(object sender, byte[] bytes, int maxPixelWidth = 0, int maxPixelHeight = 0)
        {
            CachedBitmap tBitmapImageSource = null;
            try
            {
                BitmapImage tBitmapImage = ConvertBytesToBitmapImage(sender, bytes, maxPixelWidth, maxPixelHeight);

                if (tBitmapImage != null)
                {
                    // BitmapCacheOption.OnLoad caches directly after load (decoding), this is a lot less than 'cache facorty resolution' larger images.
                    //https://msdn.microsoft.com/en-us/library/system.windows.media.imaging.bitmapcreateoptions.aspx - Has relevant comments

                    tBitmapImageSource = new CachedBitmap(tBitmapImage, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    tBitmapImageSource.Freeze();
                    tBitmapImage.StreamSource = null;
                    tBitmapImage = null;
                }
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "ImageHelpers.SGetCachedBitmapImage failed", ex);
            }

            return tBitmapImageSource;
        }



        /// <summary>
        /// Renders a UI element at the given scale on a white background and returns JPEG bytes.
        /// quality is passed to QualityLevel, which accepts 1 to 100. Returns null on failure.
        /// </summary>
        public static byte[] GetJpgImage(object sender, UIElement uiElement, double scale, int quality)
        {
            try
            {
                double height = uiElement.RenderSize.Height;
                double width = uiElement.RenderSize.Width;

                double scaledHeight = height * scale;
                double scaledwidth = width * scale;

                // The target is sized from the scaled size. Example: 200 x 100 at scale 2 gives
                // 400 x 200 pixels.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)scaledwidth, (int)scaledHeight, 96d, 96d, PixelFormats.Pbgra32);
                VisualBrush sourceBrush = new VisualBrush(uiElement);

                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    Rect r = new Rect(new Point(0, 0), new Point(width, height));
                    // The white fill is drawn before the transform is pushed, at the scaled
                    // size, so it covers the whole target.
                    // Areas that get no fill stay transparent, and JPEG has no alpha channel.
                    drawingContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, scaledwidth, scaledHeight));
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    // Drawing at width x height under the scale transform makes the element fill
                    // the scaled target.
                    drawingContext.DrawRectangle(sourceBrush, null, r);
                }
                rtb.Render(drawingVisual);

                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.QualityLevel = quality;
                encoder.Frames.Add(BitmapFrame.Create(rtb));

                List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
                if (tList == null)
                    tList = new List<string>();

                string lTempFile = Path.GetTempFileName();
                tList.Add(lTempFile);
                Application.Current.Resources["TempFileNames"] = tList;

                using (FileStream fileStream = File.Open(lTempFile, FileMode.Open))
                {
                    encoder.Save(fileStream);
                }

                return File.ReadAllBytes(lTempFile);
            }
            catch (Exception ex)
            {
                Logger.SLogException(sender, Logger.Level.Error, "SGetJpgImage failed", ex);
            }

            return null;
        }

        /// <summary>
        /// Converts a visual into a bitmap image. Ported from WPF toolkit's visual factory 
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static BitmapSource BitmapFromVisual(Visual visual, Size size)
        {
            return ImageHelpers.BitmapFromVisual(visual, size, 0);
        }

        /// <summary>
        /// Converts a visual into a bitmap image. Ported from WPF toolkit's visual factory 
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="size"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static BitmapSource BitmapFromVisual(Visual visual, Size size, double dpi)
        {
            BitmapSource rtb = null;

            try
            {
                if (visual != null)
                {
                    double dpiY;
                    double dpiX;
                    if (dpi == 0d)
                    {
                        //We default to 96 DPI. Otherwise it'll double size.
                        dpiY = 96d;
                        dpiX = dpiY;
                    }
                    else
                    {
                        dpiY = dpi;
                        dpiX = dpi;
                    }

                    var bitMap = new RenderTargetBitmap(
                        (int)size.Width,
                        (int)size.Height,
                        dpiX,
                        dpiY,
                        PixelFormats.Pbgra32);
                    bitMap.Render(visual);
                    bitMap.Freeze();

                    rtb = bitMap;
                }
            }
            catch (Exception ex)
            {
                Logger.SLogException(null, Logger.Level.Error, "Failed to convert visual to bitmap", ex);
            }

            return rtb;
        }

        //load a XAML Image control programatically
        public static object LoadSvgImage(byte[] imageBytes)
        {
            object loadedImageControl = null;

            XmlDocument tXamlDocument = CreateXamlDocument(ConvertSvgImageToXamlString(imageBytes));

            // The initial capacity is only a hint. The stream grows as the writer writes.
            using (MemoryStream tStream = new MemoryStream(tXamlDocument.OuterXml.Length))
            {
                using (var tWriter = new StreamWriter(tStream))
                {
                    tWriter.Write(tXamlDocument.OuterXml);
                    tWriter.Flush();
                    // The stream is rewound after Flush so XamlReader reads from the start.
                    tStream.Position = 0;

                    loadedImageControl = XamlReader.Load(tStream);
                }
            }

            return loadedImageControl;
        }

        private static string ConvertSvgImageToXamlString(byte[] imageBytes)
        {
            DrawingImage tDrawingImage;

            //save to temp file
            // BitmapImage doesn't load from bytearray only stream or bitmapSource
            List<string> tList = Application.Current.Resources["TempFileNames"] as List<string>;
            if (tList == null)
                tList = new List<string>();

            string lTempFile = Path.GetTempFileName();
            tList.Add(lTempFile);
            Application.Current.Resources["TempFileNames"] = tList;
            File.WriteAllBytes(lTempFile, imageBytes); // Requires System.IO

            //read from temp file as stream
            using (FileStream lStream = File.Open(lTempFile, FileMode.Open))
                tDrawingImage = SvgReader.Load(lStream, new SvgReaderOptions(true));

            var svgImage = new Image() { Source = tDrawingImage };
            // XamlWriter.Save needs an STA thread.
            return XamlWriter.Save(svgImage);
        }

        private static XmlDocument CreateXamlDocument(string xamlString)
        {
            var xamlDocument = new XmlDocument();
            xamlDocument.LoadXml(xamlString);

            //remove the xmldeclaration [?xml version="1.0" encoding="utf-16"?]  from the xml document
            XmlDeclaration tXmlDeclaration = xamlDocument.FirstChild as XmlDeclaration;
            if (tXmlDeclaration != null)
            { xamlDocument.RemoveChild(tXmlDeclaration); }

            return xamlDocument;
        }

        #endregion

        #region Validation Helpers
        // Just checks if the first element of the xml file contains certain elements and certain namespaces
        internal static bool ValidateXml(XmlDocument xmlDoc)
        {
            XmlElement rootElement = xmlDoc.DocumentElement;
            if (rootElement != null)
            {
                var nsCollection = rootElement.NamespaceURI.Split('/');
                if (string.Compare(rootElement.Name, "canvas", true) == 0 && nsCollection.Contains("xaml"))
                    return true;

                if (string.Compare(rootElement.Name, "svg", true) == 0 && nsCollection.Contains("svg"))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
