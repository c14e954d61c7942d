using System.Collections.Generic;
using System.Security;
using System.Text;

namespace PrintShop
{
    /// <summary>
    /// A contact's copy of the project's text: each placeholder that it holds (ContactEntry.KeyNamesArray)
    /// becomes the contact's value for it (MailMergeDataManager.BuildReplacementsForContact). It
    /// names no WPF type.
    /// </summary>
    public static class MailMergeText
    {
        public static string Apply(string text, IDictionary<string, string> replacements)
        {
            if (text != null)
            {
                foreach (KeyValuePair<string, string> replacement in replacements)
                {
                    text = text.Replace(replacement.Key, replacement.Value);
                }
            }
            return text;
        }

        /// <summary>
        /// Rich text, stored as XAML in UTF-8: the values are escaped for XML.
        /// </summary>
        public static byte[] ApplyToXaml(byte[] xaml, IDictionary<string, string> replacements)
        {
            if (xaml == null)
            {
                return null;
            }

            var escaped = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                escaped[replacement.Key] = SecurityElement.Escape(replacement.Value);
            }
            return Encoding.UTF8.GetBytes(Apply(Encoding.UTF8.GetString(xaml), escaped));
        }
    }
}
