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
        /// Filters, masks and other effects are left out of the drawing.
        /// </summary>
        public bool IgnoreEffects { get; private set; }
    }
}
