/*
 * Applies one edit at a time to every headline in Selection: each Change method wraps a single
 * assignment in a lambda, and Change runs it on each headline in turn. Selection may hold any
 * design elements, but only those that implement IHeadlineTextElement are touched, and a null or
 * headline-free selection makes every call do nothing. The outline thickness methods can fill in
 * only the thicknesses that are zero and leave set ones alone. Members that belong to the design
 * desk throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.Common.Data.Project.Warps.Character;
using Solmetix.Common.Data.Project.Warps.Line;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// Applies the headline panel's and the headline overlays' changes to the selected headlines of
    /// the open project. The selection is the headline panel's DesignElements.
    /// </summary>
    public class HeadlineChangeManager : IHeadlineChangeManager
    {
        /// <summary>
        /// Read afresh on each change, so a new selection applies from the next call on.
        /// </summary>
        public IEnumerable<IDesignElement> Selection { get; set; }

        private IEnumerable<IHeadlineTextElement> Headlines
        {
            // OfType skips elements of other types and null entries; the filter runs lazily, when
            // Change enumerates it.
            get { return Selection == null ? Enumerable.Empty<IHeadlineTextElement>() : Selection.OfType<IHeadlineTextElement>(); }
        }

        private void Change(Action<IHeadlineTextElement> change)
        {
            // Headlines are changed one at a time with no rollback: if a change throws, the
            // earlier headlines keep it and the later ones never get it.
            foreach (IHeadlineTextElement headline in Headlines)
            {
                change(headline);
            }
        }

        public void ChangeHeadlineShapeWarp(ShapeWarp shapeWarp)
        {
            // Warps are written straight into each headline's HeadlineTextData, not through a
            // property of the element.
            Change(h => h.HeadlineTextData.ShapeWarp = shapeWarp);
        }

        public void ChangeHeadlinePositionWarp(PositionWarp positionWarp)
        {
            Change(h => h.HeadlineTextData.PositionWarp = positionWarp);
        }

        public void ChangeHeadlineProportionWarp(ProportionWarp proportionWarp)
        {
            Change(h => h.HeadlineTextData.ProportionWarp = proportionWarp);
        }

        public void ChangeFontBold(bool bold)
        {
            // False always sets Normal, so turning bold off replaces any other weight the headline
            // had; ChangeFontItalic does the same with Normal style.
            Change(h => h.FontWeight = bold ? FontWeights.Bold : FontWeights.Normal);
        }

        public void ChangeFontItalic(bool italic)
        {
            Change(h => h.FontStyle = italic ? FontStyles.Italic : FontStyles.Normal);
        }

        public void ChangeFontFamily(FontFamily fontFamily)
        {
            // Only the family's Source string is stored. A null fontFamily throws inside the first
            // headline's change, and nothing throws when no headline is selected.
            Change(h => h.FontName = fontFamily.Source);
        }

        public void ChangeTextColor(Brush brush)
        {
            // Every selected headline gets this one brush object; HeadlineTextElement keeps it as
            // its cached FaceBrush, so reading it back gives the same reference.
            Change(h => h.FaceBrush = brush);
        }

        public void ChangeHeadlineCharacterSpacing(double characterSpacing)
        {
            Change(h => h.CharacterSpacing = characterSpacing);
        }

        public void ChangeHeadlineOrientation(bool isHorizontal)
        {
            Change(h => h.HorizontalOrientation = isHorizontal);
        }

        public void ChangeHeadlineText(string text)
        {
            Change(h => h.Text = text);
        }

        public void ChangeHeadlineDepthColor(Color color)
        {
            Change(h => h.DepthColor = color);
        }

        public void ChangeHeadlineDepthRotation(double rotation)
        {
            Change(h => h.DepthRotation = rotation);
        }

        public void ChangeHeadlineDepthThickness(double thickness)
        {
            Change(h => h.DepthThickness = thickness);
        }

        public void ChangeHeadlineOuterOutlineThickness(double thickness, bool onlyWhereZero = false)
        {
            // For example, with onlyWhereZero true and a thickness of 2, a headline at 0 gets 2
            // and one at 1.5 keeps 1.5. With onlyWhereZero false, both get 2. The test is an exact
            // comparison with 0.
            Change(h => h.OuterOutlineThickness = onlyWhereZero && h.OuterOutlineThickness != 0 ? h.OuterOutlineThickness : thickness);
        }

        public void ChangeHeadlineOuterOutlineBrush(Brush brush)
        {
            Change(h => h.OuterOutlineBrush = brush);
        }

        public void ChangeHeadlineInnerOutlineThickness(double thickness, bool onlyWhereZero = false)
        {
            // Follows the same rule as the outer outline thickness.
            Change(h => h.InnerOutlineThickness = onlyWhereZero && h.InnerOutlineThickness != 0 ? h.InnerOutlineThickness : thickness);
        }

        public void ChangeHeadlineInnerOutlineBrush(Brush brush)
        {
            Change(h => h.InnerOutlineBrush = brush);
        }

        #region Design desk (not in the tree)

        /// <summary>
        /// These throw on any call.
        /// </summary>
        public void ChangeHeadlineTextElements(DependencyProperty property, object value) { throw new NotSupportedException(); }
        public void ChangeHeadlineTextData(HeadlineTextData headlineTextData) { throw new NotSupportedException(); }
        public void ChangeTextFontSize(double fontSize) { throw new NotSupportedException(); }

        #endregion
    }
}
