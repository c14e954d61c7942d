internal partial class Module1
{
    /// <summary>
    /// Calls geo with the flow's line source (offset 88) and the word, then keeps two saved
    /// positions consistent. A position is only touched when its frame field (offset 44 or 64)
    /// equals the flow's current frame (offset 8). For example, with a saved index of 5 at offset
    /// 52 and lWord 3, the index becomes 6. The count at offset 72 goes up by one whenever its
    /// frame matches, whatever lWord is.
    /// </summary>
    internal static unsafe void jks(CTextFlow* flow, int lWord, CTextWord* pWord)
    {
        geo((*(int*)((int)flow + 88)), lWord, pWord, 1);
        int index;
        int frame = (*(int*)((int)flow + 8));
        if ((*(int*)((int)flow + 44)) == frame)
        {
            // Only indices at or after lWord move; an index below lWord is left as it is.
            index = (*(int*)((int)flow + 52));
            if (index >= lWord)
            {
                (*(int*)((int)flow + 52)) = index + 1;
            }
        }
        if ((*(int*)((int)flow + 64)) == frame)
        {
            (*(int*)((int)flow + 72)) = (*(int*)((int)flow + 72)) + 1;
        }
    }
    /// <summary>
    /// Advances the flow's running vertical position (offset 498) by one line step. When offset 418
    /// is set, it first takes line record number offset 442 from gem. It adds that line's second
    /// field to offset 446 and its first field to offset 450. It then steps the line index and the
    /// counters at 582 and 486.
    /// </summary>
    internal static unsafe void jkt(CTextFlow* flow)
    {
        int advance, scaled;
        if ((*(int*)((int)flow + 418)) != 0)
        {
            // The line index at offset 442 is read before it is incremented, so this line is the
            // one just consumed.
            CTextLine* line = gem((*(int*)((int)flow + 88)), (*(int*)((int)flow + 442)));
            (*(int*)((int)flow + 446)) = (*(int*)((int)flow + 446)) + (*(int*)((int)line + 4));
            (*(int*)((int)flow + 450)) = (*(int*)((int)flow + 450)) + (*(int*)line);
            (*(int*)((int)flow + 442)) = (*(int*)((int)flow + 442)) + 1;
            (*(int*)((int)flow + 582)) = (*(int*)((int)flow + 582)) + 1;
            (*(int*)((int)flow + 486)) = (*(int*)((int)flow + 486)) + 1;
        }
        // The default step is the value at offset 502. The flag at offset 490 decides whether that
        // value is used as it stands or adjusted below.
        advance = (*(int*)((int)flow + 502));
        if ((*(int*)((int)flow + 490)) == 0)
        {
            if ((*(int*)((int)flow + 418)) == 0)
            {
                // With no line consumed (offset 418 zero) and offset 490 clear, the step is 0
                // here. The check below then turns it into 25.
                advance = 0;
            }
            else if ((*(int*)((int)flow + 494)) != 65536)
            {
                // Divides by 1800, applies the factor at offset 494 with MulFixed, then multiplies
                // back by 1800. This happens only when that factor is not 65536.
                scaled = DivFixed(advance, 1800);
                scaled = (int)MulFixed(scaled, (*(int*)((int)flow + 494)));
                advance = (int)MulFixed(scaled, 1800);
            }
        }
        // A zero step would leave the position unchanged, so 25 is used instead. For example, a
        // computed step of 0 adds 25 to offset 498.
        if (advance == 0)
        {
            advance = 25;
        }
        (*(int*)((int)flow + 498)) = (*(int*)((int)flow + 498)) + advance;
        // When offset 410 is zero, the text iterator embedded at offset 92 is moved to the
        // character position in offset 450. It is then checked for extra leading.
        if ((*(int*)((int)flow + 410)) == 0)
        {
            jlr((CTextIterator*)((int)flow + 92), (*(int*)((int)flow + 450)));
            // Offset 104 is inside the embedded iterator, so it reflects the state left by the jlr
            // call just above. Leading is added only when that field is zero.
            if ((*(int*)((int)flow + 104)) == 0)
            {
                // Leading is the flow's own value at 482 plus the iterator's value at 136. It is
                // scaled by 1800 with MulFixed before being added to the position.
                int leading = (*(int*)((int)flow + 482)) + (*(int*)((int)flow + 136));
                (*(int*)((int)flow + 498)) = (*(int*)((int)flow + 498)) + MulFixed(leading, 1800);
            }
        }
    }
    /// <summary>
    /// Returns the vertical extent of the line range [offset 594, offset 598) in the flow's line
    /// source, or 0. Zero is returned when there is no source, when the range is empty or reversed,
    /// or when its end is past the line count from gej.
    /// </summary>
    internal static unsafe int jku(CTextFlow* flow)
    {
        CTextLine* lastLine;
        int* bottom;
        CTextLine* lineTop;
        int* descent;
        CTextLine* firstLine;
        int endLine, startLine;
        uint lines;
        int height = 0;
        lines = ((uint)(*(int*)((int)flow + 88)));
        if (lines != 0)
        {
            int top;
            int lineCount = gej(lines);
            startLine = (*(int*)((int)flow + 594));
            endLine = (*(int*)((int)flow + 598));
            if (startLine < endLine)
            {
                if (endLine <= lineCount)
                {
                    firstLine = gem((*(int*)((int)flow + 88)), startLine);
                    // The top is the first line's field at 8 minus its field at 12.
                    top = (*(int*)((int)firstLine + 8)) - (*(int*)((int)firstLine + 12));
                    // The last line is endLine - 1, because endLine is exclusive.
                    lastLine = gem((*(int*)((int)flow + 88)), (*(int*)((int)flow + 598)) - 1);
                    descent = (int*)((int)lastLine + 36);
                    lineTop = (CTextLine*)((int)lastLine + 8);
                    // The bottom term is the larger of the last line's fields at 8 and 36; on a
                    // tie the field at 36 is used.
                    if ((*(int*)lineTop) > (*(int*)descent))
                    {
                        bottom = (int*)lineTop;
                    }
                    else
                    {
                        bottom = descent;
                    }
                    // Example: first line fields 8 and 12 are 100 and 20, so top = 80. With last
                    // line field 16 = 500, field 8 = 30 and field 36 = 40, the height is 500 - 80
                    // + 40 = 460.
                    height = (*(int*)((int)lastLine + 16)) - top + (*(int*)bottom);
                }
            }
        }
        return height;
    }
    /// <summary>
    /// Extends the flow's bottom (offset 514) to cover the last consumed line plus its spacing.
    /// This runs only when the counter at 486 is zero; jkt increments that counter and jlb resets
    /// it.
    /// </summary>
    internal static unsafe void jla(CTextFlow* flow)
    {
        if ((*(int*)((int)flow + 486)) == 0)
        {
            CTextLine* line;
            // The last consumed line is one before the index at 442. The range check skips the
            // work when nothing has been consumed or the index is past the source's line count.
            int lastIndex = (*(int*)((int)flow + 442)) - 1;
            if (lastIndex >= 0 && lastIndex < gej((*(int*)((int)flow + 88))))
            {
                line = gem((*(int*)((int)flow + 88)), lastIndex);
                if (line != null)
                {
                    int bottom, lineDescent, spacing;
                    CTextFlow* iterator = (CTextFlow*)((int)flow + 92);
                    // The iterator is positioned one character before offset 450 to read the extra
                    // value at offset 140. It is then moved to offset 602, so the spacing uses the
                    // extra from the earlier position and the value at 136 from the later one.
                    jlr((CTextIterator*)iterator, (*(int*)((int)flow + 450)) - 1);
                    int extra = (*(int*)((int)flow + 140));
                    jlr((CTextIterator*)iterator, (*(int*)((int)flow + 602)));
                    spacing = MulFixed((*(int*)((int)flow + 136)) + extra, 1800);
                    lineDescent = (*(int*)((int)line + 36));
                    // The bottom only grows. A line ending at or above the current bottom at 514
                    // leaves both 514 and 498 unchanged.
                    if (((*(int*)((int)line + 16)) + lineDescent + spacing) > (*(int*)((int)flow + 514)))
                    {
                        // Example: line field 16 = 400, descent 30, spacing 20 gives 450. If 514
                        // held 420, it becomes 450, and 498 becomes 450 minus the value at 510.
                        bottom = spacing + ((*(int*)((int)line + 16)) + lineDescent);
                        (*(int*)((int)flow + 514)) = bottom;
                        (*(int*)((int)flow + 498)) = bottom - (*(int*)((int)flow + 510));
                    }
                }
            }
            // When offset 530 is positive, it is recomputed as (offset 534 - 1) steps of the size
            // at 502 plus the new bottom. For example, 3, 100 and 450 give 650.
            if ((*(int*)((int)flow + 530)) > 0)
            {
                (*(int*)((int)flow + 530)) = (((*(int*)((int)flow + 534)) - 1) * (*(int*)((int)flow + 502))) + (*(int*)((int)flow + 514));
            }
        }
    }
    /// <summary>
    /// Counts how many earlier lines, walking backwards, are needed to cover the amount the
    /// iterator reports at offset 104 for the position at offset 602. The count is kept at 486,
    /// which starts at zero. It does nothing unless lines remain in the current source and the
    /// start position is positive.
    /// </summary>
    internal static unsafe void jlb(CTextFlow* flow)
    {
        (*(int*)((int)flow + 486)) = 0;
        if ((*(int*)((int)flow + 442)) < gej((*(int*)((int)flow + 88)))
           && (*(int*)((int)flow + 602)) > 0)
        {
            CFrameRecord* frame;
            int lineIndex, total, needed, previous;
            int start = (*(int*)((int)flow + 602));
            // Also requires that jmx on the record at offset 80 reports more than the start
            // position.
            if (jmx((*(int*)((int)flow + 80))) > start)
            {
                jlr((CTextIterator*)((int)flow + 92), start);
                needed = (*(int*)((int)flow + 104));
                // The return value of this gem call is not used.
                gem((*(int*)((int)flow + 88)), (*(int*)((int)flow + 442)));
                if (needed != 0)
                {
                    // The walk starts at the line just before the current index and moves
                    // backwards. It adds each line's first field to the total until the total
                    // reaches needed.
                    lineIndex = (*(int*)((int)flow + 442)) - 1;
                    total = 0;
                    frame = (CFrameRecord*)(*(int*)((int)flow + 88));
                    if (0 < needed)
                    {
                        do
                        {
                            // Before the first line of a frame, the walk moves to the previous
                            // frame, identified at frame offset 56. A value of 0 or less ends the
                            // walk with the total still short.
                            if (lineIndex < 0)
                            {
                                previous = (*(int*)((int)frame + 56));
                                if (previous <= 0)
                                {
                                    break;
                                }
                                // A frame the walk loaded itself is released with ijj before the
                                // next one is loaded. The flow's own frame at offset 88 is never
                                // released here.
                                if ((int)frame != (*(int*)((int)flow + 88)))
                                {
                                    ijj((DatabaseRecord*)frame, 0);
                                }
                                frame = (CFrameRecord*)fmw((*(int*)((int)flow + 12)), previous, 0, 31, 0);
                                if (frame == null)
                                {
                                    // When the previous frame cannot be fetched, the method
                                    // returns at once. The count at 486 keeps the lines counted so
                                    // far.
                                    return;
                                }
                                // The walk continues from the last line of the newly loaded frame.
                                lineIndex = gej(frame) - 1;
                            }
                            CTextLine* line = gem(frame, lineIndex);
                            lineIndex = lineIndex - 1;
                            total = (*(int*)line) + total;
                            (*(int*)((int)flow + 486)) = (*(int*)((int)flow + 486)) + 1;
                        } while (total < needed);
                    }
                    // After the loop, a frame other than the flow's own is still held, so it is
                    // released here.
                    if (frame != null)
                    {
                        if ((int)frame != (*(int*)((int)flow + 88)))
                        {
                            ijj((DatabaseRecord*)frame, 0);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the nonzero value at offset 422 unchanged. Otherwise it returns 1 if either the line
    /// index at 442 or the total at 446 is positive, and 0 when both are zero or negative.
    /// </summary>
    internal static unsafe int jlf(CTextFlow* flow)
    {
        int result;
        int value = (*(int*)((int)flow + 422));
        if (value != 0)
        {
            return value;
        }
        if ((*(int*)((int)flow + 442)) <= 0 && (*(int*)((int)flow + 446)) <= 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }
    /// <summary>
    /// Releases the record held at iterator offset 8 with ijj and clears the slot, so later calls
    /// see no record. A second call does nothing.
    /// </summary>
    internal static unsafe void jlg(CWordIterator* iterator)
    {
        uint record = ((uint)(*(int*)((int)iterator + 8)));
        if (record != 0)
        {
            ijj(record, 0);
            (*(int*)((int)iterator + 8)) = 0;
        }
    }
    /// <summary>
    /// Does nothing unless offset 4 is set. It calls jll first, then compares the index at offset
    /// 12 with the count gen returns for the held record.
    /// </summary>
    internal static unsafe void jlh(CWordIterator* iterator)
    {
        if ((*(int*)((int)iterator + 4)) != 0)
        {
            jll((CWordIterator*)iterator);
            int index = (*(int*)((int)iterator + 12));
            // When the index has reached or passed that count and a record is still held, the
            // index is stepped and jlk is called.
            if (index >= gen((*(int*)((int)iterator + 8))) && (*(int*)((int)iterator + 8)) != 0)
            {
                (*(int*)((int)iterator + 12)) = index + 1;
                jlk((CWordIterator*)iterator);
            }
        }
    }
    /// <summary>
    /// Returns null when no record is held. Otherwise it returns the entry geq gives for the record
    /// and the current index at offset 12.
    /// </summary>
    internal static unsafe CTextWord* jli(CWordIterator* iterator)
    {
        uint record = ((uint)(*(int*)((int)iterator + 8)));
        if (record == 0)
        {
            return null;
        }
        return geq(record, (*(int*)((int)iterator + 12)));
    }
    /// <summary>
    /// Steps the word index at offset 12 and calls jlk, but only while a record is held at offset
    /// 8.
    /// </summary>
    internal static unsafe void jlj(CWordIterator* iterator)
    {
        if ((*(int*)((int)iterator + 8)) != 0)
        {
            (*(int*)((int)iterator + 12)) = (*(int*)((int)iterator + 12)) + 1;
            jlk((CWordIterator*)iterator);
        }
    }
    /// <summary>
    /// Passes the style block embedded at iterator offset 16 to jpi.
    /// </summary>
    internal static unsafe void jlp(CTextIterator* iterator)
    {
        jpi((CTextStyle*)((int)iterator + 16));
    }
    /// <summary>
    /// Attaches pRecord to the iterator, or detaches it when pRecord is null. The embedded style is
    /// always reset through jpo, and the pending style change at 230 is always cleared. Only a
    /// non-null record is followed by copying its field at 48 to 210, resetting the state at offset
    /// 4 and calling jls with 1.
    /// </summary>
    internal static unsafe void jlq(CTextIterator* iterator, CTextRecord* pRecord)
    {
        jpo((CTextStyle*)((int)iterator + 16));
        (*(int*)((int)iterator + 230)) = 0;
        (*(int*)iterator) = (int)pRecord;
        if (pRecord != null)
        {
            (*(int*)((int)iterator + 210)) = (*(int*)((int)pRecord + 48));
            jiw((CTextState*)((int)iterator + 4));
            jls((CTextIterator*)iterator, 1);
        }
    }
    /// <summary>
    /// Moves the iterator's state (offset 4) to character Index of the attached record, then calls
    /// jls with 0. Nothing happens when no record is attached.
    /// </summary>
    internal static unsafe void jlr(CTextIterator* iterator, int Index)
    {
        uint record;
        CTextState* state = (CTextState*)((int)iterator + 4);
        if (state != null)
        {
            record = ((uint)(*(int*)iterator));
            if (record != 0)
            {
                jmv((CTextRecord*)record, state, Index, 0);
                jls((CTextIterator*)iterator, 0);
            }
        }
    }
    /// <summary>
    /// Prepares the paragraph whose number is at state offset 4 (iterator offset 8). It calls jnj
    /// for that paragraph on the embedded style and points offset 230 at the paragraph's change
    /// head (paragraph + 8).
    /// </summary>
    internal static unsafe void jlt(CTextIterator* iterator)
    {
        int paragraphIndex = (*(int*)((int)iterator + 4 + 4));
        CTextParagraph* paragraph = jnh((CTextRecord*)(*(int*)iterator), paragraphIndex);
        jnj((*(int*)iterator), paragraphIndex, (CTextStyle*)((int)iterator + 16), 1);
        (*(int*)((int)iterator + 230)) = (int)((int)paragraph + 8);
        (*(int*)((int)iterator + 238)) = (*(int*)((int)iterator + 4)) - (*(int*)((int)iterator + 4 + 8));
        (*(int*)((int)iterator + 234)) = -1;
        (*(int*)((int)iterator + 242)) = 0;
        (*(int*)((int)iterator + 222)) = (*(int*)((int)iterator + 4 + 4));
        (*(int*)((int)iterator + 218)) = 0;
        (*(int*)((int)iterator + 226)) = 0;
    }
    /// <summary>
    /// Applies the pending change at offset 230 to the embedded style with jpj. This happens only
    /// when a change is set and the counter at 234 is positive, so the -1 written by jlt blocks it.
    /// </summary>
    internal static unsafe void jlw(CTextIterator* iterator, int fFixStyle)
    {
        uint change = ((uint)(*(int*)((int)iterator + 230)));
        if (change != 0 && (*(int*)((int)iterator + 234)) > 0)
        {
            jpj((CTextStyle*)((int)iterator + 16), (CTextStyleChange*)change, fFixStyle);
        }
    }
    /// <summary>
    /// This and the following one-line readers return a single field of the style block at a fixed
    /// offset, with no checks. Short and int fields are read at their own offsets, and nothing is
    /// cached.
    /// </summary>
    internal static unsafe uint jmb(CTextStyle* style)
    {
        return ((uint)(*(int*)((int)style + 116)));
    }
    internal static unsafe short jmc(CTextStyle* style)
    {
        return (*(short*)((int)style + 120));
    }
    internal static unsafe short jmd(CTextStyle* style)
    {
        return (*(short*)((int)style + 122));
    }
    internal static unsafe int jme(CTextStyle* style)
    {
        return (*(int*)((int)style + 124));
    }
    internal static unsafe short jmf(CTextStyle* style)
    {
        return (*(short*)((int)style + 128));
    }
    internal static unsafe uint jmg(CTextStyle* style)
    {
        return ((uint)(*(int*)((int)style + 130)));
    }
    internal static unsafe short jmh(CTextStyle* style)
    {
        return (*(short*)((int)style + 134));
    }
    internal static unsafe short jmi(CTextStyle* style)
    {
        return (*(short*)((int)style + 136));
    }
    internal static unsafe int jmj(CTextStyle* style)
    {
        return (*(int*)((int)style + 138));
    }
    internal static unsafe int jmk(CTextStyle* style)
    {
        return (*(int*)((int)style + 142));
    }
    internal static unsafe short jml(CTextStyle* style)
    {
        return (*(short*)((int)style + 146));
    }
    internal static unsafe uint jmm(CTextStyle* style)
    {
        return ((uint)(*(int*)((int)style + 148)));
    }
    /// <summary>
    /// Detaches any record by calling jlq with null, which also resets the embedded style.
    /// </summary>
    internal static unsafe void jmn(CTextIterator* iterator)
    {
        jlq((CTextIterator*)iterator, (CTextRecord*)null);
    }
    /// <summary>
    /// Calls ijt on all three record slots (characters at 92, style changes at 96, paragraphs at
    /// 100). It then calls iju with each slot's partner field at 54, 58 and 62 and the sizes 20, 24
    /// and 26 that ijs also uses for those slots. jmt performs only the ijt part.
    /// </summary>
    internal static unsafe void jms(CTextRecord* record)
    {
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 92));
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 96));
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 100));
        iju((DatabaseRecord*)record, (int*)((int)record + 54), (int)20);
        iju((DatabaseRecord*)record, (int*)((int)record + 58), (int)24);
        iju((DatabaseRecord*)record, (int*)((int)record + 62), (int)26);
    }
    internal static unsafe void jmt(CTextRecord* record)
    {
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 92));
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 96));
        ijt((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 100));
    }
    /// <summary>
    /// Moves the state to Index. The state is reset first when fForceReset is set or when Index is
    /// before the position held in the state's first field. That way jmw only ever moves forward
    /// from the state's position.
    /// </summary>
    internal static unsafe void jmv(CTextRecord* record, CTextState* pState, int Index, int fForceReset)
    {
        if (fForceReset != 0 || Index < (*(int*)pState))
        {
            jiw((CTextState*)pState);
        }
        jmw((CTextRecord*)record, (CTextState*)pState, Index);
    }
    /// <summary>
    /// Inserts Count characters at Index. The character array at slot 92 is created with ijs on
    /// first use. If it still does not exist, nothing is inserted or counted.
    /// </summary>
    internal static unsafe void jmy(CTextRecord* record, int Index, ushort* pCharacters, int Count)
    {
        if ((*(int*)((int)record + 92)) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 92), (int*)((int)record + 54), (int)20, (int)1);
        }
        uint characters = ((uint)(*(int*)((int)record + 92)));
        if (characters != 0)
        {
            efc(characters, ((uint)Index), (void*)pCharacters, ((uint)Count));
            if (Count > 0)
            {
                do
                {
                    Count = Count - 1;
                    ushort ch = *((ushort*)pCharacters);
                    pCharacters = pCharacters + 1;
                    // Each inserted character with a code of 57344 or more adds one to the counter
                    // at record offset 82. For example, three such characters among ten add 3.
                    if (ch >= 57344)
                    {
                        (*(int*)((int)record + 82)) = (*(int*)((int)record + 82)) + 1;
                    }
                } while (Count > 0);
            }
        }
    }
    /// <summary>
    /// Returns a pointer to the characters from Index and stores in *pCharactersAvailable how many
    /// efe reports. When the array cannot be created, it stores 0 and returns null.
    /// </summary>
    internal static unsafe ushort* jna(CTextRecord* record, int Index, int* pCharactersAvailable)
    {
        CTextRecord* slot = (CTextRecord*)((int)record + 92);
        if ((*(int*)slot) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 54), (int)20, (int)1);
        }
        uint characters = ((uint)(*(int*)slot));
        if (characters == 0)
        {
            *(pCharactersAvailable) = (int)0;
            return null;
        }
        return (ushort*)efe(characters, ((uint)Index), (uint*)pCharactersAvailable);
    }
    /// <summary>
    /// Looks up style change number lChange, which counts from 1, in the array at slot 96. The
    /// array is created on first use. The counter at 116 goes up on every call, even when the
    /// lookup fails.
    /// </summary>
    internal static unsafe CTextStyleChange* jnc(CTextRecord* record, int lChange)
    {
        (*(int*)((int)record + 116)) = (*(int*)((int)record + 116)) + 1;
        int index;
        CTextRecord* slot = (CTextRecord*)((int)record + 96);
        if ((*(int*)slot) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 58), (int)24, (int)1);
        }
        CStyleArrayRecord* styles;
        CTextStyleChange* change;
        uint array = ((uint)(*(int*)slot));
        if (array == 0)
        {
            change = null;
        }
        else
        {
            styles = (CStyleArrayRecord*)array;
            index = lChange - 1;
            // The size is read from the array at offset 56. lChange 0, a negative value or one
            // past the size throws error code -17 instead of returning.
            if (index < 0 || index >= (*(int*)((int)styles + 56)))
            {
                ThrowErrorcodeException((ERRORCODE)(-17));
            }
            change = (CTextStyleChange*)efe((CArrayRecord*)styles, ((uint)index));
        }
        return change;
    }
    /// <summary>
    /// Does the same as jnc but counts at offset 120 and calls eff for the same index after efe. It
    /// still returns the pointer obtained from efe.
    /// </summary>
    internal static unsafe CTextStyleChange* jnd(CTextRecord* record, int lChange)
    {
        (*(int*)((int)record + 120)) = (*(int*)((int)record + 120)) + 1;
        int index;
        CStyleArrayRecord* styles;
        CTextRecord* slot = (CTextRecord*)((int)record + 96);
        if ((*(int*)slot) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 58), (int)24, (int)1);
        }
        CTextStyleChange* change;
        uint array = ((uint)(*(int*)slot));
        if (array == 0)
        {
            change = null;
        }
        else
        {
            styles = (CStyleArrayRecord*)array;
            index = lChange - 1;
            if (index < 0 || index >= (*(int*)((int)styles + 56)))
            {
                ThrowErrorcodeException((ERRORCODE)(-17));
            }
            void* item = (CTextStyleChange*)efe((CArrayRecord*)styles, ((uint)index));
            eff((CArrayRecord*)styles, ((uint)(lChange - 1)));
            change = (CTextStyleChange*)item;
        }
        return change;
    }
    /// <summary>
    /// Calls ijl on the record and then joo on change lChange, which throws -17 for a bad or
    /// already marked change. With fAdjustCounts set, the change is first read through jnc. For a
    /// type 0 change, its value at 12 is passed to hxv, and for a type 28 change, to hya, both with
    /// the record's field at 48.
    /// </summary>
    internal static unsafe void jne(CTextRecord* record, int lChange, int fAdjustCounts)
    {
        if ((*(int*)((int)record + 96)) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 96), (int*)((int)record + 58), (int)24, (int)1);
        }
        if ((*(int*)((int)record + 96)) != 0)
        {
            ijl((DatabaseRecord*)record);
            if (fAdjustCounts != 0)
            {
                CTextStyleChange* change = jnc((CTextRecord*)record, (int)lChange);
                ushort type = (*(ushort*)((int)change + 8));
                if (type == 0)
                {
                    hxv((*(int*)((int)record + 48)), (*(int*)((int)change + 12)), (int)0);
                }
                else if (type == 28)
                {
                    hya((*(int*)((int)record + 48)), (*(int*)((int)change + 12)), (int)0);
                }
            }
            joo((CStyleArrayRecord*)(*(int*)((int)record + 96)), (int)lChange);
        }
    }
    /// <summary>
    /// An lChange of -1 selects the change head stored inside paragraph lParagraph, at paragraph +
    /// 8, using the paragraph counter at 104. Any other value is a 1-based index into the change
    /// array, handled by the two-argument form.
    /// </summary>
    internal static unsafe CTextStyleChange* jnc(CTextRecord* record, int lParagraph, int lChange)
    {
        if (lChange == -1)
        {
            (*(int*)((int)record + 104)) = (*(int*)((int)record + 104)) + 1;
            uint array = ((uint)(*(int*)((int)record + 100)));
            CTextParagraph* paragraph = null;
            if (array == 0)
            {
                ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 100), (int*)((int)record + 62), (int)26, (int)1);
                array = ((uint)(*(int*)((int)record + 100)));
            }
            if (array != 0)
            {
                paragraph = (CTextParagraph*)efe(array, ((uint)lParagraph));
            }
            return ((CTextStyleChange*)((int)paragraph + 8));
        }
        return (CTextStyleChange*)jnc((CTextRecord*)record, (int)lChange);
    }
    /// <summary>
    /// Is the eff-based counterpart of the three-argument jnc. An lChange of -1 counts at offset
    /// 108 and returns paragraph + 8 from eff; other values go to the two-argument jnd.
    /// </summary>
    internal static unsafe CTextStyleChange* jnd(CTextRecord* record, int lParagraph, int lChange)
    {
        if (lChange == -1)
        {
            (*(int*)((int)record + 108)) = (*(int*)((int)record + 108)) + 1;
            uint array = ((uint)(*(int*)((int)record + 100)));
            CTextParagraph* paragraph = null;
            if (array == 0)
            {
                ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 100), (int*)((int)record + 62), (int)26, (int)1);
                array = ((uint)(*(int*)((int)record + 100)));
            }
            if (array != 0)
            {
                paragraph = (CTextParagraph*)eff(array, ((uint)lParagraph));
            }
            return ((CTextStyleChange*)((int)paragraph + 8));
        }
        return (CTextStyleChange*)jnd((CTextRecord*)record, (int)lChange);
    }
    /// <summary>
    /// Inserts Count paragraphs at Index into the array at slot 100, created on first use. Before
    /// the copy, the first paragraph's field at 4 is passed to hye together with the record's field
    /// at 48.
    /// </summary>
    internal static unsafe void jng(CTextRecord* record, int Index, CTextParagraph* pParagraph, int Count)
    {
        if ((*(int*)((int)record + 100)) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 100), (int*)((int)record + 62), (int)26, (int)1);
        }
        if ((*(int*)((int)record + 100)) != 0)
        {
            hye((*(int*)((int)record + 48)), (*(int*)((int)pParagraph + 4)));
            efc((*(int*)((int)record + 100)), ((uint)Index), (void*)pParagraph, ((uint)Count));
        }
    }
    /// <summary>
    /// Returns paragraph Index and counts the access at offset 104. It returns null when the array
    /// at slot 100 does not exist and cannot be created.
    /// </summary>
    internal static unsafe CTextParagraph* jnh(CTextRecord* record, int Index)
    {
        (*(int*)((int)record + 104)) = (*(int*)((int)record + 104)) + 1;
        uint array;
        CTextRecord* slot = (CTextRecord*)((int)record + 100);
        array = ((uint)(*(int*)slot));
        if (array == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 62), (int)26, (int)1);
            array = ((uint)(*(int*)slot));
            if (array == 0)
            {
                return null;
            }
        }
        return (CTextParagraph*)efe(array, ((uint)Index));
    }
    /// <summary>
    /// Does the same as the two-argument form but does not touch the counter at 104. The number of
    /// paragraphs efe reports from Index is written to *pParagraphsAvailable.
    /// </summary>
    internal static unsafe CTextParagraph* jnh(CTextRecord* record, int Index, int* pParagraphsAvailable)
    {
        uint array;
        CTextRecord* slot = (CTextRecord*)((int)record + 100);
        array = ((uint)(*(int*)slot));
        if (array == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 62), (int)26, (int)1);
            array = ((uint)(*(int*)slot));
            if (array == 0)
            {
                return null;
            }
        }
        return (CTextParagraph*)efe(array, ((uint)Index), (uint*)pParagraphsAvailable);
    }
    /// <summary>
    /// Is the eff-based form of jnh; it counts at offset 108 instead of 104.
    /// </summary>
    internal static unsafe CTextParagraph* jni(CTextRecord* record, int Index)
    {
        (*(int*)((int)record + 108)) = (*(int*)((int)record + 108)) + 1;
        uint array;
        CTextRecord* slot = (CTextRecord*)((int)record + 100);
        array = ((uint)(*(int*)slot));
        if (array == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)slot, (int*)((int)record + 62), (int)26, (int)1);
            array = ((uint)(*(int*)slot));
            if (array == 0)
            {
                return null;
            }
        }
        return (CTextParagraph*)eff(array, ((uint)Index));
    }
    /// <summary>
    /// Applies the paragraph's chain of style changes to Style, then scales the result by the
    /// record's factors. The chain starts at paragraph offset 28, and each change links to the next
    /// through its field at 4, ending at 0.
    /// </summary>
    internal static unsafe void jnl(CTextRecord* record, CTextParagraph* pParagraph, CTextStyle* Style)
    {
        CTextStyleChange* change;
        int changeIndex = (*(int*)((int)pParagraph + 28));
        int scale;
        int fontChanged = 0;
        if (changeIndex != 0)
        {
            do
            {
                change = (CTextStyleChange*)jnc((CTextRecord*)record, (int)changeIndex);
                if (change == null)
                {
                    break;
                }
                // Any change whose type is below 30 sets the flag. jps then runs once after the
                // whole chain rather than once per change.
                if ((*(ushort*)((int)change + 8)) < 30)
                {
                    fontChanged = 1;
                }
                jpj((CTextStyle*)Style, (CTextStyleChange*)change, (int)0);
                changeIndex = (*(int*)((int)change + 4));
            } while (changeIndex != 0);
            if (fontChanged != 0)
            {
                jps((CTextStyle*)Style);
            }
        }
        // A zero factor at offset 70 leaves size and spacing unchanged. Otherwise the size at
        // style offset 80 becomes size * factor / (value at 74). For example, 12, 3 and 2 give 18.
        // The spacing at 88 is scaled by the value at 78.
        scale = (*(int*)((int)record + 70));
        if (scale != 0)
        {
            int spacing;
            int size = (*(int*)((int)Style + 80));
            (*(int*)((int)Style + 80)) = MulDivFixed(size, scale, (*(int*)((int)record + 74)));
            spacing = (*(int*)((int)Style + 88));
            (*(int*)((int)Style + 88)) = MulFixed(spacing, (*(int*)((int)record + 78)));
            jps((CTextStyle*)Style);
        }
    }
    /// <summary>
    /// Removes every change from the paragraph's chain, using the head at offset 28. Changes of
    /// type 4096 to 4111 are deleted through jne with counts adjusted. Other changes are spliced
    /// after lLastChange when it is nonzero, or simply unlinked when it is zero. The first change's
    /// first field is remembered for later.
    /// </summary>
    internal static unsafe void jnq(CTextRecord* record, CTextParagraph* pParagraph, int lLastChange, int bKeepDropCaps)
    {
        int changeIndex;
        CTextStyleChange* change, previous;
        int dropCap = 0;
        ushort type;
        int first = 0;
        changeIndex = (*(int*)((int)pParagraph + 28));
        if (changeIndex != 0)
        {
            do
            {
                change = (CTextStyleChange*)jnc((CTextRecord*)record, (int)changeIndex);
                if (change == null)
                {
                    break;
                }
                (*(int*)((int)pParagraph + 28)) = (*(int*)((int)change + 4));
                if (first == 0)
                {
                    first = (*(int*)change);
                }
                type = (*(ushort*)((int)change + 8));
                if (type >= 4096 && type < 4112)
                {
                    // With bKeepDropCaps set, a type 4111 change is not deleted; its number is
                    // remembered. If several appear, the last one wins.
                    if (bKeepDropCaps != 0 && type == 4111)
                    {
                        dropCap = changeIndex;
                    }
                    else
                    {
                        jne((CTextRecord*)record, (int)changeIndex, (int)1);
                    }
                }
                else if (lLastChange != 0)
                {
                    jnd((CTextRecord*)record, (int)changeIndex);
                    if (lLastChange == -1)
                    {
                        // lLastChange -1 means the target chain head is the one stored inside the
                        // paragraph at offset 8. Any other value names an existing change to
                        // insert after.
                        previous = (CTextStyleChange*)((int)pParagraph + 8);
                    }
                    else
                    {
                        previous = (CTextStyleChange*)jnd((CTextRecord*)record, (int)lLastChange);
                    }
                    (*(int*)((int)change + 4)) = (*(int*)((int)previous + 4));
                    (*(int*)((int)previous + 4)) = changeIndex;
                    (*(int*)change) = (*(int*)previous);
                    (*(int*)previous) = 0;
                    lLastChange = changeIndex;
                }
                changeIndex = (*(int*)((int)pParagraph + 28));
            } while (changeIndex != 0);
        }
        // The kept change becomes the paragraph's whole chain. Its next link is cleared, and it
        // receives the first field remembered from the original first change.
        if (bKeepDropCaps != 0 && dropCap > 0)
        {
            (*(int*)((int)pParagraph + 28)) = dropCap;
            CTextStyleChange* dropCapChange = (CTextStyleChange*)jnd((CTextRecord*)record, (int)dropCap);
            (*(int*)((int)dropCapChange + 4)) = 0;
            (*(int*)dropCapChange) = first;
        }
    }
    /// <summary>
    /// Walks the change chain from lChange and calls jnd on every change for which jny returns
    /// nonzero. The next link is read from the change pointer obtained before that call.
    /// </summary>
    internal static unsafe void jnx(CTextRecord* record, int lChange, PMGDatabase* pSourceDatabase, PMGDatabase* pDestDatabase)
    {
        if (lChange != 0)
        {
            do
            {
                CTextStyleChange* change = (CTextStyleChange*)jnc((CTextRecord*)record, (int)lChange);
                if (jny((CTextRecord*)record, (CTextStyleChange*)change, pSourceDatabase, pDestDatabase) != 0)
                {
                    jnd((CTextRecord*)record, (int)lChange);
                }
                lChange = (*(int*)((int)change + 4));
            } while (lChange != 0);
        }
    }
    /// <summary>
    /// Creates a new change with jon and links it directly after change lChange. The new change
    /// takes over the old one's next link and first field. The old change's first field is cleared,
    /// and its next link becomes the number jon wrote to *plNewChange.
    /// </summary>
    internal static unsafe CTextStyleChange* joe(CTextRecord* record, int lChange, int* plNewChange)
    {
        if (*(int*)((int)record + 96) == 0)
        {
            ijs((DatabaseRecord*)record, (DatabaseRecord**)((int)record + 96), (int*)((int)record + 58), (int)24, (int)1);
        }
        CTextStyleChange* change, newChange;
        if (*(int*)((int)record + 96) == 0)
        {
            newChange = null;
        }
        else
        {
            ijl((DatabaseRecord*)record);
            newChange = (CTextStyleChange*)jon((CStyleArrayRecord*)(*(int*)((int)record + 96)), (int*)plNewChange);
        }
        change = (CTextStyleChange*)jnc((CTextRecord*)record, (int)lChange);
        (*(int*)((int)newChange + 4)) = (*(int*)((int)change + 4));
        (*(int*)((int)change + 4)) = (*(int*)plNewChange);
        (*(int*)newChange) = (*(int*)change);
        (*(int*)change) = 0;
        return newChange;
    }
    internal static unsafe void joh(CCharacterArrayRecord* array)
    {
        efo((CArrayRecord*)array);
    }
    internal static unsafe void jol(CStyleArrayRecord* array)
    {
        efo((CArrayRecord*)array);
    }
    /// <summary>
    /// Marks change number lChange (1-based) with type 65534 and calls ijl on the array. The
    /// array's field at 92 is lowered to that index if it was higher. For example, marking change 3
    /// when it held 5 sets it to 2.
    /// </summary>
    internal static unsafe void joo(CStyleArrayRecord* styles, int lChange)
    {
        lChange = lChange - 1;
        if (lChange >= 0 && lChange < (*(int*)((int)styles + 56)))
        {
            CTextStyleChange* change = (CTextStyleChange*)efe((CArrayRecord*)styles, ((uint)lChange));
            if ((*(ushort*)((int)change + 8)) != 65534)
            {
                (*(short*)((int)change + 8)) = unchecked((short)65534);
                if (lChange < (*(int*)((int)styles + 92)))
                {
                    (*(int*)((int)styles + 92)) = (int)lChange;
                }
                ijl((DatabaseRecord*)styles);
                return;
            }
        }
        // Reached when the index is out of range or the change already carries 65534, so marking
        // the same change twice throws -17.
        ThrowErrorcodeException((ERRORCODE)(-17));
    }
    internal static unsafe void jou(CParagraphArrayRecord* array)
    {
        efo((CArrayRecord*)array);
    }
    /// <summary>
    /// Appends newElement at the position equal to the current count at array offset 8, and returns
    /// that position.
    /// </summary>
    internal static unsafe int iaq(CStringArray* array, sbyte* newElement)
    {
        int index = (*(int*)((int)array + 8));
        kae((CStringArray*)array, index, newElement);
        return index;
    }
    /// <summary>
    /// Reads the byte as signed, so 255 comes back as -1. jox does the same one byte later.
    /// </summary>
    internal static unsafe int jow(CTextStyle* style)
    {
        return (sbyte)(*(byte*)((int)style + 78));
    }
    internal static unsafe int jox(CTextStyle* style)
    {
        return (sbyte)(*(byte*)((int)style + 79));
    }
    internal static unsafe void joy(CTextStyle* style, int nUnderline)
    {
        (*(sbyte*)((int)style + 96)) = (sbyte)nUnderline;
    }
    internal static unsafe void joz(CTextStyle* style, int n)
    {
        (*(short*)((int)style + 182)) = (short)n;
    }
    internal static unsafe void jpa(CTextStyle* style, int n)
    {
        (*(short*)((int)style + 184)) = (short)n;
    }
    internal static unsafe int jpb(CTextStyle* style)
    {
        return (*(int*)((int)style + 152));
    }
    internal static unsafe ALIGN_TYPE jpc(TextStyle* style)
    {
        return (ALIGN_TYPE)(*(short*)((int)style + 54));
    }
    internal static unsafe UNDERLINE_STYLE jpd(TextStyle* style)
    {
        return (UNDERLINE_STYLE)(*(short*)((int)style + 90));
    }
    internal static unsafe void jph(CTabArray* tabs)
    {
        edu((FixArrayConfusion.Array*)tabs);
    }
    /// <summary>
    /// Hands the old font at offset 74 to hxv, stores lFont, then hands the new font to hxw. Both
    /// calls use the values at offsets 194 and 198.
    /// </summary>
    internal static unsafe void gdm(CTextStyle* style, int lFont)
    {
        hxv((*(int*)((int)style + 194)), (*(int*)((int)style + 74)), (*(int*)((int)style + 198)));
        (*(int*)((int)style + 74)) = lFont;
        hxw((*(int*)((int)style + 194)), lFont, (*(int*)((int)style + 198)));
    }
    /// <summary>
    /// Resets the font at 74 and the value at 152 to 0. The old values go to hxv and hya, and the
    /// new zeros to hxw and hxz, all with the style's values at 194 and 198.
    /// </summary>
    internal static unsafe void jpo(CTextStyle* style)
    {
        hxv((*(int*)((int)style + 194)), (*(int*)((int)style + 74)), (*(int*)((int)style + 198)));
        (*(int*)((int)style + 74)) = 0;
        hxw((*(int*)((int)style + 194)), (int)0, (*(int*)((int)style + 198)));
        hya((*(int*)((int)style + 194)), (*(int*)((int)style + 152)), (*(int*)((int)style + 198)));
        (*(int*)((int)style + 152)) = 0;
        hxz((*(int*)((int)style + 194)), (int)0, (*(int*)((int)style + 198)));
    }
    internal static unsafe void jpp(CTextStyle* style)
    {
        jpo((CTextStyle*)style);
    }
    /// <summary>
    /// Replaces the value at offset 152. The old value goes to hya and the new one to hxz, in the
    /// same order as gdm does for fonts.
    /// </summary>
    internal static unsafe void jpb(CTextStyle* style, int nHyperlinkStyle)
    {
        hya((*(int*)((int)style + 194)), (*(int*)((int)style + 152)), (*(int*)((int)style + 198)));
        (*(int*)((int)style + 152)) = nHyperlinkStyle;
        hxz((*(int*)((int)style + 194)), nHyperlinkStyle, (*(int*)((int)style + 198)));
    }
    /// <summary>
    /// Returns a pointer into the information block itself, not a copy. jqa and jqb do the same at
    /// offsets 113 and 153.
    /// </summary>
    internal static unsafe sbyte* jpz(CFontFaceInformation* info)
    {
        return (sbyte*)((int)info + 32);
    }
    internal static unsafe sbyte* jqa(CFontFaceInformation* info)
    {
        return (sbyte*)((int)info + 113);
    }
    internal static unsafe sbyte* jqb(CFontFaceInformation* info)
    {
        return (sbyte*)((int)info + 153);
    }

    internal static unsafe ushort jqc(CFontFaceInformation* info)
    {
        return (*(ushort*)((int)info + 202));
    }
    /// <summary>
    /// Each of these three passes the CTIFFInfo embedded at helper offset 8 on to the matching jqo,
    /// jqp or jqq call.
    /// </summary>
    internal static unsafe ERRORCODE jqd(TIFFHelper* helper, StorageDevice* device)
    {
        return (ERRORCODE)jqo((CTIFFInfo*)((int)helper + 8), device);
    }
    internal static unsafe ERRORCODE jqe(TIFFHelper* helper, StorageDevice* device)
    {
        return (ERRORCODE)jqp((CTIFFInfo*)((int)helper + 8), device);
    }
    internal static unsafe ushort jqf(TIFFHelper* helper, StorageDevice* device)
    {
        return (ushort)jqq((CTIFFInfo*)((int)helper + 8), device);
    }
    internal static unsafe void jqj(TIFFDriver* driver)
    {
        jre((CTIFFImageDriver*)driver);
    }
    /// <summary>
    /// Returns -4 without calling jrg whenever the driver's field at offset 194 is nonzero.
    /// </summary>
    internal static unsafe ERRORCODE jqk(TIFFDriver* driver, PALETTE_INFO* palette)
    {
        if ((*(int*)((int)driver + 194)) != 0)
        {
            return (ERRORCODE)(-4);
        }
        return (ERRORCODE)jrg((CTIFFImageDriver*)driver, palette);
    }
    /// <summary>
    /// Reverses the four bytes in place: the two halves are swapped first, then the bytes inside
    /// each half. For example, bytes A B C D become C D A B and then D C B A.
    /// </summary>
    internal static unsafe void jql(int* value)
    {
        byte high, low;
        ushort word = (*(ushort*)value);
        (*(ushort*)value) = (*(ushort*)((int)value + 2));
        (*(ushort*)((int)value + 2)) = word;
        low = (*(byte*)value);
        (*(byte*)value) = (*(byte*)((int)value + 1));
        (*(byte*)((int)value + 1)) = low;
        high = (*(byte*)((int)value + 2));
        (*(byte*)((int)value + 2)) = (*(byte*)((int)value + 2 + 1));
        (*(byte*)((int)value + 2 + 1)) = high;
    }
    /// <summary>
    /// Clears the entry pointer at offset 50 and returns the same info, so the result can be
    /// chained.
    /// </summary>
    internal static unsafe CTIFFInfo* jqm(CTIFFInfo* info)
    {
        (*(int*)((int)info + 50)) = (int)0;
        return (CTIFFInfo*)info;
    }
    /// <summary>
    /// Passes the pointer at offset 50 to jxg, then clears it and the field at 54, so a later jqn
    /// passes 0.
    /// </summary>
    internal static unsafe void jqn(CTIFFInfo* info)
    {
        jxg((*(int*)((int)info + 50)));
        (*(int*)((int)info + 50)) = (int)0;
        (*(int*)((int)info + 54)) = (int)0;
    }
    /// <summary>
    /// Returns 50 for any info and device; neither argument is read.
    /// </summary>
    internal static unsafe ushort jqq(CTIFFInfo* info, StorageDevice* device)
    {
        return 50;
    }
    /// <summary>
    /// Swaps data in place only when the 16-bit value at info offset 2 is not 18761. Type 3 swaps
    /// two bytes, type 4 reverses four, and type 5 reverses two consecutive 4-byte values through
    /// jql. Other types are left unchanged.
    /// </summary>
    internal static unsafe void jqr(CTIFFInfo* info, TIFF_DATA* data, short nType)
    {
        if ((*(ushort*)((int)info + 2)) != 18761)
        {
            int type = nType;
            switch (type)
            {
                case 3:
                    byte first = (*(byte*)data);
                    (*(byte*)data) = (*(byte*)((int)data + 1));
                    (*(byte*)((int)data + 1)) = first;
                    break;
                case 4:
                    byte high, low;
                    ushort word = (*(ushort*)data);
                    (*(ushort*)data) = (*(ushort*)((int)data + 2));
                    (*(ushort*)((int)data + 2)) = word;
                    low = (*(byte*)data);
                    (*(byte*)data) = (*(byte*)((int)data + 1));
                    (*(byte*)((int)data + 1)) = low;
                    high = (*(byte*)((int)data + 2));
                    (*(byte*)((int)data + 2)) = (*(byte*)((int)data + 2 + 1));
                    (*(byte*)((int)data + 2 + 1)) = high;
                    break;
                case 5:
                    jql((int*)data);
                    jql((int*)((int)data + 4));
                    break;
            }
        }
    }
    /// <summary>
    /// Scans at most 16 entries, 32 bytes apart, from the pointer at info offset 50, comparing the
    /// tag at entry offset 16. It stops with null at the first tag greater than nTag, so a match is
    /// only found in a table sorted by ascending tag.
    /// </summary>
    internal static unsafe TIFF_ENTRY* jqs(CTIFFInfo* info, short nTag)
    {
        TIFF_ENTRY* entry = (TIFF_ENTRY*)(*(int*)((int)info + 50));
        int count = 0;
        do
        {
            int tag = (*(short*)((int)entry + 16));
            if (tag == nTag)
            {
                return entry;
            }
            if (tag > nTag)
            {
                return null;
            }
            count = count + 1;
            entry = (TIFF_ENTRY*)((int)entry + 32);
        } while (((uint)count) < 16);
        return null;
    }
}
