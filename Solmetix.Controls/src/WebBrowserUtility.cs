/*
 * Adds an attached string property that navigates a WebBrowser to the given address, so its page
 * can follow a data binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Solmetix.Controls
{
    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = o as WebBrowser;
            if (browser == null)
                return;

            string uri = e.NewValue as string;
            // Source is reassigned only when the string differs from the current absolute address,
            // so setting the same address again does not reload. A blank string clears Source, and
            // a relative address makes the Uri constructor throw.
            if (browser.Source == null || browser.Source.AbsoluteUri != uri)
                browser.Source = string.IsNullOrWhiteSpace(uri) ? null : new Uri(uri);
        }
    }
}
