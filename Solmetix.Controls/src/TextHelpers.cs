/*
 * Static helpers for WPF FlowDocument editing: building, cloning, serializing and dumping
 * documents, mapping character indexes and word boundaries to TextPointers, measuring runs,
 * reading and applying formatting on TextRanges, replacing merge keys, and removing blocks and
 * inlines the code treats as unsupported. Most walks step through TextPointer context positions
 * and act only where the next symbol is text, whose parent element is then handled as a Run.
 * Formatting setters either call TextRange.ApplyPropertyValue directly or first split runs at the
 * range edges with IsolateRunsInTextRange, so only the selected text changes. The only shared
 * state is the read-only _maxCharCount cap, which RemoveUnsupportedItems and its helpers compare
 * against a running character count passed by ref. SetFontSize reads paragraph line-height ratios
 * before changing the size so the spacing can be rebuilt afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Solmetix.Common.Utilities;
using Run = System.Windows.Documents.Run;

namespace Solmetix.Controls
{
    /// <summary>
    /// All members are static, so the class holds no per-instance state and callers never need an
    /// instance.
    /// </summary>
    public class TextHelpers
    {
        /// <summary>
        /// Character cap (65535) used by RemoveUnsupportedItems: once the running count of run text
        /// exceeds it, every later block or inline the removal walk meets is deleted instead of
        /// cleaned.
        /// </summary>
        public static readonly int _maxCharCount = 0xffff;
        #region Flow Document Utilities

        /// <summary>
        /// Creates a basic FlowDocument containing just text, with some basic parameters set.
        /// </summary>
        /// <param name="text">Initial plain text for document</param>
        /// <param name="font">Default Font family</param>
        /// <param name="fontSize">Default text size</param>
        /// <param name="fontWeight">Default font weight</param>
        /// <param name="fontStyle">Default font style</param>
        /// <param name="foreground">Default text color</param>
        /// <param name="textAlignment">Default horizontal alignment</param>
        /// <param name="textVerticalAlignment">Default vertical alignment</param>
        /// <param name="pageWidth">Width of document page</param>
        /// <param name="columnWidth">Text column width (aka word-wraps text when it hits this point)</param>
        /// <param name="pagePadding">Padding around text</param>
        /// <returns>FlowDocument with initial properties set</returns>
        public static FlowDocument CreateFlowDocument(string text, FontFamily font, Double fontSize, FontWeight fontWeight, FontStyle fontStyle, Brush foreground, TextAlignment textAlignment, TextVerticalAlignment textVerticalAlignment, double pageWidth, Double columnWidth, Thickness pagePadding)
        {
            // Assigning Text to a range spanning the whole empty document makes WPF create the
            // block and run that hold the initial text.
            FlowDocument document = new FlowDocument();
            TextPointer startOfText = document.ContentStart;
            TextPointer endOfText = document.ContentEnd;
            TextRange basicTextRange = new TextRange(startOfText, endOfText);
            basicTextRange.Text = text;

            document.FontFamily = font;
            document.FontSize = fontSize;
            document.FontWeight = fontWeight;
            document.FontStyle = fontStyle;
            document.Foreground = foreground;
            document.TextAlignment = textAlignment;
            // LineHeight starts equal to the font size, giving a line-height ratio of 1 that
            // GetLineHeights and SetFontSize later preserve.
            document.LineHeight = fontSize;
            document.PageWidth = pageWidth;
            document.ColumnWidth = columnWidth;
            document.PagePadding = pagePadding;

            return document;
        }

        /// <summary>
        /// Clones a FlowDocument
        /// </summary>
        /// <param name="source">Document to clone</param>
        /// <returns></returns>
        public static FlowDocument CloneFlowDocument (FlowDocument source)
        {
            // Starts from an empty document carrying the source's document-level font, color,
            // alignment and page settings; the content itself is copied afterwards through XAML.
            FlowDocument doc = CreateFlowDocument("", source.FontFamily, source.FontSize, source.FontWeight, source.FontStyle, source.Foreground, source.TextAlignment, TextVerticalAlignment.Center, source.PageWidth, source.ColumnWidth, source.PagePadding);
            var docRange = new TextRange(doc.ContentStart, doc.ContentEnd);
            var srcRange = new TextRange(source.ContentStart, source.ContentEnd);

            using (var stream = new MemoryStream())
            {
                // Saving as DataFormats.Xaml keeps inline formatting, which copying the plain Text
                // would lose.
                srcRange.Save(stream, DataFormats.Xaml);
                // Rewinds the stream after writing; without this Load would start at the end and
                // read nothing.
                stream.Position = 0;
                docRange.Load(stream, DataFormats.Xaml);
            }

            return doc;
        }

        /// <summary>
        /// Unserializes a flow document from xaml data which it returns as a list of bytes 
        /// </summary>
        /// <param name="data">XAML sata in byte array</param>
        /// <returns>Deserialized document</returns>
        public static FlowDocument FlowDocFromBytes(byte[] data)
        {
            FlowDocument doc = new FlowDocument();
            // LoadFromByteArray is an extension method from Solmetix.Common.Utilities; this
            // wrapper only supplies the fresh target document.
            doc.LoadFromByteArray(data);
            return doc;
        }

        /// <summary>
        /// Serializes a flow document into a byte array containing xaml data
        /// </summary>
        /// <param name="document">Flow document to return as data</param>
        /// <returns>Byte array containing xaml data</returns>
        public static byte[] BytesFromFlowDoc(FlowDocument document)
        {
            // Delegates to the ToByteArray extension from Solmetix.Common.Utilities, the
            // counterpart of FlowDocFromBytes.
            return document.ToByteArray();
        }

        /// <summary>
        /// Creates a dump file of the specified flow document and returns the file path as a string
        /// </summary>
        /// <param name="document">Flow Document to dump</param>
        /// <returns>Path to document dump</returns>
        public static string DocumentDump(FlowDocument document)
        {
            // Writes to the user's Personal (Documents) folder under a fixed name, so each call
            // overwrites the previous dump because FileMode.Create truncates an existing file.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Document_Dump.xml";
            TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
            using (FileStream stream = File.Open(path, FileMode.Create))
            {
                // The dump is the XAML form of the whole content range, the same format
                // CloneFlowDocument uses to copy content.
                range.Save(stream, DataFormats.Xaml);
            }

            return path;
        }

        /// <summary>
        /// Maps a plain-text character index, counted from startPointer, to a TextPointer.
        /// Paragraph ends and LineBreak ends each count as one character, text runs count their
        /// length, and other element edges count nothing. Returns null for a negative index, a null
        /// start, or an index beyond the document's content.
        /// </summary>
        public static TextPointer GetPositionAtCharacterIndex(TextPointer startPointer, int index)
        {
            if (index < 0 || startPointer == null)
            {
                return null;
            }

            int count = 0;
            // Context positions jump over whole text runs, so count grows by a run's full length
            // in one step and the exact spot inside the run is recovered by an offset afterwards.
            for(TextPointer pointer = startPointer; pointer != null; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Stops at DocumentEnd so the walk never steps past the last content.
                if (pointer.CompareTo(pointer.DocumentEnd) == 0)
                {
                    break;
                }

                var context = pointer.GetPointerContext(LogicalDirection.Forward);
                int length = 0;
                if (context == TextPointerContext.ElementEnd && pointer.Parent is Paragraph)
                {
                    count++;
                }
                else if (context == TextPointerContext.ElementEnd && pointer.Parent is LineBreak)
                {
                    count++;
                }
                else if (context == TextPointerContext.Text)
                {
                    length = pointer.GetTextRunLength(LogicalDirection.Forward);
                    count += length;
                }

                // Example: with count at 3 before a run "Hello" and index 5, length is 5 and count
                // becomes 8; the offset is 5 - 8 + 5 = 2, two characters into the run. At an
                // element end length is 0 and index - count is not positive, so the offset clamps
                // to 0 and the pointer itself is returned.
                if (count >= index)
                {
                    // Inside a text run the offset is counted from the run's start.
                    return pointer.GetPositionAtOffset(Math.Max(index - count + length, 0), LogicalDirection.Forward);
                }
            }

            // Reached only when the index lies past all counted characters.
            return null;
        }

        /// <summary>
        /// Convenience overload that starts counting at the document's ContentStart.
        /// </summary>
        public static TextPointer GetPositionAtCharacterIndex(FlowDocument document, int index)
        {
            if (index < 0 || document == null)
            {
                return null;
            }

            var startOfText = document.ContentStart;
            return GetPositionAtCharacterIndex(startOfText, index);
        }

        /// <summary>
        /// TextRange.Text flattens the whole document, writing paragraph breaks as line breaks and
        /// dropping all formatting.
        /// </summary>
        public static string PlainTextFromFlowDocument(FlowDocument document)
        {
            var stringRange = new TextRange(document.ContentStart, document.ContentEnd);

            return stringRange.Text;
        }

        /// <summary>
        /// Looks only at inlines directly inside top-level paragraphs: a Run counts when its Text
        /// is non-empty, whitespace included, and any Hyperlink counts whatever it holds. Text
        /// inside other spans, lists, sections or tables is not seen, so a document holding text
        /// only there reports false.
        /// </summary>
        public static bool HasText(FlowDocument document)
        {
            foreach (var block in document.Blocks)
            {
                Paragraph paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    foreach (var inline in paragraph.Inlines)
                    {
                        Run run = inline as Run;
                        if (run != null)
                        {
                            if (string.IsNullOrEmpty(run.Text))
                            {
                                // Empty runs are skipped rather than ending the scan, so a later
                                // run in the same paragraph can still report text.
                                continue;
                            }

                            return true;
                        }

                        Hyperlink link = inline as Hyperlink;
                        bool hasFieldText = (link != null);
                        if (hasFieldText)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion Flow Document Utilities

        #region TextPointer Utilities

        /// <summary>
        /// Finds the word by first moving forward to the next word boundary, then backward from
        /// that boundary, so the range ends at the word's trailing boundary. Returns null if either
        /// search runs off the document.
        /// </summary>
        public static TextRange GetWord(TextPointer pointer)
        {
            TextRange word = null;

            TextPointer endOfWord = null;
            TextPointer startOfWord = null;
            endOfWord = GetPositionAtWordBoundary(pointer, LogicalDirection.Forward);
            if (endOfWord != null)
            {
                startOfWord = GetPositionAtWordBoundary(endOfWord, LogicalDirection.Backward);
            }

            if (startOfWord != null && endOfWord != null)
            {
                word = new TextRange(startOfWord, endOfWord);
            }

            return word;
        }

        /// <summary>
        /// Snaps pointer to an insertion position, then steps insertion positions in direction
        /// until IsPositionNextToWordBreak accepts one. Returns null when GetNextInsertionPosition
        /// runs out before a break is found.
        /// </summary>
        public static TextPointer GetPositionAtWordBoundary(TextPointer pointer, LogicalDirection direction)
        {
            if (!pointer.IsAtInsertionPosition)
            {
                pointer = pointer.GetInsertionPosition(direction);
            }

            TextPointer nextPointer = pointer;
            while (nextPointer != null && !IsPositionNextToWordBreak(nextPointer, direction))
            {
                nextPointer = nextPointer.GetNextInsertionPosition(direction);
            }

            return nextPointer;
        }

        /// <summary>
        /// A position counts as a word break when the next character in direction is a space and
        /// the character on the other side is not, or when no text follows in direction even after
        /// snapping to an insertion position, so element edges count as breaks. Only the space
        /// character is tested; tabs and other whitespace do not break words.
        /// </summary>
        public static bool IsPositionNextToWordBreak(TextPointer pointer, LogicalDirection direction)
        {
            bool isWordBreak = false;

            if (pointer.GetPointerContext(direction) != TextPointerContext.Text)
            {
                pointer = pointer.GetInsertionPosition(direction);
            }

            if (pointer.GetPointerContext(direction) == TextPointerContext.Text)
            {
                var opposingDirection = (direction == LogicalDirection.Forward) ? LogicalDirection.Backward : LogicalDirection.Forward;

                char[] dataSameDirection = new char[1];
                char[] dataOpposingDirection = new char[1];

                // GetTextInRun copies nothing when the run has no character on that side, leaving
                // the array's default '\0', which counts as not a space. Example going forward in
                // "ab cd" between 'b' and ' ': the forward character is ' ' and the backward one
                // is 'b', so this is a break.
                pointer.GetTextInRun(direction, dataSameDirection, 0, 1);
                pointer.GetTextInRun(opposingDirection, dataOpposingDirection, 0, 1);

                if (dataSameDirection[0] == ' ' && dataOpposingDirection[0] != ' ')
                {
                    isWordBreak = true;
                }
            }
            else
            {
                isWordBreak = true;
            }

            return isWordBreak;
        }

        #endregion TextPointer Utilities

        #region Measurements

        /// <summary>
        /// We cannot LOAD a FlowDocument from xaml without repeatedly loading a single FormattedText object (repeatedly giving it new text, formatting, size). This is because the FontSize is not serialized and it is too
        /// expensive to reverse the xaml to figure out the the largest font size in a Run.
        /// LineHeight is respected in flow documents, and can be considered the EH Y scaler
        /// </summary>
        /// <param name="run">Run of text to get formatted</param>
        /// <param name="lineHeight">Height (Y) scaler</param>
        /// <param name="width">Calculated width of text</param>
        /// <returns>FormattedText object</returns>
        public static FormattedText GetFormattedText(Run run, Double lineHeight, out Double width)
        {
            // The Typeface is built from the family name only; weight, style and decorations are
            // applied to the whole text afterwards instead.
            FormattedText text = new FormattedText(run.Text, CultureInfo.CurrentCulture, run.FlowDirection, new Typeface(run.FontFamily.ToString()), run.FontSize, run.Foreground);

            // LineHeight forces each line to the given height, which is how paragraph spacing
            // reaches the measurement.
            text.LineHeight = lineHeight;
            text.SetFontWeight(run.FontWeight);
            text.SetFontStyle(run.FontStyle);
            text.SetTextDecorations(run.TextDecorations);

            // Trailing spaces are included so widths of consecutive runs measured this way can be
            // summed into a line width.
            width = text.WidthIncludingTrailingWhitespace;

            return text;
        }

        /// <summary>
        /// Measures a paragraph as one unwrapped line: height is the paragraph's LineHeight
        /// (automatic NaN counts as 0) raised to the tallest run, and width is the sum of all run
        /// widths. A null paragraph yields 0 by 0.
        /// </summary>
        public static void GetFormattedTextMeasurements(Paragraph paragraph, out Double height, out Double width)
        {
            width = 0;

            if (paragraph == null)
            {
                height = 0;
                return;
            }

            height = double.IsNaN(paragraph.LineHeight) ? 0 : paragraph.LineHeight;

            GetFormattedTextMeasurementsForInlines(paragraph.Inlines, ref height, ref width);
        }

        /// <summary>
        /// Recurses into every Span, including subclasses such as Bold or Hyperlink, so nested runs
        /// are measured; any other inline that is not a Run, such as a LineBreak, reaches the run
        /// measurer as null and is ignored.
        /// </summary>
        private static void GetFormattedTextMeasurementsForInlines(IEnumerable<Inline> inlineCollection, ref Double height, ref Double width)
        {
            if (inlineCollection == null)
            {
                return;
            }

            foreach (var inline in inlineCollection)
            {
                var span = (inline as Span);
                if (span != null)
                {
                    GetFormattedTextMeasurementsForInlines(span.Inlines, ref height, ref width);
                }
                else
                {
                    GetFormattedTextMeasurementsForRun((inline as Run), ref height, ref width);
                }
            }
        }

        private static void GetFormattedTextMeasurementsForRun(Run run, ref Double height, ref Double width)
        {
            if (run == null) return;

            // Whitespace-only or empty runs are measured as "a" so they still contribute a line
            // height, but their width below is zero. Example: runs "Hi" at 12pt and "   " at 20pt
            // give the height of "a" at 20pt and the width of "Hi" alone.
            string text = string.IsNullOrWhiteSpace(run.Text) ? "a" : run.Text;

            FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentCulture, run.FlowDirection, new Typeface(run.FontFamily.ToString()), run.FontSize, run.Foreground);
            formattedText.SetFontWeight(run.FontWeight);
            formattedText.SetFontStyle(run.FontStyle);
            formattedText.SetTextDecorations(run.TextDecorations);

            // Height keeps the maximum over runs while width accumulates, because the runs are
            // treated as sitting side by side on one line.
            height = height < formattedText.Height ? formattedText.Height : height;
            width += string.IsNullOrWhiteSpace(run.Text) ? 0 : formattedText.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// Returns the largest effective FontSize among a paragraph's direct inlines; a Span
        /// reports its own size, not the sizes of runs nested in it. Falls back to the block's
        /// FontSize when there are no inlines, and returns 0 for any block that is not a Paragraph.
        /// </summary>
        public static double GetLargestFontSize(Block block)
        {
            Double largestFontSize = 0;

            Paragraph paragraph = block as Paragraph;
            if (paragraph != null)
            {
                foreach (var inline in paragraph.Inlines)
                {
                    largestFontSize = Math.Max(largestFontSize, inline.FontSize);
                }

                if (largestFontSize == 0)
                {
                    largestFontSize = block.FontSize;
                }
            }

            return largestFontSize;
        }

        #endregion Measurements

        #region Document Property Discovery

        /// <summary>
        /// Returns a collection of strings containing the names of all font in a flow document
        /// </summary>
        /// <param name="document">Flow document to search</param>
        /// <returns></returns>
        public static HashSet<string> GetAllFontFamilies(FlowDocument document)
        {
            // A null document yields an empty set because the loop starts at null. Every text
            // segment adds its parent run's family in string form, and the HashSet drops
            // duplicates.
            var fonts = new HashSet<string>();

            for (TextPointer pointer = (document == null) ? null : document.ContentStart;
                pointer != null; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Stops on reaching ContentEnd so nothing past the content is read.
                if (pointer.CompareTo(document.ContentEnd) == 0) break;

                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    FontFamily font = ((Run)pointer.Parent).FontFamily;
                    fonts.Add(font.ToString());
                }
            }

            return fonts;
        }

        /// <summary>
        /// Fills the ref arguments from the first text run found, with alignment read as the
        /// TextAlignment value seen at that run. If the document holds no text, the document's own
        /// properties are used instead.
        /// </summary>
        public static void GetInitialTextProperties(FlowDocument document, ref FontFamily font, ref Double fontSize, ref FontWeight fontWeight, ref FontStyle fontStyle, ref Brush foreground, ref TextAlignment textAlignment)
        {
            for (TextPointer pointer = (document == null) ? null : document.ContentStart;
                pointer != null; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (pointer.CompareTo(document.ContentEnd) == 0) break;

                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    Run run = (Run)pointer.Parent;
                    font = run.FontFamily;
                    fontSize = run.FontSize;
                    fontWeight = run.FontWeight;
                    fontStyle = run.FontStyle;
                    foreground = run.Foreground;
                    textAlignment = (TextAlignment)run.GetValue(FlowDocument.TextAlignmentProperty);

                    // Returning here skips the document-level fallback below.
                    return;
                }
            }

            font = document.FontFamily;
            fontSize = document.FontSize;
            fontWeight = document.FontWeight;
            fontStyle = document.FontStyle;
            foreground = document.Foreground;
            textAlignment = document.TextAlignment;
        }

        /// <summary>
        /// Walks context positions in direction from pointer and returns the first text-holding
        /// inline whose value of property equals value. Values are compared boxed with Equals, and
        /// a property whose value is a reference type never matches because the as ValueType cast
        /// yields null. Returns null when the walk ends without a match.
        /// </summary>
        public static Inline FindNextInlineMatchingProperty(TextPointer pointer, DependencyProperty property, ValueType value, LogicalDirection direction)
        {
            for (; pointer != null; pointer = pointer.GetNextContextPosition(direction))
            {
                if(pointer.GetPointerContext (direction) == TextPointerContext.Text) 
                {
                    Inline run = (Inline)pointer.Parent;
                    ValueType val = run.GetValue(property) as ValueType;
                    if (val != null && val.Equals(value))
                    {
                        return run;
                    }
                }            
            }

            return null;
        }

        #endregion Document Property Discovery

        #region TextRange Manipulation

        /// <summary>
        /// Finds ANY occurences in a doc of the Key and replaces them with their corresponding Value
        /// </summary>
        /// <param name="document">Flow document to process</param>
        /// <param name="replaceArgs">Dictionary of strings to replace</param>
        /// <param name="start">Strating text pointer position</param>
        /// <param name="direction">Direction to search</param>
        /// <returns></returns>
        public static int ReplaceTextInDocument(FlowDocument document, Dictionary<string, string> replaceArgs, TextPointer start, LogicalDirection direction, bool caseSensitive)
        {
            // Replaces every occurrence of each non-empty key with its value, run by run, and
            // returns the number of replacements. Matching is per run, so a key split across two
            // runs is not found. Keys are applied in dictionary order, so a later key can match
            // text produced by an earlier replacement in the same run.
            int replaceCount = 0;

            var compareType = (caseSensitive) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            for (; start != null; start = start.GetNextContextPosition(direction))
            {
                if(start.GetPointerContext (direction) == TextPointerContext.Text) 
	            {
                    Run run = start.Parent as Run;
                    if (run != null)
                    {
                        string text = run.Text;

                        bool textChanged = false;
                        foreach (var mergeField in replaceArgs.Keys)
                        {
                            if (mergeField.Length > 0)
                            {
                                // After each replacement the search resumes just past the inserted
                                // value, so a value containing its own key is not replaced again.
                                // Example: key "{Name}" with value "Bob" in "Hi {Name}, {Name}":
                                // the first hit at 3 gives "Hi Bob, {Name}", the search resumes at
                                // 6 and finds 8, for a count of 2.
                                for (int index = text.IndexOf(mergeField, 0, compareType);
                                    index >= 0;
                                    index = text.IndexOf(mergeField, index + replaceArgs[mergeField].Length, compareType))
                                {
                                    text = text.Remove(index, mergeField.Length);
                                    text = text.Insert(index, replaceArgs[mergeField]);
                                    replaceCount++;
                                    textChanged = true;
                                }
                            }
                        }

                        // Text is written back only when something changed, leaving untouched runs
                        // unmodified.
                        if (textChanged)
                        {
                            run.Text = text;
                        }
                    }
                }
            }

            return replaceCount;
        }

        /// <summary>
        /// Determines whether ANY of the Keys occur in a doc
        /// </summary>
        /// <param name="document">Flow document to process</param>
        /// <param name="replaceArgs">Dictionary of strings to look for</param>
        /// <param name="start">Strating text pointer position</param>
        /// <param name="direction">Direction to search</param>
        /// <returns></returns>
        public static bool FlowDocHasSpecificFields(FlowDocument document, Dictionary<string, string> replaceArgs, TextPointer start, LogicalDirection direction, bool caseSensitive)
        {
            // Same run-by-run search as ReplaceTextInDocument without changing anything; true when
            // any run contains any non-empty key. The break only leaves the key loop, so the walk
            // carries on to the end, but the flag never returns to false.
            bool foundFields = false;

            var compareType = (caseSensitive) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            for (; start != null; start = start.GetNextContextPosition(direction))
            {
                if (start.GetPointerContext(direction) == TextPointerContext.Text)
                {
                    Run run = start.Parent as Run;
                    if (run != null)
                    {
                        string value = run.Text;
                        foreach (var mergeField in replaceArgs.Keys)
                        {
                            if (mergeField.Length > 0)
                            {
                                int index = value.IndexOf(mergeField, 0, compareType);
                                if (index >= 0)
                                {
                                    foundFields = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return foundFields;
        }

        /// <summary>
        /// Strips unsupported blocks and inlines from the whole document while counting run text,
        /// and returns true when the count exceeded the cap; anything met after that point was
        /// dropped.
        /// </summary>
        public static bool RemoveUnsupportedItems (FlowDocument document)
        {
            int charCount = 0;
            RemoveUnsupportedBlocks(document.Blocks, ref charCount);

            return charCount > _maxCharCount;
        }

        /// <summary>
        /// Visits blocks in order, reading NextBlock before any removal so the walk survives
        /// deleting the current block. Paragraphs are kept with spacing reset, lists are flattened
        /// into their paragraphs, and every other block kind, such as sections or tables, is
        /// removed.
        /// </summary>
        public static void RemoveUnsupportedBlocks (BlockCollection blocks, ref int charCount)
        {
            Block nextBlock;
            for (var block = blocks.FirstBlock; block != null; block = nextBlock)
            {
                nextBlock = block.NextBlock;
                // Once the cap is exceeded, every remaining block is removed without being
                // counted.
                if(charCount > _maxCharCount)
                {
                    blocks.Remove(block);
                    continue;
                }

                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    // Margins, padding, indent and keep flags are reset to neutral values before
                    // the inlines are cleaned.
                    paragraph.Margin = new Thickness(0);
                    paragraph.KeepTogether = false;
                    paragraph.KeepWithNext = false;
                    paragraph.Padding = new Thickness(0);
                    paragraph.TextIndent = 0;
                    
                    RemoveUnsupportedInlines(paragraph, ref charCount);
                    continue;
                }

                var list = block as List;
                if (list != null)
                {
                    //Lists aren't supported in Solmetix, so we need to remove them and flatten them to paragraphs
                    var listItem = list.ListItems.LastListItem;
                    // Items are taken from last to first and each item's blocks are moved last to
                    // first to just after the list, so the final order matches the original.
                    // Example: items A and B give list, B1, then list, A1, B1, and removing the
                    // list leaves A1, B1.
                    while (listItem != null)
                    {
                        var previousListItem = listItem.PreviousListItem;
                        // Each item's blocks are cleaned first, nested lists flattened the same
                        // way; the moved blocks land before the saved nextBlock, so the outer loop
                        // does not visit them again. Because items are handled last first, the cap
                        // counts a list's text from its end.
                        RemoveUnsupportedBlocks(listItem.Blocks, ref charCount);

                        while (listItem.Blocks.Count > 0)
                        {
                            var liBlock = listItem.Blocks.LastBlock;
                            listItem.Blocks.Remove(liBlock);
                            blocks.InsertAfter(block, liBlock);
                        }
                        listItem = previousListItem;
                    }
                    // The emptied list is removed only after all its content has been moved out.
                    blocks.Remove(block);
                    continue;
                }

                // Any block that is neither Paragraph nor List is deleted together with its
                // content.
                blocks.Remove(block);
            }
        }

        /// <summary>
        /// Cleans one paragraph's inlines, adding run text lengths to charCount. Types are matched
        /// exactly with GetType, so Span subclasses such as Bold, Italic or Hyperlink, and inlines
        /// such as LineBreak, are left in place and not counted.
        /// </summary>
        public static void RemoveUnsupportedInlines (Paragraph paragraph, ref int charCount)
        {
            if (paragraph == null) return;

            Inline nextInline;
            for (var inline = paragraph.Inlines.FirstInline; inline != null; inline = nextInline)
            {
                nextInline = inline.NextInline;
                // Past the cap, each remaining inline is removed.
                if (charCount > _maxCharCount)
                {
                    paragraph.Inlines.Remove(inline);
                    continue;
                }

                var type = inline.GetType();
                if (type == typeof(Span))
                {
                    //Solmetix does not support Span, but a span may have styling that we need to bring over.
                    //Get all child runs of the span and insert them as a replacement for the span
                    var span = inline as Span;

                    // The copies come from CopyRun, which reads effective values, so formatting
                    // the span passes to its runs is carried onto the copies. Inlines in the span
                    // that are neither Run nor Span are dropped. The cap is checked only before
                    // the span, so one span can push the count well past it.
                    var runs = GetRunsFromSpan(span);
                    // InsertAfter always inserts directly after the span, so going from the last
                    // run to the first leaves them in document order. The inserted runs sit before
                    // the saved nextInline and are not revisited; their text is counted here
                    // instead.
                    for (int runIndex = runs.Count - 1; runIndex >= 0; runIndex--)  //we do this in a certain order because of how the InsertAfter works
                    {
                        Run run = runs[runIndex];
                        paragraph.Inlines.InsertAfter(inline, run);
                        if (!string.IsNullOrEmpty(run.Text))
                        {
                            charCount = charCount + run.Text.Length;
                        }
                    }
                    paragraph.Inlines.Remove(inline);

                    continue;
                }

                // Figures, floaters and embedded UI elements are removed outright and add nothing
                // to the count.
                if (type == typeof(Figure) || type == typeof(Floater) || type == typeof(InlineUIContainer))
                {
                    //THESE ARE NOT SUPPORTED IN SOLMETIX
                    paragraph.Inlines.Remove(inline);
                    continue;
                }

                if (type == typeof(Run))
                {
                    Run run = inline as Run;
                    if (!string.IsNullOrEmpty(run.Text))
                    {
                        charCount = charCount + run.Text.Length;
                    }
                }
            }
        }

        /// <summary>
        /// Collects detached copies of all runs under span, descending depth-first into nested
        /// spans so the list follows document order.
        /// </summary>
        protected static List<Run> GetRunsFromSpan(Span span)
        {
            var runs = new List<Run>();

            foreach (var inline in span.Inlines)
            {

                var run = (inline as Run);
                if (run != null)
                {
                    runs.Add(CopyRun(run));
                    continue;
                }

                var newSpan = inline as Span;
                if (newSpan != null)
                {
                    //recursively handle lots of spans
                    List<Run> internalRuns = GetRunsFromSpan(newSpan);
                    runs.AddRange(internalRuns);
                }
            }

            return runs;
        }

        /// <summary>
        /// Does nothing for a null paragraph, which lets the other overloads pass start.Paragraph
        /// or block as Paragraph unchecked.
        /// </summary>
        public static void ApplyParagraphMargin(Paragraph paragraph, Thickness margin)
        {
            if (paragraph != null)
            {
                paragraph.Margin = margin;
            }
        }

        /// <summary>
        /// Walks context positions from start and sets the margin on each paragraph passed,
        /// stopping when a position equals end. Positions outside any paragraph have a null
        /// Paragraph and are skipped by the overload above; a paragraph reached at several
        /// positions just gets the same margin again.
        /// </summary>
        public static void ApplyParagraphMargin(TextPointer start, TextPointer end, Thickness margin)
        {
            if(start == null)
            {
                return;
            }

            for (; start != null; start = start.GetNextContextPosition(LogicalDirection.Forward))
            {
                if(start.CompareTo(end) == 0)
                {
                    return;
                }

                ApplyParagraphMargin(start.Paragraph, margin);
            }
        }

        /// <summary>
        /// Only top-level paragraphs in blocks are changed; lists, sections and tables fail the as
        /// Paragraph cast, so paragraphs nested in them are untouched.
        /// </summary>
        public static void ApplyParagraphMargin(BlockCollection blocks, Thickness margin)
        {
            foreach(Block block in blocks)
            {
                ApplyParagraphMargin(block as Paragraph, margin);
            }
        }

        /// <summary>
        /// Sets line spacing for every paragraph GetBlocks finds in the range, so a partly selected
        /// paragraph changes as a whole.
        /// </summary>
        public static void ApplySpacing (TextRange textRange, Double spacingAmount)
        {
            var blocks = GetBlocks(textRange);
            foreach (var block in blocks)
            {
                ApplySpacing(block, spacingAmount);
            }
        }

        public static void ApplySpacing(Block block, Double spacingAmount)
        {
            // Line height is the paragraph's largest inline font size times spacingAmount; for
            // example largest size 12 and spacing 1.5 give LineHeight 18.
            block.LineHeight = GetLargestFontSize(block) * spacingAmount;
        }

        /// <summary>
        /// Retrieves a list of the coefficients that describe how much the line height should be scaled in comparison to the font size.
        /// </summary>
        /// <param name="blocks"></param>
        /// <returns></returns>
        public static List<Double> GetLineHeights(List<Block> blocks)
        {
            // Each ratio is LineHeight over the largest font size, the inverse of ApplySpacing:
            // LineHeight 18 with largest size 12 gives 1.5. An automatic LineHeight (NaN) gives a
            // NaN ratio, which ApplySpacing turns back into NaN, so automatic spacing stays
            // automatic.
            var lineHeightRatios = new List<Double>();
            foreach(Block block in blocks)
            {
                Double fontSize = GetLargestFontSize(block);
                Double lineHeight = block.LineHeight;
                Double ratio = lineHeight / fontSize;

                lineHeightRatios.Add(ratio);
            }
            return lineHeightRatios;
        }

        /// <summary>
        /// Gets a list of blocks covered by the specified textRange
        /// </summary>
        /// <param name="textRange"></param>
        /// <returns></returns>
        public static List<Block> GetBlocks(TextRange textRange)
        {
            // Returns the paragraph holding the range start, then, if the end lies in another
            // paragraph, each following sibling block up to and including the end's paragraph. The
            // walk follows NextBlock only, so it never climbs out of the start's container; it
            // stops when no next block remains or a step lands on a position outside a paragraph.
            var list = new List<Block>();

            TextPointer start = textRange.Start;
            TextPointer end = textRange.End;

            if (start != null && start.Paragraph != null)
            {
                list.Add(start.Paragraph);
            }

            if (end != null && end.Paragraph != start.Paragraph)
            {
                while (start != null && start.Paragraph != null && start.Paragraph.NextBlock != null)
                {
                    start = start.Paragraph.NextBlock.ContentStart;

                    list.Add(start.Paragraph);

                    if (start.Paragraph == textRange.End.Paragraph)
                        break;
                }

            }
            return list;
        }

        /// <summary>
        /// Retrieves the list of runs in a given range (and splits them on the TextRange's boundary if necessary) and returns it as an IEnumerable set of runs.
        /// </summary>
        /// <param name="range">Range over which to grade</param>
        /// <returns>List of Run objects</returns>
        public static void IsolateRunsInTextRange(TextRange range, ref List<Run> runs)
        {
            // The ref list is always replaced by a new one, so callers may pass null. Runs are
            // split at the range edges so that the runs collected afterwards lie wholly inside the
            // range.
            runs = new List<Run>();
            if (range.IsEmpty)
            {
                return;
            }

            TextPointer pointer = range.Start;
            TextPointer end = range.End;

            // When both ends share a parent the single run is cut into before, middle and after
            // parts; otherwise the end's run is split at the end and the start's run at the start.
            if (range.Start.Parent == range.End.Parent)
            {
                //put it all in one run
                SplitRunThreeWays(range.Start, range.End);
            }
            else
            {
                SplitRunAfter(range.End);
                SplitRunBefore(range.Start);
            }

            //get all runs between and including start & end runs
            for (; pointer != null; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (pointer.CompareTo(end) == 0)
                {
                    return;
                }

                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    Run run = pointer.Parent as Run;
                    runs.Add(run);
                }
            }
        }

        /// <summary>
        /// If pointer is inside a run, with text on both sides, the run keeps the text before the
        /// pointer and a new run holding the rest is created at the next forward context position,
        /// with copied formatting. Example: "Hello" split after "Hel" leaves "Hel" and a new run
        /// "lo". At either edge of a run nothing changes.
        /// </summary>
        public static void SplitRunAfter(TextPointer pointer)
        {
            if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
            {
                int numberOfRemainingCharacters = pointer.GetTextRunLength(LogicalDirection.Forward);
                int numberOfSplitPointerCharacters = pointer.GetTextRunLength(LogicalDirection.Backward);

                if (numberOfRemainingCharacters != 0 && numberOfSplitPointerCharacters != 0)
                {
                    //split our run
                    Run originalRun = pointer.Parent as Run;
                    var originalText = originalRun.Text;
                    originalRun.Text = originalText.Substring(0, numberOfSplitPointerCharacters);
                    Run newRun = new Run(originalText.Substring(numberOfSplitPointerCharacters, numberOfRemainingCharacters), pointer.GetNextContextPosition(LogicalDirection.Forward));
                    DuplicateProperties(originalRun, newRun);
                }
            }
        }

        /// <summary>
        /// Mirror of SplitRunAfter: the original run keeps the text after the pointer and a new run
        /// holding the text before it is created at the previous context position. Example: "Hello"
        /// split after "He" leaves "llo" in the original and "He" in the new run.
        /// </summary>
        public static void SplitRunBefore(TextPointer pointer)
        {
            if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
            {
                int numberOfRemainingCharacters = pointer.GetTextRunLength(LogicalDirection.Forward);
                int numberOfSplitPointerCharacters = pointer.GetTextRunLength(LogicalDirection.Backward);

                if (numberOfRemainingCharacters != 0 && numberOfSplitPointerCharacters != 0)
                {
                    //split our run
                    Run originalRun = pointer.Parent as Run;
                    var originalText = originalRun.Text;
                    originalRun.Text = originalText.Substring(numberOfSplitPointerCharacters, numberOfRemainingCharacters);
                    Run newRun = new Run(originalText.Substring(0, numberOfSplitPointerCharacters), pointer.GetNextContextPosition(LogicalDirection.Backward));
                    DuplicateProperties(originalRun, newRun);
                }
            }
        }

        /// <summary>
        /// Cuts the run containing both pointers into up to three runs and returns the range
        /// between them, with the original run keeping the middle part. start.Parent must be a Run
        /// and end must lie in that same run.
        /// </summary>
        public static TextRange SplitRunThreeWays(TextPointer start, TextPointer end)
        {
            Run runBefore = null;
            Run runAfter = null;
            Run originalRun = (Run)start.Parent;

            var originalText = originalRun.Text;
            int numberOfStartSplitPointerCharacters = start.GetTextRunLength(LogicalDirection.Backward);
            int numberOfEndSplitPointerCharacters = end.GetTextRunLength(LogicalDirection.Forward);
            // Example: "abcdefg" with two characters before start and two after end gives 7 - (2 +
            // 2) = 3, so the original keeps "cde", "ab" becomes a run before it and "fg" a run
            // after it.
            int numberOfRemainingCharacters = originalText.Length - (numberOfStartSplitPointerCharacters + numberOfEndSplitPointerCharacters);

            originalRun.Text = originalText.Substring(numberOfStartSplitPointerCharacters, numberOfRemainingCharacters);

            // A side with no characters gets no new run, so a range touching a run edge splits two
            // ways or not at all.
            if (numberOfStartSplitPointerCharacters > 0)
            {
                //split our run
                runBefore = new Run(originalText.Substring(0, numberOfStartSplitPointerCharacters), start);
                DuplicateProperties(originalRun, runBefore);
            }

            if (numberOfEndSplitPointerCharacters > 0)
            {
                //split our run
                runAfter = new Run(originalText.Substring(numberOfStartSplitPointerCharacters + numberOfRemainingCharacters, numberOfEndSplitPointerCharacters), end.GetNextContextPosition(LogicalDirection.Forward));
                DuplicateProperties(originalRun, runAfter);
            }

            return new TextRange(start, end);
        }

        /// <summary>
        /// Creates an empty run at insertionPosition formatted like the run containing that
        /// position; the position's parent must be a Run, since its formatting is read.
        /// </summary>
        public static Run InsertRun(TextPointer insertionPosition)
        {
            Run run = new Run("", insertionPosition);
            DuplicateProperties(insertionPosition.Parent as Run, run);

            return run;
        }


        /// <summary>
        /// Copies effective font, baseline, brush, decoration, effect and text alignment values
        /// from source onto destination as local values. Brushes, decorations and effects are
        /// cloned so the two inlines share none of these objects; a null source brush leaves the
        /// destination's brush as it was.
        /// </summary>
        public static void DuplicateProperties(Inline source, Inline destination)
        {
            destination.FontFamily = source.FontFamily;
            destination.FontSize = source.FontSize;
            destination.FontStretch = source.FontStretch;
            destination.FontStyle = source.FontStyle;
            destination.FontWeight = source.FontWeight;
            destination.BaselineAlignment = source.BaselineAlignment;

            if (source.Foreground != null)
            {
                destination.Foreground = source.Foreground.Clone();
            }
            if (source.Background != null)
            {
                destination.Background = source.Background.Clone();
            }

            // Fresh collections replace the destination's, so any decorations or effects it had
            // before are discarded rather than merged.
            destination.TextDecorations = new TextDecorationCollection();
            foreach (TextDecoration decorationEffect in source.TextDecorations)
            {
                destination.TextDecorations.Add(decorationEffect.Clone());
            }
            destination.TextEffects = new System.Windows.Media.TextEffectCollection();
            foreach (System.Windows.Media.TextEffect textEffect in source.TextEffects)
            {
                destination.TextEffects.Add(textEffect.Clone());
            }
            // TextAlignment is read and written through the attached property with GetValue and
            // SetValue, so the source's effective alignment becomes a local value on destination.
            destination.SetValue(FlowDocument.TextAlignmentProperty, source.GetValue(FlowDocument.TextAlignmentProperty));
        }

        /// <summary>
        /// Returns a detached Run with the same text and formatting, or null for a null source.
        /// </summary>
        public static Run CopyRun(Run source)
        {
            Run run = null;
            if(source != null)
            {
                run = new Run(source.Text);
                DuplicateProperties(source, run);
            }

            return run;
        }

        /// <summary>
        /// Converts text to uppercase
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertTextToUppercase(string text)
        {
            // ToUpper without arguments uses the current culture's casing rules.
            return text.ToUpper(); 
        }

        /// <summary>
        /// Converts text to lowercase
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertTextToLowercase(string text)
        {
            // ToLower without arguments uses the current culture's casing rules.
            return text.ToLower();
        }

        #endregion TextRange Manipulation

        #region Formatting

        /// <summary>
        /// Edits the collection in place. Adding is skipped when a decoration at the same location
        /// already exists, so a run never gets two underlines; removing deletes only the first
        /// decoration at that location and then stops, which also avoids changing the collection
        /// while still enumerating it.
        /// </summary>
        public static void SetTextDecoration(ref TextDecorationCollection textDecorationCollection, TextDecoration textDecoration, bool add)
        {
            if (add)
            {
                bool hasLocation = false;
                foreach (TextDecoration decoration in textDecorationCollection)
                {
                    if (decoration.Location == textDecoration.Location)
                    {
                        hasLocation = true;
                        break;
                    }
                }
                if (!hasLocation)
                {
                    textDecorationCollection.Add(textDecoration);
                }
            }
            else
            {
                foreach (var decoration in textDecorationCollection)
                {
                    if(decoration.Location == textDecoration.Location)
                    {
                        textDecorationCollection.Remove(decoration);
                        break;
                    }
                }
            }
        }

        #region Bold

        public static bool IsBold(TextRange range)
        {
            bool isBold = false;
            // GetPropertyValue returns UnsetValue when the range mixes weights, so only a range
            // entirely at exactly Bold reports true; SemiBold or ExtraBold do not.
            object weight = range.GetPropertyValue(TextBlock.FontWeightProperty);
            if (weight != null && (weight != DependencyProperty.UnsetValue))
            {
                isBold = (((FontWeight)weight).Equals(FontWeights.Bold));
            }
            
            return isBold;
        }

        public static void SetBold(TextRange range, bool set)
        {
            // Clearing bold applies Normal explicitly rather than removing the local value.
            range.ApplyPropertyValue(TextBlock.FontWeightProperty, set ? FontWeights.Bold : FontWeights.Normal);
        }

        public static void SetBold(FlowDocument document, bool set)
        {
            // Sets a local FontWeight on each inline directly inside top-level paragraphs; runs
            // inside those inlines follow through inheritance, while paragraphs in lists or
            // sections are not reached.
            FontWeight weight = (set) ? FontWeights.Bold : FontWeights.Normal;

            for(var block = document.Blocks.FirstBlock; block != null; block = block.NextBlock)
            {
                Paragraph paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    for (var inline = paragraph.Inlines.FirstInline; inline != null; inline = inline.NextInline)
                    {
                        inline.FontWeight = weight;
                    }
                }
            }
        }

        #endregion Bold

        #region Italic

        public static bool IsItalic(TextRange range)
        {
            bool isItalic = false;
            // Same mixed-value rule as IsBold: only a range entirely Italic reports true, and
            // Oblique does not.
            object style = range.GetPropertyValue(FlowDocument.FontStyleProperty);
            if (style != null && (style != DependencyProperty.UnsetValue))
            {
                isItalic = (((FontStyle)style).Equals(FontStyles.Italic));
            }
            
            return isItalic;
        }

        public static void SetItalic(TextRange range, bool set)
        {
            range.ApplyPropertyValue(TextBlock.FontStyleProperty, set ? FontStyles.Italic : FontStyles.Normal);
        }

        public static void SetItalic(FlowDocument document, bool set)
        {
            // Same traversal as the document overload of SetBold, setting FontStyle instead.
            FontStyle style = (set) ? FontStyles.Italic: FontStyles.Normal;

            for(var block = document.Blocks.FirstBlock; block != null; block = block.NextBlock)
            {
                Paragraph paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    for (var inline = paragraph.Inlines.FirstInline; inline != null; inline = inline.NextInline)
                    {
                        inline.FontStyle = style;
                    }
                }
            }
        }

        #endregion Italic

        #region FontFamily

        public static FontFamily GetFontFamily (TextRange range)
        {
            // Returns null when the range mixes font families.
            var fontFamily = range.GetPropertyValue(TextBlock.FontFamilyProperty);
            if (fontFamily != null && (fontFamily != DependencyProperty.UnsetValue))
            {
                return (FontFamily)fontFamily;
            }
            return null;
        }

        public static void SetFontFamily(TextRange range, FontFamily font)
        {
            range.ApplyPropertyValue(TextBlock.FontFamilyProperty, font);
        }

        #endregion FontFamily

        #region Fontsize

        public static double? GetFontSize (TextRange range)
        {
            // Returns null when the range mixes sizes.
            var fontSize = range.GetPropertyValue(TextBlock.FontSizeProperty);
            if (fontSize != null && (fontSize != DependencyProperty.UnsetValue))
            {
                return (double)fontSize;
            }
            return null;
        }

        public static void SetFontSize (TextRange range, double fontSize)
        {
            // Changing the size keeps each paragraph's spacing ratio: ratios are read before the
            // new size is applied, then each LineHeight is rebuilt from the new largest size.
            // Example: LineHeight 18 at size 12 (ratio 1.5) becomes 30 at size 20. Reading the
            // ratios afterwards would measure the old LineHeight against the new size.
            var blocks = GetBlocks(range);

            var lineHeightRatios = GetLineHeights(blocks);
            range.ApplyPropertyValue(TextBlock.FontSizeProperty, fontSize);
            // blocks and lineHeightRatios have the same count and order because GetLineHeights
            // adds one entry per block.
            for(int i = 0; i < blocks.Count; i++)
            {
                ApplySpacing(blocks[i], lineHeightRatios[i]);
            }
        }

        #endregion Fontsize

        #region Underline

        public static bool IsUnderline(TextRange range)
        {
            // True only when every inline with text met between the range edges carries an
            // underline; inlines without text are ignored, parents that are not inlines are
            // skipped, and an empty range reports false.
            if (range.IsEmpty)
            {
                return false;
            }

            // Context steps reach each inline's edges, so each inline is checked as a whole even
            // if the range covers only part of it.
            for (TextPointer pointer = range.Start; pointer.CompareTo(range.End) < 0; pointer = pointer.GetNextContextPosition(System.Windows.Documents.LogicalDirection.Forward))
            {
                var inline = pointer.Parent as Inline;
                if (inline != null)
                {
                    var inlineRange = new TextRange(inline.ContentStart, inline.ContentEnd);
                    if (inlineRange.Text != string.Empty)
                    {
                        bool hasUnderline = false;
                        foreach (var decoration in inline.TextDecorations)
                        {
                            if (decoration.Location == TextDecorationLocation.Underline)
                            {
                                hasUnderline = true;
                                break;
                            }
                        }
                        if (!hasUnderline)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public static void SetUnderline(TextRange range, bool set)
        {
            // Runs are split at the range edges first, so only the selected text gains or loses
            // its underline.
            List<Run> inlinesToDecorate = new List<Run>();

            IsolateRunsInTextRange(range, ref inlinesToDecorate);

            foreach (var inline in inlinesToDecorate)
            {
                var textDecorations = inline.TextDecorations;

                // TextDecorations.Underline is a collection; its first element is the underline
                // decoration added or removed.
                SetTextDecoration(ref textDecorations, TextDecorations.Underline [0], set);
            }
        }

        #endregion Underline

        #region Strikethrough

        public static bool IsStrikethrough(TextRange range)
        {
            // Same rules as IsUnderline, looking for a strikethrough decoration instead.
            if (range.IsEmpty)
            {
                return false;
            }

            for (TextPointer pointer = range.Start; pointer.CompareTo(range.End) < 0; pointer = pointer.GetNextContextPosition(System.Windows.Documents.LogicalDirection.Forward))
            {
                var inline = pointer.Parent as Inline;
                if (inline != null)
                {
                    var inlineRange = new TextRange(inline.ContentStart, inline.ContentEnd);
                    if (inlineRange.Text != string.Empty)
                    {
                        bool hasStrikethrough = false;
                        foreach (var decoration in inline.TextDecorations)
                        {
                            if (decoration.Location == TextDecorationLocation.Strikethrough)
                            {
                                hasStrikethrough = true;
                                break;
                            }
                        }
                        if (!hasStrikethrough)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public static void SetStrikethrough(TextRange range, bool set)
        {
            // A null list is acceptable because IsolateRunsInTextRange replaces it with a new one.
            List<Run> inlinesToDecorate = null;

            IsolateRunsInTextRange(range, ref inlinesToDecorate);

            foreach (var inline in inlinesToDecorate)
            {
                var textDecorations = inline.TextDecorations;
                SetTextDecoration(ref textDecorations, TextDecorations.Strikethrough [0], set);
            }
        }

        #endregion Strikethrough

        #region Foreground Color

        public static Color? GetForegroundColor (TextRange range)
        {
            // Only a uniform SolidColorBrush yields a color; mixed values (UnsetValue), gradients
            // and image brushes give null.
            var foreColor = range.GetPropertyValue(TextBlock.ForegroundProperty);
            var foreground = foreColor as SolidColorBrush;
            if (foreground != null)
            {
                return foreground.Color;
            }

            return null;
        }

        public static void SetForegroundColor(TextRange range, Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            // The brush is frozen before it is applied, so it cannot be modified afterwards
            // through any run that holds it.
            brush.Freeze();
            range.ApplyPropertyValue(TextBlock.ForegroundProperty, brush);
        }

        #endregion Foreground Color

        #region Text Color (Brush)

        public static Brush GetForeground(TextRange range)
        {
            // Returns null when the range mixes foregrounds.
            var val = range.GetPropertyValue(TextBlock.ForegroundProperty);
            if (val != null && (val != DependencyProperty.UnsetValue))
            {
                return (val as Brush);
            }

            return null;
        }

        public static void SetForeground(TextRange range, Brush brush)
        {
            // Clones before freezing so the caller's brush is not frozen and stays modifiable.
            var brushClone = brush.Clone();
            brushClone.Freeze();

            range.ApplyPropertyValue (TextBlock.ForegroundProperty, brushClone);
        }

        #endregion Text Color (Brush)

        #region Alignment

        public static void SetAlignment(TextRange range, TextAlignment align)
        {
            // TextAlignment is a paragraph property, so ApplyPropertyValue sets it on the whole
            // paragraphs touched by the range.
            range.ApplyPropertyValue(FlowDocument.TextAlignmentProperty, align);
        }

        public static TextAlignment GetAlignmentOrDefault(TextRange textRange, TextAlignment defaultAlignment = TextAlignment.Left)
        {
            // When the range has no single alignment, as with mixed paragraphs giving UnsetValue,
            // the default is written into the range as well as returned, so reading can change the
            // document.
            var alignment = textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty);
            if (alignment == DependencyProperty.UnsetValue)
            {
                SetAlignment(textRange, defaultAlignment);
                return defaultAlignment;
            }

            return (TextAlignment)alignment;
        }

        #endregion Alignment

        #region Brush Comparison Methods

        public static bool BrushesAreSame(Brush b1, Brush b2)
        {
            // Dispatches on b1's exact runtime type; a b2 of another type fails the as cast and
            // compares false. Null on either side, and any other brush type or subclass, gives
            // false, even for the same instance.
            if (b1 == null || b2 == null) return false;

            var type = b1.GetType();

            if (type == typeof(SolidColorBrush))
            {
                return BrushesAreSame(b1 as SolidColorBrush, b2 as SolidColorBrush);
            }

            if (type == typeof(LinearGradientBrush))
            {
                return BrushesAreSame(b1 as LinearGradientBrush, b2 as LinearGradientBrush);
            }

            if (type == typeof(RadialGradientBrush))
            {
                return BrushesAreSame(b1 as RadialGradientBrush, b2 as RadialGradientBrush);
            }

            if (type == typeof(ImageBrush))
            {
                return BrushesAreSame(b1 as ImageBrush, b2 as ImageBrush);
            }

            return false;
        }

        public static bool BrushesAreSame(SolidColorBrush b1, SolidColorBrush b2)
        {
            if (b1 == null || b2 == null) return false;

            // Only Color and Opacity are compared.
            if (b1.Color == b2.Color && b1.Opacity == b2.Opacity)
            {
                return true;
            }

            return false;
        }

        public static bool BrushesAreSame(LinearGradientBrush b1, LinearGradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            // Start and end points must match before the gradient stops are compared.
            if (b1.StartPoint != b2.StartPoint || b1.EndPoint != b2.EndPoint)
            {
                return false;
            }

            return BrushesAreSame(b1 as GradientBrush, b2 as GradientBrush);
        }

        public static bool BrushesAreSame(RadialGradientBrush b1, RadialGradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            // Center and both radii are compared; GradientOrigin is not among the compared values.
            if (b1.Center != b2.Center || b1.RadiusX != b2.RadiusX || b1.RadiusY != b2.RadiusY)
            {
                return false;
            }

            return BrushesAreSame(b1 as GradientBrush, b2 as GradientBrush);
        }

        private static bool BrushesAreSame(GradientBrush b1, GradientBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            if (b1.GradientStops.Count != b2.GradientStops.Count)
            {
                return false;
            }

            // Two gradients with no stops compare as different.
            if (b1.GradientStops.Count == 0)
            {
                return false;
            }

            if (b1.ColorInterpolationMode != b2.ColorInterpolationMode)
            {
                return false;
            }

            if (b1.Opacity != b2.Opacity)
            {
                return false;
            }

            // Stops are compared pairwise by index, so the same stops listed in another order
            // count as different.
            for (int i = 0; i < b1.GradientStops.Count; i++)
            {
                if (b1.GradientStops[i].Color != b2.GradientStops[i].Color)
                {
                    return false;
                }
                if (b1.GradientStops[i].Offset != b2.GradientStops[i].Offset)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool BrushesAreSame(ImageBrush b1, ImageBrush b2)
        {
            if (b1 == null || b2 == null)
            {
                return false;
            }

            // ImageSource has no == overload, so this is a reference check: two separately loaded
            // copies of one image count as different.
            if (b1.ImageSource == b2.ImageSource)
            {
                return true;
            }

            return false;
        }

        #endregion Brush Comparison Methods

        #endregion Formatting

        /// <summary>
        /// Attempts to find the layout of a given document.  
        /// If the document is not set, creates a new FlowDocument and sets properties
        /// </summary>
        /// <param name="currentFlowDocument"></param>
        /// <param name="fontName"></param>
        /// <param name="bold"></param>
        /// <param name="italic"></param>
        /// <param name="fontSize"></param>
        /// <param name="foreground"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        /// <param name="pageWidth"></param>
        /// <param name="columnWidth"></param>
        /// <param name="pagePadding"></param>
        /// <returns></returns>
        public static FlowDocument GetDefaultFlowDocument(FlowDocument currentFlowDocument, string fontName, bool bold, bool italic, double fontSize, Brush foreground, TextAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment, double pageWidth = Double.NaN, double columnWidth = Double.NaN, Thickness? pagePadding = null)
        {
            // A new document is built only when the current one is null or holds only whitespace;
            // otherwise null is returned and the caller keeps its own document.
            if (currentFlowDocument == null || String.IsNullOrWhiteSpace(TextHelpers.PlainTextFromFlowDocument(currentFlowDocument)))
            {
                var fnt = new FontFamily(fontName);
                var fw = bold ? FontWeights.Bold : FontWeights.Normal;
                var fs = italic ? FontStyles.Italic : FontStyles.Normal;

                // The new document starts with no text; omitted page and column widths stay NaN
                // and padding defaults to zero thickness.
                return TextHelpers.CreateFlowDocument(string.Empty, fnt, fontSize, fw, fs, foreground, horizontalAlignment, verticalAlignment, pageWidth, columnWidth, pagePadding ?? new Thickness(0));
            }

            return null;
        }
    }
}
