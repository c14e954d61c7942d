namespace Solmetix.Controls
{
    /// <summary>
    /// A combo box entry: the text shown and the value it stands for, such as "Tab" for "\t".
    /// </summary>
    public class ComboBoxDisplayValue
    {
        public ComboBoxDisplayValue(string display, string value)
        {
            Display = display;
            Value = value;
        }

        public string Display { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// The combo box shows this text.
        /// </summary>
        public override string ToString()
        {
            return Display;
        }

        /// <summary>
        /// Entries with the same text and value are equal, so a combo box finds the entry that a
        /// caller sets anew (ContactsViewModel's default delimiters) among its items.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ComboBoxDisplayValue;
            return other != null && other.Display == Display && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return (Display ?? string.Empty).GetHashCode() ^ (Value ?? string.Empty).GetHashCode();
        }
    }
}
