using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Solmetix.Controls
{
    /// <summary>
    /// Button that only declares image properties. Unlike ImageButton, this class itself never
    /// reads them or swaps pictures, so they take effect only through whatever style or template
    /// binds to them.
    /// </summary>
    public class ToolbarButton : System.Windows.Controls.Button
    {
        //
        // Source - The preferred source for the image on the button.
        //
        public static readonly DependencyProperty SourceProperty =
                        DependencyProperty.Register("Source", typeof(ImageSource),
                                typeof(ToolbarButton));
        //
        // SourceDisabled - Source to be displayed when the button is disabled.
        //
        public static readonly DependencyProperty SourceDisabledProperty =
                          DependencyProperty.Register("SourceDisabled", typeof(ImageSource),
                                  typeof(ToolbarButton));
        //
        // SourceHover - Source to be displayed when the mouse is over the
        //              button and it is enabled.
        //
        public static readonly DependencyProperty SourceHoverProperty =
                           DependencyProperty.Register("SourceHover", typeof(ImageSource),
                                   typeof(ToolbarButton));
        //
        // SourcePress - Source to be displayed when the mouse is over the
        //              button, the button is enabled and the button is pressed.
        //
        public static readonly DependencyProperty SourcePressProperty =
                          DependencyProperty.Register("SourcePress", typeof(ImageSource),
                                  typeof(ToolbarButton));

        //
        // SourceStretch - Specifies how the image should stretch to fill
        //              the button's control rectangle.
        //
        public static readonly DependencyProperty SourceStretchProperty =
                                   DependencyProperty.Register("SourceStretch", typeof(Stretch),
                                           typeof(ToolbarButton), new PropertyMetadata( Stretch.None ));

        public ImageSource Source
        {
            get
            {
                return GetValue(SourceProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }
        public ImageSource SourceDisabled
        {
            get
            {
                return GetValue(SourceDisabledProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceDisabledProperty, value);
            }
        }
        public ImageSource SourceHover
        {
            get
            {
                return GetValue(SourceHoverProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceHoverProperty, value);
            }
        }
        public ImageSource SourcePress
        {
            get
            {
                // Direct cast instead of "as". SourcePress has no default value, so an unset
                // property reads as null here.
                return (ImageSource)GetValue(SourcePressProperty);
            }
            set
            {
                SetValue(SourcePressProperty, value);
            }
        }
        public Stretch SourceStretch
        {
            get
            {
                // The cast cannot fail on an unset value because the registered default is
                // Stretch.None.
                return (Stretch)GetValue(SourceStretchProperty);
            }
            set
            {
                SetValue(SourceStretchProperty, value);
            }
        }
    }
}
