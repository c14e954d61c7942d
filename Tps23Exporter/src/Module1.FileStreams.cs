/*
 * Helpers on native records that are reached through raw byte offsets. They cover TIFF reader
 * setup and teardown, typeface packing and lookup, color and angle conversion, 64-bit multiply and
 * rounded divide, warp-field copies, and RMemoryMappedStream/RFileStream operations built on Win32
 * ANSI file calls. Stream state lives inside the native record: the name string at offset 12, the
 * OS handle at 16, the logical size at 28 and the current position at 40. Reset, Seek, Truncate
 * and the file-time helpers work together through these slots. Win32 failures go through
 * ThrowFileExceptionIfError, which maps GetLastError codes onto the module's 614xx exception
 * codes.
 */
using System;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1
{
    internal static unsafe ERRORCODE OpenTiffInfo(CTIFFInfo* info, StorageDevice* pDevice, int fForceTagRead, int* pWidth, int* pHeight, int* pXResolution, int* pYResolution)
    {
        // Allocates the 512-byte work buffer and stores it at offset 50 before the null check, so
        // on failure that slot already holds 0 and the device slot at 54 is left untouched.
        void* buffer = jxe((uint)512);
        *(int*)((nint)info + 50) = (int)buffer;
        if (buffer == null)
        {
            return ERRORCODE.OutOfMemory;
        }
        *(int*)((nint)info + 54) = (int)pDevice;
        // A nonzero fForceTagRead clears the leading short and sets offset 24 to -1 before jqv
        // runs; jqv fills the four dimension and resolution outputs and its error code is returned
        // as is.
        if (fForceTagRead != 0)
        {
            *(short*)info = ((short)(0));
            *(int*)((nint)info + 24) = -1;
        }
        return jqv(info, pWidth, pHeight, pXResolution, pYResolution);
    }
    /// <summary>
    /// Counterpart to OpenTiffInfo: frees the buffer at offset 50 with jxg and zeroes both the
    /// buffer and device slots.
    /// </summary>
    internal static unsafe void CloseTiffInfo(CTIFFInfo* info)
    {
        jxg((void*)*(int*)((nint)info + 50));
        *(int*)((nint)info + 50) = 0;
        *(int*)((nint)info + 54) = 0;
    }
    internal static unsafe void FreeLzwParser(CTIFFImageDriver* driver)
    {
        LZWParser* parser;
        // The parser pointer is stored as a 32-bit value at offset 154, and 0 means there is no
        // parser.
        uint parserAddress = (uint)(*(int*)((nint)driver + 154));
        if (parserAddress != ((uint)0))
        {
            parser = (LZWParser*)(parserAddress);
            // gqm runs on the parser before delete releases it; the slot is then zeroed, so a
            // second call does nothing.
            gqm(parser);
            delete(parser);
            *(int*)((nint)driver + 154) = 0;
        }
    }
    /// <summary>
    /// Copies the 64-bit FILETIME as two 32-bit halves (low at 0, high at 4) and returns 1 if
    /// either half is nonzero, and 0 for an all-zero time.
    /// </summary>
    internal static unsafe int SetTimeStamp(CTimeStamp* stamp, _FILETIME* t)
    {
        *(uint*)(stamp) = ((uint)0);
        *(uint*)((nint)stamp + 4) = ((uint)0);
        *(uint*)(stamp) = *(uint*)(t);
        int result;
        uint highPart = *(uint*)((nint)t + 4);
        *(uint*)((nint)stamp + 4) = (uint)highPart;
        if ((*(uint*)(stamp) == ((uint)0)) && (highPart == ((uint)0)))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    internal static unsafe int IsOutlineFormatUndefined(OutlineFormat* format)
    {
        int result;
        // A format counts as undefined when its leading short is 32767 or the int at offset 10 is
        // -1; either sentinel alone is enough to return 1.
        if ((*(short*)format != 32767) && (*(int*)((nint)format + 10) != -1))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    
    internal static unsafe int GetTextStyleFlag96(CTextStyle* style)
    {
        // The byte is sign-extended through sbyte, so a stored 0xFF comes back as -1 rather than
        // 255.
        return (int)((sbyte)(*(byte*)((nint)style + 96)));
    }
    internal static unsafe int GetTextStyleFlag97(CTextStyle* style)
    {
        return (int)((sbyte)(*(byte*)((nint)style + 97)));
    }
    internal static unsafe void DestroyFrameAttributes(CFrameAttributes* attributes)
    {
        jxu((bq*)((nint)attributes + 28));
    }
    /// <summary>
    /// The element count is read from offset 8 as an unsigned value and then cast to int.
    /// </summary>
    internal static unsafe int GetStringArraySize(CStringArray* array)
    {
        return (int)(*(uint*)((nint)array + 8));
    }
    internal static unsafe int GetDWordArraySize(CDWordArray* array)
    {
        return (int)(*(uint*)((nint)array + 8));
    }
    internal static void InitializePi()
    {
        // asin(1) is π/2, so dzw becomes π in single precision.
        dzw = (float)(System.Math.Asin(1.0) * 2.0);
    }
    /// <summary>
    /// Depends on dzw, so InitializePi must run first; otherwise dzy is 0.
    /// </summary>
    internal static void InitializeTwoPi()
    {
        dzy = dzw * 2.0f;
    }

    /// <summary>
    /// Packs a face index into the low 14 bits, with bit 14 for bold and bit 15 for italic; for
    /// example, index 5 with both styles gives 0xC005, which is negative as a short.
    /// </summary>
    internal static short typeface_for_fstyle(short index, FONT_STYLE fstyle)
    {
        int typeface = (ushort)((ushort)index & (ushort)0x3FFF);
        if ((fstyle & FONT_STYLE.Bold) != 0)
        {
            typeface |= 0x4000;
        }
        if ((fstyle & FONT_STYLE.Italic) != 0)
        {
            typeface |= 0x8000;
        }
        return (short)typeface;
    }
    /// <summary>
    /// Removes the bold and italic bits that typeface_for_fstyle adds, giving back the bare 14-bit
    /// index.
    /// </summary>
    internal static short typeface_index(short typeface)
    {
        return (short)((ushort)typeface & (ushort)0x3FFF);
    }

    /// <summary>
    /// Walks a singly linked list whose head is at offset 4, with each entry's next pointer at 8
    /// and its name reached through jxk at 12. It returns the zero-based position of the first
    /// case-insensitive name match, or -1.
    /// </summary>
    internal static unsafe short FindFace(FaceList* list, sbyte* face_name)
    {
        FaceEntry* face_entry;
        short index = ((short)(0));
        face_entry = *(FaceEntry**)((nint)list + 4);
        if (face_entry != null)
        {
            do
            {
                if (0 == stricmp(face_name, jxk((bt*)((nint)face_entry + 12))))
                {
                    return index;
                }
                face_entry = *(FaceEntry**)((nint)face_entry + 8);
                ++index;
            }
            while (face_entry != null);
        }
        return -1;
    }
    internal static unsafe short FindTypeface(TypefaceServer* server, sbyte* face_name, int fReplace)
    {
        short faceIndex = unchecked((short)(FindFace((FaceList*)((nint)server + 32), face_name)));
        if ((faceIndex == -1) && (fReplace != 0))
        {
            // When the name is not found and replacement is allowed, the fallback index stored at
            // offset 56 is returned instead; if fReplace is 0, -1 is returned as is.
            faceIndex = *(short*)((nint)server + 56);
        }
        return faceIndex;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTypefaceAvailable(TypefaceServer* server, bq* strName)
    {
        // Reports every name as available without looking at the server or the name.
        return true;
    }
    internal static unsafe void FreeData(void* pData)
    {
        jxg(pData);
    }
    internal static int scale_number(int x, int n, int d)
    {
        // Multiplies before dividing to keep precision, with int truncation toward zero, so (7, 2,
        // 3) gives 14 / 3 = 4. A d of 0 throws DivideByZeroException.
        return x * n / d;
    }
    internal static int scale_pcoord(int x, int n, int d)
    {
        // Computes the ratio in double first and then truncates, so (7, 2, 3) gives 0.666… × 7 =
        // 4.67, which becomes 4.
        return (int)((double)n / (double)d * x);
    }
    internal static uint rgbcolor_from_color(uint color)
    {
        short green, blue;
        // Each of the low three bytes is inverted (255 minus the value). The top byte then acts as
        // an amount taken off all three channels, with each clamped at 0.
        int red = 255 - (byte)(color >> 16);
        green = (short)(255 - (byte)(color >> 8));
        blue = (short)(255 - (byte)(color));
        short intensity = (short)((uint)color >> 24);
        if (intensity != 0)
        {
            red -= intensity;
            if (red < 0)
            {
                red = 0;
            }
            green = (short)(green - intensity);
            if (green < 0)
            {
                green = 0;
            }
            blue = (short)(blue - intensity);
            if (blue < 0)
            {
                blue = 0;
            }
        }
        // Packs the channels as red << 16 | green << 8 | blue; for example, 0x10FF0000 gives
        // 0x00EFEF.
        return (uint)(((red & 0xFF) * 0x100 + (short)(green & 0xFF)) * 0x100 + (short)(blue & 0xFF));
    }
    internal static double normalize_angle(double angle)
    {
        // Brings the angle into [0, 2π) by repeatedly adding or subtracting 2π; for example, -1
        // becomes about 5.283. NaN fails both tests and is returned unchanged.
        if (angle < 0)
        {
            do
            {
                angle += 6.283185307179586;
            } while (angle < 0);
        }
        if (angle >= 6.283185307179586)
        {
            do
            {
                angle -= 6.283185307179586;
            } while (angle >= 6.283185307179586);
        }
        return angle;
    }
    /// <summary>
    /// Boxes are four ints: left, top, right and bottom. The union takes the smaller left and top
    /// and the larger right and bottom. result may be the same box as a or b, because each field is
    /// read from both inputs before it is written.
    /// </summary>
    internal static unsafe void UnionBox(PBOX* result, PBOX* a, PBOX* b)
    {
        int resulta, resultb, resultc, resultd;

        int left = *(int*)(a);
        int left0 = *(int*)(b);
        resulta = (left < left0) ? left : left0;
        *(int*)(result) = resulta;
        int top = *(int*)((nint)a + 4);
        int top0 = *(int*)((nint)b + 4);
        resultb = (top < top0) ? top : top0;
        *(int*)((nint)result + 4) = resultb;
        int right = *(int*)((nint)a + 8);
        int right0 = *(int*)((nint)b + 8);
        resultc = (right > right0) ? right : right0;
        *(int*)((nint)result + 8) = resultc;
        int bottom = *(int*)((nint)a + 12);
        int bottom0 = *(int*)((nint)b + 12);
        resultd = (bottom > bottom0) ? bottom : bottom0;
        *(int*)((nint)result + 12) = resultd;
    }
    internal static uint color_from_colorref(uint color)
    {
        uint red = (uint)((uint)color >> 16);
        // Because + binds tighter than ^, the whole sum is XORed. The effect is to swap bytes 0
        // and 2, invert all three low bytes and drop the top byte; for example, 0x00AABBCC becomes
        // 0x334455.
        return (uint)((((uint)((ushort)color >> 8) + (uint)(((uint)((byte)color)) * (uint)256)) * (uint)256) + (byte)red ^ (uint)0xFFFFFF);
    }
    internal static uint colorref_from_color(uint color)
    {
        uint rgbcolor = rgbcolor_from_color(color);
        // Reverses the byte order of the rgbcolor_from_color result. For a color whose top byte is
        // 0, this undoes color_from_colorref: 0x334455 becomes 0xCCBBAA and then 0xAABBCC.
        return (uint)(((((uint)(byte)(rgbcolor >> 8) | (uint)(((uint)((byte)rgbcolor)) * (uint)256)) * (uint)256) | (byte)(rgbcolor >> 16)));
    }

    /// <summary>
    /// Writes the signed 64-bit product as two ints, the high word at dst[0] and the low word at
    /// dst[1]. The multiply is done on magnitudes, and the sign is taken from the XOR of the
    /// inputs.
    /// </summary>
    internal static unsafe void Multiply64(int src1, int src2, int* dst)
    {
        bool sign = ((src1 ^ src2) < 0);
        if (src1 < 0)
        {
            src1 = -src1;
        }
        if (src2 < 0)
        {
            src2 = -src2;
        }
        uint high, middle;
        ushort hi1, lo1, hi2, lo2;
        uint low;
        hi1 = unchecked((ushort)(src1 >> 16));
        lo1 = unchecked((ushort)src1);
        hi2 = unchecked((ushort)(src2 >> 16));
        lo2 = unchecked((ushort)src2);
        // Uses 16-bit halves. The magnitudes are at most 2^31, so each high half is at most 0x8000
        // and the sum of the two cross products fits in 32 bits.
        middle = (uint)hi2 * (uint)lo1 + (uint)lo2 * (uint)hi1;
        high = (uint)hi2 * (uint)hi1 + (middle >> 16);
        middle = (middle << 16);
        low = (uint)lo2 * (uint)lo1 + middle;
        // If adding the shifted middle term wrapped the low word, the carry goes into the high
        // word. For example, 0x10000 × 0x10000 gives high 1, low 0.
        high = (uint)((low < middle ? 1 : 0)) + high;
        *dst = unchecked((int)high);
        *(int*)((nint)dst + 4) = unchecked((int)low);
        if (sign)
        {
            // Negates the 64-bit value in two's complement. If the low word is nonzero, the borrow
            // makes the high word ~high; otherwise the high word is itself negated.
            low = ((uint)(-((int)low)));
            if (low != ((uint)0))
            {
                high = ~high;
            }
            else
            {
                high = ((uint)(-((int)high)));
            }
        }
        *dst = unchecked((int)high);
        *(int*)((nint)dst + 4) = unchecked((int)low);
    }
    /// <summary>
    /// Divides the 64-bit value (high word first) by src1, rounding to the nearest integer. A
    /// quotient that does not fit in 31 bits saturates to int.MaxValue or int.MinValue, depending
    /// on the sign.
    /// </summary>
    internal static unsafe int Divide64(int src1, int* src2)
    {
        uint high = (uint)(*(int*)src2);
        uint low = (uint)(*(int*)((nint)src2 + 4));
        uint divisorHigh, divisorLow, quotient, bit;
        int sign = ((((int)high ^ src1) < 0) ? 1 : 0);
        if ((int)high < 0)
        {
            low = ((uint)(-((int)low)));
            if (low != ((uint)0))
            {
                high = ~high;
            }
            else
            {
                high = ((uint)(-((int)high)));
            }
        }
        if (src1 < 0)
        {
            src1 = -src1;
        }
        quotient = 0;
        bit = (uint)0x40000000;
        // The divisor starts as src1 shifted left by 31, split across divisorHigh and divisorLow.
        // divisorHigh is src1 >> 1, and adding it to the dividend supplies the half divisor used
        // for rounding.
        divisorLow = (uint)(src1 << 31);
        divisorHigh = (uint)src1 >> 1;
        low = divisorHigh + low;
        high = (uint)((low < divisorHigh ? 1 : 0)) + high;
        // If the rounded dividend is at least src1 × 2^31, the quotient would need 32 bits, so the
        // function saturates here.
        if ((high > divisorHigh) || ((high == divisorHigh) && (low >= divisorLow)))
        {
            return (sign != 0) ? int.MinValue : int.MaxValue;
        }
        // Binary long division from bit 30 downward. It shifts the divisor right one bit per step
        // and subtracts wherever it fits, until the high word is empty or all bits are used.
        while (high != ((uint)0))
        {
            divisorLow = divisorLow >> 1;
            if ((divisorHigh & (uint)1) != ((uint)0))
            {
                divisorLow = divisorLow - (uint)0x80000000;
            }
            divisorHigh = divisorHigh >> 1;
            if (divisorHigh < high)
            {
                high = high - divisorHigh;
                if (divisorLow > low)
                {
                    high = high - (uint)1;
                }
                low = low - divisorLow;
                quotient = bit + quotient;
            }
            else if ((divisorHigh == high) && (divisorLow <= low))
            {
                high = ((uint)0);
                low = low - divisorLow;
                quotient = bit + quotient;
            }
            bit = bit >> 1;
            if (bit == ((uint)0))
            {
                break;
            }
        }
        // Once the remainder fits in 32 bits, a plain unsigned divide finishes the job. For
        // example, 10 / 3 becomes 11 / 3 = 3 and 11 / 3 becomes 12 / 3 = 4, since the rounding
        // half was added earlier.
        if (low >= (uint)src1)
        {
            quotient = low / ((uint)src1) + quotient;
        }
        if (sign != 0)
        {
            return unchecked((int)(((uint)(-((int)quotient)))));
        }
        return unchecked((int)(quotient));
    }

    /// <summary>
    /// Performs no initialisation and returns the same pointer, matching the empty
    /// DestroyWarpFieldEdge.
    /// </summary>
    internal static unsafe CWarpFieldEdge* ConstructWarpFieldEdge(CWarpFieldEdge* edge)
    {
        return edge;
    }
    internal static unsafe void DestroyWarpFieldEdge(CWarpFieldEdge* edge)
    {
    }
    /// <summary>
    /// The layout is a leading short followed by four 34-byte edges, each a short plus eight ints,
    /// so 138 bytes are copied field by field; GetWarpFieldBounds copies the other way.
    /// </summary>
    internal static unsafe void SetWarpFieldBounds(CWarpFieldBounds* bounds, CWarpFieldBoundsData* Data)
    {
        *(short*)bounds = *(short*)Data;
        for (int edge = 0; edge < 4; edge++)
        {
            int offset = 2 + edge * 34;
            *(short*)((nint)bounds + offset) = *(short*)((nint)Data + offset);
            for (int point = 0; point < 8; point++)
            {
                int field = offset + 2 + point * 4;
                *(int*)((nint)bounds + field) = *(int*)((nint)Data + field);
            }
        }
    }

    internal static unsafe void GetWarpFieldBounds(CWarpFieldBounds* bounds, CWarpFieldBoundsData* Data)
    {
        *(short*)Data = *(short*)bounds;
        for (int edge = 0; edge < 4; edge++)
        {
            int offset = 2 + edge * 34;
            *(short*)((nint)Data + offset) = *(short*)((nint)bounds + offset);
            for (int point = 0; point < 8; point++)
            {
                int field = offset + 2 + point * 4;
                *(int*)((nint)Data + field) = *(int*)((nint)bounds + field);
            }
        }
    }
    internal static unsafe ERRORCODE AssignWarpFieldRecord(WarpFieldRecord* warpRecord, DatabaseRecord* record)
    {
        // Treats the warp record as its DatabaseRecord part and returns ijo's error code.
        return ijo((DatabaseRecord*)warpRecord, record);
    }
    internal static int InchesToPixels(double inches)
    {
        // Truncates toward zero; for example, 1.5 inches at 96 DPI gives 144.
        return (int)((double)GetSystemDPI() * inches);
    }
    /// <summary>
    /// Copies every field except the first 4 bytes. The name at offset 12 goes through hmd, and the
    /// flags, handle, size and position are copied as raw values.
    /// </summary>
    internal static unsafe RMemoryMappedStream* AssignMemoryMappedStream(RMemoryMappedStream* target, RMemoryMappedStream* source)
    {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(byte*)((nint)target + 8) = *(byte*)((nint)source + 8);
        *(byte*)((nint)target + 9) = *(byte*)((nint)source + 9);
        *(byte*)((nint)target + 10) = *(byte*)((nint)source + 10);
        hmd((RMBCString*)((nint)target + 12), (RMBCString*)((nint)source + 12));
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)source + 20);
        *(int*)((nint)target + 24) = *(int*)((nint)source + 24);
        *(int*)((nint)target + 28) = *(int*)((nint)source + 28);
        *(int*)((nint)target + 32) = *(int*)((nint)source + 32);
        *(int*)((nint)target + 36) = *(int*)((nint)source + 36);
        *(int*)((nint)target + 40) = *(int*)((nint)source + 40);
        return target;
    }
    internal static unsafe RFileStream* AssignFileStream(RFileStream* target, RFileStream* source)
    {
        AssignMemoryMappedStream((RMemoryMappedStream*)target, (RMemoryMappedStream*)source);
        return target;
    }
    internal static unsafe void OpenFileStream(RFileStream* stream, RMBCString* rFilename, EAccessMode access)
    {
        // Sets the stream name at offset 12 before juo opens it; the second overload leaves the
        // existing name as it is.
        hmd((RMBCString*)((nint)stream + 12), rFilename);
        juo((RMemoryMappedStream*)stream, access);
    }
    internal static unsafe void OpenFileStream(RFileStream* stream, EAccessMode eOpenMode)
    {
        juo((RMemoryMappedStream*)stream, eOpenMode);
    }
    internal static unsafe void GetFileStreamId(RFileStream* stream, XPlatformFileID* xpID)
    {
        // Copies the name, the int at offset 4 and the byte at offset 8 into the ID, which
        // together identify the stream's file.
        hmd((RMBCString*)((nint)xpID + 12), (RMBCString*)((nint)stream + 12));
        *(uint*)((nint)xpID + 4) = *(uint*)((nint)stream + 4);
        *(byte*)((nint)xpID + 8) = *(byte*)((nint)stream + 8);
    }
    /// <summary>
    /// Only stores the flag at offset 9; nothing in this method acts on it.
    /// </summary>
    internal static unsafe void SetDeleteOnClose(RFileStream* stream, byte fDelete)
    {
        *(byte*)((nint)stream + 9) = fDelete;
    }
    internal static unsafe void VerifyFileWritable(RMBCString* filename)
    {
        // Opens the existing file with GENERIC_WRITE and no sharing just to test access. The
        // handle is closed at once, so the check leaves no handle open.
        void* handle = CreateFileA(hmf(filename), (uint)0x40000000, (uint)0, 0, (uint)3, (uint)0, 0);
        if ((nint)handle == -1)
        {
            ThrowFileExceptionIfError();
        }
        CloseHandle(handle);
    }

    internal static unsafe int MoveFile(sbyte* lpExistingFileName, sbyte* lpNewFileName)
    {
        return MoveFileA(lpExistingFileName, lpNewFileName);
    }

    internal static unsafe int DeleteFile(sbyte* lpFileName)
    {
        return DeleteFileA(lpFileName);
    }

    internal static void ThrowFileExceptionIfError()
    {
        uint ulError;
        ulError = GetLastError();
        uint ulException;
        // Translates Win32 error codes into the module's exception codes. Codes already in the
        // 614xx set listed below pass through unchanged, and any unlisted code becomes 61441.
        switch (ulError)
        {
        case 2:
            ulException = 61442;
            break;
        case 3:
            ulException = 61443;
            break;
        case 4:
            ulException = 61445;
            break;
        case 5:
            ulException = 61446;
            break;
        case 8:
            ulException = 61470;
            break;
        case 10:
        case 21:
            ulException = 61471;
            break;
        case 25:
            ulException = 61449;
            break;
        case 32:
        case 183:
            ulException = 61451;
            break;
        case 33:
            ulException = 61452;
            break;
        case 112:
            ulException = 61448;
            break;
        case 61444:
        case 61453:
        case 61454:
        case 61455:
        case 61456:
        case 61457:
        case 61468:
            ulException = ulError;
            break;
        default:
            ulException = 61441;
            break;
        }
        ThrowException(ulException);
    }
    internal static void ThrowFileException(uint ulError)
    {
        // Turns a module code into a platform error through GetPlatformException and stores it as
        // the last error, so it takes the same translation path as a real Win32 failure.
        SetLastError(GetPlatformException(ulError));
        ThrowFileExceptionIfError();
    }
    internal static unsafe void ResetMemoryMappedStream(RMemoryMappedStream* stream, byte fClearName)
    {
        // Always marks the handle (16) and offset 24 as -1 and zeroes the size (28), position (40)
        // and offset 36. The name and offsets 20 and 32 are cleared only when fClearName is
        // nonzero.
        if (fClearName != 0)
        {
            hmb((RMBCString*)((nint)stream + 12));
        }
        *(int*)((nint)stream + 16) = -1;
        *(int*)((nint)stream + 24) = -1;
        *(int*)((nint)stream + 36) = 0;
        *(int*)((nint)stream + 28) = 0;
        *(int*)((nint)stream + 40) = 0;
        if (fClearName != 0)
        {
            *(int*)((nint)stream + 32) = 0;
            *(int*)((nint)stream + 20) = 0;
        }
    }
    internal static unsafe byte GetMemoryMappedStreamState(RMemoryMappedStream* stream)
    {
        return irz((RStream*)stream);
    }
    internal static unsafe byte MemoryMappedFileExists(RMemoryMappedStream* stream)
    {
        byte btmp;
        // GetFileAttributesA returns 0xFFFFFFFF on any failure, so a path that cannot be queried
        // also counts as not existing.
        if (uint.MaxValue != GetFileAttributesA(hmf((RMBCString*)((nint)stream + 12))))
        {
            btmp = 1;
        }
        else
        {
            btmp = 0;
        }
        return btmp;
    }
    internal static unsafe RMBCString* GetMemoryMappedStreamName(RMemoryMappedStream* stream)
    {
        return (RMBCString*)((nint)stream + 12);
    }
    internal static unsafe void* GetMemoryMappedStreamHandle(RMemoryMappedStream* stream)
    {
        return (void*)*(int*)((nint)stream + 16);
    }
    internal static unsafe void GetMemoryMappedFileTimes(RMemoryMappedStream* stream, FileTimeInfo* fileTimeInfo)
    {
        *(sbyte*)((nint)fileTimeInfo + 24) = 0;
        uint handle = (uint)(*(int*)((nint)stream + 16));
        // Both 0 and -1 count as no handle. The validity byte at 24 is set only when GetFileTime
        // fills the three FILETIMEs at offsets 0, 8 and 16.
        if ((uint.MaxValue != handle) && (((uint)0) != handle) && 0 != GetFileTime(handle, (_FILETIME*)fileTimeInfo, (_FILETIME*)((nint)fileTimeInfo + 8), (_FILETIME*)((nint)fileTimeInfo + 16)))
        {
            *(sbyte*)((nint)fileTimeInfo + 24) = 1;
        }
    }
    internal static unsafe void SetMemoryMappedFileTimes(RMemoryMappedStream* stream, FileTimeInfo* fileTimeInfo)
    {
        // Reopens the file by name with read/write access and no sharing. The handle is stored in
        // the stream's handle slot only until it is closed below, after which the slot holds -1.
        void* handle = CreateFileA(hmf((RMBCString*)((nint)stream + 12)), (uint)0xC0000000, (uint)0, 0, (uint)3, (uint)128, 0);
        *(int*)((nint)stream + 16) = (int)handle;
        if ((*(byte*)((nint)fileTimeInfo + 24) != 0) && !(-1 == (nint)handle) && !(0 == (nint)handle))
        {
            SetFileTime(handle, (_FILETIME*)fileTimeInfo, (_FILETIME*)((nint)fileTimeInfo + 8), (_FILETIME*)((nint)fileTimeInfo + 16));
        }
        CloseHandle((void*)*(int*)((nint)stream + 16));
        *(int*)((nint)stream + 16) = -1;
    }
    internal static unsafe void SeekMemoryMappedStream(RMemoryMappedStream* stream, uint ySeekPosition)
    {
        // The limit is the logical size at offset 28; with a size of 100, seeking to 100 succeeds
        // and seeking to 101 raises code 61449.
        if (ySeekPosition > (uint)(*(int*)((nint)stream + 28)))
        {
            SetLastError(GetPlatformException((uint)61449));
            ThrowFileExceptionIfError();
        }
        *(int*)((nint)stream + 40) = (int)ySeekPosition;
    }
    internal static unsafe uint GetMemoryMappedStreamPosition(RMemoryMappedStream* stream)
    {
        return (uint)(*(int*)((nint)stream + 40));
    }
    internal static unsafe void TruncateMemoryMappedFile(RMemoryMappedStream* stream)
    {
        void* handle = CreateFileA(hmf((RMBCString*)((nint)stream + 12)), (uint)0xC0000000, (uint)0, 0, (uint)3, (uint)128, 0);
        *(int*)((nint)stream + 16) = (int)handle;
        if ((nint)handle == -1)
        {
            ThrowFileExceptionIfError();
        }
        // Moves to the logical size from the file's start so that SetEndOfFile cuts the file at
        // that length.
        SetFilePointer(handle, *(int*)((nint)stream + 28), 0, (uint)0);
        int truncated = SetEndOfFile((void*)*(int*)((nint)stream + 16));
        // The error is captured before CloseHandle, which could overwrite it, and is restored with
        // SetLastError before translation.
        uint truncateError = GetLastError();
        CloseHandle((void*)*(int*)((nint)stream + 16));
        *(int*)((nint)stream + 16) = -1;
        if (truncated == 0)
        {
            SetLastError(truncateError);
            ThrowFileExceptionIfError();
        }
    }
    internal static unsafe void GetMemoryMappedAccessFlags(RMemoryMappedStream* stream, EAccessMode eOpenMode, uint* ulDesiredAccess, uint* ulProtection, uint* ulMapAccess, uint* ulCreateDist)
    {
        // Read returns early, so only the write-capable modes reach the create check below, where
        // the two Create variants change the creation disposition from 4 to 2. Modes not listed
        // leave all outputs unwritten.
        switch (eOpenMode)
        {
        case EAccessMode.Read:
            *(uint*)ulDesiredAccess = unchecked((uint)(unchecked((int)((uint)(-2147483648)))));
            *(uint*)ulProtection = unchecked((uint)0x8000002);
            *(uint*)ulMapAccess = unchecked((uint)0x0004);
            *(uint*)ulCreateDist = unchecked((uint)0x0003);
            return;
        case EAccessMode.ReadWrite:
        case EAccessMode.ReadWriteCreate:
            *(uint*)ulDesiredAccess = unchecked((uint)(unchecked((int)((uint)(-1073741824)))));
            *(uint*)ulProtection = unchecked((uint)0x8000004);
            *(uint*)ulMapAccess = unchecked((uint)0x0002);
            *(uint*)ulCreateDist = unchecked((uint)0x0004);
            break;
        case EAccessMode.Write:
        case EAccessMode.WriteCreate:
            *(uint*)ulDesiredAccess = unchecked((uint)(unchecked((int)((uint)(-1073741824)))));
            *(uint*)ulProtection = unchecked((uint)0x8000004);
            *(uint*)ulMapAccess = unchecked((uint)0x0002);
            *(uint*)ulCreateDist = unchecked((uint)0x0004);
            break;
        }
        if (((EAccessMode.ReadWriteCreate == eOpenMode)) || ((EAccessMode.WriteCreate == eOpenMode)))
        {
            *(uint*)ulCreateDist = unchecked((uint)0x0002);
        }
    }
    internal static unsafe uint GetMemoryMappedStreamSize(RMemoryMappedStream* stream)
    {
        return (uint)(*(int*)((nint)stream + 28));
    }
    internal static unsafe uint GetMemoryMappedChunkSize(RMemoryMappedStream* stream)
    {
        // A fixed 32768 bytes for every stream; the stream argument is not read.
        return (uint)512*64;
    }
    internal static unsafe void ReleaseMemoryMappedBuffer(RMemoryMappedStream* stream, byte* pBuffer)
    {
    }
}
