using System.Collections.Generic;

namespace PrintShop
{
    /// <summary>
    /// A contact's copy of a headline's plain text: each placeholder that it holds
    /// (ContactEntry.KeyNamesArray) becomes the contact's value for it
    /// (MailMergeDataManager.BuildReplacementsForContact). It names no WPF type; rich text is merged
    /// by TextHelpers.ReplaceTextInDocument (PrintView).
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
    }
}
