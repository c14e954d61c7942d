/*
 * Filters typed characters in a TextBox against two character sets. An empty AllowedCharSet allows
 * every character, and an empty ProhibitedCharSet forbids none. Typed text is checked through
 * Validate in PreviewTextInput. The space key is also checked separately in PreviewKeyDown. The
 * filters are attached only while the control is loaded.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Solmetix.Controls
{
    public class LimitingTextBox : TextBox
    {
        /// <summary>
        /// The constructor sets both sets to empty, and Validate expects them to be non-null.
        /// </summary>
        protected string _allowedCharSet;
        protected string _prohibitedCharSet;
        public string AllowedCharSet
        {
            get { return _allowedCharSet; }
            set { _allowedCharSet = value; }
        }
        public string ProhibitedCharSet
        {
            get { return _prohibitedCharSet; }
            set { _prohibitedCharSet = value; }
        }
        public LimitingTextBox()
        {
            AllowedCharSet = string.Empty;
            ProhibitedCharSet = string.Empty;

            // Only the Loaded handler attaches the input filters, so typing is not filtered before
            // the first load.
            this.Loaded += new RoutedEventHandler(LimitingTextBox_Loaded);
            this.Unloaded += new RoutedEventHandler(LimitingTextBox_Unloaded);
        }

        /// <summary>
        /// Each lifecycle handler unsubscribes itself and subscribes the other, so the input filters
        /// are attached on each load and detached on each unload.
        /// </summary>
        private void LimitingTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(LimitingTextBox_Loaded);
            this.Unloaded -= new RoutedEventHandler(LimitingTextBox_Unloaded);
            this.Unloaded += new RoutedEventHandler(LimitingTextBox_Unloaded);
            this.PreviewKeyDown += new KeyEventHandler(LimitingTextBox_PreviewKeyDown);
            this.PreviewTextInput += new TextCompositionEventHandler(LimitingTextBox_PreviewTextInput);
        }

        private void LimitingTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= new RoutedEventHandler(LimitingTextBox_Unloaded);
            this.Loaded += new RoutedEventHandler(LimitingTextBox_Loaded);
            this.PreviewKeyDown -= new KeyEventHandler(LimitingTextBox_PreviewKeyDown);
            this.PreviewTextInput -= new TextCompositionEventHandler(LimitingTextBox_PreviewTextInput);

        }

        /// <summary>
        /// Space is judged here by the same two rules Validate uses. For example, with
        /// AllowedCharSet "0123456789" the space key is swallowed, since the set is non-empty and
        /// has no space.
        /// </summary>
        private void LimitingTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:
                    {
                        if (e.Key == Key.Space)
                        {
                            if (
                            (AllowedCharSet.Length > 0 && AllowedCharSet.Contains(" ") == false)
                            ||
                            (ProhibitedCharSet.Length > 0 && ProhibitedCharSet.Contains(" ") == true)
                            )
                            {
                                e.Handled = true;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void LimitingTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            
            if (Validate(e.Text) == false)
            {
                // Marking the event handled stops the text from being inserted.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each character must be in AllowedCharSet, when that set is non-empty, and must not be in
        /// ProhibitedCharSet. The method returns false at the first character that fails, and an
        /// empty input returns true. Example: with allowed "abc" and prohibited "c", "ab" passes
        /// and "ac" fails on 'c'.
        /// </summary>
        public bool Validate(string input)
        {
            foreach (char c in input.ToCharArray())
            {
                string letter = c.ToString();
                if (
                    ((AllowedCharSet != string.Empty && AllowedCharSet.Contains(letter) == false)
                || (ProhibitedCharSet.Contains(letter)))
                    )
                {
                    return false;
                }
            }
            return true;
        }
    }
}
