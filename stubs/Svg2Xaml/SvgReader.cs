// Stand-in for the outside Svg2Xaml library (not served by any registry): reads an SVG document
// into a WPF DrawingImage.
using System;
using System.IO;
using System.Windows.Media;

namespace Svg2Xaml
{
    public static class SvgReader
    {
        public static DrawingImage Load(Stream stream, SvgReaderOptions options)
        {
            throw new NotImplementedException();
        }
    }
}
