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
    }
}
