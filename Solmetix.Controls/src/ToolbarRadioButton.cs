/*
 * Extends the standard radio button with three image properties for its normal, selected and hover
 * looks. The class only stores these images as dependency properties, which styles, templates and
 * bindings can set or read; it does not switch between them itself.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;


namespace Solmetix.Controls
{
    public class ToolbarRadioButton : RadioButton
    {
        /// <summary>
        /// Registered without metadata, so each property defaults to null, and changing it does not
        /// by itself trigger layout or re-rendering.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(ToolbarRadioButton));
        public static readonly DependencyProperty SourceSelectedProperty = DependencyProperty.Register("SourceSelected", typeof(ImageSource), typeof(ToolbarRadioButton));
        public static readonly DependencyProperty SourceHoverProperty = DependencyProperty.Register("SourceHover", typeof(ImageSource), typeof(ToolbarRadioButton));

        /// <summary>
        /// XAML and bindings reach the dependency property directly, so any logic added to these
        /// wrappers would be skipped.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                // Returns null when no image has been set.
                return GetValue(SourceProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        public ImageSource SourceSelected
        {
            get
            {
                return GetValue(SourceSelectedProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceSelectedProperty, value);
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
    }
}
