/*
 * Presents a HeadlineTextData as an IHeadlineTextElement. Text, font, spacing, orientation and
 * depth pass straight through to the data, while the three brushes are also kept in fields. A
 * brush getter builds its brush from the data's BrushData on the first read and returns the kept
 * one after that; a brush setter keeps the given brush and writes BrushData.From of it into the
 * data. Replacing HeadlineTextData clears the kept brushes so they are rebuilt from the new data,
 * and the outline members add an empty Outline to data that has none.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// A headline of the open project over its HeadlineTextData. The brushes are made once from
    /// the data and kept, so that reading one twice gives the same brush (the headline panel
    /// compares them by reference). In-place editing, the clipboard and undo are the design desk's.
    /// </summary>
    public class HeadlineTextElement : DesignElement, IHeadlineTextElement
    {
        /// <summary>
        /// Each of these is null until it is first read or set, and is cleared when the data is
        /// replaced.
        /// </summary>
        private Brush _outerOutlineBrush;
        private Brush _innerOutlineBrush;
        private Brush _faceBrush;

        public HeadlineTextElement(HeadlineTextData data)
            : base(data)
        {
        }

        public HeadlineTextData HeadlineTextData
        {
            get { return (HeadlineTextData)Data; }
            set
            {
                Data = value;
                // Without this, the getters would go on returning brushes built from the old data.
                _outerOutlineBrush = _innerOutlineBrush = _faceBrush = null;
            }
        }

        public string Text
        {
            get { return HeadlineTextData.Text; }
            set { HeadlineTextData.Text = value; }
        }

        public string FontName
        {
            get { return HeadlineTextData.FontName; }
            set { HeadlineTextData.FontName = value; }
        }

        public FontWeight FontWeight
        {
            get { return HeadlineTextData.GetFontWeight(); }
            set { HeadlineTextData.SetFontWeight(value); }
        }

        public FontStyle FontStyle
        {
            get { return HeadlineTextData.GetFontStyle(); }
            set { HeadlineTextData.SetFontStyle(value); }
        }

        public double CharacterSpacing
        {
            get { return HeadlineTextData.CharacterSpacing; }
            set { HeadlineTextData.CharacterSpacing = value; }
        }

        public bool HorizontalOrientation
        {
            get { return HeadlineTextData.HorizontalOrientation; }
            set { HeadlineTextData.HorizontalOrientation = value; }
        }

        public Color DepthColor
        {
            get { return HeadlineTextData.DepthMaterialColor1; }
            set { HeadlineTextData.DepthMaterialColor1 = value; }
        }

        public double DepthThickness
        {
            get { return HeadlineTextData.TextDepth; }
            set { HeadlineTextData.TextDepth = value; }
        }

        public double DepthRotation
        {
            get { return HeadlineTextData.TextDepthRotation; }
            set { HeadlineTextData.TextDepthRotation = value; }
        }

        public Brush FaceBrush
        {
            // The first read builds the brush and stores it, and later reads return the same
            // reference. A null BrushData gives null, which isn't kept, so the getter tries again
            // on each read until a brush is set.
            get { return _faceBrush ?? (_faceBrush = CreateBrush(HeadlineTextData.FaceBrush)); }
            set
            {
                _faceBrush = value;
                // The field keeps the caller's own object rather than one rebuilt from the stored
                // data, so a reference comparison matches the brush that was set.
                HeadlineTextData.FaceBrush = BrushData.From(value);
            }
        }

        public Brush OuterOutlineBrush
        {
            // Reading this adds an Outline to the data when it has none.
            get { return _outerOutlineBrush ?? (_outerOutlineBrush = CreateBrush(OuterOutline.Brush)); }
            set
            {
                _outerOutlineBrush = value;
                OuterOutline.Brush = BrushData.From(value);
            }
        }

        public double OuterOutlineThickness
        {
            // Reading a thickness also creates a missing outline; the thickness is then whatever a
            // new Outline holds.
            get { return OuterOutline.Thickness; }
            set { OuterOutline.Thickness = value; }
        }

        public Brush InnerOutlineBrush
        {
            get { return _innerOutlineBrush ?? (_innerOutlineBrush = CreateBrush(InnerOutline.Brush)); }
            set
            {
                _innerOutlineBrush = value;
                InnerOutline.Brush = BrushData.From(value);
            }
        }

        public double InnerOutlineThickness
        {
            get { return InnerOutline.Thickness; }
            set { InnerOutline.Thickness = value; }
        }

        /// <summary>
        /// Commits the text of an edit.
        /// </summary>
        public void EndEdit(object sender, string text)
        {
            // This is an overload; the base's EndEdit(object, bool) still throws.
            Text = text;
        }

        /// <summary>
        /// A copied headline may have no outlines; they are made on first use.
        /// </summary>
        private Outline OuterOutline
        {
            // The assignment inside ?? stores the new Outline in the data, so later reads and the
            // saved data share it.
            get { return HeadlineTextData.OuterOutline ?? (HeadlineTextData.OuterOutline = new Outline()); }
        }

        private Outline InnerOutline
        {
            get { return HeadlineTextData.InnerOutline ?? (HeadlineTextData.InnerOutline = new Outline()); }
        }

        private static Brush CreateBrush(BrushData brushData)
        {
            // A null BrushData gives a null brush instead of throwing.
            return brushData == null ? null : brushData.CreateBrush(true);
        }

        #region In-place editor (not in the tree)

        /// <summary>
        /// These throw on any call; the in-place editor has its own handling.
        /// </summary>
        public void Edit() { throw new NotSupportedException(); }
        public bool Cut_CanExecute() { throw new NotSupportedException(); }
        public bool Copy_CanExecute() { throw new NotSupportedException(); }
        public bool Paste_CanExecute() { throw new NotSupportedException(); }
        public bool Undo_CanExecute() { throw new NotSupportedException(); }
        public bool Redo_CanExecute() { throw new NotSupportedException(); }
        public void Cut_Executed() { throw new NotSupportedException(); }
        public void Copy_Executed() { throw new NotSupportedException(); }
        public void Paste_Executed() { throw new NotSupportedException(); }
        public void Undo_Executed() { throw new NotSupportedException(); }
        public void Redo_Executed() { throw new NotSupportedException(); }

        #endregion
    }
}
