/*
 * Low-level helpers read and write fields of native drawing, image, synchronisation and archive
 * objects by fixed byte offsets from raw pointers, and wrap Win32 GDI, kernel and C runtime calls.
 * Colours are packed as one 32-bit value with red in the low byte, green next and blue third. The
 * bitmap routines treat a device independent bitmap as a 40-byte header, an optional colour table
 * and padded rows: the size, palette and stride helpers feed one another, and BuildLineTable and
 * the pixel scanners use their results. Reference counts and ownership flags decide when GDI
 * handles are deleted.
 */
using System;
using System.Collections.Generic;
#pragma warning disable 1591
internal unsafe partial class Module1
{
    /// <summary>
    /// Value WaitForSingleObject returns when the object is still unsignalled once the timeout runs
    /// out (WAIT_TIMEOUT).
    /// </summary>
    private const uint WaitTimeout = 258u;
    /// <summary>
    /// Index passed to GetDeviceCaps to ask for bits per pixel (BITSPIXEL).
    /// </summary>
    private const int BitsPixel = 12;
    /// <summary>
    /// Compression code meaning the colour table holds three channel masks (BI_BITFIELDS).
    /// </summary>
    private const int BiBitFields = 3;
    private const int ArchiveEndOfFile = 3;
    /// <summary>
    /// memcpy_s error codes: 12 is ENOMEM; 80 is the runtime's truncation code, which CheckedMemcpy
    /// accepts as success.
    /// </summary>
    private const int ErrNoMem = 12;
    private const int ErrTruncate = 80;
    /// <summary>
    /// Largest point count per transfer, so that count times 8 bytes stays within int: 0x0FFFFFFF *
    /// 8 = 0x7FFFFFF8.
    /// </summary>
    private const uint MaxPointsPerChunk = 268435455u;

    // Pen info

    internal static byte PenInfoEquals(RGDIPenInfo* a, RGDIPenInfo* rhs)
    {
        // Two pen infos are equal when their first three ints all match, so any other bytes in the
        // struct are ignored.
        int* left = (int*)a;
        int* right = (int*)rhs;
        return (byte)(right[0] == left[0] && right[1] == left[1] && right[2] == left[2] ? 1 : 0);
    }

    internal static byte PenInfoNotEquals(RGDIPenInfo* a, RGDIPenInfo* rhs)
    {
        int* left = (int*)a;
        int* right = (int*)rhs;
        return (byte)(right[0] != left[0] || right[1] != left[1] || right[2] != left[2] ? 1 : 0);
    }

    // Pen handle wrapper

    internal static RGDIPen* InitPen(RGDIPen* a, HPEN__* hpen)
    {
        *(HPEN__**)a = hpen;
        *((byte*)a + 4) = 0;
        // Byte 4 is the ownership flag, so a freshly initialised wrapper never deletes the handle
        // it was given.
        return a;
    }

    internal static void DestroyPen(RGDIPen* a)
    {
        // The handle is deleted only when the wrapper owns it and it is non-zero; otherwise
        // destroying leaves the GDI object alive.
        if (*((byte*)a + 4) != 0)
        {
            uint handle = *(uint*)a;
            if (handle != 0u)
            {
                DeleteObject(handle);
            }
        }
    }

    internal static HPEN__* GetPenHandle(RGDIPen* a)
    {
        return *(HPEN__**)a;
    }

    internal static byte PenEquals(RGDIPen* a, RGDIPen* rhs)
    {
        // Equality compares only the handle in the first four bytes and ignores the ownership
        // flag.
        return (byte)(*(int*)rhs == *(int*)a ? 1 : 0);
    }

    internal static byte PenNotEquals(RGDIPen* a, RGDIPen* rhs)
    {
        return (byte)(*(int*)rhs == *(int*)a ? 0 : 1);
    }

    // Font handle wrapper

    internal static RGDIFont* InitFont(RGDIFont* a, HFONT__* hFont)
    {
        *(HFONT__**)a = hFont;
        *((byte*)a + 4) = 0;
        return a;
    }

    internal static void DestroyFont(RGDIFont* a)
    {
        // Same ownership rule as DestroyPen: the font is deleted only when byte 4 is set and the
        // handle is non-zero.
        if (*((byte*)a + 4) != 0)
        {
            uint handle = *(uint*)a;
            if (handle != 0u)
            {
                DeleteObject(handle);
            }
        }
    }

    internal static HFONT__* GetFontHandle(RGDIFont* a)
    {
        return *(HFONT__**)a;
    }

