/*
 * Wraps a WPF FontFamily for a font picker and can mark a font as symbolic. A symbolic font gets a
 * suffix on its display name and is previewed with a fixed fallback family instead of its own. The
 * string constructor reverses DisplayName, and instances sort by it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.SKUs.Fonts
{
  public class FontInfo : IComparable
  {
    public const string SYMBOLIC_FONT_SUFFIX = " (symbolic)";
    private const string SYMBOLIC_FONT_DISPLAY_FONT_FAMILY = "Arial";
    /// <summary>
    /// FontFamilyList fills this on first read and never rebuilds it, so later changes to
    /// IsSymbolic or FontFamily do not reach it.
    /// </summary>
    protected FontFamily _fontFamilyList;

    public FontFamily FontFamily { get; set; }
    public FontFamily FontFamilyList
    {
      get
      {
        if (_fontFamilyList == null)
        {
          _fontFamilyList = new FontFamily(FontFamilySource);
        }

        return _fontFamilyList;
      }
    }

    public bool IsSymbolic { get; set; }
    public string DisplayName
    {
      get 
      {
        return IsSymbolic ? FontFamily.Source + SYMBOLIC_FONT_SUFFIX : FontFamily.Source; 
      }
    }

    public string FontFamilySource
    {
      get
      {
        return IsSymbolic ? SYMBOLIC_FONT_DISPLAY_FONT_FAMILY : FontFamily.Source;
      }
    }

    public FontInfo()
    {
    }

    public FontInfo(string fontFamilyName)
    {
      // Example: "Foo (symbolic)" gives family "Foo" with IsSymbolic set, and DisplayName then
      // returns "Foo (symbolic)" again.
      if (fontFamilyName.EndsWith(SYMBOLIC_FONT_SUFFIX))
      {
        FontFamily = new FontFamily(fontFamilyName.Substring(0, fontFamilyName.Length - SYMBOLIC_FONT_SUFFIX.Length));
        IsSymbolic = true;
      }
      else
      {
        FontFamily = new FontFamily(fontFamilyName);
      }
    }

    public int CompareTo(object obj)
    {
      // Null or non-FontInfo arguments throw, and ordering is a culture-sensitive string
      // comparison of the two DisplayName values.
      FontInfo item = obj as FontInfo;
      if (item == null)
      {
        throw new ArgumentException("The argument obj must be of type FontInfo");
      }
      else
      {
        return DisplayName.CompareTo(item.DisplayName);
      }
    }
  }
}
