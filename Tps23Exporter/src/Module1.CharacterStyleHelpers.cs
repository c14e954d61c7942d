internal partial class Module1 {
    /// <summary>
    /// Reports any two styles as equal for this helper, because it returns 1 without reading either
    /// style.
    /// </summary>
    internal static unsafe int StyleIsEqual(CStyleStyleHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return 1;
    }
    /// <summary>
    /// Always reports the attribute as unset by returning 0, so there is no sentinel to test for
    /// this helper; StyleReset below writes nothing to match.
    /// </summary>
    internal static unsafe int StyleIsSet(CStyleStyleHelper* helper, CTextStyle* pStyle) {
        return 0;
    }
    /// <summary>
    /// Leaves the style untouched; the int argument is ignored here, as it is in every Reset in
    /// this class.
    /// </summary>
    internal static unsafe void StyleReset(CStyleStyleHelper* helper, CTextStyle* pStyle, int unused) {
    }
    /// <summary>
    /// Unpacks two flag bits from one STYLE_CHANGE word into the style's bold and italic fields,
    /// overwriting both on every call.
    /// </summary>
    internal static unsafe void StyleApplyStyleChange(CStyleStyleHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        int italic;
        // Bit 0 becomes bBold, so the result is 0 or 1 and never the -1 that BoldReset uses as
        // "unset"; with wBits = 3 bold is 1, with wBits = 2 bold is 0.
        int bold = pStyleChange->wBits & 1;
        pStyle->bBold = (sbyte)bold;
        // Shifts bit 1 down to give italic; with wBits = 2 or 3 italic is 1, with wBits = 1 it is
        // 0. Higher bits are ignored.
        italic = pStyleChange->wBits >> 1 & 1;
        pStyle->bItalic = (sbyte)italic;
    }
    /// <summary>
    /// Compares the raw lSize values, so two styles that both hold the int.MinValue "unset" marker
    /// also count as equal.
    /// </summary>
    internal static unsafe int SizeIsEqual(CStyleSizeHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->lSize == pStyle2->lSize ? 1 : 0;
    }
    /// <summary>
    /// Treats int.MinValue as the "unset" marker that SizeReset writes; any other value, zero and
    /// negatives included, counts as set.
    /// </summary>
    internal static unsafe int SizeIsSet(CStyleSizeHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->lSize == int.MinValue) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// Writes the int.MinValue marker that SizeIsSet checks for.
    /// </summary>
    internal static unsafe void SizeReset(CStyleSizeHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->lSize = int.MinValue;
    }
    /// <summary>
    /// Rescales both size and left indent by the ratio lSX / lSY taken from the change record;
    /// unlike the other Apply methods it does not copy lSX straight in. A change built by
    /// SizeMakeChange holds new size over old size, so applying it to a style of the old size gives
    /// the new size.
    /// </summary>
    internal static unsafe void SizeApply(CStyleSizeHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        // A zero in either term is replaced by 65536 before the division, which also avoids
        // dividing by zero; the replacement is written back into the caller's change record, so
        // the caller sees 65536 there afterwards.
        if (pStyleChange->lSX == 0) {
            pStyleChange->lSX = 65536;
        }
        if (pStyleChange->lSY == 0) {
            pStyleChange->lSY = 65536;
        }
        // Example: a change made from old size 12 and new size 18 holds lSX = 18 and lSY = 12, so
        // scale = 1.5 and a size of 12 becomes 18. If lSX was 0 and lSY was 65536, scale is 1.0
        // and nothing changes.
        double scale = (double)pStyleChange->lSX / (double)pStyleChange->lSY;
        // The cast back to int truncates toward zero, so with scale 0.5 an indent of 15 becomes 7;
        // the indent is scaled by the same factor as the size.
        pStyle->lLeftIndent = (int)(pStyle->lLeftIndent * scale);
        pStyle->lSize = (int)(pStyle->lSize * scale);
    }
    /// <summary>
    /// Stores new size in lSX and old size in lSY so that SizeApply can use their ratio; an old
    /// size of 0 is stored as 0 and later read as 65536 by SizeApply.
    /// </summary>
    internal static unsafe void SizeMakeChange(CStyleSizeHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->lSize;
        pStyleChange->lSY = pOldStyle->lSize;
    }
    /// <summary>
    /// Copies lSX straight into the fill pattern, narrowed to short; lSY, which MakeChange fills
    /// with the old value, is not read here.
    /// </summary>
    internal static unsafe void FillPatternApply(CStyleFillPatternHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmFill.wPattern = (short)(pStyleChange->lSX);
    }
    /// <summary>
    /// Records the new pattern in lSX, which FillPatternApply reads, and the old pattern in lSY;
    /// the short values widen to int without loss.
    /// </summary>
    internal static unsafe void FillPatternMakeChange(CStyleFillPatternHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmFill.wPattern;
        pStyleChange->lSY = pOldStyle->fmFill.wPattern;
    }
    /// <summary>
    /// Compares raw pattern values, so two styles holding the 32767 "unset" marker also compare
    /// equal.
    /// </summary>
    internal static unsafe int FillPatternIsEqual(CStyleFillPatternHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmFill.wPattern == pStyle2->fmFill.wPattern ? 1 : 0;
    }
    /// <summary>
    /// 32767 (short.MaxValue) is the "unset" marker that FillPatternReset writes; every other
    /// pattern value counts as set.
    /// </summary>
    internal static unsafe int FillPatternIsSet(CStyleFillPatternHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmFill.wPattern == 32767) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// Writes the 32767 marker that FillPatternIsSet tests for.
    /// </summary>
    internal static unsafe void FillPatternReset(CStyleFillPatternHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmFill.wPattern = 32767;
    }
    /// <summary>
    /// Takes the new pattern from the STYLE_CHANGE word instead of lSX, narrowed to short like the
    /// Apply path.
    /// </summary>
    internal static unsafe void FillPatternApplyStyleChange(CStyleFillPatternHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmFill.wPattern = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// Reinterprets lSX as an unsigned colour value, so lSX = -1 produces 0xFFFFFFFF, the same bits
    /// as the "unset" marker.
    /// </summary>
    internal static unsafe void FillForegroundColorApply(CStyleFillForegroundColorHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmFill.Foreground = (uint)(pStyleChange->lSX);
    }
    /// <summary>
    /// Casts the unsigned colours to int for storage in lSX and lSY; FillForegroundColorApply casts
    /// lSX back, so the round trip keeps all 32 bits.
    /// </summary>
    internal static unsafe void FillForegroundColorMakeChange(CStyleFillForegroundColorHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = (int)(pNewStyle->fmFill.Foreground);
        pStyleChange->lSY = (int)(pOldStyle->fmFill.Foreground);
    }
    internal static unsafe int FillForegroundColorIsEqual(CStyleFillForegroundColorHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmFill.Foreground == pStyle2->fmFill.Foreground ? 1 : 0;
    }
    /// <summary>
    /// The int cast makes the test match 0xFFFFFFFF, the value FillForegroundColorReset writes; any
    /// other colour counts as set.
    /// </summary>
    internal static unsafe int FillForegroundColorIsSet(CStyleFillForegroundColorHelper* helper, CTextStyle* pStyle) {
        int result;
        if ((int)(pStyle->fmFill.Foreground) == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// unchecked lets the constant -1 convert to uint, giving 0xFFFFFFFF.
    /// </summary>
    internal static unsafe void FillForegroundColorReset(CStyleFillForegroundColorHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmFill.Foreground = unchecked((uint)-1);
    }
    /// <summary>
    /// Takes the colour from the STYLE_CHANGE word instead of lSX.
    /// </summary>
    internal static unsafe void FillForegroundColorApplyStyleChange(CStyleFillForegroundColorHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmFill.Foreground = (uint)(pStyleChange->wBits);
    }
    /// <summary>
    /// The outline group repeats the fill pattern and colour scheme for fmOutline: Apply copies
    /// lSX, MakeChange stores new and old, Reset and IsSet share a marker value, and
    /// ApplyStyleChange reads wBits.
    /// </summary>
    internal static unsafe void OutlineStyleApply(CStyleOutlineStyleHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmOutline.wStyle = (short)(pStyleChange->lSX);
    }
    internal static unsafe void OutlineStyleMakeChange(CStyleOutlineStyleHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmOutline.wStyle;
        pStyleChange->lSY = pOldStyle->fmOutline.wStyle;
    }
    internal static unsafe int OutlineStyleIsEqual(CStyleOutlineStyleHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmOutline.wStyle == pStyle2->fmOutline.wStyle ? 1 : 0;
    }
    /// <summary>
    /// Like the fill pattern, outline style uses 32767 as its "unset" marker.
    /// </summary>
    internal static unsafe int OutlineStyleIsSet(CStyleOutlineStyleHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmOutline.wStyle == 32767) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void OutlineStyleReset(CStyleOutlineStyleHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmOutline.wStyle = 32767;
    }
    internal static unsafe void OutlineStyleApplyStyleChange(CStyleOutlineStyleHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmOutline.wStyle = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// The width type is narrowed to short like the pattern fields, but its "unset" marker is -1
    /// rather than 32767.
    /// </summary>
    internal static unsafe void OutlineWidthTypeApply(CStyleOutlineWidthTypeHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmOutline.wWidthType = (short)(pStyleChange->lSX);
    }
    internal static unsafe void OutlineWidthTypeMakeChange(CStyleOutlineWidthTypeHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmOutline.wWidthType;
        pStyleChange->lSY = pOldStyle->fmOutline.wWidthType;
    }
    internal static unsafe int OutlineWidthTypeIsEqual(CStyleOutlineWidthTypeHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmOutline.wWidthType == pStyle2->fmOutline.wWidthType ? 1 : 0;
    }
    /// <summary>
    /// Only -1 counts as unset, and OutlineWidthTypeReset writes exactly that value.
    /// </summary>
    internal static unsafe int OutlineWidthTypeIsSet(CStyleOutlineWidthTypeHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmOutline.wWidthType == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void OutlineWidthTypeReset(CStyleOutlineWidthTypeHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmOutline.wWidthType = -1;
    }
    internal static unsafe void OutlineWidthTypeApplyStyleChange(CStyleOutlineWidthTypeHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmOutline.wWidthType = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// The width is a full int, so lSX is copied without narrowing.
    /// </summary>
    internal static unsafe void OutlineWidthApply(CStyleOutlineWidthHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmOutline.lWidth = pStyleChange->lSX;
    }
    internal static unsafe void OutlineWidthMakeChange(CStyleOutlineWidthHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmOutline.lWidth;
        pStyleChange->lSY = pOldStyle->fmOutline.lWidth;
    }
    internal static unsafe int OutlineWidthIsEqual(CStyleOutlineWidthHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmOutline.lWidth == pStyle2->fmOutline.lWidth ? 1 : 0;
    }
    /// <summary>
    /// int.MinValue is the "unset" marker that OutlineWidthReset writes; a width of 0 still counts
    /// as set.
    /// </summary>
    internal static unsafe int OutlineWidthIsSet(CStyleOutlineWidthHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmOutline.lWidth == int.MinValue) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void OutlineWidthReset(CStyleOutlineWidthHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmOutline.lWidth = int.MinValue;
    }
    /// <summary>
    /// Assigns wBits to the int width without a cast.
    /// </summary>
    internal static unsafe void OutlineWidthApplyStyleChange(CStyleOutlineWidthHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmOutline.lWidth = pStyleChange->wBits;
    }
    /// <summary>
    /// Copies lSX into the outline pattern narrowed to short; fmFill.wPattern and fmShadow.wPattern
    /// are left alone.
    /// </summary>
    internal static unsafe void OutlinePatternApply(CStyleOutlinePatternHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmOutline.wPattern = (short)(pStyleChange->lSX);
    }
    internal static unsafe void OutlinePatternMakeChange(CStyleOutlinePatternHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmOutline.wPattern;
        pStyleChange->lSY = pOldStyle->fmOutline.wPattern;
    }
    internal static unsafe int OutlinePatternIsEqual(CStyleOutlinePatternHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmOutline.wPattern == pStyle2->fmOutline.wPattern ? 1 : 0;
    }
    /// <summary>
    /// Uses the same 32767 marker as the fill and shadow patterns.
    /// </summary>
    internal static unsafe int OutlinePatternIsSet(CStyleOutlinePatternHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmOutline.wPattern == 32767) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void OutlinePatternReset(CStyleOutlinePatternHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmOutline.wPattern = 32767;
    }
    internal static unsafe void OutlinePatternApplyStyleChange(CStyleOutlinePatternHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmOutline.wPattern = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// Same unsigned reinterpretation of lSX as the fill foreground, applied to fmOutline.
    /// </summary>
    internal static unsafe void OutlineForegroundColorApply(CStyleOutlineForegroundColorHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmOutline.Foreground = (uint)(pStyleChange->lSX);
    }
    internal static unsafe void OutlineForegroundColorMakeChange(CStyleOutlineForegroundColorHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = (int)(pNewStyle->fmOutline.Foreground);
        pStyleChange->lSY = (int)(pOldStyle->fmOutline.Foreground);
    }
    internal static unsafe int OutlineForegroundColorIsEqual(CStyleOutlineForegroundColorHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmOutline.Foreground == pStyle2->fmOutline.Foreground ? 1 : 0;
    }
    /// <summary>
    /// Matches 0xFFFFFFFF through the int cast, the value OutlineForegroundColorReset writes.
    /// </summary>
    internal static unsafe int OutlineForegroundColorIsSet(CStyleOutlineForegroundColorHelper* helper, CTextStyle* pStyle) {
        int result;
        if ((int)(pStyle->fmOutline.Foreground) == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void OutlineForegroundColorReset(CStyleOutlineForegroundColorHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmOutline.Foreground = unchecked((uint)-1);
    }
    internal static unsafe void OutlineForegroundColorApplyStyleChange(CStyleOutlineForegroundColorHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmOutline.Foreground = (uint)(pStyleChange->wBits);
    }
    /// <summary>
    /// The shadow group repeats the outline scheme for fmShadow, adding int X and Y offsets that
    /// use int.MinValue as their "unset" marker.
    /// </summary>
    internal static unsafe void ShadowStyleApply(CStyleShadowStyleHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.wStyle = (short)(pStyleChange->lSX);
    }
    internal static unsafe void ShadowStyleMakeChange(CStyleShadowStyleHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmShadow.wStyle;
        pStyleChange->lSY = pOldStyle->fmShadow.wStyle;
    }
    internal static unsafe int ShadowStyleIsEqual(CStyleShadowStyleHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.wStyle == pStyle2->fmShadow.wStyle ? 1 : 0;
    }
    /// <summary>
    /// Shadow style uses 32767 as its "unset" marker.
    /// </summary>
    internal static unsafe int ShadowStyleIsSet(CStyleShadowStyleHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmShadow.wStyle == 32767) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowStyleReset(CStyleShadowStyleHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.wStyle = 32767;
    }
    internal static unsafe void ShadowStyleApplyStyleChange(CStyleShadowStyleHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.wStyle = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// Offset type follows outline width type: narrowed to short, with -1 as its "unset" marker.
    /// </summary>
    internal static unsafe void ShadowOffsetTypeApply(CStyleShadowOffsetTypeHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.wOffsetType = (short)(pStyleChange->lSX);
    }
    internal static unsafe void ShadowOffsetTypeMakeChange(CStyleShadowOffsetTypeHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmShadow.wOffsetType;
        pStyleChange->lSY = pOldStyle->fmShadow.wOffsetType;
    }
    internal static unsafe int ShadowOffsetTypeIsEqual(CStyleShadowOffsetTypeHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.wOffsetType == pStyle2->fmShadow.wOffsetType ? 1 : 0;
    }
    /// <summary>
    /// Only -1 counts as unset here; zero and other negative values are treated as set.
    /// </summary>
    internal static unsafe int ShadowOffsetTypeIsSet(CStyleShadowOffsetTypeHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmShadow.wOffsetType == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowOffsetTypeReset(CStyleShadowOffsetTypeHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.wOffsetType = -1;
    }
    internal static unsafe void ShadowOffsetTypeApplyStyleChange(CStyleShadowOffsetTypeHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.wOffsetType = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// The X offset is copied as a full int from lSX.
    /// </summary>
    internal static unsafe void ShadowXOffsetApply(CStyleShadowXOffsetHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.lOffsetX = pStyleChange->lSX;
    }
    internal static unsafe void ShadowXOffsetMakeChange(CStyleShadowXOffsetHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmShadow.lOffsetX;
        pStyleChange->lSY = pOldStyle->fmShadow.lOffsetX;
    }
    internal static unsafe int ShadowXOffsetIsEqual(CStyleShadowXOffsetHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.lOffsetX == pStyle2->fmShadow.lOffsetX ? 1 : 0;
    }
    /// <summary>
    /// int.MinValue marks the X offset unset, so an offset of 0 still counts as set.
    /// </summary>
    internal static unsafe int ShadowXOffsetIsSet(CStyleShadowXOffsetHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmShadow.lOffsetX == int.MinValue) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowXOffsetReset(CStyleShadowXOffsetHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.lOffsetX = int.MinValue;
    }
    internal static unsafe void ShadowXOffsetApplyStyleChange(CStyleShadowXOffsetHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.lOffsetX = pStyleChange->wBits;
    }
    /// <summary>
    /// The Y offset mirrors the X offset, stored in lOffsetY.
    /// </summary>
    internal static unsafe void ShadowYOffsetApply(CStyleShadowYOffsetHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.lOffsetY = pStyleChange->lSX;
    }
    internal static unsafe void ShadowYOffsetMakeChange(CStyleShadowYOffsetHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmShadow.lOffsetY;
        pStyleChange->lSY = pOldStyle->fmShadow.lOffsetY;
    }
    internal static unsafe int ShadowYOffsetIsEqual(CStyleShadowYOffsetHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.lOffsetY == pStyle2->fmShadow.lOffsetY ? 1 : 0;
    }
    /// <summary>
    /// int.MinValue marks the Y offset unset, the value ShadowYOffsetReset writes.
    /// </summary>
    internal static unsafe int ShadowYOffsetIsSet(CStyleShadowYOffsetHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmShadow.lOffsetY == int.MinValue) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowYOffsetReset(CStyleShadowYOffsetHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.lOffsetY = int.MinValue;
    }
    internal static unsafe void ShadowYOffsetApplyStyleChange(CStyleShadowYOffsetHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.lOffsetY = pStyleChange->wBits;
    }
    /// <summary>
    /// Narrows lSX to short for the shadow pattern.
    /// </summary>
    internal static unsafe void ShadowPatternApply(CStyleShadowPatternHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.wPattern = (short)(pStyleChange->lSX);
    }
    internal static unsafe void ShadowPatternMakeChange(CStyleShadowPatternHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = pNewStyle->fmShadow.wPattern;
        pStyleChange->lSY = pOldStyle->fmShadow.wPattern;
    }
    internal static unsafe int ShadowPatternIsEqual(CStyleShadowPatternHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.wPattern == pStyle2->fmShadow.wPattern ? 1 : 0;
    }
    /// <summary>
    /// Uses the same 32767 marker as the other pattern fields.
    /// </summary>
    internal static unsafe int ShadowPatternIsSet(CStyleShadowPatternHelper* helper, CTextStyle* pStyle) {
        int result;
        if (pStyle->fmShadow.wPattern == 32767) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowPatternReset(CStyleShadowPatternHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.wPattern = 32767;
    }
    internal static unsafe void ShadowPatternApplyStyleChange(CStyleShadowPatternHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.wPattern = (short)(pStyleChange->wBits);
    }
    /// <summary>
    /// Reinterprets lSX as unsigned for the shadow colour.
    /// </summary>
    internal static unsafe void ShadowForegroundColorApply(CStyleShadowForegroundColorHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->fmShadow.Foreground = (uint)(pStyleChange->lSX);
    }
    internal static unsafe void ShadowForegroundColorMakeChange(CStyleShadowForegroundColorHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = (int)(pNewStyle->fmShadow.Foreground);
        pStyleChange->lSY = (int)(pOldStyle->fmShadow.Foreground);
    }
    internal static unsafe int ShadowForegroundColorIsEqual(CStyleShadowForegroundColorHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->fmShadow.Foreground == pStyle2->fmShadow.Foreground ? 1 : 0;
    }
    /// <summary>
    /// Matches the 0xFFFFFFFF marker through the int cast.
    /// </summary>
    internal static unsafe int ShadowForegroundColorIsSet(CStyleShadowForegroundColorHelper* helper, CTextStyle* pStyle) {
        int result;
        if ((int)(pStyle->fmShadow.Foreground) == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe void ShadowForegroundColorReset(CStyleShadowForegroundColorHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->fmShadow.Foreground = unchecked((uint)-1);
    }
    internal static unsafe void ShadowForegroundColorApplyStyleChange(CStyleShadowForegroundColorHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->fmShadow.Foreground = (uint)(pStyleChange->wBits);
    }
    /// <summary>
    /// Passes fub the fill record's address, the new pattern from lSX narrowed to short, and the
    /// fill's current foreground, so the colour argument is the one already stored.
    /// </summary>
    internal static unsafe void PatternApply(CStylePatternHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        fub(&pStyle->fmFill, (short)(pStyleChange->lSX), pStyle->fmFill.Foreground);
    }
    /// <summary>
    /// Writes nothing, so the change record keeps whatever the caller put in it; Apply then reads
    /// that lSX as is.
    /// </summary>
    internal static unsafe void PatternMakeChange(CStylePatternHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
    }
    /// <summary>
    /// Returns 1 for any two styles, and PatternIsSet below returns 0 for any style, so by these
    /// two functions the combined pattern never counts as set or as different.
    /// </summary>
    internal static unsafe int PatternIsEqual(CStylePatternHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return 1;
    }
    /// <summary>
    /// Returns 0 without reading the style.
    /// </summary>
    internal static unsafe int PatternIsSet(CStylePatternHelper* helper, CTextStyle* pStyle) {
        return 0;
    }
    /// <summary>
    /// Leaves the style unchanged.
    /// </summary>
    internal static unsafe void PatternReset(CStylePatternHelper* helper, CTextStyle* pStyle, int unused) {
    }
    /// <summary>
    /// Same call as PatternApply, with the pattern taken from wBits instead of lSX.
    /// </summary>
    internal static unsafe void PatternApplyStyleChange(CStylePatternHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        fub(&pStyle->fmFill, (short)(pStyleChange->wBits), pStyle->fmFill.Foreground);
    }
    /// <summary>
    /// Passes fug the outline record's address, the new value narrowed from lSX, and the outline's
    /// current foreground.
    /// </summary>
    internal static unsafe void OutlineApply(CStyleOutlineHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        fug(&pStyle->fmOutline, (short)(pStyleChange->lSX), pStyle->fmOutline.Foreground);
    }
    /// <summary>
    /// Leaves the change record as the caller filled it.
    /// </summary>
    internal static unsafe void OutlineMakeChange(CStyleOutlineHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
    }
    /// <summary>
    /// Returns 1 for any pair; OutlineIsSet below returns 0 and OutlineReset writes nothing,
    /// matching the pattern helper.
    /// </summary>
    internal static unsafe int OutlineIsEqual(CStyleOutlineHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return 1;
    }
    internal static unsafe int OutlineIsSet(CStyleOutlineHelper* helper, CTextStyle* pStyle) {
        return 0;
    }
    internal static unsafe void OutlineReset(CStyleOutlineHelper* helper, CTextStyle* pStyle, int unused) {
    }
    /// <summary>
    /// Same call as OutlineApply, with the value taken from wBits.
    /// </summary>
    internal static unsafe void OutlineApplyStyleChange(CStyleOutlineHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        fug(&pStyle->fmOutline, (short)(pStyleChange->wBits), pStyle->fmOutline.Foreground);
    }
    /// <summary>
    /// Passes fuj the shadow record's address, the value narrowed from lSX, and the shadow's
    /// current foreground.
    /// </summary>
    internal static unsafe void ShadowApply(CStyleShadowHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        fuj(&pStyle->fmShadow, (short)(pStyleChange->lSX), pStyle->fmShadow.Foreground);
    }
    /// <summary>
    /// Writes nothing into the change record.
    /// </summary>
    internal static unsafe void ShadowMakeChange(CStyleShadowHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
    }
    /// <summary>
    /// Returns 1 for any pair; ShadowIsSet returns 0 and ShadowReset does nothing.
    /// </summary>
    internal static unsafe int ShadowIsEqual(CStyleShadowHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return 1;
    }
    internal static unsafe int ShadowIsSet(CStyleShadowHelper* helper, CTextStyle* pStyle) {
        return 0;
    }
    internal static unsafe void ShadowReset(CStyleShadowHelper* helper, CTextStyle* pStyle, int unused) {
    }
    /// <summary>
    /// Same call as ShadowApply, with the value taken from wBits.
    /// </summary>
    internal static unsafe void ShadowApplyStyleChange(CStyleShadowHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        fuj(&pStyle->fmShadow, (short)(pStyleChange->wBits), pStyle->fmShadow.Foreground);
    }
    /// <summary>
    /// Hands iva the whole style and lSX reinterpreted as an unsigned colour.
    /// </summary>
    internal static unsafe void ColorApply(CStyleColorHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        iva(pStyle, (uint)(pStyleChange->lSX));
    }
    /// <summary>
    /// Writes nothing, like the other combined helpers.
    /// </summary>
    internal static unsafe void ColorMakeChange(CStyleColorHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
    }
    /// <summary>
    /// Returns 1 for any pair; ColorIsSet returns 0 and ColorReset does nothing.
    /// </summary>
    internal static unsafe int ColorIsEqual(CStyleColorHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return 1;
    }
    internal static unsafe int ColorIsSet(CStyleColorHelper* helper, CTextStyle* pStyle) {
        return 0;
    }
    internal static unsafe void ColorReset(CStyleColorHelper* helper, CTextStyle* pStyle, int unused) {
    }
    /// <summary>
    /// Spreads one colour from wBits across fill, outline and shadow in that order, each call
    /// getting that record's own current pattern.
    /// </summary>
    internal static unsafe void ColorApplyStyleChange(CStyleColorHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        uint color = (uint)(pStyleChange->wBits);
        // fud, fui and ful each get the same colour value, so the three records are given one
        // shared colour.
        fud(&pStyle->fmFill, pStyle->fmFill.wPattern, color);
        fui(&pStyle->fmOutline, pStyle->fmOutline.wPattern, color);
        ful(&pStyle->fmShadow, pStyle->fmShadow.wPattern, color);
    }
    /// <summary>
    /// Narrows lSX to sbyte; an lSX of -1 stores -1, which BoldIsSet then reports as unset.
    /// </summary>
    internal static unsafe void BoldApply(CStyleBoldHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->bBold = (sbyte)(pStyleChange->lSX);
    }
    /// <summary>
    /// The sbyte values widen to int with their sign kept, so an unset bold of -1 is stored as -1,
    /// not 255.
    /// </summary>
    internal static unsafe void BoldMakeChange(CStyleBoldHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = (sbyte)(pNewStyle->bBold);
        pStyleChange->lSY = (sbyte)(pOldStyle->bBold);
    }
    internal static unsafe int BoldIsEqual(CStyleBoldHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->bBold == pStyle2->bBold ? 1 : 0;
    }
    /// <summary>
    /// -1 is the "unset" marker BoldReset writes; 0 and 1 both count as set.
    /// </summary>
    internal static unsafe int BoldIsSet(CStyleBoldHelper* helper, CTextStyle* pStyle) {
        int result;
        if ((sbyte)(pStyle->bBold) == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// unchecked((sbyte)255) gives -1, the value BoldIsSet tests for.
    /// </summary>
    internal static unsafe void BoldReset(CStyleBoldHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->bBold = unchecked((sbyte)255);
    }
    /// <summary>
    /// Narrows the whole wBits value to sbyte; unlike StyleApplyStyleChange it does not mask a
    /// single bit.
    /// </summary>
    internal static unsafe void BoldApplyStyleChange(CStyleBoldHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->bBold = (sbyte)(pStyleChange->wBits);
    }
    /// <summary>
    /// Narrows lSX to sbyte for italic, the same way as BoldApply.
    /// </summary>
    internal static unsafe void ItalicApply(CStyleItalicHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->bItalic = (sbyte)(pStyleChange->lSX);
    }
    /// <summary>
    /// Records new and old italic as sign-extended ints, so the -1 marker survives the round trip
    /// through lSX.
    /// </summary>
    internal static unsafe void ItalicMakeChange(CStyleItalicHelper* helper, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle) {
        pStyleChange->lSX = (sbyte)(pNewStyle->bItalic);
        pStyleChange->lSY = (sbyte)(pOldStyle->bItalic);
    }
    internal static unsafe int ItalicIsEqual(CStyleItalicHelper* helper, CTextStyle* pStyle1, CTextStyle* pStyle2) {
        return pStyle1->bItalic == pStyle2->bItalic ? 1 : 0;
    }
    /// <summary>
    /// -1 is the "unset" marker ItalicReset writes; every other value counts as set.
    /// </summary>
    internal static unsafe int ItalicIsSet(CStyleItalicHelper* helper, CTextStyle* pStyle) {
        int result;
        if ((sbyte)(pStyle->bItalic) == -1) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// Writes -1 through an unchecked cast of 255.
    /// </summary>
    internal static unsafe void ItalicReset(CStyleItalicHelper* helper, CTextStyle* pStyle, int unused) {
        pStyle->bItalic = unchecked((sbyte)255);
    }
    internal static unsafe void ItalicApplyStyleChange(CStyleItalicHelper* helper, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange) {
        pStyle->bItalic = (sbyte)(pStyleChange->wBits);
    }
    /// <summary>
    /// Narrows lSX to sbyte and stores it in sULine.
    /// </summary>
    internal static unsafe void UnderlineApply(CStyleUnderlineHelper* helper, CTextStyle* pStyle, CTextStyleChange* pStyleChange) {
        pStyle->sULine = (sbyte)(pStyleChange->lSX);
    }
}
