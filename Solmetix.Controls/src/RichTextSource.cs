/*
 * Serves a FlowDocument to the WPF text formatter as a TextSource by walking a
 * FlowDocumentIterator. UpdateText must run first, because it sets both the current position and
 * the saved position. GetTextRun moves the current position forward as it returns runs, so the
 * results depend on the order of calls. MarkPosition and RestorePosition let a caller rewind to a
 * saved point and format the same text again. Clone copies both positions, so a copy walks on its
 * own without moving the original.
 */
using System;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows;

namespace Solmetix.Controls
{
    public class RichTextSource : TextSource, ICloneable
    {
        private FlowDocumentIterator mCurrentPos;
        private FlowDocumentIterator mSavedPos;
        
        public RichTextSource()
        {
        }

        /// <summary>
        /// Both positions must already be set by UpdateText, because each one is cloned here.
        /// </summary>
        public object Clone()
        {
            RichTextSource lSource = new RichTextSource();
            lSource.mCurrentPos = this.mCurrentPos.Clone() as FlowDocumentIterator;
            lSource.mSavedPos = this.mSavedPos.Clone() as FlowDocumentIterator;
            return lSource;
        }
        /*
         * Public members
         */
        public bool IsDone
        {
            get
            {
                // The walk is finished once the iterator has no current element.
                return (mCurrentPos.CurrentElement == null);
            }
        }
        /// <summary>
        /// Marking right away means RestorePosition returns to the start of the new document until
        /// another mark is made.
        /// </summary>
        public void UpdateText(FlowDocument iDoc)
        {
            mCurrentPos = new FlowDocumentIterator(iDoc);

            MarkPosition();
        }
        public void MarkPosition()
        {
            mSavedPos = mCurrentPos.Clone() as FlowDocumentIterator;
        }
        public void RestorePosition()
        {
            // A clone of the mark is restored, so the saved position is not moved and can be
            // restored again.
            mCurrentPos = mSavedPos.Clone() as FlowDocumentIterator;
        }

        public Paragraph GetParagraphAtCurrentPosition()
        {
            if (mCurrentPos != null)
            {
                return mCurrentPos.CurrentParagraph;
            }
            return null;
        }
        /// <summary>
        /// Falls back to Left when no enclosing Block is found.
        /// </summary>
        public TextAlignment GetAlignmentAtCurrentPosition()
        {
            TextAlignment lAlign = TextAlignment.Left;

            Block lBlock = FindNearestBlock(mCurrentPos.CurrentElement);
            if (lBlock != null)
            {
                return lBlock.TextAlignment;
            }
            return lAlign;
        }
        /// <summary>
        /// Climbs the Parent chain until it finds a Block. For a Run inside a Paragraph it returns
        /// that Paragraph. A FlowDocument gives its first block, or null if it has no blocks. The
        /// climb stops with null at a null element or at a parent that is not a
        /// FrameworkContentElement.
        /// </summary>
        private Block FindNearestBlock(FrameworkContentElement iElem)
        {
            if (iElem is Block)
            {
                return iElem as Block;
            }
            else if (iElem != null && iElem is FlowDocument)
            {
                FlowDocument lDoc = iElem as FlowDocument;
                if (lDoc.Blocks.Count > 0)
                {
                    return lDoc.Blocks.FirstBlock;
                }
            }
            else if (iElem != null && iElem.Parent is FrameworkContentElement)
            {                
                return FindNearestBlock(iElem.Parent as FrameworkContentElement);
            }
            return null;
        }

