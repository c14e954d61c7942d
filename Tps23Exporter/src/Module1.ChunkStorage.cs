internal partial class Module1 {
    /// <summary>
    /// Looks up a calendar's date object by passing the fixed pair 200 and object type 15 to eqk
    /// with the given date; eqm below uses the same route with 300 and type 22, so the two differ
    /// only in those constants and in the pointer type of the result.
    /// </summary>
    internal static unsafe CalendarDateObject* eql(CalendarObject* calendar, short date) {
        return (CalendarDateObject*)eqk(calendar, 200, date, (PMG_OBJECT_TYPE)15);
    }
    internal static unsafe ComponentObject* eqm(CalendarObject* calendar, short date) {
        return (ComponentObject*)eqk(calendar, 300, date, (PMG_OBJECT_TYPE)22);
    }
    internal static unsafe CFrameObject* eqo(CalendarObject* calendar) {
        // The lookup starts at offset 634 inside the calendar with the constants 10, 11 and type
        // 14. When a frame is found, the calendar's address is written into the frame at offset
        // 228 so the frame can reach its calendar; a null result is returned with nothing written.
        CFrameObject* frame = (CFrameObject*)epl((Calendar*)((nint)calendar + 634), 10, 11, (PMG_OBJECT_TYPE)14);
        if (frame != null) {
            *(int*)((nint)frame + 228) = (int)calendar;
        }
        return frame;
    }
    internal static unsafe ERRORCODE eqy(CalendarInfoRecord* info, DatabaseRecord* @record) {
        return ijo((DatabaseRecord*)info, @record);
    }
    internal static unsafe CRuntimeClass* eqz() {
        return jxl();
    }
    internal static unsafe void eri(CObject* obj, CDumpContext* dc) {
    }
    internal static unsafe void erj(CObject* obj) {
    }
    internal static unsafe void erk(CObject* obj, CArchive* ar) {
    }
    internal static unsafe CDeflate* erl(CDeflate* deflate) {
        return deflate;
    }
    internal static unsafe void ero(byte* pData) {
        jxg((void*)pData);
    }
    internal static unsafe CRuntimeClass* erp() {
        return jxl();
    }
    internal static unsafe void eru(CPDib* dib) {
        // The view address at offset 4 guards the whole teardown: when it is zero nothing is
        // flushed, closed or cleared. Otherwise the view is flushed (a length of 0 flushes the
        // whole view) before it is unmapped, and only then is the mapping handle at 28 closed, if
        // it is nonzero.
        uint view = (uint)(*(int*)((nint)dib + 4));
        if (view != 0u) {
            FlushViewOfFile(view, 0u);
            UnmapViewOfFile(*(int*)((nint)dib + 4));
            uint mapping = (uint)(*(int*)((nint)dib + 28));
            if (mapping != 0u) {
                CloseHandle(mapping);
            }
            *(int*)((nint)dib + 8) = 0;
            *(int*)((nint)dib + 12) = 0;
            *(int*)((nint)dib + 4) = 0;
            *(int*)((nint)dib + 20) = 0;
            *(int*)((nint)dib + 16) = 0;
        }
    }
    internal static unsafe byte* erw(CPDib* dib) {
        // Returns the raw data pointer stored at offset 12, which is zero after eru has released
        // the mapping.
        return (byte*)*(int*)((nint)dib + 12);
    }
    internal static unsafe ushort DIBPaletteSize(void* lpbi) {
        ushort colors;
        // Reads the header in BITMAPINFOHEADER layout: the colors-used count at offset 32 takes
        // priority, and the bit depth at offset 14 is consulted only when that count is zero.
        uint colorsUsed = (uint)(*(int*)((nint)lpbi + 32));
        if (colorsUsed != 0u) {
            colors = (ushort)colorsUsed;
        } else {
            switch (*(ushort*)((nint)lpbi + 14)) {
            case 1:
                colors = 2;
                break;
            case 4:
                colors = 16;
                break;
            case 8:
                colors = 256;
                break;
            // Bit depths other than 1, 4 and 8 carry no palette here, so for example a 24-bit
            // header with a zero colors-used count gives 0.
            default:
                colors = 0;
                break;
            }
        }
        // Each palette entry takes four bytes, so the result is the color count times four; an
        // 8-bit header with colors-used 0 gives 256 << 2 = 1024.
        return (ushort)(colors << 2);
    }
    internal static unsafe void* erx(uint nSize) {
        return @new(nSize);
    }
    internal static unsafe void esd(void* p) {
        delete(p);
    }
    internal static unsafe PageObjectState* eso(CCellObject* cell) {
        return ify((RectPageObject*)cell);
    }
    internal static double MakeDouble(int f) {
        // The constant equals 1/65536, so the argument is read as a 16.16 fixed-point value: 98304
        // (0x00018000) becomes 1.5.
        return f * 1.52587890625e-05;
    }
    internal static int FixedInteger(int f) {
        // Shifting right by 16 keeps the integer part of the 16.16 value and the cast keeps its
        // low 16 bits with sign, so 98304 gives 1 and -65536 gives -1.
        return (short)(f >> 16);
    }
    internal static int Sine(int lDegrees) {
        // The two loops bring the angle into the range from 0 up to but not including xn by adding
        // or subtracting xn as many times as needed, so any int argument ends in that range before
        // the quadrant tests.
        while (lDegrees < 0) {
            lDegrees = xn + lDegrees;
        }
        while (lDegrees >= xn) {
            lDegrees = lDegrees - xn;
        }
        // The tests run from the highest threshold down, and each branch folds the angle onto
        // Cosine of a smaller argument, negating the result for the two upper ranges; the order
        // matters because each test assumes the ones above it failed.
        if (lDegrees > xm) {
            return -Cosine(lDegrees - xm);
        }
        if (lDegrees > xl) {
            return -Cosine(xm - lDegrees);
        }
        if (lDegrees > xk) {
            return Cosine(lDegrees - xk);
        }
        return Cosine(xk - lDegrees);
    }
    internal static unsafe int est(OutlineUpdateState* state) {
        return 0;
    }
    internal static unsafe int etc(CGMUpdateState* state, short id, short length) {
        return 1;
    }
    internal static unsafe void etk(CGMUpdateState* state, short x0, short y0, short x1, short y1, short width) {
        // Builds two boxes around the segment: an inner one padded by half the width rounded up,
        // and an outer one padded by four times the width. With x0=10, y0=20, x1=100, y1=50 and
        // width 5, halfWidth is 3 and the inner box is (7,17)-(103,53).
        int halfWidth = (width + 1) / 2;
        int left = x0 - halfWidth;
        int top = y0 - halfWidth;
        int right = x1 + halfWidth;
        int bottom = y1 + halfWidth;
        // The box is merged only when all four sides fit in a 16-bit signed value; otherwise the
        // flag at offset 2046 is set to 1 and the stored box is left as it was.
        if (left >= -32768 && top >= -32768 && right <= 32767 && bottom <= 32767) {
            // Each stored side only moves outward: left and top keep the smaller value, right and
            // bottom the larger, so the fields at 2050 to 2056 grow to cover every box merged so
            // far.
            if (*(short*)((nint)state + 2050) > (short)left) {
                *(short*)((nint)state + 2050) = (short)left;
            }
            if (*(short*)((nint)state + 2052) > (short)top) {
                *(short*)((nint)state + 2052) = (short)top;
            }
            if (*(short*)((nint)state + 2054) < (short)right) {
                *(short*)((nint)state + 2054) = (short)right;
            }
            if (*(short*)((nint)state + 2056) < (short)bottom) {
                *(short*)((nint)state + 2056) = (short)bottom;
            }
        } else {
            *(int*)((nint)state + 2046) = 1;
        }
        // The padding is four times the width truncated to 16 bits; in the example width 5 gives
        // 20 and the outer box (-10,0)-(120,70) is merged into the fields at 2058 to 2064 under
        // the same range check and flag.
        int extent = (short)(width << 2);
        int outerLeft = x0 - extent;
        int outerTop = y0 - extent;
        int outerRight = x1 + extent;
        int outerBottom = y1 + extent;
        if (outerLeft >= -32768 && outerTop >= -32768 && outerRight <= 32767 && outerBottom <= 32767) {
            if (*(short*)((nint)state + 2058) > (short)outerLeft) {
                *(short*)((nint)state + 2058) = (short)outerLeft;
            }
            if (*(short*)((nint)state + 2060) > (short)outerTop) {
                *(short*)((nint)state + 2060) = (short)outerTop;
            }
            if (*(short*)((nint)state + 2062) < (short)outerRight) {
                *(short*)((nint)state + 2062) = (short)outerRight;
            }
            if (*(short*)((nint)state + 2064) < (short)outerBottom) {
                *(short*)((nint)state + 2064) = (short)outerBottom;
            }
        } else {
            *(int*)((nint)state + 2046) = 1;
        }
    }
    internal static unsafe int eto(CGMUpdateState* state, short id, short length) {
        // Subtracting 3 maps the handled ids 3, 7, 28 and 30 to the cases 0, 4, 25 and 27; those
        // are passed on to etj, and any other id is accepted by returning 1 without further work.
        switch (id - 3) {
        case 0:
        case 4:
        case 25:
        case 27:
            return etj(state, id, length);
        }
        return 1;
    }
    internal static unsafe ERRORCODE etw(CGMUpdateState* state) {
        // Returns error -9 without calling hot when the field at 2034 is 1 while the field at 2096
        // is still 0; in every other case the result of hot on the same state is returned.
        if (*(int*)((nint)state + 2034) == 1 && *(int*)((nint)state + 2096) == 0) {
            return (ERRORCODE)(-9);
        }
        return hot((OutlineUpdateState*)state);
    }
    internal static unsafe int etx(CGMUpdateState* state, OUTLINE_POINT* point) {
        // The point is two consecutive shorts; x and then y are each passed to esy with the same
        // value read from offset 2084.
        esy(state, (short*)point, *(short*)((nint)state + 2084));
        esy(state, (short*)((nint)point + 2), *(short*)((nint)state + 2084));
        return 1;
    }
    internal static unsafe RStorage* eua(RStorage* target, RStorage* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(byte*)((nint)target + 8) = *(byte*)((nint)source + 8);
        return target;
    }
    internal static unsafe RChunkBackstore* eul(RChunkBackstore* target, RChunkBackstore* source) {
        // Copying is delegated to euf on the same objects viewed as RChunkStorage, and the target
        // is returned so calls can be chained.
        euf((RChunkStorage*)target, (RChunkStorage*)source);
        return target;
    }
    internal static unsafe void euo(RChunkBackstore* backstore) {
    }
    internal static unsafe void eup(RChunkBackstore* backstore, YChunkInfo* yci, uint yNewSize) {
        exf((RChunkStorage*)backstore, yci, yNewSize);
    }
    internal static unsafe void euq(RChunkBackstore* backstore) {
    }
    internal static unsafe void eut(ef.RArrayIterator* iterator) {
    }
    internal static unsafe void euu(eg.RArrayIterator* iterator) {
    }
    internal static unsafe ef.RArrayIterator* eux(ef* array, ef.RArrayIterator* result) {
        *(int*)result = *(int*)((nint)array + 4);
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ef.RArrayIterator* euy(ef.RArrayIterator* iterator, ef.RArrayIterator* rhs) {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }
    internal static unsafe byte euz(ef.RArrayIterator* iterator, ef.RArrayIterator* rhs) {
        // Returns 1 when the two positions differ and 0 when they are equal, so this is the
        // inequality test between iterators.
        return (byte)(*(int*)iterator == *(int*)rhs ? 0 : 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe eg.RArrayIterator* eva(eg.RArrayIterator* iterator, eg.RArrayIterator* rhs) {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }
    internal static unsafe ef.RArrayIterator* evb(ef.RArrayIterator* iterator, ef.RArrayIterator* result, int n) {
        *(int*)result = n * 32 + *(int*)iterator;
        return result;
    }
    internal static unsafe ef.RArrayIterator* evc(ef.RArrayIterator* iterator, ef.RArrayIterator* result, int n) {
        *(int*)result = *(int*)iterator - n * 32;
        return result;
    }
    internal static unsafe ef.RArrayIterator* evd(ef.RArrayIterator* iterator, int n) {
        *(int*)iterator = *(int*)iterator + n * 32;
        return iterator;
    }
    internal static unsafe ef.RArrayIterator* evh(ef.RArrayIterator* iterator, ef.RArrayIterator* result, int unused) {
        // Post-increment form: the result receives the old position and the iterator then moves
        // one 32-byte element on; the int parameter only selects this form and is not read.
        int position = *(int*)iterator;
        *(int*)result = position;
        *(int*)iterator = position + 32;
        return result;
    }
    internal static unsafe RChunkStorage.RChunkSearcher* evj(RChunkStorage.RChunkSearcher* searcher) {
        *(int*)searcher = 0;
        *(int*)((nint)searcher + 4) = 0;
        *(sbyte*)((nint)searcher + 8) = 0;
        *(sbyte*)((nint)searcher + 9) = 0;
        *(int*)((nint)searcher + 12) = 1162695769;
        *(sbyte*)((nint)searcher + 16) = 0;
        *(int*)((nint)searcher + 20) = 0;
        *(sbyte*)((nint)searcher + 24) = 0;
        *(sbyte*)((nint)searcher + 25) = 0;
        return searcher;
    }
    internal static unsafe byte evm(RMemoryMappedStream* stream) {
        uint handle = (uint)(*(int*)((nint)stream + 24));
        // A handle counts as open only when it is neither 0 nor all bits set (the Win32
        // invalid-handle value), so either marker reads as closed.
        return (byte)(uint.MaxValue != handle && 0u != handle ? 1 : 0);
    }
    internal static unsafe RChunkStorage* evn(RChunkStorage* storage) {
        // Offset 16 holds the current chunk; most of the navigation methods below read it as their
        // starting point and write their result back into it.
        return (RChunkStorage*)*(int*)((nint)storage + 16);
    }
    internal static unsafe void evp(RChunkStorage* storage, RChunkStorage* chunkId) {
        *(int*)((nint)storage + 16) = (int)chunkId;
    }
    internal static unsafe void evr(RChunkStorage* storage, byte fSave) {
        // Bit 16 of the flags word at offset 12 holds the save setting; -17 is the complement of
        // 16, so clearing leaves every other bit unchanged.
        if (fSave != 0) {
            *(int*)((nint)storage + 12) = *(int*)((nint)storage + 12) | 16;
        } else {
            *(int*)((nint)storage + 12) = *(int*)((nint)storage + 12) & -17;
        }
    }
    internal static unsafe YChunkInfo* evv(YChunkInfo* info) {
        *(int*)info = 0;
        *(int*)((nint)info + 4) = 0;
        *(int*)((nint)info + 8) = 0;
        *(int*)((nint)info + 12) = -1;
        *(int*)((nint)info + 16) = 0;
        *(int*)((nint)info + 20) = 1229539657;
        *(int*)((nint)info + 24) = 0;
        *(sbyte*)((nint)info + 28) = 0;
        *(sbyte*)((nint)info + 29) = 0;
        *(sbyte*)((nint)info + 30) = 0;
        *(sbyte*)((nint)info + 31) = 0;
        return info;
    }
    internal static unsafe void evw(YChunkInfo* info) {
    }
    internal static unsafe YChunkHeader* evz(YChunkHeader* header) {
        *(int*)header = 42617;
        *(int*)((nint)header + 4) = 1229539657;
        *(short*)((nint)header + 8) = 56;
        *(int*)((nint)header + 12) = 1347634229;
        *(int*)((nint)header + 16) = 1380208451;
        *(int*)((nint)header + 20) = 0;
        *(int*)((nint)header + 24) = 0;
        *(int*)((nint)header + 28) = -1;
        *(int*)((nint)header + 32) = 0;
        *(int*)((nint)header + 36) = -1;
        *(int*)((nint)header + 40) = 0;
        *(sbyte*)((nint)header + 44) = 13;
        *(sbyte*)((nint)header + 45) = 13;
        *(sbyte*)((nint)header + 46) = 1;
        *(sbyte*)((nint)header + 47) = 1;
        *(int*)((nint)header + 48) = -1;
        *(sbyte*)((nint)header + 52) = 0;
        *(sbyte*)((nint)header + 53) = 0;
        return header;
    }
    internal static unsafe uint ewb(RChunkStorage* storage) {
        // Reads the int at offset 4 of the chunk info that eyg returns for the current chunk at
        // offset 16.
        return (uint)(*(int*)((nint)eyg((RChunkStorage*)*(int*)((nint)storage + 16)) + 4));
    }
    internal static unsafe uint ewc(RChunkStorage* storage) {
        return (uint)(*(int*)((nint)storage + 124));
    }
    internal static unsafe void ewh(XPlatformFileID* fileId) {
        jth((RFileStream*)fileId);
    }
    internal static unsafe void ewp(RChunkStorage* storage) {
        *(int*)((nint)storage + 12) = *(int*)((nint)storage + 12) | 64;
    }
    internal static unsafe byte exa(RChunkStorage* storage) {
        return 13;
    }
    internal static unsafe byte* exb(RChunkStorage* storage) {
        // The four byte accessors point into the current chunk at consecutive offsets: exc gives
        // 72, exb 73, exe 74 and exd 75.
        return (byte*)(*(int*)((nint)storage + 16) + 73);
    }
    internal static unsafe byte* exc(RChunkStorage* storage) {
        return (byte*)(*(int*)((nint)storage + 16) + 72);
    }
    internal static unsafe byte* exd(RChunkStorage* storage) {
        return (byte*)(*(int*)((nint)storage + 16) + 75);
    }
    internal static unsafe byte* exe(RChunkStorage* storage) {
        return (byte*)(*(int*)((nint)storage + 16) + 74);
    }
    internal static unsafe RStorage* exj(RChunkStorage* storage) {
        // A nonzero pointer at offset 24 takes priority over the one at offset 20; exk makes the
        // same test to choose between the values at 116 and 112.
        uint backstore = (uint)(*(int*)((nint)storage + 24));
        if (0u != backstore) {
            return (RStorage*)backstore;
        }
        return (RStorage*)*(int*)((nint)storage + 20);
    }
    internal static unsafe uint exk(RChunkStorage* storage) {
        if (0 != *(int*)((nint)storage + 24)) {
            return (uint)(*(int*)((nint)storage + 116));
        }
        return (uint)(*(int*)((nint)storage + 112));
    }
    internal static unsafe uint exr(RChunkStorage* storage) {
        return (uint)(*(int*)((nint)storage + 120));
    }
    internal static unsafe void eyb(RChunkStorage* storage) {
        // Sets bit 2048 in the flags word at offset 8 of the current chunk's info, leaving the
        // other bits unchanged.
        nint flags = (nint)eyg((RChunkStorage*)*(int*)((nint)storage + 16)) + 8;
        *(int*)flags = *(int*)flags | 2048;
    }
    internal static unsafe uint eyo(RChunkStorage* storage, uint yChunkTag, byte fRecursive) {
        // Counts from the current chunk rather than from the storage object itself.
        return eyp((RChunkStorage*)*(int*)((nint)storage + 16), yChunkTag, fRecursive);
    }
    internal static unsafe uint eyp(RChunkStorage* root, uint yTagType, byte fRecursive) {
        // Walks from the first chunk that ewm gives for the root, in the order eyu yields,
        // counting the chunks before the first whose tag matches. With tags A, B, C, searching for
        // C gives 2, and a tag that never appears gives the number of chunks visited, here 3.
        uint count = 0u;
        RChunkStorage* chunk = ewm(root);
        while (chunk != null) {
            YChunkInfo* info = eyg(chunk);
            if ((int)yTagType == *(int*)info) {
                break;
            }
            count = count + 1u;
            chunk = eyu(chunk, root, fRecursive);
        }
        return count;
    }
    internal static unsafe uint eyo(RChunkStorage* storage, byte fRecursive) {
        return eyp((RChunkStorage*)*(int*)((nint)storage + 16), fRecursive);
    }
    internal static unsafe void eyq(RChunkStorage* storage, RChunkStorage* pSearchRoot, uint yTagType, byte fRecursive) {
        // Moves to the first chunk under the current one; that chunk is kept if its tag matches,
        // otherwise the search continues through eyu with the same tag. Whatever is found, or
        // null, becomes the new current chunk, and the field at 120 of a found chunk is reset to
        // 0.
        RChunkStorage* chunk = ewm((RChunkStorage*)*(int*)((nint)storage + 16));
        if (chunk != null) {
            YChunkInfo* info = eyg(chunk);
            if ((int)yTagType != *(int*)info) {
                chunk = eyu(chunk, pSearchRoot, yTagType, fRecursive);
            }
        }
        *(int*)((nint)storage + 16) = (int)chunk;
        if (chunk != null) {
            *(int*)((nint)chunk + 120) = 0;
        }
    }
    internal static unsafe void eyq(RChunkStorage* storage) {
        // Moves to the first chunk under the current one with no tag test, storing it as current
        // and resetting its field at 120 to 0; a null result also becomes current.
        RChunkStorage* chunk = ewm((RChunkStorage*)*(int*)((nint)storage + 16));
        *(int*)((nint)storage + 16) = (int)chunk;
        if (chunk != null) {
            *(int*)((nint)chunk + 120) = 0;
        }
    }
    internal static unsafe void eyt(RChunkStorage* storage, RChunkStorage* pSearchRoot, uint yTagType, byte fRecursive) {
        // Starts at the chunk after the current one, so the current chunk itself is never matched,
        // and stops at the first chunk with the tag; when none is left, the current chunk becomes
        // null.
        RChunkStorage* chunk = eyu((RChunkStorage*)*(int*)((nint)storage + 16), pSearchRoot, fRecursive);
        while (chunk != null) {
            YChunkInfo* info = eyg(chunk);
            if ((int)yTagType == *(int*)info) {
                break;
            }
            chunk = eyu(chunk, pSearchRoot, fRecursive);
        }
        *(int*)((nint)storage + 16) = (int)chunk;
        if (chunk != null) {
            *(int*)((nint)chunk + 120) = 0;
        }
    }
    internal static unsafe void eyt(RChunkStorage* storage, RChunkStorage* pSearchRoot, byte fRecursive) {
        // Steps once to the next chunk in the walk, which may be null, and resets the field at 120
        // of a non-null result to 0.
        RChunkStorage* chunk = eyu((RChunkStorage*)*(int*)((nint)storage + 16), pSearchRoot, fRecursive);
        *(int*)((nint)storage + 16) = (int)chunk;
        if (chunk != null) {
            *(int*)((nint)chunk + 120) = 0;
        }
    }
    internal static unsafe RChunkStorage* eyu(RChunkStorage* current, RChunkStorage* pSearchRoot, uint yChunkTag, byte fRecursive) {
        // Like the loop in eyt but without changing any storage: it returns the first chunk after
        // the current one whose tag matches, or null.
        RChunkStorage* chunk = eyu(current, pSearchRoot, fRecursive);
        while (chunk != null) {
            YChunkInfo* info = eyg(chunk);
            if ((int)yChunkTag == *(int*)info) {
                break;
            }
            chunk = eyu(chunk, pSearchRoot, fRecursive);
        }
        return chunk;
    }
    internal static byte FlagIsSet(uint yFlagStorage, uint yFlag) {
        // True when any bit of the mask is present: with storage 0x12, both mask 0x10 and mask
        // 0x30 give 1, and mask 0x01 gives 0.
        return (byte)((yFlagStorage & yFlag) != 0u ? 1 : 0);
    }
    internal static unsafe eg.RArrayIterator* eyy(eg* array, eg.RArrayIterator* result) {
        *(int*)result = *(int*)((nint)array + 4);
        return result;
    }
    internal static unsafe uint* ezc(uint* m1, uint* m2) {
        // Returns the pointer, not the value; on a tie the second pointer is returned.
        return *m1 > *m2 ? m1 : m2;
    }
    internal static unsafe eg.RArrayIterator* eze(eg.RArrayIterator* iterator, eg.RArrayIterator* result, int n) {
        *(int*)result = n * 4 + *(int*)iterator;
        return result;
    }
    internal static unsafe eg.RArrayIterator* ezf(eg.RArrayIterator* iterator, eg.RArrayIterator* result, int n) {
        *(int*)result = *(int*)iterator - (n << 2);
        return result;
    }
    internal static unsafe eg.RArrayIterator* ezg(eg.RArrayIterator* iterator, int n) {
        *(int*)iterator = *(int*)iterator + (n << 2);
        return iterator;
    }
    internal static unsafe eg.RArrayIterator* ezm(eg.RArrayIterator* iterator, eg.RArrayIterator* result, int unused) {
        // Post-increment form for the 4-byte array: the old position goes to the result and the
        // iterator moves on by 4.
        int position = *(int*)iterator;
        *(int*)result = position;
        *(int*)iterator = position + 4;
        return result;
    }
    internal static unsafe CImplode* ezo(CImplode* implode) {
        return implode;
    }
    internal static unsafe void fae(ColorSetRecord* colorSet) {
        // Looks up a record of type 36 through fmw with the values at offsets 48 and 64 of the
        // color set; when one is found, ijm is called on it and then ijj with 0, in that order.
        BufferRecord* buffer = (BufferRecord*)fmw(*(int*)((nint)colorSet + 48), *(int*)((nint)colorSet + 64), 0, 36, 0);
        if (buffer != null) {
            ijm((DatabaseRecord*)buffer);
            ijj((DatabaseRecord*)buffer, 0);
        }
    }
    internal static unsafe ERRORCODE faj(ColorSetRecord* colorSet, DatabaseRecord* @record) {
        return ijo((DatabaseRecord*)colorSet, @record);
    }
    internal static unsafe sbyte* fan(CompositeFileName* name, int file_name_as_default) {
        // The string at offset 4 is returned unless jxx is true for it; the string at offset 8 is
        // tried next only when file_name_as_default is nonzero, and null comes back when neither
        // is used.
        CompositeFileName* displayName = (CompositeFileName*)((nint)name + 4);
        if (!jxx((ATL.bt*)displayName)) {
            return jxk((ATL.bt*)displayName);
        }
        if (file_name_as_default != 0) {
            CompositeFileName* fileName = (CompositeFileName*)((nint)name + 8);
            if (!jxx((ATL.bt*)fileName)) {
                return jxk((ATL.bt*)fileName);
            }
        }
        return null;
    }
    internal static unsafe byte fat(PMGPageObject* pageObject) {
        return 1;
    }
    internal static unsafe void fau(ComponentObject* component, int nRecNum) {
        *(int*)((nint)component + 388) = nRecNum;
    }
    internal static unsafe int fav(ComponentObject* component) {
        return *(int*)((nint)component + 388);
    }
    internal static unsafe void fba(RBuffer* buffer, uint uBufferSize) {
        // The old block is freed before the new one is allocated, so its contents are lost; the
        // stored size is always the requested size.
        jxg((void*)*(int*)((nint)buffer + 4));
        *(int*)((nint)buffer + 4) = (int)jxe(uBufferSize);
        *(int*)((nint)buffer + 8) = (int)uBufferSize;
    }
    internal static unsafe void fbb(RBuffer* buffer) {
        // Frees the block and zeroes both pointer and size, so fbc then returns null and fbd
        // returns 0.
        jxg((void*)*(int*)((nint)buffer + 4));
        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
    }
    internal static unsafe byte* fbc(RBuffer* buffer) {
        return (byte*)*(int*)((nint)buffer + 4);
    }
    internal static unsafe uint fbd(RBuffer* buffer) {
        return (uint)(*(int*)((nint)buffer + 8));
    }
    internal static unsafe RBuffer* fbe(RBuffer* target, RBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        return target;
    }
    internal static unsafe uint fbg(RMemoryMappedBuffer* buffer) {
        return (uint)(*(int*)((nint)buffer + 16));
    }
    internal static unsafe RMemoryMappedBuffer* fbi(RMemoryMappedBuffer* target, RMemoryMappedBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)target + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        return target;
    }
    internal static unsafe RMBCString* fbk(RTempFileBuffer* buffer) {
        return (RMBCString*)((nint)buffer + 20);
    }
    internal static unsafe RTempFileBuffer* fbn(RTempFileBuffer* target, RTempFileBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)target + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        // After the four int fields, the string at offset 20 is assigned through hmd rather than
        // copied as raw bytes.
        hmd((RMBCString*)((nint)target + 20), (RMBCString*)((nint)source + 20));
        return target;
    }
    internal static unsafe void fbo(RTempFileBuffer* buffer) {
        // Passes the fixed value 1 to fbm.
        fbm(buffer, (byte)1);
    }
    internal static unsafe void fbq(RPageFileBuffer* buffer) {
        hne((RMemoryMappedBuffer*)buffer);
    }
    internal static unsafe RPageFileBuffer* fbs(RPageFileBuffer* target, RPageFileBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)target + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        return target;
    }
    internal static unsafe void fbv(RImportFileBuffer* buffer) {
        hne((RMemoryMappedBuffer*)buffer);
    }
    internal static unsafe RImportFileBuffer* fbx(RImportFileBuffer* target, RImportFileBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)target + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        return target;
    }
    internal static unsafe void fbz(RExportFileBuffer* buffer) {
        hne((RMemoryMappedBuffer*)buffer);
    }
    internal static unsafe RExportFileBuffer* fcb(RExportFileBuffer* target, RExportFileBuffer* source) {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)target + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        return target;
    }
    internal static unsafe void fez(RImage* image, RImage* other) {
    }
    internal static unsafe void ffa(RImage* image) {
    }
    internal static unsafe void ffb(RImage* image) {
    }
    internal static unsafe RBitmapImageBase* ffi(RBitmapImageBase* target, RBitmapImageBase* source) {
        return target;
    }
    internal static unsafe void ffk(RBitmapImage* image, RSolidColor* rcTransparent) {
        *(int*)((nint)image + 2584) = 1;
        *(int*)((nint)image + 2580) = *(int*)rcTransparent;
    }
    internal static unsafe RSolidColor* ffl(RBitmapImage* image, RSolidColor* result) {
        *(int*)result = *(int*)((nint)image + 2580);
        return result;
    }
    internal static unsafe int ffm(RBitmapImage* image) {
        return *(int*)((nint)image + 2584);
    }
    internal static unsafe void ffn(RBitmapImage* image) {
        *(int*)((nint)image + 2584) = 0;
    }
    internal static unsafe void ffo(RBitmapImage* image) {
        *(int*)((nint)image + 2584) = 1;
    }
    internal static unsafe RBitmapImage* ffp(RBitmapImage* image) {
        // Offset 2596 holds a pointer to another image; ffq below only tests that pointer for
        // nonzero.
        return (RBitmapImage*)*(int*)((nint)image + 2596);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ffq(RBitmapImage* image) {
        return 0 != *(int*)((nint)image + 2596);
    }
    internal static unsafe void ffr(RBitmapImage* image) {
        hjk(image, 0);
    }
    internal static void ffs() {
        // agd and agb are kept as reciprocals of each other around 1800: at 96 DPI agd is 1800/96
        // = 18.75 and agb is 96/1800, about 0.0533.
        agd = (float)(1800d / (float)GetSystemDPI());
    }
    internal static void fft() {
        agb = (float)((float)GetSystemDPI() / 1800d);
    }
    internal static unsafe void ffw(RectPageObjectState* state) {
        iev((PMGPageObjectState*)state);
    }
    internal static unsafe void fgf(ComponentObject* component) {
        int recordNumber = *(int*)((nint)component + 388);
        // A record number of 0 means no record is attached, so hyk is called only for nonzero
        // numbers; fgn below applies the same rule before fmw.
        if (recordNumber != 0) {
            hyk(*(int*)((nint)component + 14), recordNumber);
        }
    }
    internal static unsafe PageObjectState* fgk(ComponentObject* component) {
        // Allocates 574 bytes and builds the state in them with ffu; if ffu throws, the finally
        // block frees the memory before the exception leaves, and a null allocation yields null
        // without calling ffu.
        ComponentObjectState* memory = (ComponentObjectState*)@new(574u);
        bool constructed = false;
        ComponentObjectState* state;
        try {
            state = memory != null ? ffu(memory) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)memory);
            }
        }
        return (PageObjectState*)state;
    }
    internal static unsafe void fgm(ComponentObject* component, R2dTransform* transform, byte fApplyParentsTransform, byte fIsPrinting) {
    }
    internal static unsafe ComponentRecord* fgn(ComponentObject* component) {
        int recordNumber = *(int*)((nint)component + 388);
        if (recordNumber == 0) {
            return null;
        }
        return (ComponentRecord*)fmw(*(int*)((nint)component + 14), recordNumber, 0, 34, 0);
    }
    internal static unsafe void fgs(ComponentObject* component, RSoftVignetteSettings* fVignetteSettings) {
        // The vignette settings are copied through ilt into the component at offset 200; fgu and
        // fgw store their settings at 220 to 224 and at 208.
        ilt((RSoftVignetteSettings*)((nint)component + 200), fVignetteSettings);
    }
    internal static unsafe void fgu(ComponentObject* component, RSpecialEdgeSettings* fSpecialEdgeSettings) {
        *(int*)((nint)component + 220) = *(int*)((nint)fSpecialEdgeSettings + 4);
        *(int*)((nint)component + 224) = *(int*)((nint)fSpecialEdgeSettings + 8);
    }
    internal static unsafe void fgw(ComponentObject* component, REdgeOutlineSettings* fEdgeOutlineSettings) {
        ftw((REdgeOutlineSettings*)((nint)component + 208), fEdgeOutlineSettings);
    }
    internal static unsafe RSolidColor* fgx(RSolidColor* color, RSolidColor* rhs) {
        *(int*)color = *(int*)rhs;
        return color;
    }
    internal static unsafe double fha(PMGPageObject* pageObject) {
        return *(double*)((nint)pageObject + 42);
    }
    internal static unsafe RChunkStorage.RChunkSearcher* fhc(RChunkStorage.RChunkSearcher* searcher, RChunkStorage.RChunkSearcher* rhs) {
        *(int*)searcher = *(int*)rhs;
        *(int*)((nint)searcher + 4) = *(int*)((nint)rhs + 4);
        *(byte*)((nint)searcher + 8) = *(byte*)((nint)rhs + 8);
        *(byte*)((nint)searcher + 9) = *(byte*)((nint)rhs + 9);
        *(int*)((nint)searcher + 12) = *(int*)((nint)rhs + 12);
        *(byte*)((nint)searcher + 16) = *(byte*)((nint)rhs + 16);
        *(int*)((nint)searcher + 20) = *(int*)((nint)rhs + 20);
        *(byte*)((nint)searcher + 24) = *(byte*)((nint)rhs + 24);
        *(byte*)((nint)searcher + 25) = *(byte*)((nint)rhs + 25);
        return searcher;
    }
    internal static unsafe int fhd(CPLinkedPicture* picture) {
        return *(int*)((nint)picture + 8);
    }
    internal static unsafe void fhe(RImageColor* imageColor) {
        hgx(imageColor, (ushort)3);
    }
    internal static unsafe R2dTransform* fhf(RImageColor* imageColor) {
        return (R2dTransform*)((nint)imageColor + 40);
    }
    internal static unsafe void fhg(RImageColor* imageColor, R2dTransform* basetransform) {
        gzi((R2dTransform*)((nint)imageColor + 40), basetransform);
    }
    internal static unsafe int fkj(ComponentRecord* component) {
        // The 16-bit counter at offset 80 is increased and the new value is returned; 65535 wraps
        // to 0.
        ushort count = (ushort)(*(ushort*)((nint)component + 80) + 1u);
        *(ushort*)((nint)component + 80) = count;
        return count;
    }
    internal static unsafe int fkk(ComponentRecord* component) {
        // Adding 65535 to a 16-bit value is the same as subtracting 1, so this decrements the
        // counter and returns the new value; 0 wraps to 65535.
        ushort count = (ushort)(*(ushort*)((nint)component + 80) + 65535u);
        *(ushort*)((nint)component + 80) = count;
        return count;
    }
    internal static unsafe void flf(AttribData* data) {
        hlx((RMBCString*)data);
    }
    internal static unsafe uint flp(CPLinkedData* data) {
        *(int*)((nint)data + 4) = *(int*)((nint)data + 4) + 1;
        return (uint)(*(int*)((nint)data + 4));
    }
    internal static unsafe void flw(CPLinkedPicture* picture) {
        // Same rule as fgf: hxk is called with the value at offset 12 and the record number only
        // when that number is nonzero.
        int recordNumber = *(int*)((nint)picture + 8);
        if (recordNumber != 0) {
            hxk(*(int*)((nint)picture + 12), recordNumber);
        }
    }
    internal static unsafe uint flx(CPLinkedPicture* picture) {
        return 1280330052u;
    }
    internal static unsafe int flz(CPLinkedPicture* picture, RBuffer* buffer) {
        return -2147467263;
    }
    internal static unsafe RSolidColor* eos(RSolidColor* color) {
        return color;
    }
    internal static unsafe cr* fmd(cr* point, R2dTransform* rhs) {
        // Applies a 2D affine transform stored as six floats: x' = m0*x + m2*y + m4 and y' = m1*x
        // + m3*y + m5. The new y is kept in a local first because x is overwritten before y is
        // stored; with only m4=5 and m5=7 added to the identity, the point (1,2) becomes (6,9).
        float y = (float)((double)(*(float*)((nint)rhs + 4)) * (double)(*(float*)point) + (double)(*(float*)((nint)rhs + 12)) * (double)(*(float*)((nint)point + 4)) + *(float*)((nint)rhs + 20));
        *(float*)point = (float)((double)(*(float*)((nint)rhs + 8)) * (double)(*(float*)((nint)point + 4)) + (double)(*(float*)rhs) * (double)(*(float*)point) + *(float*)((nint)rhs + 16));
        *(float*)((nint)point + 4) = y;
        return point;
    }
    internal static unsafe byte fmf(RSolidColor* color) {
        // Returns the third byte of the four-byte color value.
        return *(byte*)((nint)color + 2);
    }
}
