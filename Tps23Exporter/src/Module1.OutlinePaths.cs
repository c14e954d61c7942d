/*
 * Wraps string, character and iterator operations on raw structs, and manages GDI brushes and pens
 * for drawing outlines. It also handles fixed-point path matrices, walks path command and operator
 * streams, and remaps macro codes in paragraphs. Most methods read or write fields at fixed byte
 * offsets and forward to helpers such as jxt, jye, hnr or hsh. Objects made by hno must be
 * released with hnp, which deletes only what hno created. Matrix, bounding-box and segment code
 * all read the same stream layout: an int command followed by its point operands.
 */
using System;

internal unsafe partial class Module1
{
    /// <summary>
    /// Assigns through jxt, then returns str itself so calls can be chained.
    /// </summary>
    internal static RMBCString* hlw(RMBCString* str, sbyte* lpcsz, int nLength)
    {
        jxt((ATL.bq*)str, lpcsz, nLength);
        return str;
    }

    internal static RMBCString* hlw(RMBCString* str, ATL.bq* cstr)
    {
        jxt((ATL.bq*)str, cstr);
        return str;
    }

    internal static void hlx(RMBCString* str)
    {
        jxu((ATL.bq*)str);
    }

    /// <summary>
    /// Counts bytes up to the first zero in jxk's buffer, so "abc" gives 3 and an empty buffer
    /// gives 0. The count is in bytes, not multibyte characters.
    /// </summary>
    internal static int hly(RMBCString* str)
    {
        sbyte* end;
        sbyte* start = jxk((ATL.bt*)str);
        end = start;
        // Checks the first byte before the loop, so an empty string never advances end and the
        // result stays 0.
        if (*start != 0)
        {
            do
            {
                end += 1;
            }
            while (*end != 0);
        }
        return (int)((nint)end - (nint)start);
    }

    internal static int hlz(RMBCString* str)
    {
        return jyh((ATL.bt*)str);
    }

    internal static byte hma(RMBCString* str)
    {
        // Turns jxx's bool into 1 or 0.
        return (byte)(jxx((ATL.bt*)str) ? 1 : 0);
    }

    internal static void hmb(RMBCString* str)
    {
        jyb((ATL.bt*)str);
    }

    /// <summary>
    /// Stores jyn's result truncated to 16 bits, then returns character for chaining.
    /// </summary>
    internal static RCharacter* hmc(RMBCString* str, RCharacter* character, int nIndex)
    {
        *(ushort*)character = (ushort)jyn((ATL.bt*)str, nIndex);
        return character;
    }

    internal static RMBCString* hmd(RMBCString* str, RMBCString* rhs)
    {
        jxw((ATL.bq*)str, (ATL.bq*)rhs);
        return str;
    }

    internal static RMBCString* hmd(RMBCString* str, sbyte* lpsz)
    {
        jxw((ATL.bq*)str, lpsz);
        return str;
    }

    internal static RMBCString* hmd(RMBCString* str, ATL.bq* cString)
    {
        jxw((ATL.bq*)str, cString);
        return str;
    }

    internal static sbyte* hmf(RMBCString* str)
    {
        return jxk((ATL.bt*)str);
    }

    internal static byte* hmg(RMBCString* str)
    {
        return (byte*)jxk((ATL.bt*)str);
    }

    internal static RMBCString* hmh(RMBCString* str, RMBCString* rhs)
    {
        jyc((ATL.bq*)str, (ATL.bt*)rhs);
        return str;
    }

    /// <summary>
    /// Passes only the low 8 bits of the stored 16-bit value to jyc.
    /// </summary>
    internal static RMBCString* hmh(RMBCString* str, RCharacter* rhs)
    {
        jyc((ATL.bq*)str, (sbyte)(*(ushort*)rhs));
        return str;
    }

    internal static RMBCString* hmh(RMBCString* str, sbyte* lpsz)
    {
        jyc((ATL.bq*)str, lpsz);
        return str;
    }

