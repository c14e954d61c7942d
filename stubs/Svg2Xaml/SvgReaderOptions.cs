// Stand-in for the outside Svg2Xaml library (not served by any registry): the options that
// SvgReader.Load takes.
namespace Svg2Xaml
{
    public class SvgReaderOptions
    {
        public SvgReaderOptions(bool ignoreEffects)
        {
            IgnoreEffects = ignoreEffects;
        }

        /// <summary>
        /// Filters and masks, which the reader does not draw, are left out quietly; otherwise art
        /// that uses them is refused with NotSupportedException.
        /// </summary>
        public bool IgnoreEffects { get; private set; }
    }
}
