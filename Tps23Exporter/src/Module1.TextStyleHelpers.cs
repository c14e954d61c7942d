/*
 * Helpers that work on raw structures through fixed byte offsets, with pointers held as 32-bit
 * ints. They cover equality tests for vignette settings and 16-bit characters, a string-array
 * search, iterator arithmetic built from repeated hmx and hmy steps, and field copies for
 * synchronization objects. They also keep stream and storage bookkeeping and a lock count that
 * StorageManager keeps next to a semaphore at offset 28. Most text-style attributes have Apply,
 * Extract, Matches, IsDefined and Undefine methods: -1 in a field, or bit 256 or 512 in the flags
 * short at offset 20, marks undefined, while face and font use 0. InitPi must run before
 * InitTwoPi, which reads its result.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Returns 1 when both pointers name the same object, or when the signed byte at offset 0 and
    /// the float at offset 4 are equal. Widening the float to double keeps the test exact, and a
    /// NaN never compares equal, so two distinct settings holding NaN count as different.
    /// </summary>
    internal static unsafe byte SoftVignetteSettingsEqual(RSoftVignetteSettings* self, RSoftVignetteSettings* rhs)
    {
        byte result;
        if (rhs != self)
        {
            if (*(sbyte*)self == *(sbyte*)rhs && (double)(*(float*)((nint)self + 4)) == (double)(*(float*)((nint)rhs + 4)))
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Exact negation of SoftVignetteSettingsEqual over the same two fields, so for any pair one of
    /// them returns 1 and the other 0.
    /// </summary>
    internal static unsafe byte SoftVignetteSettingsNotEqual(RSoftVignetteSettings* self, RSoftVignetteSettings* rhs)
    {
        byte result;
        if (rhs != self)
        {
            if (*(sbyte*)self == *(sbyte*)rhs && (double)(*(float*)((nint)self + 4)) == (double)(*(float*)((nint)rhs + 4)))
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Linear search returning the first index whose element compares equal to pName, or -1 when
    /// nothing matches or the count at offset 8 is zero or negative. compareType 0 compares with
    /// jye and any other value with jze; a compare result of 0 counts as a match.
    /// </summary>
    internal static unsafe int StringArrayFind(CMlsStringArray* self, sbyte* pName, CMlsStringArray.CompareTypes compareType)
    {
        int index;
        // The loop bound is read once before the search starts.
        int count = *(int*)((nint)self + 8);
        index = 0;
        while (index < count)
        {
            if (index < 0 || index >= *(int*)((nint)self + 8))
            {
                AfxThrowInvalidArgException();
                return (compareType == 0) ? index : -1;
            }
            // Elements are 32-bit pointers in an array whose address is held as an int at offset
            // 4, so element i sits at base + i * 4; index 3, for example, reads the pointer at
            // base + 12.
            sbyte* element = (sbyte*)((nint)(index * 4) + *(int*)((nint)self + 4));
            int matched;
            if (compareType == 0)
            {
                matched = ((jye(element, pName) == 0) ? 1 : 0);
            }
            else
            {
                matched = ((jze(element, pName) == 0) ? 1 : 0);
            }
            if (matched != 0)
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    internal static unsafe void SplitArrayCleanup(FixArrayConfusion.SplitArray* self)
    {
    }

    /// <summary>
    /// Passes the address of inq to _atexit_m; no other method in this class refers to inq.
    /// </summary>
    internal static unsafe void RegisterAtExit()
    {
        _atexit_m(&inq);
    }

    /// <summary>
    /// Math.Asin(1) is pi/2, so doubling it gives pi, which is rounded to float and stored in cwl.
    /// </summary>
    internal static void InitPi()
    {
        cwl = (float)(Math.Asin((double)1f) * 2.0);
    }

    /// <summary>
    /// Reads cwl, so InitPi must run first or cuq is built from whatever cwl holds at that moment.
    /// </summary>
    internal static void InitTwoPi()
    {
        cuq = cwl * 2.0f;
    }

    /// <summary>
    /// Copies only the 16-bit character code and returns self, so assignments can be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RCharacter* CharacterAssign(RCharacter* self, RCharacter* bch)
    {
        *(short*)self = *(short*)bch;
        return self;
    }

    /// <summary>
    /// Keeps the low 16 bits of ch, so 0x10041 is stored as 0x0041.
    /// </summary>
    internal static unsafe RCharacter* CharacterAssignCode(RCharacter* self, int ch)
    {
        *(short*)self = (short)ch;
        return self;
    }

    internal static unsafe byte CharacterEquals(RCharacter* self, RCharacter* character)
    {
        byte result = (byte)((*(short*)self == *(short*)character) ? 1 : 0);
        return result;
    }

    /// <summary>
    /// Compares as unsigned 16-bit values, so only the low 16 bits of ch count: 0x10041 equals a
    /// stored 0x0041, and -1 equals a stored 0xFFFF.
    /// </summary>
    internal static unsafe byte CharacterEquals(RCharacter* self, int ch)
    {
        byte result = (byte)((*(ushort*)self == (ushort)ch) ? 1 : 0);
        return result;
    }

    /// <summary>
    /// Mirror of the two-character CharacterEquals; returns 1 when the 16-bit codes differ.
    /// </summary>
    internal static unsafe byte CharacterNotEquals(RCharacter* self, RCharacter* character)
    {
        byte result;
        byte differs;
        if (*(short*)self == *(short*)character)
        {
            differs = 0;
        }
        else
        {
            differs = 1;
        }
        result = differs;
        return result;
    }

    /// <summary>
    /// Compares through short rather than ushort, which gives the same answer on the low 16 bits,
    /// so this stays the exact opposite of the int overload of CharacterEquals for any ch.
    /// </summary>
    internal static unsafe byte CharacterNotEquals(RCharacter* self, int ch)
    {
        byte result;
        byte differs;
        if (*(short*)self == (short)ch)
        {
            differs = 0;
        }
        else
        {
            differs = 1;
        }
        result = differs;
        return result;
    }

    internal static unsafe byte CharacterIsValid(RCharacter* self)
    {
        return 1;
    }

    /// <summary>
    /// The read is unsigned, so every code from 128 to 65535 reports 0.
    /// </summary>
    internal static unsafe byte CharacterIsAscii(RCharacter* self)
    {
        byte result = (byte)((*(ushort*)self < 128) ? 1 : 0);
        return result;
    }

    /// <summary>
    /// These ctype wrappers pass the full 16-bit code and narrow the int result to byte by
    /// truncation, so only the low 8 bits of the ctype result reach the caller.
    /// </summary>
    internal static unsafe byte CharacterIsControl(RCharacter* self)
    {
        return (byte)iscntrl(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsPrintable(RCharacter* self)
    {
        return (byte)isprint(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsGraphic(RCharacter* self)
    {
        return (byte)isgraph(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsSpace(RCharacter* self)
    {
        return (byte)isspace(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsPunctuation(RCharacter* self)
    {
        return (byte)ispunct(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsAlpha(RCharacter* self)
    {
        return (byte)isalpha(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsDigit(RCharacter* self)
    {
        return (byte)isdigit(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsAlphaNumeric(RCharacter* self)
    {
        return (byte)isalnum(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsHexDigit(RCharacter* self)
    {
        return (byte)isxdigit(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsUpper(RCharacter* self)
    {
        return (byte)isupper(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsLower(RCharacter* self)
    {
        return (byte)islower(*(ushort*)self);
    }

    internal static unsafe byte CharacterIsExtendedCategoryA(RCharacter* self)
    {
        return 0;
    }

    internal static unsafe byte CharacterIsExtendedCategoryB(RCharacter* self)
    {
        return 0;
    }

    internal static unsafe byte CharacterIsExtendedCategoryC(RCharacter* self)
    {
        return 0;
    }

    /// <summary>
    /// Tests the byte at offset 1 of the 16-bit code. On a little-endian host that is the high
    /// byte, so codes 0x0000 to 0x00FF count as single-byte and 0x0100 does not.
    /// </summary>
    internal static unsafe byte CharacterIsSingleByte(RCharacter* self)
    {
        byte result;
        byte singleByte;
        if (*(byte*)((nint)self + 1) == 0)
        {
            singleByte = 1;
        }
        else
        {
            singleByte = 0;
        }
        result = singleByte;
        return result;
    }

    internal static unsafe byte CharacterIsLeadByte(RCharacter* self)
    {
        return 0;
    }

    internal static unsafe byte CharacterIsTrailByte(RCharacter* self)
    {
        return 0;
    }

    internal static unsafe int CharacterLength(RCharacter* self)
    {
        return 1;
    }

    /// <summary>
    /// Copies the three ints of self into result before calling hmx on self, so result keeps the
    /// position from before the step and only self moves. postfix only selects this overload and is
    /// never read.
    /// </summary>
    internal static unsafe RMBCStringIterator* IteratorPostDecrement(RMBCStringIterator* self, RMBCStringIterator* result, int postfix)
    {
        *(int*)result = *(int*)self;
        *(int*)((nint)result + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)result + 8) = *(int*)((nint)self + 8);
        hmx(self);
        return result;
    }

    /// <summary>
    /// Same as IteratorPostDecrement, except that self is stepped with hmy.
    /// </summary>
    internal static unsafe RMBCStringIterator* IteratorPostIncrement(RMBCStringIterator* self, RMBCStringIterator* result, int postfix)
    {
        *(int*)result = *(int*)self;
        *(int*)((nint)result + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)result + 8) = *(int*)((nint)self + 8);
        hmy(self);
        return result;
    }

    /// <summary>
    /// Moves self in place and returns it. A positive n makes n calls to hmy, a negative n makes
    /// |n| calls to hmx, and 0 makes none; for example, n = -2 runs hmx twice.
    /// </summary>
    internal static unsafe RMBCStringIterator* IteratorAdvance(RMBCStringIterator* self, int n)
    {
        int count;
        if (n >= 0)
        {
            if (n > 0)
            {
                do
                {
                    n--;
                    hmy(self);
                }
                while (n > 0);
            }
        }
        else
        {
            // For int.MinValue the negation stays negative in unchecked arithmetic, so the count >
            // 0 test skips the loop and no step is taken.
            count = -n;
            n = count;
            if (count > 0)
            {
                do
                {
                    n--;
                    hmx(self);
                }
                while (n > 0);
            }
        }
        return self;
    }

    /// <summary>
    /// Leaves self untouched. It copies self into result, then steps result with hmx n times, or
    /// with hmy |n| times when n is negative, which is the reverse of IteratorAdd's direction.
    /// </summary>
    internal static unsafe RMBCStringIterator* IteratorSubtract(RMBCStringIterator* self, RMBCStringIterator* result, int n)
    {
        *(int*)result = *(int*)self;
        *(int*)((nint)result + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)result + 8) = *(int*)((nint)self + 8);
        int remaining = n;
        if (n >= 0)
        {
            if (n > 0)
            {
                do
                {
                    remaining--;
                    hmx(result);
                }
                while (remaining > 0);
            }
        }
        else
        {
            int count = -n;
            remaining = count;
            if (count > 0)
            {
                do
                {
                    remaining--;
                    hmy(result);
                }
                while (remaining > 0);
            }
        }
        return result;
    }

    /// <summary>
    /// Same copy-then-step pattern as IteratorSubtract with the directions swapped. For n = 3 it
    /// copies self and calls hmy on result three times; n = 0 returns a plain copy.
    /// </summary>
    internal static unsafe RMBCStringIterator* IteratorAdd(RMBCStringIterator* self, RMBCStringIterator* result, int n)
    {
        *(int*)result = *(int*)self;
        *(int*)((nint)result + 4) = *(int*)((nint)self + 4);
        *(int*)((nint)result + 8) = *(int*)((nint)self + 8);
        int remaining = n;
        if (n >= 0)
        {
            if (n > 0)
            {
                do
                {
                    remaining--;
                    hmy(result);
                }
                while (remaining > 0);
            }
        }
        else
        {
            int count = -n;
            remaining = count;
            if (count > 0)
            {
                do
                {
                    remaining--;
                    hmx(result);
                }
                while (remaining > 0);
            }
        }
        return result;
    }

    /// <summary>
    /// Copies no fields and returns self, so the target keeps all of its own contents.
    /// </summary>
    internal static unsafe RLockableObject* LockableObjectAssign(RLockableObject* self, RLockableObject* other)
    {
        return self;
    }

    /// <summary>
    /// Copies only the int at offset 4 and the byte at offset 8. The first four bytes of self keep
    /// their value, so whatever sits there stays with the target object.
    /// </summary>
    internal static unsafe RWaitableObject* WaitableObjectAssign(RWaitableObject* self, RWaitableObject* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(sbyte*)((nint)self + 8) = *(sbyte*)((nint)other + 8);
        return self;
    }

    /// <summary>
    /// Event, mutex and semaphore assignment use the same two-field copy as WaitableObjectAssign.
    /// </summary>
    internal static unsafe REvent* EventAssign(REvent* self, REvent* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(sbyte*)((nint)self + 8) = *(sbyte*)((nint)other + 8);
        return self;
    }

    internal static unsafe RMutex* MutexAssign(RMutex* self, RMutex* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(sbyte*)((nint)self + 8) = *(sbyte*)((nint)other + 8);
        return self;
    }

    internal static unsafe RSemaphore* SemaphoreAssign(RSemaphore* self, RSemaphore* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(sbyte*)((nint)self + 8) = *(sbyte*)((nint)other + 8);
        return self;
    }

    /// <summary>
    /// Adds the int at offset 12 to the two fields that the other assignments copy.
    /// </summary>
    internal static unsafe RThread* ThreadAssign(RThread* self, RThread* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(sbyte*)((nint)self + 8) = *(sbyte*)((nint)other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)other + 12);
        return self;
    }

    /// <summary>
    /// Returns the stream pointer held as a 32-bit int at offset 4; a value of 0 gives a null
    /// pointer.
    /// </summary>
    internal static unsafe RStream* StorageGetStream(RStorage* self)
    {
        return (RStream*)(*(int*)((nint)self + 4));
    }

    /// <summary>
    /// Returns one fixed tag value on every call.
    /// </summary>
    internal static EPlatformTag GetPlatformTag()
    {
        return (EPlatformTag)1229539657;
    }

    /// <summary>
    /// Sets the byte at offset 8; StorageCloseStream also sets it when it is asked to delete on
    /// close.
    /// </summary>
    internal static unsafe void StorageSetDeleteOnClose(RStorage* self)
    {
        *(sbyte*)((nint)self + 8) = 1;
    }

    /// <summary>
    /// Does nothing when the pointer at offset 4 is 0. Otherwise StreamClose zeroes the stream's
    /// int at offset 4 and, with fDeleteOnClose, sets the stream's byte at 9. The storage's byte at
    /// 8 is set only in that case, and the pointer at offset 4 is left in place, so
    /// StorageGetStream still returns it.
    /// </summary>
    internal static unsafe void StorageCloseStream(RStorage* self, byte fDeleteOnClose)
    {
        uint stream = (uint)(*(int*)((nint)self + 4));
        if (stream != 0)
        {
            StreamClose((RStream*)stream, fDeleteOnClose);
            if (fDeleteOnClose != 0)
            {
                *(sbyte*)((nint)self + 8) = 1;
            }
        }
    }

    /// <summary>
    /// Switches the exclusive flag at offset 60 according to the lock count at offset 40. Turning
    /// it on is only tried with no locks held: it takes a lock, then keeps it and sets the flag if
    /// the int at 24 is 1, or else releases it and returns -24. Turning it off acts only when
    /// exactly one lock is held. Asking for the current mode, or a request whose count condition
    /// fails, returns 0 and changes nothing.
    /// </summary>
    internal static unsafe ERRORCODE StorageManagerSetExclusive(StorageManager* self, int fExclusive)
    {
        ERRORCODE result = (ERRORCODE)0;
        if (*(int*)((nint)self + 60) != fExclusive)
        {
            if (fExclusive != 0)
            {
                if (*(int*)((nint)self + 40) == 0)
                {
                    // The flag at 60 is still 0 here, so StorageManagerLock passes 0 as the
                    // exclusive argument to ilb.
                    result = StorageManagerLock(self);
                    if (result == 0)
                    {
                        if (*(int*)((nint)self + 24) == 1)
                        {
                            *(int*)((nint)self + 60) = 1;
                        }
                        else
                        {
                            StorageManagerUnlock(self);
                            result = (ERRORCODE)(-24);
                        }
                    }
                }
            }
            else if (*(int*)((nint)self + 40) == 1)
            {
                *(int*)((nint)self + 60) = 0;
                // The flag has already been cleared, so the release inside StorageManagerUnlock
                // passes 0 as the last argument to ilc.
                StorageManagerUnlock(self);
            }
        }
        return result;
    }

    internal static unsafe void StorageManagerIncrementLockCount(StorageManager* self)
    {
        *(int*)((nint)self + 40) = *(int*)((nint)self + 40) + 1;
    }

    /// <summary>
    /// Subtracts nCount and clamps the result at zero: a count of 2 with nCount 5 gives -3, which
    /// is stored as 0. A negative nCount raises the count.
    /// </summary>
    internal static unsafe void StorageManagerDecrementLockCount(StorageManager* self, int nCount)
    {
        *(int*)((nint)self + 40) = *(int*)((nint)self + 40) - nCount;
        if (*(int*)((nint)self + 40) < 0)
        {
            *(int*)((nint)self + 40) = 0;
        }
    }

    /// <summary>
    /// Acts only when the int at offset 56 is nonzero; otherwise it returns 0 without counting. It
    /// acquires through ilb on the semaphore at offset 28, passing the ints at 70 and 48 and the
    /// exclusive flag, and returns ilb's code unchanged on failure. On success the count at 40
    /// rises by one. Then, if the int at 36 is nonzero, iqw runs; if iqw fails, the lock is
    /// released through ilc, the count is lowered, and iqw's code is returned.
    /// </summary>
    internal static unsafe ERRORCODE StorageManagerLock(StorageManager* self)
    {
        ERRORCODE result = (ERRORCODE)0;
        if (*(int*)((nint)self + 56) != 0)
        {
            int fExclusive = *(int*)((nint)self + 60);
            result = ilb((RW_Semaphore*)((nint)self + 28), *(int*)((nint)self + 70), *(int*)((nint)self + 48), fExclusive);
            if (result != 0)
            {
                return result;
            }
            *(int*)((nint)self + 40) = *(int*)((nint)self + 40) + 1;
            if (*(int*)((nint)self + 36) != 0)
            {
                result = iqw(self);
                if (result != 0)
                {
                    // The fourth argument is 0 here and 1 in StorageManagerUnlock, and this
                    // rollback does not call iqx.
                    ilc((RW_Semaphore*)((nint)self + 28), *(int*)((nint)self + 70), *(int*)((nint)self + 48), 0, *(int*)((nint)self + 60));
                    *(int*)((nint)self + 40) = *(int*)((nint)self + 40) - 1;
                    if (*(int*)((nint)self + 40) < 0)
                    {
                        *(int*)((nint)self + 40) = 0;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Mirror of StorageManagerLock, gated on the same int at 56. When the ushort at 32 is 1 it
    /// calls iqx before releasing through ilc, then lowers the count with the same clamp at zero.
    /// It returns 0 in every case, so a caller sees no failure from the release.
    /// </summary>
    internal static unsafe ERRORCODE StorageManagerUnlock(StorageManager* self)
    {
        if (*(int*)((nint)self + 56) != 0)
        {
            if (*(ushort*)((nint)self + 32) == 1)
            {
                iqx(self);
            }
            ilc((RW_Semaphore*)((nint)self + 28), *(int*)((nint)self + 70), *(int*)((nint)self + 48), 1, *(int*)((nint)self + 60));
            *(int*)((nint)self + 40) = *(int*)((nint)self + 40) - 1;
            if (*(int*)((nint)self + 40) < 0)
            {
                *(int*)((nint)self + 40) = 0;
            }
        }
        return (ERRORCODE)0;
    }

    /// <summary>
    /// Writes only the manager pointer as a 32-bit int at 26, the type at 4 and the id at 10; every
    /// other byte of the element keeps its old value.
    /// </summary>
    internal static unsafe void StorageElementInit(StorageElement* self, short type, int id, StorageManager* stman)
    {
        *(int*)((nint)self + 26) = (int)stman;
        *(short*)((nint)self + 4) = type;
        *(int*)((nint)self + 10) = id;
    }

    /// <summary>
    /// Zeroing the int at offset 4 also makes StreamGetAccessMode return 0 afterwards. This method
    /// sets the byte at 9 but never clears it.
    /// </summary>
    internal static unsafe void StreamClose(RStream* self, byte fDeleteOnClose)
    {
        *(int*)((nint)self + 4) = 0;
        if (fDeleteOnClose != 0)
        {
            *(sbyte*)((nint)self + 9) = 1;
        }
    }

    internal static unsafe EAccessMode StreamGetAccessMode(RStream* self)
    {
        return (EAccessMode)(*(int*)((nint)self + 4));
    }

    internal static void NoOperation()
    {
    }

    /// <summary>
    /// Stores the byte at offset 10 as given, so any nonzero value reads back unchanged through
    /// StreamGetPreserveFileDate.
    /// </summary>
    internal static unsafe void StreamSetPreserveFileDate(RStream* self, byte fPreserveFileDate)
    {
        *(byte*)((nint)self + 10) = fPreserveFileDate;
    }

    internal static unsafe byte StreamGetPreserveFileDate(RStream* self)
    {
        return *(byte*)((nint)self + 10);
    }

    /// <summary>
    /// Empty form: a null stream pointer and owner flag 0.
    /// </summary>
    internal static unsafe ROpenStreamInfo* OpenStreamInfoInit(ROpenStreamInfo* self)
    {
        *(int*)self = 0;
        *(sbyte*)((nint)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Stores the stream pointer as a 32-bit int at offset 0 and the ownership byte at 4, both as
    /// given; pStream may be null.
    /// </summary>
    internal static unsafe ROpenStreamInfo* OpenStreamInfoInit(ROpenStreamInfo* self, RStream* pStream, byte fOwner)
    {
        *(int*)self = (int)pStream;
        *(byte*)((nint)self + 4) = fOwner;
        return self;
    }

    /// <summary>
    /// Replaces the face id at offset 16 with the change value at offset 4. hxv receives the old
    /// face before the field is overwritten and hxw receives the new one afterwards, both with the
    /// style's first int and its int at 4. Swapping the order would give hxv the new face.
    /// </summary>
    internal static unsafe void ApplyFaceChange(StyleFaceHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        int face = *(int*)((nint)scp + 4);
        hxv(*(int*)stylep, *(int*)((nint)stylep + 16), *(int*)((nint)stylep + 4));
        *(int*)((nint)stylep + 16) = face;
        hxw(*(int*)stylep, face, *(int*)((nint)stylep + 4));
    }

    /// <summary>
    /// Copies only the new style's face; old_stylep is not read, so the change carries no record of
    /// the previous face.
    /// </summary>
    internal static unsafe void ExtractFaceChange(StyleFaceHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(int*)((nint)new_stylep + 16);
    }

    internal static unsafe int FaceMatches(StyleFaceHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(int*)((nint)style1 + 16) == *(int*)((nint)style2 + 16)) ? 1 : 0);
    }

    /// <summary>
    /// A face of 0 means undefined, unlike most attributes here, which use -1.
    /// </summary>
    internal static unsafe int FaceIsDefined(StyleFaceHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(int*)((nint)stylep + 16) != 0)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    /// <summary>
    /// Same three steps as ApplyFaceChange with 0 as the new face, and identical to
    /// TextStyleResetFace.
    /// </summary>
    internal static unsafe void UndefineFace(StyleFaceHelper* self, TextStyle* stylep)
    {
        hxv(*(int*)stylep, *(int*)((nint)stylep + 16), *(int*)((nint)stylep + 4));
        *(int*)((nint)stylep + 16) = 0;
        hxw(*(int*)stylep, 0, *(int*)((nint)stylep + 4));
    }

    /// <summary>
    /// Writes the whole flags short at offset 20 from the change value, so bold bit 1, italic bit 2
    /// and their undefined bits 256 and 512 are all overwritten together. Value 3 sets bold and
    /// italic and clears both undefined bits; value -1 sets every bit.
    /// </summary>
    internal static unsafe void ApplyFontStyleChange(StyleFontStyleHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 20) = (short)(*(int*)((nint)scp + 4));
    }

    /// <summary>
    /// Packs bold and italic into one value: -1 when either undefined bit is set (mask 768 = 256 |
    /// 512), otherwise the low two bits. Flags 0x0102 give -1, and flags 0x0002 give 2.
    /// </summary>
    internal static unsafe void ExtractFontStyleChange(StyleFontStyleHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        short flags = *(short*)((nint)new_stylep + 20);
        FONT_STYLE fontStyle;
        if ((flags & 768) != 0)
        {
            fontStyle = ((FONT_STYLE)(-1));
        }
        else
        {
            fontStyle = (FONT_STYLE)(flags & 3);
        }
        *(int*)((nint)scp + 4) = (int)fontStyle;
    }

    internal static unsafe int FontStyleMatches(StyleFontStyleHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return 1;
    }

    /// <summary>
    /// Returns 1 exactly when neither bit 256 nor bit 512 is set, since flags &amp; 3 always lies
    /// between 0 and 3.
    /// </summary>
    internal static unsafe int FontStyleIsDefined(StyleFontStyleHelper* self, TextStyle* stylep)
    {
        int defined = 0;
        short flags = *(short*)((nint)stylep + 20);
        if ((flags & 768) == 0)
        {
            FONT_STYLE fontStyle = (FONT_STYLE)(flags & 3);
            if (fontStyle != ((FONT_STYLE)(-1)))
            {
                defined = 1;
            }
        }
        return defined;
    }

    /// <summary>
    /// Storing -1 sets all sixteen bits, including 256 and 512, so BoldIsDefined, ItalicIsDefined
    /// and FontStyleIsDefined all return 0 afterwards.
    /// </summary>
    internal static unsafe void UndefineFontStyle(StyleFontStyleHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 20) = -1;
    }

    /// <summary>
    /// Size is the short at offset 28, and the size methods treat -1 as undefined.
    /// </summary>
    internal static unsafe int SizeMatches(StyleSizeHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 28) == *(short*)((nint)style2 + 28)) ? 1 : 0);
    }

    internal static unsafe int SizeIsDefined(StyleSizeHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 28) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineSize(StyleSizeHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 28) = -1;
    }

    /// <summary>
    /// Narrows the int change value to short, so 70000 is stored as 4464 and -1 stays -1. The
    /// Extract method sign-extends it back, so values from -32768 to 32767 round-trip unchanged.
    /// Outline, background, shadow and underline follow the same pattern on the shorts at 36, 38,
    /// 40 and 90.
    /// </summary>
    internal static unsafe void ApplyPatternChange(StylePatternHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 34) = (short)(*(int*)((nint)scp + 4));
    }

    internal static unsafe void ExtractPatternChange(StylePatternHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(short*)((nint)new_stylep + 34);
    }

    internal static unsafe int PatternMatches(StylePatternHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 34) == *(short*)((nint)style2 + 34)) ? 1 : 0);
    }

    internal static unsafe int PatternIsDefined(StylePatternHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 34) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefinePattern(StylePatternHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 34) = -1;
    }

    internal static unsafe void ApplyOutlineChange(StyleOutlineHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 36) = (short)(*(int*)((nint)scp + 4));
    }

    internal static unsafe void ExtractOutlineChange(StyleOutlineHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(short*)((nint)new_stylep + 36);
    }

    internal static unsafe int OutlineMatches(StyleOutlineHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 36) == *(short*)((nint)style2 + 36)) ? 1 : 0);
    }

    internal static unsafe int OutlineIsDefined(StyleOutlineHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 36) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineOutline(StyleOutlineHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 36) = -1;
    }

    internal static unsafe void ApplyBackgroundChange(StyleBackgroundHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 38) = (short)(*(int*)((nint)scp + 4));
    }

    internal static unsafe void ExtractBackgroundChange(StyleBackgroundHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(short*)((nint)new_stylep + 38);
    }

    internal static unsafe int BackgroundMatches(StyleBackgroundHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 38) == *(short*)((nint)style2 + 38)) ? 1 : 0);
    }

    internal static unsafe int BackgroundIsDefined(StyleBackgroundHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 38) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineBackground(StyleBackgroundHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 38) = -1;
    }

    internal static unsafe void ApplyShadowChange(StyleShadowHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 40) = (short)(*(int*)((nint)scp + 4));
    }

    internal static unsafe void ExtractShadowChange(StyleShadowHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(short*)((nint)new_stylep + 40);
    }

    internal static unsafe int ShadowMatches(StyleShadowHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 40) == *(short*)((nint)style2 + 40)) ? 1 : 0);
    }

    internal static unsafe int ShadowIsDefined(StyleShadowHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 40) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineShadow(StyleShadowHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 40) = -1;
    }

    /// <summary>
    /// Color is a full int at offset 46, so unlike the short fields nothing is narrowed; -1 still
    /// marks undefined.
    /// </summary>
    internal static unsafe void ApplyColorChange(StyleColorHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(int*)((nint)stylep + 46) = *(int*)((nint)scp + 4);
    }

    internal static unsafe void ExtractColorChange(StyleColorHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(int*)((nint)new_stylep + 46);
    }

    internal static unsafe int ColorMatches(StyleColorHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return 1;
    }

    internal static unsafe int ColorIsDefined(StyleColorHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(int*)((nint)stylep + 46) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineColor(StyleColorHelper* self, TextStyle* stylep)
    {
        *(int*)((nint)stylep + 46) = -1;
    }

    /// <summary>
    /// A change value of -1 sets undefined bit 256 and leaves bold bit 1 as it was. Any other value
    /// clears both bits, then sets bit 1 if the value is nonzero. For example, flags 0x0103 with
    /// value 1 become 0x0003, and with value 0 become 0x0002.
    /// </summary>
    internal static unsafe void ApplyBoldChange(StyleBoldHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        int bold = *(int*)((nint)scp + 4);
        if (bold == -1)
        {
            *(short*)((nint)stylep + 20) = (short)(*(short*)((nint)stylep + 20) | 256);
        }
        else
        {
            short flags = (short)(*(short*)((nint)stylep + 20) & ~(256 | 1));
            *(short*)((nint)stylep + 20) = flags;
            if (bold != 0)
            {
                *(short*)((nint)stylep + 20) = (short)(flags | 1);
            }
        }
    }

    /// <summary>
    /// Gives -1 when bit 256 is set, whatever bit 1 holds, and otherwise 0 or 1 from bit 1; these
    /// are the three states ApplyBoldChange accepts.
    /// </summary>
    internal static unsafe void ExtractBoldChange(StyleBoldHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        short flags = *(short*)((nint)new_stylep + 20);
        int bold;
        if ((flags & 256) != 0)
        {
            bold = -1;
        }
        else
        {
            bold = flags & 1;
        }
        *(int*)((nint)scp + 4) = bold;
    }

    /// <summary>
    /// Compares the three-state values, so two undefined styles match even when their stored bold
    /// bits differ.
    /// </summary>
    internal static unsafe int BoldMatches(StyleBoldHelper* self, TextStyle* style1, TextStyle* style2)
    {
        short flags1 = *(short*)((nint)style1 + 20);
        int bold1;
        if ((flags1 & 256) != 0)
        {
            bold1 = -1;
        }
        else
        {
            bold1 = flags1 & 1;
        }
        short flags2 = *(short*)((nint)style2 + 20);
        int bold2;
        if ((flags2 & 256) != 0)
        {
            bold2 = -1;
        }
        else
        {
            bold2 = flags2 & 1;
        }
        return ((bold1 == bold2) ? 1 : 0);
    }

    /// <summary>
    /// The short is widened to int before ~, so ~flags &amp; 256 is 256 when bit 256 is clear and 0
    /// when it is set; shifting right by 8 turns that into 1 or 0.
    /// </summary>
    internal static unsafe int BoldIsDefined(StyleBoldHelper* self, TextStyle* stylep)
    {
        short flags = *(short*)((nint)stylep + 20);
        return (~flags & 256) >>> 8;
    }

    /// <summary>
    /// Sets only bit 256; bit 1 keeps its value, but the bold methods ignore it while 256 is set.
    /// </summary>
    internal static unsafe void UndefineBold(StyleBoldHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 20) = (short)(*(short*)((nint)stylep + 20) | 256);
    }

    /// <summary>
    /// Same scheme as ApplyBoldChange, using italic bit 2 and undefined bit 512; flags 0x0200 with
    /// value 1 become 0x0002.
    /// </summary>
    internal static unsafe void ApplyItalicChange(StyleItalicHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        int italic = *(int*)((nint)scp + 4);
        if (italic == -1)
        {
            *(short*)((nint)stylep + 20) = (short)(*(short*)((nint)stylep + 20) | 512);
        }
        else
        {
            short flags = (short)(*(short*)((nint)stylep + 20) & ~(512 | 2));
            *(short*)((nint)stylep + 20) = flags;
            if (italic != 0)
            {
                *(short*)((nint)stylep + 20) = (short)(flags | 2);
            }
        }
    }

    /// <summary>
    /// Bit 2 is shifted down by one so the result is 0 or 1 rather than 0 or 2.
    /// </summary>
    internal static unsafe void ExtractItalicChange(StyleItalicHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        short flags = *(short*)((nint)new_stylep + 20);
        int italic;
        if ((flags & 512) != 0)
        {
            italic = -1;
        }
        else
        {
            italic = (flags & 2) >>> 1;
        }
        *(int*)((nint)scp + 4) = italic;
    }

    internal static unsafe int ItalicMatches(StyleItalicHelper* self, TextStyle* style1, TextStyle* style2)
    {
        short flags1 = *(short*)((nint)style1 + 20);
        int italic1;
        if ((flags1 & 512) != 0)
        {
            italic1 = -1;
        }
        else
        {
            italic1 = (flags1 & 2) >>> 1;
        }
        short flags2 = *(short*)((nint)style2 + 20);
        int italic2;
        if ((flags2 & 512) != 0)
        {
            italic2 = -1;
        }
        else
        {
            italic2 = (flags2 & 2) >>> 1;
        }
        return ((italic1 == italic2) ? 1 : 0);
    }

    /// <summary>
    /// Same method as BoldIsDefined: the masked 512 shifted right by 9 gives 1 when the undefined
    /// bit is clear.
    /// </summary>
    internal static unsafe int ItalicIsDefined(StyleItalicHelper* self, TextStyle* stylep)
    {
        short flags = *(short*)((nint)stylep + 20);
        return (~flags & 512) >>> 9;
    }

    internal static unsafe void UndefineItalic(StyleItalicHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 20) = (short)(*(short*)((nint)stylep + 20) | 512);
    }

    internal static unsafe void ApplyUnderlineChange(StyleUnderlineHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(short*)((nint)stylep + 90) = (short)(*(int*)((nint)scp + 4));
    }

    internal static unsafe void ExtractUnderlineChange(StyleUnderlineHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(short*)((nint)new_stylep + 90);
    }

    internal static unsafe int UnderlineMatches(StyleUnderlineHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(short*)((nint)style1 + 90) == *(short*)((nint)style2 + 90)) ? 1 : 0);
    }

    internal static unsafe int UnderlineIsDefined(StyleUnderlineHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(short*)((nint)stylep + 90) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineUnderline(StyleUnderlineHelper* self, TextStyle* stylep)
    {
        *(short*)((nint)stylep + 90) = -1;
    }

    /// <summary>
    /// Underline color is a full int at offset 92, copied as-is in both directions; -1 marks
    /// undefined.
    /// </summary>
    internal static unsafe void ApplyUnderlineColorChange(StyleUnderlineColorHelper* self, TextStyle* stylep, STYLE_CHANGE* scp)
    {
        *(int*)((nint)stylep + 92) = *(int*)((nint)scp + 4);
    }

    internal static unsafe void ExtractUnderlineColorChange(StyleUnderlineColorHelper* self, STYLE_CHANGE* scp, TextStyle* new_stylep, TextStyle* old_stylep)
    {
        *(int*)((nint)scp + 4) = *(int*)((nint)new_stylep + 92);
    }

    internal static unsafe int UnderlineColorMatches(StyleUnderlineColorHelper* self, TextStyle* style1, TextStyle* style2)
    {
        return ((*(int*)((nint)style1 + 92) == *(int*)((nint)style2 + 92)) ? 1 : 0);
    }

    internal static unsafe int UnderlineColorIsDefined(StyleUnderlineColorHelper* self, TextStyle* stylep)
    {
        int defined;
        if (*(int*)((nint)stylep + 92) != -1)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void UndefineUnderlineColor(StyleUnderlineColorHelper* self, TextStyle* stylep)
    {
        *(int*)((nint)stylep + 92) = -1;
    }

    /// <summary>
    /// Acts only when the int at offset 4 is nonzero, then runs the same hxv, clear, hxw sequence
    /// as UndefineFace. When that int is 0, the face id stays in place.
    /// </summary>
    internal static unsafe void TextStyleReleaseFace(TextStyle* self)
    {
        int owner = *(int*)((nint)self + 4);
        if (owner != 0)
        {
            hxv(*(int*)self, *(int*)((nint)self + 16), owner);
            *(int*)((nint)self + 16) = 0;
            hxw(*(int*)self, 0, *(int*)((nint)self + 4));
        }
    }

    /// <summary>
    /// Unconditional form of TextStyleReleaseFace: it calls hxv and hxw even when the int at offset
    /// 4 is 0.
    /// </summary>
    internal static unsafe void TextStyleResetFace(TextStyle* self)
    {
        hxv(*(int*)self, *(int*)((nint)self + 16), *(int*)((nint)self + 4));
        *(int*)((nint)self + 16) = 0;
        hxw(*(int*)self, 0, *(int*)((nint)self + 4));
    }

    /// <summary>
    /// Passes value to fud, fui and ful for the format structures at offsets 114, 120 and 134, each
    /// together with a short read from the style at 114, 128 and 146.
    /// </summary>
    internal static unsafe void TextStyleUpdateFormats(CTextStyle* self, uint value)
    {
        fud((FillFormatV1*)((nint)self + 114), *(short*)((nint)self + 114), value);
        fui((OutlineFormat*)((nint)self + 120), *(short*)((nint)self + 128), value);
        ful((ShadowFormat*)((nint)self + 134), *(short*)((nint)self + 146), value);
    }

    internal static unsafe void InvalidHelperApplyChange(CStyleInvalidHelper* self, CTextStyle* pStyle, CTextStyleChange* pStyleChange)
    {
    }

    internal static unsafe void InvalidHelperExtractChange(CStyleInvalidHelper* self, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle)
    {
    }

    internal static unsafe int InvalidHelperMatches(CStyleInvalidHelper* self, CTextStyle* pStyle1, CTextStyle* pStyle2)
    {
        return 1;
    }

    internal static unsafe int InvalidHelperIsDefined(CStyleInvalidHelper* self, CTextStyle* pStyle)
    {
        return 0;
    }

    internal static unsafe void InvalidHelperUndefine(CStyleInvalidHelper* self, CTextStyle* pStyle, int value)
    {
    }

    internal static unsafe void InvalidHelperApplyStyleChange(CStyleInvalidHelper* self, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange)
    {
    }

    /// <summary>
    /// Takes the font from offset 12 of the change, the slot that FontHelperExtractChange fills
    /// from the new style; the old font at offset 16 is not read here.
    /// </summary>
    internal static unsafe void FontHelperApplyChange(CStyleFontHelper* self, CTextStyle* pStyle, CTextStyleChange* pStyleChange)
    {
        gdm(pStyle, *(int*)((nint)pStyleChange + 12));
    }

    /// <summary>
    /// Records the font at offset 74 of both styles: the new one at 12 and the old one at 16.
    /// </summary>
    internal static unsafe void FontHelperExtractChange(CStyleFontHelper* self, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle)
    {
        *(int*)((nint)pStyleChange + 12) = *(int*)((nint)pNewStyle + 74);
        *(int*)((nint)pStyleChange + 16) = *(int*)((nint)pOldStyle + 74);
    }

    internal static unsafe int FontHelperMatches(CStyleFontHelper* self, CTextStyle* pStyle1, CTextStyle* pStyle2)
    {
        return ((*(int*)((nint)pStyle1 + 74) == *(int*)((nint)pStyle2 + 74)) ? 1 : 0);
    }

    /// <summary>
    /// A font of 0 means undefined, and FontHelperUndefine stores it by calling gdm with 0.
    /// </summary>
    internal static unsafe int FontHelperIsDefined(CStyleFontHelper* self, CTextStyle* pStyle)
    {
        int defined;
        if (*(int*)((nint)pStyle + 74) != 0)
        {
            defined = 1;
        }
        else
        {
            defined = 0;
        }
        return defined;
    }

    internal static unsafe void FontHelperUndefine(CStyleFontHelper* self, CTextStyle* pStyle, int value)
    {
        gdm(pStyle, 0);
    }

    /// <summary>
    /// Variant taking a plain STYLE_CHANGE, whose value sits at offset 4 rather than 12.
    /// </summary>
    internal static unsafe void FontHelperApplyStyleChange(CStyleFontHelper* self, CTextStyle* pStyle, STYLE_CHANGE* pStyleChange)
    {
        gdm(pStyle, *(int*)((nint)pStyleChange + 4));
    }

    internal static unsafe void StyleHelperApplyChange(CStyleStyleHelper* self, CTextStyle* pStyle, CTextStyleChange* pStyleChange)
    {
    }

    internal static unsafe void StyleHelperExtractChange(CStyleStyleHelper* self, CTextStyleChange* pStyleChange, CTextStyle* pNewStyle, CTextStyle* pOldStyle)
    {
    }
}
