internal partial class Module1 {
    /// <summary>
    /// Multiplies the x column (offsets 0, 8, 16) by sx and the y column (4, 12, 20) by sy, so the
    /// scale applies after the existing mapping and the translation scales too. For example, a
    /// translation of 3 at offset 16 with sx = 2 becomes 6.
    /// </summary>
    internal static unsafe void TransformScale(R2dTransform* a, float sx, float sy) {
        *(float*)a = (float)((double)(*(float*)a) * (double)sx);
        *(float*)((nint)a + 4) = (float)((double)(*(float*)((nint)a + 4)) * (double)sy);
        *(float*)((nint)a + 8) = (float)((double)(*(float*)((nint)a + 8)) * (double)sx);
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 12)) * (double)sy);
        *(float*)((nint)a + 16) = (float)((double)(*(float*)((nint)a + 16)) * (double)sx);
        *(float*)((nint)a + 20) = (float)((double)(*(float*)((nint)a + 20)) * (double)sy);
    }

    /// <summary>
    /// Scales the rows instead of the columns: offsets 0 and 4 by sx, 8 and 12 by sy. This acts on
    /// input coordinates, and the translation entries are left to the two gyo calls around it.
    /// </summary>
    internal static unsafe void TransformScaleAboutPoint(R2dTransform* a, float x, float y, float sx, float sy) {
        // gyo is called with (x, y) before the row scaling and with (-x, -y) after it, so the
        // scaling takes place between a matched pair of calls.
        gyo(a, x, y);
        *(float*)a = (float)((double)(*(float*)a) * (double)sx);
        *(float*)((nint)a + 8) = (float)((double)(*(float*)((nint)a + 8)) * (double)sy);
        *(float*)((nint)a + 4) = (float)((double)(*(float*)((nint)a + 4)) * (double)sx);
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 12)) * (double)sy);
        gyo(a, -x, -y);
    }

    /// <summary>
    /// The translation is shifted by -x, -y, scaled with TransformScale, then shifted back, so
    /// distances from (x, y) are scaled. With a translation of 10, x = 4 and sx = 2, the steps give
    /// 10 - 4 = 6, then 6 * 2 = 12, then 12 + 4 = 16.
    /// </summary>
    internal static unsafe void TransformScaleAbout(R2dTransform* a, float x, float y, float sx, float sy) {
        *(float*)((nint)a + 16) = (float)((double)(*(float*)((nint)a + 16)) - (double)x);
        *(float*)((nint)a + 20) = (float)((double)(*(float*)((nint)a + 20)) - (double)y);
        // This step must come between the subtraction and the re-addition; otherwise the pivot
        // itself would be scaled and the result would move.
        TransformScale(a, sx, sy);
        *(float*)((nint)a + 16) = (float)((double)x + (double)(*(float*)((nint)a + 16)));
        *(float*)((nint)a + 20) = (float)((double)(*(float*)((nint)a + 20)) + (double)y);
    }

    /// <summary>
    /// Adds u times row 1 (offsets 8, 12) to row 0 (offsets 0, 4), which shears input coordinates;
    /// the translation at 16 and 20 is untouched.
    /// </summary>
    internal static unsafe void TransformSkew(R2dTransform* a, float u) {
        *(float*)a = (float)((double)(*(float*)((nint)a + 8)) * (double)u + *(float*)a);
        *(float*)((nint)a + 4) = (float)((double)(*(float*)((nint)a + 12)) * (double)u + *(float*)((nint)a + 4));
    }

    /// <summary>
    /// Adds u times column 0 (offsets 0, 8) to column 1 (offsets 4, 12), shearing the output y by
    /// the output x; the translation entries are not changed.
    /// </summary>
    internal static unsafe void TransformSkewY(R2dTransform* a, float u) {
        *(float*)((nint)a + 4) = (float)((double)(*(float*)a) * (double)u + *(float*)((nint)a + 4));
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 8)) * (double)u + *(float*)((nint)a + 12));
    }

    /// <summary>
    /// Does the same row shear as TransformSkew, placed between gyo(a, x, y) and gyo(a, -x, -y).
    /// </summary>
    internal static unsafe void TransformSkewAbout(R2dTransform* a, float x, float y, float u) {
        gyo(a, x, y);
        *(float*)a = (float)((double)(*(float*)((nint)a + 8)) * (double)u + *(float*)a);
        *(float*)((nint)a + 4) = (float)((double)(*(float*)((nint)a + 12)) * (double)u + *(float*)((nint)a + 4));
        gyo(a, -x, -y);
    }

    /// <summary>
    /// Does the same column shear as TransformSkewY, then rewrites offsets 16 and 20 as (x + t) - x
    /// and (t + y) - y, with a float rounding after the addition.
    /// </summary>
    internal static unsafe void TransformSkewYAbout(R2dTransform* a, float x, float y, float u) {
        *(float*)((nint)a + 4) = (float)((double)(*(float*)a) * (double)u + *(float*)((nint)a + 4));
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 8)) * (double)u + *(float*)((nint)a + 12));
        *(float*)((nint)a + 16) = (float)((double)(float)((double)x + (double)(*(float*)((nint)a + 16))) - (double)x);
        *(float*)((nint)a + 20) = (float)((double)(float)((double)(*(float*)((nint)a + 20)) + (double)y) - (double)y);
    }

    /// <summary>
    /// Adds u times row 0 to row 1 (offsets 8, 12 gain u times offsets 0, 4); the translation is
    /// untouched.
    /// </summary>
    internal static unsafe void TransformSkewX(R2dTransform* a, float u) {
        *(float*)((nint)a + 8) = (float)((double)(*(float*)a) * (double)u + *(float*)((nint)a + 8));
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 4)) * (double)u + *(float*)((nint)a + 12));
    }

    /// <summary>
    /// Adds u times column 1 to column 0 (offsets 0, 8 gain u times offsets 4, 12); the translation
    /// is untouched.
    /// </summary>
    internal static unsafe void TransformPreSkewX(R2dTransform* a, float u) {
        *(float*)a = (float)((double)(*(float*)((nint)a + 4)) * (double)u + *(float*)a);
        *(float*)((nint)a + 8) = (float)((double)(*(float*)((nint)a + 12)) * (double)u + *(float*)((nint)a + 8));
    }

    /// <summary>
    /// Does the same row shear as TransformSkewX, placed between gyo(a, x, y) and gyo(a, -x, -y).
    /// </summary>
    internal static unsafe void TransformSkewXAbout(R2dTransform* a, float x, float y, float u) {
        gyo(a, x, y);
        *(float*)((nint)a + 8) = (float)((double)(*(float*)a) * (double)u + *(float*)((nint)a + 8));
        *(float*)((nint)a + 12) = (float)((double)(*(float*)((nint)a + 4)) * (double)u + *(float*)((nint)a + 12));
        gyo(a, -x, -y);
    }

    /// <summary>
    /// Does the same column shear as TransformPreSkewX, then recomputes the translation through the
    /// same add-then-subtract rounding as TransformSkewYAbout.
    /// </summary>
    internal static unsafe void TransformPreSkewXAbout(R2dTransform* a, float x, float y, float u) {
        *(float*)a = (float)((double)(*(float*)((nint)a + 4)) * (double)u + *(float*)a);
        *(float*)((nint)a + 8) = (float)((double)(*(float*)((nint)a + 12)) * (double)u + *(float*)((nint)a + 8));
        *(float*)((nint)a + 16) = (float)((double)(float)((double)x + (double)(*(float*)((nint)a + 16))) - (double)x);
        *(float*)((nint)a + 20) = (float)((double)(float)((double)(*(float*)((nint)a + 20)) + (double)y) - (double)y);
    }

    /// <summary>
    /// Writes into b the product a × rhs, using the row layout in which a point maps to (x*m0 +
    /// y*m8 + m16, x*m4 + y*m12 + m20), so a is applied first and rhs second. With a = scale 2 and
    /// rhs = translation 5, b has m0 = 2 and m16 = 5. b must not be a or rhs: b[0] is written
    /// before a[0] and rhs[0] are read again for b[4].
    /// </summary>
    internal static unsafe R2dTransform* TransformMultiply(R2dTransform* a, R2dTransform* b, R2dTransform* rhs) {
        *(float*)b = (float)((double)(*(float*)rhs) * (double)(*(float*)a) + (double)(*(float*)((nint)rhs + 8)) * (double)(*(float*)((nint)a + 4)));
        *(float*)((nint)b + 8) = (float)((double)(*(float*)((nint)a + 8)) * (double)(*(float*)rhs) + (double)(*(float*)((nint)rhs + 8)) * (double)(*(float*)((nint)a + 12)));
        *(float*)((nint)b + 16) = (float)((double)(*(float*)((nint)rhs + 8)) * (double)(*(float*)((nint)a + 20)) + (double)(*(float*)((nint)a + 16)) * (double)(*(float*)rhs) + *(float*)((nint)rhs + 16));
        *(float*)((nint)b + 4) = (float)((double)(*(float*)((nint)a + 4)) * (double)(*(float*)((nint)rhs + 12)) + (double)(*(float*)((nint)rhs + 4)) * (double)(*(float*)a));
        *(float*)((nint)b + 12) = (float)((double)(*(float*)((nint)a + 12)) * (double)(*(float*)((nint)rhs + 12)) + (double)(*(float*)((nint)rhs + 4)) * (double)(*(float*)((nint)a + 8)));
        *(float*)((nint)b + 20) = (float)((double)(*(float*)((nint)a + 16)) * (double)(*(float*)((nint)rhs + 4)) + (double)(*(float*)((nint)a + 20)) * (double)(*(float*)((nint)rhs + 12)) + *(float*)((nint)rhs + 20));
        // Returns b, so the call can be chained or used as an expression.
        return b;
    }

    /// <summary>
    /// Copies all six floats from rhs into a and returns a.
    /// </summary>
    internal static unsafe R2dTransform* TransformAssign(R2dTransform* a, R2dTransform* rhs) {
        *(float*)a = *(float*)rhs;
        *(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
        *(float*)((nint)a + 8) = *(float*)((nint)rhs + 8);
        *(float*)((nint)a + 12) = *(float*)((nint)rhs + 12);
        *(float*)((nint)a + 16) = *(float*)((nint)rhs + 16);
        *(float*)((nint)a + 20) = *(float*)((nint)rhs + 20);
        return a;
    }

    /// <summary>
    /// Returns 1 only when every entry matches according to AreFloatsEqual. The linear entries use
    /// a 1e-05 tolerance and the translation entries use the looser 0.01.
    /// </summary>
    internal static unsafe byte TransformEquals(R2dTransform* a, R2dTransform* rhs) {
        byte b;
        // The && chain stops at the first entry that is not equal, so later pairs are not
        // compared.
        if (AreFloatsEqual(*(float*)a, *(float*)rhs, 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 4), *(float*)((nint)rhs + 4), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 8), *(float*)((nint)rhs + 8), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 12), *(float*)((nint)rhs + 12), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 16), *(float*)((nint)rhs + 16), 0.01f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 20), *(float*)((nint)rhs + 20), 0.01f) != 0) {
            b = 1;
        } else {
            b = 0;
        }
        return b;
    }

    /// <summary>
    /// Uses the same tests and tolerances as TransformEquals with the result inverted, so the two
    /// functions always return opposite bytes for the same pair.
    /// </summary>
    internal static unsafe byte TransformNotEquals(R2dTransform* a, R2dTransform* rhs) {
        byte b;
        if (AreFloatsEqual(*(float*)a, *(float*)rhs, 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 4), *(float*)((nint)rhs + 4), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 8), *(float*)((nint)rhs + 8), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 12), *(float*)((nint)rhs + 12), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 16), *(float*)((nint)rhs + 16), 0.01f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 20), *(float*)((nint)rhs + 20), 0.01f) != 0) {
            b = 0;
        } else {
            b = 1;
        }
        return b;
    }

    /// <summary>
    /// Compares only the four linear entries with a 1e-05 tolerance, so two transforms that differ
    /// only in translation return 1.
    /// </summary>
    internal static unsafe byte TransformLinearPartEquals(R2dTransform* a, R2dTransform* rhs) {
        byte b;
        if (AreFloatsEqual(*(float*)a, *(float*)rhs, 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 4), *(float*)((nint)rhs + 4), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 8), *(float*)((nint)rhs + 8), 1e-05f) != 0
                && AreFloatsEqual(*(float*)((nint)a + 12), *(float*)((nint)rhs + 12), 1e-05f) != 0) {
            b = 1;
        } else {
            b = 0;
        }
        return b;
    }

    /// <summary>
    /// Copies the translation pair (offsets 16 and 20) out through the two caller-supplied
    /// pointers.
    /// </summary>
    internal static unsafe void TransformGetOffsetComponents(R2dTransform* a, float* xOffset, float* yOffset) {
        *xOffset = *(float*)((nint)a + 16);
        *yOffset = *(float*)((nint)a + 20);
    }

    /// <summary>
    /// Returns 1 exactly when gzs gives a value below zero for the three points; zero and positive
    /// results give 0.
    /// </summary>
    internal static unsafe byte IsAngleNegative(cr* ptVertex, cr* ptStartLeg, cr* ptEndLeg) {
        byte a;
        if (gzs(ptVertex, ptStartLeg, ptEndLeg) < 0f) {
            a = 1;
        } else {
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// Stores in a the 4-byte addresses of a itself plus 0, 4, 8 and 12 at offsets 16 to 28,
    /// rebuilding these internal pointers instead of copying rhs's pointers. It then copies two
    /// floats at 64 and six floats at 72 from rhs and calls fme(a). Offsets 0 to 12 are not copied.
    /// </summary>
    internal static unsafe fa* FaAssign(fa* a, fa* rhs) {
        *(int*)((nint)a + 16) = (int)a;
        *(int*)((nint)a + 20) = (int)((nint)a + 4);
        *(int*)((nint)a + 24) = (int)((nint)a + 8);
        *(int*)((nint)a + 28) = (int)((nint)a + 12);
        *(float*)((nint)a + 64) = *(float*)((nint)rhs + 64);
        *(float*)((nint)a + 64 + 4) = *(float*)((nint)rhs + 64 + 4);
        *(float*)((nint)a + 72) = *(float*)((nint)rhs + 72);
        *(float*)((nint)a + 72 + 4) = *(float*)((nint)rhs + 72 + 4);
        *(float*)((nint)a + 72 + 8) = *(float*)((nint)rhs + 72 + 8);
        *(float*)((nint)a + 72 + 12) = *(float*)((nint)rhs + 72 + 12);
        *(float*)((nint)a + 72 + 16) = *(float*)((nint)rhs + 72 + 16);
        *(float*)((nint)a + 72 + 20) = *(float*)((nint)rhs + 72 + 20);
        // fme runs only after the copied fields are in place, so it sees the new values.
        fme(a);
        return a;
    }

    /// <summary>
    /// Asin(1) is π/2, so bwl receives π rounded to float.
    /// </summary>
    internal static void InitializeTransformPi() {
        bwl = (float)(System.Math.Asin(1d) * 2d);
    }

    /// <summary>
    /// The int at offset 4 is returned as a 32-bit pointer to the id string.
    /// </summary>
    internal static unsafe RMBCString* ActionGetActionId(RAction* a) {
        return (RMBCString*)(*(int*)((nint)a + 4));
    }

    /// <summary>
    /// Always reports 0, whatever the action holds.
    /// </summary>
    internal static unsafe byte ActionPopulateActionMap(RAction* a) {
        return 0;
    }

    /// <summary>
    /// Keeps pGlobals in bwv and always returns 1. GetGlobalBitmapPool reads through bwv, so this
    /// call has to come first.
    /// </summary>
    internal static unsafe byte ApplicationInitialize(RApplication* a, RApplicationGlobals* pGlobals) {
        bwv = pGlobals;
        return 1;
    }

    /// <summary>
    /// Does nothing; bwv keeps the pointer set by ApplicationInitialize.
    /// </summary>
    internal static unsafe void ApplicationShutdown(RApplication* a) {
    }

    /// <summary>
    /// Always returns null, whatever the id and script.
    /// </summary>
    internal static unsafe RAction* ApplicationCreateAction(RApplication* a, RMBCString* actionId, RScript* script) {
        return null;
    }

    internal static unsafe void ApplicationOnPrinterStatusChanged(RApplication* a, RMBCString* rPrinterChangeInfo) {
    }

    internal static unsafe void ApplicationOnPreferencesChanged(RApplication* a, RMBCString* rPreferencesChangedInfo) {
    }

    /// <summary>
    /// Reads the int at offset 32 of the globals stored by ApplicationInitialize and returns it as
    /// a pointer.
    /// </summary>
    internal static unsafe void* GetGlobalBitmapPool() {
        return (void*)(*(int*)((nint)bwv + 32));
    }

    /// <summary>
    /// The iterator is a single 32-bit element pointer, taken from offset 4 of the array.
    /// </summary>
    internal static unsafe dg.RArrayIterator* ArrayBegin(dg* a, dg.RArrayIterator* b) {
        *(int*)b = *(int*)((nint)a + 4);
        return b;
    }

    /// <summary>
    /// Elements are 8 bytes, so n = 3 moves the pointer 24 bytes; a is left unchanged and the
    /// result goes to b.
    /// </summary>
    internal static unsafe dg.RArrayIterator* ArrayIteratorPlus(dg.RArrayIterator* a, dg.RArrayIterator* b, int n) {
        *(int*)b = n * 8 + *(int*)a;
        return b;
    }

    /// <summary>
    /// n &lt;&lt; 3 is n * 8, the same stride as ArrayIteratorPlus in the other direction.
    /// </summary>
    internal static unsafe dg.RArrayIterator* ArrayIteratorMinus(dg.RArrayIterator* a, dg.RArrayIterator* b, int n) {
        *(int*)b = *(int*)a - (n << 3);
        return b;
    }

    /// <summary>
    /// Moves a itself, unlike Plus and Minus, which write to a separate iterator.
    /// </summary>
    internal static unsafe dg.RArrayIterator* ArrayIteratorAdvance(dg.RArrayIterator* a, int n) {
        *(int*)a = *(int*)a + (n << 3);
        return a;
    }

    /// <summary>
    /// Stores the old position in b, then moves a one 8-byte element forward; c is not read.
    /// </summary>
    internal static unsafe dg.RArrayIterator* ArrayIteratorPostIncrement(dg.RArrayIterator* a, dg.RArrayIterator* b, int c) {
        int d = *(int*)a;
        *(int*)b = d;
        *(int*)a = d + 8;
        return b;
    }

    /// <summary>
    /// Equal 16-bit codes give 0, and a zero code sorts before any other. Otherwise the result is
    /// the difference of each character's first byte in memory, read as unsigned. With
    /// little-endian codes 0x0042 and 0x0041 it returns 1.
    /// </summary>
    internal static unsafe int CharacterCompare(RCharacter* a, RCharacter* character) {
        ushort b;
        ushort c = *(ushort*)a;
        b = *(ushort*)character;
        if (c == b) {
            return 0;
        }
        if (c == 0) {
            return -1;
        }
        if (b == 0) {
            return 1;
        }
        return (byte)(*(sbyte*)a) - (byte)(*(sbyte*)character);
    }

    internal static unsafe void CharacterDestroy(RCharacter* a) {
    }

    /// <summary>
    /// Only the low 16 bits of ch are kept, so 0x12345 is stored as 0x2345.
    /// </summary>
    internal static unsafe RCharacter* CharacterConstruct(RCharacter* a, int ch) {
        *(short*)a = (short)ch;
        return a;
    }

    /// <summary>
    /// Copies the int at 4, the managed flag at 8 and the reference count at 12.
    /// </summary>
    internal static unsafe RDataObject* DataObjectAssign(RDataObject* a, RDataObject* b) {
        *(int*)((nint)a + 4) = *(int*)((nint)b + 4);
        *(byte*)((nint)a + 8) = *(byte*)((nint)b + 8);
        *(int*)((nint)a + 12) = *(int*)((nint)b + 12);
        return a;
    }

    /// <summary>
    /// True only for a strictly positive count at offset 12, so a count of 0 or below gives 0.
    /// </summary>
    internal static unsafe byte DataObjectHasReferences(RDataObject* a) {
        byte b = (byte)(*(int*)((nint)a + 12) > 0 ? 1 : 0);
        return b;
    }

    internal static unsafe byte DataObjectIsManaged(RDataObject* a) {
        return *(byte*)((nint)a + 8);
    }

    /// <summary>
    /// hdp(a) runs first and the count is then decremented once.
    /// </summary>
    internal static unsafe void DataObjectAddAndReleaseReference(RDataObject* a) {
        hdp(a);
        DataObjectReleaseReference(a);
    }

    /// <summary>
    /// The range fields sit at 304 (start), 308 (end) and 312 (value).
    /// </summary>
    internal static unsafe uint CharacterWidthsGetRangeValue(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 312));
    }

    internal static unsafe uint CharacterWidthsGetRangeStart(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 304));
    }

    internal static unsafe uint CharacterWidthsGetRangeEnd(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 308));
    }

    /// <summary>
    /// Returns the address of the dimensions block at offset 316, not a copy; the Dimension0 to
    /// Dimension3 getters read its four ints at 316 to 328.
    /// </summary>
    internal static unsafe YFontDimensions* CharacterWidthsGetFontDimensions(RCharacterWidths* a) {
        return (YFontDimensions*)((nint)a + 316);
    }

    internal static unsafe uint CharacterWidthsGetDimension0(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 316));
    }

    internal static unsafe uint CharacterWidthsGetDimension1(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 320));
    }

    internal static unsafe uint CharacterWidthsGetDimension2(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 324));
    }

    internal static unsafe uint CharacterWidthsGetDimension3(RCharacterWidths* a) {
        return (uint)(*(int*)((nint)a + 328));
    }

    internal static unsafe void CharacterWidthsClear(RCharacterWidths* a) {
    }

    /// <summary>
    /// Passes the int at offset 300 to jxg, zeroes it, and clears the managed flag. A second
    /// Destroy therefore passes 0 to jxg.
    /// </summary>
    internal static unsafe void CharacterWidthsDestroy(RCharacterWidths* a) {
        jxg(*(int*)((nint)a + 300));
        *(int*)((nint)a + 300) = 0;
        DataObjectClearIsManaged((RDataObject*)a);
    }

    internal static unsafe void KerningInfoClear(RKerningInfo* a) {
    }

    /// <summary>
    /// Calls hcb on the two gw blocks at offsets 300 and 324, then clears the managed flag.
    /// </summary>
    internal static unsafe void KerningInfoDestroy(RKerningInfo* a) {
        hcb((gw*)((nint)a + 300));
        hcb((gw*)((nint)a + 324));
        DataObjectClearIsManaged((RDataObject*)a);
    }

    internal static unsafe void CharacterPathsClear(RCharacterPaths* a) {
    }

    /// <summary>
    /// Kerning arrays use the same layout as dg arrays: data pointer at offset 4, 8-byte elements.
    /// </summary>
    internal static unsafe gw.RArrayIterator* KerningArrayBegin(gw* a, gw.RArrayIterator* b) {
        *(int*)b = *(int*)((nint)a + 4);
        return b;
    }

    internal static unsafe void KerningArrayIteratorDestroy(gw.RArrayIterator* a) {
    }

    /// <summary>
    /// The pointer moves n * 8 bytes forward, with the result in b.
    /// </summary>
    internal static unsafe gw.RArrayIterator* KerningArrayIteratorPlus(gw.RArrayIterator* a, gw.RArrayIterator* b, int n) {
        *(int*)b = n * 8 + *(int*)a;
        return b;
    }

    /// <summary>
    /// The pointer moves n * 8 bytes back, with the result in b.
    /// </summary>
    internal static unsafe gw.RArrayIterator* KerningArrayIteratorMinus(gw.RArrayIterator* a, gw.RArrayIterator* b, int n) {
        *(int*)b = *(int*)a - (n << 3);
        return b;
    }

    /// <summary>
    /// Same post-increment as ArrayIteratorPostIncrement: old pointer to b, a moves 8 bytes, c is
    /// not read.
    /// </summary>
    internal static unsafe gw.RArrayIterator* KerningArrayIteratorPostIncrement(gw.RArrayIterator* a, gw.RArrayIterator* b, int c) {
        int d = *(int*)a;
        *(int*)b = d;
        *(int*)a = d + 8;
        return b;
    }

    /// <summary>
    /// The 16-bit code is zero-extended, so the result is never negative.
    /// </summary>
    internal static unsafe int CharacterGetCode(RCharacter* a) {
        return *(ushort*)a;
    }

    /// <summary>
    /// A ramp point is 12 bytes: a color at 0 set through eos to Black, a float 0.5 at 4 and a
    /// float 0 at 8.
    /// </summary>
    internal static unsafe RGradientRampPoint* GradientRampPointConstruct(RGradientRampPoint* a) {
        eos((RSolidColor*)a, EColors.Black);
        *(float*)((nint)a + 4) = 0.5f;
        *(float*)((nint)a + 8) = 0f;
        return a;
    }

    /// <summary>
    /// The fill method is the int at offset 0; value 5 selects the image path in
    /// ColorCalculateGeometricBounds.
    /// </summary>
    internal static unsafe RColor.EFillMethod ColorGetFillMethod(RColor* a) {
        return (RColor.EFillMethod)(*(int*)a);
    }

    /// <summary>
    /// Equal exactly when hcr returns 0.
    /// </summary>
    internal static unsafe byte ColorEquals(RColor* a, RColor* rhs) {
        byte b = (byte)(hcr(a, rhs) == 0 ? 1 : 0);
        return b;
    }

    internal static unsafe RColor.EFillEffect ColorGetFillEffect(RColor* a) {
        return (RColor.EFillEffect)(*(int*)((nint)a + 4));
    }

    internal static unsafe RColor* ColorSetFillEffect(RColor* a, RColor.EFillEffect eEffect) {
        *(int*)((nint)a + 4) = (int)eEffect;
        return a;
    }

    internal static unsafe RImageColor* ColorGetImage(RColor* a) {
        return (RImageColor*)(*(int*)((nint)a + 12));
    }

    /// <summary>
    /// Calls hhf only when the image pointer at offset 12 is nonzero; solid colors pass through
    /// unchanged.
    /// </summary>
    internal static unsafe RColor* ColorApplyTransform(RColor* a, R2dTransform* transform) {
        uint b = (uint)(*(int*)((nint)a + 12));
        if (b != 0u) {
            hhf(b, transform);
        }
        return a;
    }

    /// <summary>
    /// pct is not read; b receives the color stored at offset 8.
    /// </summary>
    internal static unsafe RSolidColor* ColorGetInterpolatedRgbColor(RColor* a, RSolidColor* b, float pct) {
        *(int*)b = *(int*)((nint)a + 8);
        return b;
    }

    /// <summary>
    /// Only fill method 5 passes the image pointer at offset 12 to hhe, and bounds for other
    /// methods are left as they were.
    /// </summary>
    internal static unsafe RColor* ColorCalculateGeometricBounds(RColor* a, bv* rcBounds) {
        if (*(int*)a == 5) {
            hhe(*(int*)((nint)a + 12), rcBounds);
        }
        return a;
    }

    /// <summary>
    /// Calls hcv with the color first and the archive second, then returns the archive so
    /// insertions can be chained.
    /// </summary>
    internal static unsafe RArchive* ArchiveInsertColor(RArchive* ar, RColor* fill) {
        hcv(fill, ar);
        return ar;
    }

    /// <summary>
    /// Calls hcu with the color first and the archive second, then returns the archive so
    /// extractions can be chained.
    /// </summary>
    internal static unsafe RArchive* ArchiveExtractColor(RArchive* ar, RColor* fill) {
        hcu(fill, ar);
        return ar;
    }

    /// <summary>
    /// Returns 1 if either of the two ints differs.
    /// </summary>
    internal static unsafe byte PairNotEquals(cc* a, cc* rpt) {
        byte b;
        if (*(int*)a != *(int*)rpt || *(int*)((nint)a + 4) != *(int*)((nint)rpt + 4)) {
            b = 1;
        } else {
            b = 0;
        }
        return b;
    }

    internal static unsafe fi.RArrayIterator* RampIteratorConstruct(fi.RArrayIterator* a, RGradientRampPoint* pData) {
        *(int*)a = (int)pData;
        return a;
    }

    /// <summary>
    /// Copies the 12-byte points in [start, end) so that they end just before dst, moving from the
    /// last element to the first, which keeps the copy correct when the target range overlaps to
    /// the right. Both end and dst are moved down in place. With start 1000, end 1024 and dst 2000,
    /// point 1012 goes to 1988 and point 1000 to 1976.
    /// </summary>
    internal static unsafe void RampPointsCopyBackward(fi.RArrayIterator* end, fi.RArrayIterator* dst, fi.RArrayIterator* start) {
        while (true) {
            RGradientRampPoint* a, b;
            int c;
            uint d = (uint)(*(int*)end);
            // The loop ends only when end reaches start exactly, so the span must be a whole
            // number of 12-byte points.
            if (*(int*)start == (int)d) {
                break;
            }
            c = (int)d - 12;
            *(int*)end = c;
            b = (RGradientRampPoint*)c;
            *(int*)dst = *(int*)dst + -12;
            a = (RGradientRampPoint*)(*(int*)dst);
            *(int*)a = *(int*)b;
            *(float*)((nint)a + 4) = *(float*)((nint)b + 4);
            *(float*)((nint)a + 8) = *(float*)((nint)b + 8);
        }
    }

    /// <summary>
    /// Copies the color int and both floats.
    /// </summary>
    internal static unsafe RGradientRampPoint* GradientRampPointAssign(RGradientRampPoint* a, RGradientRampPoint* b) {
        *(int*)a = *(int*)b;
        *(float*)((nint)a + 4) = *(float*)((nint)b + 4);
        *(float*)((nint)a + 8) = *(float*)((nint)b + 8);
        return a;
    }

    /// <summary>
    /// The stride is 12 bytes, so n = 2 moves the pointer back 24 bytes.
    /// </summary>
    internal static unsafe fi.RArrayIterator* RampIteratorMinus(fi.RArrayIterator* a, fi.RArrayIterator* b, int n) {
        *(int*)b = *(int*)a - n * 12;
        return b;
    }

    /// <summary>
    /// The pointer moves n * 12 bytes forward, with the result in b.
    /// </summary>
    internal static unsafe fi.RArrayIterator* RampIteratorPlus(fi.RArrayIterator* a, fi.RArrayIterator* b, int n) {
        *(int*)b = n * 12 + *(int*)a;
        return b;
    }

    /// <summary>
    /// Does the same field-by-field copy as GradientRampPointAssign.
    /// </summary>
    internal static unsafe RGradientRampPoint* GradientRampPointCopy(RGradientRampPoint* a, RGradientRampPoint* b) {
        *(int*)a = *(int*)b;
        *(float*)((nint)a + 4) = *(float*)((nint)b + 4);
        *(float*)((nint)a + 8) = *(float*)((nint)b + 8);
        return a;
    }

    /// <summary>
    /// Stores the old position in b and moves a forward one 12-byte point; c is not read.
    /// </summary>
    internal static unsafe fi.RArrayIterator* RampIteratorPostIncrement(fi.RArrayIterator* a, fi.RArrayIterator* b, int c) {
        int d = *(int*)a;
        *(int*)b = d;
        *(int*)a = d + 12;
        return b;
    }

    internal static unsafe void DataObjectSetIsManaged(RDataObject* a) {
        *(sbyte*)((nint)a + 8) = 1;
    }

    internal static unsafe void DataObjectClearIsManaged(RDataObject* a) {
        *(sbyte*)((nint)a + 8) = 0;
    }

    /// <summary>
    /// There is no check at zero: a count of 0 becomes -1, and DataObjectHasReferences then reports
    /// 0.
    /// </summary>
    internal static unsafe void DataObjectReleaseReference(RDataObject* a) {
        *(int*)((nint)a + 12) = *(int*)((nint)a + 12) + -1;
    }

    internal static unsafe RDataTransferSource* DataTransferSourceAssign(RDataTransferSource* a, RDataTransferSource* b) {
        return a;
    }

    internal static unsafe RDataTransferTarget* DataTransferTargetAssign(RDataTransferTarget* a, RDataTransferTarget* b) {
        return a;
    }

    /// <summary>
    /// Passes the renderer to jzu as a COleDataSource pointer.
    /// </summary>
    internal static unsafe void DataRendererDestroy(RDataRenderer* a) {
        jzu((COleDataSource*)a);
    }

    /// <summary>
    /// Copies the fields at offsets 8 to 20 as ints and the byte at 24. The int at 20 also carries
    /// the request flag that MemoryDataTransferSetDirty sets.
    /// </summary>
    internal static unsafe RMemoryDataTransfer* MemoryDataTransferAssign(RMemoryDataTransfer* a, RMemoryDataTransfer* b) {
        *(int*)((nint)a + 8) = *(int*)((nint)b + 8);
        *(int*)((nint)a + 12) = *(int*)((nint)b + 12);
        *(int*)((nint)a + 16) = *(int*)((nint)b + 16);
        *(int*)((nint)a + 20) = *(int*)((nint)b + 20);
        *(byte*)((nint)a + 24) = *(byte*)((nint)b + 24);
        return a;
    }

    /// <summary>
    /// Stores the handle at offset 8 and the format at 16; the request flag at 20 is not touched.
    /// </summary>
    internal static unsafe void MemoryDataTransferSetExistingDataHandle(RMemoryDataTransfer* a, uint dataFormat, void* handle) {
        *(int*)((nint)a + 8) = (int)handle;
        *(int*)((nint)a + 16) = (int)dataFormat;
    }

    internal static unsafe void MemoryDataTransferSetExistingDataFormat(RMemoryDataTransfer* a, uint dataFormat) {
    }

    /// <summary>
    /// Answers 1 only when a source exists (a nonzero int at 4 or 8) and dataFormat equals the
    /// format stored at offset 16.
    /// </summary>
    internal static unsafe byte MemoryDataTransferCanRequestDataFormat(RMemoryDataTransfer* a, uint dataFormat) {
        byte b = 0;
        if (*(int*)((nint)a + 4) != 0 || *(int*)((nint)a + 8) != 0) {
            if ((int)dataFormat == *(int*)((nint)a + 16)) {
                b = 1;
            }
        }
        return b;
    }

    internal static unsafe void MemoryDataTransferSetDirty(RMemoryDataTransfer* a) {
        *(sbyte*)((nint)a + 20) = 1;
    }

    /// <summary>
    /// Hands out the stored format once per MemoryDataTransferSetDirty: the flag is cleared here,
    /// so a second call returns 0 until the flag is set again.
    /// </summary>
    internal static unsafe byte MemoryDataTransferGetRequestedDataFormat(RMemoryDataTransfer* a, uint* dataFormat) {
        if (*(byte*)((nint)a + 20) != 0) {
            *(int*)dataFormat = *(int*)((nint)a + 16);
            *(sbyte*)((nint)a + 20) = 0;
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns the code unchanged; GetPlatformException does the same.
    /// </summary>
    internal static uint GetCrossPlatformException(uint ulError) {
        return ulError;
    }

    internal static uint GetPlatformException(uint ulError) {
        return ulError;
    }

    /// <summary>
    /// Only a locker whose first byte is nonzero releases one reference on the object whose address
    /// is at offset 4.
    /// </summary>
    internal static unsafe void DataObjectLockerDestroy(RDataObjectLocker* a) {
        if (*(byte*)a != 0) {
            DataObjectReleaseReference((RDataObject*)(*(int*)((nint)a + 4)));
        }
    }

    /// <summary>
    /// The info block starts at offset 4. Its first int is the size that FontGetSize reads, and its
    /// name at info offset 20 is the string that FontCopyName copies from font offset 24.
    /// </summary>
    internal static unsafe YFontInfo* FontGetFontInfo(RFont* a) {
        return (YFontInfo*)((nint)a + 4);
    }

    internal static unsafe YFontInfo* FontGetFontInfoConst(RFont* a) {
        return (YFontInfo*)((nint)a + 4);
    }

    internal static unsafe uint FontGetPrinterFontEudcValue(RFont* a) {
        return (uint)(*(int*)((nint)a + 8));
    }

    /// <summary>
    /// Follows the pointer at offset 284 and returns the address 316 bytes into that object, the
    /// offset at which CharacterWidthsGetFontDimensions finds its block.
    /// </summary>
    internal static unsafe YFontDimensions* FontGetFontDimensions(RFont* a) {
        return (YFontDimensions*)(*(int*)((nint)a + 284) + 316);
    }

    internal static unsafe uint FontGetSize(RFont* a) {
        return (uint)(*(int*)((nint)a + 4));
    }

    /// <summary>
    /// Copies the name byte by byte, including the terminator; e is the fixed distance between
    /// destination and source. "Arial" writes 6 bytes, so lpszName must have room for the name plus
    /// one byte.
    /// </summary>
    internal static unsafe void FontCopyName(RFont* a, sbyte* lpszName) {
        RFont* b;
        sbyte c;
        RFont* d = (RFont*)((nint)a + 24);
        b = d;
        int e = (int)((nint)lpszName - (nint)d);
        do {
            c = *(sbyte*)b;
            *(sbyte*)(e + (nint)b) = c;
            b = (RFont*)((nint)b + 1);
        } while (c != 0);
    }

    /// <summary>
    /// The masked int is narrowed to a byte, so a nonzero result means a requested flag within the
    /// low eight bits is set.
    /// </summary>
    internal static unsafe byte FontGetFontStyle(RFont* a, uint flags) {
        return (byte)(*(int*)((nint)a + 4) & (int)flags);
    }

    internal static unsafe void FontAddRef(RFont* a) {
        *(int*)((nint)a + 280) = *(int*)((nint)a + 280) + 1;
    }

    /// <summary>
    /// Decrements the count at offset 280 and returns 1 once it reaches exactly zero; this function
    /// does not free the font itself.
    /// </summary>
    internal static unsafe byte FontRelease(RFont* a) {
        *(int*)((nint)a + 280) = *(int*)((nint)a + 280) + -1;
        byte b = (byte)(*(int*)((nint)a + 280) == 0 ? 1 : 0);
        return b;
    }

    /// <summary>
    /// Compares the ints at offsets 0, 4 and 12, then the names from offset 20 byte by byte.
    /// Offsets 8 and 16 take no part. It returns 1 only if the names end together, so "Arial" and
    /// "Arial Black" differ.
    /// </summary>
    internal static unsafe byte FontInfoEquals(YFontInfo* a, YFontInfo* rhs) {
        byte e = 0;
        if (*(int*)a == *(int*)rhs && *(int*)((nint)a + 4) == *(int*)((nint)rhs + 4) && *(int*)((nint)a + 12) == *(int*)((nint)rhs + 12)) {
            sbyte* f = (sbyte*)((nint)a + 20);
            sbyte* g = (sbyte*)((nint)rhs + 20);
            int i = 0;
            while (true) {
                sbyte b = f[i];
                sbyte d = g[i];
                if (b != d) {
                    break;
                }
                // Both bytes are equal here, so a zero byte means both names ended at the same
                // index.
                if (b == 0) {
                    e = 1;
                    break;
                }
                i++;
            }
        }
        return e;
    }

    internal static unsafe byte FontInfoNotEquals(YFontInfo* a, YFontInfo* rhs) {
        byte b = (byte)(FontInfoEquals(a, rhs) == 0 ? 1 : 0);
        return b;
    }

    /// <summary>
    /// The system DC is released and its handle cleared only when the use count drops to exactly
    /// zero.
    /// </summary>
    internal static unsafe void ReleaseSystemDC() {
        nSystemDCUseCount = nSystemDCUseCount - 1;
        if (nSystemDCUseCount == 0) {
            ReleaseDC(0, _SystemDC);
            _SystemDC = 0;
        }
    }

    internal static void InitializePi() {
        can = (float)(System.Math.Asin(1d) * 2d);
    }

    /// <summary>
    /// Doubles whatever can holds, so InitializePi must run first to give 2π.
    /// </summary>
    internal static void InitializeTwoPi() {
        cap = can * 2f;
    }

    internal static unsafe RCharacter* CharacterAssign(RCharacter* a, RCharacter* rhs) {
        *(ushort*)a = *(ushort*)rhs;
        return a;
    }

    /// <summary>
    /// Copies all three ints of the iterator: current pointer, start and end.
    /// </summary>
    internal static unsafe RMBCStringIterator* StringIteratorAssign(RMBCStringIterator* a, RMBCStringIterator* rhs) {
        *(int*)a = *(int*)rhs;
        *(int*)((nint)a + 4) = *(int*)((nint)rhs + 4);
        *(int*)((nint)a + 8) = *(int*)((nint)rhs + 8);
        return a;
    }

    internal static unsafe RCharacter* CharacterConstructEmpty(RCharacter* a) {
        *(short*)a = 0;
        return a;
    }

    /// <summary>
    /// Sets all three pointers to zero.
    /// </summary>
    internal static unsafe RMBCStringIterator* StringIteratorConstruct(RMBCStringIterator* a) {
        *(int*)a = 0;
        *(int*)((nint)a + 4) = 0;
        *(int*)((nint)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Calls hmy |n| times for negative n and hmx n times for positive n; 0 does nothing. For
    /// int.MinValue, -n stays negative, so no steps are taken.
    /// </summary>
    internal static unsafe RMBCStringIterator* StringIteratorAdvance(RMBCStringIterator* a, int n) {
        if (n < 0) {
            n = -n;
            if (n > 0) {
                do {
                    n = n - 1;
                    hmy(a);
                } while (n > 0);
            }
        } else if (n > 0) {
            do {
                n = n - 1;
                hmx(a);
            } while (n > 0);
        }
        return a;
    }

    internal static unsafe RMBCStringIterator* StringIteratorCopy(RMBCStringIterator* a, RMBCStringIterator* rhs) {
        *(int*)a = *(int*)rhs;
        *(int*)((nint)a + 4) = *(int*)((nint)rhs + 4);
        *(int*)((nint)a + 8) = *(int*)((nint)rhs + 8);
        return a;
    }

    /// <summary>
    /// Builds an iterator as StringBegin does (current and start at hmf(a), end at that pointer
    /// plus hlz(a)), then moves it hly(a) steps using the same sign rule as StringIteratorAdvance.
    /// </summary>
    internal static unsafe RMBCStringIterator* StringEnd(RMBCString* a, RMBCStringIterator* b) {
        int c;
        sbyte* d = hmf(a);
        *(int*)b = (int)d;
        *(int*)((nint)b + 4) = (int)d;
        *(int*)((nint)b + 8) = hlz(a) + *(int*)b;
        c = hly(a);
        if (c < 0) {
            c = -c;
            if (c > 0) {
                do {
                    c = c - 1;
                    hmy(b);
                } while (c > 0);
            }
        } else if (c > 0) {
            do {
                c = c - 1;
                hmx(b);
            } while (c > 0);
        }
        return b;
    }

    /// <summary>
    /// Sets up the iterator from the string exactly as StringBegin does.
    /// </summary>
    internal static unsafe RMBCStringIterator* StringIteratorConstructFromString(RMBCStringIterator* a, RMBCString* @string) {
        sbyte* b = hmf(@string);
        *(int*)a = (int)b;
        *(int*)((nint)a + 4) = (int)b;
        *(int*)((nint)a + 8) = hlz(@string) + *(int*)a;
        return a;
    }

    internal static unsafe void StringIteratorDestroy(RMBCStringIterator* a) {
    }

    internal static unsafe RMBCStringIterator* StringBegin(RMBCString* a, RMBCStringIterator* b) {
        sbyte* c = hmf(a);
        *(int*)b = (int)c;
        *(int*)((nint)b + 4) = (int)c;
        *(int*)((nint)b + 8) = hlz(a) + *(int*)b;
        return b;
    }

    /// <summary>
    /// A wrapped handle starts with the owner flag at offset 4 cleared, so GdiBrushFreeResources
    /// leaves it alone.
    /// </summary>
    internal static unsafe RGDIBrush* GdiBrushConstruct(RGDIBrush* a, HBRUSH__* hbrush) {
        *(int*)a = (int)hbrush;
        *(sbyte*)((nint)a + 4) = 0;
        return a;
    }

    /// <summary>
    /// DeleteObject runs only when the owner flag is set and the handle is nonzero.
    /// </summary>
    internal static unsafe void GdiBrushFreeResources(RGDIBrush* a) {
        if (*(byte*)((nint)a + 4) != 0) {
            uint b = (uint)(*(int*)a);
            if (b != 0u) {
                DeleteObject(b);
            }
        }
    }

    internal static unsafe HBRUSH__* GdiBrushGetHandle(RGDIBrush* a) {
        return (HBRUSH__*)(*(int*)a);
    }

    /// <summary>
    /// Equality compares handles only; the owner flag is ignored.
    /// </summary>
    internal static unsafe byte GdiBrushEquals(RGDIBrush* a, RGDIBrush* rhs) {
        byte b = (byte)(*(int*)rhs == *(int*)a ? 1 : 0);
        return b;
    }

    internal static unsafe byte GdiBrushNotEquals(RGDIBrush* a, RGDIBrush* rhs) {
        byte c;
        if (*(int*)rhs == *(int*)a) {
            c = 0;
        } else {
            c = 1;
        }
        byte b = c;
        return b;
    }

    /// <summary>
    /// Stores the three values at offsets 0, 4 and 8 in argument order.
    /// </summary>
    internal static unsafe RGDIPenInfo* GdiPenInfoSet(RGDIPenInfo* a, int b, int c, uint d) {
        *(int*)a = b;
        *(int*)((nint)a + 4) = c;
        *(int*)((nint)a + 8) = (int)d;
        return a;
    }

    internal static unsafe void GdiPenInfoDestroy(RGDIPenInfo* a) {
    }
}