    internal static byte FontEquals(RGDIFont* a, RGDIFont* rhs)
    {
        return (byte)(*(int*)rhs == *(int*)a ? 1 : 0);
    }

    internal static byte FontNotEquals(RGDIFont* a, RGDIFont* rhs)
    {
        return (byte)(*(int*)rhs == *(int*)a ? 0 : 1);
    }

    // Vector image

    internal static void SetVectorImageRect(RVectorImage* a, bv* rectDims)
    {
        // Four ints starting at offset 28 hold the rectangle; GetVectorImageRect reads back the
        // same slot.
        int* target = (int*)((byte*)a + 28);
        int* source = (int*)rectDims;
        target[0] = source[0];
        target[1] = source[1];
        target[2] = source[2];
        target[3] = source[3];
    }

    internal static void GetVectorImageRect(RVectorImage* a, bv* rRect)
    {
        int* source = (int*)((byte*)a + 28);
        int* target = (int*)rRect;
        target[0] = source[0];
        target[1] = source[1];
        target[2] = source[2];
        target[3] = source[3];
    }

    // Image colour

    internal static byte ImageColorEquals(RImageColor* a, RImageColor* rhs)
    {
        byte* left = (byte*)a;
        byte* right = (byte*)rhs;
        // Fields are compared cheapest first and && stops at the first mismatch, so gzj compares
        // the transforms at offset 40 only when the int at 28 and the shorts at 32, 34 and 36 all
        // match.
        bool equal = *(int*)(left + 28) == *(int*)(right + 28)
            && *(ushort*)(left + 32) == *(ushort*)(right + 32)
            && *(ushort*)(left + 34) == *(ushort*)(right + 34)
            && *(short*)(left + 36) == *(short*)(right + 36)
            && gzj((R2dTransform*)(left + 40), (R2dTransform*)(right + 40)) != 0;
        return (byte)(equal ? 1 : 0);
    }

    internal static byte ImageColorNotEquals(RImageColor* a, RImageColor* rhs)
    {
        // Defined as the negation of ImageColorEquals, so both stay consistent if the compared
        // fields change.
        return (byte)(ImageColorEquals(a, rhs) == 0 ? 1 : 0);
    }

    internal static void SetImageColorBounds(RImageColor* a, bv* rcBounds)
    {
        int* target = (int*)((byte*)a + 64);
        int* source = (int*)rcBounds;
        target[0] = source[0];
        target[1] = source[1];
        target[2] = source[2];
        target[3] = source[3];
    }

    internal static void SetImageColorTransform(RImageColor* a, R2dTransform* transform)
    {
        gzi((R2dTransform*)((byte*)a + 96), transform);
    }

    /// <summary>
    /// Tint is the short at offset 36, the same field ImageColorEquals compares.
    /// </summary>
    internal static short GetImageColorTint(RImageColor* a)
    {
        return *(short*)((byte*)a + 36);
    }

    internal static void SetImageColorTint(RImageColor* a, short tint)
    {
        *(short*)((byte*)a + 36) = tint;
    }

    /// <summary>
    /// Flags are the ushort at offset 34, also part of the equality test.
    /// </summary>
    internal static ushort GetImageColorFlags(RImageColor* a)
    {
        return *(ushort*)((byte*)a + 34);
    }

    internal static void SetImageColorFlags(RImageColor* a, ushort wFlags)
    {
        *(ushort*)((byte*)a + 34) = wFlags;
    }

    internal static uint GetImageColorSize(RImageColor* a)
    {
        // Size is the int at offset 8 plus a fixed 46 bytes, so a stored 100 gives 146.
        return (uint)(*(int*)((byte*)a + 8) + 46);
    }

    // Solid colour (red in the low byte, then green, then blue)

    internal static RSolidColor* InitSolidColor(RSolidColor* a, RSolidColor* left, RSolidColor* right, float percent)
    {
        // Blend is a per-channel linear interpolation from left to right.
        uint leftColor = *(uint*)left;
        uint rightColor = *(uint*)right;
        byte leftRed = (byte)leftColor;
        byte leftGreen = (byte)(leftColor >> 8);
        byte leftBlue = *((byte*)left + 2);
        byte rightRed = (byte)rightColor;
        byte rightGreen = (byte)(rightColor >> 8);
        byte rightBlue = *((byte*)right + 2);

        // The cast to uint truncates: left red 100, right red 200, percent 0.25 gives 100 * 0.25 +
        // 100 = 125.
        uint red = (uint)((rightRed - leftRed) * (double)percent + leftRed);
        uint green = (uint)((rightGreen - leftGreen) * (double)percent + leftGreen);
        uint blue = (uint)((rightBlue - leftBlue) * (double)percent + leftBlue);

        *(uint*)a = ((blue & 255u) << 8 | (green & 255u)) << 8 | (red & 255u);
        return a;
    }

