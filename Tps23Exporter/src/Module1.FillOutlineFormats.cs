/*
 * Reads and writes native structures through raw byte offsets: colour values, fill, outline,
 * shadow and edge-outline formats, a GlobalAlloc-backed dynamic array, a doubly linked list, 1-bit
 * bitmaps that are mirrored in place, database positioning with retries, and the loading and
 * release of document record slots. Most methods take the structure as self and read or write
 * ints, shorts, bytes or floats at fixed offsets, with pointers and handles held as 32-bit ints.
 * Some calls depend on earlier ones. fmq must run before fmx because it sets the flag at offset
 * 390 that fmx checks. fmm must run before fmn and RadiansToDegrees. All CDynamicArray methods
 * keep the handle, locked pointer, count and capacity consistent through ftk. The format setters
 * turn small style codes into pattern, width and colour fields, and fsi then tests an outline for
 * something to draw.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Returns bits 8 to 15 of the 32-bit colour: the int is cut to its low 16 bits, shifted right
    /// by 8 and narrowed to a byte, so 0x00123456 gives 0x34.
    /// </summary>
    internal unsafe static byte fmg(RSolidColor* self)
    {
        return (byte)((ushort)(*(int*)self) >>> 8);
    }

    /// <summary>
    /// Returns the lowest 8 bits of the colour value, so 0x00123456 gives 0x56.
    /// </summary>
    internal unsafe static byte fmh(RSolidColor* self)
    {
        return (byte)(*(int*)self);
    }

    /// <summary>
    /// Copies the iterator's single 32-bit position from rhs and returns self, so it can be chained
    /// like an assignment.
    /// </summary>
    internal unsafe static fi.RArrayIterator* fmi(fi.RArrayIterator* self, fi.RArrayIterator* rhs)
    {
        *(int*)self = *(int*)rhs;
        return self;
    }

    internal unsafe static void fmj(fi.RArrayIterator* self)
    {
    }

    /// <summary>
    /// Sets the iterator's position to the int stored at offset 4 of the container and returns the
    /// iterator.
    /// </summary>
    internal unsafe static fi.RArrayIterator* fmk(fi* self, fi.RArrayIterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)self + 4);
        return iterator;
    }

    /// <summary>
    /// Stores π in apr, computed as twice the arcsine of 1. fmn and RadiansToDegrees use values
    /// derived from it, so this must run first.
    /// </summary>
    internal static void fmm()
    {
        apr = (float)(Math.Asin(1) * 2.0);
    }

    /// <summary>
    /// Derives apt as 2π from apr, so fmm must already have run.
    /// </summary>
    internal static void fmn()
    {
        apt = apr * 2f;
    }

    /// <summary>
    /// Multiplies by 360 / apt in double and narrows the result to float; with apt equal to 2π, an
    /// input of π/2 gives 90.
    /// </summary>
    internal static float RadiansToDegrees(float nRadians)
    {
        return (float)(360.0 / apt * nRadians);
    }

    /// <summary>
    /// Records position at offset 394, then asks the storage manager at offset 260 to cover a range
    /// from position to an end offset. That end offset is built as tableOffset = iqz(storage) +
    /// position and endOffset = jgh(tables) + tableOffset. For example, iqz 16, position 100 and
    /// jgh 40 give tableOffset 116 and endOffset 156. The table manager at offset 334 is positioned
    /// at tableOffset only when the storage call returns 0.
    /// </summary>
    internal unsafe static ERRORCODE fmq(Database* self, int position)
    {
        *(int*)((nint)self + 394) = position;
        ERRORCODE result;
        var storage = (StorageManager*)((nint)self + 260);
        var tables = (TableManager*)((nint)self + 334);
        int tableOffset = iqz(storage) + position;
        int endOffset = jgh(tables) + tableOffset;
        result = iqu(storage, position, endOffset);
        if ((int)result == 0)
        {
            result = jgc(tables, tableOffset);
        }
        *(int*)((nint)self + 390) = 1;
        return result;
    }

    internal unsafe static ERRORCODE fmr(Database* self)
    {
        return jgd((TableManager*)((nint)self + 334));
    }

    /// <summary>
    /// Reads the record at its stored position through the table manager, retrying while the call
    /// returns -24. The storage manager is switched with iqr(…, 1) before the loop and back with
    /// iqr(…, 0) after it, on every path that reaches the loop.
    /// </summary>
    internal unsafe static ERRORCODE fmx(Database* self, DatabaseRecord* record, int read_only)
    {
        // fmq has not run yet, so -1 is returned without touching storage.
        if (*(int*)((nint)self + 390) == 0)
        {
            return (ERRORCODE)(-1);
        }
        var pStorage = (StorageManager*)((nint)self + 260);
        iqr(pStorage, 1);
        // The counter drops before each check, so jgs is called at most 50 times. After the 50th
        // call retries reaches 0 and the loop ends with that last result, which may still be -24.
        var retries = (sbyte)50;
        ERRORCODE result;
        while (true)
        {
            retries = (sbyte)(retries - 1);
            // The record's position is reread from its offset 10 on each attempt.
            int position = *(int*)((nint)record + 10);
            var tables = (TableManager*)((nint)self + 334);
            result = jgs(tables, position, read_only, (sbyte)1);
            if ((int)result != -24)
            {
                break;
            }
            if (retries == 0)
            {
                break;
            }
        }
        iqr(pStorage, 0);
        return result;
    }

    /// <summary>
    /// Passes the record's position from its offset 10 to the table manager at offset 334 and
    /// returns that error code unchanged.
    /// </summary>
    internal unsafe static ERRORCODE fmy(Database* self, DatabaseRecord* record)
    {
        int position = *(int*)((nint)record + 10);
        return jgq((TableManager*)((nint)self + 334), position);
    }

    internal unsafe static int fna(Database* self)
    {
        return *(int*)((nint)self + 316);
    }

    internal unsafe static int fne(CFrameObject* self)
    {
        return *(int*)((nint)self + 416);
    }

    internal unsafe static void fni(CFrameObject* self)
    {
        icw((PMGPageObject*)self);
    }

    internal unsafe static void fnj(CalendarDateObject* self)
    {
        icw((PMGPageObject*)self);
    }

    /// <summary>
    /// Writes the address of the data block at offset 58 into *data as a 32-bit int and returns 100
    /// as its kind. A null data pointer gets 0 and nothing is written.
    /// </summary>
    internal unsafe static short fnk(CalendarDateObject* self, void** data)
    {
        if (data == null)
        {
            return 0;
        }
        *(int*)data = (int)((nint)self + 58);
        return 100;
    }

    /// <summary>
    /// Same as fnk, but reports kind 101 for the same block at offset 58.
    /// </summary>
    internal unsafe static short fnl(CalendarDateObject* self, void** data)
    {
        if (data == null)
        {
            return 0;
        }
        *(int*)data = (int)((nint)self + 58);
        return 101;
    }

    internal unsafe static void fnm(CalendarDateObject* self, CObjectProperties* Properties)
    {
    }

    internal unsafe static int fnn(CalendarDateObject* self, CObjectProperties* Properties)
    {
        return 0;
    }

    /// <summary>
    /// Forwards the box to ifv on the page object passed as data and always returns 1.
    /// </summary>
    internal unsafe static int fno(PBOX* r, void* data)
    {
        ifv((RectPageObject*)data, *r);
        return 1;
    }

    internal unsafe static void foa(ObjectDatabase* self)
    {
        fmp((Database*)self);
    }

    /// <summary>
    /// Copies the handle at offset 8 and the values at offsets 12 and 16 from source, then returns
    /// self. The handle value itself is copied, so both objects then hold the same handle.
    /// </summary>
    internal unsafe static RDeviceDependentBitmapImage* foe(RDeviceDependentBitmapImage* self, RDeviceDependentBitmapImage* source)
    {
        *(int*)((nint)self + 8) = *(int*)((nint)source + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)source + 12);
        *(int*)((nint)self + 12 + 4) = *(int*)((nint)source + 12 + 4);
        return self;
    }

    /// <summary>
    /// Deletes the GDI bitmap whose handle is at offset 8 when that handle is nonzero; the field
    /// keeps its old value afterwards.
    /// </summary>
    internal unsafe static void foi(RDeviceDependentBitmapImage* self)
    {
        var hBitmap = (uint)(*(int*)((nint)self + 8));
        if (hBitmap != 0)
        {
            DeleteObject(hBitmap);
        }
    }

    /// <summary>
    /// Returns the value at offset 12, or 0 when no bitmap handle is held at offset 8.
    /// </summary>
    internal unsafe static uint foj(RDeviceDependentBitmapImage* self)
    {
        if (*(int*)((nint)self + 8) == 0)
        {
            return 0u;
        }
        return (uint)(*(int*)((nint)self + 12));
    }

    /// <summary>
    /// Like foj, but returns the value at offset 16.
    /// </summary>
    internal unsafe static uint fok(RDeviceDependentBitmapImage* self)
    {
        if (*(int*)((nint)self + 8) == 0)
        {
            return 0u;
        }
        return (uint)(*(int*)((nint)self + 16));
    }

    internal unsafe static void fol(RDeviceDependentBitmapImage* self, uint yHandle)
    {
    }

    internal unsafe static void fom(RDeviceDependentBitmapImage* self, RArchive* rArchive)
    {
    }

    internal unsafe static void fon(RDeviceDependentBitmapImage* self, RArchive* rArchive)
    {
    }

    internal unsafe static void foo(RDeviceDependentBitmapImage* self, RDataTransferTarget* rDataTarget, uint yDataFormat)
    {
    }

    internal unsafe static void fop(RDeviceDependentBitmapImage* self, RDataTransferSource* rDataSource, uint yDataFormat)
    {
    }

    /// <summary>
    /// Returns the raw handle at offset 8 with no check, so 0 means no bitmap is held.
    /// </summary>
    internal unsafe static uint foq(RDeviceDependentBitmapImage* self)
    {
        return (uint)(*(int*)((nint)self + 8));
    }

    /// <summary>
    /// Updates the palette flag at offset 20 only when it changes. It then calls jxs on the brush
    /// embedded at offset 12 only if that brush's own handle at its offset 4 is nonzero.
    /// </summary>
    internal unsafe static void fov(CDibPatternBrush* self, int fUsePalette)
    {
        if (*(int*)((nint)self + 20) != fUsePalette)
        {
            *(int*)((nint)self + 20) = fUsePalette;
            var brush = (CDibPatternBrush*)((nint)self + 12);
            if (brush != null && *(int*)((nint)brush + 4) != 0)
            {
                jxs((CGdiObject*)brush);
            }
        }
    }

    /// <summary>
    /// Mirrors each row of a 1-bit-per-pixel bitmap left to right in place. Pixels are packed most
    /// significant bit first, and rows start nRowBytes apart. A width below 2 or a zero height
    /// leaves the data unchanged.
    /// </summary>
    internal unsafe static void xflip(byte* pData, int nWidth, int nHeight, int nRowBytes)
    {
        if (nWidth > 1 && nHeight != 0)
        {
            // For nWidth 10, lastColumn is 9 and the rightmost pixel sits in byte 1 under mask 128
            // >> 1 = 64. Five pairs are swapped: columns 0 and 9, 1 and 8, and so on up to 4 and
            // 5. With an odd width the middle column is never visited and stays in place.
            int lastColumn = nWidth - 1;
            var lastByteOffset = lastColumn >> 3;
            var lastMask = (byte)(128 >> (lastColumn & 7));
            var pairCount = nWidth / 2;
            byte leftMask;
            byte rightMask;
            byte* left;
            byte* right;
            byte leftByte;
            int nColumns;
            do
            {
                leftMask = 128;
                rightMask = lastMask;
                left = pData;
                right = pData + lastByteOffset;
                nColumns = pairCount;
                if (nColumns > 0)
                {
                    do
                    {
                        // Two bits are swapped by toggling both only when they differ; equal bits
                        // already look swapped.
                        int differ = 0;
                        leftByte = *left;
                        if ((leftByte & leftMask) != 0)
                        {
                            differ = 1;
                        }
                        if ((*right & rightMask) != 0)
                        {
                            differ ^= 1;
                        }
                        if (differ != 0)
                        {
                            *left = (byte)(leftByte ^ leftMask);
                            *right = (byte)(*right ^ rightMask);
                        }
                        // The left cursor moves right one bit and steps to the next byte after
                        // passing the lowest bit.
                        leftMask = (byte)(leftMask >> 1);
                        if (leftMask == 0)
                        {
                            leftMask = 128;
                            left++;
                        }
                        // The right cursor moves left one bit and steps to the previous byte after
                        // passing the highest bit.
                        rightMask = (byte)(rightMask << 1);
                        if (rightMask == 0)
                        {
                            rightMask = 1;
                            right--;
                        }
                        nColumns--;
                    }
                    while (nColumns > 0);
                }
                // Both cursors restart from each new row start, so any padding bytes at the end of
                // a row are never touched.
                pData += nRowBytes;
                nHeight--;
            }
            while (nHeight > 0);
        }
    }

    /// <summary>
    /// Mirrors a bitmap top to bottom in place by swapping whole rows of nRowBytes bytes from the
    /// outside in. Fewer than two rows, or a zero stride, leaves the data unchanged.
    /// </summary>
    internal unsafe static void yflip(byte* pData, int nWidth, int nHeight, int nRowBytes)
    {
        if (nHeight > 1 && nRowBytes != 0)
        {
            byte* bottom;
            byte* top = pData;
            // bottom starts at the first byte of the last row.
            bottom = (nHeight - 1) * nRowBytes + pData;
            // After a row swap both pointers have moved one row forward. top is then already at
            // its next row, but bottom must go back two rows to reach the row above the one it
            // just swapped.
            int rewind = nRowBytes * 2;
            do
            {
                if (0 < nRowBytes)
                {
                    var count = nRowBytes;
                    do
                    {
                        var swap = *top;
                        *top = *bottom;
                        top++;
                        *bottom = swap;
                        bottom++;
                        count--;
                    }
                    while ((uint)count > 0u);
                }
                bottom -= rewind;
                // Each pass handles two rows. For nHeight 5, rows 0 and 4 are swapped, then rows 1
                // and 3, and the loop stops with row 2 unchanged.
                nHeight -= 2;
            }
            while (nHeight > 1);
        }
    }

    /// <summary>
    /// Unlinks item from the list. Each item keeps its next pointer at offset 4 and its previous
    /// pointer at offset 8, while the list keeps its head at offset 4, its tail at 8 and its count
    /// at 12. The item must belong to this list, and its own links are left as they were.
    /// </summary>
    internal unsafe static void fpc(tDoubleLinkedList* list, tDoubleLinkedListItem* item)
    {
        var next = (tDoubleLinkedListItem*)(*(int*)((nint)item + 4));
        var previous = (tDoubleLinkedListItem*)(*(int*)((nint)item + 8));
        // No previous item means item was the head, so the head moves on to next.
        if (previous == null)
        {
            *(int*)((nint)list + 4) = (int)next;
        }
        else
        {
            *(int*)((nint)previous + 4) = (int)next;
        }
        // No next item means item was the tail, so the tail moves back to previous.
        if (next == null)
        {
            *(int*)((nint)list + 8) = (int)previous;
        }
        else
        {
            *(int*)((nint)next + 8) = (int)previous;
        }
        *(int*)((nint)list + 12) = *(int*)((nint)list + 12) + -1;
    }

    /// <summary>
    /// Clears the int at offset 56 before handing the record to the base DatabaseRecord step ijl.
    /// </summary>
    internal unsafe static void fpi(FontDataRecord* self)
    {
        *(int*)((nint)self + 56) = 0;
        ijl((DatabaseRecord*)self);
    }

    /// <summary>
    /// Returns the character data of the string object embedded at offset 62 through jxk; fpk and
    /// fpq do the same at offsets 52 and 272 of their records.
    /// </summary>
    internal unsafe static sbyte* fpj(FontDataRecord* self)
    {
        return jxk((ATL.bt*)((nint)self + 62));
    }

    internal unsafe static sbyte* fpk(ObjectLayoutRecord* self)
    {
        return jxk((ATL.bt*)((nint)self + 52));
    }

    /// <summary>
    /// Returns the address of the object list embedded in the record, not a separate object.
    /// </summary>
    internal unsafe static ObjectList* fpl(PageRecord* self)
    {
        return (ObjectList*)((nint)self + 52);
    }

    /// <summary>
    /// Stores the paper id at offset 122, which fpo reads back.
    /// </summary>
    internal unsafe static void fpn(CPaperInfo* self, uint dwID)
    {
        *(int*)((nint)self + 122) = unchecked((int)dwID);
    }

    internal unsafe static uint fpo(CPaperInfo* self)
    {
        return (uint)(*(int*)((nint)self + 122));
    }

    internal unsafe static sbyte* fpq(CTextStyleRecord* self)
    {
        return jxk((ATL.bt*)((nint)self + 272));
    }

    /// <summary>
    /// Releases the record's links. ijt is called for each of the twelve record pointer slots at
    /// offsets 142 to 186. Then the three handles at offsets 810, 814 and 818 are passed to ijj and
    /// zeroed when set, the first with 1 as its second argument and the other two with 0. Zeroing
    /// keeps a repeated call from passing the same handle again.
    /// </summary>
    internal unsafe static void fpw(DocumentRecord* self)
    {
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 142));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 146));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 150));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 154));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 158));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 162));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 166));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 170));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 174));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 178));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 182));
        ijt((DatabaseRecord*)self, (DatabaseRecord**)((nint)self + 186));
        var firstRecord = (uint)(*(int*)((nint)self + 810));
        if (firstRecord != 0)
        {
            ijj(firstRecord, 1);
            *(int*)((nint)self + 810) = 0;
        }
        var secondRecord = (uint)(*(int*)((nint)self + 814));
        if (secondRecord != 0)
        {
            ijj(secondRecord, 0);
            *(int*)((nint)self + 814) = 0;
        }
        var thirdRecord = (uint)(*(int*)((nint)self + 818));
        if (thirdRecord != 0)
        {
            ijj(thirdRecord, 0);
            *(int*)((nint)self + 818) = 0;
        }
    }

    /// <summary>
    /// Loads the linked record into the slot at offset 142 only while that slot is empty, using the
    /// id at offset 88, the value 18 and the flag 1. fpz through fqh do the same for the following
    /// slots, each slot and its id four bytes further on.
    /// </summary>
    internal unsafe static void fpy(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 142);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 88), 18, (sbyte)1);
        }
    }

    internal unsafe static void fpz(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 146);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 92), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqa(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 150);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 96), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqb(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 154);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 100), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqc(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 158);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 104), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqd(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 162);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 108), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqe(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 166);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 112), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqf(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 170);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 116), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqg(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 174);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 120), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqh(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 178);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 124), 18, (sbyte)1);
        }
    }

    /// <summary>
    /// This slot, at offset 182, pairs with the id at offset 130.
    /// </summary>
    internal unsafe static void fqi(DocumentRecord* self)
    {
        var slot = (DocumentRecord*)((nint)self + 182);
        if (*(int*)slot == 0)
        {
            ijs((DatabaseRecord*)self, (DatabaseRecord**)slot, (int*)((nint)self + 130), 18, (sbyte)1);
        }
    }

    internal unsafe static void fqn(RecordArray* self)
    {
        edu((FixArrayConfusion.Array*)self);
    }

    /// <summary>
    /// A page number at or beyond fqs(self) returns null. Otherwise the value from fqt for that
    /// page is passed to fqu, whose list is returned.
    /// </summary>
    internal unsafe static ObjectList* fqv(DocumentRecord* self, uint dwPage)
    {
        if (dwPage < fqs(self))
        {
            return fqu(self, fqt(self, dwPage));
        }
        return null;
    }

    internal unsafe static ERRORCODE fsf(DocumentRecord* self, DatabaseRecord* record)
    {
        return ijo((DatabaseRecord*)self, record);
    }

    internal unsafe static CPaperInfo* fsg(DocumentRecord* self)
    {
        return (CPaperInfo*)(*(int*)((nint)self + 822));
    }

    /// <summary>
    /// True only when jye returns 0 for the two strings.
    /// </summary>
    internal unsafe static bool fsh(ATL.bq* str1, sbyte* psz2)
    {
        return jye(str1, psz2) == 0;
    }

    /// <summary>
    /// Returns 1 only when the style at offset 0 is nonzero, the pattern at offset 8 is not -1, and
    /// the colour at offset 10 is not -2. fug and fuh produce style 0 for their first code, and fub
    /// and fuc use the pair -1 and -2 to mean no fill.
    /// </summary>
    internal unsafe static int fsi(OutlineFormat* self)
    {
        int result;
        if (*(short*)self != 0 && *(short*)((nint)self + 8) != unchecked((short)(-1)) && *(int*)((nint)self + 10) != -2)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Copies the name of the outline path record referenced at offset 408 into buffer. The record
    /// is fetched through fmw using the handle at offset 14 and kind 15, released with ijj after
    /// copying, and 1 is returned. An id of 0 or less, or a failed lookup, returns 0 and leaves
    /// buffer alone.
    /// </summary>
    internal unsafe static int fst(DrawingObject* self, sbyte* buffer, short size, short max_width)
    {
        int recordId = *(int*)((nint)self + 408);
        if (recordId > 0)
        {
            OutlinePathRecord* pathRecord;
            pathRecord = (OutlinePathRecord*)fmw(*(int*)((nint)self + 14), recordId, 0, 15, 0);
            if (pathRecord != null)
            {
                strncpy(buffer, jxk((ATL.bt*)((nint)pathRecord + 52)), (uint)size);
                ijj((DatabaseRecord*)pathRecord, 0);
                // strncpy adds no terminator when the source fills all size bytes, so the last
                // byte is forced to 0; size must therefore be at least 1.
                buffer[size - 1] = 0;
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Pushes each stored drawing attribute, from offset 452 to 492, into Properties through its
    /// own setter, passing 1 as the last argument every time.
    /// </summary>
    internal unsafe static void fsw(DrawingObject* self, CObjectProperties* Properties)
    {
        ibi(Properties, *(short*)((nint)self + 452), 1);
        icm(Properties, *(short*)((nint)self + 454), 1);
        ici(Properties, (uint)(*(int*)((nint)self + 456)), 1);
        ick(Properties, (uint)(*(int*)((nint)self + 460)), 1);
        ibk(Properties, *(short*)((nint)self + 464), 1);
        ibm(Properties, *(short*)((nint)self + 466), 1);
        ibo(Properties, *(int*)((nint)self + 468), 1);
        ibq(Properties, *(short*)((nint)self + 472), 1);
        ibs(Properties, (uint)(*(int*)((nint)self + 474)), 1);
        ibu(Properties, *(short*)((nint)self + 478), 1);
        ibw(Properties, *(short*)((nint)self + 480), 1);
        iby(Properties, *(int*)((nint)self + 482), 1);
        ica(Properties, *(int*)((nint)self + 486), 1);
        icc(Properties, *(short*)((nint)self + 490), 1);
        ice(Properties, (uint)(*(int*)((nint)self + 492)), 1);
    }

    /// <summary>
    /// Computes a size for the outline path that keeps its aspect ratio. Width and height come from
    /// the bounding box at offset 58 of the path record. The longer side becomes 235929600, and the
    /// shorter one is scaled against it by MulDivFixed. Returns 0 when there is no record or when
    /// either side is 0.
    /// </summary>
    internal unsafe static int fta(DrawingObject* self, PPNT* p)
    {
        int width;
        int height;
        OutlinePathRecord* pathRecord;
        var recordId = *(int*)((nint)self + 408);
        if (recordId > 0)
        {
            pathRecord = (OutlinePathRecord*)fmw(*(int*)((nint)self + 14), recordId, 0, 15, 0);
            if (pathRecord != null)
            {
                var bounds = (BBOX*)((nint)pathRecord + 58);
                width = *(int*)((nint)bounds + 8) - *(int*)bounds;
                height = *(int*)((nint)bounds + 12) - *(int*)((nint)bounds + 4);
                // The record is released here because only the two side lengths are needed from
                // this point on.
                ijj((DatabaseRecord*)pathRecord, 0);
                if (width != 0 && height != 0)
                {
                    if (width < height)
                    {
                        width = MulDivFixed(width, 235929600, height);
                        height = 235929600;
                    }
                    else
                    {
                        height = MulDivFixed(height, 235929600, width);
                        width = 235929600;
                    }
                    *(int*)p = (ushort)((uint)(width + 32768) >> 16);
                    *(int*)((nint)p + 4) = (ushort)((uint)(height + 32768) >> 16);
                    return 1;
                }
            }
        }
        return 0;
    }

    internal unsafe static void ftd(NonComponentObjectState* self)
    {
        iev((PMGPageObjectState*)self);
    }

    /// <summary>
    /// Returns the base pointer at offset 8 plus dwIndex times the element size at offset 12; with
    /// size 8 and index 3 that is base + 24. The index is not compared with the count, and the base
    /// is valid only while the block is locked.
    /// </summary>
    internal unsafe static void* ftg(CDynamicArray* self, uint dwIndex)
    {
        return (void*)(*(int*)((nint)self + 12) * (int)dwIndex + *(int*)((nint)self + 8));
    }

    /// <summary>
    /// Resizes the block to hold dwCount elements, clamped to the maximum at offset 28. Offset 4
    /// holds the memory handle, 8 the locked pointer, 12 the element size, 16 the used count and 20
    /// the capacity. Nothing happens when the capacity already equals dwCount.
    /// </summary>
    internal unsafe static void ftk(CDynamicArray* self, uint dwCount)
    {
        var maxCount = (uint)(*(int*)((nint)self + 28));
        if (dwCount > maxCount)
        {
            dwCount = maxCount;
        }
        if (*(int*)((nint)self + 20) != (int)dwCount)
        {
            // For element size 8 and dwCount 10 this is 80 bytes; a zero element size or a zero
            // count frees the block instead.
            var byteCount = (uint)(*(int*)((nint)self + 12)) * dwCount;
            if (byteCount == 0)
            {
                var hMemory = (uint)(*(int*)((nint)self + 4));
                if (hMemory != 0)
                {
                    // A block is unlocked before it is freed, and the stale pointer is cleared.
                    if (*(int*)((nint)self + 8) != 0)
                    {
                        GlobalUnlock(hMemory);
                        *(int*)((nint)self + 8) = 0;
                    }
                    GlobalFree(*(int*)((nint)self + 4));
                    *(int*)((nint)self + 4) = 0;
                }
                *(int*)((nint)self + 4) = 0;
                *(int*)((nint)self + 8) = 0;
                *(int*)((nint)self + 16) = 0;
                *(int*)((nint)self + 20) = 0;
            }
            else
            {
                var hMemory = (uint)(*(int*)((nint)self + 4));
                // With no block yet, a movable block is allocated with GlobalAlloc flag 2
                // (GMEM_MOVEABLE), and the used count starts at 0.
                if (hMemory == 0)
                {
                    *(int*)((nint)self + 4) = GlobalAlloc(2u, byteCount);
                    *(int*)((nint)self + 16) = 0;
                    *(int*)((nint)self + 20) = (int)dwCount;
                }
                else
                {
                    // The block must be unlocked before GlobalReAlloc can move it.
                    if (*(int*)((nint)self + 8) != 0)
                    {
                        GlobalUnlock(hMemory);
                        *(int*)((nint)self + 8) = 0;
                    }
                    // When GlobalReAlloc returns null, the old handle and capacity are kept. The
                    // used count at offset 16 is never changed on this path.
                    var hResized = GlobalReAlloc(*(int*)((nint)self + 4), byteCount, 2u);
                    if ((byte*)hResized != null)
                    {
                        *(int*)((nint)self + 4) = (int)hResized;
                        // The capacity at offset 20 follows the new block size, whether it grew
                        // or shrank.
                        if (dwCount != (uint)(*(int*)((nint)self + 20)))
                        {
                            *(int*)((nint)self + 20) = unchecked((int)dwCount);
                        }
                    }
                }
                // Whichever block is now held is locked again, so the pointer at offset 8 is valid
                // for ftg and ftq.
                var hCurrent = (uint)(*(int*)((nint)self + 4));
                if (hCurrent != 0)
                {
                    *(int*)((nint)self + 8) = (int)(GlobalLock(hCurrent));
                }
            }
        }
    }

    /// <summary>
    /// Sets the used count directly without checking it against the capacity.
    /// </summary>
    internal unsafe static void ftl(CDynamicArray* self, uint dwCount)
    {
        *(int*)((nint)self + 16) = unchecked((int)dwCount);
    }

    internal unsafe static uint ftn(CDynamicArray* self)
    {
        return (uint)(*(int*)((nint)self + 16));
    }

    /// <summary>
    /// Frees the block and resets the handle, pointer, count and capacity through ftk with a count
    /// of zero.
    /// </summary>
    internal unsafe static void fto(CDynamicArray* self)
    {
        ftk(self, 0u);
    }

    /// <summary>
    /// Takes over pArray's block when both arrays share the element size and the values at offsets
    /// 24 and 28. self's own block is freed first, then the handle, pointer, count and capacity are
    /// moved over. pArray is left empty, so only self holds the block afterwards. Returns 1 on a
    /// move and 0 otherwise, including for a null pArray.
    /// </summary>
    internal unsafe static int ftp(CDynamicArray* self, CDynamicArray* pArray)
    {
        int moved = 0;
        if (pArray != null && *(int*)((nint)self + 12) == *(int*)((nint)pArray + 12) && *(int*)((nint)self + 24) == *(int*)((nint)pArray + 24) && *(int*)((nint)self + 28) == *(int*)((nint)pArray + 28))
        {
            ftk(self, 0u);
            *(int*)((nint)self + 4) = *(int*)((nint)pArray + 4);
            *(int*)((nint)self + 8) = *(int*)((nint)pArray + 8);
            *(int*)((nint)self + 16) = *(int*)((nint)pArray + 16);
            *(int*)((nint)self + 20) = *(int*)((nint)pArray + 20);
            *(int*)((nint)pArray + 4) = 0;
            *(int*)((nint)pArray + 8) = 0;
            *(int*)((nint)pArray + 16) = 0;
            *(int*)((nint)pArray + 20) = 0;
            moved = 1;
        }
        return moved;
    }

    /// <summary>
    /// Frees self's block and copies the element size and the values at offsets 24 and 28 from
    /// pArray. It then passes pArray's data pointer and used count to ftm and returns ftm's result;
    /// pArray itself is not changed.
    /// </summary>
    internal unsafe static int ftq(CDynamicArray* self, CDynamicArray* pArray)
    {
        ftk(self, 0u);
        *(int*)((nint)self + 12) = *(int*)((nint)pArray + 12);
        *(int*)((nint)self + 24) = *(int*)((nint)pArray + 24);
        *(int*)((nint)self + 28) = *(int*)((nint)pArray + 28);
        return ftm(self, *(int*)((nint)pArray + 8), (uint)(*(int*)((nint)pArray + 16)));
    }

    /// <summary>
    /// Default settings: outline off, width 1, and black colour set through eos.
    /// </summary>
    internal unsafe static REdgeOutlineSettings* ftv(REdgeOutlineSettings* self)
    {
        *(sbyte*)self = 0;
        *(float*)((nint)self + 4) = 1f;
        eos((RSolidColor*)((nint)self + 8), (uint)EColors.kBlack);
        return self;
    }

    /// <summary>
    /// Copies the on flag, width and colour from rhs.
    /// </summary>
    internal unsafe static REdgeOutlineSettings* ftv(REdgeOutlineSettings* self, REdgeOutlineSettings* rhs)
    {
        *(byte*)self = *(byte*)rhs;
        *(float*)((nint)self + 4) = *(float*)((nint)rhs + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)rhs + 8);
        return self;
    }

    /// <summary>
    /// Turns the outline on with the integer width converted to float and the colour copied from
    /// rcEdgeOulineColor.
    /// </summary>
    internal unsafe static REdgeOutlineSettings* ftv(REdgeOutlineSettings* self, int nEdgeOutlineWidth, RSolidColor* rcEdgeOulineColor)
    {
        *(sbyte*)self = unchecked((sbyte)1);
        *(float*)((nint)self + 4) = nEdgeOutlineWidth;
        *(int*)((nint)self + 8) = *(int*)rcEdgeOulineColor;
        return self;
    }

    /// <summary>
    /// Sets the on flag from edgeOutlineOn, with width 1 and the raw colour value 4.
    /// </summary>
    internal unsafe static REdgeOutlineSettings* ftv(REdgeOutlineSettings* self, byte edgeOutlineOn)
    {
        *(byte*)self = edgeOutlineOn;
        *(float*)((nint)self + 4) = 1f;
        *(int*)((nint)self + 8) = 4;
        return self;
    }

    /// <summary>
    /// Copies the three fields from rhs unless both pointers name the same settings, and returns
    /// self.
    /// </summary>
    internal unsafe static REdgeOutlineSettings* ftw(REdgeOutlineSettings* self, REdgeOutlineSettings* rhs)
    {
        if (rhs != self)
        {
            *(byte*)self = *(byte*)rhs;
            *(float*)((nint)self + 4) = *(float*)((nint)rhs + 4);
            *(int*)((nint)self + 8) = *(int*)((nint)rhs + 8);
        }
        return self;
    }

    /// <summary>
    /// Returns 1 when the on flag, width and colour all match. Width is compared as a float, so two
    /// NaN widths do not match, yet the same pointer always returns 1.
    /// </summary>
    internal unsafe static byte ftx(REdgeOutlineSettings* self, REdgeOutlineSettings* rhs)
    {
        byte equal;
        if (rhs != self)
        {
            var enabled = *(byte*)self;
            if (enabled == *(byte*)rhs)
            {
                var width = *(float*)((nint)self + 4);
                if (width == *(float*)((nint)rhs + 4))
                {
                    if (*(int*)((nint)self + 8) == *(int*)((nint)rhs + 8))
                    {
                        equal = 1;
                    }
                    else
                    {
                        equal = 0;
                    }
                }
                else
                {
                    equal = 0;
                }
            }
            else
            {
                equal = 0;
            }
        }
        else
        {
            equal = 1;
        }
        return equal;
    }

    /// <summary>
    /// The inverse of ftx: returns 1 when any of the three fields differ, and 0 for the same
    /// pointer.
    /// </summary>
    internal unsafe static byte fty(REdgeOutlineSettings* self, REdgeOutlineSettings* rhs)
    {
        byte result;
        byte differs;
        if (rhs != self)
        {
            var enabled = *(byte*)self;
            if (enabled == *(byte*)rhs)
            {
                var width = *(float*)((nint)self + 4);
                if (width == *(float*)((nint)rhs + 4))
                {
                    if (*(int*)((nint)self + 8) == *(int*)((nint)rhs + 8))
                    {
                        differs = 0;
                    }
                    else
                    {
                        differs = 1;
                    }
                }
                else
                {
                    differs = 1;
                }
            }
            else
            {
                differs = 1;
            }
            result = differs;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Colours compare by their whole 32-bit value; ftz returns 1 when they differ, and fua returns
    /// 1 when they are equal.
    /// </summary>
    internal unsafe static byte ftz(RSolidColor* self, RSolidColor* rhs)
    {
        byte differs;
        differs = ((*(int*)self != *(int*)rhs) ? ((byte)1) : ((byte)0));
        return differs;
    }

    internal unsafe static byte fua(RSolidColor* self, RSolidColor* rhs)
    {
        return (byte)((*(int*)self == *(int*)rhs) ? 1u : 0u);
    }

    internal unsafe static RSolidColor* eos(RSolidColor* self, uint color)
    {
        *(int*)self = unchecked((int)color);
        return self;
    }

    /// <summary>
    /// A negative old style becomes pattern -1 with colour -2, the no-fill pair; any other style is
    /// stored as the pattern together with OldColor.
    /// </summary>
    internal unsafe static void fub(FillFormatV1* self, int nOldStyle, uint OldColor)
    {
        if (nOldStyle < 0)
        {
            *(short*)self = -1;
            *(int*)((nint)self + 2) = -2;
        }
        else
        {
            *(short*)self = unchecked((short)nOldStyle);
            *(int*)((nint)self + 2) = unchecked((int)OldColor);
        }
    }

    /// <summary>
    /// Type 0 sets the no-fill pair, and type 1 sets pattern 0 with Color; any other type leaves
    /// the format as it was.
    /// </summary>
    internal unsafe static void fuc(FillFormatV1* self, int nType, uint Color)
    {
        if (nType != 0)
        {
            if (nType == 1)
            {
                *(short*)self = 0;
                *(int*)((nint)self + 2) = unchecked((int)Color);
            }
        }
        else
        {
            *(short*)self = -1;
            *(int*)((nint)self + 2) = -2;
        }
    }

    internal unsafe static void fud(FillFormatV1* self, short nPattern, uint Color)
    {
        *(short*)self = nPattern;
        *(int*)((nint)self + 2) = unchecked((int)Color);
    }

    /// <summary>
    /// This fill layout holds the pattern at offset 0, the type at 2, the colour at 4 and the blend
    /// at 8. Type 0 gives no fill, type 1 a colour with blend -1, and types 2 and 3 a colour with
    /// Blend. Other types leave the fields alone, but the type is written in every case, so nType 7
    /// is stored next to the old pattern and colours.
    /// </summary>
    internal unsafe static void fue(FillFormatV2* self, int nType, uint Color, uint Blend)
    {
        switch (nType)
        {
        case 0:
            *(short*)self = -1;
            *(int*)((nint)self + 4) = -2;
            *(int*)((nint)self + 8) = -1;
            break;
        case 1:
            *(short*)self = 0;
            *(int*)((nint)self + 4) = unchecked((int)Color);
            *(int*)((nint)self + 8) = -1;
            break;
        case 2:
        case 3:
            *(short*)self = 0;
            *(int*)((nint)self + 4) = unchecked((int)Color);
            *(int*)((nint)self + 8) = unchecked((int)Blend);
            break;
        }
        *(short*)((nint)self + 2) = unchecked((short)nType);
    }

    /// <summary>
    /// Copies the version 1 pattern and colour. The type becomes 1 when a pattern is set and 0 when
    /// the pattern is -1. The blend at offset 8 is not written.
    /// </summary>
    internal unsafe static FillFormatV2* fuf(FillFormatV2* self, FillFormatV1* ff)
    {
        *(short*)self = *(short*)ff;
        *(int*)((nint)self + 4) = *(int*)((nint)ff + 2);
        short fillType;
        int hasFill;
        if (*(short*)self != -1)
        {
            hasFill = 1;
        }
        else
        {
            hasFill = 0;
        }
        fillType = (short)hasFill;
        *(short*)((nint)self + 2) = fillType;
        return self;
    }

    /// <summary>
    /// Maps an old outline style code to the style at offset 0, the short at offset 2 and the width
    /// at offset 4; code 0 and unknown codes set style 0 only. Every code also resets the pattern
    /// at offset 8 to 0 and stores OldColor at offset 10.
    /// </summary>
    internal unsafe static void fug(OutlineFormat* self, int nOldStyle, uint OldColor)
    {
        switch (nOldStyle)
        {
        case 0:
            *(short*)self = 0;
            break;
        case 1:
            *(short*)self = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        case 2:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 786;
            break;
        case 3:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 1146;
            break;
        case 4:
            *(short*)self = 4;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        case 5:
            *(short*)self = 5;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        case 6:
            *(short*)self = 6;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        default:
            *(short*)self = 0;
            break;
        }
        *(short*)((nint)self + 8) = 0;
        *(int*)((nint)self + 10) = unchecked((int)OldColor);
    }

    /// <summary>
    /// Maps a type code to the same three fields as fug. Types 1, 6 and 7 take lWidth, types 2, 4
    /// and 5 use fixed widths, and types 8 to 10 use styles 4 to 6 with width 0. Type 3, or any
    /// code outside 0 to 10, changes nothing. Pattern and colour are left to fui.
    /// </summary>
    internal unsafe static void fuh(OutlineFormat* self, int nType, int lWidth)
    {
        switch (nType)
        {
        case 0:
            *(short*)self = 0;
            break;
        case 1:
            *(short*)self = 1;
            *(int*)((nint)self + 4) = lWidth;
            break;
        case 2:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 491;
            break;
        case 3:
            break;
        case 4:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 786;
            break;
        case 5:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 1146;
            break;
        case 6:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 0;
            *(int*)((nint)self + 4) = lWidth;
            break;
        case 7:
            *(short*)self = -1;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = lWidth;
            break;
        case 8:
            *(short*)self = 4;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        case 9:
            *(short*)self = 5;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        case 10:
            *(short*)self = 6;
            *(short*)((nint)self + 2) = 1;
            *(int*)((nint)self + 4) = 0;
            break;
        }
    }

    /// <summary>
    /// Sets the pattern at offset 8 and the colour at offset 10, the two fields fsi checks against
    /// -1 and -2.
    /// </summary>
    internal unsafe static void fui(OutlineFormat* self, short nPattern, uint Color)
    {
        *(short*)((nint)self + 8) = nPattern;
        *(int*)((nint)self + 10) = unchecked((int)Color);
    }

    /// <summary>
    /// Style 0 writes 0 at offset 0. Styles 1 to 4 call fuk with 1280 and halve the colour, while
    /// styles 5 to 8 call fuk and keep the colour. Every code then resets the pattern at offset 12
    /// and stores the colour at offset 14.
    /// </summary>
    internal unsafe static void fuj(ShadowFormat* self, int nOldStyle, uint OldColor)
    {
        if (nOldStyle == 0)
        {
            *(short*)self = 0;
        }
        else if ((uint)(nOldStyle - 1) <= 3u)
        {
            // Casting nOldStyle - 1 to unsigned lets one test cover 1 to 4, because negative codes
            // wrap to large values.
            fuk(self, nOldStyle, 1280u);
            var upperByte = (byte)(OldColor >> 16);
            var lowerByte = (byte)(OldColor >> 8);
            var bottomByte = (byte)OldColor;
            var topByte = (byte)(OldColor >> 24);
            // When the top byte is 0, each of the lower three bytes is halved, so 0x00C86432
            // becomes 0x00643219; otherwise only the top byte is halved and the others are kept.
            if (topByte == 0)
            {
                upperByte = (byte)(upperByte >> 1);
                lowerByte = (byte)(lowerByte >> 1);
                bottomByte = (byte)(bottomByte >> 1);
            }
            else
            {
                topByte = (byte)(topByte >> 1);
            }
            // The four bytes are joined back in their original order.
            OldColor = ((topByte * 256u + upperByte) * 256u + lowerByte) * 256u + bottomByte;
        }
        else if ((uint)(nOldStyle - 5) <= 3u)
        {
            fuk(self, nOldStyle, 1280u);
        }
        *(short*)((nint)self + 12) = 0;
        *(int*)((nint)self + 14) = unchecked((int)OldColor);
    }
}
