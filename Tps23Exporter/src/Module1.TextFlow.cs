/*
 * Manipulates native record tables, table objects, tab stops and a text-flow engine by reading and
 * writing fields at fixed byte offsets instead of typed members. Record tables keep up to 64
 * six-byte file entries starting at offset 42, with parallel six-byte memory entries. The add and
 * delete routines change these entries only while the table's storage element is locked. The
 * text-flow routines share one CTextFlow block: initialization fills margins and column data, line
 * setup derives column bounds and indents, and the compose loop starts lines and walks extents.
 * Alignment then moves each extent's words horizontally by adding to their position field.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe uint TextStyleRecordRelease(CTextStyleRecord* style)
    {
        // The base record release runs first. Then the int at offset 58 is decremented, but only
        // when it is non-zero, so it never drops below zero. Example: 1 becomes 0 and 0 is
        // returned; a second call leaves 0 and returns 0 again.
        DatabaseRecordRelease((DatabaseRecord*)style);
        int* useCount = (int*)((byte*)style + 58);
        uint count = (uint)*useCount;
        bool flag = count != 0u;
        if (flag)
        {
            *useCount = (int)count - 1;
        }
        return (uint)*useCount;
    }

    internal static unsafe ERRORCODE TextStyleRecordCopy(CTextStyleRecord* style, DatabaseRecord* @record)
    {
        return DatabaseRecordCopy((DatabaseRecord*)style, @record);
    }

    /// <summary>
    /// Type 0 marks a free slot in the file-entry table, so a new record must carry a non-zero
    /// type. The short at offset 38 holds the number of used slots, capped at 64, and the int at
    /// offset 34 is set to 1 whenever the table changes.
    /// </summary>
    internal static unsafe ERRORCODE RecordTableNewRecord(RecordTable* table, short* record_number, short type)
    {
        if (type == 0)
        {
            return ERRORCODE.INVALID_RECORD_TYPE;
        }
        byte* tableBytes = (byte*)table;
        // A full count is rejected before locking, so the common full case never takes the lock.
        if (*(short*)(tableBytes + 38) == 64)
        {
            return ERRORCODE.TABLE_FULL;
        }
        ERRORCODE error = StorageElementLock((StorageElement*)table);
        if (error != ERRORCODE.SUCCESS)
        {
            return error;
        }
        short num = 0;
        RECORD_FILE_ENTRY* ptr = (RECORD_FILE_ENTRY*)(tableBytes + 42);
        bool found = false;
        // Scans the six-byte file entries from offset 42 for the first one whose type is 0. Slot n
        // sits at 42 + 6n, which is the same address as (n + 7) * 6 in the delete routine.
        do
        {
            if (*(short*)ptr == 0)
            {
                found = true;
                break;
            }
            num++;
            ptr = (RECORD_FILE_ENTRY*)((byte*)ptr + 6);
        }
        while (num < 64);
        // The count claimed free room but no slot was empty. The count is corrected to 64 and
        // marked changed, and the lock is released before returning.
        if (!found)
        {
            *(short*)(tableBytes + 38) = 64;
            *(int*)(tableBytes + 34) = 1;
            StorageElementUnlock((StorageElement*)table);
            return ERRORCODE.TABLE_FULL;
        }
        *record_number = num;
        *(short*)ptr = type;
        *(int*)((byte*)ptr + 2) = 0;
        // The memory entry for slot n lives at (n + 71) * 6, i.e. 426 + 6n. Its int at 0 and short
        // at 4 are reset so that a reused slot carries nothing over from its last owner.
        RECORD_MEMORY_ENTRY* ptr2 = (RECORD_MEMORY_ENTRY*)(tableBytes + (num + 71) * 6);
        *(int*)ptr2 = 0;
        *(short*)((byte*)ptr2 + 4) = 0;
        *(short*)(tableBytes + 38) += 1;
        *(int*)(tableBytes + 34) = 1;
        StorageElementUnlock((StorageElement*)table);
        return ERRORCODE.SUCCESS;
    }

    /// <summary>
    /// A type of -1 matches any stored type; any other value must equal the slot's type. Deletion
    /// is refused while the short at offset 4 of the memory entry is above 1. The checks run before
    /// the lock is taken, so a rejected call never locks the table.
    /// </summary>
    internal static unsafe ERRORCODE RecordTableDeleteRecord(RecordTable* table, short record_number, short type)
    {
        byte* tableBytes = (byte*)table;
        RECORD_FILE_ENTRY* ptr = (RECORD_FILE_ENTRY*)(tableBytes + (record_number + 7) * 6);
        RECORD_MEMORY_ENTRY* ptr2 = (RECORD_MEMORY_ENTRY*)(tableBytes + (record_number + 71) * 6);
        short type2 = *(short*)ptr;
        if (type2 == 0)
        {
            return ERRORCODE.INVALID_RECORD;
        }
        bool flag = type != -1 && type2 != type;
        if (flag)
        {
            return ERRORCODE.BAD_RECORD_TYPE;
        }
        if (*(short*)((byte*)ptr2 + 4) > 1)
        {
            return ERRORCODE.RECORD_IN_USE;
        }
        ERRORCODE error = StorageElementLock((StorageElement*)table);
        if (error != ERRORCODE.SUCCESS)
        {
            return error;
        }
        *(int*)ptr2 = 0;
        // A non-zero int at offset 2 of the file entry is given back to the storage device whose
        // value is held at offset 26 of the table. Only after that is the slot's type cleared to
        // 0, which frees the slot.
        int addressHigh = *(int*)((byte*)ptr + 2);
        if (addressHigh != 0)
        {
            StorageDeviceFreeBlock(*(int*)(tableBytes + 26), addressHigh);
        }
        *(short*)ptr = 0;
        *(int*)(tableBytes + 34) = 1;
        *(short*)(tableBytes + 38) -= 1;
        StorageElementUnlock((StorageElement*)table);
        return ERRORCODE.SUCCESS;
    }

    /// <summary>
    /// Walks a chain of locators. The head at offset 16 of the manager, and each next link at
    /// offset 46 of a locator, point 38 bytes into a locator, so 38 is subtracted to reach its
    /// start. Each locator holds a short count at offset 50 and four-byte entries from offset 116;
    /// every non-null record table among them is flushed. A zero head or a zero link ends the walk.
    /// </summary>
    internal static unsafe void TableManagerFlushTables(TableManager* manager)
    {
        int num = *(int*)((byte*)manager + 16);
        if (num == 0)
        {
            return;
        }
        TableLocator* ptr = (TableLocator*)(num - 38);
        while (ptr != null)
        {
            short num2 = 0;
            TABLE_MEMORY_ENTRY* ptr2 = (TABLE_MEMORY_ENTRY*)((byte*)ptr + 116);
            while (num2 < *(short*)((byte*)ptr + 50))
            {
                RecordTable* recordTable = (RecordTable*)(*(int*)ptr2);
                if (recordTable != null)
                {
                    RecordTableFlush(recordTable);
                }
                num2++;
                ptr2 = (TABLE_MEMORY_ENTRY*)((byte*)ptr2 + 4);
            }
            int num3 = *(int*)((byte*)ptr + 46);
            if (num3 == 0)
            {
                break;
            }
            ptr = (TableLocator*)(num3 - 38);
        }
    }

    /// <summary>
    /// Returns a fixed 68 and does not read the locator or the device.
    /// </summary>
    internal static unsafe int TableLocatorGetSize(TableLocator* locator, StorageDevice* dev)
    {
        return 68;
    }

    /// <summary>
    /// Returns a fixed 384 for any table and device.
    /// </summary>
    internal static unsafe int RecordTableGetSize(RecordTable* table, StorageDevice* dev)
    {
        return 384;
    }

    /// <summary>
    /// Adds half the width to the left edge instead of averaging the two edges, so left + right
    /// never has to fit in an int. Example: left 10 and right 15 give 5 / 2 = 2, then 12.
    /// </summary>
    internal static unsafe int PBoxCenterX(PBOX* box)
    {
        int left = *(int*)box;
        return (*(int*)((byte*)box + 8) - left) / 2 + left;
    }

    /// <summary>
    /// Same scheme on the vertical edges at offsets 4 and 12; the half-height truncates toward
    /// zero.
    /// </summary>
    internal static unsafe int PBoxCenterY(PBOX* box)
    {
        int top = *(int*)((byte*)box + 4);
        return (*(int*)((byte*)box + 12) - top) / 2 + top;
    }

    /// <summary>
    /// Returns 1 (empty) when the leading short is zero or negative, and 0 when it is positive.
    /// </summary>
    internal static unsafe int TableCellInfoIsEmpty(CTableCellInfo* info)
    {
        return (*(short*)info > 0) ? 0 : 1;
    }

    internal static unsafe short TableObjectGetRows(CTableObject* table)
    {
        return *(short*)((byte*)table + 634);
    }

    internal static unsafe short TableObjectGetColumns(CTableObject* table)
    {
        return *(short*)((byte*)table + 636);
    }

    /// <summary>
    /// Horizontal segments sit in the array at offset 704 and vertical ones at 718. The index is
    /// cut to a short before the lookup.
    /// </summary>
    internal static unsafe CTableBorderSegment* TableObjectGetHorizontalSegment(CTableObject* table, int n)
    {
        return (CTableBorderSegment*)FixArrayGetAt((FixArrayConfusion.Array*)((byte*)table + 704), (short)n);
    }

    internal static unsafe CTableBorderSegment* TableObjectGetVerticalSegment(CTableObject* table, int n)
    {
        return (CTableBorderSegment*)FixArrayGetAt((FixArrayConfusion.Array*)((byte*)table + 718), (short)n);
    }

    /// <summary>
    /// Cell info lives in the array at offset 690; as with the segments, the index is truncated to
    /// short.
    /// </summary>
    internal static unsafe CTableCellInfo* TableObjectGetCellInfo(CTableObject* table, int nIndex)
    {
        return (CTableCellInfo*)FixArrayGetAt((FixArrayConfusion.Array*)((byte*)table + 690), (short)nIndex);
    }

    internal static unsafe void DoubleArrayDestroy(CDoubleArray* array)
    {
        FixArrayDestroy((FixArrayConfusion.Array*)array);
    }

    internal static unsafe void TableCellInfoArrayDestroy(CTableCellInfoArray* array)
    {
        FixArrayDestroy((FixArrayConfusion.Array*)array);
    }

    internal static unsafe void TableBorderSegmentArrayDestroy(CTableBorderSegmentArray* array)
    {
        FixArrayDestroy((FixArrayConfusion.Array*)array);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TableObjectHasCapability(CTableObject* table, uint uCapability, uint uCapabilityEx)
    {
        return PageObjectHasCapability((PMGPageObject*)table, uCapability, uCapabilityEx);
    }

    /// <summary>
    /// Leaves the properties block untouched.
    /// </summary>
    internal static unsafe void TableObjectGetProperties(CTableObject* table, CObjectProperties* Properties)
    {
    }

    /// <summary>
    /// Returns 0 without reading or changing the properties.
    /// </summary>
    internal static unsafe int TableObjectSetProperties(CTableObject* table, CObjectProperties* Properties)
    {
        return 0;
    }

    internal static unsafe void TableObjectMoveHandle(CTableObject* table, PPNT pos, OBJECT_HANDLE handle, int fCropping)
    {
        RectPageObjectMoveHandle((RectPageObject*)table, pos, handle, fCropping);
    }

    /// <summary>
    /// Empties the row list at offset 948 and rebuilds it from the cell chain whose head is at 404
    /// + 4, following the next link at offset 8 of each cell. It rebuilds only when the chain's
    /// count at 404 + 14 equals rows times columns; otherwise the list stays empty. Each row
    /// appends its first cell and then skips one row of cells. Example: 2 rows by 3 columns appends
    /// cells 0 and 3.
    /// </summary>
    internal static unsafe void TableObjectBuildRowList(CTableObject* table)
    {
        byte* tableBytes = (byte*)table;
        CPtrArray* rowList = (CPtrArray*)(tableBytes + 948);
        PtrArrayRemoveAt(rowList, 0, -1);
        int numRows = *(short*)(tableBytes + 634);
        int numColumns = *(short*)(tableBytes + 636);
        bool flag = *(short*)(tableBytes + 404 + 14) == numColumns * numRows;
        if (flag)
        {
            PageObject* cell = (PageObject*)(*(int*)(tableBytes + 404 + 4));
            if (0 < numRows)
            {
                int* rowCount = (int*)((byte*)rowList + 8);
                int num = numRows;
                do
                {
                    // Inserting at the current count (offset 8 of the list) appends, so rows keep
                    // top-to-bottom order.
                    PtrArrayInsertAt(rowList, *rowCount, (void*)cell);
                    if (0 < numColumns)
                    {
                        int num2 = numColumns;
                        do
                        {
                            cell = (PageObject*)(*(int*)((byte*)cell + 8));
                            num2--;
                        }
                        while (num2 != 0);
                    }
                    num--;
                }
                while (num != 0);
            }
        }
    }

    /// <summary>
    /// The generic panel calculation has to finish before the table is laid out again with argument
    /// 0.
    /// </summary>
    internal static unsafe void TableObjectCalcPanel(CTableObject* table, PBOX* panel_world, ushort panel_flags)
    {
        RectPageObjectCalcPanel((RectPageObject*)table, panel_world, panel_flags);
        TableObjectLayout(table, 0);
    }

    /// <summary>
    /// Always reports no hit by returning 0.
    /// </summary>
    internal static unsafe int TableObjectHitTest(CTableObject* table, PPNT* p)
    {
        return 0;
    }

    /// <summary>
    /// Allocates 340 bytes and constructs the state in place. If the constructor throws, the flag
    /// is still false and the finally block frees the memory. A failed allocation returns null
    /// without calling the constructor.
    /// </summary>
    internal static unsafe PageObjectState* TableObjectCreateState(CTableObject* table)
    {
        CTableObjectState* state = (CTableObjectState*)@new(340u);
        bool constructed = false;
        CTableObjectState* result;
        try
        {
            if (state != null)
            {
                result = TableObjectStateConstruct(state);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)state);
            }
        }
        return (PageObjectState*)result;
    }

    /// <summary>
    /// The selection flag is not stored anywhere.
    /// </summary>
    internal static unsafe void TableObjectSetSelected(CTableObject* table, int fSelected)
    {
    }

    /// <summary>
    /// Always returns 0, whatever selection was set.
    /// </summary>
    internal static unsafe int TableObjectGetSelected(CTableObject* table)
    {
        return 0;
    }

    /// <summary>
    /// Copies a style change into a tab. The ints at offsets 16 and 0 of the change are truncated
    /// to shorts for the tab's offsets 0 and 8. The int at offset 12 becomes the tab position at
    /// offset 4, and the ushorts at 18 and 2 are copied as they are.
    /// </summary>
    internal static unsafe void TextTabSetFromChange(CTextTab* tab, CTextStyleChange* pChange)
    {
        byte* tabBytes = (byte*)tab;
        byte* changeBytes = (byte*)pChange;
        *(short*)tabBytes = (short)*(int*)(changeBytes + 16);
        *(ushort*)(tabBytes + 2) = *(ushort*)(changeBytes + 18);
        *(int*)(tabBytes + 4) = *(int*)(changeBytes + 12);
        *(short*)(tabBytes + 8) = (short)*(int*)changeBytes;
        *(ushort*)(tabBytes + 10) = *(ushort*)(changeBytes + 2);
    }

    /// <summary>
    /// The cast to uint makes negative types large, so only types 0 to 4 yield a position and all
    /// others return 0. The tab value at offset 4 is scaled by MulFixed with 1800 and added to the
    /// left edge of the extent.
    /// </summary>
    internal static unsafe int TextTabGetPosition(CTextTab* tab, PBOX* Extent, int Position)
    {
        short type = *(short*)tab;
        if ((uint)type <= 4u)
        {
            int left = *(int*)Extent;
            int offset = MulFixed(*(int*)((byte*)tab + 4), 1800);
            // Type 4 with a positive step gives repeating stops: it returns the next multiple of
            // the step strictly past Position, measured from the left edge. Example: left 100,
            // step 50, Position 180 gives (80 / 50 + 1) * 50 = 100, so 200 is returned.
            bool flag = type == 4 && offset > 0;
            if (flag)
            {
                offset = ((Position - left) / offset + 1) * offset;
            }
            return offset + left;
        }
        return 0;
    }

    /// <summary>
    /// After the elements are copied, the extra int at offset 14 is copied too. The destination is
    /// returned so calls can be chained.
    /// </summary>
    internal static unsafe CTabArray* TabArrayAssign(CTabArray* tabs, CTabArray* array)
    {
        FixArrayCopy((FixArrayConfusion.Array*)tabs, (FixArrayConfusion.Array*)array);
        *(int*)((byte*)tabs + 14) = *(int*)((byte*)array + 14);
        return tabs;
    }

    /// <summary>
    /// int.MinValue removes every tab. Any other value removes each tab whose position at offset 4
    /// equals it. The index is not advanced after a removal, because the next tab shifts into that
    /// slot, and the count at offset 4 is read again on every pass.
    /// </summary>
    internal static unsafe void TabArrayRemoveTab(CTabArray* tabs, int lPosition)
    {
        if (lPosition == int.MinValue)
        {
            FixArrayRemoveAll((FixArrayConfusion.Array*)tabs);
        }
        else
        {
            int num = 0;
            while (num < *(short*)((byte*)tabs + 4))
            {
                short index = (short)num;
                byte* tab = (byte*)FixArrayGetAt((FixArrayConfusion.Array*)tabs, index);
                if (*(int*)(tab + 4) == lPosition)
                {
                    FixArrayRemoveAt((FixArrayConfusion.Array*)tabs, index);
                }
                else
                {
                    num++;
                }
            }
        }
    }

    /// <summary>
    /// Sets the three leading ints to zero; nothing else in the state is touched.
    /// </summary>
    internal static unsafe void TextStateInit(CTextState* T)
    {
        *(int*)T = 0;
        *(int*)((byte*)T + 4) = 0;
        *(int*)((byte*)T + 8) = 0;
    }

    /// <summary>
    /// Words are 32-byte elements; the data pointer is at offset 14 and the count is the short at
    /// offset 8. For each word the int at 28 becomes the sum of the ints at 12 and 16. Example: 12
    /// holds 100 and 16 holds 40, so 28 becomes 140.
    /// </summary>
    internal static unsafe void TextWordArrayUpdateRight(TextWordArray* array)
    {
        int num = 0;
        byte* words = (byte*)(*(int*)((byte*)array + 14));
        if (0 < *(short*)((byte*)array + 8))
        {
            byte* ptr = words + 12;
            do
            {
                *(int*)(ptr + 16) = *(int*)(ptr + 4) + *(int*)ptr;
                num++;
                ptr += 32;
            }
            while (num < *(short*)((byte*)array + 8));
        }
    }

    /// <summary>
    /// Lines are 28-byte elements; each line's int at offset 24 becomes the sum of its ints at 4
    /// and 8. An empty array is left as it is.
    /// </summary>
    internal static unsafe void TextLineArrayUpdateRight(TextLineArray* array)
    {
        int num = 0;
        byte* lines = (byte*)(*(int*)((byte*)array + 14));
        if (0 < *(short*)((byte*)array + 8))
        {
            byte* ptr = lines + 4;
            do
            {
                *(int*)(ptr + 20) = *(int*)(ptr + 4) + *(int*)ptr;
                num++;
                ptr += 28;
            }
            while (num < *(short*)((byte*)array + 8));
        }
    }

    internal static unsafe int FrameRecordGetTextAreaWidth(CFrameRecord* rec)
    {
        return *(int*)((byte*)rec + 64);
    }

    /// <summary>
    /// If the word iterator at offset 40 has a current block (its int at 8), its index at 12 steps
    /// forward and is normalized. The int at offset 610 of the flow is cleared in every case.
    /// </summary>
    internal static unsafe void TextFlowSkipWord(CTextFlow* TF)
    {
        CWordIterator* ptr = (CWordIterator*)((byte*)TF + 40);
        bool flag = *(int*)((byte*)ptr + 8) != 0;
        if (flag)
        {
            *(int*)((byte*)ptr + 12) += 1;
            WordIteratorNormalize(ptr);
        }
        *(int*)((byte*)TF + 610) = 0;
    }

    /// <summary>
    /// Releases up to five handles, passing flag 0 or 1 as shown. Each field is zeroed after its
    /// release, so calling this again releases nothing twice. Offsets 48 and 68 are the block
    /// fields of the iterators at 40 and 60.
    /// </summary>
    internal static unsafe void TextFlowReleaseHandles(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        uint num = (uint)*(int*)(flow + 80);
        if (num != 0u)
        {
            HandleRelease(num, 0);
            *(int*)(flow + 80) = 0;
        }
        num = (uint)*(int*)(flow + 88);
        if (num != 0u)
        {
            HandleRelease(num, 1);
            *(int*)(flow + 88) = 0;
        }
        num = (uint)*(int*)(flow + 36);
        if (num != 0u)
        {
            HandleRelease(num, 1);
            *(int*)(flow + 36) = 0;
        }
        num = (uint)*(int*)(flow + 40 + 8);
        if (num != 0u)
        {
            HandleRelease(num, 0);
            *(int*)(flow + 40 + 8) = 0;
        }
        num = (uint)*(int*)(flow + 60 + 8);
        if (num != 0u)
        {
            HandleRelease(num, 0);
            *(int*)(flow + 60 + 8) = 0;
        }
    }

    /// <summary>
    /// Runs only while the iterator's int at offset 4 is set. After a refresh, an index at or past
    /// the block's word count steps one further and is normalized, moving the iterator off the end
    /// of the block.
    /// </summary>
    internal static unsafe void TextFlowSyncWordIterator(CTextFlow* TF)
    {
        CWordIterator* ptr = (CWordIterator*)((byte*)TF + 40);
        bool flag = *(int*)((byte*)ptr + 4) != 0;
        if (flag)
        {
            WordIteratorRefresh(ptr);
            int num = *(int*)((byte*)ptr + 12);
            bool flag2 = num >= WordBlockGetCount(*(int*)((byte*)ptr + 8)) && *(int*)((byte*)ptr + 8) != 0;
            if (flag2)
            {
                *(int*)((byte*)ptr + 12) = num + 1;
                WordIteratorNormalize(ptr);
            }
        }
    }

    /// <summary>
    /// Returns null when the iterator has no block. A word of type 4 also gives null, and in that
    /// case the iterator's field at offset 4 (flow offset 44) is cleared and the iterator refreshed
    /// first.
    /// </summary>
    internal static unsafe CTextWord* TextFlowGetCurrentWord(CTextFlow* TF)
    {
        CTextWord* word;
        CWordIterator* ptr = (CWordIterator*)((byte*)TF + 40);
        uint position = (uint)*(int*)((byte*)ptr + 8);
        if (position == 0u)
        {
            word = null;
        }
        else
        {
            word = (CTextWord*)WordBlockGetWord(position, *(int*)((byte*)ptr + 12));
            bool flag = word != null && *(ushort*)((byte*)word + 4) == 4;
            if (flag)
            {
                *(int*)((byte*)TF + 44) = 0;
                WordIteratorRefresh(ptr);
                return null;
            }
        }
        return word;
    }

    /// <summary>
    /// Same steps as the word-iterator sync, applied to the second iterator at offset 60.
    /// </summary>
    internal static unsafe void TextFlowSyncLineIterator(CTextFlow* TF)
    {
        CWordIterator* ptr = (CWordIterator*)((byte*)TF + 60);
        bool flag = *(int*)((byte*)ptr + 4) != 0;
        if (flag)
        {
            WordIteratorRefresh(ptr);
            int num = *(int*)((byte*)ptr + 12);
            bool flag2 = num >= WordBlockGetCount(*(int*)((byte*)ptr + 8)) && *(int*)((byte*)ptr + 8) != 0;
            if (flag2)
            {
                *(int*)((byte*)ptr + 12) = num + 1;
                WordIteratorNormalize(ptr);
            }
        }
    }

    /// <summary>
    /// Reads four ints from offset 136 of the object at offset 88 and scales each by MulFixed with
    /// 1800 into offsets 554, 558, 562 and 566. Line setup uses 554 as the left margin of the first
    /// column and 562 as the right margin of the last.
    /// </summary>
    internal static unsafe void TextFlowInitialize(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        byte* margins = (byte*)(*(int*)(flow + 88) + 136);
        *(int*)(flow + 554) = MulFixed(*(int*)margins, 1800);
        margins = (byte*)(*(int*)(flow + 88) + 136);
        *(int*)(flow + 558) = MulFixed(*(int*)(margins + 4), 1800);
        margins = (byte*)(*(int*)(flow + 88) + 136);
        *(int*)(flow + 562) = MulFixed(*(int*)(margins + 8), 1800);
        margins = (byte*)(*(int*)(flow + 88) + 136);
        *(int*)(flow + 566) = MulFixed(*(int*)(margins + 12), 1800);
        // When the int at 24 is set, there is a single column whose width comes from offset 346.
        // Otherwise the column count (550), gap (574) and width (570) come from the text object.
        // Column 578 must be 0 before the first line is set up.
        bool flag = *(int*)(flow + 24) != 0;
        if (flag)
        {
            *(int*)(flow + 550) = 1;
            *(int*)(flow + 570) = *(int*)(flow + 346);
        }
        else
        {
            TextObjectGetColumnInfo(*(int*)(flow + 88), (int*)(flow + 550), (int*)(flow + 574), (int*)(flow + 570), 0);
        }
        TextIteratorSeek((CTextIterator*)(flow + 92), *(int*)(flow + 450));
        TextFlowSetStyle(TF, (CTextStyle*)(flow + 108));
        *(int*)(flow + 578) = 0;
        TextFlowSetupLine(TF, 1);
    }

    /// <summary>
    /// Computes the current column's left (586) and right (590) bounds and the range of stored
    /// lines in that column (594 up to 598). It also sets the starting indent at 498. A stored line
    /// is used only when the line index at 442 is positive and differs from the line count.
    /// </summary>
    internal static unsafe void TextFlowSetupLine(CTextFlow* TF, int fFirstTime)
    {
        byte* flow = (byte*)TF;
        int lineCount = TextObjectGetLineCount(*(int*)(flow + 88));
        CTextLine* line = null;
        int num = *(int*)(flow + 442);
        bool flag = num > 0 && num != lineCount;
        if (flag)
        {
            line = (CTextLine*)TextObjectGetLine(*(int*)(flow + 88), num);
        }
        int* lineInColumn = (int*)(flow + 582);
        // On the first setup, a stored line gives the column (short at 28) and the position in the
        // column (short at 30). Otherwise the position is 0 and no line is used.
        bool flag2 = fFirstTime != 0 && line != null;
        if (flag2)
        {
            *(int*)(flow + 578) = *(short*)((byte*)line + 28);
            *lineInColumn = *(short*)((byte*)line + 30);
        }
        else
        {
            *lineInColumn = 0;
            line = null;
        }
        int column = *(int*)(flow + 578);
        int columnWidth = *(int*)(flow + 570);
        int columnStart = columnWidth * column;
        *(int*)(flow + 586) = columnStart;
        int columnEnd = columnWidth + columnStart;
        *(int*)(flow + 590) = columnEnd;
        // The first column uses the left margin and other columns use half the gap; the last
        // column uses the right margin. Example: width 1000, column 1 of 3 and gap 100 give start
        // 1000 and end 2000, so the bounds are 1050 and 1950.
        int leftSpace;
        if (column == 0)
        {
            leftSpace = *(int*)(flow + 554);
        }
        else
        {
            leftSpace = *(int*)(flow + 574) / 2;
        }
        int columnLeft = leftSpace + columnStart;
        *(int*)(flow + 586) = columnLeft;
        int rightSpace;
        if (column == *(int*)(flow + 550) - 1)
        {
            rightSpace = *(int*)(flow + 562);
        }
        else
        {
            rightSpace = *(int*)(flow + 574) / 2;
        }
        int columnRight = columnEnd - rightSpace;
        *(int*)(flow + 590) = columnRight;
        // If the margins cross, the left bound is clamped to the right bound so the width never
        // goes negative.
        bool flag3 = columnLeft > columnRight;
        if (flag3)
        {
            *(int*)(flow + 586) = columnRight;
        }
        int lineIndex = *(int*)(flow + 442);
        int firstInColumn = *lineInColumn;
        *(int*)(flow + 594) = lineIndex - firstInColumn;
        int expected = firstInColumn;
        *(int*)(flow + 598) = lineIndex;
        // Advances 598 while stored lines keep the same column and consecutive in-column
        // positions. It stops at the first line that breaks the run, or at the line count.
        if (lineIndex < lineCount)
        {
            do
            {
                byte* other = (byte*)TextObjectGetLine(*(int*)(flow + 88), *(int*)(flow + 598));
                bool flag4 = *(short*)(other + 28) != *(int*)(flow + 578) || *(short*)(other + 30) != expected;
                if (flag4)
                {
                    break;
                }
                *(int*)(flow + 598) += 1;
                expected++;
            }
            while (*(int*)(flow + 598) < lineCount);
        }
        // Without a stored line the initial indent is used. In mode 1 the indent is the line's
        // offset 8 less the flow's 506; in mode 0 it is the line's offset 8 less its offset 12.
        // Other modes leave 498 unchanged.
        if (line == null)
        {
            *(int*)(flow + 498) = TextFlowGetInitialIndent(TF);
        }
        else
        {
            int wrapIndent = *(int*)(flow + 490);
            if (wrapIndent != 0)
            {
                if (wrapIndent == 1)
                {
                    *(int*)(flow + 498) = *(int*)((byte*)line + 8) - *(int*)(flow + 506);
                }
            }
            else
            {
                *(int*)(flow + 498) = *(int*)((byte*)line + 8) - *(int*)((byte*)line + 12);
            }
        }
    }

    /// <summary>
    /// Stores the style's mode (short at 10) at 490 and its indent (int at 12) at 494. Mode 1
    /// scales the indent by MulFixed with 25 into 502, then gives a quarter to 510 and the rest to
    /// 506. Example: 100 gives 25 and 75. Mode 0 zeroes all three, and any other mode leaves them
    /// as they were.
    /// </summary>
    internal static unsafe void TextFlowSetStyle(CTextFlow* TF, CTextStyle* Style)
    {
        byte* flow = (byte*)TF;
        *(int*)(flow + 490) = *(short*)((byte*)Style + 10);
        int indent = *(int*)((byte*)Style + 12);
        *(int*)(flow + 494) = indent;
        int wrapIndent = *(int*)(flow + 490);
        if (wrapIndent != 0)
        {
            if (wrapIndent == 1)
            {
                int num = MulFixed(indent, 25);
                *(int*)(flow + 502) = num;
                int num2 = num / 4;
                *(int*)(flow + 510) = num2;
                *(int*)(flow + 506) = num - num2;
            }
        }
        else
        {
            *(int*)(flow + 510) = 0;
            *(int*)(flow + 506) = 0;
            *(int*)(flow + 502) = 0;
        }
    }

    /// <summary>
    /// When BeginFlow leaves the status at 338 equal to 2, the method returns before EndFlow is
    /// called. The loop asks NextStep for a code: 1 starts a line, 2 stops, and 3 means all extents
    /// were used.
    /// </summary>
    internal static unsafe void TextFlowComposeLines(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        TextFlowBeginFlow(TF);
        if (*(int*)(flow + 338) == 2)
        {
            return;
        }
        int num = 0;
        if (*(int*)(flow + 706) != 0)
        {
            bool overflow = false;
            while (num != 2 && num != 3)
            {
                num = TextFlowNextStep(TF);
                if (num == 1)
                {
                    TextFlowStartLine(TF);
                    if (TextFlowAtTextEnd(TF) != 0)
                    {
                        // At the end of the text, stopping needs both an overflow test with 0 and
                        // a passing end check. Before the end, an overflow with room for 646 + 650
                        // + 25 aborts unless there is a current extent at 718 whose break is
                        // allowed.
                        if (TextFlowIsOverflow(TF, 0) != 0 && TextFlowCheckEnd(TF) != 0)
                        {
                            num = 2;
                        }
                    }
                    else if (TextFlowIsOverflow(TF, *(int*)(flow + 646) + *(int*)(flow + 650) + 25) != 0 && (*(int*)(flow + 718) == 0 || TextFlowCanBreakExtent(TF) == 0))
                    {
                        overflow = true;
                        break;
                    }
                    // Also aborts when the high 16 bits of DivFixed(line left at 514, 1800) exceed
                    // 30000.
                    bool flag = (short)((uint)DivFixed(*(int*)(flow + 514), 1800) >> 16) > 30000;
                    if (flag)
                    {
                        overflow = true;
                        break;
                    }
                }
                if (*(int*)(flow + 706) == 0)
                {
                    break;
                }
            }
            // On overflow the status at 338 becomes 2, 342 is cleared and 406 is set. Finishing
            // with code 3 aligns and commits the lines. The status is also set to 2 when the flag
            // at 410 is set, or when the start position at 602 passes a limit at 20 (-1 means no
            // limit) and the commit returned 0.
            if (overflow)
            {
                *(int*)(flow + 338) = 2;
                *(int*)(flow + 342) = 0;
                *(int*)(flow + 406) = 1;
            }
            else if (num == 3)
            {
                TextFlowAlignExtents(TF);
                int num2 = TextFlowCommitLines(TF);
                if (*(int*)(flow + 410) != 0)
                {
                    *(int*)(flow + 338) = 2;
                    *(int*)(flow + 342) = 0;
                }
                int lastPosition = *(int*)(flow + 20);
                bool flag2 = lastPosition != -1 && *(int*)(flow + 602) > lastPosition && num2 == 0;
                if (flag2)
                {
                    *(int*)(flow + 338) = 2;
                    *(int*)(flow + 342) = 0;
                }
            }
        }
        TextFlowEndFlow(TF);
    }

    /// <summary>
    /// Clears the word list at 454 and sets the line's left edge at 514 to the indent at 498 plus
    /// 506. In mode 1, on the first line of a column, the edge is raised to at least the minimum at
    /// 264, and 498 is adjusted so that 498 + 506 still equals the edge.
    /// </summary>
    internal static unsafe void TextFlowStartLine(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        *(int*)(flow + 726) = 0;
        VarArrayRemoveAt((CVarArray*)(flow + 454), 0, -1);
        int restIndent = *(int*)(flow + 506);
        int lineLeft = *(int*)(flow + 498) + restIndent;
        *(int*)(flow + 514) = lineLeft;
        bool flag = 1 == *(int*)(flow + 490) && 0 == *(int*)(flow + 582);
        if (flag)
        {
            int minimum = *(int*)(flow + 264);
            if (lineLeft < minimum)
            {
                *(int*)(flow + 514) = minimum;
                *(int*)(flow + 498) = minimum - restIndent;
            }
        }
        // The line begins at the text position held at 450. It is saved in 602 so that a cancelled
        // break can count back from it.
        int position = *(int*)(flow + 450);
        *(int*)(flow + 602) = position;
        TextIteratorSeek((CTextIterator*)(flow + 92), position);
        int num;
        if (*(short*)(flow + 144) == 0)
        {
            num = *(short*)(flow + 156);
        }
        else
        {
            num = 0;
        }
        *(int*)(flow + 534) = num;
        // A justify flag of -1 forces a reset. Otherwise the flag is cleared when the iterator
        // field at 104 is zero.
        if (*(int*)(flow + 486) == -1)
        {
            TextFlowResetJustify(TF);
        }
        else if (*(int*)(flow + 104) == 0)
        {
            *(int*)(flow + 486) = 0;
        }
        TextFlowResetExtents(TF);
        TextFlowInitLine(TF, 0);
        *(short*)(flow + 634) = -1;
        *(int*)(flow + 44) = *(int*)(flow + 614);
        *(int*)(flow + 52) = *(int*)(flow + 618);
        WordIteratorRefresh((CWordIterator*)(flow + 40));
        *(int*)(flow + 610) = *(int*)(flow + 626);
        *(int*)(flow + 606) = *(int*)(flow + 622);
        *(int*)(flow + 418) = 0;
        *(int*)(flow + 378) = -1;
        *(int*)(flow + 354) = -1;
        // In mode 2, when the current line index names a stored line, that line's int at offset 4
        // seeds 354; otherwise 354 stays -1.
        if (*(int*)(flow + 24) == 2)
        {
            int lineIndex = *(int*)(flow + 442);
            if (lineIndex < TextObjectGetLineCount(*(int*)(flow + 88)))
            {
                byte* line = (byte*)TextObjectGetLine(*(int*)(flow + 88), lineIndex);
                *(int*)(flow + 354) = *(int*)(line + 4);
            }
        }
    }

    /// <summary>
    /// Appends the other word's measurements onto this word. The int at 0 is summed. The top at 24
    /// takes the minimum of its own value and the other's top offset by this word's advance at 12;
    /// the bottom at 28 takes the maximum in the same way. The advance adds up, and ascent (16) and
    /// descent (20) take maxima. The flags at 6 are ORed with the other's flags except bit 0x20.
    /// </summary>
    internal static unsafe void TextWordMerge(CTextWord* pWord, CTextWord* pOtherWord)
    {
        byte* word = (byte*)pWord;
        byte* other = (byte*)pOtherWord;
        *(int*)word = *(int*)word + *(int*)other;
        int width = *(int*)(word + 12);
        int top = width + *(int*)(other + 24);
        if (*(int*)(word + 24) > top)
        {
            *(int*)(word + 24) = top;
        }
        int bottom = width + *(int*)(other + 28);
        if (*(int*)(word + 28) < bottom)
        {
            *(int*)(word + 28) = bottom;
        }
        *(int*)(word + 12) = *(int*)(other + 12) + width;
        int ascent = *(int*)(other + 16);
        if (*(int*)(word + 16) < ascent)
        {
            *(int*)(word + 16) = ascent;
        }
        int descent = *(int*)(other + 20);
        if (*(int*)(word + 20) < descent)
        {
            *(int*)(word + 20) = descent;
        }
        *(short*)(word + 6) = (short)(*(ushort*)(other + 6) & 65503 | *(ushort*)(word + 6));
    }

    /// <summary>
    /// The spaces at 518 and 522 only grow: each becomes the larger of itself and 678 or 682. In
    /// mode 0 they are also copied to 506 and 510, with their sum stored in 502.
    /// </summary>
    internal static unsafe void TextFlowUpdateMargins(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        int left = *(int*)(flow + 678);
        if (*(int*)(flow + 518) < left)
        {
            *(int*)(flow + 518) = left;
        }
        int right = *(int*)(flow + 682);
        if (*(int*)(flow + 522) < right)
        {
            *(int*)(flow + 522) = right;
        }
        if (*(int*)(flow + 490) == 0)
        {
            int num = *(int*)(flow + 518);
            *(int*)(flow + 506) = num;
            int num2 = *(int*)(flow + 522);
            *(int*)(flow + 510) = num2;
            *(int*)(flow + 502) = num2 + num;
        }
    }

    /// <summary>
    /// A pending break is cancelled first, as in the next method. The extent index at 722 then
    /// advances, and the extent address is the base at 698 plus the size at 702 times the index, or
    /// null once the count at 706 is reached. It returns 0 when an extent exists and 3 when none is
    /// left, which is the compose loop's all-extents code.
    /// </summary>
    internal static unsafe int TextFlowNextExtent(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        if (*(ushort*)(flow + 634) != 65535)
        {
            int num = *(int*)(flow + 662);
            *(int*)(flow + 602) -= num;
            *(int*)(flow + 610) -= num;
            *(int*)(flow + 606) = 0;
            *(short*)(flow + 634) = -1;
        }
        int index = *(int*)(flow + 722) + 1;
        *(int*)(flow + 722) = index;
        CTextFlowExtent* extent;
        if (index >= *(int*)(flow + 706))
        {
            extent = null;
        }
        else
        {
            extent = (CTextFlowExtent*)(*(int*)(flow + 702) * index + *(int*)(flow + 698));
        }
        *(int*)(flow + 718) = (int)extent;
        return (extent != null) ? 0 : 3;
    }

    /// <summary>
    /// A value of 65535 at 634 means no break is pending. Otherwise the length at 662 is taken off
    /// both the start position (602) and 610, 606 is cleared, and the marker is reset.
    /// </summary>
    internal static unsafe void TextFlowCancelPendingBreak(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        if (*(ushort*)(flow + 634) != 65535)
        {
            int num = *(int*)(flow + 662);
            *(int*)(flow + 602) -= num;
            *(int*)(flow + 610) -= num;
            *(int*)(flow + 606) = 0;
            *(short*)(flow + 634) = -1;
        }
    }

    /// <summary>
    /// Does nothing when the alignment at 478 is 0. A line counts as the last when the flag at 410
    /// is set, or when the iterator sought to the line start finds its field at 104 equal to zero.
    /// </summary>
    internal static unsafe void TextFlowAlignExtents(CTextFlow* TF)
    {
        byte* flow = (byte*)TF;
        if (*(int*)(flow + 478) == 0)
        {
            return;
        }
        int lastLine;
        if (*(int*)(flow + 410) != 0)
        {
            lastLine = 1;
        }
        else
        {
            TextIteratorSeek((CTextIterator*)(flow + 92), *(int*)(flow + 602));
            lastLine = (*(int*)(flow + 104) == 0) ? 1 : 0;
        }
        for (int index = 0; index < *(int*)(flow + 706); index++)
        {
            CTextFlowExtent* extent;
            if (index >= *(int*)(flow + 706))
            {
                extent = null;
            }
            else
            {
                extent = (CTextFlowExtent*)(*(int*)(flow + 702) * index + *(int*)(flow + 698));
            }
            int alignment = *(int*)(flow + 478);
            if (extent != null)
            {
                // Values 3 to 5 drop by 3, to none, center or right, when an extent has two or
                // fewer words or the line is the last. So justification (3) only runs on extents
                // with at least three words, which keeps its divisor above zero.
                bool flag = alignment >= 3 && (*(int*)((byte*)extent + 16) <= 2 || lastLine != 0);
                if (flag)
                {
                    alignment -= 3;
                }
                int shift = 0;
                switch (alignment)
                {
                    case 1:
                        {
                            // Centering moves words by half the combined leading space, trailing
                            // space and slack at offset 8, minus the leading space. Example:
                            // leading 10, trailing 20 and slack 30 give 60 / 2 - 10 = 20.
                            int amount = (TextFlowGetTrailingSpace(TF, extent) + TextFlowGetLeadingSpace(TF, extent) + *(int*)((byte*)extent + 8)) / 2 - TextFlowGetLeadingSpace(TF, extent);
                            shift = TextFlowShiftExtent(TF, extent, amount);
                            break;
                        }
                    case 2:
                        shift = TextFlowShiftExtent(TF, extent, TextFlowGetTrailingSpace(TF, extent) + *(int*)((byte*)extent + 8));
                        break;
                    case 3:
                        shift = TextFlowJustifyExtent(TF, extent);
                        break;
                }
                // When the justify flag is 0, offset 546 receives the extent's int at 0 plus the
                // shift. Each extent overwrites it, so the last extent's value is the one kept.
                if (0 == *(int*)(flow + 486))
                {
                    *(int*)(flow + 546) = *(int*)extent + shift;
                }
            }
        }
    }

    /// <summary>
    /// Spreads the trailing space plus slack over wordCount - 2 gaps. A running error term,
    /// starting at half the gap count, adds one extra unit whenever the remainder has built up past
    /// a whole gap. Each word gets the shift built up before it, and the final word gets the same
    /// shift as the one before it. Example: space 10 and five words give shifts of 0, 3, 7, 10 and
    /// 10.
    /// </summary>
    internal static unsafe int TextFlowJustifyExtent(CTextFlow* TF, CTextFlowExtent* pExtent)
    {
        byte* flow = (byte*)TF;
        byte* extent = (byte*)pExtent;
        int firstWordShift = 0;
        int space = TextFlowGetTrailingSpace(TF, pExtent) + *(int*)(extent + 8);
        int wordCount = *(int*)(extent + 16);
        int perGap = space / (wordCount - 2);
        int error = (wordCount - 2) / 2;
        int remainder = space % (wordCount - 2);
        int gaps = wordCount - 2;
        int shift = 0;
        int wordIndex = *(int*)(extent + 12);
        int last = wordCount + wordIndex - 1;
        while (wordIndex < last)
        {
            byte* word = (byte*)(*(int*)(flow + 454 + 8) * wordIndex + *(int*)(flow + 454 + 4));
            if (word != null)
            {
                *(int*)(word + 8) += shift;
                // The shift applied to the extent's second word is returned only when the field at
                // 534 is set and the justify flag is 0; otherwise 0 is returned.
                bool flag = *(int*)(flow + 534) != 0 && 0 == *(int*)(flow + 486) && 1 == wordIndex - *(int*)(extent + 12);
                if (flag)
                {
                    firstWordShift = shift;
                }
                if (wordIndex < last - 1)
                {
                    shift = perGap + shift;
                    error = remainder + error;
                    if (error >= gaps)
                    {
                        error -= gaps;
                        shift++;
                    }
                }
            }
            wordIndex++;
        }
        byte* lastWord = (byte*)(*(int*)(flow + 454 + 8) * wordIndex + *(int*)(flow + 454 + 4));
        if (lastWord != null)
        {
            *(int*)(lastWord + 8) += shift;
        }
        return firstWordShift;
    }

    /// <summary>
    /// Adds Amount to the position at offset 8 of every word in the extent and returns Amount
    /// unchanged, so the caller can record the shift.
    /// </summary>
    internal static unsafe int TextFlowShiftExtent(CTextFlow* TF, CTextFlowExtent* pExtent, int Amount)
    {
        int wordIndex = *(int*)((byte*)pExtent + 12);
        int num = *(int*)((byte*)pExtent + 16) + wordIndex;
        if (wordIndex < num)
        {
            byte* words = (byte*)TF + 454;
            int* elementSize = (int*)(words + 8);
            int* data = (int*)(words + 4);
            do
            {
                byte* word = (byte*)(*elementSize * wordIndex + *data);
                if (word != null)
                {
                    *(int*)(word + 8) += Amount;
                }
                wordIndex++;
            }
            while (wordIndex < num);
        }
        return Amount;
    }

    /// <summary>
    /// Adds up the widths (offset 12) of type-1 words from the start of the extent and returns the
    /// total at the first word of type 0, 2 or 7. It returns 0 if no such word occurs. Other types
    /// neither add nor stop the scan.
    /// </summary>
    internal static unsafe int TextFlowGetLeadingSpace(CTextFlow* TF, CTextFlowExtent* pExtent)
    {
        int num = 0;
        int wordIndex = *(int*)((byte*)pExtent + 12);
        int num2 = *(int*)((byte*)pExtent + 16) + wordIndex;
        if (wordIndex < num2)
        {
            int elementSize = *(int*)((byte*)TF + 454 + 8);
            int data = *(int*)((byte*)TF + 454 + 4);
            do
            {
                byte* word = (byte*)(elementSize * wordIndex + data);
                wordIndex++;
                if (word != null)
                {
                    switch (*(ushort*)(word + 4))
                    {
                        case 0:
                        case 2:
                        case 7:
                            return num;
                        case 1:
                            num = *(int*)(word + 12) + num;
                            break;
                    }
                }
            }
            while (wordIndex < num2);
        }
        return 0;
    }

    /// <summary>
    /// Uses the same kinds of words but resets the total at each word of type 0, 2 or 7, so only
    /// the type-1 words after the last such word count. Example: types 1(5), 0, 1(3), 1(4) give 7,
    /// while the leading space is 5.
    /// </summary>
    internal static unsafe int TextFlowGetTrailingSpace(CTextFlow* TF, CTextFlowExtent* pExtent)
    {
        int num = 0;
        int wordIndex = *(int*)((byte*)pExtent + 12);
        int num2 = *(int*)((byte*)pExtent + 16) + wordIndex;
        if (wordIndex < num2)
        {
            int elementSize = *(int*)((byte*)TF + 454 + 8);
            int data = *(int*)((byte*)TF + 454 + 4);
            do
            {
                byte* word = (byte*)(elementSize * wordIndex + data);
                wordIndex++;
                if (word != null)
                {
                    switch (*(ushort*)(word + 4))
                    {
                        case 0:
                        case 2:
                        case 7:
                            num = 0;
                            break;
                        case 1:
                            num = *(int*)(word + 12) + num;
                            break;
                    }
                }
            }
            while (wordIndex < num2);
        }
        return num;
    }
}
