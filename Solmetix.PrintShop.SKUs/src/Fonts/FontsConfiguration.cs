/*
 * Holder for two XML-deserialized lists of font names, fonts to exclude and fonts to treat as
 * symbolic, both starting empty rather than null.
 */
using System.Collections.Generic;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.SKUs.Fonts
{
  public class FontsConfiguration : XmlData
  {
    public List<string> FontsExcludeList { get; set; }
    public List<string> SymbolicFontsList { get; set; }

    /// <summary>
    /// Initializes an instance of the FontsConfiguration class.
    /// </summary>
    public FontsConfiguration()
    {
      FontsExcludeList = new List<string>();
      SymbolicFontsList = new List<string>();
    }
  }
}
