using Microsoft.VisualC;

internal unsafe partial class Module1
{
    /// <summary>
    /// Fills the change record from the signed byte at offset 96 of each style, so a stored 0xFF
    /// arrives as -1, the sentinel jao tests for, rather than as 255.
    /// </summary>
    internal static void jam(CStyleUnderlineHelper* helper, 
                             CTextStyleChange* pStyleChange, 
                             CTextStyle* pNewStyle, 
                             CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(sbyte*)((byte*)pNewStyle + 96);
        pStyleChange->lOldValue = *(sbyte*)((byte*)pOldStyle + 96);
    }

    /// <summary>
    /// Compares the offset-96 bytes as unsigned values; for equality this gives the same answer as
    /// the signed reads in jam. Returns 1 when they match and 0 otherwise.
    /// </summary>
    internal static int jan(CStyleUnderlineHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(byte*)((byte*)pStyle1 + 96) == *(byte*)((byte*)pStyle2 + 96) ? 1 : 0);
    }

    /// <summary>
    /// Returns 0 when the offset-96 byte holds the -1 sentinel written by jap, and 1 for any other
    /// value, 0 included.
    /// </summary>
    internal static int jao(CStyleUnderlineHelper* helper, CTextStyle* pStyle)
    {
        return ( (*(sbyte*)((byte*)pStyle + 96) == -1) ? 0 : 1);
    }

    /// <summary>
    /// Resets the offset-96 byte to the -1 sentinel and ignores the int argument; afterwards jao
    /// returns 0 for this style.
    /// </summary>
    internal static void jap(CStyleUnderlineHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(sbyte*)((byte*)pStyle + 96) = -1;
    }

    /// <summary>
    /// Stores lChangeValue narrowed to a signed byte, so only its low 8 bits survive: 200 becomes
    /// -56, and 255 becomes -1, which jao then reports as unset.
    /// </summary>
    internal static void jaq(CStyleUnderlineHelper* helper, 
                            CTextStyle* pStyle, 
                            STYLE_CHANGE* pStyleChange)
    {
        *(sbyte*)((byte*)pStyle + 96) = (sbyte) (pStyleChange->lChangeValue);
    }

    /// <summary>
    /// Leaves the change record untouched, so the lNewValue and lOldValue it held before the call
    /// remain.
    /// </summary>
    internal static void jar(CStyleParagraphHelper* helper, 
                             CTextStyleChange* styleChange, 
                             CTextStyle* newStyle, 
                             CTextStyle* oldStyle)
    {
    }

    /// <summary>
    /// Reports any two styles as equal without reading them, so a comparison through this helper
    /// type never finds a difference.
    /// </summary>
    internal static int jas(CStyleParagraphHelper* helper, 
                            CTextStyle* style1, 
                            CTextStyle* style2)
    {
        return 1;
    }

    /// <summary>
    /// Always reports the field as unset, whatever the style holds.
    /// </summary>
    internal static int jat(CStyleParagraphHelper* helper, CTextStyle* style)
    {
        return 0;
    }

    /// <summary>
    /// Does nothing; the style is not modified and changeValue is not read.
    /// </summary>
    internal static void jau(CStyleParagraphHelper* helper, 
                             CTextStyle* style, 
                             int changeValue)
    {
    }

    /// <summary>
    /// Applying a STYLE_CHANGE through this helper type leaves the style as it was.
    /// </summary>
    internal static void jav(CStyleParagraphHelper* helper, 
                             CTextStyle* style, 
                             STYLE_CHANGE* styleChange)
    {
    }

    /// <summary>
    /// Updates the style from a record returned by fmw; pStyleChange is not read, and when fmw
    /// returns null the style stays unchanged.
    /// </summary>
    internal static void jaw(CStyleParagraphHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        CTextStyleRecord* r;

        // The first four bytes of the style are read as an int and passed as fmw's second
        // argument.
        int guidPart1 = *(int*)pStyle;

        // fmw gets the int at style offset 194 first, then guidPart1, then the constants 0, 32 and
        // 0, and its result is viewed as a CTextStyleRecord.
        r = (CTextStyleRecord*) fmw(*(int*)((byte*)pStyle + 194), guidPart1, 0, 32, 0);
        
        if (r != null)
        {
            // A zero short at record offset 0x3E selects the jpt path; any other value copies just
            // two ints, record offset 150 to style offset 0x50 (80) and record offset 0x9A (154)
            // to style offset 0x54 (84), keeping their order.
            if (*(short*)((byte*)r + 0x3E) == 0)
            {
                // jpt receives the style first and the bytes from record offset 0x46 onward,
                // viewed as a CTextStyle, second.
                jpt(pStyle, (CTextStyle*)((byte*) r + 0x46));
            }
            else
            {
                *(int*)((byte*)pStyle + 0x54) = *(int*)((byte*)r + 0x9A);
                *(int*)((byte*)pStyle + 0x50) = *(int*)((byte*)r + 150);
            }

            // ijj runs after either branch, exactly once for each non-null result of fmw, and only
            // after the record's fields have been read.
            ijj((DatabaseRecord*) r, 0);
        }
    }

    /// <summary>
    /// Stores lNewValue unchanged in the int at offset 92; storing int.MinValue this way has the
    /// same effect as jbb.
    /// </summary>
    internal static void jax(CStyleSpacingHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 92) = pStyleChange->lNewValue;
    }

    /// <summary>
    /// Copies the int at offset 92 of the new and old styles with no conversion, so an unset field
    /// arrives as int.MinValue.
    /// </summary>
    internal static void jay(CStyleSpacingHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 92);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 92);
    }

    /// <summary>
    /// Returns 1 only when both offset-92 ints match, so two unset fields also compare as equal.
    /// </summary>
    internal static int jaz(CStyleSpacingHelper* helper, 
                                 CTextStyle* pStyle1, 
                                 CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 92) == *(int*)((byte*)pStyle2 + 92) ? 1 : 0);
    }

    /// <summary>
    /// The sentinel for this int is int.MinValue (-2147483648), not -1, so a stored -1 counts as
    /// set here.
    /// </summary>
    internal static int jba(CStyleSpacingHelper* helper, CTextStyle* pStyle)
    {
        return ( (*(int*)((byte*)pStyle + 92) == -2147483648) ? 0 : 1);
    }

    /// <summary>
    /// Writes the int.MinValue sentinel that jba tests for; the int argument is ignored.
    /// </summary>
    internal static void jbb(CStyleSpacingHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 92) = -2147483648;
    }

    /// <summary>
    /// lChangeValue is stored at full int width, so nothing is narrowed here, unlike in the byte
    /// and short groups.
    /// </summary>
    internal static void jbc(CStyleSpacingHelper* helper, 
                            CTextStyle* pStyle, 
                            STYLE_CHANGE* pStyleChange)
    {
        *(int*)((byte*)pStyle + 92) = pStyleChange->lChangeValue;
    }

    /// <summary>
    /// Narrows lNewValue to the short at offset 112, keeping the low 16 bits: 70000 is stored as
    /// 4464, and 65535 as -1, the unset sentinel.
    /// </summary>
    internal static void jbd(CStyleWhiteOutHelper* helper, 
                            CTextStyle* pStyle, 
                            CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 112) = (short) (pStyleChange->lNewValue);
    }

    /// <summary>
    /// Both values are sign-extended from short, so the -1 sentinel is reported as -1 and not as
    /// 65535.
    /// </summary>
    internal static void jbe(CStyleWhiteOutHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 112));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 112));
    }

    internal static int jbf(CStyleWhiteOutHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        // Compares the two offset-112 shorts; two unset fields are equal because both hold -1.
        return (*(short*)((byte*)pStyle1 + 112) == *(short*)((byte*)pStyle2 + 112) ? 1 : 0);
    }

    /// <summary>
    /// Returns 0 only for the -1 sentinel that jbh writes.
    /// </summary>
    internal static int jbg(CStyleWhiteOutHelper* helper, CTextStyle* pStyle)
    {
        return ( (*(short*)((byte*)pStyle + 112) == -1) ? 0 : 1);
    }

    internal static void jbh(CStyleWhiteOutHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 112) = -1;
    }

    /// <summary>
    /// Narrows lChangeValue to 16 bits in the same way jbd narrows lNewValue.
    /// </summary>
    internal static void jbi(CStyleWhiteOutHelper* helper, 
                             CTextStyle* pStyle, 
                            STYLE_CHANGE* pStyleChange)
    {
        *(short*)((byte*)pStyle + 112) = (short)(pStyleChange->lChangeValue);
    }

    /// <summary>
    /// Writes to this field go through jpb rather than a direct store at offset 152, while jbk, jbl
    /// and jbm read offset 152 directly.
    /// </summary>
    internal static void jbj(CHyperlinkHelper* helper, 
                            CTextStyle* pStyle, 
                            CTextStyleChange* pStyleChange)
    {
        jpb(pStyle, pStyleChange->lNewValue);
    }

    /// <summary>
    /// Reads the int at offset 152 of each style into the change record without conversion.
    /// </summary>
    internal static void jbk(CHyperlinkHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 152);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 152);
    }

    internal static int jbl(CHyperlinkHelper* helper, 
                            CTextStyle* pStyle1, 
                            CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 152) == *(int*)((byte*)pStyle2 + 152) ? 1 : 0);
    }

    /// <summary>
    /// Reports the field as unset when offset 152 holds -1, the value jbn passes to jpb.
    /// </summary>
    internal static int jbm(  CHyperlinkHelper* helper, 
                             CTextStyle* pStyle)
    {
        return ((*(int*)((byte*)pStyle + 152) == -1) ? 0 : 1);
    }

    /// <summary>
    /// Clears the field by passing -1 to jpb; the int argument is ignored.
    /// </summary>
    internal static void jbn(CHyperlinkHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        jpb(pStyle, -1);
    }

    /// <summary>
    /// Passes lChangeValue to jpb at full int width.
    /// </summary>
    internal static void jbo(CHyperlinkHelper* helper, 
                            CTextStyle* pStyle, 
                            STYLE_CHANGE* pStyleChange)
    {
        jpb(pStyle, pStyleChange->lChangeValue);
    }

    /// <summary>
    /// Narrows lNewValue to the signed byte at offset 98; values outside -128..127 keep only their
    /// low 8 bits.
    /// </summary>
    internal static void jbp(CStyleCapsHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(sbyte*)((byte*)pStyle + 98) = (sbyte) (pStyleChange->lNewValue);
    }

    /// <summary>
    /// Sign-extends the offset-98 byte, so the special values that jbt writes come back as -1
    /// through -4.
    /// </summary>
    internal static void jbq(CStyleCapsHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(sbyte*)((byte*)pNewStyle + 98));
        pStyleChange->lOldValue = (int) (*(sbyte*)((byte*)pOldStyle + 98));
    }

    /// <summary>
    /// Compares as unsigned bytes; for equality this matches a comparison of the signed values.
    /// </summary>
    internal static int jbr(CStyleCapsHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(byte*)((byte*)pStyle1 + 98) == *(byte*)((byte*)pStyle2 + 98) ? 1 : 0);
    }

    /// <summary>
    /// Treats four values as unset: -1, and also -2, -3 and -4, which jbt can write. Every other
    /// value, 0 included, returns 1.
    /// </summary>
    internal static int jbs(CStyleCapsHelper* helper, CTextStyle* pStyle)
    {
        sbyte caps;
        return (
            ((caps = *(sbyte*)((byte*)pStyle + 98)) != -1 &&  caps != -3 &&  caps != -2 && caps != -4) ? 1 : 0);
    }

    /// <summary>
    /// Unlike the other reset methods, this one reads its int argument and, for 0, 1 or 3, derives
    /// the new byte from the current one; any other lChangeValue writes -1.
    /// </summary>
    internal static void jbt(CStyleCapsHelper* helper, 
                             CTextStyle* pStyle, 
                             int lChangeValue)
    {
        sbyte caps;
        byte capsByte;

        // The sbyte-to-byte casts below reinterpret negative values (-4 as 252, -3 as 253, -2 as
        // 254); unchecked keeps them from throwing even if the build enables overflow checking.
        unchecked
        {
            // For lChangeValue 1, a current value of 0, 1, -4 or -3 yields -3 and anything else
            // yields -1; for example a current 0 gives -3 and a current 3 gives -1.
            if (lChangeValue == 1)
            {
                caps = *(sbyte*)((byte*)pStyle + 98);
                capsByte = (byte) (caps);
                if (caps == 0
                    || capsByte == 252  ||  capsByte == 253  ||  caps == 1)
                {
                    *(sbyte*)((byte*)pStyle + 98) = -3;
                }
                else
                {
                    *(sbyte*)((byte*)pStyle + 98) = -1;
                }
            }
            else if (lChangeValue == 3)
            {
                // For lChangeValue 3, a current value of 0, 3, -4 or -2 yields -2 and anything
                // else yields -1; for example a current 1 gives -1.
                caps = *(sbyte*)((byte*)pStyle + 98);
                capsByte = (byte) caps;
                if (caps == 0
                    || capsByte == 252 || capsByte == 254 || caps == 3)
                {
                    *(sbyte*)((byte*)pStyle + 98) = -2;
                }
                else
                {
                    *(sbyte*)((byte*)pStyle + 98) = -1;
                }
            }
            else if (lChangeValue == 0)
            {
                // For lChangeValue 0, the current value picks the result: 3 or -2 gives -2, 1 or
                // -3 gives -3, 0 or -4 gives -4, and anything else, -1 included, gives -1.
                caps = *(sbyte*)((byte*)pStyle + 98);
                capsByte = (byte) caps;
                if (caps == 3
                    || capsByte == 254)
                {
                    *(sbyte*)((byte*)pStyle + 98) = -2;
                }
                else if (caps == 1
                         || capsByte == 253)
                {
                    *(sbyte*)((byte*)pStyle + 98) = -3;
                }
                else if (capsByte == 252
                         || caps == 0)
                {
                    *(sbyte*)((byte*)pStyle + 98) = -4;
                }
                else
                {
                    *(sbyte*)((byte*)pStyle + 98) = -1;
                }
            }
            else
            {
                *(sbyte*)((byte*)pStyle + 98) = -1;
            }
        }

    }

    /// <summary>
    /// Stores lChangeValue narrowed to a signed byte without the mapping jbt applies, so a caller
    /// can write -2, -3 or -4 directly.
    /// </summary>
    internal static void jbu(CStyleCapsHelper* helper, 
                            CTextStyle* pStyle, 
                            STYLE_CHANGE* pStyleChange)
    {
        *(sbyte*)((byte*)pStyle + 98) = (sbyte) (pStyleChange->lChangeValue);
    }

    /// <summary>
    /// Applying a STYLE_CHANGE through this helper type does nothing to the style.
    /// </summary>
    internal static void jbv(CParagraphStyleHelper* helper, 
                            CTextStyle* style, 
                            STYLE_CHANGE* styleChange)
    {
    }

    /// <summary>
    /// The short at offset 8 receives lNewValue narrowed to 16 bits.
    /// </summary>
    internal static void jbw(CStyleAlignmentHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 8) = (short) (pStyleChange->lNewValue);
    }

    /// <summary>
    /// Sign-extends both shorts, so an unset field reads as -1.
    /// </summary>
    internal static void jbx(CStyleAlignmentHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 8));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 8));
    }

    internal static int jby(CStyleAlignmentHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(short*)((byte*)pStyle1 + 8) == *(short*)((byte*)pStyle2 + 8) ? 1 : 0);
    }

    /// <summary>
    /// Returns 0 for the -1 sentinel that jca writes. No method here applies a STYLE_CHANGE to this
    /// field or to the fields handled below it.
    /// </summary>
    internal static int jbz(CStyleAlignmentHelper* helper, 
                             CTextStyle* pStyle)
    {
        return ( (*(short*)((byte*)pStyle + 8) == -1) ? 0 : 1);
    }

    internal static void jca(CStyleAlignmentHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 8) = -1;
    }

    /// <summary>
    /// The short at offset 10 sits right after the offset-8 short; each group reads and writes only
    /// its own two bytes.
    /// </summary>
    internal static void jcb(CStyleLeadingTypeHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 10) = (short) (pStyleChange->lNewValue);
    }

    internal static void jcc(CStyleLeadingTypeHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 10));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 10));
    }

    internal static int jcd(CStyleLeadingTypeHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        // Compares only the two bytes at offset 10 of each style.
        return (*(short*)((byte*)pStyle1 + 10) == *(short*)((byte*)pStyle2 + 10) ? 1 : 0);
    }

    internal static int jce(CStyleLeadingTypeHelper* helper, 
                             CTextStyle* pStyle)
    {
        // Unset means -1, as written by jcf.
        return ( (*(short*)((byte*)pStyle + 10) == -1) ? 0 : 1);
    }

    internal static void jcf(CStyleLeadingTypeHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 10) = -1;
    }

    /// <summary>
    /// The int at offset 12 uses int.MinValue as its unset sentinel, like the ints at 16 through 32
    /// and at 66 and 92.
    /// </summary>
    internal static void jcg(CStyleLeadingHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 12) = pStyleChange->lNewValue;
    }

    /// <summary>
    /// Copies both ints with no conversion, so an unset field arrives as int.MinValue.
    /// </summary>
    internal static void jch(CStyleLeadingHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 12);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 12);
    }

    internal static int jci(CStyleLeadingHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 12) == *(int*)((byte*)pStyle2 + 12) ? 1 : 0);
    }

    /// <summary>
    /// Returns 0 only for int.MinValue; zero is a real, set value here.
    /// </summary>
    internal static int jcj(CStyleLeadingHelper* helper, 
                             CTextStyle* pStyle)
    {
        return ( (*(int*)((byte*)pStyle + 12) == -2147483648) ? 0 : 1);
    }

    internal static void jck(CStyleLeadingHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 12) = -2147483648;
    }

    /// <summary>
    /// Stores lNewValue as it is; negative values other than int.MinValue are kept and count as
    /// set.
    /// </summary>
    internal static void jcl(CStyleFirstLineIndentHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 16) = pStyleChange->lNewValue;
    }

    internal static void jcm(CStyleFirstLineIndentHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 16);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 16);
    }

    /// <summary>
    /// Two unset fields compare as equal, because both hold int.MinValue.
    /// </summary>
    internal static int jcn(CStyleFirstLineIndentHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 16) == *(int*)((byte*)pStyle2 + 16) ? 1 : 0);
    }

    internal static int jco(CStyleFirstLineIndentHelper* helper, 
                             CTextStyle* pStyle)
    {
        return ( (*(int*)((byte*)pStyle + 16) == -2147483648) ? 0 : 1);
    }

    /// <summary>
    /// Writes int.MinValue; the int argument is ignored, as in every reset method here except jbt.
    /// </summary>
    internal static void jcp(CStyleFirstLineIndentHelper* helper, 
                        CTextStyle* pStyle, 
                        int __unnamed001)
    {
        *(int*)((byte*)pStyle + 16) = -2147483648;
    }

    /// <summary>
    /// The int at offset 20 follows the same rules as the one at offset 16: full-width store and an
    /// int.MinValue sentinel.
    /// </summary>
    internal static void jcq(CStyleLeftMarginHelper* helper, 
                            CTextStyle* pStyle, 
                            CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 20) = pStyleChange->lNewValue;
    }

    internal static void jcr(CStyleLeftMarginHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 20);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 20);
    }

    internal static int jcs(CStyleLeftMarginHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 20) == *(int*)((byte*)pStyle2 + 20) ? 1 : 0);
    }

    internal static int jct(CStyleLeftMarginHelper* helper, 
                             CTextStyle* pStyle)
    {
        // A stored -1 counts as set here, since only int.MinValue marks this field unset.
        return ( (*(int*)((byte*)pStyle + 20) == -2147483648) ? 0 : 1);
    }

    internal static void jcu(CStyleLeftMarginHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 20) = -2147483648;
    }

    /// <summary>
    /// Full-width store into the int at offset 24, with no narrowing.
    /// </summary>
    internal static void jcv(CStyleRightMarginHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 24) = pStyleChange->lNewValue;
    }

    internal static void jcw(CStyleRightMarginHelper* helper, 
                             CTextStyleChange* pStyleChange, 
                             CTextStyle* pNewStyle, 
                             CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 24);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 24);
    }

    internal static int jcx(CStyleRightMarginHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 24) == *(int*)((byte*)pStyle2 + 24) ? 1 : 0);
    }

    internal static int jcy(CStyleRightMarginHelper* helper, 
                            CTextStyle* pStyle)
    {
        // Returns 0 only when offset 24 holds int.MinValue, the value jcz writes.
        return ( (*(int*)((byte*)pStyle + 24) == -2147483648) ? 0 : 1);
    }

    internal static void jcz(CStyleRightMarginHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 24) = -2147483648;
    }

    /// <summary>
    /// Full-width store into the int at offset 28.
    /// </summary>
    internal static void jda(CStyleSpaceBeforeHelper* helper, 
                            CTextStyle* pStyle, 
                            CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 28) = pStyleChange->lNewValue;
    }

    internal static void jdb(CStyleSpaceBeforeHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 28);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 28);
    }

    internal static int jdc(CStyleSpaceBeforeHelper* helper,  
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 28) == *(int*)((byte*)pStyle2 + 28) ? 1 : 0);
    }

    internal static int jdd(CStyleSpaceBeforeHelper* helper,  CTextStyle* pStyle)
    {
        // Returns 0 only when offset 28 holds the int.MinValue written by jde.
        return ( (*(int*)((byte*)pStyle + 28) == -2147483648) ? 0 : 1);
    }

    internal static void jde(CStyleSpaceBeforeHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 28) = -2147483648;
    }

    /// <summary>
    /// Full-width store into the int at offset 32, the last of the consecutive
    /// int.MinValue-sentinel ints that start at 12.
    /// </summary>
    internal static void jdf(CStyleSpaceAfterHelper* helper, 
                            CTextStyle* pStyle, 
                            CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 32) = pStyleChange->lNewValue;
    }

    internal static void jdg(CStyleSpaceAfterHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 32);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 32);
    }

    internal static int jdh(CStyleSpaceAfterHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 32) == *(int*)((byte*)pStyle2 + 32) ? 1 : 0);
    }

    internal static int jdi(CStyleSpaceAfterHelper* helper, 
                             CTextStyle* pStyle)
    {
        // Returns 0 only when offset 32 holds the int.MinValue written by jdj.
        return ( (*(int*)((byte*)pStyle + 32) == -2147483648) ? 0 : 1);
    }

    internal static void jdj(CStyleSpaceAfterHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 32) = -2147483648;
    }

    /// <summary>
    /// The shorts at 36 and 38 are adjacent two-byte fields; lNewValue is narrowed to 16 bits, so
    /// 65535 is stored as -1 and reads as unset.
    /// </summary>
    internal static void jdk(CStyleBulletTypeHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 36) = (short) (pStyleChange->lNewValue);
    }

    internal static void jdl(CStyleBulletTypeHelper* helper, 
                             CTextStyleChange* pStyleChange, 
                             CTextStyle* pNewStyle, 
                             CTextStyle* pOldStyle)
    {
        // Sign-extends both shorts, so an unset field reports -1.
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 36));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 36));
    }

    internal static int jdm(CStyleBulletTypeHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(short*)((byte*)pStyle1 + 36) == *(short*)((byte*)pStyle2 + 36) ? 1 : 0);
    }

    internal static int jdn(CStyleBulletTypeHelper* helper, 
                            CTextStyle* pStyle)
    {
        // Returns 0 only for the -1 sentinel written by jdo.
        return ( (*(short*)((byte*)pStyle + 36) == -1) ? 0 : 1);
    }

    internal static void jdo(CStyleBulletTypeHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 36) = -1;
    }

    /// <summary>
    /// Narrows lNewValue into the short at offset 38 without touching the short at 36.
    /// </summary>
    internal static void jdp(CStyleBulletStyleHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 38) = (short) (pStyleChange->lNewValue);
    }

    internal static void jdq(CStyleBulletStyleHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 38));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 38));
    }

    internal static int jdr(CStyleBulletStyleHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(short*)((byte*)pStyle1 + 38) == *(short*)((byte*)pStyle2 + 38) ? 1 : 0);
    }

    internal static int jds(CStyleBulletStyleHelper* helper, 
                             CTextStyle* pStyle)
    {
        // Returns 0 only for the -1 sentinel written by jdt.
        return ( (*(short*)((byte*)pStyle + 38) == -1) ? 0 : 1);
    }

    internal static void jdt(CStyleBulletStyleHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 38) = -1;
    }

    /// <summary>
    /// Narrows lNewValue to the signed byte at offset 50, so 255 and -1 both store 0xFF, the unset
    /// value.
    /// </summary>
    internal static void jdu(CStyleBulletLevelHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(sbyte*)((byte*)pStyle + 50) = (sbyte) (pStyleChange->lNewValue);
    }

    /// <summary>
    /// Reads the byte as unsigned, so values come back as 0..255 and an unset field reports 255,
    /// not -1 as in the other byte groups.
    /// </summary>
    internal static void jdv(CStyleBulletLevelHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(byte*)((byte*)pNewStyle + 50));
        pStyleChange->lOldValue = (int) (*(byte*)((byte*)pOldStyle + 50));
    }

    internal static int jdw(CStyleBulletLevelHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        // Compares the offset-50 bytes as unsigned values.
        return (*(byte*)((byte*)pStyle1 + 50) == *(byte*)((byte*)pStyle2 + 50) ? 1 : 0);
    }

    internal static int jdx(CStyleBulletLevelHelper* helper, 
                            CTextStyle* pStyle)
    {
        // Tests for 255, which is the same bit pattern as the -1 that jdy writes.
        return ( (*(byte*)((byte*)pStyle + 50) == 255) ? 0 : 1);
    }

    internal static void jdy(CStyleBulletLevelHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(sbyte*)((byte*)pStyle + 50) = -1;
    }

    /// <summary>
    /// The int at offset 40 uses -1, not int.MinValue, as its unset sentinel, so int.MinValue
    /// counts as set here.
    /// </summary>
    internal static void jdz(CStyleBulletFontHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 40) = pStyleChange->lNewValue;
    }

    internal static void jea(CStyleBulletFontHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 40);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 40);
    }

    internal static int jeb(CStyleBulletFontHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 40) == *(int*)((byte*)pStyle2 + 40) ? 1 : 0);
    }

    internal static int jec(CStyleBulletFontHelper* helper,  
                            CTextStyle* pStyle)
    {
        // Returns 0 only when offset 40 holds -1, as written by jed.
        return ( (*(int*)((byte*)pStyle + 40) == -1) ? 0 : 1);
    }

    internal static void jed(CStyleBulletFontHelper* helper, 
                            CTextStyle* pStyle, 
                            int __unnamed001)
    {
        *(int*)((byte*)pStyle + 40) = -1;
    }

    /// <summary>
    /// The int at offset 44 also uses -1 as its unset sentinel, so storing -1 through this method
    /// has the same effect as jei.
    /// </summary>
    internal static void jee(CStyleBulletColorHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 44) = pStyleChange->lNewValue;
    }

    internal static void jef(CStyleBulletColorHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 44);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 44);
    }

    internal static int jeg(CStyleBulletColorHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(int*)((byte*)pStyle1 + 44) == *(int*)((byte*)pStyle2 + 44) ? 1 : 0);
    }

    internal static int jeh(CStyleBulletColorHelper* helper,  
                             CTextStyle* pStyle)
    {
        // Returns 0 only when offset 44 holds -1.
        return ( (*(int*)((byte*)pStyle + 44) == -1) ? 0 : 1);
    }

    internal static void jei(CStyleBulletColorHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 44) = -1;
    }

    /// <summary>
    /// Narrows lNewValue into the short at offset 48, keeping the low 16 bits.
    /// </summary>
    internal static void jej(CStyleDropLinesHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(short*)((byte*)pStyle + 48) = (short) (pStyleChange->lNewValue);
    }

    internal static void jek(CStyleDropLinesHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = (int) (*(short*)((byte*)pNewStyle + 48));
        pStyleChange->lOldValue = (int) (*(short*)((byte*)pOldStyle + 48));
    }

    internal static int jel(CStyleDropLinesHelper* helper, 
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        return (*(short*)((byte*)pStyle1 + 48) == *(short*)((byte*)pStyle2 + 48) ? 1 : 0);
    }

    internal static int jem(CStyleDropLinesHelper* helper, 
                            CTextStyle* pStyle)
    {
        // Returns 0 only for the -1 sentinel written by jen.
        return ( (*(short*)((byte*)pStyle + 48) == -1) ? 0 : 1);
    }

    internal static void jen(CStyleDropLinesHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(short*)((byte*)pStyle + 48) = -1;
    }

    /// <summary>
    /// Leaves the change record untouched, like jar.
    /// </summary>
    internal static void jeo(CStyleTabStopHelper* helper, 
                            CTextStyleChange* styleChange, 
                            CTextStyle* newStyle, 
                            CTextStyle* oldStyle)
    {
    }

    /// <summary>
    /// Reports any two styles as equal without reading them.
    /// </summary>
    internal static int jep(CStyleTabStopHelper* helper, 
                             CTextStyle* style1, 
                             CTextStyle* style2)
    {
        return 1;
    }

    /// <summary>
    /// Always reports the field as unset.
    /// </summary>
    internal static int jeq(CStyleTabStopHelper* helper, CTextStyle* style)
    {
        return 0;
    }

    /// <summary>
    /// Does nothing; neither the style nor changeValue is used.
    /// </summary>
    internal static void jer(CStyleTabStopHelper* helper, 
                             CTextStyle* style, 
                             int changeValue)
    {
    }

    /// <summary>
    /// The int at offset 66 lies between the byte at 50 and the int at 92, and uses int.MinValue as
    /// its unset sentinel.
    /// </summary>
    internal static void jet(CStyleDefaultTabSizeHelper* helper, 
                             CTextStyle* pStyle, 
                             CTextStyleChange* pStyleChange)
    {
        *(int*)((byte*)pStyle + 66) = pStyleChange->lNewValue;
    }

    internal static void jeu(CStyleDefaultTabSizeHelper* helper, 
                            CTextStyleChange* pStyleChange, 
                            CTextStyle* pNewStyle, 
                            CTextStyle* pOldStyle)
    {
        pStyleChange->lNewValue = *(int*)((byte*)pNewStyle + 66);
        pStyleChange->lOldValue = *(int*)((byte*)pOldStyle + 66);
    }

    internal static int jev(CStyleDefaultTabSizeHelper* helper,                                                                          
                             CTextStyle* pStyle1, 
                             CTextStyle* pStyle2)
    {
        // Two unset fields compare as equal, because both hold int.MinValue.
        return (*(int*)((byte*)pStyle1 + 66) == *(int*)((byte*)pStyle2 + 66) ? 1 : 0);
    }

    internal static int jew(CStyleDefaultTabSizeHelper* helper, 
                            CTextStyle* pStyle)
    {
        // Returns 0 only when offset 66 holds the int.MinValue written by jex.
        return ( (*(int*)((byte*)pStyle + 66) == -2147483648) ? 0 : 1);
    }

    internal static void jex(CStyleDefaultTabSizeHelper* helper, 
                             CTextStyle* pStyle, 
                             int __unnamed001)
    {
        *(int*)((byte*)pStyle + 66) = -2147483648;
    }

    /// <summary>
    /// Calls ijl on the record first, then adds 1 to the int at offset 58, stores it back and
    /// returns the new value as a uint; for example, a stored 4 becomes 5 and 5 is returned.
    /// </summary>
    internal static uint jfc(CTextStyleRecord* record)
    {
        ijl((DatabaseRecord*)record);
        // Without overflow checking, int.MaxValue + 1 wraps to int.MinValue, which is stored as
        // such and returned as 2147483648 through the uint cast.
        uint newCount = (uint)(*(int*)((byte*)record + 58) + 1);
        *(int*)((byte*)record + 58) = (int)newCount;
        return newCount;
    }
}
