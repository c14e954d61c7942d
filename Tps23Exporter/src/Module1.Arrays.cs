internal partial class Module1 {
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* block);
    /// <summary>
    /// Hands the array to edt with a second argument of 0, exactly as EmptyArray does, so the two
    /// calls have the same effect.
    /// </summary>
    internal static unsafe void DestroyArray(FixArrayConfusion.Array* array) {
        edt(array, 0);
    }
    /// <summary>
    /// Treats the array as a header followed by data. The short at offset 0 is the lowest valid
    /// index, the short at offset 2 is the element size in bytes, the short at offset 4 is the
    /// element count, and the int at offset 10 is the data address. Returns the element's address,
    /// or null when the index falls outside the array.
    /// </summary>
    internal static unsafe void* ArrayGetElement(FixArrayConfusion.Array* array, short which) {
        // Rebases the caller's index so that the header's lowest index maps to slot 0; with a
        // lowest index of 1, index 1 becomes slot 0.
        which = (short)(which - *(short*)array);
        if (which >= 0 && which < *(short*)((nint)array + 4)) {
            // Example: element size 8, count 3, lowest index 1. Index 3 becomes slot 2 and the
            // result is data + 16, while index 4 becomes slot 3, fails the bound test and yields
            // null.
            return (void*)(*(short*)((nint)array + 2) * which + *(int*)((nint)array + 10));
        }
        return null;
    }
    internal static unsafe void EmptyArray(FixArrayConfusion.Array* array) {
        edt(array, 0);
    }
    /// <summary>
    /// Computes count times element size plus 2, so count 3 and size 8 give 26. The product is cut
    /// to 16 bits before the 2 is added, and the sum is cut to 16 bits again.
    /// </summary>
    internal static unsafe ushort ArraySizeofData(FixArrayConfusion.Array* array, StorageDevice* device) {
        return (ushort)((ushort)(*(short*)((nint)array + 4) * *(short*)((nint)array + 2)) + 2);
    }
    internal static unsafe void DestroyExceptionLink(AFX_EXCEPTION_LINK* link) {
        AfxTryCleanup();
    }
    /// <summary>
    /// Passes the int at offset 56 of the record to efc as the position, together with the element
    /// pointer and size, so the insertion point is whatever that field holds at call time.
    /// </summary>
    internal static unsafe void ArrayRecordAdd(CArrayRecord* record, void* pElement, uint dwSize) {
        efc(record, (uint)(*(int*)((nint)record + 56)), pElement, dwSize);
    }
    /// <summary>
    /// Reads the first four bytes of the element that efe returns for dwIndex, as an int.
    /// </summary>
    internal static unsafe int GetRecordAt(CRecordArrayRecord* record, uint dwIndex) {
        return *(int*)efe((CArrayRecord*)record, dwIndex);
    }
    /// <summary>
    /// Compares before writing so that eem and ijl run only when the link at offset 60 really
    /// changes. eem is called before the new value is written and ijl after it.
    /// </summary>
    internal static unsafe void ElementSetNextBlock(CArrayElementRecord* element, int NextBlock) {
        if (*(int*)((nint)element + 60) != NextBlock) {
            eem(element);
            *(int*)((nint)element + 60) = NextBlock;
            ijl((DatabaseRecord*)element);
        }
    }
    /// <summary>
    /// Frees the buffer whose address is held at offset 76 through jxg, then clears both that
    /// address and the capacity at offset 72.
    /// </summary>
    internal static unsafe void ElementFreeData(CArrayElementRecord* element) {
        uint data = (uint)(*(int*)((nint)element + 76));
        // A zero address means no buffer is held, so jxg is skipped. Zeroing the address makes
        // ElementGetAt report NotInitialized afterwards. The capacity is cleared in either case,
        // so InsertIntoBlock's capacity test sends the next insert into this block down its growth
        // path.
        if (data != 0u) {
            jxg((void*)data);
            *(int*)((nint)element + 76) = 0;
        }
        *(int*)((nint)element + 72) = 0;
    }
    /// <summary>
    /// Calls eey on the block first, then validates. An index at or above the count at offset 56
    /// raises BadParameter, and a zero data address at offset 76 raises NotInitialized. Because the
    /// checks run in that order, a bad index on a block without data is reported as BadParameter.
    /// </summary>
    internal static unsafe void* ElementGetAt(CArrayElementRecord* element, uint dwIndex) {
        eey(element);
        if (dwIndex >= (uint)(*(int*)((nint)element + 56))) {
            ThrowErrorcodeException(ERRORCODE.ERRORCODE_BadParameter);
        }
        if (*(int*)((nint)element + 76) == 0) {
            ThrowErrorcodeException(ERRORCODE.ERRORCODE_NotInitialized);
        }
        // The address is the data address plus the element size at offset 52 times the index; with
        // size 12 and index 3 it is data + 36.
        return (void*)(*(int*)((nint)element + 52) * (int)dwIndex + *(int*)((nint)element + 76));
    }
    internal static unsafe ERRORCODE ElementRelocate(CArrayElementRecord* element, StorageDevice* device, int old_position, int new_position) {
        return ERRORCODE.ERRORCODE_None;
    }
    /// <summary>
    /// Calls eem only when fna returns nonzero for the int at offset 48. The same fna test on the
    /// array record decides whether LocateBlock may reuse its cached block and whether
    /// ArrayFlushCache clears the cache.
    /// </summary>
    internal static unsafe void ElementFlushCache(CArrayElementRecord* element) {
        if (fna(*(int*)((nint)element + 48)) != 0) {
            eem(element);
        }
    }
    internal static unsafe void ElementRelease(CArrayElementRecord* element) {
        eem(element);
    }
    /// <summary>
    /// When the block's count at offset 56 plus dwInsertCount would exceed its capacity at offset
    /// 72, the block is resized first. The insert through eer happens in every case.
    /// </summary>
    internal static unsafe void InsertIntoBlock(CArrayRecord* array, CArrayElementRecord* pBlock, uint dwIndex, void* pElement, uint dwInsertCount) {
        uint newSize, maxSize;
        uint count = (uint)(*(int*)((nint)pBlock + 56));
        if (count + dwInsertCount > (uint)(*(int*)((nint)pBlock + 72))) {
            // The new capacity adds the array's increment at offset 60 to the needed count and is
            // capped by the array's maximum at offset 68. Example: count 10, inserting 2,
            // increment 8 gives 20; with a maximum of 16 the block is resized to 16.
            newSize = (uint)(*(int*)((nint)array + 60)) + count + dwInsertCount;
            maxSize = (uint)(*(int*)((nint)array + 68));
            if (newSize > maxSize) {
                newSize = maxSize;
            }
            // eey runs on the block before eeq is given the new size.
            eey(pBlock);
            eeq(pBlock, newSize);
        }
        eer(pBlock, dwIndex, pElement, dwInsertCount);
    }
    /// <summary>
    /// Finds the block holding dwIndex in the array's chain of blocks. It returns that block, the
    /// index within it and, optionally, the preceding block. The result is cached in the array at
    /// offsets 80 (block), 84 (previous block) and 88 (index of the block's first element), so
    /// forward lookups resume where the last one stopped.
    /// </summary>
    internal static unsafe void LocateBlock(CArrayRecord* array, uint dwIndex, CArrayElementRecord** pBlock, uint* dwIndexInBlock, CArrayElementRecord** ppParentBlock) {
        CArrayElementRecord* block;
        uint blockStart;
        CArrayElementRecord* parent;
        // The cache is used only when a block is cached, dwIndex is not before that block's start,
        // and fna on offset 48 returns zero. Otherwise the walk restarts from the first block
        // returned by efk, with no previous block and a start of 0, so a lookup that moves
        // backwards always begins at the head.
        if (*(int*)((nint)array + 80) != 0 && dwIndex >= (uint)(*(int*)((nint)array + 88)) && fna(*(int*)((nint)array + 48)) == 0) {
            block = (CArrayElementRecord*)(*(int*)((nint)array + 80));
            parent = (CArrayElementRecord*)(*(int*)((nint)array + 84));
            blockStart = (uint)(*(int*)((nint)array + 88));
        } else {
            block = efk(array);
            parent = null;
            blockStart = 0u;
        }
        // When the chain is empty, block stays null, the in-block index equals dwIndex, and the
        // cache is set to a null block with start 0.
        if (block != null) {
            // Walks forward, adding each block's count at offset 56 to the running start. Example
            // with block counts 4, 5 and 6 and dwIndex 11: 0+4 and 4+5 do not exceed 11, but the
            // third block, starting at 9, reaches 15. The result is the third block, in-block
            // index 2, and the second block as previous.
            while (true) {
                uint blockCount;
                // The next block is fetched before the test so the walk also stops on the last
                // block. An index past the end therefore yields the last block with an in-block
                // index at or beyond its count.
                CArrayElementRecord* next = eep(block);
                blockCount = (uint)(*(int*)((nint)block + 56));
                if (blockStart + blockCount > dwIndex || next == null) {
                    break;
                }
                blockStart = blockStart + blockCount;
                parent = block;
                block = next;
            }
            // een is called on the chosen block with the array's value at offset 72; it is skipped
            // when the chain is empty.
            een(block, (uint)(*(int*)((nint)array + 72)));
        }
        *pBlock = block;
        *dwIndexInBlock = dwIndex - blockStart;
        // A null ppParentBlock is allowed; the previous block is then still written to the cache
        // but not returned.
        if (ppParentBlock != null) {
            *ppParentBlock = parent;
        }
        *(int*)((nint)array + 80) = (int)block;
        *(int*)((nint)array + 84) = (int)parent;
        *(int*)((nint)array + 88) = (int)blockStart;
    }
    /// <summary>
    /// Changing the link at offset 64 invalidates everything derived from the old chain. The handle
    /// at offset 76 is passed to ijj with 0 and cleared, and the LocateBlock cache at offsets 80 to
    /// 88 is zeroed before the new link is stored and ijl is called. Setting the same link does
    /// nothing.
    /// </summary>
    internal static unsafe void ArraySetNextBlock(CArrayRecord* array, int NextBlock) {
        if (*(int*)((nint)array + 64) != NextBlock) {
            uint cache = (uint)(*(int*)((nint)array + 76));
            if (cache != 0u) {
                ijj(cache, 0);
                *(int*)((nint)array + 76) = 0;
            }
            *(int*)((nint)array + 80) = 0;
            *(int*)((nint)array + 84) = 0;
            *(int*)((nint)array + 88) = 0;
            *(int*)((nint)array + 64) = NextBlock;
            ijl((DatabaseRecord*)array);
        }
    }
    internal static unsafe ERRORCODE ArrayRelocate(CArrayRecord* array, StorageDevice* device, int old_position, int new_position) {
        return ERRORCODE.ERRORCODE_None;
    }
    /// <summary>
    /// Performs the same reset as ArrayResetCache, but only when fna on offset 48 returns nonzero,
    /// the case in which LocateBlock would ignore the cache anyway.
    /// </summary>
    internal static unsafe void ArrayFlushCache(CArrayRecord* array) {
        if (fna(*(int*)((nint)array + 48)) != 0) {
            uint cache = (uint)(*(int*)((nint)array + 76));
            if (cache != 0u) {
                ijj(cache, 0);
                *(int*)((nint)array + 76) = 0;
            }
            *(int*)((nint)array + 80) = 0;
            *(int*)((nint)array + 84) = 0;
            *(int*)((nint)array + 88) = 0;
        }
    }
    /// <summary>
    /// Unconditional reset: releases the handle at offset 76 through ijj when present and clears
    /// the cached block, previous block and start, so the next LocateBlock walks from the first
    /// block.
    /// </summary>
    internal static unsafe void ArrayResetCache(CArrayRecord* array) {
        uint cache = (uint)(*(int*)((nint)array + 76));
        if (cache != 0u) {
            ijj(cache, 0);
            *(int*)((nint)array + 76) = 0;
        }
        *(int*)((nint)array + 80) = 0;
        *(int*)((nint)array + 84) = 0;
        *(int*)((nint)array + 88) = 0;
    }
    /// <summary>
    /// egc maps the record number to its index, with uint.MaxValue meaning no match. An unknown
    /// record is ignored; otherwise exactly one element at that index is removed through efd.
    /// </summary>
    internal static unsafe void RemoveRecord(CRecordArrayRecord* array, int lRecord) {
        uint index = egc(array, lRecord);
        if (index != uint.MaxValue) {
            efd((CArrayRecord*)array, index, 1u);
        }
    }
    /// <summary>
    /// The last error is kept as an int at offset 398 of the database and converted to ERRORCODE
    /// unchanged.
    /// </summary>
    internal static unsafe ERRORCODE DatabaseGetLastError(Database* database) {
        return (ERRORCODE)(*(int*)((nint)database + 398));
    }
    internal static unsafe int GetStoragePosition(StorageElement* element) {
        return *(int*)((nint)element + 10);
    }
    /// <summary>
    /// Uses the current value at offset 8 as the index passed to jxh and returns it, so the new
    /// element lands at the position equal to that value before the call.
    /// </summary>
    internal static unsafe int PtrArrayAdd(CPtrArray* array, void* newElement) {
        int index = *(int*)((nint)array + 8);
        jxh(array, index, newElement);
        return index;
    }
    internal static unsafe ERRORCODE StorageRead(StorageElement* element, StorageDevice* device) {
        return ERRORCODE.ERRORCODE_None;
    }
    internal static unsafe ERRORCODE StorageWrite(StorageElement* element, StorageDevice* device) {
        return ERRORCODE.ERRORCODE_None;
    }
    internal static unsafe int StorageSizeofData(StorageElement* element, StorageDevice* device) {
        return 0;
    }
    internal static unsafe ERRORCODE StorageRelocate(StorageElement* element, StorageDevice* device, int old_position, int new_position) {
        return ERRORCODE.ERRORCODE_None;
    }
    internal static unsafe PBOX* PboxInit(PBOX* box) {
        return box;
    }
    internal static unsafe ComponentRecord* GetComponentRecord(PMGPageObject* pageObject) {
        return null;
    }
    internal static unsafe void SetPageObjectData(PMGPageObject* pageObject, int value) {
    }
    internal static unsafe int GetPageObjectData(PMGPageObject* pageObject) {
        return 0;
    }
    /// <summary>
    /// Stores the flag as a single byte at offset 22.
    /// </summary>
    internal static unsafe void SetPageObjectVideo(PMGPageObject* pageObject, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bVideo) {
        *(bool*)((nint)pageObject + 22) = bVideo;
    }
    /// <summary>
    /// ObjectFlag4Set and ObjectFlag8Set test bits 4 and 8 of the 16-bit flag word at offset 62;
    /// GroupHasFlag reads bit 16384 of the same word.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ObjectFlag4Set(PMGPageObject* pageObject) {
        return (*(ushort*)((nint)pageObject + 62) & 4) == 4;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ObjectFlag8Set(PMGPageObject* pageObject) {
        return (*(ushort*)((nint)pageObject + 62) & 8) == 8;
    }
    /// <summary>
    /// Returns 0 only when the four doubles at offsets 96, 104, 112 and 120 are exactly 0, 0, 1 and
    /// 1. Any other value, however close, gives 1; for example 0, 0, 1, 0.999 gives 1.
    /// </summary>
    internal static unsafe int IsCropped(PMGPageObject* pageObject) {
        int result;
        if (*(double*)((nint)pageObject + 96) == 0d && *(double*)((nint)pageObject + 104) == 0d && *(double*)((nint)pageObject + 112) == 1d && *(double*)((nint)pageObject + 120) == 1d) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }
    internal static unsafe int GetObjectExtra(PMGPageObject* pageObject) {
        return 0;
    }
    internal static unsafe int GetObjectExtraFlags(PMGPageObject* pageObject) {
        return 0;
    }
    internal static unsafe int GetObjectRecordValue(PMGPageObject* pageObject) {
        return *(int*)((nint)pageObject + 128);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanAnimate(PMGPageObject* pageObject) {
        return false;
    }
    internal static unsafe CPGIFAnimator* GetGifAnimator(PMGPageObject* pageObject) {
        return null;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsAnimated(PMGPageObject* pageObject) {
        return false;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetImageInfo(PMGPageObject* pageObject, ATL.bq* info) {
        return false;
    }
    internal static unsafe void GetImageSize(PMGPageObject* pageObject, CSize* size) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasImage(PMGPageObject* pageObject) {
        return false;
    }
    internal static unsafe int GetImageCount(PMGPageObject* pageObject) {
        return 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSelectable(PMGPageObject* pageObject) {
        return true;
    }
    internal static unsafe byte NonComponentGetType(NonComponentObject* pageObject) {
        return 0;
    }
    /// <summary>
    /// Copies the two ints at offsets 104 and 108 of the path into result and returns result so
    /// calls can be chained.
    /// </summary>
    internal static unsafe bu* PathGetOffset(RPath* path, bu* result) {
        *(int*)result = *(int*)((nint)path + 104);
        *(int*)((nint)result + 4) = *(int*)((nint)path + 104 + 4);
        return result;
    }
    /// <summary>
    /// Copies the four ints at path offsets 112 to 124 into the first 16 bytes of result. It then
    /// stores, at offsets 16, 20, 24 and 28, the addresses of result's bytes 0, 4, 8 and 12 as
    /// 32-bit ints, so result needs room for 32 bytes.
    /// </summary>
    internal static unsafe bv* PathGetBounds(RPath* path, bv* result) {
        *(int*)result = *(int*)((nint)path + 112);
        bv* third;
        bv* second = (bv*)((nint)result + 4);
        *(int*)second = *(int*)((nint)path + 112 + 4);
        third = (bv*)((nint)result + 8);
        *(int*)third = *(int*)((nint)path + 112 + 8);
        *(int*)((nint)third + 4) = *(int*)((nint)path + 112 + 8 + 4);
        *(int*)((nint)result + 16) = (int)result;
        *(int*)((nint)result + 20) = (int)second;
        *(int*)((nint)result + 24) = (int)third;
        *(int*)((nint)result + 28) = (int)((nint)result + 12);
        return result;
    }
    internal static unsafe int PathGetCount(RPath* path) {
        return *(int*)((nint)path + 44);
    }
    internal static unsafe int PathGetSegmentCount(RPath* path) {
        return *(int*)((nint)path + 100);
    }
    internal static unsafe byte ClipPathGetState(RClippingPath* path) {
        return *(byte*)((nint)path + 192);
    }
    /// <summary>
    /// Reads the same byte at offset 193 that ClipPathSetCanEdit writes; ClipPathGetState reads the
    /// byte just before it.
    /// </summary>
    internal static unsafe byte ClipPathCanEdit(RClippingPath* path) {
        return *(byte*)((nint)path + 193);
    }
    internal static unsafe void ClipPathSetCanEdit(RClippingPath* path, byte fCanEdit) {
        *(byte*)((nint)path + 193) = fCanEdit;
    }
    internal static unsafe void ClipPathDestroy(RClippingPath* path) {
        ehm((RPath*)path);
    }
    internal static unsafe void ClipPathReset(RClippingPath* path) {
        // Passes the clipping path to htu with a second argument of 0.
        htu(path, (byte)0);
    }
    internal static unsafe void BackgroundDestroy(BackgroundObject* background) {
        ghf((GraphicObject*)background);
    }
    internal static unsafe ERRORCODE BackgroundReadData(BackgroundObject* background, StorageDevice* device) {
        return ghh((GraphicObject*)background, device);
    }
    internal static unsafe int BackgroundSizeofData(BackgroundObject* background, StorageDevice* device) {
        return ghi((GraphicObject*)background, device);
    }
    internal static unsafe int GetArrayCount(bz* array) {
        return *(int*)((nint)array + 16);
    }
    internal static unsafe void ReleaseIterator(cb.RArrayIterator* iterator) {
    }
    /// <summary>
    /// Starts the iterator at the address stored at offset 4 of the array; these iterators hold a
    /// single address.
    /// </summary>
    internal static unsafe cb.RArrayIterator* ArrayBegin(cb* array, cb.RArrayIterator* result) {
        *(int*)result = *(int*)((nint)array + 4);
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe cb.RArrayIterator* IteratorAssign(cb.RArrayIterator* iterator, cb.RArrayIterator* rhs) {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }
    /// <summary>
    /// Iterators over cb step 4 bytes per element, so an iterator at 1000 plus 3 gives 1012 in
    /// result while the iterator itself is unchanged. IteratorSubtract, IteratorAddAssign and
    /// IteratorPostIncrement use the same 4-byte stride.
    /// </summary>
    internal static unsafe cb.RArrayIterator* IteratorAdd(cb.RArrayIterator* iterator, cb.RArrayIterator* result, int n) {
        *(int*)result = n * 4 + *(int*)iterator;
        return result;
    }
    internal static unsafe cb.RArrayIterator* IteratorSubtract(cb.RArrayIterator* iterator, cb.RArrayIterator* result, int n) {
        *(int*)result = *(int*)iterator - (n << 2);
        return result;
    }
    internal static unsafe cb.RArrayIterator* IteratorAddAssign(cb.RArrayIterator* iterator, int n) {
        *(int*)iterator = *(int*)iterator + (n << 2);
        return iterator;
    }
    /// <summary>
    /// Writes the position before the step into result and moves the iterator forward one element.
    /// </summary>
    internal static unsafe cb.RArrayIterator* IteratorPostIncrement(cb.RArrayIterator* iterator, cb.RArrayIterator* result, int unused) {
        int current = *(int*)iterator;
        *(int*)result = current;
        *(int*)iterator = current + 4;
        return result;
    }
    /// <summary>
    /// Point iterators hold the address of a cr point. A cr is two floats, which is why
    /// PointIteratorAdd and PointIteratorSubtract step 8 bytes per element.
    /// </summary>
    internal static unsafe bz.RArrayIterator* PointIteratorInit(bz.RArrayIterator* iterator, cr* pData) {
        *(int*)iterator = (int)pData;
        return iterator;
    }
    internal static unsafe bx.RArrayIterator* IntPointIteratorInit(bx.RArrayIterator* iterator, cc* pData) {
        *(int*)iterator = (int)pData;
        return iterator;
    }
    internal static unsafe void ReleaseIterator(bw.RArrayIterator* iterator) {
    }
    internal static unsafe void ReleaseIterator(bx.RArrayIterator* iterator) {
    }
    /// <summary>
    /// Copies the int at offset 4 into offset 8 and zeroes the int at offset 16; no memory is
    /// released here.
    /// </summary>
    internal static unsafe void IntPointArrayClear(bx* array) {
        *(int*)((nint)array + 8) = *(int*)((nint)array + 4);
        *(int*)((nint)array + 16) = 0;
    }
    internal static unsafe void ReleaseIterator(bz.RArrayIterator* iterator) {
    }
    internal static unsafe cr* PointInit(cr* point) {
        return point;
    }
    /// <summary>
    /// Writes point minus rhs into result per coordinate, computed in double and stored as float;
    /// (5, 3) minus (2, 7) gives (3, -4).
    /// </summary>
    internal static unsafe cx* PointSubtract(cr* point, cx* result, cr* rhs) {
        *(float*)result = (float)((double)(*(float*)point) - (double)(*(float*)rhs));
        *(float*)((nint)result + 4) = (float)((double)(*(float*)((nint)point + 4)) - (double)(*(float*)((nint)rhs + 4)));
        return result;
    }
    internal static unsafe cc* IntPointAssign(cc* point, cc* rhs) {
        *(int*)point = *(int*)rhs;
        *(int*)((nint)point + 4) = *(int*)((nint)rhs + 4);
        return point;
    }
    /// <summary>
    /// Tells whether numerator/denominator lies in [0, 1] without dividing. With a positive
    /// denominator the numerator must lie between 0 and it; with a negative one, between it and 0.
    /// (3, 4) and (-3, -4) give 1, while (5, 4) and (-5, -4) give 0. A zero denominator always
    /// gives 1.
    /// </summary>
    internal static byte IsRatioInUnitRange(float numerator, float denominator) {
        if (denominator > 0f) {
            if (numerator < 0f || (double)numerator > (double)denominator) {
                return 0;
            }
        } else if (denominator < 0f) {
            if (numerator > 0f || (double)numerator < (double)denominator) {
                return 0;
            }
        }
        return 1;
    }
    /// <summary>
    /// Writes the midpoint of pt0 and pt1 into pt2. It writes into pt3 the midpoint moved by (dy,
    /// -dx), where (dx, dy) is pt1 minus pt0: a point at right angles to the segment, at a distance
    /// equal to its length. Example: pt0 (0, 0) and pt1 (2, 0) give pt2 (1, 0) and pt3 (1, -2). pt2
    /// is written before pt0 and pt1 are read again, so it must not share storage with them.
    /// </summary>
    internal static unsafe void ComputeMidpointNormal(cr* pt0, cr* pt1, cr* pt2, cr* pt3) {
        *(float*)pt2 = (float)(((double)(*(float*)pt0) + (double)(*(float*)pt1)) * 0.5);
        *(float*)((nint)pt2 + 4) = (float)(((double)(*(float*)((nint)pt0 + 4)) + (double)(*(float*)((nint)pt1 + 4))) * 0.5);
        *(float*)pt3 = (float)((double)(*(float*)((nint)pt1 + 4)) - (double)(*(float*)((nint)pt0 + 4)) + *(float*)pt2);
        *(float*)((nint)pt3 + 4) = (float)(*(float*)((nint)pt2 + 4) - ((double)(*(float*)pt1) - (double)(*(float*)pt0)));
    }
    /// <summary>
    /// Adds n points of 8 bytes each: an iterator at 1000 plus 2 gives 1016 in result, and the
    /// iterator itself is unchanged.
    /// </summary>
    internal static unsafe bz.RArrayIterator* PointIteratorAdd(bz.RArrayIterator* iterator, bz.RArrayIterator* result, int n) {
        *(int*)result = n * 8 + *(int*)iterator;
        return result;
    }
    internal static unsafe bz.RArrayIterator* PointIteratorSubtract(bz.RArrayIterator* iterator, bz.RArrayIterator* result, int n) {
        *(int*)result = *(int*)iterator - (n << 3);
        return result;
    }
    internal static unsafe void delete(void* block, void* place) {
    }
    /// <summary>
    /// Doubles pn into pk, so InitPi must run first; otherwise pk is built from whatever pn holds
    /// at the time.
    /// </summary>
    internal static void InitTwoPi() {
        pk = pn * 2f;
    }
    /// <summary>
    /// Returns the signed sweep from angStart to angEnd that passes through angThrough, using pk as
    /// a full turn. With start 0 and end 1, through 0.5 gives 1 and through 2 gives 1 - pk. With
    /// start 1 and end 0, through 0.5 gives -1 and through 2 gives -1 + pk. Equal start and end
    /// always give pk, since neither through test can pass.
    /// </summary>
    internal static float ComputeInteriorAngle(float angStart, float angThrough, float angEnd) {
        if ((double)angStart < (double)angEnd) {
            if ((double)angThrough > (double)angStart && (double)angThrough < (double)angEnd) {
                return (float)((double)angEnd - (double)angStart);
            }
            return (float)((double)angEnd - (double)angStart - pk);
        }
        if ((double)angThrough < (double)angStart && (double)angThrough > (double)angEnd) {
            return (float)((double)angEnd - (double)angStart);
        }
        return (float)((double)angEnd - (double)angStart + pk);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe bz.RArrayIterator* PointIteratorAssign(bz.RArrayIterator* iterator, bz.RArrayIterator* rhs) {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }
    /// <summary>
    /// Euclidean distance, with the sum of squares rounded to float before Math.Sqrt; (0, 0) to (3,
    /// 4) gives 5.
    /// </summary>
    internal static unsafe float PointDistance(cr* from, cr* to) {
        double squareX, squareY;
        float deltaY;
        float deltaX = (float)((double)(*(float*)to) - (double)(*(float*)from));
        deltaY = (float)((double)(*(float*)((nint)to + 4)) - (double)(*(float*)((nint)from + 4)));
        squareY = deltaY;
        squareX = deltaX;
        return (float)System.Math.Sqrt((double)(float)(squareX * squareX + squareY * squareY));
    }
    /// <summary>
    /// Sets pn to 2·asin(1), which is π computed at run time; InitTwoPi reads pn.
    /// </summary>
    internal static void InitPi() {
        pn = (float)(System.Math.Asin(1d) * 2d);
    }
    internal static unsafe cc* IntPointInit(cc* point) {
        return point;
    }
    internal static unsafe cr* PointAssign(cr* point, cr* rhs) {
        *(float*)point = *(float*)rhs;
        *(float*)((nint)point + 4) = *(float*)((nint)rhs + 4);
        return point;
    }
    /// <summary>
    /// Rounds each coordinate to the nearest int, with halves going up. A bias is added or
    /// subtracted and the cast then truncates toward zero: 2.5 becomes 3.0001 and so 3, -2.5
    /// becomes -2.9999 and so -2, and -2.6 becomes -3.0999 and so -3.
    /// </summary>
    internal static unsafe cc* IntPointFromPoint(cc* point, cr* rhs) {
        float y;
        float x = *(float*)rhs;
        int roundedY, roundedX;
        if (x >= 0f) {
            roundedX = (int)(x + 0.5001);
        } else {
            roundedX = (int)(x - 0.4999);
        }
        *(int*)point = roundedX;
        y = *(float*)((nint)rhs + 4);
        if (y >= 0f) {
            roundedY = (int)(y + 0.5001);
        } else {
            roundedY = (int)(y - 0.4999);
        }
        *(int*)((nint)point + 4) = roundedY;
        return point;
    }
    internal static unsafe void ImageDriverDestroy(ImageDriver* driver) {
    }
    internal static unsafe int GetObjectOption(PMGPageObject* pageObject) {
        return 0;
    }
    internal static unsafe ATL.bq* GetObjectImage(PMGPageObject* pageObject) {
        return null;
    }
    /// <summary>
    /// NonComponentDestroy and RectObjectDestroy both pass the object to icw as a PMGPageObject.
    /// </summary>
    internal static unsafe void NonComponentDestroy(NonComponentObject* pageObject) {
        icw((PMGPageObject*)pageObject);
    }
    internal static unsafe void RectObjectDestroy(RectPageObject* pageObject) {
        icw((PMGPageObject*)pageObject);
    }
    /// <summary>
    /// Forwards the panel box and flags unchanged to ifm on the rectangle part of the border.
    /// </summary>
    internal static unsafe void BorderCalcPosition(BorderObject* border, PBOX* panel_world, ushort panel_flags) {
        ifm((RectPageObject*)border, panel_world, panel_flags);
    }
    internal static unsafe void BorderRecalculate(BorderObject* border) {
        idg((PMGPageObject*)border);
    }
    internal static unsafe void BorderGetProperties(BorderObject* border, CObjectProperties* Properties) {
    }
    internal static unsafe int BorderSetProperties(BorderObject* border, CObjectProperties* Properties) {
        return 1;
    }
    internal static unsafe PageObjectState* BorderCreateState(BorderObject* border) {
        return ify((RectPageObject*)border);
    }
    /// <summary>
    /// Copies the int at offset 4 and the bytes at 8, 9 and 10; the first four bytes of stream are
    /// left as they were.
    /// </summary>
    internal static unsafe RStream* StreamAssign(RStream* stream, RStream* other) {
        *(int*)((nint)stream + 4) = *(int*)((nint)other + 4);
        *(byte*)((nint)stream + 8) = *(byte*)((nint)other + 8);
        *(byte*)((nint)stream + 9) = *(byte*)((nint)other + 9);
        *(byte*)((nint)stream + 10) = *(byte*)((nint)other + 10);
        return stream;
    }
    /// <summary>
    /// Copies the same fields as StreamAssign, plus the byte at 12 and the five ints at offsets 16
    /// to 32. These include the size at 24 and the position at 28 that the seek methods use.
    /// </summary>
    internal static unsafe RBufferStream* BufferStreamAssign(RBufferStream* stream, RBufferStream* other) {
        *(int*)((nint)stream + 4) = *(int*)((nint)other + 4);
        *(byte*)((nint)stream + 8) = *(byte*)((nint)other + 8);
        *(byte*)((nint)stream + 9) = *(byte*)((nint)other + 9);
        *(byte*)((nint)stream + 10) = *(byte*)((nint)other + 10);
        *(byte*)((nint)stream + 12) = *(byte*)((nint)other + 12);
        *(int*)((nint)stream + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)stream + 20) = *(int*)((nint)other + 20);
        *(int*)((nint)stream + 24) = *(int*)((nint)other + 24);
        *(int*)((nint)stream + 28) = *(int*)((nint)other + 28);
        *(int*)((nint)stream + 32) = *(int*)((nint)other + 32);
        return stream;
    }
    internal static unsafe void BufferStreamInit(RBufferStream* stream) {
        // Passes the stream to eln with 4096.
        eln(stream, 4096u);
    }
    /// <summary>
    /// Forwards to ijo, with the buffer record passed as a DatabaseRecord.
    /// </summary>
    internal static unsafe ERRORCODE BufferRecordAssign(BufferRecord* bufferRecord, DatabaseRecord* @record) {
        return ijo((DatabaseRecord*)bufferRecord, @record);
    }
    internal static unsafe void ReleaseIterator(dg.RArrayIterator* iterator) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe dg.RArrayIterator* RecordIteratorAssign(dg.RArrayIterator* iterator, dg.RArrayIterator* rhs) {
        *(int*)iterator = *(int*)rhs;
        return iterator;
    }
    internal static unsafe RObject* ObjectAssign(RObject* target, RObject* other) {
        return target;
    }
    internal static unsafe RArchive* ArchiveAssign(RArchive* archive, RArchive* other) {
        return archive;
    }
    internal static unsafe uint BufferStreamGetPosition(RBufferStream* stream) {
        return (uint)(*(int*)((nint)stream + 28));
    }
    /// <summary>
    /// Clamps the target to the size at offset 24 before storing it as the position at offset 28.
    /// With size 100, seeking to 150 leaves the position at 100, while seeking to 40 sets 40.
    /// </summary>
    internal static unsafe void BufferStreamSeekAbsolute(RBufferStream* stream, uint ySeekPosition) {
        uint position;
        uint size = (uint)(*(int*)((nint)stream + 24));
        if (ySeekPosition <= size) {
            position = ySeekPosition;
        } else {
            position = size;
        }
        *(int*)((nint)stream + 28) = (int)position;
    }
    /// <summary>
    /// Applies the offset first, then clamps against the size with an unsigned comparison: position
    /// 90, size 100 and offset 20 give 110, which is set back to 100.
    /// </summary>
    internal static unsafe void BufferStreamSeekRelative(RBufferStream* stream, int ySeekOffset) {
        *(int*)((nint)stream + 28) = *(int*)((nint)stream + 28) + ySeekOffset;
        int position = *(int*)((nint)stream + 28);
        uint size = (uint)(*(int*)((nint)stream + 24));
        if ((uint)position > size) {
            *(int*)((nint)stream + 28) = (int)size;
        }
    }
    internal static unsafe void BufferStreamFlush(RBufferStream* stream) {
    }
    internal static unsafe uint BufferStreamGetSize(RBufferStream* stream) {
        return (uint)(*(int*)((nint)stream + 24));
    }
    internal static unsafe void BufferStreamFill(RBufferStream* stream, byte ubPattern, uint yLength) {
    }
    internal static unsafe void BufferStreamSetBuffer(RBufferStream* stream, byte* pBuffer) {
    }
    internal static unsafe byte BufferStreamGetFlag(RBufferStream* stream) {
        return 0;
    }
    /// <summary>
    /// Adds every byte plus, for each, a weight of 16 times the number of bytes after it, so the
    /// sum equals the byte total plus 8·n·(n−1). Example bytes 1, 2, 3: 1+32, then 2+16, then 3+0,
    /// giving 54. A zero or negative nCount returns 0, and the uint sum wraps on overflow.
    /// </summary>
    internal static unsafe uint ComputeChecksum(void* pBytes, int nCount) {
        uint weight;
        byte* current;
        uint sum = 0u;
        current = (byte*)pBytes;
        if (nCount > 0) {
            weight = (uint)(nCount * 16);
            do {
                nCount = nCount - 1;
                weight = weight - 16u;
                sum = *current + weight + sum;
                current = (byte*)((nint)current + 1);
            } while (nCount > 0);
        }
        return sum;
    }
    internal static unsafe RApplication* ApplicationAssign(RApplication* application, RApplication* other) {
        return application;
    }
    /// <summary>
    /// Returns the static pointer bwv unchanged.
    /// </summary>
    internal static unsafe RApplicationGlobals* GetApplicationGlobals() {
        return bwv;
    }
    /// <summary>
    /// Copies 16 bytes as four ints; CaretInfoCopy performs the same copy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RGDICaretInfo* CaretInfoAssign(RGDICaretInfo* info, RGDICaretInfo* other) {
        *(int*)info = *(int*)other;
        *(int*)((nint)info + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)info + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)info + 8 + 4) = *(int*)((nint)other + 8 + 4);
        return info;
    }
    internal static unsafe RGDICaretInfo* CaretInfoCopy(RGDICaretInfo* info, RGDICaretInfo* other) {
        *(int*)info = *(int*)other;
        *(int*)((nint)info + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)info + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)info + 8 + 4) = *(int*)((nint)other + 8 + 4);
        return info;
    }
    /// <summary>
    /// Copies 28 bytes as seven ints; CaretCopy performs the same copy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RGDICaret* CaretAssign(RGDICaret* caret, RGDICaret* other) {
        *(int*)caret = *(int*)other;
        *(int*)((nint)caret + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)caret + 4 + 4) = *(int*)((nint)other + 4 + 4);
        *(int*)((nint)caret + 12) = *(int*)((nint)other + 12);
        *(int*)((nint)caret + 12 + 4) = *(int*)((nint)other + 12 + 4);
        *(int*)((nint)caret + 12 + 8) = *(int*)((nint)other + 12 + 8);
        *(int*)((nint)caret + 12 + 8 + 4) = *(int*)((nint)other + 12 + 8 + 4);
        return caret;
    }
    internal static unsafe RGDICaret* CaretCopy(RGDICaret* caret, RGDICaret* other) {
        *(int*)caret = *(int*)other;
        *(int*)((nint)caret + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)caret + 4 + 4) = *(int*)((nint)other + 4 + 4);
        *(int*)((nint)caret + 12) = *(int*)((nint)other + 12);
        *(int*)((nint)caret + 12 + 4) = *(int*)((nint)other + 12 + 4);
        *(int*)((nint)caret + 12 + 8) = *(int*)((nint)other + 12 + 8);
        *(int*)((nint)caret + 12 + 8 + 4) = *(int*)((nint)other + 12 + 8 + 4);
        return caret;
    }
    /// <summary>
    /// Reinterprets the globals pointer as dn without moving the address, so the dn view starts at
    /// the same byte.
    /// </summary>
    internal static unsafe dn* GlobalsAsBase(RApplicationGlobals* globals) {
        return (dn*)globals;
    }
    /// <summary>
    /// The pointer at offset 32 is kept as a 32-bit int; SetGlobalsPointer writes the same slot and
    /// returns its argument.
    /// </summary>
    internal static unsafe void* GetGlobalsPointer(RApplicationGlobals* globals) {
        return (void*)(*(int*)((nint)globals + 32));
    }
    internal static unsafe void* SetGlobalsPointer(RApplicationGlobals* globals, void* pvoid) {
        *(int*)((nint)globals + 32) = (int)pvoid;
        return pvoid;
    }
    /// <summary>
    /// Returns the address of the field at offset 24 rather than its value, so callers can change
    /// it in place. GetGlobalsFlagsRef (offset 28) and GetOpenStreamList (offset 36) work the same
    /// way.
    /// </summary>
    internal static unsafe int* GetGlobalsIntRef(RApplicationGlobals* globals) {
        return (int*)((nint)globals + 24);
    }
    internal static unsafe uint* GetGlobalsFlagsRef(RApplicationGlobals* globals) {
        return (uint*)((nint)globals + 28);
    }
    internal static unsafe ROpenStreamList** GetOpenStreamList(RApplicationGlobals* globals) {
        return (ROpenStreamList**)((nint)globals + 36);
    }
    /// <summary>
    /// Copies two ints, the same layout that PathGetOffset fills.
    /// </summary>
    internal static unsafe bu* PairAssign(bu* pair, bu* rhs) {
        *(int*)pair = *(int*)rhs;
        *(int*)((nint)pair + 4) = *(int*)((nint)rhs + 4);
        return pair;
    }
    internal static unsafe RCommandMapBase* GetCommandMap(RCommandTarget* target) {
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RSolidColor* SolidColorAssign(RSolidColor* color, RSolidColor* rhs) {
        *(int*)color = *(int*)rhs;
        return color;
    }
    /// <summary>
    /// A year not ending in 00 is leap when divisible by 4. A year ending in 00 is leap when
    /// year/100 is below 18; from 18 on, only when year/100 is divisible by 4. So centuries 17 and
    /// 20 give 1, and century 19 gives 0.
    /// </summary>
    internal static int IsLeapYear(short year) {
        short century = (short)(year / 100);
        year = (short)(year % 100);
        if (year == 0) {
            bool leap;
            if (century < 18) {
                leap = true;
            } else {
                leap = (short)(century & 3) == 0;
            }
            return leap ? 1 : 0;
        }
        return (short)(year & 3) == 0 ? 1 : 0;
    }
    /// <summary>
    /// Dispatches on the short at offset 0: 0 and 3 go to eox together with that value, 1 and 2 go
    /// to eoy, and any other value does nothing.
    /// </summary>
    internal static unsafe void CalendarBuild(Calendar* calendar) {
        short style = *(short*)calendar;
        switch (style) {
        case 0:
        case 3:
            eox(calendar, style);
            break;
        case 1:
        case 2:
            eoy(calendar);
            break;
        }
    }
    internal static unsafe short PageObjectGetType(PageObject* pageObject) {
        return *(short*)((nint)pageObject + 12);
    }
    internal static unsafe short PageObjectGetPanel(PMGPageObject* pageObject) {
        return *(short*)((nint)pageObject + 58);
    }
    internal static unsafe ObjectList* GroupGetObjects(GroupObject* group) {
        return (ObjectList*)((nint)group + 404);
    }
    /// <summary>
    /// Releases the two text styles at offsets 142 and 344 with jpp; CalendarObjectDestroy calls
    /// this before destroying its group part.
    /// </summary>
    internal static unsafe void CalendarDestroy(Calendar* calendar) {
        jpp((CTextStyle*)((nint)calendar + 142));
        jpp((CTextStyle*)((nint)calendar + 344));
    }
    /// <summary>
    /// Always stores the list at offset 564. When set_database is nonzero, the int at offset 20 of
    /// the list is copied to offsets 568, 538 and 336. jpr is then applied to the style at 344, and
    /// that style is passed along with the one at 142 to jpt.
    /// </summary>
    internal static unsafe void CalendarSetObjectList(Calendar* calendar, ObjectList* l, int set_database) {
        *(int*)((nint)calendar + 564) = (int)l;
        if (set_database != 0) {
            CTextStyle* dateStyle;
            int database = *(int*)((nint)l + 20);
            *(int*)((nint)calendar + 568) = database;
            *(int*)((nint)calendar + 538) = database;
            *(int*)((nint)calendar + 336) = *(int*)((nint)calendar + 568);
            dateStyle = (CTextStyle*)((nint)calendar + 344);
            jpr(dateStyle);
            jpt((CTextStyle*)((nint)calendar + 142), dateStyle);
        }
    }
    /// <summary>
    /// Passes style to jpt with the calendar's style at offset 344 first. With update_all set, it
    /// visits each date from 0 to the count at offset 46 minus one and looks up its CalendarDate
    /// object under panel 200 with id 200 + date. It applies the style with gcf to each object
    /// found and skips missing ones; a count of 0 visits nothing.
    /// </summary>
    internal static unsafe void CalendarSetDateStyle(Calendar* calendar, CTextStyle* style, int update_all) {
        jpt((CTextStyle*)((nint)calendar + 344), style);
        if (update_all != 0) {
            short date = 0;
            if (0 < *(short*)((nint)calendar + 46)) {
                do {
                    CalendarDateObject* dateObject = (CalendarDateObject*)epl(calendar, 200, (short)(date + 200), PMG_OBJECT_TYPE.OBJECT_TYPE_CalendarDate);
                    if (dateObject != null) {
                        gcf((CFrameObject*)dateObject, style);
                    }
                    date = (short)(date + 1);
                } while (date < *(short*)((nint)calendar + 46));
            }
        }
    }
    /// <summary>
    /// Copies the two ints at offsets 102 and 106 of the calendar into result.
    /// </summary>
    internal static unsafe PPNT* CalendarGetOrigin(Calendar* calendar, PPNT* result) {
        *(int*)result = *(int*)((nint)calendar + 102);
        *(int*)((nint)result + 4) = *(int*)((nint)calendar + 106);
        return result;
    }
    /// <summary>
    /// Moves the low 16 bits of v into the high half and clears the low half. 3 gives 196608; 65539
    /// also gives 196608 because its upper bits are dropped; -1 gives -65536.
    /// </summary>
    internal static int MakeFixed(int v) {
        return (ushort)v << 16;
    }
    /// <summary>
    /// Returns the masked bit itself, 16384 or 0, not 1 or 0.
    /// </summary>
    internal static unsafe int GroupHasFlag(GroupObject* group) {
        return *(ushort*)((nint)group + 62) & 16384;
    }
    internal static unsafe int GroupGetOption(GroupObject* group) {
        return 0;
    }
    /// <summary>
    /// Reads the group part first, and the calendar embedded 634 bytes into the object only if that
    /// succeeds; the first error stops the read and is returned.
    /// </summary>
    internal static unsafe ERRORCODE CalendarObjectRead(CalendarObject* calendarObject, StorageDevice* device) {
        ERRORCODE error = gkr((GroupObject*)calendarObject, device);
        if (error == ERRORCODE.ERRORCODE_None) {
            error = epj((Calendar*)((nint)calendarObject + 634), device);
        }
        return error;
    }
    /// <summary>
    /// The stored size is the calendar's size plus the group part's size.
    /// </summary>
    internal static unsafe int CalendarObjectSizeofData(CalendarObject* calendarObject, StorageDevice* device) {
        return epk((Calendar*)((nint)calendarObject + 634), device) + gks((GroupObject*)calendarObject, device);
    }
    /// <summary>
    /// The embedded calendar is destroyed before the group part.
    /// </summary>
    internal static unsafe void CalendarObjectDestroy(CalendarObject* calendarObject) {
        CalendarDestroy((Calendar*)((nint)calendarObject + 634));
        gku((GroupObject*)calendarObject);
    }
    /// <summary>
    /// Copies the group part with glc and, only on success, the source's calendar with eqj. It then
    /// points the calendar at this object's own list at offset 404, the address GroupGetObjects
    /// returns. set_database is 0, so the database fields and styles are left alone.
    /// </summary>
    internal static unsafe ERRORCODE CalendarObjectAssign(CalendarObject* calendarObject, PageObject* sobject) {
        Calendar* calendar;
        ERRORCODE error = glc((GroupObject*)calendarObject, sobject);
        if (error == ERRORCODE.ERRORCODE_None) {
            calendar = (Calendar*)((nint)calendarObject + 634);
            eqj(calendar, (Calendar*)((nint)sobject + 634));
            CalendarSetObjectList(calendar, (ObjectList*)((nint)calendarObject + 404), 0);
        }
        return error;
    }
    /// <summary>
    /// The date count at offset 680 and the default date at 1206 lie inside the calendar embedded
    /// at offset 634. Offset 680 is that calendar's offset 46, the count CalendarSetDateStyle loops
    /// over.
    /// </summary>
    internal static unsafe PMGPageObject* CalendarObjectFindDateObject(CalendarObject* calendarObject, short panel, short date, PMG_OBJECT_TYPE type) {
        PMGPageObject* found;
        short dateCount = *(short*)((nint)calendarObject + 680);
        // -1 selects the stored default date, and ids of 200 and up are turned back into 0-based
        // dates. Example: 203 with a count of 31 becomes 3 and is looked up with id panel + 3.
        if (date == -1) {
            date = *(short*)((nint)calendarObject + 1206);
        }
        if (date >= 200) {
            date = (short)(date - 200);
        }
        if (date >= 0 && date < dateCount) {
            found = epl((Calendar*)((nint)calendarObject + 634), panel, (short)(panel + date), type);
            // An object that is found has this calendar object stored at its offset 228. A date
            // outside 0 to count − 1 returns null without calling epl.
            if (found != null) {
                *(int*)((nint)found + 228) = (int)calendarObject;
            }
            return found;
        }
        return null;
    }
}