    internal static RSolidColor* InitSolidColor(RSolidColor* a, EColors eColor)
    {
        // Constants follow the red-low layout, so yellow 0x00FFFF is full red plus full green, and
        // an unlisted value leaves the target unchanged.
        switch (eColor)
        {
            case EColors.kBlack:
                *(int*)a = 0x000000;
                break;
            case EColors.kWhite:
                *(int*)a = 0xFFFFFF;
                break;
            case EColors.kYellow:
                *(int*)a = 0x00FFFF;
                break;
            case EColors.kMagenta:
                *(int*)a = 0xFF00FF;
                break;
            case EColors.kRed:
                *(int*)a = 0x0000FF;
                break;
            case EColors.kCyan:
                *(int*)a = 0xFFFF00;
                break;
            case EColors.kGreen:
                *(int*)a = 0x00FF00;
                break;
            case EColors.kBlue:
                *(int*)a = 0xFF0000;
                break;
            case EColors.kGray:
                *(int*)a = 0x808080;
                break;
            case EColors.kLightGray:
                *(int*)a = 0xC0C0C0;
                break;
            case EColors.kDarkGray:
                *(int*)a = 0x404040;
                break;
        }
        return a;
    }

    internal static void LightenColor(RSolidColor* a, float scale)
    {
        uint color = *(uint*)a;
        byte red = (byte)color;
        byte green = (byte)(color >> 8);
        byte blue = *((byte*)a + 2);

        // Each channel moves toward 255 by scale times its remaining headroom, rounded to the
        // nearest integer with halves going away from zero.
        float redScaled = (float)((255 - red) * (double)scale);
        int redDelta = redScaled >= 0f ? (int)(redScaled + 0.5001) : (int)(redScaled - 0.4999);
        float greenScaled = (float)((255 - green) * (double)scale);
        int greenDelta = greenScaled >= 0f ? (int)(greenScaled + 0.5001) : (int)(greenScaled - 0.4999);
        float blueScaled = (float)((255 - blue) * (double)scale);
        int blueDelta = blueScaled >= 0f ? (int)(blueScaled + 0.5001) : (int)(blueScaled - 0.4999);

        // Example: red 55, scale 0.5 gives headroom 200, delta 100, new red 155; sums above 255
        // are capped at 255.
        uint redSum = (uint)(red + redDelta);
        byte newRed = redSum > 255u ? (byte)255 : (byte)redSum;
        uint greenSum = (uint)(green + greenDelta);
        byte newGreen = greenSum > 255u ? (byte)255 : (byte)greenSum;
        uint blueSum = (uint)(blue + blueDelta);
        byte newBlue = blueSum > 255u ? (byte)255 : (byte)blueSum;

        *(int*)a = (newBlue << 8 | newGreen) << 8 | newRed;
    }

    internal static void DarkenColor(RSolidColor* a, float scale)
    {
        uint color = *(uint*)a;
        byte red = (byte)color;
        byte green = (byte)(color >> 8);
        byte blue = *((byte*)a + 2);

        // Each channel loses scale times its own value, with the same rounding as LightenColor.
        float redScaled = (float)(red * (double)scale);
        int redDelta = redScaled >= 0f ? (int)(redScaled + 0.5001) : (int)(redScaled - 0.4999);
        float greenScaled = (float)(green * (double)scale);
        int greenDelta = greenScaled >= 0f ? (int)(greenScaled + 0.5001) : (int)(greenScaled - 0.4999);
        float blueScaled = (float)(blue * (double)scale);
        int blueDelta = blueScaled >= 0f ? (int)(blueScaled + 0.5001) : (int)(blueScaled - 0.4999);

        // A delta larger than the channel gives 0: green 200 with scale 0.25 loses 50 and becomes
        // 150.
        byte newRed = (uint)redDelta > red ? (byte)0 : (byte)(red - redDelta);
        byte newGreen = (uint)greenDelta > green ? (byte)0 : (byte)(green - greenDelta);
        byte newBlue = (uint)blueDelta > blue ? (byte)0 : (byte)(blue - blueDelta);

        *(int*)a = (newBlue << 8 | newGreen) << 8 | newRed;
    }

