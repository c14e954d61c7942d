internal partial class Module1
{
    /// <summary>
    /// Fills a shadow record from a type code. Code 0 writes only the leading short, as 0. Codes
    /// 1–4 and 5–8 write the leading short as 1 or 2, the next short as 1, and signed offsets of
    /// size lFraction at offsets 4 and 8. Any other code writes nothing and leaves the record as it
    /// was.
    /// </summary>
    internal static unsafe void ShadowFormatSetType(ShadowFormat* shadow, int nType, int lFraction)
    {
        switch (nType)
        {
            case 0:
                {
                    *(short*)shadow = 0;
                }
                break;
            case 1:
            case 2:
            case 3:
            case 4:
                {
                    *(short*)shadow = 1;
                    *(short*)((nint)shadow + 2L) = 1;
                    // Bit 0 of direction flips the sign at offset 4, and bit 1 flips the sign at
                    // offset 8; they start from +lFraction and -lFraction. nType 1 gives (+f, -f),
                    // 2 gives (-f, -f), 3 gives (+f, +f) and 4 gives (-f, +f).
                    int direction = nType - 1;
                    int xSign = 1;
                    if ((direction & 1) != 0)
                    {
                        xSign = -xSign;
                    }

                    *(int*)((nint)shadow + 4L) = xSign * lFraction;
                    int ySign = -1;
                    if ((direction & 2) != 0)
                    {
                        ySign = -ySign;
                    }

                    *(int*)((nint)shadow + 8L) = ySign * lFraction;
                }
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                {
                    *(short*)shadow = 2;
                    *(short*)((nint)shadow + 2L) = 1;
                    // Here direction runs from 4 to 7 and bit 2 is never tested. So nType 5 to 8
                    // produce the same sign pairs as 1 to 4, and only the leading short differs.
                    int direction = nType - 1;
                    int xSign = 1;
                    if ((direction & 1) != 0)
                    {
                        xSign = -xSign;
                    }

                    *(int*)((nint)shadow + 4L) = xSign * lFraction;
                    int ySign = -1;
                    if ((direction & 2) != 0)
                    {
                        ySign = -ySign;
                    }

                    *(int*)((nint)shadow + 8L) = ySign * lFraction;
                }

                break;
        }
    }


    /// <summary>
    /// Writes the pattern as a short at offset 12 and the colour as 32 bits at offset 14. The type
    /// and offsets written by ShadowFormatSetType are left untouched.
    /// </summary>
    internal static unsafe void ShadowFormatSetPattern(ShadowFormat* shadow, short nPattern, uint Color)
    {
        *(short*)((nint)shadow + 12L) = nPattern;
        *(int*)((nint)shadow + 14L) = (int)Color;
    }


    /// <summary>
    /// Hands the data pointer to ijj as a DatabaseRecord with flag 0, the same call the frame
    /// methods below make after each fmw lookup.
    /// </summary>
    internal static unsafe void StorageFileReleaseRecord(StorageFile* file, void* data) => ijj((DatabaseRecord*)data, 0);


    /// <summary>
    /// Passes the data pointer to ijk as a DatabaseRecord, whereas StorageFileReleaseRecord goes
    /// through ijj.
    /// </summary>
    internal static unsafe void StorageFileFreeRecord(StorageFile* file, void* data) => ijk((DatabaseRecord*)data);


    /// <summary>
    /// Returns 1 without writing to the buffer, whatever size or width is passed.
    /// </summary>
    internal static unsafe int EllipseObjectGetName(EllipseObject* ellipse, sbyte* buffer, short size, short max_width) => 1;


    internal static unsafe ERRORCODE EllipseObjectAssign(EllipseObject* ellipse, PageObject* sobject) => fsu((DrawingObject*)ellipse, sobject);


    /// <summary>
    /// Reports a default size of 1800 for both coordinates and always returns 1.
    /// </summary>
    internal static unsafe int EllipseObjectGetDefaultSize(EllipseObject* ellipse, PPNT* p)
    {
        *(int*)((nint)p + 4L) = 1800;
        *(int*)p = 1800;
        return 1;
    }


    internal static unsafe void EllipseObjectStateRelease(EllipseObjectState* state) => ftf((DrawingObjectState*)state);


    internal static unsafe CRuntimeClass* EllipseObjectGetRuntimeClass() => jyp();


    /// <summary>
    /// Keeps only the first error. axu is set, and axt cleared, only while axu is still 0, so later
    /// errors are ignored until axu is reset elsewhere. Passing 0 while axu is 0 stores 0 again but
    /// still clears axt.
    /// </summary>
    internal static void RecordFirstError(ERRORCODE ecLastError)
    {
        if (axu == 0)
        {
            axu = ecLastError;
            axt = false;
        }
    }


    internal static unsafe void ErrorcodeExceptionDestroy(CErrorcodeException* exception)
    {
    }


    /// <summary>
    /// The int at offset 8 acts as a throw-on-error switch. When it is nonzero, a nonzero Error is
    /// thrown through ThrowErrorcodeException; otherwise Error comes back unchanged. A zero Error
    /// never throws.
    /// </summary>
    internal static unsafe ERRORCODE StorageFileCheckError(StorageFile* file, ERRORCODE Error)
    {
        if (*(int*)((nint)file + 8L) != 0 && Error != 0)
        {
            ThrowErrorcodeException(Error);
        }

        return Error;
    }


    /// <summary>
    /// The name lives in the string object embedded at offset 20. jxk reads it here, and
    /// StorageFileIsAttached and StorageFileSetDevice test the same object with jxx.
    /// </summary>
    internal static unsafe sbyte* StorageFileGetName(StorageFile* file) => jxk((ATL.bt*)((nint)file + 20L));


    /// <summary>
    /// Each modifying operation on a read-only file returns -5 and leaves the file untouched.
    /// ErrorcodeFromFileException maps cause 5 to the same -5.
    /// </summary>
    internal static unsafe ERRORCODE ReadOnlyFileTruncate(ReadOnlyFile* file) => (ERRORCODE)(-5);


    internal static unsafe ERRORCODE ReadOnlyFileWrite(ReadOnlyFile* file, void* buffer, ushort size) => (ERRORCODE)(-5);


    internal static unsafe ERRORCODE ReadOnlyFileMove(ReadOnlyFile* file, int source, int destination, int length) => (ERRORCODE)(-5);


    internal static unsafe ERRORCODE ReadOnlyFileFlush(ReadOnlyFile* file) => (ERRORCODE)(-5);


    /// <summary>
    /// Buffering turns on only when it is requested and the int at offset 60 is nonzero. The result
    /// goes to offset 56, which ReadOnlyFileTell reads to decide whether to correct its position.
    /// </summary>
    internal static unsafe void ReadOnlyFileSetBuffering(ReadOnlyFile* file, int m_fWantBuffering)
    {
        int buffering;
        if (m_fWantBuffering != 0 && *(int*)((nint)file + 60L) != 0)
        {
            buffering = 1;
        }
        else
        {
            buffering = 0;
        }

        *(int*)((nint)file + 56L) = buffering;
    }


    /// <summary>
    /// A file counts as attached when a device pointer is stored at offset 16. With no device, it
    /// is attached when jxx on the name at offset 20 returns false. It reports 0 only when there is
    /// no device and jxx returns true.
    /// </summary>
    internal static unsafe int StorageFileIsAttached(StorageFile* file)
    {
        if (*(int*)((nint)file + 16L) == 0)
        {
            return !jxx((ATL.bt*)((nint)file + 20L)) ? 1 : 0;
        }

        return 1;
    }


    /// <summary>
    /// Returns the string length plus 3, or 2 for a null pointer. An empty string gives 3 because
    /// end stays on the terminator. For "abc", end walks to the terminator at index 3, so the size
    /// is 3 + 3 = 6. The result is truncated to a short.
    /// </summary>
    internal static unsafe short StorageDeviceNameSize(StorageDevice* device, sbyte* @string)
    {
        sbyte* end;
        short size = 2;
        if (@string != null)
        {
            end = @string;
            if (*@string != 0)
            {
                do
                {
                    end++;
                }
                while (*end != 0);
            }

            size = (short)(int)((nint)end - (nint)@string + 3);
        }

        return size;
    }


    /// <summary>
    /// Maps the cause code at offset 8 of the exception to an ERRORCODE. Cause 0 gives success, and
    /// several causes share one code (1 and 10, 2 and 3, 11 and 12). Any cause not listed, such as
    /// 6, 7 or 9, falls through to -3.
    /// </summary>
    internal static unsafe ERRORCODE ErrorcodeFromFileException(CFileException* e)
    {
        switch (*(int*)((nint)e + 8L))
        {
            case 0:
                return (ERRORCODE)0;
            case 1:
            case 10:
                return (ERRORCODE)(-22);
            case 2:
            case 3:
                return (ERRORCODE)(-20);
            case 4:
                return (ERRORCODE)(-23);
            case 5:
                return (ERRORCODE)(-5);
            case 8:
                return (ERRORCODE)(-19);
            case 11:
            case 12:
                return (ERRORCODE)(-24);
            case 13:
                return (ERRORCODE)(-8);
            default:
                return (ERRORCODE)(-3);
        }
    }


    /// <summary>
    /// With fCheckName set, the device is stored only when jxx on the name returns true. Otherwise
    /// the call fails with -5 and offset 16 is left unchanged. The device pointer is stored in a
    /// 32-bit slot.
    /// </summary>
    internal static unsafe ERRORCODE StorageFileSetDevice(StorageFile* file, StorageDevice* device, int fCheckName)
    {
        ERRORCODE error = (ERRORCODE)0;
        if (fCheckName != 0 && !jxx((ATL.bt*)((nint)file + 20L)))
        {
            error = (ERRORCODE)(-5);
        }
        else
        {
            *(int*)((nint)file + 16L) = (int)device;
        }

        // Uses the same throw-on-error switch as StorageFileCheckError, so a -5 here is thrown
        // instead of returned when the int at offset 8 is nonzero.
        if (*(int*)((nint)file + 8L) != 0 && error != 0)
        {
            ThrowErrorcodeException(error);
        }

        return error;
    }


    /// <summary>
    /// Stores the two bounds as given, start at offset 36 and end at offset 40, with no order or
    /// range check.
    /// </summary>
    internal static unsafe void StorageFileSetRange(StorageFile* file, int start, int end)
    {
        *(int*)((nint)file + 36L) = start;
        *(int*)((nint)file + 40L) = end;
    }


    /// <summary>
    /// Takes the position from fxf. When buffering is on at offset 56, it then subtracts the
    /// unsigned 16-bit count at offset 70. The subtraction happens even when fxf reported an error,
    /// and that error is returned as is.
    /// </summary>
    internal static unsafe ERRORCODE ReadOnlyFileTell(ReadOnlyFile* file, int* position)
    {
        ERRORCODE error = fxf((StorageFile*)file, position);
        if (*(int*)((nint)file + 56L) != 0)
        {
            *position = *position - *(ushort*)((nint)file + 70L);
        }

        return error;
    }


    internal static unsafe ERRORCODE StorageFileOnCFileFlush(StorageFileOnCFile* file) => (ERRORCODE)0;


    /// <summary>
    /// Reports -4 when the int at offset 52 is zero, and success otherwise.
    /// StorageFileOnCFileIsOpen tests the same field.
    /// </summary>
    internal static unsafe ERRORCODE StorageFileOnCFileCheckOpen(StorageFileOnCFile* file)
    {
        int code;
        if (*(int*)((nint)file + 52L) != 0)
        {
            code = 0;
        }
        else
        {
            code = -4;
        }

        ERRORCODE error = (ERRORCODE)code;
        return error;
    }


    /// <summary>
    /// Open means offset 52 or offset 16 is nonzero. A file with only a value at offset 16
    /// therefore counts as open while StorageFileOnCFileCheckOpen still returns -4 for it.
    /// </summary>
    internal static unsafe int StorageFileOnCFileIsOpen(StorageFileOnCFile* file)
    {
        int isOpen;
        if (*(int*)((nint)file + 52L) == 0 && *(int*)((nint)file + 16L) == 0)
        {
            isOpen = 0;
        }
        else
        {
            isOpen = 1;
        }

        return isOpen;
    }


    internal static unsafe CFile* StorageFileOnCFileGetFile(StorageFileOnCFile* file) => null;


    internal static unsafe void StorageFileOnCFileSetFile(StorageFileOnCFile* file, CFile* pFile)
    {
    }


    internal static unsafe sbyte* StorageDeviceGetName(StorageDevice* device) => null;


    internal static unsafe ERRORCODE StorageDeviceMove(StorageDevice* device, int source, int destination, int length) => (ERRORCODE)0;


    /// <summary>
    /// Adds 2 in 16-bit arithmetic, so 65534 wraps to 0 and 65535 wraps to 1.
    /// </summary>
    internal static unsafe ushort StorageDeviceRecordSize(StorageDevice* device, ushort size) => (ushort)(size + 2);


    /// <summary>
    /// Takes bits 16 to 23 of each component and packs them with blue in bits 16–23, green in bits
    /// 8–15 and red in bits 0–7. For dwR 0x00FF0000, dwG 0x00800000 and dwB 0, the packed value is
    /// 0x000080FF, which is passed to fow with the brush.
    /// </summary>
    internal static unsafe void FillSetBrushColor(CFill* fill, CDibPatternBrush* pBrush, uint dwR, uint dwG, uint dwB)
    {
        fow(pBrush, (((uint)(byte)(dwB >> 16) << 8 | (byte)(dwG >> 16)) << 8) | (byte)(dwR >> 16));
    }


    /// <summary>
    /// The converted colour is stored at offset 12 even when it will be flagged absent. The flag at
    /// offset 8 is 1 only when existence is requested and the colour is neither 0xFFFFFFFF nor
    /// 0xFFFFFFFE.
    /// </summary>
    internal static unsafe void FillSetFillColor(CFill* fill, uint clFillColor, int fFillColorExists)
    {
        *(int*)((nint)fill + 12L) = (int)colorref_from_color(clFillColor);
        int colorExists;
        if (fFillColorExists != 0 && clFillColor != 4294967295u && clFillColor != 4294967294u)
        {
            colorExists = 1;
        }
        else
        {
            colorExists = 0;
        }

        *(int*)((nint)fill + 8L) = colorExists;
    }


    /// <summary>
    /// Unlike FillSetFillColor, this stores the colour without colorref_from_color and copies the
    /// existence flag as given. It makes no check for the two values FillSetFillColor rejects.
    /// </summary>
    internal static unsafe void FillSetRawFillColor(CFill* fill, uint clFillColor, int fFillColorExists)
    {
        *(int*)((nint)fill + 12L) = (int)clFillColor;
        *(int*)((nint)fill + 8L) = fFillColorExists;
    }


    /// <summary>
    /// Clears the existence flag at offset 8 and discards the colour, so a null fill never reports
    /// a colour.
    /// </summary>
    internal static unsafe void NullFillSetFillColor(CNullFill* fill, uint color) => *(int*)((nint)fill + 8L) = 0;


    /// <summary>
    /// A null fill's Begin returns 0, while FlatFillBegin returns 1. The null fill's End and Paint
    /// do nothing.
    /// </summary>
    internal static unsafe int NullFillBegin(CNullFill* fill, CDC* dc, CPolyPolygon* polygon) => 0;


    internal static unsafe void NullFillEnd(CNullFill* fill, CDC* dc)
    {
    }


    internal static unsafe void NullFillPaint(CNullFill* fill, CDC* dc, CPolyPolygon* polygon)
    {
    }


    internal static unsafe int FlatFillBegin(CFlatFill* fill, CDC* dc, CPolyPolygon* polygon) => 1;


    internal static unsafe void FlatFillEnd(CFlatFill* fill, CDC* dc)
    {
    }


    /// <summary>
    /// Follows the same colour and flag rules as FillSetFillColor. In addition, when the int at
    /// offset 40 is zero and the colour exists, the raw unconverted colour is passed to fyx.
    /// </summary>
    internal static unsafe void GradientFillSetFillColor(CGradientFill* fill, uint clFillColor, int fFillColorExists)
    {
        *(int*)((nint)fill + 12L) = (int)colorref_from_color(clFillColor);
        int colorExists;
        if (fFillColorExists != 0 && clFillColor != 4294967295u && clFillColor != 4294967294u)
        {
            colorExists = 1;
        }
        else
        {
            colorExists = 0;
        }

        *(int*)((nint)fill + 8L) = colorExists;
        if (*(int*)((nint)fill + 40L) == 0 && colorExists != 0)
        {
            fyx(fill, clFillColor);
        }
    }


    /// <summary>
    /// Stores only the rotation, as a double at offset 20.
    /// </summary>
    internal static unsafe void GradientFillSetRotation(CGradientFill* fill, double dRotation) => *(double*)((nint)fill + 20L) = dRotation;


    /// <summary>
    /// Tests segment p1a–p1b against segment p2a–p2b. Returns 0 when they do not meet, -1 when they
    /// are collinear with overlapping extents, and 1 for a single crossing point. That point is
    /// written to ptIntersect only when it is not null.
    /// </summary>
    internal static unsafe int FillSegmentsIntersect(CFill* fill, CPoint* ptIntersect, CPoint* p1a, CPoint* p1b, CPoint* p2a, CPoint* p2b)
    {
        int x1b = *(int*)p1b;
        int x1a = *(int*)p1a;
        int deltaX1 = x1b - x1a;
        int x2a = *(int*)p2a;
        int x2b = *(int*)p2b;
        // deltaX2 and deltaY2 run from p2b to p2a, the reverse of segment 1's deltas. The extent
        // checks and the alpha and beta formulas below are written for that direction.
        int deltaX2 = x2a - x2b;
        int lowX;
        int highX;
        if (deltaX1 < 0)
        {
            lowX = x1b;
            highX = x1a;
        }
        else
        {
            lowX = x1a;
            highX = x1b;
        }

        // Cheap rejection comes first: if the x extents of the two segments do not overlap, they
        // cannot meet. The sign of deltaX2 tells which of x2a and x2b is the larger end, and the y
        // test below works the same way.
        if (deltaX2 > 0)
        {
            if (highX < x2b || x2a < lowX)
            {
                return 0;
            }
        }
        else if (highX < x2a || x2b < lowX)
        {
            return 0;
        }

        int y1b = *(int*)((nint)p1b + 4L);
        int y1a = *(int*)((nint)p1a + 4L);
        int deltaY1 = y1b - y1a;
        int y2a = *(int*)((nint)p2a + 4L);
        int y2b = *(int*)((nint)p2b + 4L);
        int deltaY2 = y2a - y2b;
        int lowY;
        int highY;
        if (deltaY1 < 0)
        {
            lowY = y1b;
            highY = y1a;
        }
        else
        {
            lowY = y1a;
            highY = y1b;
        }

        if (deltaY2 > 0)
        {
            if (highY < y2b || y2a < lowY)
            {
                return 0;
            }
        }
        else if (highY < y2a || y2b < lowY)
        {
            return 0;
        }

        int offsetX = x1a - x2a;
        int offsetY = y1a - y2a;
        // alpha / denominator is the parameter along segment 1 (0 at p1a, 1 at p1b) where the
        // lines cross, and beta / denominator is the matching parameter along segment 2 from p2a.
        // The checks keep both within 0..1 without dividing: each is compared against 0 and the
        // denominator, with the comparisons flipped when the denominator is not positive.
        int alpha = offsetX * deltaY2 - offsetY * deltaX2;
        int denominator = deltaY1 * deltaX2 - deltaY2 * deltaX1;
        if (denominator > 0)
        {
            if (alpha < 0 || alpha > denominator)
            {
                return 0;
            }
        }
        else if (alpha > 0 || alpha < denominator)
        {
            return 0;
        }

        int beta = (offsetY * deltaX1) - (offsetX * deltaY1);
        if (denominator > 0)
        {
            if (beta < 0 || beta > denominator)
            {
                return 0;
            }
        }
        else if (beta > 0 || beta < denominator)
        {
            return 0;
        }

        // A zero denominator means parallel lines. Reaching this point with one requires alpha and
        // beta both to be 0, because the checks above reject any other value, so the segments are
        // collinear and their extents overlap.
        if (denominator == 0)
        {
            return -1;
        }

        // Worked example: p1a (0,0), p1b (10,10), p2a (10,0) and p2b (0,10) give deltaX2 10,
        // deltaY2 -10, offsetX -10 and offsetY 0. That makes alpha 100, beta 100 and denominator
        // 200, a parameter of 0.5. The x numerator is 10 × 100 = 1000; adding half the denominator
        // gives 1100 / 200 = 5.5, truncated to 5, plus x1a 0. The point is (5, 5).
        if (ptIntersect != null)
        {
            double alphaValue = alpha;
            double numerator = (deltaX1 * alphaValue);
            int roundingX;
            // The rounding term is half the denominator. Its sign is picked by comparing the sign
            // of the numerator, converted to an integer, with the sign of the denominator.
            if (((int)(uint)numerator ^ denominator) >= 0)
            {
                roundingX = denominator >> 1;
            }
            else
            {
                roundingX = -denominator >> 1;
            }

            double divisor = denominator;
            *(int*)ptIntersect = (int)((roundingX + numerator) / divisor + x1a);
            numerator = (deltaY1 * alphaValue);
            int roundingY;
            if (((int)(uint)numerator ^ denominator) >= 0)
            {
                roundingY = denominator >> 1;
            }
            else
            {
                roundingY = -denominator >> 1;
            }

            *(int*)((nint)ptIntersect + 4L) = (int)((roundingY + numerator) / divisor + (*(int*)((nint)p1a + 4L)));
        }

        return 1;
    }


    /// <summary>
    /// Stores the shape rotation at offset 28 and the two flip flags at offsets 44 and 48.
    /// </summary>
    internal static unsafe void RadialGradientCornerSetRotation(CRadialGradientFillCorner* fill, double dRotation, double dShapeRotation, int fXFlip, int fYFlip)
    {
        *(double*)((nint)fill + 28L) = dShapeRotation;
        *(int*)((nint)fill + 44L) = fXFlip;
        *(int*)((nint)fill + 48L) = fYFlip;
    }


    /// <summary>
    /// Copies from the CDC embedded at offset 20 onto pDC, with the source origin fixed at (0, 0).
    /// The destination is the rectangle of four ints starting at offset 4 (left, top, right,
    /// bottom), turned into a width and a height.
    /// </summary>
    internal static unsafe void BitBltDraw(CBitBlt* bitBlt, CDC* pDC)
    {
        CDC* sourceDC = (CDC*)((nint)bitBlt + 20L);
        HDC__* sourceHandle;
        if (sourceDC == null)
        {
            sourceHandle = null;
        }
        else
        {
            // The source handle is read from offset 4 of the embedded CDC, the same slot from
            // which pDC's handle is taken below and in DCPolyPolygon.
            sourceHandle = (HDC__*)(*(int*)((nint)sourceDC + 4L));
        }

        int width = *(int*)((nint)bitBlt + 4L + 8L) - *(int*)((nint)bitBlt + 4L + 0L);
        int top = *(int*)((nint)bitBlt + 8L + 0L);
        int left = *(int*)((nint)bitBlt + 4L + 0L);
        int height = *(int*)((nint)bitBlt + 4L + 12L) - *(int*)((nint)bitBlt + 4L + 4L);
        BitBlt(*(int*)((nint)pDC + 4L), left, top, width, height, sourceHandle, 0, 0, 13369376u);
    }


    /// <summary>
    /// Forwards to the GDI PolyPolygon call, using the handle held at offset 4 of the CDC.
    /// </summary>
    internal static unsafe int DCPolyPolygon(CDC* dc, tagPOINT* lpPoints, int* lpPolyCounts, int nCount) => PolyPolygon(*(int*)((nint)dc + 4L), lpPoints, lpPolyCounts, nCount);


    /// <summary>
    /// Zeroes both coordinates and returns the same pointer, so the call can be used inside an
    /// expression.
    /// </summary>
    internal static unsafe CPoint* PointInitialize(CPoint* point)
    {
        *(int*)point = 0;
        *(int*)((nint)point + 4L) = 0;
        return point;
    }


    /// <summary>
    /// Bounds-checks nIndex against the count at offset 8. In range, the element address is the
    /// data pointer at offset 4 plus 4 bytes per element, so index 3 lies 12 bytes in. A negative
    /// or too-large index goes to AfxThrowInvalidArgException, and the null return is reached only
    /// if that call returns.
    /// </summary>
    internal static unsafe ATL.bq* StringArrayElementAt(CStringArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8L))
        {
            return (ATL.bq*)((nIndex * 4) + *(int*)((nint)array + 4L));
        }

        AfxThrowInvalidArgException();
        return null;
    }


    /// <summary>
    /// Rescales a flex value by aNum / aDenom. Bit 31 selects the encoding: clear means 16 fraction
    /// bits, set means 8 fraction bits in the low 31 bits. The result uses the 16-fraction form
    /// when its integer part needs at most 15 bits, the flagged 8-fraction form when it needs at
    /// most 23, and 0xFFFFFFFF otherwise.
    /// </summary>
    internal static uint ScaleFlex(uint aFlex, ushort aNum, ushort aDenom)
    {
        uint scaled = aFlex;
        short fractionBits;
        if ((aFlex & 2147483648u) != 0u)
        {
            scaled = aFlex & 2147483647u;
            fractionBits = 8;
        }
        else
        {
            fractionBits = 16;
        }

        // ext_SafeLongMulDiv works on the value with the flag bit already removed, so the encoding
        // flag never enters the arithmetic.
        scaled = (uint)ext_SafeLongMulDiv((int)scaled, aNum, aDenom);
        // Worked example: an 8-fraction input whose scaled value needs 20 bits gives integerBits
        // 12, so it is shifted left by 8 into the 16-fraction form. A 16-fraction result needing
        // 32 bits gives 16, so it is shifted right by 8 and bit 31 is set.
        short integerBits = (short)(bits_required_by(scaled) - fractionBits);
        if (integerBits <= 15)
        {
            if (fractionBits != 16)
            {
                scaled = scaled << (16 - fractionBits);
            }
        }
        else if (integerBits <= 23)
        {
            if (fractionBits != 8)
            {
                scaled = scaled >> (fractionBits - 8);
            }

            scaled = scaled | 2147483648u;
        }
        else
        {
            scaled = 4294967295u;
        }

        return scaled;
    }


    /// <summary>
    /// Splits the raw 32 bits into high and low halves as a 16.16 value. Bit 31 is not treated as
    /// an encoding flag here, so a flagged value's flag lands in the integer half.
    /// </summary>
    internal static unsafe void SplitFlex(uint aFlex, ushort* aIntPart, ushort* aFracPart)
    {
        *(short*)aIntPart = (short)((int)aFlex >>> 16);
        *(short*)aFracPart = (short)aFlex;
    }


    /// <summary>
    /// Reverses SplitFlex: integer part times 65536 plus the fraction, so (3, 0x8000) gives
    /// 0x00038000.
    /// </summary>
    internal static uint UnsplitFlex(ushort aIntPart, ushort aFracPart) => (aIntPart * 65536u) + aFracPart;


    /// <summary>
    /// After calling ijl on the record, this adds to one of two counts: the temporary count at
    /// offset 56 or the ordinary count at offset 52. It returns their sum, so a record holding one
    /// of each reports 2.
    /// </summary>
    internal static unsafe uint FontDataAddReference(FontDataRecord* fontData, int temp)
    {
        ijl((DatabaseRecord*)fontData);
        if (temp != 0)
        {
            *(int*)((nint)fontData + 56L) = *(int*)((nint)fontData + 56L) + 1;
        }
        else
        {
            *(int*)((nint)fontData + 52L) = *(int*)((nint)fontData + 52L) + 1;
        }

        return (uint)(*(int*)((nint)fontData + 56L) + *(int*)((nint)fontData + 52L));
    }


    /// <summary>
    /// Decrements the selected count but never below zero. Removing from a zero count leaves it at
    /// 0 and the returned total unchanged.
    /// </summary>
    internal static unsafe uint FontDataRemoveReference(FontDataRecord* fontData, int temp)
    {
        ijl((DatabaseRecord*)fontData);
        if (temp != 0)
        {
            uint count = (uint)(*(int*)((nint)fontData + 56L));
            if (count != 0u)
            {
                *(int*)((nint)fontData + 56L) = (int)count - 1;
            }
        }
        else
        {
            uint count = (uint)(*(int*)((nint)fontData + 52L));
            if (count != 0u)
            {
                *(int*)((nint)fontData + 52L) = (int)count - 1;
            }
        }

        return (uint)(*(int*)((nint)fontData + 56L) + *(int*)((nint)fontData + 52L));
    }


    internal static unsafe ERRORCODE FontDataAssign(FontDataRecord* fontData, DatabaseRecord* record) => ijo((DatabaseRecord*)fontData, record);


    internal static unsafe CMacroServer* DatabaseGetMacroServer(PMGDatabase* database) => (CMacroServer*)(*(int*)((nint)database + 526L));


    internal static unsafe int FrameRecordGetObjectId(CFrameRecord* frame) => *(int*)((nint)frame + 76L);


    /// <summary>
    /// Offset 56 holds the previous frame id. FrameRecordLockPreviousFrame looks frames up by it,
    /// and FrameObjectDestroyFrame requires it to be 0 before deleting the text.
    /// </summary>
    internal static unsafe int FrameRecordGetPreviousFrameId(CFrameRecord* frame) => *(int*)((nint)frame + 56L);


    /// <summary>
    /// Returns the address of the fill stored inside the frame record at offset 164, so writes
    /// through it change the record itself; the two path getters below work the same way.
    /// </summary>
    internal static unsafe FillFormatV1* FrameRecordGetFill(CFrameRecord* frame) => (FillFormatV1*)((nint)frame + 164L);


    internal static unsafe ushort FrameRecordGetOptions(CFrameRecord* frame) => *(ushort*)((nint)frame + 204L);


    internal static unsafe byte FrameRecordGetMode(CFrameRecord* frame) => *(byte*)((nint)frame + 206L);


    internal static unsafe RPath* FrameRecordGetInsidePath(CFrameRecord* frame) => (RPath*)((nint)frame + 508L);


    internal static unsafe RPath* FrameRecordGetOutsidePath(CFrameRecord* frame) => (RPath*)((nint)frame + 700L);


    internal static unsafe ETextFlow FrameRecordGetTextFlow(CFrameRecord* frame) => (ETextFlow)(*(short*)((nint)frame + 214L));


    internal static unsafe CTextStyle* TextIteratorGetStyle(CTextIterator* iterator) => (CTextStyle*)((nint)iterator + 16L);


    /// <summary>
    /// Destroys the frame record data first, then runs idg on the object as a page object.
    /// </summary>
    internal static unsafe void FrameObjectDestroy(CFrameObject* frameObject)
    {
        FrameObjectDestroyFrame(frameObject);
        idg((PMGPageObject*)frameObject);
    }


    /// <summary>
    /// Looks up the frame record by the id at offset 388 in the database at offset 14, using type
    /// 31 as every frame lookup here does. If gcw returns a text record, the frame deletes that
    /// text only when it has no previous frame and the text's int at offset 66 equals the frame's
    /// int at offset 10. The frame is then passed to ijm, and the id at offset 388 is cleared even
    /// when the lookup fails.
    /// </summary>
    internal static unsafe void FrameObjectDestroyFrame(CFrameObject* frameObject)
    {
        CFrameRecord* frame;
        CTextRecord* text;
        int ownsText;
        int frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame != null)
        {
            ownsText = 0;
            text = gcw(frameObject, 0);
            if (text != null)
            {
                if (*(int*)((nint)frame + 56L) == 0 && *(int*)((nint)text + 66L) == *(int*)((nint)frame + 10L))
                {
                    ownsText = 1;
                }

                // The text is passed to ijj before FrameRecordDeleteText removes the frame's text
                // id, whether or not the frame owns it.
                ijj((DatabaseRecord*)text, 0);
                if (ownsText != 0)
                {
                    FrameRecordDeleteText(frame);
                }
            }

            ijm((DatabaseRecord*)frame);
        }

        *(int*)((nint)frameObject + 388L) = 0;
    }


    /// <summary>
    /// Looks up the frame, reaches its text through FrameRecordLockText, and passes the frame to
    /// ijj straight away while keeping the text. When jmx reports 0, the style goes to jnk at
    /// position 0; otherwise joa is called with -1, -1. The text is passed to ijj at the end.
    /// </summary>
    internal static unsafe void FrameObjectSetStyle(CFrameObject* frameObject, CTextStyle* pStyle)
    {
        CTextRecord* text;
        CFrameRecord* frame;
        int frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame != null)
        {
            text = FrameRecordLockText(frame, null);
            ijj((DatabaseRecord*)frame, 0);
            if (text != null)
            {
                if (jmx(text) == 0)
                {
                    jnk(text, 0, pStyle);
                }
                else
                {
                    joa(text, -1, -1, pStyle);
                }

                ijj((DatabaseRecord*)text, 0);
            }
        }
    }


    /// <summary>
    /// When the int at offset 416 is nonzero, a system cursor is loaded with LoadCursorA and no
    /// module handle. Otherwise the base page-object cursor from ido is returned.
    /// </summary>
    internal static unsafe HICON__* FrameObjectGetCursor(CFrameObject* frameObject)
    {
        if (*(int*)((nint)frameObject + 416L) != 0)
        {
            return LoadCursorA(null, 32513);
        }

        return ido((PMGPageObject*)frameObject);
    }


    /// <summary>
    /// idc updates the base page object before the frame record's copy at offset 64 is set, so both
    /// hold lPage. If the frame cannot be found, only the base object is updated.
    /// </summary>
    internal static unsafe void FrameObjectSetPage(CFrameObject* frameObject, int lPage)
    {
        idc((PMGPageObject*)frameObject, lPage);
        CFrameRecord* frame;
        int frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame != null)
        {
            *(int*)((nint)frame + 64L) = lPage;
            ijj((DatabaseRecord*)frame, 0);
        }
    }


    /// <summary>
    /// After idv updates the base object, the frame's text id at offset 52 goes to hyi with 1 when
    /// the object goes on the page, and to hyj when it leaves.
    /// </summary>
    internal static unsafe void FrameObjectOnPage(CFrameObject* frameObject, int fOnPage)
    {
        idv((PMGPageObject*)frameObject, fOnPage);
        CFrameRecord* frame;
        CFrameRecord* pageFrame;
        int frameId;
        if (fOnPage != 0)
        {
            int pageFrameId = *(int*)((nint)frameObject + 388L);
            pageFrame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), pageFrameId, 0, 31, 0);
            if (pageFrame != null)
            {
                hyi(*(int*)((nint)frameObject + 14L), *(int*)((nint)pageFrame + 52L), 1);
                ijj((DatabaseRecord*)pageFrame, 0);
            }

            return;
        }

        frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame != null)
        {
            hyj(*(int*)((nint)frameObject + 14L), *(int*)((nint)frame + 52L));
            ijj((DatabaseRecord*)frame, 0);
        }
    }


    /// <summary>
    /// With no frame record, all four entries come back 0. Otherwise each of the four fixed values
    /// from offset 136 is scaled by MulFixed with 1800. This is the one place here that passes the
    /// frame to ijj with 1 instead of 0. Returns box so the call can be chained.
    /// </summary>
    internal static unsafe PBOX* FrameObjectGetMargins(CFrameObject* frameObject, PBOX* box)
    {
        CFrameRecord* frame;
        int frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame == null)
        {
            *(int*)((nint)box + 12L) = 0;
            *(int*)((nint)box + 8L) = 0;
            *(int*)((nint)box + 4L) = 0;
            *(int*)box = 0;
        }
        else
        {
            *(int*)box = MulFixed(*(int*)((nint)frame + 136L), 1800);
            *(int*)((nint)box + 4L) = MulFixed(*(int*)((nint)frame + 136L + 4L), 1800);
            *(int*)((nint)box + 8L) = MulFixed(*(int*)((nint)frame + 136L + 8L), 1800);
            *(int*)((nint)box + 12L) = MulFixed(*(int*)((nint)frame + 136L + 12L), 1800);
            ijj((DatabaseRecord*)frame, 1);
        }

        return box;
    }


    /// <summary>
    /// Makes the same hyj call as the off-page branch of FrameObjectOnPage, without touching the
    /// base object.
    /// </summary>
    internal static unsafe void FrameObjectRemoveTextReference(CFrameObject* frameObject)
    {
        CFrameRecord* frame;
        int frameId = *(int*)((nint)frameObject + 388L);
        frame = (CFrameRecord*)fmw(*(int*)((nint)frameObject + 14L), frameId, 0, 31, 0);
        if (frame != null)
        {
            hyj(*(int*)((nint)frameObject + 14L), *(int*)((nint)frame + 52L));
            ijj((DatabaseRecord*)frame, 0);
        }
    }


    /// <summary>
    /// Reads the element count held at offset 16 of the list.
    /// </summary>
    internal static unsafe int ListGetCount(cb* list) => *(int*)((nint)list + 16L);


    /// <summary>
    /// Copies the position pointer, which is the iterator's only field here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe bx.RArrayIterator* ArrayIteratorAssign(bx.RArrayIterator* iterator, bx.RArrayIterator* rhs)
    {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }


    /// <summary>
    /// The begin iterator takes the array's data pointer held at offset 4.
    /// </summary>
    internal static unsafe bx.RArrayIterator* ArrayBegin(bx* array, bx.RArrayIterator* result)
    {
        *(int*)result = *(int*)((nint)array + 4L);
        return result;
    }


    internal static unsafe VERT_ALIGN_TYPE TextStyleGetVerticalAlignment(TextStyle* style) => (VERT_ALIGN_TYPE)(*(short*)((nint)style + 56L));


    internal static unsafe int TextStyleGetFace(CTextStyle* style) => *(int*)((nint)style + 74L);


    /// <summary>
    /// Both array destroyers pass the array embedded at offset 4 to edu.
    /// </summary>
    internal static unsafe void SplitArrayDestroy(FixArrayConfusion.SplitArray* array) => edu((FixArrayConfusion.Array*)((nint)array + 4L));


    internal static unsafe void TextLineArrayDestroy(TextLineArray* array) => edu((FixArrayConfusion.Array*)((nint)array + 4L));


    /// <summary>
    /// Passes the slots at offsets 936 (lines) and 940 (words) to ijt. The line and word methods
    /// below fill these slots on demand.
    /// </summary>
    internal static unsafe void FrameRecordReleaseArrays(CFrameRecord* frame)
    {
        ijt((DatabaseRecord*)frame, (DatabaseRecord**)((nint)frame + 936L));
        ijt((DatabaseRecord*)frame, (DatabaseRecord**)((nint)frame + 940L));
    }


    /// <summary>
    /// Passes the line id at offset 68 with type 28, and the word id at offset 72 with type 22, to
    /// iju. It calls hxr for a positive warp field id at offset 158. Then it destroys the warp
    /// field object cached at offset 944 with gec and delete, and clears the slot, which
    /// FrameRecordSetWarpField tests before freeing.
    /// </summary>
    internal static unsafe void FrameRecordDestroyData(CFrameRecord* frame)
    {
        iju((DatabaseRecord*)frame, (int*)((nint)frame + 68L), 28);
        iju((DatabaseRecord*)frame, (int*)((nint)frame + 72L), 22);
        CWarpField* warpField;
        int warpFieldId = *(int*)((nint)frame + 158L);
        if (warpFieldId > 0)
        {
            hxr(*(int*)((nint)frame + 48L), warpFieldId);
        }

        warpField = (CWarpField*)(*(int*)((nint)frame + 944L));
        if (warpField != null)
        {
            gec(warpField);
            delete(warpField);
        }

        *(int*)((nint)frame + 944L) = 0;
    }


    /// <summary>
    /// Loads the line array into the slot at offset 936 only when the slot is empty, using the id
    /// at offset 68 and type 28. An array already loaded is left as it is.
    /// </summary>
    internal static unsafe void FrameRecordLoadLineArray(CFrameRecord* frame)
    {
        CFrameRecord* lineArraySlot = (CFrameRecord*)((nint)frame + 936L);
        if (*(int*)lineArraySlot == 0)
        {
            ijs((DatabaseRecord*)frame, (DatabaseRecord**)lineArraySlot, (int*)((nint)frame + 68L), 28, 1);
        }
    }


    /// <summary>
    /// Loads the line array on demand the same way, then efc inserts Count lines at Index. If
    /// loading leaves the slot at 0, the insert is skipped without any error.
    /// </summary>
    internal static unsafe void FrameRecordInsertLines(CFrameRecord* frame, int Index, CTextLine* pLine, int Count)
    {
        CFrameRecord* lineArraySlot = (CFrameRecord*)((nint)frame + 936L);
        if (*(int*)lineArraySlot == 0)
        {
            ijs((DatabaseRecord*)frame, (DatabaseRecord**)lineArraySlot, (int*)((nint)frame + 68L), 28, 1);
        }

        uint lineArray = (uint)(*(int*)lineArraySlot);
        if (lineArray != 0u)
        {
            efc(lineArray, (uint)Index, pLine, (uint)Count);
        }
    }


    /// <summary>
    /// Uses the same on-demand load as FrameRecordInsertLines, then efd removes Count entries
    /// starting at Index. Nothing is removed if no array could be loaded.
    /// </summary>
    internal static unsafe void FrameRecordDeleteLines(CFrameRecord* frame, int Index, int Count)
    {
        CFrameRecord* lineArraySlot = (CFrameRecord*)((nint)frame + 936L);
        if (*(int*)lineArraySlot == 0)
        {
            ijs((DatabaseRecord*)frame, (DatabaseRecord**)lineArraySlot, (int*)((nint)frame + 68L), 28, 1);
        }

        uint lineArray = (uint)(*(int*)lineArraySlot);
        if (lineArray != 0u)
        {
            efd(lineArray, (uint)Index, (uint)Count);
        }
    }


    /// <summary>
    /// The word counterpart of FrameRecordInsertLines: slot 940, the id at offset 72 and type 22.
    /// It skips the insert in the same way when loading fails.
    /// </summary>
    internal static unsafe void FrameRecordInsertWords(CFrameRecord* frame, int Index, CTextWord* pWord, int Count)
    {
        CFrameRecord* wordArraySlot = (CFrameRecord*)((nint)frame + 940L);
        if (*(int*)wordArraySlot == 0)
        {
            ijs((DatabaseRecord*)frame, (DatabaseRecord**)wordArraySlot, (int*)((nint)frame + 72L), 22, 1);
        }

        uint wordArray = (uint)(*(int*)wordArraySlot);
        if (wordArray != 0u)
        {
            efc(wordArray, (uint)Index, pWord, (uint)Count);
        }
    }


    /// <summary>
    /// The word counterpart of FrameRecordDeleteLines, using slot 940, the id at offset 72 and type
    /// 22.
    /// </summary>
    internal static unsafe void FrameRecordDeleteWords(CFrameRecord* frame, int Index, int Count)
    {
        CFrameRecord* wordArraySlot = (CFrameRecord*)((nint)frame + 940L);
        if (*(int*)wordArraySlot == 0)
        {
            ijs((DatabaseRecord*)frame, (DatabaseRecord**)wordArraySlot, (int*)((nint)frame + 72L), 22, 1);
        }

        uint wordArray = (uint)(*(int*)wordArraySlot);
        if (wordArray != 0u)
        {
            efd(wordArray, (uint)Index, (uint)Count);
        }
    }


    /// <summary>
    /// Only a nonzero text id is passed to hyh on the database at offset 48. The id is then zeroed,
    /// so a second call does nothing.
    /// </summary>
    internal static unsafe void FrameRecordDeleteText(CFrameRecord* frame)
    {
        int textId = *(int*)((nint)frame + 52L);
        if (textId != 0)
        {
            hyh(*(int*)((nint)frame + 48L), textId);
            *(int*)((nint)frame + 52L) = 0;
        }
    }


    /// <summary>
    /// Text records are looked up with type 30 and frames with type 31. pError is forwarded to fmw
    /// here, while the frame lookups pass 0 for it.
    /// </summary>
    internal static unsafe CTextRecord* FrameRecordLockText(CFrameRecord* frame, ERRORCODE* pError)
    {
        int textId = *(int*)((nint)frame + 52L);
        return (CTextRecord*)fmw(*(int*)((nint)frame + 48L), textId, pError, 30, 0);
    }


    internal static unsafe CFrameRecord* FrameRecordLockPreviousFrame(CFrameRecord* frame)
    {
        int previousId = *(int*)((nint)frame + 56L);
        return (CFrameRecord*)fmw(*(int*)((nint)frame + 48L), previousId, 0, 31, 0);
    }


    /// <summary>
    /// Offset 60 holds the next frame id, alongside the previous frame id at offset 56.
    /// </summary>
    internal static unsafe CFrameRecord* FrameRecordLockNextFrame(CFrameRecord* frame)
    {
        int nextId = *(int*)((nint)frame + 60L);
        return (CFrameRecord*)fmw(*(int*)((nint)frame + 48L), nextId, 0, 31, 0);
    }


    /// <summary>
    /// Sums the first int of each line for indexes from 0 up to gej(frame), which is called again
    /// on every pass.
    /// </summary>
    internal static unsafe int FrameRecordSumLines(CFrameRecord* frame)
    {
        uint lineArray;
        int index;
        int total = 0;
        index = 0;
        // The line array is reloaded inside the loop because it may not be loaded yet. If loading
        // fails, line stays null and is skipped.
        if (0 < gej(frame))
        {
            do
            {
                lineArray = (uint)(*(int*)((nint)frame + 936L));
                CTextLine* line = null;
                if (lineArray == 0u)
                {
                    ijs((DatabaseRecord*)frame, (DatabaseRecord**)((nint)frame + 936L), (int*)((nint)frame + 68L), 28, 1);
                    lineArray = (uint)(*(int*)((nint)frame + 936L));
                }

                if (lineArray != 0u)
                {
                    line = (CTextLine*)efe(lineArray, (uint)index);
                }

                if (line != null)
                {
                    total = *(int*)line + total;
                }
                index++;
            }
            while (index < gej(frame));
        }

        return total;
    }


    /// <summary>
    /// Works out the column layout. pBound defaults to the frame's own box at offset 88. Either of
    /// the low two bits of the int at offset 106 forces one column, and a stored count below 1
    /// gives 0 columns with zero width and spacing.
    /// </summary>
    internal static unsafe void FrameRecordGetColumnInfo(CFrameRecord* frame, int* pColumns, int* pColumnSpacing, int* pColumnWidth, PBOX* pBound)
    {
        if (pBound == null)
        {
            pBound = (PBOX*)((nint)frame + 88L);
        }

        int totalWidth = *(int*)((nint)pBound + 8L) - *(int*)(pBound + 0L);
        int columns = *(short*)((nint)frame + 152L);
        int columnWidth = 0;
        int columnSpacing = 0;
        if ((*(int*)((nint)frame + 106L) & 3) != 0)
        {
            columns = 1;
        }
        else if (columns < 1)
        {
            columns = 0;
        }
        else if (columns > 1)
        {
            columnWidth = totalWidth / columns;
            columnSpacing = MulFixed(*(int*)((nint)frame + 154L), 1800);
            int leftWidth = MulFixed((*(int*)((nint)frame + 154L) / 2) + *(int*)((nint)frame + 136L), 1800);
            int rightWidth = MulFixed((*(int*)((nint)frame + 154L) / 2) + *(int*)((nint)frame + 144L), 1800);
            // Each column must keep at least 900 after subtracting the spacing, and after
            // subtracting half the spacing plus the value at offset 136 or offset 144. Worked
            // example: a totalWidth of 9000 with 3 columns gives a columnWidth of 3000. If the
            // scaled spacing comes to 2400, then 3000 - 2400 = 600 is below 900, so layout falls
            // back to a single column 9000 wide.
            if (columnWidth - leftWidth < 900 || columnWidth - columnSpacing < 900 || columnWidth - rightWidth < 900)
            {
                columns = 1;
            }
        }

        // A single column, whether stored or forced, spans the whole width with no spacing. With
        // more columns, each is totalWidth / columns wide, and the spacing is not taken out of
        // that width.
        if (columns == 1)
        {
            columnWidth = totalWidth;
            columnSpacing = 0;
        }

        *pColumns = columns;
        *pColumnSpacing = columnSpacing;
        *pColumnWidth = columnWidth;
    }


    /// <summary>
    /// Does nothing when l equals the current id at offset 158. Otherwise it destroys the cached
    /// warp field object, calls hxr for a positive old id and hxq for a positive new id. An id of 0
    /// or below is stored without either call.
    /// </summary>
    internal static unsafe void FrameRecordSetWarpField(CFrameRecord* frame, int l)
    {
        if (*(int*)((nint)frame + 158L) != l)
        {
            CWarpField* warpField = (CWarpField*)(*(int*)((nint)frame + 944L));
            if (warpField != null)
            {
                gec(warpField);
                delete(warpField);
            }

            *(int*)((nint)frame + 944L) = 0;
            int oldWarpFieldId = *(int*)((nint)frame + 158L);
            if (oldWarpFieldId > 0)
            {
                hxr(*(int*)((nint)frame + 48L), oldWarpFieldId);
            }

            *(int*)((nint)frame + 158L) = l;
            if (l > 0)
            {
                hxq(*(int*)((nint)frame + 48L), l);
            }
        }
    }


    internal static unsafe void LineArrayRecordDestroy(CLineArrayRecord* record) => efo((CArrayRecord*)record);


    internal static unsafe void WordArrayRecordDestroy(CWordArrayRecord* record) => efo((CArrayRecord*)record);


    internal static unsafe int GraphicHelperGetCount(GraphicHelper* helper) => 0;


    /// <summary>
    /// Registers ggg to run at process exit through _atexit_m.
    /// </summary>
    internal static unsafe void RegisterExitCleanup() => _atexit_m(&ggg);


    /// <summary>
    /// An iterator over gl holds one pointer and steps 4 bytes per element. Add and Subtract write
    /// the new position to result and leave the iterator unchanged, while Advance moves it in
    /// place.
    /// </summary>
    internal static unsafe gl.RArrayIterator* ArrayBegin(gl* array, gl.RArrayIterator* result)
    {
        *(int*)result = *(int*)((nint)array + 4L);
        return result;
    }


    internal static unsafe void ArrayIteratorDestroy(gl.RArrayIterator* iterator)
    {
    }


    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe gl.RArrayIterator* ArrayIteratorAssign(gl.RArrayIterator* iterator, gl.RArrayIterator* rhs)
    {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }


    internal static unsafe gl.RArrayIterator* ArrayIteratorAdd(gl.RArrayIterator* iterator, gl.RArrayIterator* result, int n)
    {
        *(int*)result = (n * 4) + *(int*)iterator;
        return result;
    }


    /// <summary>
    /// Worked example: with n = 3, the result lies 12 bytes before the iterator's position.
    /// </summary>
    internal static unsafe gl.RArrayIterator* ArrayIteratorSubtract(gl.RArrayIterator* iterator, gl.RArrayIterator* result, int n)
    {
        *(int*)result = *(int*)iterator - (n << 2);
        return result;
    }


    internal static unsafe gl.RArrayIterator* ArrayIteratorAdvance(gl.RArrayIterator* iterator, int n)
    {
        *(int*)iterator = *(int*)iterator + (n << 2);
        return iterator;
    }


    /// <summary>
    /// Copies the current position to result, then moves the iterator one 4-byte element forward,
    /// so result holds the position from before the step.
    /// </summary>
    internal static unsafe gl.RArrayIterator* ArrayIteratorPostIncrement(gl.RArrayIterator* iterator, gl.RArrayIterator* result, int postfix)
    {
        int current = *(int*)iterator;
        *(int*)result = current;
        *(int*)iterator = current + 4;
        return result;
    }


    /// <summary>
    /// Compares the first 8 bytes of both stamps one at a time. The first differing byte returns 0,
    /// and 1 is returned only when all 8 match.
    /// </summary>
    internal static unsafe int TimeStampEquals(CTimeStamp* timeStamp, CTimeStamp* t)
    {
        byte* left = (byte*)timeStamp;
        byte* right = (byte*)t;
        for (int index = 0; index < 8; index++)
        {
            if (right[index] != left[index])
            {
                return 0;
            }
        }

        return 1;
    }
}
