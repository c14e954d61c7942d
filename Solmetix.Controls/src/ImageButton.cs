/*
 * Makes a Button that shows only an image and swaps that image's source between a normal, a
 * disabled and a hover picture. The constructor replaces the template with a bare ContentPresenter
 * and sets an Image as the content. The Loaded handler then copies SourceStretch and picks the
 * first picture, because values set in markup arrive after construction. After that,
 * IsEnabledChanged and the mouse enter and leave overrides replace mImage.Source. The dependency
 * properties register no change callbacks, so the image is refreshed only by these handlers.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Solmetix.Controls
{
    public class ImageButton : Button
    {
        //
        // Source - The preferred source for the image on the button.
        //
        public static readonly DependencyProperty SourceProperty =
                        DependencyProperty.Register("Source", typeof(ImageSource),
                                typeof(ImageButton));

        //
        // SourceDisabled - Source to be displayed when the button is disabled.
        //
        public static readonly DependencyProperty SourceDisabledProperty =
                          DependencyProperty.Register("SourceDisabled", typeof(ImageSource),
                                  typeof(ImageButton));
        //
        // SourceHover - Source to be displayed when the mouse is over the
        //              button and it is enabled.
        //
        public static readonly DependencyProperty SourceHoverProperty =
                           DependencyProperty.Register("SourceHover", typeof(ImageSource),
                                   typeof(ImageButton));
        //
        // SourceStretch - Specifies how the image should stretch to fill
        //              the button's control rectangle.
        //
        public static readonly DependencyProperty SourceStretchProperty =
                                   DependencyProperty.Register("SourceStretch", typeof(Stretch),
                                           typeof(ImageButton), new PropertyMetadata(Stretch.None));
        
        /*
         * Private members.
         */
        private Image mImage;

        public ImageButton()
            : base()
        {
            // A template holding nothing but a ContentPresenter leaves out the Button's usual
            // chrome, so only the image content is drawn.
            ControlTemplate lControlTemplate = new ControlTemplate(typeof(Button));
            FrameworkElementFactory lContentFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            
            lContentFactory.Name = "content";
            lControlTemplate.VisualTree = lContentFactory;
            this.Template = lControlTemplate;

            mImage = new Image();
            // These are placeholders: at construction Source still holds its default, and Loaded
            // later applies the real Source and SourceStretch.
            mImage.Stretch = Stretch.None;
            mImage.Source = Source;
            this.Content = mImage;

            // Loaded sets the first picture once, while IsEnabledChanged keeps tracking the
            // enabled state for the button's whole life.
            this.Loaded += new RoutedEventHandler(ImageButton_Loaded);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ImageButton_IsEnabledChanged);

            // make background transparent...
            this.Background = null;
        }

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
        public Stretch SourceStretch
        {
            get
            {
                return (Stretch)GetValue(SourceStretchProperty);
            }
            set
            {
                SetValue(SourceStretchProperty, value);
            }
        }

        /// <summary>
        /// Without a SourceDisabled picture nothing changes, so disabling the button keeps whatever
        /// image it was showing, hover included. Re-enabling restores Source, not SourceHover.
        /// </summary>
        void ImageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SourceDisabled != null)
            {   
                if ((bool)e.NewValue == false)
                {
                    mImage.Source = SourceDisabled;
                }
                else
                {
                    mImage.Source = Source;
                }
            }
        }

        void ImageButton_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so reloading the button later does not reset its image.
            // A new delegate for the same method and target compares equal, so the removal
            // succeeds.
            this.Loaded -= new RoutedEventHandler(ImageButton_Loaded);

            mImage.Stretch = SourceStretch;

            // Source is the fallback whenever the button is enabled or has no disabled picture.
            if (IsEnabled == false && SourceDisabled != null)
            {
                mImage.Source = SourceDisabled;
            }
            else
            {
                mImage.Source = Source;
            }


        }

        /// <summary>
        /// The hover picture is used only when the button is enabled and SourceHover is set.
        /// Otherwise the current image stays.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (IsEnabled == true && SourceHover!=null)
            {
                mImage.Source = SourceHover;
            }
        }

        /// <summary>
        /// Leaving picks the same picture Loaded would, which drops any hover image.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsEnabled == false && SourceDisabled != null)
            {
                mImage.Source = SourceDisabled;
            }
            else
            {
                mImage.Source = Source;
            }
        }
    }
}
