using System;
using System.Diagnostics;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Controls
{
    /// <summary>
    /// Opens the help page of a topic. The pages lie in the Help folder beside the program, one
    /// per topic and named after it, e.g. Help\ShapeEditor.htm.
    /// </summary>
    public static class Help
    {
        public enum HelpTopics
        {
            ShapeEditor
        }

        /// <summary>
        /// A missing page or viewer is logged, not thrown.
        /// </summary>
        public static void ShowHelp(HelpTopics topic)
        {
            string page = Constants.HelpFilePath + topic + ".htm";
            try
            {
                Process.Start(page);
            }
            catch (Exception ex)
            {
                Logger.SLogException(null, Logger.Level.Error, "help page could not be shown: " + page, ex);
            }
        }
    }
}
