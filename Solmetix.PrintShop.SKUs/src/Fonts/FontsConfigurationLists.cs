/*
 * Reads the font configuration file named by Constants.FontsExcludeListFile once, at construction,
 * and exposes its exclude and symbolic lists.
 */
using System.Collections.Generic;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.SKUs.Fonts
{
  public class FontsConfigurationLists
  {
    public List<string> ExcludeFontsList { get; set; }
    public List<string> SymbolicFontsList { get; set; }

    /// <summary>
    /// Initializes an instance of the FontsConfigurationLists class.
    /// </summary>
    public FontsConfigurationLists()
    {
      try
      {
        FontsConfiguration fontsConfig = (FontsConfiguration) XmlData.DeserializeObject(typeof(FontsConfiguration), Constants.FontsExcludeListFile);
        ExcludeFontsList = fontsConfig.FontsExcludeList;
        SymbolicFontsList = fontsConfig.SymbolicFontsList;
      }
      catch (System.Exception ex)
      {
        // Any failure is logged as critical and swallowed, so both lists stay null and callers see
        // no exception.
        Logger.SLogException(this, Logger.Level.Critical, "LoadFontInfo failed", ex);
      }
    }
  }
}
