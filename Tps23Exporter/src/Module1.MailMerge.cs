/*
 * These methods work on native objects through raw pointers at fixed byte offsets, and each stored
 * pointer is held as a 4-byte int. Most graphic methods follow one pattern: read the record number
 * at offset 392 and the database pointer at offset 14, fetch the record with fmw, read from it,
 * then pass it to ijj with 0 before returning. Methods that change a database record also call ijl
 * on it. The macro server keeps list pointers and two name-to-value maps with their loaded flags.
 * The transform is six floats mapping x' = a1*x + b1*y + c1 and y' = a2*x + b2*y + c2, and its pre
 * and post operations compose on the input side or the output side.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// A null creation_data returns ERRORCODE_None without creating or attaching any record.
    /// Otherwise hxi creates a record in the object's database. Its number is stored at offset 392
    /// before ghj and ghc run, so those two calls see the new number.
    /// </summary>
    internal static unsafe ERRORCODE GraphicObject_Create(GraphicObject* graphic, void* creation_data)
    {
        int recordNumber;
        PMGDatabase* pMGDatabase;
        ERRORCODE result = ERRORCODE.ERRORCODE_None;
        if (creation_data != null)
        {
            pMGDatabase = (PMGDatabase*)(*(int*)((nint)graphic + 14));
            recordNumber = hxi(pMGDatabase, (GRAPHIC_CREATE_STRUCT*)creation_data);
            if (recordNumber == 0)
            {
                // A record number of zero from hxi signals failure. The error value is not
                // returned by hxi; it is read from the int at offset 398 of the database.
                result = (ERRORCODE)(*(int*)((nint)pMGDatabase + 398));
            }
            else
            {
                *(int*)((nint)graphic + 392) = recordNumber;
                ghj(graphic);
                ghc(graphic);
            }
        }
        return result;
    }

    /// <summary>
    /// The record is handed to hxk only when one is attached. The number is then zeroed, so a
    /// repeat call skips hxk. After that, ghk(graphic, 0) runs and idg finishes the page-object
    /// teardown, in that order.
    /// </summary>
    internal static unsafe void GraphicObject_Destroy(GraphicObject* graphic)
    {
        int recordNumber = *(int*)((nint)graphic + 392);
        if (recordNumber != 0)
        {
            hxk(*(int*)((nint)graphic + 14), recordNumber);
            *(int*)((nint)graphic + 392) = 0;
        }
        ghk(graphic, 0);
        idg((PMGPageObject*)graphic);
    }

    /// <summary>
    /// Returns 1 when no record number is stored, when fmw finds no record, or when the record's
    /// type short at offset 94 is 4 or 0. Any other type returns 0. The record goes to ijj only on
    /// the path where it was fetched.
    /// </summary>
    internal static unsafe int GraphicObject_CheckRecordType(GraphicObject* graphic)
    {
        GraphicRecord* record;
        int recordNumber = *(int*)((nint)graphic + 392);
        int result;
        if (recordNumber == 0)
        {
            return 1;
        }
        record = (GraphicRecord*)fmw(*(int*)((nint)graphic + 14), recordNumber, 0, 5, 0);
        if (record == null)
        {
            return 1;
        }
        short recordType = *(short*)((nint)record + 94);
        if (recordType == 4 || recordType == 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        ijj((DatabaseRecord*)record, 0);
        return result;
    }

    /// <summary>
    /// Each axis is computed as scale_pcoord(a, 1800, b). The x axis uses the ushorts at record
    /// offsets 90 and 86, and the y axis uses those at 92 and 88. Returns 1 after filling p.
    /// Returns 0 and leaves p untouched when the record cannot be fetched.
    /// </summary>
    internal static unsafe int GraphicObject_GetOriginalDims(GraphicObject* graphic, PPNT* p)
    {
        GraphicRecord* record;
        int recordNumber = *(int*)((nint)graphic + 392);
        record = (GraphicRecord*)fmw(*(int*)((nint)graphic + 14), recordNumber, 0, 5, 0);
        if (record != null)
        {
            *(int*)p = scale_pcoord(*(ushort*)((nint)record + 90), 1800, *(ushort*)((nint)record + 86));
            *(int*)((nint)p + 4) = scale_pcoord(*(ushort*)((nint)record + 92), 1800, *(ushort*)((nint)record + 88));
            ijj((DatabaseRecord*)record, 0);
            return 1;
        }
        return 0;
    }

    internal static unsafe int GraphicObject_GetName(GraphicObject* graphic, sbyte* buffer, short size, short max_width)
    {
        int recordNumber = *(int*)((nint)graphic + 392);
        GraphicRecord* record = (GraphicRecord*)fmw(*(int*)((nint)graphic + 14), recordNumber, 0, 5, 0);
        if (record == null)
        {
            return 0;
        }
        // The source string lives inside the record at offset 56, so the copy is made before the
        // record is passed to ijj. At most size-1 bytes are copied.
        strncpy(buffer, jxk((ATL.bt*)((nint)record + 56)), (uint)(size - 1));
        ijj((DatabaseRecord*)record, 0);
        *(sbyte*)((nint)buffer + size - 1) = 0;
        return 1;
    }

    internal static unsafe void GraphicObject_GetProperties(
        GraphicObject* graphic,
        CObjectProperties* Properties)
    {
        // Hands the int at offset 400 to ici with flag 1. No database record is fetched for this.
        ici(Properties, (uint)(*(int*)((nint)graphic + 400)), 1);
    }

    internal static unsafe void RegisterGraphicCleanup()
    {
        // Registers ghy through _atexit_m so that it runs at exit time. Calling this twice
        // registers it twice.
        _atexit_m((delegate*<void>)(&ghy));
    }

    /// <summary>
    /// The returned pointer addresses offset 60 inside the fetched record. It is taken before the
    /// record is passed to ijj. Returns null when fmw finds no record.
    /// </summary>
    internal static unsafe ATL.bq* GraphicObject_GetFileName(GraphicObject* graphic)
    {
        ATL.bq* result = null;
        GraphicRecord* record;
        int recordNumber = *(int*)((nint)graphic + 392);
        record = (GraphicRecord*)fmw(*(int*)((nint)graphic + 14), recordNumber, 0, 5, 0);
        if (record != null)
        {
            result = (ATL.bq*)((nint)record + 60);
            ijj((DatabaseRecord*)record, 0);
        }
        return result;
    }

    internal static unsafe EmbeddedFileRecord* CreateEmbeddedFileRecord(PMGDatabase* database, void* creation_data)
    {
        // Type 11 is the same record type that GraphicRecord_ReleaseSubrecords and
        // GraphicRecord_EmbedSource pass to fmv when they discard embedded records.
        return (EmbeddedFileRecord*)fmu((Database*)database, (short)11, creation_data);
    }

    /// <summary>
    /// Each subrecord number is passed to fmv with the database pointer at offset 48 and then
    /// zeroed, so a second call finds nothing to release. The two ints at offsets 80 and 104 go
    /// with type 11. The short at offset 96 is released with type -1, and only when the record's
    /// type at offset 94 is 5.
    /// </summary>
    internal static unsafe void GraphicRecord_ReleaseSubrecords(GraphicRecord* record)
    {
        int embeddedNumber = *(int*)((nint)record + 80);
        if (embeddedNumber != 0)
        {
            fmv(*(int*)((nint)record + 48), embeddedNumber, (short)11);
            *(int*)((nint)record + 80) = 0;
        }
        int secondEmbeddedNumber = *(int*)((nint)record + 104);
        if (secondEmbeddedNumber != 0)
        {
            fmv(*(int*)((nint)record + 48), secondEmbeddedNumber, (short)11);
            *(int*)((nint)record + 104) = 0;
        }
        if (*(short*)((nint)record + 94) == 5)
        {
            short linkedNumber = *(short*)((nint)record + 96);
            if (linkedNumber != 0)
            {
                fmv(*(int*)((nint)record + 48), (int)linkedNumber, (short)(-1));
                *(short*)((nint)record + 96) = 0;
            }
        }
    }

    internal static unsafe ERRORCODE GraphicRecord_EmbedSource(GraphicRecord* record, StorageDevice* pSource)
    {
        int failedNumber;
        // A record whose short at offset 76 equals 16 is left unchanged and reports success.
        if (*(short*)((nint)record + 76) == 16)
        {
            return ERRORCODE.ERRORCODE_None;
        }
        PMGDatabase* pMGDatabase = (PMGDatabase*)(*(int*)((nint)record + 48));
        int embeddedNumber = *(int*)((nint)record + 80);
        // Any existing embedded record is discarded before the new one is made. If creation later
        // fails, offset 80 stays 0 and the record has no embedded file.
        if (embeddedNumber != 0)
        {
            fmv((Database*)pMGDatabase, embeddedNumber, (short)11);
            *(int*)((nint)record + 80) = 0;
        }
        EmbeddedFileRecord* embedded;
        if (pSource == null)
        {
            // With no source device, the file-name string at offset 60 is passed to fmu as
            // creation data. With a device, an empty record is created and fuq fills it.
            void* fileName = (void*)jxk((ATL.bt*)((nint)record + 60));
            embedded = (EmbeddedFileRecord*)fmu((Database*)pMGDatabase, (short)11, fileName);
        }
        else
        {
            embedded = (EmbeddedFileRecord*)fmu((Database*)pMGDatabase, (short)11, null);
            if (embedded != null)
            {
                ERRORCODE error = fuq(embedded, pSource);
                if (error != ERRORCODE.ERRORCODE_None)
                {
                    // The new record's number is read before it goes to ijj, so fmv can still
                    // discard it. fuq's error is then returned unchanged.
                    failedNumber = *(int*)((nint)embedded + 10);
                    ijj((DatabaseRecord*)embedded, 0);
                    fmv((Database*)pMGDatabase, failedNumber, (short)11);
                    return error;
                }
            }
        }
        if (embedded == null)
        {
            // A null result from fmu is reported through the int at database offset 398, the same
            // way GraphicObject_Create reports failure.
            return (ERRORCODE)(*(int*)((nint)pMGDatabase + 398));
        }
        *(int*)((nint)record + 80) = *(int*)((nint)embedded + 10);
        ijj((DatabaseRecord*)embedded, 0);
        ijl((DatabaseRecord*)record);
        return ERRORCODE.ERRORCODE_None;
    }

    /// <summary>
    /// Walks the chain that starts at group offset 408 and follows each child's pointer at offset
    /// 8. The group's address is written into each child's offset 232. An empty chain does nothing.
    /// </summary>
    internal static unsafe void GroupObject_SetChildParents(GroupObject* group)
    {
        PMGPageObject* child = (PMGPageObject*)(*(int*)((nint)group + 408));
        if (child != null)
        {
            do
            {
                *(int*)((nint)child + 232) = (int)group;
                child = (PMGPageObject*)(*(int*)((nint)child + 8));
            }
            while (child != null);
        }
    }

    internal static unsafe void GroupObject_Destroy(GroupObject* group)
    {
        // The object list at offset 404 goes through gyg before idg runs the page-object teardown.
        gyg((ObjectList*)((nint)group + 404));
        idg((PMGPageObject*)group);
    }

    internal static unsafe void GroupObject_ApplyPanelWorld(
        GroupObject* group,
        PBOX* panel_world,
        ushort panel_flags)
    {
        // The rectangle update runs first, then gkt(group) runs on the updated group.
        // GroupObject_CalcFromGroup uses the same order.
        ifm((RectPageObject*)group, panel_world, panel_flags);
        gkt(group);
    }

    internal static unsafe void GroupObject_CalcFromGroup(
        GroupObject* group,
        PBOX* current_group_bound,
        PBOX* org_group_bound,
        ushort group_flags,
        ROTATION_COMPONENT* group_rotc)
    {
        ifp((RectPageObject*)group, current_group_bound, org_group_bound, group_flags, group_rotc);
        gkt(group);
    }

    /// <summary>
    /// Size is the difference between the two corners of the bounds at offsets 388 through 400. For
    /// example, corners (100, 50) and (400, 250) give (300, 200). Always returns 1.
    /// </summary>
    internal static unsafe int GroupObject_GetOriginalDims(GroupObject* group, PPNT* p)
    {
        *(int*)p = *(int*)((nint)group + 396) - *(int*)((nint)group + 388);
        *(int*)((nint)p + 4) = *(int*)((nint)group + 400) - *(int*)((nint)group + 392);
        return 1;
    }

    internal static unsafe PageObjectState* GroupObject_CreateState(GroupObject* group)
    {
        // Takes 284 raw bytes from @new and constructs them with glf. If glf throws, constructed
        // is still false, so finally frees the bytes before the exception leaves. A null
        // allocation returns null without calling glf.
        GroupObjectState* pGroupObjectState = (GroupObjectState*)@new(284u);
        bool constructed = false;
        PageObjectState* state;
        try
        {
            if (pGroupObjectState != null)
            {
                state = (PageObjectState*)glf(pGroupObjectState);
            }
            else
            {
                state = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pGroupObjectState);
            }
        }
        return state;
    }

    internal static unsafe int GroupObject_IsContainer(GroupObject* group)
    {
        // Always reports a container.
        return 1;
    }

    internal static unsafe int HyperlinkData_MatchesRecord(HyperlinkData* link, int recnum, Database* pDatabase)
    {
        // Matches only when all of these hold: the kind short at offset 8 is 3, the int at offset
        // 16 is nonzero, the stored record number at offset 24 is nonzero and equals recnum, and
        // the stored database at offset 20 is nonzero and equals pDatabase. A recnum of 0 can
        // therefore never match.
        if (3 == *(short*)((nint)link + 8) && *(int*)((nint)link + 16) != 0)
        {
            int linkedRecord = *(int*)((nint)link + 24);
            if (linkedRecord != 0 && linkedRecord == recnum)
            {
                uint linkedDatabase = (uint)(*(int*)((nint)link + 20));
                if (linkedDatabase != 0 && (Database*)linkedDatabase == pDatabase)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    internal static unsafe void HyperlinkData_SetRecord(HyperlinkData* link, int recnum, Database* pDatabase)
    {
        *(int*)((nint)link + 24) = recnum;
        *(int*)((nint)link + 20) = (int)pDatabase;
    }

    internal static unsafe int HyperlinkData_GetOptionFlag(HyperlinkData* link)
    {
        // Returns bit 2 of the flags at offset 10. For example, flags 6 give (6 >> 2) & 1 = 1, and
        // flags 3 give 0.
        return (*(ushort*)((nint)link + 10) >> 2) & 1;
    }

    internal static unsafe void HyperlinkData_Reset(HyperlinkData* link)
    {
        // After jyb clears the string at offset 4, the kind is set to -1 and the flags and all
        // four ints are zeroed. HyperlinkData_MatchesRecord returns 0 for a reset link.
        jyb((ATL.bt*)((nint)link + 4));
        *(short*)((nint)link + 8) = -1;
        *(short*)((nint)link + 10) = 0;
        *(int*)((nint)link + 12) = 0;
        *(int*)((nint)link + 16) = 0;
        *(int*)((nint)link + 20) = 0;
        *(int*)((nint)link + 24) = 0;
    }

    /// <summary>
    /// Bumps the temporary count at offset 64 when temp is nonzero, otherwise the count at offset
    /// 60. Returns the sum of both. For example, with counts 2 and 1, AddReference(record, 1)
    /// returns 4.
    /// </summary>
    internal static unsafe uint HyperlinkRecord_AddReference(HyperlinkRecord* record, int temp)
    {
        ijl((DatabaseRecord*)record);
        if (temp != 0)
        {
            *(int*)((nint)record + 64) = *(int*)((nint)record + 64) + 1;
        }
        else
        {
            *(int*)((nint)record + 60) = *(int*)((nint)record + 60) + 1;
        }
        return (uint)(*(int*)((nint)record + 64) + *(int*)((nint)record + 60));
    }

    /// <summary>
    /// Each count is decremented only when it is nonzero, so counts stop at 0. The returned value
    /// is still the sum of both. For example, removing a temporary reference when that count is 0
    /// and the other is 3 changes nothing and returns 3.
    /// </summary>
    internal static unsafe uint HyperlinkRecord_RemoveReference(HyperlinkRecord* record, int temp)
    {
        ijl((DatabaseRecord*)record);
        uint count;
        if (temp != 0)
        {
            uint tempCount = (uint)(*(int*)((nint)record + 64));
            if (tempCount != 0)
            {
                *(int*)((nint)record + 64) = (int)tempCount - 1;
            }
        }
        else
        {
            count = (uint)(*(int*)((nint)record + 60));
            if (count != 0)
            {
                *(int*)((nint)record + 60) = (int)count - 1;
            }
        }
        return (uint)(*(int*)((nint)record + 64) + *(int*)((nint)record + 60));
    }

    internal static unsafe void HyperlinkRecord_FreeData(HyperlinkRecord* record)
    {
        int* dataRecord = (int*)((nint)record + 68);
        if (0 != *dataRecord)
        {
            // The record number at offset 68 is passed by address with type 11, then cleared so a
            // repeat call skips iju.
            iju((DatabaseRecord*)record, dataRecord, 11);
            *dataRecord = 0;
        }
    }

    /// <summary>
    /// Zeroes ten bytes: an int, a short at offset 4 and an int at offset 6. Returns the same
    /// pointer.
    /// </summary>
    internal static unsafe PALETTE_INFO* PaletteInfo_Init(PALETTE_INFO* palette)
    {
        *(int*)palette = 0;
        *(short*)((nint)palette + 4) = 0;
        *(int*)((nint)palette + 6) = 0;
        return palette;
    }

    internal static unsafe int IsValidBitmapHeader(byte* pBuffer)
    {
        // Bits per pixel is the product of the shorts at offsets 12 and 14. A product above 32, or
        // a zero image size at offset 20, rejects the header.
        uint bitsPerPixel = (uint)(*(ushort*)(pBuffer + 14)) * (uint)(*(ushort*)(pBuffer + 12));
        uint imageSize;
        if (bitsPerPixel <= 32)
        {
            imageSize = (uint)(*(int*)(pBuffer + 20));
            if (imageSize != 0)
            {
                // Row bytes are (width * bits + 31) >> 3 with the low two bits cleared, which
                // rounds up to a multiple of 4. That times the height at offset 8 must equal the
                // stored size exactly. For example, width 10 at 24 bits gives 271 >> 3 = 33,
                // rounded to 32, and height 5 needs size 160.
                return ((int)imageSize == ((int)((uint)(*(int*)(pBuffer + 4) * (int)bitsPerPixel + 31) >> 3) & 536870908) * *(int*)(pBuffer + 8)) ? 1 : 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Only the ints at offsets 0 and 4 are zeroed. The values at offsets 8 and 12 are not set
    /// here.
    /// </summary>
    internal static unsafe CImageLibrary* ImageLibrary_Init(CImageLibrary* library)
    {
        *(int*)((nint)library + 4) = 0;
        *(int*)library = 0;
        return library;
    }

    internal static unsafe int ImageLibrary_GetLastError(CImageLibrary* library)
    {
        return *(int*)((nint)library + 12);
    }

    internal static unsafe void ImageLibrary_SetLastError(CImageLibrary* library, int nErrorCode)
    {
        *(int*)((nint)library + 12) = nErrorCode;
    }

    /// <summary>
    /// Stores the two sizes as ints and always returns 0.
    /// </summary>
    internal static unsafe int ImageLibrary_SetSize(CImageLibrary* library, ushort nWidth, ushort nHeight)
    {
        *(int*)library = (int)nWidth;
        *(int*)((nint)library + 4) = (int)nHeight;
        return 0;
    }

    internal static unsafe int ImageLibrary_SetQuality(CImageLibrary* library, ushort nQuality)
    {
        // Adding 65535 as a ushort wraps to nQuality - 1, so only 1 through 100 are accepted. A
        // value of 0 wraps to 65535 and fails.
        if ((ushort)(nQuality + 65535) <= 99u)
        {
            *(int*)((nint)library + 8) = 255 - (int)((float)(nQuality * 253) * 0.009999999776482582);
            return 0;
        }
        // Out-of-range quality returns this negative code and leaves the stored value unchanged.
        return -2147024809;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ImageLibrary_IsSupportedBitmap(CImageLibrary* library, byte* pBuffer)
    {
        int valid;
        // The result equals IsValidBitmapHeader's verdict turned into a bool.
        if (0 != IsValidBitmapHeader(pBuffer))
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid != 0;
    }

    internal static unsafe void JpegDriver_Destroy(JPEGDriver* driver)
    {
    }

    internal static unsafe void ObjectLayoutRecord_SetName(
        ObjectLayoutRecord* layout,
        sbyte* name)
    {
        // Passes the string object at layout offset 52 to jxw together with name.
        jxw((ATL.bq*)((nint)layout + 52), name);
    }

    internal static unsafe ERRORCODE ObjectLayoutRecord_Assign(
        ObjectLayoutRecord* layout,
        DatabaseRecord* record)
    {
        // Delegates to ijo, treating the layout as a plain DatabaseRecord.
        return ijo((DatabaseRecord*)layout, record);
    }

    internal static unsafe void LineCrossings_Build(
        CLineCrossings* crossings,
        CFixedRect* Band,
        COutlinePath* pPath,
        [MarshalAs(UnmanagedType.U1)] bool fFlowAround)
    {
        *(bool*)((nint)crossings + 20) = fFlowAround;
        // Four fixed entries are added with alternating +1 and -1. They mark int.MinValue+1 and
        // int.MaxValue as the outer limits, and the ints at Band offsets 0 and 8 as the band's
        // edges. Path crossings come after.
        gpj(crossings, -2147483647, 1);
        gpj(crossings, *(int*)Band, -1);
        gpj(crossings, *(int*)((nint)Band + 8), 1);
        gpj(crossings, int.MaxValue, -1);
        if (pPath != null)
        {
            // The path is passed together with the ints at Band offsets 4 and 12. A null path
            // leaves only the four fixed entries.
            gpg(crossings, pPath, *(int*)((nint)Band + 4), *(int*)((nint)Band + 12));
        }
    }

    /// <summary>
    /// Returns -1 when y is at or above lTop, 0 strictly between the limits, and 1 at or beyond
    /// lBottom. For example, with limits 100 and 200, y = 100 gives -1, 150 gives 0, and 200 gives
    /// 1.
    /// </summary>
    internal static int GetBandPlace(
        int y,
        int lTop,
        int lBottom)
    {
        int result;
        if (y <= lTop)
        {
            result = -1;
        }
        else
        {
            int place;
            if (y < lBottom)
            {
                place = 0;
            }
            else
            {
                place = 1;
            }
            result = place;
        }
        return result;
    }

    internal static unsafe void LineCrossings_AddSegment(
        CLineCrossings* crossings,
        int nEntryPlace,
        int nExitPlace,
        int lEntryX,
        int lExitX,
        int lMin,
        int lMax)
    {
        // A segment that starts and ends in the same place adds a +1/-1 pair only in one
        // direction. At place -1 that is when the exit x is not greater than the entry x; at
        // places 0 and 1 it is when the exit x is greater.
        if (nEntryPlace == nExitPlace)
        {
            bool movesRight = lExitX > lEntryX;
            if (nExitPlace == -1 ? !movesRight : movesRight)
            {
                // When the flow flag is set, +1 goes at lMin and -1 at lMax; otherwise the ends
                // are swapped. For example, with the flag set, a span from 10 to 50 adds +1 at 10
                // and -1 at 50.
                if (*(byte*)((nint)crossings + 20) != 0)
                {
                    gpj(crossings, lMin, 1);
                    gpj(crossings, lMax, -1);
                }
                else
                {
                    gpj(crossings, lMax, 1);
                    gpj(crossings, lMin, -1);
                }
            }
        }
        else if (nEntryPlace == 1)
        {
            if (*(byte*)((nint)crossings + 20) != 0)
            {
                gpj(crossings, lMin, 1);
            }
            else
            {
                gpj(crossings, lMax, 1);
            }
        }
        else if (*(byte*)((nint)crossings + 20) != 0)
        {
            gpj(crossings, lMax, -1);
        }
        else
        {
            gpj(crossings, lMin, -1);
        }
    }

    internal static unsafe int LineObject_GetName(LineObject* line, sbyte* buffer, short size, short max_width)
    {
        // Returns 1 without writing to buffer.
        return 1;
    }

    internal static unsafe void LineObjectState_Destroy(LineObjectState* state)
    {
        ftf((DrawingObjectState*)state);
    }

    internal static unsafe void LineObject_AddOutline(
        LineObject* line,
        COutlinePath* Path,
        PBOX* pClipBox,
        ETextFlow flowtype)
    {
    }

    internal static unsafe int LineObject_HasOutline(LineObject* line)
    {
        return 0;
    }

    internal static unsafe void LineObject_GetProperties(
        LineObject* line,
        CObjectProperties* Properties)
    {
        // Six properties are copied from fixed offsets between 464 and 496 into Properties, each
        // with flag 1.
        ibk(Properties, *(short*)((nint)line + 464), 1);
        icg(Properties, (uint)(*(int*)((nint)line + 496)), 1);
        ibm(Properties, *(short*)((nint)line + 466), 1);
        ibo(Properties, *(int*)((nint)line + 468), 1);
        ibq(Properties, *(short*)((nint)line + 472), 1);
        ibs(Properties, (uint)(*(int*)((nint)line + 474)), 1);
    }

    internal static unsafe ListElement* List_GetElement(List* list, short which)
    {
        // The index is first made relative to the base at offset 12. Results below 0, or not less
        // than the count at offset 14, return null.
        which = (short)(which - *(short*)((nint)list + 12));
        if (which >= 0)
        {
            short count = *(short*)((nint)list + 14);
            if (which < count)
            {
                short fromEnd = (short)(count - which - 1);
                ListElement* element;
                // The walk starts from whichever end is closer. For example, with count 10 and
                // relative index 7, fromEnd is 2, so it starts at the pointer at list offset 8 and
                // follows element offset 4 links twice.
                if (fromEnd < which)
                {
                    element = (ListElement*)(*(int*)((nint)list + 8));
                    if (fromEnd != 0)
                    {
                        do
                        {
                            fromEnd = (short)(fromEnd - 1);
                            if (element == null)
                                break;
                            element = (ListElement*)(*(int*)((nint)element + 4));
                        }
                        while (fromEnd != 0);
                    }
                }
                else
                {
                    // When fromEnd is not smaller, it starts at the pointer at list offset 4 and
                    // follows element offset 8 links which times. A null link ends either walk
                    // early and returns null.
                    element = (ListElement*)(*(int*)((nint)list + 4));
                    if (which != 0)
                    {
                        do
                        {
                            which = (short)(which - 1);
                            if (element == null)
                                break;
                            element = (ListElement*)(*(int*)((nint)element + 8));
                        }
                        while (which != 0);
                    }
                }
                return element;
            }
        }
        return null;
    }

    internal static unsafe void LzwParser_Destroy(LZWParser* parser)
    {
        // jxg receives the int stored at the parser's first offset.
        jxg(*(int*)parser);
    }

    internal static unsafe CMacro* MacroListRecord_AddMacro(
        MacroListRecord* macroList,
        sbyte* pName,
        sbyte* pValue)
    {
        // ijl runs on the record before the list changes. The new macro goes at index equal to the
        // list's current size at offset 8, which appends it at the end.
        ijl((DatabaseRecord*)macroList);
        CMacroList* macros = (CMacroList*)((nint)macroList + 58);
        int nSize = *(int*)((nint)macros + 8);
        return gqy(macros, nSize, pName, pValue);
    }

    internal static unsafe CMacroServer* CreateMacroServer()
    {
        // Uses the same allocate-then-construct guard as GroupObject_CreateState: 124 bytes
        // constructed by gsd, freed in finally if gsd throws.
        CStdMacroServer* pCStdMacroServer = (CStdMacroServer*)@new(124u);
        bool constructed = false;
        CStdMacroServer* server;
        try
        {
            if (pCStdMacroServer != null)
            {
                server = gsd(pCStdMacroServer);
            }
            else
            {
                server = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)pCStdMacroServer);
            }
        }
        return (CMacroServer*)server;
    }

    internal static unsafe int StdMacroServer_OpenDatabase(
        CStdMacroServer* server,
        sbyte* pszDatabaseName)
    {
        // Always reports success without opening anything.
        return 1;
    }

    internal static unsafe int StdMacroServer_LoadFile(
        CStdMacroServer* server,
        sbyte* pszFileName)
    {
        return 0;
    }

    internal static unsafe void StdMacroServer_SetMacroList(
        CStdMacroServer* server,
        MacroListRecord* pMacroList)
    {
        // The previously stored list, if any, goes to ijj before being replaced. Passing null
        // clears the slot. Passing the current list hands it to ijj and then stores it again.
        uint current = (uint)(*(int*)((nint)server + 4));
        if (current != 0)
        {
            ijj((DatabaseRecord*)current, 0);
        }
        *(int*)((nint)server + 4) = (int)pMacroList;
    }

    internal static unsafe MacroListRecord* StdMacroServer_GetMacroList(CStdMacroServer* server)
    {
        return (MacroListRecord*)(*(int*)((nint)server + 4));
    }

    internal static unsafe void StdMacroServer_ShowValues(
        CStdMacroServer* server,
        int fShowValues)
    {
        uint current = (uint)(*(int*)((nint)server + 4));
        if (current != 0)
        {
            MacroListRecord* macroList = (MacroListRecord*)current;
            *(short*)((nint)macroList + 54) = (short)fShowValues;
            ijl((DatabaseRecord*)macroList);
        }
    }

    internal static unsafe void StdMacroServer_SetNameList(
        CStdMacroServer* server,
        NameListRecord* pNameList)
    {
        // Same replacement rule as the macro list, but for the pointer at server offset 8.
        uint current = (uint)(*(int*)((nint)server + 8));
        if (current != 0)
        {
            ijj((DatabaseRecord*)current, 0);
        }
        *(int*)((nint)server + 8) = (int)pNameList;
    }

    internal static unsafe NameListRecord* StdMacroServer_GetNameList(CStdMacroServer* server)
    {
        return (NameListRecord*)(*(int*)((nint)server + 8));
    }

    internal static unsafe void StdMacroServer_FieldToMacro(
        CStdMacroServer* server,
        sbyte* pszField,
        sbyte* pszMacro,
        int nBufferSize)
    {
        // Field and macro text are copied unchanged: at most nBufferSize-1 bytes, then the last
        // byte is forced to zero. For example, buffer size 8 keeps up to 7 characters and zeroes
        // byte 7.
        strncpy(pszMacro, pszField, (uint)(nBufferSize - 1));
        *(sbyte*)(nBufferSize + pszMacro - 1) = 0;
    }

    internal static unsafe void StdMacroServer_MacroToField(
        CStdMacroServer* server,
        sbyte* pszMacro,
        sbyte* pszField,
        int nBufferSize)
    {
        strncpy(pszField, pszMacro, (uint)(nBufferSize - 1));
        *(sbyte*)(nBufferSize + pszField - 1) = 0;
    }

    internal static unsafe CMacroList* StdMacroServer_GetMacros(CStdMacroServer* server)
    {
        // Offset 58 of the stored list record is where MacroListRecord_AddMacro finds the macro
        // list.
        return (CMacroList*)(*(int*)((nint)server + 4) + 58);
    }

    internal static unsafe void StdMacroServer_ModifyMacroList(CStdMacroServer* server)
    {
        ijl((DatabaseRecord*)(*(int*)((nint)server + 4)));
    }

    internal static unsafe sbyte* StdMacroServer_GetMacroValue(CStdMacroServer* server, ushort c)
    {
        // Codes from 57344 upward select a macro by index c - 57344; for example, 57346 selects
        // index 2. Lower codes, or an index gqz cannot resolve, return null. Otherwise the string
        // at macro offset 12 is returned.
        if (c >= 57344u)
        {
            CMacro* macro = gqz((CMacroList*)(*(int*)((nint)server + 4) + 58), (ushort)(c - 57344));
            if (macro != null)
            {
                return jxk((ATL.bt*)((nint)macro + 12));
            }
        }
        return null;
    }

    internal static unsafe int StdMacroServer_GetFieldCount(CStdMacroServer* server)
    {
        // This is the same int that StdMacroServer_GetFieldName checks at offset 12+8, so count
        // and bounds agree.
        return *(int*)((nint)server + 20);
    }

    internal static unsafe ATL.bq* StdMacroServer_GetFieldName(
        CStdMacroServer* server,
        int nField)
    {
        ATL.bq* result;
        // Names are 4-byte entries starting at the pointer held at offset 16. For example, nField
        // 2 reads base + 8. An index outside 0 to count-1 calls AfxThrowInvalidArgException, which
        // throws, so the null assignment is not reached.
        if (nField >= 0 && nField < *(int*)((nint)server + 12 + 8))
        {
            result = (ATL.bq*)(nField * 4 + *(int*)((nint)server + 12 + 4));
        }
        else
        {
            AfxThrowInvalidArgException();
            result = null;
        }
        return result;
    }

    internal static unsafe void StdMacroServer_SetFieldValue(
        CStdMacroServer* server,
        ATL.bq* csFieldName,
        ATL.bq* csFieldValue)
    {
        sbyte* value = jxk((ATL.bt*)csFieldValue);
        sbyte* name = jxk((ATL.bt*)csFieldName);
        // jzk yields the map's entry for name in the map at offset 52, and jxw assigns the value
        // into it. The loaded flag at offset 108 is not touched here.
        jxw(jzk((CMapStringToString*)((nint)server + 52), name), value);
    }

    internal static unsafe void StdMacroServer_ClearFieldValues(CStdMacroServer* server)
    {
        // Clearing the map also resets the loaded flag that StdMacroServer_GetFieldValuesLoaded
        // returns.
        jzj((CMapStringToString*)((nint)server + 52));
        *(int*)((nint)server + 108) = 0;
    }

    internal static unsafe int StdMacroServer_GetSenderFieldCount(CStdMacroServer* server)
    {
        return *(int*)((nint)server + 40);
    }

    /// <summary>
    /// Sender names mirror the field names, using the count at offset 40 and the 4-byte entries at
    /// the pointer held at offset 36.
    /// </summary>
    internal static unsafe ATL.bq* StdMacroServer_GetSenderFieldName(CStdMacroServer* server, int nField)
    {
        ATL.bq* result;
        if (nField >= 0 && nField < *(int*)((nint)server + 32 + 8))
        {
            result = (ATL.bq*)(nField * 4 + *(int*)((nint)server + 32 + 4));
        }
        else
        {
            AfxThrowInvalidArgException();
            result = null;
        }
        return result;
    }

    internal static unsafe void StdMacroServer_SetSenderFieldValue(
        CStdMacroServer* server,
        ATL.bq* csFieldName,
        ATL.bq* csFieldValue)
    {
        sbyte* value = jxk((ATL.bt*)csFieldValue);
        sbyte* name = jxk((ATL.bt*)csFieldName);
        // Sender values go into the second map at offset 80, separate from field values.
        jxw(jzk((CMapStringToString*)((nint)server + 80), name), value);
    }

    internal static unsafe void StdMacroServer_ClearSenderFieldValues(CStdMacroServer* server)
    {
        // Resets the sender loaded flag at offset 112 along with the map.
        jzj((CMapStringToString*)((nint)server + 80));
        *(int*)((nint)server + 112) = 0;
    }

    internal static unsafe int StdMacroServer_OpenSenderDatabase(
        CStdMacroServer* server,
        sbyte* pszDatabaseName)
    {
        // Sender database calls are fixed results: opening reports 1, and
        // StdMacroServer_HasSenderDatabase reports 0.
        return 1;
    }

    internal static unsafe int StdMacroServer_HasSenderDatabase(CStdMacroServer* server)
    {
        return 0;
    }

    internal static unsafe int StdMacroServer_GetFieldValuesLoaded(CStdMacroServer* server)
    {
        return *(int*)((nint)server + 108);
    }

    internal static unsafe int StdMacroServer_GetSenderValuesLoaded(CStdMacroServer* server)
    {
        return *(int*)((nint)server + 112);
    }

    internal static unsafe ERRORCODE MemoryDevice_Open(MemoryDevice* device)
    {
        // Opening, writing and truncating report ERRORCODE_NotSupported. Seek, tell, length, flush
        // and limits report success.
        return ERRORCODE.ERRORCODE_NotSupported;
    }

    internal static unsafe ERRORCODE MemoryDevice_Write(
        MemoryDevice* device,
        void* ptr,
        ushort size)
    {
        return ERRORCODE.ERRORCODE_NotSupported;
    }

    internal static unsafe ERRORCODE MemoryDevice_Seek(
        MemoryDevice* device,
        int position,
        ST_DEV_SEEK_MODE mode)
    {
        // Moves the position at offset 18 without clamping, so it can go below 0 or past the
        // length at offset 22. For example, length 100 with ST_DEV_SEEK_END and position -10 gives
        // 90. An unknown mode returns ERRORCODE_BadParameter and leaves the position unchanged.
        switch (mode)
        {
            case ST_DEV_SEEK_MODE.ST_DEV_SEEK_END:
                *(int*)((nint)device + 18) = *(int*)((nint)device + 22) + position;
                break;
            case ST_DEV_SEEK_MODE.ST_DEV_SEEK_CUR:
                *(int*)((nint)device + 18) = *(int*)((nint)device + 18) + position;
                break;
            case ST_DEV_SEEK_MODE.ST_DEV_SEEK_SET:
                *(int*)((nint)device + 18) = position;
                break;
            default:
                return ERRORCODE.ERRORCODE_BadParameter;
        }
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe ERRORCODE MemoryDevice_Tell(MemoryDevice* device, int* position)
    {
        *position = *(int*)((nint)device + 18);
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe ERRORCODE MemoryDevice_Length(MemoryDevice* device, int* size)
    {
        *size = *(int*)((nint)device + 22);
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe ERRORCODE MemoryDevice_Truncate(MemoryDevice* device)
    {
        return ERRORCODE.ERRORCODE_NotSupported;
    }

    internal static unsafe ERRORCODE MemoryDevice_Flush(MemoryDevice* device)
    {
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe ERRORCODE MemoryDevice_SetLimits(
        MemoryDevice* device,
        int limit_start,
        int limit_end)
    {
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe int DWordArray_Add(CDWordArray* array, uint newElement)
    {
        // The new element's index is the current size at offset 8. For example, with 3 elements
        // the value is set at index 3 through jzr, and 3 is returned.
        int index = *(int*)((nint)array + 8);
        jzr(array, index, newElement);
        return index;
    }

    internal static unsafe void NonComponentObject_ApplyTransform(NonComponentObject* obj, R2dTransform* transform)
    {
    }

    internal static unsafe void NonComponentObject_GetTransform(NonComponentObject* obj, R2dTransform* transform, byte fApplyParentsTransform, byte fIsPrinting)
    {
    }

    internal static unsafe void NonComponentObject_GetSoftVignette(NonComponentObject* obj, RSoftVignetteSettings* fVignetteSettings)
    {
    }

    internal static unsafe void NonComponentObject_GetSpecialEdge(NonComponentObject* obj, RSpecialEdgeSettings* fSpecialEdgeSettings)
    {
    }

    internal static unsafe void NonComponentObject_SetSpecialEdge(NonComponentObject* obj, RSpecialEdgeSettings* fSpecialEdgeSettings)
    {
    }

    internal static unsafe void NonComponentObject_GetEdgeOutline(NonComponentObject* obj, REdgeOutlineSettings* fEdgeOutlineSettings)
    {
    }

    internal static unsafe void NonComponentObject_SetEdgeOutline(NonComponentObject* obj, REdgeOutlineSettings* fEdgeOutlineSettings)
    {
    }

    internal static unsafe ERRORCODE PageObject_Assign(PageObject* pageObject, PageObject* obj)
    {
        // Reports success without copying anything from obj.
        return ERRORCODE.ERRORCODE_None;
    }

    internal static unsafe void PageObject_RestoreState(PageObject* pageObject, PageObjectState* pState)
    {
    }

    /// <summary>
    /// Builds the identity: a1 and b2 are 1, and the cross terms and translation are 0.
    /// </summary>
    internal static unsafe R2dTransform* R2dTransform_Construct(R2dTransform* transform)
    {
        *(float*)transform = 1f;
        *(float*)((nint)transform + 4) = 0f;
        *(float*)((nint)transform + 8) = 0f;
        *(float*)((nint)transform + 12) = 1f;
        *(float*)((nint)transform + 16) = 0f;
        *(float*)((nint)transform + 20) = 0f;
        return transform;
    }

    internal static unsafe R2dTransform* R2dTransform_Assign(R2dTransform* transform, R2dTransform* rhs)
    {
        *(float*)transform = *(float*)rhs;
        *(float*)((nint)transform + 4) = *(float*)((nint)rhs + 4);
        *(float*)((nint)transform + 8) = *(float*)((nint)rhs + 8);
        *(float*)((nint)transform + 12) = *(float*)((nint)rhs + 12);
        *(float*)((nint)transform + 16) = *(float*)((nint)rhs + 16);
        *(float*)((nint)transform + 20) = *(float*)((nint)rhs + 20);
        return transform;
    }

    internal static unsafe R2dTransform* R2dTransform_Construct(
        R2dTransform* transform,
        float a1,
        float a2,
        float b1,
        float b2,
        float c1,
        float c2)
    {
        *(float*)transform = a1;
        *(float*)((nint)transform + 4) = a2;
        *(float*)((nint)transform + 8) = b1;
        *(float*)((nint)transform + 12) = b2;
        *(float*)((nint)transform + 16) = c1;
        *(float*)((nint)transform + 20) = c2;
        return transform;
    }

    internal static unsafe void R2dTransform_MakeIdentity(R2dTransform* transform)
    {
        *(float*)transform = 1f;
        *(float*)((nint)transform + 4) = 0f;
        *(float*)((nint)transform + 8) = 0f;
        *(float*)((nint)transform + 12) = 1f;
        *(float*)((nint)transform + 16) = 0f;
        *(float*)((nint)transform + 20) = 0f;
    }

    /// <summary>
    /// det = a1*b2 - b1*a2. A zero det divides by zero and produces infinities or NaN rather than
    /// an exception.
    /// </summary>
    internal static unsafe void R2dTransform_Invert(R2dTransform* transform)
    {
        float determinant = (float)((double)(*(float*)transform) * (double)(*(float*)((nint)transform + 12)) - (double)(*(float*)((nint)transform + 8)) * (double)(*(float*)((nint)transform + 4)));
        // c1 is saved because the new c2 needs the old c1, and a1 is saved later because the new
        // b2 needs it. For example, scale 2 with translation (4, 6) inverts to scale 0.5 with
        // translation (-2, -3).
        float saved = *(float*)((nint)transform + 16);
        *(float*)((nint)transform + 16) = (float)(-((double)(-*(float*)((nint)transform + 8)) * (double)(*(float*)((nint)transform + 20)) + (double)(*(float*)((nint)transform + 16)) * (double)(*(float*)((nint)transform + 12))) / (double)determinant);
        *(float*)((nint)transform + 20) = (float)(((double)(-*(float*)transform) * (double)(*(float*)((nint)transform + 20)) + (double)(*(float*)((nint)transform + 4)) * (double)saved) / (double)determinant);
        saved = *(float*)transform;
        *(float*)transform = (float)((double)(*(float*)((nint)transform + 12)) / (double)determinant);
        *(float*)((nint)transform + 12) = (float)((double)saved / (double)determinant);
        float negativeDeterminant = -determinant;
        *(float*)((nint)transform + 4) = (float)((double)(*(float*)((nint)transform + 4)) / (double)negativeDeterminant);
        *(float*)((nint)transform + 8) = (float)((double)(*(float*)((nint)transform + 8)) / (double)negativeDeterminant);
    }

    /// <summary>
    /// The shift is applied to input points before the existing map, so it passes through the
    /// matrix. For example, a matrix that scales x by 2 gains 2 in c1 from PreTranslate(1, 0).
    /// </summary>
    internal static unsafe void R2dTransform_PreTranslate(R2dTransform* transform, float dx, float dy)
    {
        *(float*)((nint)transform + 16) = (float)((double)(*(float*)((nint)transform + 8)) * (double)dy + (double)(*(float*)transform) * (double)dx + *(float*)((nint)transform + 16));
        *(float*)((nint)transform + 20) = (float)((double)(*(float*)((nint)transform + 4)) * (double)dx + (double)(*(float*)((nint)transform + 12)) * (double)dy + *(float*)((nint)transform + 20));
    }

    /// <summary>
    /// The shift is added after the map, straight onto the translation.
    /// </summary>
    internal static unsafe void R2dTransform_PostTranslate(R2dTransform* transform, float dx, float dy)
    {
        *(float*)((nint)transform + 16) = (float)((double)dx + (double)(*(float*)((nint)transform + 16)));
        *(float*)((nint)transform + 20) = (float)((double)(*(float*)((nint)transform + 20)) + (double)dy);
    }

    /// <summary>
    /// Angles are radians, as Math.Sin and Math.Cos take them. The rotation acts on input points,
    /// so only the four matrix terms change and the translation stays. value holds each new term
    /// because the old one is still needed by its partner.
    /// </summary>
    internal static unsafe void R2dTransform_PreRotate(R2dTransform* transform, float angle)
    {
        float cosine;
        float sine = (float)Math.Sin(angle);
        cosine = (float)Math.Cos(angle);
        float value = (float)((double)(*(float*)transform) * (double)cosine - (double)(*(float*)((nint)transform + 8)) * (double)sine);
        *(float*)((nint)transform + 8) = (float)((double)(*(float*)((nint)transform + 8)) * (double)cosine + (double)(*(float*)transform) * (double)sine);
        *(float*)transform = value;
        value = (float)((double)(*(float*)((nint)transform + 4)) * (double)cosine - (double)sine * (double)(*(float*)((nint)transform + 12)));
        *(float*)((nint)transform + 12) = (float)((double)(*(float*)((nint)transform + 4)) * (double)sine + (double)cosine * (double)(*(float*)((nint)transform + 12)));
        *(float*)((nint)transform + 4) = value;
    }

    /// <summary>
    /// The rotation applies after the existing map, so the translation row rotates too. From the
    /// identity, an angle of pi/2 maps the point (1, 0) to about (0, -1), the same result PreRotate
    /// gives.
    /// </summary>
    internal static unsafe void R2dTransform_PostRotate(R2dTransform* transform, float angle)
    {
        float cosine;
        float sine = (float)Math.Sin(angle);
        cosine = (float)Math.Cos(angle);
        float value = (float)((double)(*(float*)((nint)transform + 4)) * (double)sine + (double)(*(float*)transform) * (double)cosine);
        *(float*)((nint)transform + 4) = (float)((double)(-*(float*)transform) * (double)sine + (double)(*(float*)((nint)transform + 4)) * (double)cosine);
        *(float*)transform = value;
        value = (float)((double)(*(float*)((nint)transform + 12)) * (double)sine + (double)cosine * (double)(*(float*)((nint)transform + 8)));
        *(float*)((nint)transform + 12) = (float)((double)(-*(float*)((nint)transform + 8)) * (double)sine + (double)(*(float*)((nint)transform + 12)) * (double)cosine);
        *(float*)((nint)transform + 8) = value;
        value = (float)((double)(*(float*)((nint)transform + 16)) * (double)cosine + (double)sine * (double)(*(float*)((nint)transform + 20)));
        *(float*)((nint)transform + 20) = (float)((double)(-*(float*)((nint)transform + 16)) * (double)sine + (double)cosine * (double)(*(float*)((nint)transform + 20)));
        *(float*)((nint)transform + 16) = value;
    }

    internal static unsafe void R2dTransform_PreRotateAbout(R2dTransform* transform, float x, float y, float angle)
    {
        // Pre operations compose on the input side. Input points are shifted by (-x, -y), rotated,
        // then shifted back, which rotates about (x, y) before the existing map. Changing the
        // order of the three calls changes the pivot.
        R2dTransform_PreTranslate(transform, x, y);
        R2dTransform_PreRotate(transform, angle);
        R2dTransform_PreTranslate(transform, -x, -y);
    }

    /// <summary>
    /// The pivot is removed from the translation, the whole map is rotated about the origin, and
    /// the pivot is added back. The result rotates the mapped output about (x, y).
    /// </summary>
    internal static unsafe void R2dTransform_PostRotateAbout(R2dTransform* transform, float x, float y, float angle)
    {
        *(float*)((nint)transform + 16) = (float)((double)(*(float*)((nint)transform + 16)) - (double)x);
        *(float*)((nint)transform + 20) = (float)((double)(*(float*)((nint)transform + 20)) - (double)y);
        R2dTransform_PostRotate(transform, angle);
        *(float*)((nint)transform + 16) = (float)((double)x + (double)(*(float*)((nint)transform + 16)));
        *(float*)((nint)transform + 20) = (float)((double)(*(float*)((nint)transform + 20)) + (double)y);
    }

    /// <summary>
    /// Scaling acts on input coordinates: the x column is scaled by sx and the y column by sy, and
    /// the translation stays. For example, PreScale(2, 3) on the identity maps (1, 1) to (2, 3).
    /// </summary>
    internal static unsafe void R2dTransform_PreScale(R2dTransform* transform, float sx, float sy)
    {
        *(float*)transform = (float)((double)(*(float*)transform) * (double)sx);
        *(float*)((nint)transform + 8) = (float)((double)(*(float*)((nint)transform + 8)) * (double)sy);
        *(float*)((nint)transform + 4) = (float)((double)(*(float*)((nint)transform + 4)) * (double)sx);
        *(float*)((nint)transform + 12) = (float)((double)(*(float*)((nint)transform + 12)) * (double)sy);
    }
}