    /// <summary>
    /// This and the next five methods map the sign of jye on rhs's buffer to 1 or 0: equal, not
    /// equal, less, not greater, greater and not less.
    /// </summary>
    internal static byte hmi(RMBCString* str, RMBCString* rhs)
    {
        byte result = (byte)((jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) == 0) ? 1 : 0);
        return result;
    }

    internal static byte hmj(RMBCString* str, RMBCString* rhs)
    {
        byte differs;
        if (jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) == 0)
        {
            differs = 0;
        }
        else
        {
            differs = 1;
        }
        byte result = differs;
        return result;
    }

    internal static byte hmk(RMBCString* str, RMBCString* rhs)
    {
        byte result = (byte)((jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) < 0) ? 1 : 0);
        return result;
    }

    internal static byte hml(RMBCString* str, RMBCString* rhs)
    {
        byte notGreater;
        if (jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) > 0)
        {
            notGreater = 0;
        }
        else
        {
            notGreater = 1;
        }
        byte result = notGreater;
        return result;
    }

    internal static byte hmm(RMBCString* str, RMBCString* rhs)
    {
        byte result = (byte)((jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) > 0) ? 1 : 0);
        return result;
    }

    internal static byte hmn(RMBCString* str, RMBCString* rhs)
    {
        byte notLess;
        if (jye((ATL.bq*)str, jxk((ATL.bt*)rhs)) < 0)
        {
            notLess = 0;
        }
        else
        {
            notLess = 1;
        }
        byte result = notLess;
        return result;
    }

    internal static int hmo(RMBCString* str, RMBCString* compString)
    {
        return jye((ATL.bq*)str, jxk((ATL.bt*)compString));
    }

    /// <summary>
    /// Same shape as hmo but compares through jze instead of jye.
    /// </summary>
    internal static int hmp(RMBCString* str, RMBCString* compString)
    {
        return jze((ATL.bq*)str, jxk((ATL.bt*)compString));
    }

    internal static void hmq(RMBCString* str)
    {
        kaa((ATL.bq*)str);
    }

    internal static void hmr(RMBCString* str)
    {
        kab((ATL.bq*)str);
    }

    internal static void hmu(RMBCString* str)
    {
    }

    /// <summary>
    /// Two iterators are equal when the ints at offset 4 match; the int at offset 0 is not
    /// compared.
    /// </summary>
    internal static byte hmv(RMBCStringIterator* iterator, RMBCStringIterator* rhs)
    {
        byte result = (byte)((*(int*)((nint)iterator + 4) == *(int*)((nint)rhs + 4)) ? 1 : 0);
        return result;
    }

    internal static byte hmw(RMBCStringIterator* iterator, RMBCStringIterator* rhs)
    {
        byte differs;
        if (*(int*)((nint)iterator + 4) == *(int*)((nint)rhs + 4))
        {
            differs = 0;
        }
        else
        {
            differs = 1;
        }
        byte result = differs;
        return result;
    }

    /// <summary>
    /// Advances the int at offset 4 by exactly one byte.
    /// </summary>
    internal static RMBCStringIterator* hmx(RMBCStringIterator* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)iterator + 4) + 1;
        return iterator;
    }

    /// <summary>
    /// Steps the position at offset 4 back one byte only while it lies above the start stored at
    /// offset 0. With start 100 and current 101, the result is 100. With current 100, it becomes 0
    /// (null).
    /// </summary>
    internal static RMBCStringIterator* hmy(RMBCStringIterator* iterator)
    {
        sbyte* previous;
        sbyte* current = (sbyte*)*(int*)((nint)iterator + 4);
        if (!((uint)(*(int*)iterator) < (nuint)current))
        {
            previous = null;
        }
        else
        {
            previous = current - 1;
        }
        *(int*)((nint)iterator + 4) = (int)previous;
        return iterator;
    }

    /// <summary>
    /// Writes ubLead widened to 16 bits, so the stored high byte is zero.
    /// </summary>
    internal static RCharacter* har(RCharacter* character, byte ubLead, byte ubTrail)
    {
        *(short*)character = ubLead;
        return character;
    }

    /// <summary>
    /// Returns the low byte only when the high byte is nonzero. A high byte of 130 with a low byte
    /// of 65 gives 65; a high byte of 0 gives 0.
    /// </summary>
    internal static int hnc(RCharacter* character)
    {
        ushort value = *(ushort*)character;
        if ((byte)(value >> 8) != 0)
        {
            return (byte)value;
        }
        return 0;
    }

    /// <summary>
    /// The counterpart to hnc: returns the high byte when it is set, else the low byte. For 130/65
    /// it gives 130, and for 0/65 it gives 65.
    /// </summary>
    internal static int hnd(RCharacter* character)
    {
        byte leadByte;
        ushort value = *(ushort*)character;
        leadByte = (byte)((uint)value >> 8);
        if (leadByte != 0)
        {
            return leadByte;
        }
        return (byte)value;
    }

    /// <summary>
    /// The view at offset 4 is flushed and unmapped before the mapping handle at 16 is closed.
    /// Offsets 4, 16 and 8 are then zeroed, so a second call finds zero handles and skips both
    /// releases.
    /// </summary>
    internal static void hng(RMemoryMappedBuffer* buffer)
    {
        uint mapping;
        uint view = (uint)(*(int*)((nint)buffer + 4));
        if (view != 0u)
        {
            FlushViewOfFile(view, 0u);
            UnmapViewOfFile(*(int*)((nint)buffer + 4));
        }
        mapping = (uint)(*(int*)((nint)buffer + 16));
        if (mapping != 0u)
        {
            CloseHandle(mapping);
        }
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 16) = 0;
        *(int*)((nint)buffer + 8) = 0;
    }

    /// <summary>
    /// Forwards to the ANSI GetTempFileNameA with the same arguments.
    /// </summary>
    internal static uint GetTempFileName(sbyte* lpPathName, sbyte* lpPrefixString, uint uUnique, sbyte* lpTempFileName)
    {
        return GetTempFileNameA(lpPathName, lpPrefixString, uUnique, lpTempFileName);
    }

    internal static int hnk(OutlineUpdateState* ous, OUTLINE_POINT* point)
    {
        return 0;
    }

    /// <summary>
    /// Returns 1 only when both the brush at offset 0 and the pen at offset 4 are nonzero.
    /// </summary>
    internal static int hnl(GDIDrawingSet* gds)
    {
        int valid;
        if (*(int*)gds != 0 && *(int*)((nint)gds + 4) != 0)
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid;
    }

    /// <summary>
    /// Registers hnn to run at exit through _atexit_m.
    /// </summary>
    internal static void hnm()
    {
        _atexit_m((delegate*<void>)&hnn);
    }

    /// <summary>
    /// Fills the drawing set. Offset 0 holds the brush and 4 the pen. Offsets 8 and 12 mark the
    /// brush and pen as stock objects, so hnp does not delete them. Offsets 16 and 20 make hol skip
    /// the fill and outline passes, and 24 holds the pen width.
    /// </summary>
    internal static GDIDrawingSet* hno(GDIDrawingSet* gds, OutlineUpdateState* ous)
    {
        // The unsigned subtract accepts only the short values 1, 2 and 3. Zero wraps to a large
        // value, so it takes the else branch with a stock brush and no fill.
        if ((uint)(*(short*)((nint)ous + 210) - 1) <= 2u)
        {
            if (*(int*)((nint)ous + 30) != 0)
            {
                *(int*)gds = (int)GetStockObject(0);
                *(int*)((nint)gds + 8) = 1;
            }
            else
            {
                *(int*)gds = (int)hoa(ous, *(byte*)((nint)ous + 221), *(byte*)((nint)ous + 222), *(byte*)((nint)ous + 223));
                *(int*)((nint)gds + 8) = 0;
            }
            *(int*)((nint)gds + 16) = 0;
        }
        else
        {
            *(int*)gds = (int)GetStockObject(5);
            *(int*)((nint)gds + 8) = 1;
            *(int*)((nint)gds + 16) = 1;
        }
        // When both ous+246 and ous+30 are zero, the outline uses a stock pen and is skipped in
        // drawing, with width 0.
        if (*(int*)((nint)ous + 246) == 0 && *(int*)((nint)ous + 30) == 0)
        {
            *(int*)((nint)gds + 4) = (int)GetStockObject(8);
            *(int*)((nint)gds + 12) = 1;
            *(int*)((nint)gds + 20) = 1;
            *(int*)((nint)gds + 24) = 0;
        }
        else
        {
            *(int*)((nint)gds + 24) = hnq(ous, *(short*)((nint)ous + 252));
            // When only ous+30 is set, the width from hnq is replaced by 1.
            if (*(int*)((nint)ous + 246) == 0)
            {
                *(int*)((nint)gds + 24) = 1;
            }
            // A nonzero ous+30 draws the pen in colour 0. Otherwise bytes 261, 262 and 263 form
            // the colour low to high, in the same order hoa uses. For example, 10, 20 and 30 give
            // 1971210.
            if (*(int*)((nint)ous + 30) != 0)
            {
                *(int*)((nint)gds + 4) = (int)CreatePen(6, *(int*)((nint)gds + 24), 0u);
            }
            else
            {
                *(int*)((nint)gds + 4) = (int)CreatePen(6, *(int*)((nint)gds + 24), ((uint)(*(byte*)((nint)ous + 263)) << 8 | *(byte*)((nint)ous + 262)) << 8 | *(byte*)((nint)ous + 261));
            }
            *(int*)((nint)gds + 12) = 0;
            *(int*)((nint)gds + 20) = 0;
        }
        return gds;
    }

    /// <summary>
    /// Deletes only handles that hno created: it skips stock objects by their flags and skips zero
    /// handles.
    /// </summary>
    internal static void hnp(GDIDrawingSet* gds)
    {
        uint brush;
        if (*(int*)((nint)gds + 12) == 0)
        {
            uint pen = (uint)(*(int*)((nint)gds + 4));
            if (pen != 0u)
            {
                DeleteObject(pen);
            }
        }
        if (*(int*)((nint)gds + 8) == 0)
        {
            brush = (uint)(*(int*)gds);
            if (brush != 0u)
            {
                DeleteObject(brush);
            }
        }
    }

    /// <summary>
    /// Scales in_width by both axis ratios and keeps the smaller. If neither divisor is set, 32767
    /// is kept. For in_width 10 with +502=3 and +166=2, width is 15; with +498=1 and +162=1, the
    /// horizontal value 10 replaces it.
    /// </summary>
    internal static int hnq(OutlineUpdateState* ous, int in_width)
    {
        int width = 32767;
        int horizontalWidth, horizontalDivisor;
        int verticalDivisor = *(int*)((nint)ous + 166);
        if (verticalDivisor != 0)
        {
            width = MulDiv(in_width, *(int*)((nint)ous + 502), verticalDivisor);
        }
        horizontalDivisor = *(int*)((nint)ous + 162);
        if (horizontalDivisor != 0)
        {
            horizontalWidth = MulDiv(in_width, *(int*)((nint)ous + 498), horizontalDivisor);
            if (horizontalWidth < width)
            {
                width = horizontalWidth;
            }
        }
        // Forces a minimum of 1, so a nonzero scale never yields a zero-width pen.
        if (width == 0)
        {
            width = 1;
        }
        return width;
    }

    /// <summary>
    /// This and the next four methods pass hnr a different colour slot plus the byte pointer six
    /// bytes after it. hno and hoa then read bytes just past the 214 and 254 slots.
    /// </summary>
    internal static void hns(OutlineUpdateState* ous, OUTLINE_COLOR color)
    {
        hnr(ous, (OUTLINE_COLOR*)((nint)ous + 214), color, (byte*)((nint)ous + 220));
    }

    internal static void hnt(OutlineUpdateState* ous, OUTLINE_COLOR color)
    {
        hnr(ous, (OUTLINE_COLOR*)((nint)ous + 254), color, (byte*)((nint)ous + 260));
    }

    internal static void hnu(OutlineUpdateState* ous, OUTLINE_COLOR color)
    {
        hnr(ous, (OUTLINE_COLOR*)((nint)ous + 290), color, (byte*)((nint)ous + 296));
    }

    internal static void hnv(OutlineUpdateState* ous, OUTLINE_COLOR color)
    {
        hnr(ous, (OUTLINE_COLOR*)((nint)ous + 328), color, (byte*)((nint)ous + 334));
    }

    internal static void hnw(OutlineUpdateState* ous, OUTLINE_COLOR color)
    {
        hnr(ous, (OUTLINE_COLOR*)((nint)ous + 178), color, (byte*)((nint)ous + 184));
    }

    /// <summary>
    /// Computes the y coordinate of the centre of the circle through the three points. For (0,0),
    /// (2,0) and (0,2), the numerator is 8 and the divisor is 8, so yc is 1. Collinear points give
    /// a zero divisor, and the result is truncated toward zero.
    /// </summary>
    internal static void hnx(OutlineUpdateState* ous, short x0, short y0, short x1, short y1, short x2, short y2, short* yc)
    {
        double dx02, y1d, dx21, y0d, radius2, y2d, x1d, x0d;
        double x2d = x2;
        y2d = y2;
        radius2 = y2d * y2d + x2d * x2d;
        x0d = x0;
        y0d = y0;
        dx21 = x2 - x1;
        x1d = x1;
        y1d = y1;
        dx02 = x0 - x2;
        *yc = (short)(int)(((y0d * y0d + x0d * x0d - radius2) * dx21 + (y1d * y1d + x1d * x1d - radius2) * dx02) / ((dx02 * y1d + dx21 * y0d + (x1 - x0) * y2d) * 2d));
    }

    /// <summary>
    /// Returns the angle of the vector in radians, from Math.Atan2 with dy first.
    /// </summary>
    internal static double hnz(OutlineUpdateState* ous, short dx, short dy)
    {
        return Math.Atan2(dy, dx);
    }

    /// <summary>
    /// Packs red into the low byte and blue into the third byte. When ous+580 equals 2, it builds a
    /// dithered pattern brush from the buffers at ous+460 and ous+456 instead of a solid brush.
    /// </summary>
    internal static HBRUSH__* hoa(OutlineUpdateState* ous, byte red, byte green, byte blue)
    {
        uint color = ((uint)blue << 8 | green) << 8 | red;
        HBRUSH__* brush;
        if (*(int*)((nint)ous + 580) == 2)
        {
            Create8x8Dither(red, green, blue, *(int*)((nint)ous + 460) + 552);
            brush = CreateDIBPatternBrush(*(int*)((nint)ous + 456), 1u);
        }
        else
        {
            brush = CreateSolidBrush(color);
        }
        return brush;
    }

    /// <summary>
    /// Draws only if selecting the pen succeeded, then puts the previous pen back, leaving the DC
    /// as it was found.
    /// </summary>
    internal static void hoj(HDC__* hdc, tagPOINT* point_buffer, short number_of_points, HPEN__* hPen)
    {
        HPEN__* oldPen = (HPEN__*)SelectObject(hdc, (void*)hPen);
        if (oldPen != null)
        {
            Polyline(hdc, point_buffer, number_of_points);
            SelectObject(hdc, (void*)oldPen);
        }
    }

    /// <summary>
    /// Draws in two passes over the same points. The fill pass uses the set's brush with a stock
    /// pen, and the outline pass uses the set's pen with a stock brush. Each pass saves and
    /// restores the background and fill modes, and the flags hno set at offsets 16 and 20 skip
    /// either pass.
    /// </summary>
    internal static void hol(HDC__* hdc, tagPOINT* point_buffer, short number_of_points, GDIDrawingSet* gds, int nFillMode)
    {
        HBRUSH__* outlineOldBrush;
        HPEN__* outlineOldPen, fillOldPen;
        HBRUSH__* fillOldBrush;
        int outlineFillMode, outlineBkMode;
        if (*(int*)((nint)gds + 16) == 0)
        {
            fillOldBrush = (HBRUSH__*)SelectObject(hdc, *(int*)gds);
            if (fillOldBrush != null)
            {
                fillOldPen = (HPEN__*)SelectObject(hdc, GetStockObject(8));
                if (fillOldPen != null)
                {
                    int fillFillMode;
                    int fillBkMode = SetBkMode(hdc, 2);
                    fillFillMode = SetPolyFillMode(hdc, nFillMode);
                    Polygon(hdc, point_buffer, number_of_points);
                    SetPolyFillMode(hdc, fillFillMode);
                    SetBkMode(hdc, fillBkMode);
                    SelectObject(hdc, (void*)fillOldPen);
                }
            }
            SelectObject(hdc, (void*)fillOldBrush);
        }
        if (*(int*)((nint)gds + 20) == 0)
        {
            outlineOldPen = (HPEN__*)SelectObject(hdc, *(int*)((nint)gds + 4));
            if (outlineOldPen != null)
            {
                outlineOldBrush = (HBRUSH__*)SelectObject(hdc, GetStockObject(5));
                if (outlineOldBrush != null)
                {
                    outlineBkMode = SetBkMode(hdc, 2);
                    outlineFillMode = SetPolyFillMode(hdc, nFillMode);
                    Polygon(hdc, point_buffer, number_of_points);
                    SetPolyFillMode(hdc, outlineFillMode);
                    SetBkMode(hdc, outlineBkMode);
                    SelectObject(hdc, (void*)outlineOldBrush);
                }
            }
            SelectObject(hdc, (void*)outlineOldPen);
        }
    }

    internal static void hop(OutlineUpdateState* ous, OUTLINE_POINT ps, OUTLINE_POINT pi, OUTLINE_POINT pe, short closure)
    {
    }

    /// <summary>
    /// The inverse of hnq's scaling: w times ous+162 divided by ous+498, falling back to the
    /// vertical pair, else w unchanged. For w 10, +498=2 and +162=4, it returns 20.
    /// </summary>
    internal static int hoq(OutlineUpdateState* ous, int w)
    {
        int verticalScale;
        int horizontalScale = *(int*)((nint)ous + 498);
        if (horizontalScale != 0)
        {
            return MulDiv(w, *(int*)((nint)ous + 162), horizontalScale);
        }
        verticalScale = *(int*)((nint)ous + 502);
        if (verticalScale != 0)
        {
            return MulDiv(w, *(int*)((nint)ous + 166), verticalScale);
        }
        return w;
    }

    internal static void hou(OutlineUpdateState* ous)
    {
    }

    /// <summary>
    /// Clears the handle and counter fields and writes the default values the other update state
    /// code starts from.
    /// </summary>
    internal static void hox(OutlineUpdateState* ous)
    {
        *(int*)((nint)ous + 468) = 0;
        *(int*)((nint)ous + 464) = 0;
        *(int*)((nint)ous + 480) = 0;
        *(int*)((nint)ous + 476) = 0;
        *(int*)((nint)ous + 456) = 0;
        *(int*)((nint)ous + 62) = 0;
        *(int*)((nint)ous + 66) = 0;
        *(int*)((nint)ous + 2018) = 1;
        *(int*)((nint)ous + 372) = 0;
        *(int*)((nint)ous + 368) = 16777215;
        *(int*)((nint)ous + 376) = 0;
        *(int*)((nint)ous + 364) = 2;
        *(int*)((nint)ous + 360) = 3;
        *(int*)((nint)ous + 380) = 0;
    }

    /// <summary>
    /// Shifts the rectangle in place by x and y.
    /// </summary>
    internal static void hoz(CRect* rect, int x, int y)
    {
        OffsetRect((tagRECT*)rect, x, y);
    }

    /// <summary>
    /// Writes 65536 on the diagonal at offsets 0 and 12, and zero in the off-diagonal terms and the
    /// offsets at 16 and 20. hpc writes the same values; this one returns the pointer.
    /// </summary>
    internal static COutlinePathMatrix* hpa(COutlinePathMatrix* matrix)
    {
        *(int*)matrix = 65536;
        *(int*)((nint)matrix + 4) = 0;
        *(int*)((nint)matrix + 8) = 0;
        *(int*)((nint)matrix + 12) = 65536;
        *(int*)((nint)matrix + 16) = 0;
        *(int*)((nint)matrix + 20) = 0;
        return matrix;
    }

    internal static void hpb(COutlinePathMatrix* matrix)
    {
    }

    internal static void hpc(COutlinePathMatrix* matrix)
    {
        *(int*)matrix = 65536;
        *(int*)((nint)matrix + 4) = 0;
        *(int*)((nint)matrix + 8) = 0;
        *(int*)((nint)matrix + 12) = 65536;
        *(int*)((nint)matrix + 16) = 0;
        *(int*)((nint)matrix + 20) = 0;
    }

    /// <summary>
    /// Composes so that the result applies the old matrix first, then pMatrix. With hph's layout,
    /// newX = X*m0 + Y*m8 + m16, and the new m0 is m0*p0 + m4*p8. Every new term reads old values,
    /// so the other five are held in locals and stored only after offset 0 is written.
    /// </summary>
    internal static void hpg(COutlinePathMatrix* matrix, COutlinePathMatrix* pMatrix)
    {
        int newM12, newM21, newM22, newDx;
        int newDy = MulFixed(*(int*)((nint)matrix + 20), *(int*)((nint)pMatrix + 12)) + MulFixed(*(int*)((nint)matrix + 16), *(int*)((nint)pMatrix + 4)) + *(int*)((nint)pMatrix + 20);
        newDx = MulFixed(*(int*)((nint)matrix + 20), *(int*)((nint)pMatrix + 8)) + MulFixed(*(int*)((nint)matrix + 16), *(int*)pMatrix) + *(int*)((nint)pMatrix + 16);
        newM22 = MulFixed(*(int*)((nint)matrix + 12), *(int*)((nint)pMatrix + 12)) + MulFixed(*(int*)((nint)matrix + 8), *(int*)((nint)pMatrix + 4));
        newM21 = MulFixed(*(int*)((nint)matrix + 12), *(int*)((nint)pMatrix + 8)) + MulFixed(*(int*)((nint)matrix + 8), *(int*)pMatrix);
        newM12 = MulFixed(*(int*)((nint)matrix + 4), *(int*)((nint)pMatrix + 12)) + MulFixed(*(int*)matrix, *(int*)((nint)pMatrix + 4));
        *(int*)matrix = MulFixed(*(int*)((nint)matrix + 4), *(int*)((nint)pMatrix + 8)) + MulFixed(*(int*)matrix, *(int*)pMatrix);
        *(int*)((nint)matrix + 4) = newM12;
        *(int*)((nint)matrix + 8) = newM21;
        *(int*)((nint)matrix + 12) = newM22;
        *(int*)((nint)matrix + 16) = newDx;
        *(int*)((nint)matrix + 20) = newDy;
    }

    /// <summary>
    /// Both coordinates are computed before either is stored, because newY needs the original X.
    /// </summary>
    internal static void hph(COutlinePathMatrix* matrix, int* X, int* Y)
    {
        int newY;
        int newX = MulFixed(*Y, *(int*)((nint)matrix + 8)) + MulFixed(*X, *(int*)matrix) + *(int*)((nint)matrix + 16);
        newY = MulFixed(*X, *(int*)((nint)matrix + 4)) + MulFixed(*Y, *(int*)((nint)matrix + 12)) + *(int*)((nint)matrix + 20);
        *X = newX;
        *Y = newY;
    }

    /// <summary>
    /// Copies the array through ftp. On success it moves the fields at 36 and 40 and zeroes them in
    /// pPath, so only path keeps them.
    /// </summary>
    internal static int hps(COutlinePath* path, COutlinePath* pPath)
    {
        int copied = ftp((CDynamicArray*)path, (CDynamicArray*)pPath);
        if (copied != 0)
        {
            *(int*)((nint)path + 36) = *(int*)((nint)pPath + 36);
            *(int*)((nint)pPath + 36) = 0;
            *(int*)((nint)path + 40) = *(int*)((nint)pPath + 40);
            *(int*)((nint)pPath + 40) = 0;
        }
        return copied;
    }

    /// <summary>
    /// Like hps but through ftq, and pPath keeps its fields at 36 and 40, so both paths hold the
    /// same values.
    /// </summary>
    internal static int hpt(COutlinePath* path, COutlinePath* pPath)
    {
        int copied = ftq((CDynamicArray*)path, (CDynamicArray*)pPath);
        if (copied != 0)
        {
            *(int*)((nint)path + 36) = *(int*)((nint)pPath + 36);
            *(int*)((nint)path + 40) = *(int*)((nint)pPath + 40);
        }
        return copied;
    }

    /// <summary>
    /// Walks the command stream at path+8. Each int command is followed by operands: 8 bytes for
    /// commands 2 and 3, 16 for 4 and 24 for 5. It returns 1 only if command 1 appears before a 0
    /// or an unknown command. A null stream gives 0.
    /// </summary>
    internal static int hpw(COutlinePath* path)
    {
        int* cursor = (int*)*(int*)((nint)path + 8);
        while (cursor != null)
        {
            int command = *cursor;
            cursor = (int*)((nint)cursor + 4);
            switch (command)
            {
                case 0:
                    return 0;

                case 1:
                    return 1;

                case 2:
                    cursor = (int*)((nint)cursor + 8);
                    break;

                case 3:
                    cursor = (int*)((nint)cursor + 8);
                    break;

                case 4:
                    cursor = (int*)((nint)cursor + 16);
                    break;

                case 5:
                    cursor = (int*)((nint)cursor + 24);
                    break;

                default:
                    return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds the bounding box of every point operand. The rectangle holds min x at offset 0, min y
    /// at 4, max x at 8 and max y at 12. Points (5,2) and (1,7) give (1,2,5,7). A stream with no
    /// points leaves all four values at zero.
    /// </summary>
    internal static void hpy(COutlinePath* path, CFixedRect* pRect)
    {
        int* cursor;
        int y, x, pointsLeft;
        int first = 1;
        *(int*)pRect = 0;
        *(int*)((nint)pRect + 4) = 0;
        *(int*)((nint)pRect + 8) = 0;
        *(int*)((nint)pRect + 12) = 0;
        cursor = (int*)*(int*)((nint)path + 8);
        while (cursor != null)
        {
            int command = *cursor;
            cursor = (int*)((nint)cursor + 4);
            switch (command)
            {
                case 0:
                    return;

                case 1:
                    // Command 1 carries no operands, so the scan moves straight to the next
                    // command.
                    continue;

                case 2:
                case 3:
                    pointsLeft = 1;
                    break;

                case 4:
                    pointsLeft = 2;
                    break;

                case 5:
                    pointsLeft = 3;
                    break;

                default:
                    return;
            }
            do
            {
                pointsLeft = pointsLeft - 1;
                x = *cursor;
                cursor = (int*)((nint)cursor + 4);
                y = *cursor;
                cursor = (int*)((nint)cursor + 4);
                // The first point seeds all four edges, so the box never includes the zero start
                // unless a point lies there.
                if (first != 0)
                {
                    *(int*)((nint)pRect + 8) = x;
                    *(int*)pRect = x;
                    *(int*)((nint)pRect + 12) = y;
                    *(int*)((nint)pRect + 4) = y;
                    first = 0;
                }
                else
                {
                    if (x < *(int*)pRect)
                    {
                        *(int*)pRect = x;
                    }
                    if (x > *(int*)((nint)pRect + 8))
                    {
                        *(int*)((nint)pRect + 8) = x;
                    }
                    if (y < *(int*)((nint)pRect + 4))
                    {
                        *(int*)((nint)pRect + 4) = y;
                    }
                    if (y > *(int*)((nint)pRect + 12))
                    {
                        *(int*)((nint)pRect + 12) = y;
                    }
                }
            }
            while (pointsLeft > 0);
        }
    }

    internal static int hqa(CWordArray* array)
    {
        return *(int*)((nint)array + 8);
    }

    internal static int hqi(CPageProperties* properties)
    {
        return *(int*)((nint)properties + 8);
    }

    internal static uint hqj(CPageProperties* properties)
    {
        return (uint)(*(int*)((nint)properties + 12));
    }

    /// <summary>
    /// This and the next two methods forward to the object list embedded at offset 52 of the page.
    /// </summary>
    internal static ERRORCODE hqu(PageRecord* page, StorageDevice* device)
    {
        return gyh((ObjectList*)((nint)page + 52), device);
    }

    internal static ERRORCODE hqv(PageRecord* page, StorageDevice* device)
    {
        return gyi((ObjectList*)((nint)page + 52), device);
    }

    internal static int hqw(PageRecord* page, StorageDevice* device)
    {
        return gyj((ObjectList*)((nint)page + 52), device);
    }

    internal static ERRORCODE hqx(PageRecord* page, DatabaseRecord* @record)
    {
        return ijo((DatabaseRecord*)page, @record);
    }

    /// <summary>
    /// Stores the width and height of the rectangle at 52 to 64. Left 10, top 20, right 110 and
    /// bottom 70 give 100 and 50.
    /// </summary>
    internal static void hrb(PaintContext* context)
    {
        *(int*)((nint)context + 112) = *(int*)((nint)context + 60) - *(int*)((nint)context + 52);
        *(int*)((nint)context + 116) = *(int*)((nint)context + 64) - *(int*)((nint)context + 56);
    }

    /// <summary>
    /// Scales the four margins at 106 to 118 by 1800 through MulFixed. The printable size is the
    /// paper size minus both opposing margins: width 100 with margins 10 and 15 gives 75 before
    /// scaling.
    /// </summary>
    internal static void hre(CPaperInfo* paper)
    {
        *(int*)((nint)paper + 134) = MulFixed(*(int*)((nint)paper + 106), 1800);
        *(int*)((nint)paper + 138) = MulFixed(*(int*)((nint)paper + 110), 1800);
        *(int*)((nint)paper + 142) = MulFixed(*(int*)((nint)paper + 114), 1800);
        *(int*)((nint)paper + 146) = MulFixed(*(int*)((nint)paper + 118), 1800);
        int printableHeight;
        int printableWidth = *(int*)((nint)paper + 48) - *(int*)((nint)paper + 114) - *(int*)((nint)paper + 106);
        printableHeight = *(int*)((nint)paper + 52) - *(int*)((nint)paper + 118) - *(int*)((nint)paper + 110);
        *(int*)((nint)paper + 126) = MulFixed(printableWidth, 1800);
        *(int*)((nint)paper + 130) = MulFixed(printableHeight, 1800);
    }

    internal static STYLE_CHANGE* hrk(ParagraphRecord* paragraph, short which)
    {
        return (STYLE_CHANGE*)edx((FixArrayConfusion.Array*)((nint)paragraph + 186), which);
    }

    internal static void hrm(ParagraphRecord* paragraph)
    {
        iut((TextStyle*)((nint)paragraph + 56));
    }

    internal static void hrp(TextWordArray* words)
    {
        edu((FixArrayConfusion.Array*)((nint)words + 4));
    }

    /// <summary>
    /// Rewrites macro codes in the paragraph's characters from the source database's macro list to
    /// the target's. Both lists are obtained with hyo and released with ijj. The target is released
    /// first, and the source is released even when the target is null.
    /// </summary>
    internal static void hrv(ParagraphRecord* paragraph, PMGDatabase* pSrcDatabase)
    {
        ushort* character;
        int remaining;
        MacroListRecord* targetMacros;
        MacroListRecord* sourceMacros = hyo(pSrcDatabase);
        if (sourceMacros != null)
        {
            targetMacros = hyo((PMGDatabase*)*(int*)((nint)paragraph + 48));
            if (targetMacros != null)
            {
                remaining = *(short*)((nint)paragraph + 156);
                if (remaining != 0)
                {
                    character = (ushort*)edx((FixArrayConfusion.Array*)((nint)paragraph + 152), 0);
                    if (remaining > 0)
                    {
                        do
                        {
                            remaining = remaining - 1;
                            ushort newMacro;
                            ushort value = *character;
                            // Values of 57344 and up encode a macro index. For example, 57349
                            // refers to index 5; if grb maps it to 7, 57351 is stored, and if grb
                            // returns 0, the character becomes 63.
                            if (value >= 57344u)
                            {
                                newMacro = grb((CMacroList*)((nint)targetMacros + 58), (ushort)(value - 57344), (CMacroList*)((nint)sourceMacros + 58));
                                if (newMacro == 0)
                                {
                                    *(short*)character = 63;
                                }
                                else
                                {
                                    *(short*)character = (short)(newMacro + 57344);
                                }
                            }
                            character = (ushort*)((nint)character + 2);
                        }
                        while (remaining > 0);
                    }
                }
                ijj((DatabaseRecord*)targetMacros, 0);
            }
            ijj((DatabaseRecord*)sourceMacros, 0);
        }
    }

    internal static byte hry(RPath* path, cc* pVertices, int* pNumVertices, int polyCount, byte fClosed)
    {
        return hsh(path, pVertices, pNumVertices, polyCount, fClosed);
    }

    internal static byte hry(RPath* path, EPathOperator* pOperators, cc* pVertices)
    {
        return hsh(path, pOperators, pVertices);
    }

    /// <summary>
    /// Returns 1 when the count at offset 44 is positive.
    /// </summary>
    internal static byte hsa(RPath* path)
    {
        return (byte)((*(int*)((nint)path + 44) > 0) ? 1 : 0);
    }

    /// <summary>
    /// Empties the path. For each of the blocks at 28, 52, 76 and 144, the field at +8 is set back
    /// to the value at +4 and the field at +16 is zeroed. Position and size fields are cleared, and
    /// the transform at 168 is reset through gym.
    /// </summary>
    internal static void hsi(RPath* path)
    {
        eih((cb*)((nint)path + 4));
        *(int*)((nint)path + 28 + 8) = *(int*)((nint)path + 28 + 4);
        *(int*)((nint)path + 28 + 16) = 0;
        *(int*)((nint)path + 52 + 8) = *(int*)((nint)path + 52 + 4);
        *(int*)((nint)path + 52 + 16) = 0;
        *(int*)((nint)path + 76 + 8) = *(int*)((nint)path + 76 + 4);
        *(int*)((nint)path + 76 + 16) = 0;
        *(int*)((nint)path + 144 + 8) = *(int*)((nint)path + 144 + 4);
        *(int*)((nint)path + 144 + 16) = 0;
        *(int*)((nint)path + 100) = 0;
        *(int*)((nint)path + 104) = 0;
        *(int*)((nint)path + 104 + 4) = 0;
        *(int*)((nint)path + 112) = 0;
        *(int*)((nint)path + 112 + 4) = 0;
        *(int*)((nint)path + 112 + 8) = 0;
        *(int*)((nint)path + 112 + 8 + 4) = 0;
        gym((R2dTransform*)((nint)path + 168));
    }

    /// <summary>
    /// Scans operators up to the terminator 4 and returns 1 if any operator 1 occurs. Operators 2,
    /// 3 and 5 skip one extra slot, so their argument is never read as an operator.
    /// </summary>
    internal static byte hsm(EPathOperator* pOperators)
    {
        EPathOperator op;
        byte closed = 0;
        op = (EPathOperator)(*(int*)pOperators);
        while (op != (EPathOperator)4)
        {
            switch (op)
            {
                case (EPathOperator)1:
                    closed = 1;
                    break;

                case (EPathOperator)2:
                case (EPathOperator)3:
                case (EPathOperator)5:
                    pOperators = (EPathOperator*)((nint)pOperators + 4);
                    break;
            }
            pOperators = (EPathOperator*)((nint)pOperators + 4);
            op = (EPathOperator)(*(int*)pOperators);
        }
        return closed;
    }

    /// <summary>
    /// Calls the five-argument overload with 0 as the last argument and returns currPos for
    /// chaining.
    /// </summary>
    internal static cr* hss(RPath* path, cr* currPos, int distance, int cord)
    {
        hss(path, currPos, distance, cord, 0);
        return currPos;
    }

    /// <summary>
    /// Passes four consecutive points 8 bytes apart to hus with the fraction. The cr overload below
    /// does the same through hut.
    /// </summary>
    internal static cc* hsu(cc* result, cc* points, float fraction)
    {
        hus(result, points, (cc*)((nint)points + 8), (cc*)((nint)points + 16), (cc*)((nint)points + 24), fraction);
        return result;
    }

    internal static cr* hsu(cr* result, cr* points, float fraction)
    {
        hut(result, points, (cr*)((nint)points + 8), (cr*)((nint)points + 16), (cr*)((nint)points + 24), fraction);
        return result;
    }

    /// <summary>
    /// Counts int slots up to and including the terminator 4. Operators 0 and 1 add one slot; 2, 3
    /// and 5 add two, for the operator and its argument. For example, [0, 2, n, 1, 4] gives 1+2+1+1
    /// = 5. Other values advance one slot without being counted.
    /// </summary>
    internal static int htj(EPathOperator* pOperators)
    {
        int count = 0;
        EPathOperator op = (EPathOperator)(*(int*)pOperators);
        while (op != (EPathOperator)4)
        {
            pOperators = (EPathOperator*)((nint)pOperators + 4);
            switch (op)
            {
                case (EPathOperator)0:
                case (EPathOperator)1:
                    count = count + 1;
                    break;

                case (EPathOperator)2:
                case (EPathOperator)3:
                case (EPathOperator)5:
                    pOperators = (EPathOperator*)((nint)pOperators + 4);
                    count = count + 2;
                    break;
            }
            op = (EPathOperator)(*(int*)pOperators);
        }
        return count + 1;
    }

    /// <summary>
    /// Copies the two ints of size into offsets 104 and 108.
    /// </summary>
    internal static void htn(RPath* path, bu* size)
    {
        *(int*)((nint)path + 104) = *(int*)size;
        *(int*)((nint)path + 104 + 4) = *(int*)((nint)size + 4);
    }

    /// <summary>
    /// For each segment from 1 to the count at path+160, hto fills ppts. The end point index is 1
    /// for operator 2, 3 for operator 3 and 2 for operator 5. The first segment whose start and end
    /// x values bracket x is returned; control points are not compared.
    /// </summary>
    internal static EPathOperator htp(RPath* path, float x, cr* ppts)
    {
        int lastPoint;
        EPathOperator op;
        float high, low;
        int segmentCount = *(int*)((nint)path + 160);
        for (int segment = 0; segment < segmentCount; segment++)
        {
            lastPoint = 0;
            op = hto(path, (short)(segment + 1), ppts);
            switch (op)
            {
                case (EPathOperator)2:
                    lastPoint = 1;
                    break;

                case (EPathOperator)3:
                    lastPoint = 3;
                    break;

                case (EPathOperator)5:
                    lastPoint = 2;
                    break;

                // Any other operator is treated as a line whose end equals its start, so it
                // matches only when x equals that point's x.
                default:
                    op = (EPathOperator)2;
                    *(float*)((nint)ppts + 8) = *(float*)ppts;
                    *(float*)((nint)ppts + 8 + 4) = *(float*)((nint)ppts + 4);
                    break;
            }
            if ((double)(*(float*)ppts) < (double)(*(float*)(lastPoint * 8 + (nint)ppts)))
            {
                low = *(float*)ppts;
                high = *(float*)(lastPoint * 8 + (nint)ppts);
            }
            else
            {
                low = *(float*)(lastPoint * 8 + (nint)ppts);
                high = *(float*)ppts;
            }
            if ((double)x >= (double)low && (double)x <= (double)high)
            {
                return op;
            }
        }
        // When no segment brackets x, the result is operator 2.
        return (EPathOperator)2;
    }
}
