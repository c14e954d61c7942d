/*
 * Stands in at design time for IHeadlineDesignElementsViewModel. Fixed getters report orientation,
 * outline-thickness bounds and text, while the auto-properties and commands start at their
 * defaults (false, 0, null) until a caller assigns them. The nested DesignTimeHeadlineTextElement
 * implements IHeadlineTextElement and IDesignElement: it returns fixed text, font and brushes, and
 * throws NotImplementedException from most other members. Each view model holds two separate
 * instances of it, one inside _designElements, which feeds DesignElements, and one in
 * _headlineTextElement, which feeds Text. Field initializers create both before the empty
 * constructor body runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Interfaces.ViewModels;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class HeadlineDesignElementsViewModelDesign : PrintShopViewModelBase, IHeadlineDesignElementsViewModel
    {
        /// <summary>
        /// Plain auto-properties that read false until assigned; setting them changes no other
        /// property.
        /// </summary>
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }

        /// <summary>
        /// Together with MaxOutlineThickness this forms a fixed range, but nothing in this class
        /// clamps OuterOutlineThickness or InnerOutlineThickness to it.
        /// </summary>
        public double MinOutlineThickness
        {
            get { return 0.05; }
        }

        public double MaxOutlineThickness
        {
            get { return 0.15; }
        }

        /// <summary>
        /// Stays null unless assigned; nothing in this class sends or registers messages through
        /// it.
        /// </summary>
        public IMessenger DefaultMessenger { get; set; }


        /// <summary>
        /// The depth values are independent auto-properties that read 0 and the default Color until
        /// set. They are not linked to the nested element's own DepthRotation, DepthColor and
        /// DepthThickness.
        /// </summary>
        public double DepthRotation { get; set; }

        public Color DepthColor { get; set; }

        public double DepthThickness { get; set; }

        public double CharacterSpacing { get; set; }

        /// <summary>
        /// Each read copies the current items of _designElements into a new ObservableCollection,
        /// so adding to or removing from the returned collection leaves the list untouched.
        /// </summary>
        public ObservableCollection<IDesignElement> DesignElements
        {
            get { return new ObservableCollection<IDesignElement>(_designElements); }
            // Assignments are discarded, so a view cannot replace the element list.
            set { }
        }

        /// <summary>
        /// Orientation is fixed: HorizontalOrientation always reads true and VerticalOrientation
        /// always reads false. Both setters ignore assignments, so toggling either one in a view
        /// cannot change them.
        /// </summary>
        public bool? HorizontalOrientation
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Reads through _headlineTextElement, so it returns the nested element's fixed "Headline
        /// Text"; assigned values are discarded.
        /// </summary>
        public string Text
        {
            get { return _headlineTextElement.Text; }
            set { }
        }

        public bool? VerticalOrientation
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The outline selection, thickness and brush properties are plain auto-properties that
        /// start at null or 0. They are not forwarded to the nested element's brushes or
        /// thicknesses.
        /// </summary>
        public LineVisual SelectedOuterOutlineThickness { get; set; }
        public double OuterOutlineThickness { get; set; }
        public Brush OuterOutlineBrush { get; set; }
        public LineVisual SelectedInnerOutlineThickness { get; set; }
        public double InnerOutlineThickness { get; set; }
        public Brush InnerOutlineBrush { get; set; }
        /// <summary>
        /// Starts null; no LineVisual items are created in this class.
        /// </summary>
        public ObservableCollection<LineVisual> LineVisuals { get; set; }

        /// <summary>
        /// None of these commands is created in this class, so each reads null unless it is set
        /// from outside.
        /// </summary>
        public RelayCommand ToggleBoldCommand { get; set; }
        public RelayCommand ToggleItalicCommand { get; set; }
        public RelayCommand HorizontalOrientationCommand { get; set; }
        public RelayCommand<double> UpdateCharacterSpacingCommand { get; set; }
        public RelayCommand<double> UpdateDepthRotationCommand { get; set; }
        public RelayCommand<double> UpdateDepthThicknessCommand { get; set; }
        public RelayCommand<string> UpdateTextCommand { get; set; }
        public RelayCommand VerticalOrientationCommand { get; set; }
        public RelayCommand<Brush> OuterOutlineBrushCommand { get; set; }
        public RelayCommand<double> OuterOutlineThicknessCommand { get; set; }
        public RelayCommand<Brush> InnerOutlineBrushCommand { get; set; }
        public RelayCommand<double> InnerOutlineThicknessCommand { get; set; }

        /// <summary>
        /// Acts as the headline element the view model exposes. Only the members with fixed getters
        /// or auto-properties can be read. The rest throw NotImplementedException, including the
        /// Can... checks, Edit, the cut, copy, paste, undo and redo members, the frame members and
        /// Id, so code that calls them on this element fails.
        /// </summary>
        public class DesignTimeHeadlineTextElement : IHeadlineTextElement, IDesignElement
        {
            /// <summary>
            /// Both accessors throw, unlike the outer class's CharacterSpacing auto-property.
            /// </summary>
            public double CharacterSpacing
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Fixed at true, matching the outer HorizontalOrientation; the setter ignores values.
            /// </summary>
            public bool HorizontalOrientation
            {
                get { return true; }
                set { }
            }

            /// <summary>
            /// GetPersistedData throws, so this element cannot produce data for saving.
            /// </summary>
            public DesignElementData GetPersistedData()
            {
                throw new NotImplementedException();
            }

            public void EndResize()
            {
                throw new NotImplementedException();
            }

            public bool CanGroup()
            {
                throw new NotImplementedException();
            }

            public bool CanEdit()
            {
                throw new NotImplementedException();
            }

            public bool CanResize()
            {
                throw new NotImplementedException();
            }

            public bool CanMove()
            {
                throw new NotImplementedException();
            }

            public bool CanRotate()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Throws on both get and set, so no HeadlineTextData can be read from or written to
            /// this element.
            /// </summary>
            public HeadlineTextData HeadlineTextData
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Supplies the fixed text that the outer Text property returns; assignments are
            /// discarded.
            /// </summary>
            public string Text
            {
                get { return "Headline Text"; }
                set { }
            }

            /// <summary>
            /// FontWeight and FontStyle are auto-properties that hold their struct defaults until
            /// set.
            /// </summary>
            public System.Windows.FontWeight FontWeight { get; set; }

            public System.Windows.FontStyle FontStyle { get; set; }

            /// <summary>
            /// Fixed font name; the setter ignores values.
            /// </summary>
            public string FontName
            {
                get { return "Arial"; }
                set { }
            }

            /// <summary>
            /// Each read creates a new black SolidColorBrush, so two reads never return the same
            /// brush object, and assignments are discarded.
            /// </summary>
            public Brush OuterOutlineBrush
            {
                get { return new SolidColorBrush(Colors.Black); }
                set { }
            }

            public double OuterOutlineThickness { get; set; }

            public Brush InnerOutlineBrush
            {
                get { return new SolidColorBrush(Colors.Black); }
                set { }
            }

            public double InnerOutlineThickness { get; set; }

            /// <summary>
            /// The face fill comes back as a new red SolidColorBrush on each access.
            /// </summary>
            public Brush FaceBrush
            {
                get { return new SolidColorBrush(Colors.Red); }
                set { }
            }

            public Color DepthColor { get; set; }

            public double DepthThickness { get; set; }

            public double DepthRotation { get; set; }

            public void Edit()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// This EndEdit overload and the one taking a bool as its second argument both throw.
            /// </summary>
            public void EndEdit(object sender, string text)
            {
                throw new NotImplementedException();
            }

            public bool Cut_CanExecute()
            {
                throw new NotImplementedException();
            }

            public bool Copy_CanExecute()
            {
                throw new NotImplementedException();
            }

            public bool Paste_CanExecute()
            {
                throw new NotImplementedException();
            }

            public bool Undo_CanExecute()
            {
                throw new NotImplementedException();
            }

            public bool Redo_CanExecute()
            {
                throw new NotImplementedException();
            }

            public void Cut_Executed()
            {
                throw new NotImplementedException();
            }

            public void Copy_Executed()
            {
                throw new NotImplementedException();
            }

            public void Paste_Executed()
            {
                throw new NotImplementedException();
            }

            public void Undo_Executed()
            {
                throw new NotImplementedException();
            }

            public void Redo_Executed()
            {
                throw new NotImplementedException();
            }

            public event EventHandler<EventArgs> LockedStateChanged;

            public void EndEdit(object iValue, bool iIsChanged)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// ApplyOpacity, ApplyEffect and ApplyFrame all throw, so no opacity, effect or frame
            /// can be applied to this element.
            /// </summary>
            public void ApplyOpacity(double iOpacity)
            {
                throw new NotImplementedException();
            }

            public void ApplyEffect(EffectData iEffectData)
            {
                throw new NotImplementedException();
            }

            public void ApplyFrame(FrameData iFrameData)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// The geometry, size and offset getters throw, so any layout or rendering that reads
            /// them fails for this element.
            /// </summary>
            public Geometry RenderedGeometry
            {
                get { throw new NotImplementedException(); }
            }

            public Geometry FramedGeometry
            {
                get { throw new NotImplementedException(); }
            }

            public Size FramedSize
            {
                get { throw new NotImplementedException(); }
            }

            public Point FrameOffset
            {
                get { throw new NotImplementedException(); }
            }

            public Brush GetFrameFill()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Id throws, so the element has no readable identifier.
            /// </summary>
            public Guid Id
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// The De-prefixed properties and Locked throw on both get and set.
            /// </summary>
            public double DeRotation
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public Point DeScaling
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public string DeTemplateFieldName
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public double DeOpacity
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public EffectData DeEffectData
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public bool DeExcludedFromTextWrap
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public bool Locked
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public FrameData DeFrameData
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// BeginResize throws, just as EndResize does.
            /// </summary>
            public void BeginResize()
            {
                throw new NotImplementedException();
            }

            public bool CanTemplatize()
            {
                throw new NotImplementedException();
            }

            public double GetDeAspectRatio()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// The render flag and the template size and position getters all throw.
            /// </summary>
            public bool ShowsOutlineInScreenRender
            {
                get { throw new NotImplementedException(); }
            }

            public double TemplateDeWidth
            {
                get { throw new NotImplementedException(); }
            }

            public double TemplateDeHeight
            {
                get { throw new NotImplementedException(); }
            }

            public double TemplateDeX
            {
                get { throw new NotImplementedException(); }
            }

            public double TemplateDeY
            {
                get { throw new NotImplementedException(); }
            }
        }

        /// <summary>
        /// Holds one element created at construction, and DesignElements copies from it on each
        /// read.
        /// </summary>
        private List<IDesignElement> _designElements = new List<IDesignElement>
                                                       {
                                                           new DesignTimeHeadlineTextElement()
                                                       };
        /// <summary>
        /// A second, separate element instance that only Text uses; it is not the same object as
        /// the one in _designElements.
        /// </summary>
        private IHeadlineTextElement _headlineTextElement = new DesignTimeHeadlineTextElement();

        /// <summary>
        /// Empty, because both fields are already set by their initializers when this body runs.
        /// </summary>
        public HeadlineDesignElementsViewModelDesign()
        {
        }
    }

}