        /// <summary>
        /// This source throws for both members below, so it gives neither preceding text nor
        /// text-effect index mapping.
        /// </summary>
        public override TextSpan<CultureSpecificCharacterBufferRange>
            GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new NotSupportedException();
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(
            int textSourceCharacterIndex)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Positions are matched against the iterator's CharIndex, and elements that give no result
        /// are skipped by moving the iterator forward. A Run that holds the requested index is
        /// returned from that index to the run's end. When no element is left, an end of paragraph
        /// with length 1 is returned.
        /// </summary>
        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            while (mCurrentPos.CurrentElement != null)
            {
                if (mCurrentPos.CurrentElement is Run)
                {
                    Run lRun = mCurrentPos.CurrentElement as Run;
                    if (textSourceCharacterIndex >= mCurrentPos.CharIndex &&
                        textSourceCharacterIndex < mCurrentPos.CharIndex + lRun.Text.Length)
                    {
                        // Example: with CharIndex 10, a run of length 5 and index 12, offset is 2
                        // and length is 3, which covers characters 12 to 14.
                        int offset = textSourceCharacterIndex - mCurrentPos.CharIndex;
                        int length = lRun.Text.Length - offset;
                        return TextCharactersFromRun(lRun, offset, length);
                    }
                }
                else if (mCurrentPos.CurrentElement is Hyperlink)
                {
                    //we would like to group these together, so: while we have the same link, add inline//
                    if (textSourceCharacterIndex >= mCurrentPos.CharIndex)
                    {
                        EmbeddedHyperlink lLink = MakeHyperlink();

                        if (textSourceCharacterIndex >= mCurrentPos.CharIndex)
                        {
                            //Not sure about scenario where the index is past the hyperlink.
                            continue;
                        }
                        return lLink;
                    }
                }
                else
                {
                    // A paragraph break is reported with length 1 only for an index before
                    // CharIndex. The iterator moves forward first, so the next call starts after
                    // the break.
                    if (mCurrentPos.ParagraphBreak && (textSourceCharacterIndex < mCurrentPos.CharIndex))
                    {
                        mCurrentPos.NextElement();
                        return new TextEndOfParagraph(1);
                    }
                    if (mCurrentPos.CurrentElement is LineBreak)
                    {
                        mCurrentPos.NextElement();
                        return new TextEndOfLine(1);
                    }
                }
                mCurrentPos.NextElement();
            }
            return new TextEndOfParagraph(1);
        }

        /// <summary>
        /// Wraps the current Hyperlink and adds each Inline the iterator visits until it reaches
        /// the hyperlink's parent or the end. The iterator moves forward as it goes. The link's
        /// length is the number of characters passed over, which is CharIndex after the loop minus
        /// CharIndex at the start.
        /// </summary>
        protected EmbeddedHyperlink MakeHyperlink()
        {
            EmbeddedHyperlink lLink = new EmbeddedHyperlink();
            FrameworkContentElement lParent = null;
            if (mCurrentPos.CurrentElement != null)
            {
                lParent = mCurrentPos.CurrentElement.Parent as FrameworkContentElement;
            }
            int  lStart = mCurrentPos.CharIndex ;
            lLink.AddHyperlink(mCurrentPos.CurrentElement as Hyperlink);
            
        	while ( mCurrentPos.CurrentElement!=lParent  && mCurrentPos.CurrentElement!=null)
            {
                Inline lInline = mCurrentPos.CurrentElement as Inline;
                if (lInline != null)
                {
                    lLink.AddInline(lInline);
                    mCurrentPos.NextElement();
                }
           }

            lLink.SetLength(mCurrentPos.CharIndex - lStart);
            lLink.PrepareRender();

            return lLink;

        }
        /// <summary>
        /// Turns the Run's font family, style, weight and stretch into a Typeface. Its font size,
        /// decorations, brushes and any font variants go into the run properties. The baseline is
        /// always Baseline and the culture is the current UI culture. The returned characters cover
        /// length characters of the Run's text, starting at offset.
        /// </summary>
        protected TextCharacters TextCharactersFromRun(Run iRun,int offset,int length)
        {
            Typeface lTypeface = new Typeface(iRun.FontFamily,
                                                iRun.FontStyle,
                                                iRun.FontWeight,
                                                iRun.FontStretch);

            BaselineAlignment lBaseLine = BaselineAlignment.Baseline;
            // Typography
            object lTypo = iRun.GetValue( Typography.VariantsProperty  );
            TypographyProperties lTypographyProperties = new TypographyProperties( );
            if ( lTypo != null )
            {
                lTypographyProperties = new TypographyProperties((FontVariants)lTypo);
            }
            TextRunProperties lTextRunProp = new TextProperties(lTypeface,
                                                                iRun.FontSize,
                                                                iRun.FontSize,
                                                                iRun.TextDecorations,
                                                                iRun.Foreground,
                                                                iRun.Background,
                                                                lBaseLine,
                                                                System.Globalization.CultureInfo.CurrentUICulture,
                                                                lTypographyProperties);
            return new TextCharacters(iRun.Text,
                                        offset,
                                        length,
                                        lTextRunProp );
        }
        
    }
}