    internal static ushort GetContrastColor(RSolidColor* a)
    {
        uint color = *(uint*)a;
        // Brightness weights green 10, red 3 and blue 1, so it spans 0 to 3570 and 1785 is the
        // midpoint. Pure green scores 2550 and gets black text; pure red scores 765 and gets
        // white.
        int brightness = (byte)(color >> 8) * 10 + (byte)color * 3 + *((byte*)a + 2);
        return brightness >= 1785 ? (ushort)EColors.kBlack : (ushort)EColors.kWhite;
    }

    internal static byte IsDarkColor(RSolidColor* a)
    {
        uint color = *(uint*)a;
        // Uses the same weighted brightness and threshold as GetContrastColor, so a colour is dark
        // exactly when its contrast colour is white.
        int brightness = (byte)(color >> 8) * 10 + (byte)color * 3 + *((byte*)a + 2);
        return (byte)(brightness < 1785 ? 1 : 0);
    }

    internal static RSolidColor* InitSolidColor(RSolidColor* a, byte red, byte green, byte blue)
    {
        *(int*)a = (blue << 8 | green) << 8 | red;
        return a;
    }

    // Synchronisation

    internal static void EnterSection(RCriticalSection* a)
    {
        // The Win32 critical section sits at offset 4 of the wrapper.
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((byte*)a + 4));
    }

    internal static void LeaveSection(RCriticalSection* a)
    {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((byte*)a + 4));
    }

    internal static uint WaitForObject(RWaitableObject* a, uint dwMilliseconds)
    {
        // The kernel handle is the int at offset 4, shared by the wait, event and thread helpers.
        return WaitForSingleObject(*(int*)((byte*)a + 4), dwMilliseconds);
    }

    internal static void SignalEvent(REvent* a)
    {
        SetEvent(*(int*)((byte*)a + 4));
    }

    internal static void ClearEvent(REvent* a)
    {
        ResetEvent(*(int*)((byte*)a + 4));
    }

    internal static void LockMutex(RMutex* a)
    {
        // uint.MaxValue is INFINITE, so the call blocks until the mutex is acquired.
        WaitForSingleObject(*(int*)((byte*)a - 8), uint.MaxValue);
    }

    internal static void UnlockMutex(RMutex* a)
    {
        ReleaseMutex(*(int*)((byte*)a - 8));
    }

    internal static void ReleaseMutexHandle(RMutex* a)
    {
        ReleaseMutex(*(int*)((byte*)a + 4));
    }

    internal static void TerminateIfRunning(RThread* a, uint result)
    {
        // A zero timeout polls the thread handle; WAIT_TIMEOUT means the thread has not finished,
        // and only then is it terminated with the given exit code.
        if (WaitForSingleObject(*(int*)((byte*)a + 4), 0u) == WaitTimeout)
        {
            TerminateThread(*(int*)((byte*)a + 4), result);
        }
    }

    // List

    internal static int GetListCount(ha* a)
    {
        // Count is the int at offset 20; the start iterator is the address of offset 16 itself,
        // not a value read from it.
        return *(int*)((byte*)a + 20);
    }

    internal static ha.RListIterator* GetListStart(ha* a)
    {
        return (ha.RListIterator*)((byte*)a + 16);
    }

    internal static void DestroyListIterator(ha.RListIterator* a)
    {
    }

    // Math

    internal static float InchesToMillimeters(float nInches)
    {
        // 25.399999618530273 is 25.4, millimetres per inch, as stored in a float.
        return (float)(nInches * 25.399999618530273);
    }

    internal static float MillimetersToInches(float nMillimeters)
    {
        return (float)(nMillimeters / 25.399999618530273);
    }

    internal static int SolveQuadratic(float A, float B, float C, float* pRoots)
    {
        // When A is within 0.01 of zero the equation is treated as linear.
        if (AreFloatsEqual(A, 0f, 0.01f) == 0)
        {
            double b = B;
            // Example: A = 1, B = -3, C = 2 gives discriminant 1, root 1, and roots -((1 - 3) / 2)
            // = 1 and -((-3 - 1) / 2) = 2.
            float discriminant = (float)(b * b - A * 4d * C);
            // The negated test also returns 0 roots when the discriminant is NaN.
            if (!(discriminant >= 0f))
            {
                return 0;
            }
            float root = (float)Math.Sqrt(discriminant);
            float denominator = A * 2f;
            pRoots[0] = (float)(-((root + (double)B) / denominator));
            // A square root within 0.01 of zero counts as one repeated root, so pRoots[1] is left
            // unwritten.
            if (AreFloatsEqual(root, 0f, 0.01f) != 0)
            {
                return 1;
            }
            pRoots[1] = (float)(-(((double)B - root) / denominator));
            return 2;
        }
        // Linear case B*x + C = 0 gives x = -C / B; when B is also near zero no root is reported.
        if (AreFloatsEqual(B, 0f, 0.01f) == 0)
        {
            pRoots[0] = (float)((double)(-C) / B);
            return 1;
        }
        return 0;
    }

    internal static void FreeHandle(void* hNative)
    {
        GlobalFree(hNative);
    }

    internal static int GetScreenColorDepth()
    {
        // A null argument makes a memory DC compatible with the screen; it is deleted before
        // returning so nothing leaks.
        HDC__* dc = CreateCompatibleDC(null);
        int depth = GetDeviceCaps(dc, BitsPixel);
        DeleteDC(dc);
        return depth;
    }

    internal static void InitPiConstant()
    {
        // asin(1) is pi/2, so ccw is set to pi.
        ccw = (float)(Math.Asin(1d) * 2d);
    }

    internal static RVersionInfo* InitVersionInfo(RVersionInfo* a)
    {
        int* fields = (int*)a;
        fields[0] = 0;
        fields[1] = 0;
        fields[2] = 0;
        fields[3] = 0;
        return a;
    }

    internal static CWinApp* AfxGetApp()
    {
        // The application object pointer is read from offset 4 of the module state.
        return *(CWinApp**)((byte*)AfxGetModuleState() + 4);
    }

    // Images

    internal static uint AddImageRef(RImage* a)
    {
        // Increments the count at offset 4 and returns the new value.
        int* refCount = (int*)((byte*)a + 4);
        *refCount = *refCount + 1;
        return (uint)*refCount;
    }

    internal static void InitializeFromDib(RBitmapImage* a, void* pRawData, void* pMemBuffer, int nBufferSize, RClippingPath** ppClippingPath, RClippingPath** ppFramePath)
    {
        // hjm runs first on the raw data, whether or not paths are asked for.
        hjm(a, pRawData);
        // Path outputs are touched only when ppClippingPath is given; ppFramePath alone is
        // ignored.
        if (ppClippingPath != null)
        {
            *ppClippingPath = null;
            if (ppFramePath != null)
            {
                *ppFramePath = null;
            }
            // A frame path is looked for only after the clipping path lookup (mode 1) succeeds,
            // and then by hkq mode 2; both outputs stay null on failure.
            if (hkq(a, pMemBuffer, nBufferSize, 1) != 0)
            {
                *ppClippingPath = hks(a);
                if (ppFramePath != null && hkq(a, pMemBuffer, nBufferSize, 2) != 0)
                {
                    *ppFramePath = hks(a);
                }
            }
        }
    }

    internal static void FinalizeBitmapImage(RBitmapImage* a)
    {
    }

    internal static uint GetBitmapHandle(RBitmapImage* a)
    {
        // Offset 2576 holds the GDI bitmap handle, which ReleaseBitmapRef deletes and clears.
        return *(uint*)((byte*)a + 2576);
    }

    internal static int FindSetBit(RBitmapImage* a, byte* pBytes, int xLeft, int xRight)
    {
        // Bits are numbered from the most significant bit of each byte, so x = 5 is mask 0x04 in
        // byte 0.
        pBytes += xLeft >> 3;
        byte mask = (byte)(0x80 >> (xLeft & 7));
        byte bits = *pBytes;
        // First finishes the partial byte xLeft falls in; afterwards xLeft is on a byte boundary.
        while (mask != 0)
        {
            if (xLeft >= xRight)
            {
                return xRight;
            }
            if ((bits & mask) != 0)
            {
                return xLeft;
            }
            xLeft++;
            mask >>= 1;
        }
        // Skips whole zero bytes eight pixels at a time and stops at the first byte with any bit
        // set.
        while (xLeft < xRight)
        {
            pBytes++;
            if (*pBytes != 0)
            {
                break;
            }
            xLeft += 8;
        }
        // Then scans that byte bit by bit; results are never beyond xRight.
        mask = 0x80;
        bits = *pBytes;
        while (mask != 0)
        {
            if (xLeft >= xRight)
            {
                return xRight;
            }
            if ((bits & mask) != 0)
            {
                return xLeft;
            }
            xLeft++;
            mask >>= 1;
        }
        return xRight;
    }

    internal static int FindClearBit(RBitmapImage* a, byte* pBytes, int xLeft, int xRight)
    {
        // Mirror of FindSetBit: looks for a zero bit and skips whole bytes equal to 255.
        pBytes += xLeft >> 3;
        byte mask = (byte)(0x80 >> (xLeft & 7));
        byte bits = *pBytes;
        while (mask != 0)
        {
            if (xLeft >= xRight)
            {
                return xRight;
            }
            if ((bits & mask) == 0)
            {
                return xLeft;
            }
            xLeft++;
            mask >>= 1;
        }
        while (xLeft < xRight)
        {
            pBytes++;
            if (*pBytes != 255)
            {
                break;
            }
            xLeft += 8;
        }
        mask = 0x80;
        bits = *pBytes;
        while (mask != 0)
        {
            if (xLeft >= xRight)
            {
                return xRight;
            }
            if ((bits & mask) == 0)
            {
                return xLeft;
            }
            xLeft++;
            mask >>= 1;
        }
        return xRight;
    }

    // Device independent bitmap layout (header of 40 bytes, colour table, then rows)

    internal static uint GetDibTotalSize(void* pRawData)
    {
        // Example: 8-bit, 10 by 10, no used-colour count gives 120 pixel bytes + 1024 table bytes
        // + 40 header = 1184.
        return GetDibImageSize(pRawData) + GetPaletteSize(pRawData) + 40u;
    }

    internal static void* GetDibBits(void* pRawData)
    {
        // Pixel rows start right after the 40-byte header and the colour table.
        return (byte*)pRawData + (int)GetPaletteSize(pRawData) + 40;
    }

    internal static uint GetDibImageSize(void* pRawData)
    {
        // Reads bit count (offset 14), width (offset 4) and height (offset 8) from the bitmap info
        // header.
        uint bitCount = *(ushort*)((byte*)pRawData + 14);
        uint width = *(uint*)((byte*)pRawData + 4);
        uint stride = GetDibStride(width, bitCount);
        return *(uint*)((byte*)pRawData + 8) * stride;
    }

    internal static uint GetDibImageSize(uint uWidth, uint uHeight, uint uBitDepth)
    {
        return GetDibStride(uWidth, uBitDepth) * uHeight;
    }

    internal static void* GetDibPalette(void* pRawData)
    {
        // Returns null when the header implies no colour table, such as 24-bit images.
        if (GetPaletteSize(pRawData) == 0u)
        {
            return null;
        }
        return (byte*)pRawData + 40;
    }

    internal static uint GetPaletteSize(void* pRawData)
    {
        uint entries = 0u;
        // Only 1, 4 and 8 bits per pixel have a palette, sized from the used-colour count at
        // offset 32 or else from the full range for the depth.
        ushort bitCount = *(ushort*)((byte*)pRawData + 14);
        switch (bitCount)
        {
            case 1:
            case 4:
            case 8:
                uint colorsUsed = *(uint*)((byte*)pRawData + 32);
                if (colorsUsed > 0u)
                {
                    entries = colorsUsed;
                }
                else
                {
                    entries = GetPaletteSize((uint)bitCount) >> 2;
                }
                break;
            case 16:
            case 32:
                // 16 and 32 bits have a table only with bit-field compression, and then it holds
                // three masks.
                if (*(int*)((byte*)pRawData + 16) == BiBitFields)
                {
                    entries = 3u;
                }
                break;
        }
        // Entries are 4 bytes each.
        return entries << 2;
    }

    internal static uint GetPaletteSize(uint sBitDepth)
    {
        // Returns bytes, not entries: 8 bits gives 256 * 4 = 1024, 16 or 32 gives the 12 bytes of
        // three masks, and other depths above 8 give 0.
        switch (sBitDepth)
        {
            case 16:
            case 32:
                return 12u;
        }
        if (sBitDepth > 8u)
        {
            return 0u;
        }
        return 1u << (int)sBitDepth << 2;
    }

    internal static uint GetDibStride(uint uWidth, uint uBitDepth)
    {
        // Rows are padded to a multiple of 4 bytes. 1-bit width 10 gives 41 >> 3 = 5, rounded down
        // to 4 by the mask.
        if (uBitDepth == 1u)
        {
            return uWidth + 31u >> 3 & 0x1FFFFFFCu;
        }
        if (uBitDepth == 4u)
        {
            // 4-bit width 5 gives 12 >> 1 = 6, masked to 4, enough for 20 bits.
            return uWidth + 7u >> 1 & 0x7FFFFFFCu;
        }
        // Other depths: 24-bit width 5 is 15 bytes, plus 3 is 18, masked down to 16.
        return (uWidth * uBitDepth >> 3) + 3u & 0xFFFFFFFCu;
    }

    internal static byte** BuildLineTable(void* pRawData)
    {
        int height = *(int*)((byte*)pRawData + 8);
        // Heights whose four-byte-per-entry size would overflow, including negative heights read
        // as uint, request uint.MaxValue bytes.
        uint tableSize = (uint)height <= 0x3FFFFFFFu ? (uint)height << 2 : uint.MaxValue;
        byte** lines = (byte**)jxe(tableSize);
        uint bitCount = *(ushort*)((byte*)pRawData + 14);
        uint width = *(uint*)((byte*)pRawData + 4);
        uint stride = GetDibStride(width, bitCount);
        // Entry 0 is the first row in memory and later entries follow in memory order; a height of
        // zero or less fills no entries.
        byte* line = (byte*)pRawData + (int)GetPaletteSize(pRawData) + 40;
        for (int row = 0; row < height; row++)
        {
            lines[row] = line;
            line += (int)stride;
        }
        return lines;
    }

    // Transparency scanning

    internal static int SkipTransparentPixels(RBitmapImage* a, byte* pBmpLine, int xLeft, int xRight, ushort nTransIndex, uint nBitDepth)
    {
        // Returns the first pixel whose palette index differs from nTransIndex, or xRight if none
        // does.
        for (int x = xLeft; x < xRight; x++)
        {
            ushort index = 0;
            if (nBitDepth == 1u)
            {
                // 1-bit pixels use the most significant bit first; 4-bit pixels keep even x in the
                // high nibble.
                index = (ushort)((pBmpLine[x / 8] >> (7 - (x & 7))) & 1);
            }
            else if (nBitDepth == 4u)
            {
                byte pair = pBmpLine[x / 2];
                index = x % 2 != 0 ? (ushort)(pair & 15) : (ushort)(pair >> 4);
            }
            else if (nBitDepth == 8u)
            {
                index = pBmpLine[x];
            }
            // At depths other than 1, 4 and 8 the index stays 0, so the result depends only on
            // whether nTransIndex is 0.
            if (index != nTransIndex)
            {
                return x;
            }
        }
        return xRight;
    }

    internal static int SkipTransparentPixels(RBitmapImage* a, byte* pBmpLine, int xLeft, int xRight)
    {
        // The transparent colour at offset 2580 is packed red-low, but pixel bytes are stored
        // blue, green, red, so the channels are unpacked to match.
        uint transColor = *(uint*)((byte*)a + 2580);
        byte blue = (byte)(transColor >> 16);
        byte green = (byte)(transColor >> 8);
        byte red = (byte)transColor;
        // Three bytes per pixel, so the byte offset starts at xLeft * 3.
        int offset = xLeft * 3;
        for (int x = xLeft; x < xRight; x++)
        {
            if (pBmpLine[offset] != blue || pBmpLine[offset + 1] != green || pBmpLine[offset + 2] != red)
            {
                return x;
            }
            offset += 3;
        }
        return xRight;
    }

    internal static int FindTransparentPixel(RBitmapImage* a, byte* pBmpLine, int xLeft, int xRight, ushort nTransIndex, uint nBitDepth)
    {
        // Opposite of SkipTransparentPixels: returns the first pixel whose index equals
        // nTransIndex, with the same index rules.
        for (int x = xLeft; x < xRight; x++)
        {
            ushort index = 0;
            if (nBitDepth == 1u)
            {
                index = (ushort)((pBmpLine[x / 8] >> (7 - (x & 7))) & 1);
            }
            else if (nBitDepth == 4u)
            {
                byte pair = pBmpLine[x / 2];
                index = x % 2 != 0 ? (ushort)(pair & 15) : (ushort)(pair >> 4);
            }
            else if (nBitDepth == 8u)
            {
                index = pBmpLine[x];
            }
            if (index == nTransIndex)
            {
                return x;
            }
        }
        return xRight;
    }

    internal static int FindTransparentPixel(RBitmapImage* a, byte* pBmpLine, int xLeft, int xRight)
    {
        // Same unpacking as SkipTransparentPixels, but returns the first pixel that matches the
        // transparent colour.
        uint transColor = *(uint*)((byte*)a + 2580);
        byte blue = (byte)(transColor >> 16);
        byte green = (byte)(transColor >> 8);
        byte red = (byte)transColor;
        int offset = xLeft * 3;
        for (int x = xLeft; x < xRight; x++)
        {
            if (pBmpLine[offset] == blue && pBmpLine[offset + 1] == green && pBmpLine[offset + 2] == red)
            {
                return x;
            }
            offset += 3;
        }
        return xRight;
    }

    internal static void AddBitmapRef(RBitmapImage* a)
    {
        int* refCount = (int*)((byte*)a + 2600);
        *refCount = *refCount + 1;
    }

    internal static void ReleaseBitmapRef(RBitmapImage* a)
    {
        // When the count at offset 2600 drops to zero the bitmap handle is deleted and zeroed, so
        // GetBitmapHandle then returns 0.
        int* refCount = (int*)((byte*)a + 2600);
        *refCount = *refCount - 1;
        if (*refCount == 0)
        {
            uint handle = *(uint*)((byte*)a + 2576);
            if (handle != 0u)
            {
                DeleteObject(handle);
            }
            *(int*)((byte*)a + 2576) = 0;
        }
    }

    // Point array archiving

    internal static void SerializePointArray(em* a, CArchive* ar)
    {
        // The low bit of the int at offset 24 of the archive selects direction: clear means
        // storing, set means loading.
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            jzz(ar, *(uint*)((byte*)a + 8));
        }
        else
        {
            uint count = jzy(ar);
            // On loading, the count from jzy is passed to hlh before the points are read into the
            // buffer at offset 4.
            hlh(a, (int)count, -1);
        }
        SerializePoints(ar, *(CPoint**)((byte*)a + 4), *(int*)((byte*)a + 8));
    }

    internal static void SerializePoints(CArchive* ar, CPoint* pElements, int nCount)
    {
        // A null buffer is rejected only when points are expected; zero points with null does
        // nothing.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        byte* current = (byte*)pElements;
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0u)
            {
                // Each point is 8 bytes, and chunking by MaxPointsPerChunk keeps every byte count
                // within int range.
                uint chunk = remaining < MaxPointsPerChunk ? remaining : MaxPointsPerChunk;
                jzx(ar, current, chunk * 8u);
                remaining -= chunk;
                current += (int)(chunk * 8u);
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining < MaxPointsPerChunk ? remaining : MaxPointsPerChunk;
                uint bytes = chunk * 8u;
                // A short read means the archive ran out of data and raises an end-of-file archive
                // exception.
                if (jzw(ar, current, bytes) != bytes)
                {
                    AfxThrowArchiveException(ArchiveEndOfFile, 0);
                    return;
                }
                remaining -= chunk;
                current += (int)bytes;
            }
        }
    }

    internal static void CheckedMemcpy(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        // Truncation counts as success; out-of-memory and every other error raise different MFC
        // exceptions.
        int error = memcpy_s(_S1, _S1max, _S2, _N);
        switch (error)
        {
            case 0:
            case ErrTruncate:
                return;
            case ErrNoMem:
                AfxThrowMemoryException();
                break;
            default:
                AfxThrowInvalidArgException();
                break;
        }
    }

    // Array iterator

    internal static bx.RArrayIterator* AdvanceIterator(bx.RArrayIterator* a, bx.RArrayIterator* result, int n)
    {
        *(int*)result = n * 8 + *(int*)a;
        return result;
    }

    internal static bx.RArrayIterator* RetreatIterator(bx.RArrayIterator* a, bx.RArrayIterator* result, int n)
    {
        *(int*)result = *(int*)a - (n << 3);
        return result;
    }

    internal static uint GetColorRef(RSolidColor* a)
    {
        // The packed value is in red-low order, the layout GDI uses for colours.
        return *(uint*)a;
    }

    // String

    internal static RMBCString* InitString(RMBCString* a)
    {
        // Each InitString overload hands construction to a jxt overload and returns the same
        // pointer for chaining.
        jxt((ATL.bq*)a);
        return a;
    }

    internal static RMBCString* InitString(RMBCString* a, RMBCString* rhs)
    {
        jxt((ATL.bq*)a, (ATL.bq*)rhs);
        return a;
    }

    internal static RMBCString* InitString(RMBCString* a, sbyte* lpcsz)
    {
        jxt((ATL.bq*)a, lpcsz);
        return a;
    }
}
