/*
 * Keeps one set of headline styling values (bold, italic, spacing, orientation, text, depth, inner
 * and outer outline) that stands for every headline text element in DesignElements, and pushes
 * user edits to those elements through an IHeadlineChangeManager. Whenever DesignElements changes,
 * the handler rebuilds the headline list and each Update…ToReflectCurrentItemsList method
 * recomputes one shared value: the common value when all headlines agree, otherwise a default.
 * Those refresh methods write fields directly and raise notifications without calling the change
 * manager, while the public setters both store and forward the value. Commands wrap the setters
 * and are enabled only while no design element is locked. Switching to vertical orientation limits
 * text to one line and may prompt the user through the messenger before trimming text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Solmetix.Common.Data;
using Solmetix.Common.Utilities.AppMessages;
using Solmetix.PrintShop.Interfaces.ViewModels;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Solmetix.PrintShop.ViewModels.Headline
{
    /// <summary>
    /// This view model provides a sandbox used to interact with Headline text elements
    /// </summary>
    [Export(typeof(HeadlineDesignElementsViewModel))]
    public class HeadlineDesignElementsViewModel : PrintShopViewModelBase, IDataErrorInfo, IHeadlineDesignElementsViewModel
    {
        /// <summary>
        /// Shown through a UserPromptMessage when the user switches to vertical while some headline
        /// text holds more than one line; the header constant below titles the same prompt.
        /// </summary>
        private const string VERTICAL_LINE_LIMIT_PROMPT    = "Vertical headlines may only have one line of text.  If you change to a vertical orientation, the additional lines will be removed.\r\n\r\nDo you want to make this change?";
        private const string VERTICAL_LINE_LIMIT_HEADER    = "Vertical Headlines Limit";

        #region Properties and Fields

        /// <summary>
        /// Receives every change made through the public setters and commands. Cleanup sets it to
        /// null, so setters that forward to it must not run after Cleanup.
        /// </summary>
        private IHeadlineChangeManager _headlineChangeManager;

        /// <summary>
        /// The character spacing of the headline text.
        /// </summary>
        private double _characterSpacing;

        /// <summary>
        /// Gets and sets the depth rotation of the headline text.
        /// </summary>
        private double _depthRotation;

        /// <summary>
        /// The depth spacing of the headline text.
        /// </summary>
        private double _depthThickness;

        /// <summary>
        /// Gets and sets the thickness of the headline outline.
        /// </summary>
        private double _outerOutlineThickness;
        /// <summary>
        /// Inner outline thickness; like the outer one it becomes 0.0 when headlines disagree, and
        /// a 0.0 value makes the inner brush setter apply MinOutlineThickness.
        /// </summary>
        private double _innerOutlineThickness;

        /// <summary>
        /// Gets and sets the bold boolean used to make the headline font bold.
        /// </summary>
        private bool _isBold;

        /// <summary>
        /// Gets and sets the italic boolean used to make the headline font italic.
        /// </summary>
        private bool _isItalic;

        /// <summary>
        /// Initializes a new instance of the HeadlineDesignElementsViewModel class.
        /// </summary>
        public HeadlineDesignElementsViewModel(object messageTarget, IHeadlineChangeManager headlineChangeManager)
            :this(messageTarget, headlineChangeManager, Messenger.Default)
        {
        }
        /// <summary>
        /// Headline text elements taken from DesignElements by the collection-changed handler;
        /// every aggregate value and the multi-line check in HorizontalOrientation read this list
        /// rather than DesignElements.
        /// </summary>
        private List<IHeadlineTextElement> _headlineTextElements = new List<IHeadlineTextElement>();
        /// <summary>
        /// These starting values match the defaults the refresh methods fall back to when there are
        /// no headlines or the headlines disagree, so refreshing with no headlines raises no change
        /// notifications.
        /// </summary>
        private string _text = string.Empty;
        private Color _depthColor = Colors.Black;
        private Brush _outerOutlineBrush = Brushes.Black;
        private Brush _innerOutlineBrush = Brushes.Black;
        /// <summary>
        /// Maximum number of lines the Text setter accepts: 3 when horizontal or undetermined
        /// (null), 1 when vertical. It is recalculated whenever the orientation changes, by the
        /// setter or by the refresh method.
        /// </summary>
        private int _lineLimit = 3;

        /// <summary>
        /// Initializes a new instance of the HeadlineDesignElementsViewModel class.
        /// </summary>
        public HeadlineDesignElementsViewModel(object messageTarget, IHeadlineChangeManager headlineChangeManager, IMessenger messenger)
        {
            // The messenger is injected here, while the shorter constructor passes
            // Messenger.Default; it carries the vertical-orientation prompt.
            _headlineChangeManager = headlineChangeManager;

            MessageTarget = messageTarget;
            DefaultMessenger = messenger;

            // Each command routes through its property setter, so running a command both forwards
            // the value to the change manager and raises notifications. Toggling reads the current
            // value, so with a mixed selection (shown as false) the first toggle makes all
            // headlines bold.
            ToggleBoldCommand = new RelayCommand(() =>        { IsBold = !IsBold; },
                                            CanExecuteToggleBoldCommand);

            ToggleItalicCommand = new RelayCommand(() =>        { IsItalic = !IsItalic; },
                                            CanExecuteToggleItalicCommand);

            HorizontalOrientationCommand = new RelayCommand(() =>                    { HorizontalOrientation = true; },
                                            CanExecuteHorizontalOrientationCommand);

            // Spacing is gated by CanChangeSpacing, which adds an orientation rule to the lock
            // check, so this command is disabled while the headlines are vertical.
            UpdateCharacterSpacingCommand = new RelayCommand<double>(d =>            { CharacterSpacing = d; }, 
                                            _ => CanChangeSpacing);

            UpdateDepthRotationCommand = new RelayCommand<double>(d =>               { DepthRotation = d; }, 
                                            _ => CanExecuteUpdateDepthRotationCommand());

            UpdateDepthThicknessCommand = new RelayCommand<double>(d =>              { DepthThickness = d; }, 
                                            _ => CanExecuteUpdateDepthThicknessCommand());

            // Text sent through this command still passes the Text setter's line check, so text
            // with too many lines is replaced by the previous text.
            UpdateTextCommand = new RelayCommand<string>(s =>                        { Text = s; }, 
                                            _ => CanExecuteUpdateTextCommand());

            // Routes through VerticalOrientation, whose setter sets HorizontalOrientation to
            // false, so the one-line prompt and trimming also apply to this command.
            VerticalOrientationCommand  = new RelayCommand(() =>                     { VerticalOrientation = true; },
                                            CanExecuteVerticalOrientationCommand);

            OuterOutlineBrushCommand    = new RelayCommand<Brush>(d =>               { OuterOutlineBrush = d; }, 
                                            _ => CanExcecuteUpdateOuterOutlineBrushCommand());

            OuterOutlineThicknessCommand    = new RelayCommand<double>(d =>          { OuterOutlineThickness = d; }, 
                                            _ => CanExcecuteUpdateOuterOutlineThicknessCommand());

            InnerOutlineBrushCommand    = new RelayCommand<Brush>(d =>               { InnerOutlineBrush = d; }, 
                                            _ => CanExcecuteUpdateInnerOutlineBrushCommand());

            InnerOutlineThicknessCommand    = new RelayCommand<double>(d =>          { InnerOutlineThickness = d; }, 
                                            _ => CanExcecuteUpdateInnerOutlineThicknessCommand());


            // Subscribing right after creation means every later add, remove or reset of design
            // elements refreshes all aggregated values.
            DesignElements = new System.Collections.ObjectModel.ObservableCollection<IDesignElement>();

            DesignElements.CollectionChanged += DesignElements_CollectionChanged;



            // Create the LineVisuals collection
            LineVisuals = new System.Collections.ObjectModel.ObservableCollection<LineVisual>();
            // The 0.0 entry is the fallback that SelectedOuterOutlineThickness and
            // SelectedInnerOutlineThickness return when the current thickness has no exact match,
            // such as after a mixed selection resets a thickness to 0.0.
            LineVisuals.Add(new LineVisual() { ActualThickness = 0.0});
            // Entries step by 0.01 from MinOutlineThickness while not above MaxOutlineThickness,
            // so after the 0.0 entry the list runs near 0.025, 0.035, 0.045 and onward. The
            // selection lookups find an entry only by an exact == match with these double values.
            for (double i = MinOutlineThickness; i <= MaxOutlineThickness; i += 0.01)
            {
                LineVisuals.Add(new LineVisual() { ActualThickness = i });
            }
        }

        /// <summary>
        /// Smallest listed nonzero outline thickness. The brush setters also apply it when a brush
        /// is chosen while the outline thickness is 0.
        /// </summary>
        public double MinOutlineThickness
        {
            get
            {
                return 0.025;
            }
        }

        /// <summary>
        /// Upper bound of the thickness loop in the constructor.
        /// </summary>
        public double MaxOutlineThickness
        {
            get
            {
                return 0.075;
            }
        }



        /// <summary>
        /// Used to send the vertical-orientation prompt; the two-argument constructor fills it with
        /// Messenger.Default.
        /// </summary>
        public IMessenger DefaultMessenger { get; set; }

        /// <summary>
        /// Gets a value that determines whether the spacing controls should be enabled.
        /// </summary>
        public bool CanChangeSpacing { get { return (HorizontalOrientation ?? true) && CanExecuteUpdateCommand();} }

        /// <summary>
        /// Gets the collection of design elements to be used in the headline and color tabs.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IDesignElement> DesignElements { get; private set; }

        /// <summary>
        /// Gets and sets the bold boolean used to make the headline font bold.
        /// </summary>
        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                var oldVal = _isBold;
                // Each setter skips unchanged values, stores the field, forwards the value to the
                // change manager, then raises a change carrying old and new values with the
                // broadcast flag set. Because of this skip, setting false while mixed headlines
                // show false does nothing and leaves the headlines mixed.
                if (oldVal == value)
                {
                    return;
                }
                _isBold                         = value;
                _headlineChangeManager.ChangeFontBold(value);
                this.RaisePropertyChanged("IsBold", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the italic boolean used to make the headline font Italic.
        /// </summary>
        public bool IsItalic
        {
            get
            {
                return (_isItalic);
            }
            set
            {
                var oldVal = _isItalic;
                if (oldVal == value)
                {
                    return;
                }
                _isItalic                       = value;
                _headlineChangeManager.ChangeFontItalic(value);
                this.RaisePropertyChanged("IsItalic", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the character spacing of the headline text.
        /// </summary>
        public double CharacterSpacing
        {
           get { return _characterSpacing; }
            set
            {
                var oldVal = _characterSpacing;
                if (oldVal == value)
                {
                    return;
                }
                // The change manager receives the value even when 0.0 was shown only because the
                // headlines' spacing differed, so afterwards all headlines share the new spacing.
                _characterSpacing               = value;
                _headlineChangeManager.ChangeHeadlineCharacterSpacing(value);
                this.RaisePropertyChanged("CharacterSpacing", oldVal, value, true);
            }
        }

        /// <summary>
        /// Null means the orientation is undetermined, as when no headlines are present or they
        /// disagree; the field starts out null.
        /// </summary>
        private Nullable<bool> _horizontalOrientation = null;
        /// <summary>
        /// Gets and sets the boolean that determines whether the headline is aligned horizontally or vertically.
        /// </summary>
        public Nullable<bool> HorizontalOrientation
        {
            get { return _horizontalOrientation; }
            set
            {
                var oldVal = _horizontalOrientation;
                // Nullable comparison treats null as equal to null, so setting null twice does
                // nothing.
                if (oldVal == value)
                {
                    return;
                }

                // The new limit is set before any prompt. Null is treated as horizontal here, so
                // it allows 3 lines.
                _lineLimit = (value ?? true) ? 3 : 1;

                // Only a move to vertical can shorten text; the check looks for any headline whose
                // text contains Environment.NewLine.
                if (_lineLimit == 1)
                {
                    if (_headlineTextElements.Any(h => !string.IsNullOrEmpty(h.Text) && h.Text.Contains(System.Environment.NewLine)))
                    {
                        var promptMessage = new UserPromptMessage(MessageTarget, 
                                                                    VERTICAL_LINE_LIMIT_PROMPT,
                                                                    VERTICAL_LINE_LIMIT_HEADER,
                                                                    UserPromptMessageAllowedOptions.YesNo,
                                                                    UserPromptMessageType.Warning);

                        // The result is read as soon as Send returns, so the prompt's recipient
                        // must record the answer during the Send call. Any answer other than No
                        // goes on to trimming.
                        DefaultMessenger.Send(promptMessage);
                        if (promptMessage.PromptMessageResult == UserPromptMessageResult.No)
                        {
                            // Declining abandons the change and keeps the current orientation.
                            _lineLimit = (oldVal ?? true) ? 3 : 1;
                            // These plain notifications make bound controls re-read the unchanged
                            // orientation, undoing a toggle the view may already show. The early
                            // return leaves the field unchanged and skips the change manager.
                            RaisePropertyChanged("HorizontalOrientation");
                            RaisePropertyChanged("VerticalOrientation");
                            return;
                        }
                        else
                        {
                            foreach (var h in _headlineTextElements)
                            {
                                if (!string.IsNullOrEmpty(h.Text) && h.Text.Contains(System.Environment.NewLine))
                                {
                                    // Only the text before the first NewLine is kept. For example,
                                    // "SALE\r\nTODAY" becomes "SALE". It is set on this headline
                                    // alone, since the change manager's text change applies to the
                                    // whole selection.
                                    h.Text = h.Text.Substring(0, h.Text.IndexOf(Environment.NewLine, 0));
                                }
                            }
                            // Recomputes the shared Text from the trimmed headlines so the edit
                            // box shows, for example, SALE instead of the old two-line text.
                            UpdateTextToReflectCurrentItemsList();
                        }
                    }
                }
                // Reached for horizontal, for null, and for vertical when no text needed trimming
                // or the user accepted the trimming.
                _horizontalOrientation          = value;
                // The change manager takes a plain bool, so a null orientation is sent as false.
                _headlineChangeManager.ChangeHeadlineOrientation(value ?? false);
                this.RaisePropertyChanged("HorizontalOrientation", oldVal, value, true);
                // VerticalOrientation has no field of its own, so its notification is raised here
                // with the negated old and new values, keeping null as null.
                this.RaisePropertyChanged("VerticalOrientation", oldVal == null ? (bool?)null : !oldVal, value == null ? (bool?)null : !value, true);
                // CanChangeSpacing depends on orientation, so its bindings are told to re-read it.
                RaisePropertyChanged("CanChangeSpacing");

            }
        }

        /// <summary>
        /// Gets and sets the boolean that determines whether the headline is aligned horizontally or vertically.
        /// </summary>
        public Nullable<bool> VerticalOrientation
        {
            get
            {
                // Derived entirely from HorizontalOrientation, so the two are always opposite, or
                // both null.
                var b = this.HorizontalOrientation;
                if (b.HasValue == false)
                {
                    return null;
                }
                else
                {
                    return !b;
                }
            }
            set
            {
                // Setting goes through HorizontalOrientation, so prompting, trimming and
                // notifications happen there; setting true here stores false there.
                HorizontalOrientation = (value.HasValue == false) ? (bool?)null : !value;
            }
        }

         /// <summary>
        /// Gets and sets the text used in the headline.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                var oldVal = _text;
                if (oldVal == value)
                {
                    return;
                }

                // Null or empty text skips the line check and is always accepted.
                if (!string.IsNullOrEmpty(value))
                {
                    // Splitting keeps empty pieces, so a trailing NewLine counts as a line. With a
                    // limit of 1, "SALE" (one piece) is accepted but "SALE\r\n" (two pieces) is
                    // rejected; with the limit of 3, "A\r\nB\r\nC" passes and a fourth line does
                    // not.
                    var allLines = value.Split(new string[1] { Environment.NewLine }, StringSplitOptions.None);
                    if (allLines.Length > _lineLimit)
                    {
                        // Over-long text is replaced by the previous text instead of throwing. The
                        // steps below still run with that previous value, so the change manager
                        // receives it again and the notification makes bindings re-read the kept
                        // text.
                        value = oldVal;
                    }
                }



                _text                           = value;
                _headlineChangeManager.ChangeHeadlineText(value);
                this.RaisePropertyChanged("Text", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the depth color of the headline text.
        /// </summary>
        public Color DepthColor
        {
            get
            {
                return (_depthColor);
            }
            set
            {
                var oldVal = DepthColor;
                // Color is a struct compared by its channel values, so setting an equal color
                // skips the update.
                if (oldVal == value)
                {
                    return;
                }
                _depthColor                     = value;
                _headlineChangeManager.ChangeHeadlineDepthColor(value);
                this.RaisePropertyChanged("DepthColor", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the depth rotation of the headline text.
        /// </summary>
        public double DepthRotation
        {
            get
            {
                return (_depthRotation);
            }
            set
            {
                var oldVal = _depthRotation;
                if (oldVal == value)
                {
                    return;
                }
                _depthRotation                  = value;
                _headlineChangeManager.ChangeHeadlineDepthRotation(value);
                this.RaisePropertyChanged("DepthRotation", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the depth spacing of the headline text.
        /// </summary>
        public double DepthThickness
        {
            get
            {
                return (_depthThickness);
            }
            set
            {
                var oldVal = _depthThickness;
                if (oldVal == value)
                {
                    return;
                }
                _depthThickness                 = value;
                _headlineChangeManager.ChangeHeadlineDepthThickness(value);
                this.RaisePropertyChanged("DepthThickness", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the outer thickness of the headline outline to reflect the original outline thickness.
        /// </summary>
        public LineVisual SelectedOuterOutlineThickness
        {
            get
            {
                // Finds the list entry whose thickness equals OuterOutlineThickness exactly, so
                // the drop-down selection matches the applied value.
                var result = LineVisuals.Where(l => l.ActualThickness == OuterOutlineThickness).
                                        FirstOrDefault();

                // With no exact match, the lookup falls back to the 0.0 entry the constructor adds
                // first.
                if(result == null)
                {
                    result = LineVisuals.Where(l => l.ActualThickness == 0).
                                        First();
                }
                if (result == null)
                {
                    result = new LineVisual() { ActualThickness = 0 };
                }
            
                return result;
            }
            set
            {
                // Picking a drop-down entry sets the numeric thickness, which forwards it to the
                // change manager and notifies both properties.
                OuterOutlineThickness = value.ActualThickness;
            }
        }

        /// <summary>
        /// Gets and sets the outer thickness of the headline outline.
        /// </summary>
        public double OuterOutlineThickness
        {
            get
            {
                return (_outerOutlineThickness);
            }
            set
            {
                var oldVal = _outerOutlineThickness;
                if (oldVal == value)
                {
                    return;
                }

                // The LineVisual is captured before and after the field changes so the
                // SelectedOuterOutlineThickness notification can carry both the old and the new
                // selection.
                var oldLine = SelectedOuterOutlineThickness;
                _outerOutlineThickness              = value;
                // Passes false here, while the brush setter passes true when it applies
                // MinOutlineThickness.
                _headlineChangeManager.ChangeHeadlineOuterOutlineThickness(value, false);
                var newLine = SelectedOuterOutlineThickness;
                this.RaisePropertyChanged("OuterOutlineThickness", oldVal, value, true);
                this.RaisePropertyChanged("SelectedOuterOutlineThickness", oldLine, newLine, true);
            }
        }

        /// <summary>
        /// Gets and sets the outer outline color of the headline.
        /// </summary>
        public Brush OuterOutlineBrush
        {
            get
            {
                return (_outerOutlineBrush);
            }
            set
            {
                var oldVal = _outerOutlineBrush;
                // Brush has no equality operator here, so == compares references; two distinct
                // brushes of the same color count as a change.
                if (oldVal == value)
                {
                    return;
                }
                _outerOutlineBrush                  = value;
                _headlineChangeManager.ChangeHeadlineOuterOutlineBrush(value);
                // When the outline thickness is 0, as on a mixed selection, choosing a brush also
                // applies MinOutlineThickness (0.025) through the change manager. It then re-reads
                // the thickness from the elements, so the view model and drop-down show what the
                // elements now hold.
                if (_outerOutlineThickness == 0)
                {
                    _headlineChangeManager.ChangeHeadlineOuterOutlineThickness(MinOutlineThickness, true);
                    UpdateOuterOutlineThicknessToReflectCurrentItemsList();
                }
                this.RaisePropertyChanged("OuterOutlineBrush", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the inner thickness of the headline outline to reflect the original outline thickness.
        /// </summary>
        public LineVisual SelectedInnerOutlineThickness
        {
            get
            {
                // Same exact-match lookup as the outer selection, made against
                // InnerOutlineThickness, with the same fallback to the 0.0 entry.
                var result = LineVisuals.Where(l => l.ActualThickness == InnerOutlineThickness).
                                        FirstOrDefault();

                if (result == null)
                {
                    result = LineVisuals.Where(l => l.ActualThickness == 0).
                                        First();
                }
                if (result == null)
                {
                    result = new LineVisual() { ActualThickness = 0 };
                }


                return result;
            }
            set
            {
                InnerOutlineThickness = value.ActualThickness;
            }
        }

        /// <summary>
        /// Gets and sets the inner thickness of the headline outline.
        /// </summary>
        public double InnerOutlineThickness
        {
            get
            {
                return (_innerOutlineThickness);
            }
            set
            {
                var oldVal = _innerOutlineThickness;
                if (oldVal == value)
                {
                    return;
                }

                // Captured around the field change for the same reason as in
                // OuterOutlineThickness.
                var oldLine = SelectedInnerOutlineThickness;
                _innerOutlineThickness              = value;
                _headlineChangeManager.ChangeHeadlineInnerOutlineThickness(value, false);
                var newLine = SelectedInnerOutlineThickness;

                this.RaisePropertyChanged("InnerOutlineThickness", oldVal, value, true);
                this.RaisePropertyChanged("SelectedInnerOutlineThickness", oldLine, newLine, true);
            }
        }

        /// <summary>
        /// Gets and sets the inner outline color of the headline.
        /// </summary>
        public Brush InnerOutlineBrush
        {
            get
            {
                return (_innerOutlineBrush);
            }
            set
            {
                var oldVal = _innerOutlineBrush;
                if (oldVal == value)
                {
                    return;
                }
                _innerOutlineBrush = value;
                _headlineChangeManager.ChangeHeadlineInnerOutlineBrush(value);
                // Same rule as the outer brush: a 0 inner thickness is raised to
                // MinOutlineThickness and then re-read from the elements.
                if (_innerOutlineThickness == 0)
                {
                    _headlineChangeManager.ChangeHeadlineInnerOutlineThickness(MinOutlineThickness, true);
                    UpdateInnerOutlineThicknessToReflectCurrentItemsList();
                }
                this.RaisePropertyChanged("InnerOutlineBrush", oldVal, value, true);
            }
        }

        /// <summary>
        /// Gets and sets the collection of line visual objects to be used in the drop down lists.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LineVisual> LineVisuals { get; private set; }

       /// <summary>
        /// Gets and sets the delegate command used to toggle the headline text to bold.
        /// </summary>
        public RelayCommand ToggleBoldCommand { get; private set; }
        /// <summary>
        /// Each of these can-execute helpers returns CanExecuteUpdateCommand, so all commands
        /// enable and disable together, except spacing, which also requires a non-vertical
        /// orientation.
        /// </summary>
        private bool CanExecuteToggleBoldCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to toggle the headline text to italic.
        /// </summary>
        public RelayCommand ToggleItalicCommand { get; private set; }
        private bool CanExecuteToggleItalicCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the alignment of the headline to horizontal
        /// </summary>
        public RelayCommand HorizontalOrientationCommand { get; private set; }
        private bool CanExecuteHorizontalOrientationCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the character spacing
        /// </summary>
        public RelayCommand<double> UpdateCharacterSpacingCommand { get; private set; }

        /// <summary>
        /// Gets and sets the delegate command used to change the depth rotation by the changed amount
        /// </summary>
        public RelayCommand<double> UpdateDepthRotationCommand { get; private set; }

        private bool CanExecuteUpdateDepthRotationCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the depth thickness by the changed amount
        /// </summary>
        public RelayCommand<double> UpdateDepthThicknessCommand { get; private set; }
        private bool CanExecuteUpdateDepthThicknessCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to update the text of the edit textbox
        /// </summary>
        public RelayCommand<string> UpdateTextCommand { get; private set; }
        private bool CanExecuteUpdateTextCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the alignment to Vertical
        /// </summary>
        public RelayCommand VerticalOrientationCommand { get; private set; }
        private bool CanExecuteVerticalOrientationCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the outer outline color
        /// </summary>
        public RelayCommand<Brush> OuterOutlineBrushCommand { get; private set; }
        private bool CanExcecuteUpdateOuterOutlineBrushCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the outer outline thickness
        /// </summary>
        public RelayCommand<double> OuterOutlineThicknessCommand { get; private set; }
        private bool CanExcecuteUpdateOuterOutlineThicknessCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the inner outline color
        /// </summary>
        public RelayCommand<Brush> InnerOutlineBrushCommand { get; private set; }
        private bool CanExcecuteUpdateInnerOutlineBrushCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// Gets and sets the delegate command used to change the inner thickness by the changed amount
        /// </summary>
        public RelayCommand<double> InnerOutlineThicknessCommand { get; private set; }
        private bool CanExcecuteUpdateInnerOutlineThicknessCommand()
        {
            return CanExecuteUpdateCommand();
        }

        /// <summary>
        /// True only when no design element is locked. An empty collection yields true, and a
        /// locked element of any type, not only a headline, disables every command.
        /// </summary>
        private bool CanExecuteUpdateCommand()
        {
            return DesignElements.All(e => !(e.Locked));
        }
        #endregion

        #region Event Handlers
        private void DesignElements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Rebuilt from scratch on every change, whatever its kind, so the list always mirrors
            // the headline elements now in DesignElements; other element types are dropped by
            // OfType.
            _headlineTextElements.Clear();
            if (DesignElements != null)
            {
                _headlineTextElements.AddRange(DesignElements.OfType<IHeadlineTextElement>());
            }
            // Each refresh recomputes one value from the new list and writes its field directly,
            // so nothing is sent back to the change manager. Only values that actually changed
            // raise notifications.
            UpdateCharacterSpacingToReflectCurrentItemsList();
            UpdateHorizontalOrientationToReflectCurrentItemsList();
            UpdateTextToReflectCurrentItemsList();
            UpdateDepthColorToReflectCurrentItemsList();
            UpdateDepthRotationToReflectCurrentItemsList();
            UpdateDepthThicknessToReflectCurrentItemsList();
            UpdateOuterOutlineThicknessToReflectCurrentItemsList();
            UpdateOuterOutlineBrushToReflectCurrentItemsList();
            UpdateInnerOutlineThicknessToReflectCurrentItemsList();
            UpdateInnerOutlineBrushToReflectCurrentItemsList();
            UpdateBoldToReflectCurrentItemsList();
            UpdateItalicToReflectCurrentItemsList();
        }

        private void UpdateBoldToReflectCurrentItemsList()
        {
            // Bold is true only when every headline is bold; no headlines, or a mix, gives false.
            // For example, bold, bold, normal: the first sets true, the normal one differs, so the
            // result is false.
            var newVal = false;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().FontWeight == FontWeights.Bold;
                if (_headlineTextElements.Any(h => (h.FontWeight == FontWeights.Bold) != newVal))
                {
                    newVal = false;
                }
            }
                
            // The field is written directly, not through IsBold, which would call ChangeFontBold
            // and push the aggregate back onto the elements.
            if (newVal != _isBold)
            {
                var oldVal = _isBold;
                _isBold = newVal;
                this.RaisePropertyChanged("IsBold", oldVal, _isBold, true);
            }
        }

        private void UpdateItalicToReflectCurrentItemsList()
        {
            // Same rule as bold, using FontStyles.Italic.
            var newVal = false;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().FontStyle == FontStyles.Italic;
                if (_headlineTextElements.Any(h => (h.FontStyle == FontStyles.Italic) != newVal))
                {
                    newVal = false;
                }
            }

            if (newVal != _isItalic)
            {
                var oldVal = _isItalic;
                _isItalic = newVal;
                this.RaisePropertyChanged("IsItalic", oldVal, _isItalic, true);
            }
        }

        private void UpdateCharacterSpacingToReflectCurrentItemsList()
        {
            // The common spacing when all headlines agree, otherwise 0.0, which looks the same as
            // a real shared spacing of 0.0.
            var newVal = 0.0;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().CharacterSpacing;
                if (_headlineTextElements.Any(h => h.CharacterSpacing != newVal))
                {
                    newVal = 0.0;
                }
            }

            if (newVal != _characterSpacing)
            {
                var oldVal = _characterSpacing;
                _characterSpacing = newVal;
                this.RaisePropertyChanged("CharacterSpacing", oldVal, _characterSpacing, true);
            }
        }

        private void UpdateHorizontalOrientationToReflectCurrentItemsList()
        {
            // Null when there are no headlines or they disagree; null counts as horizontal for the
            // line limit and for CanChangeSpacing.
            bool? newVal = null;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().HorizontalOrientation;
                if (_headlineTextElements.Any(h => h.HorizontalOrientation != newVal))
                {
                    newVal = null;
                }
            }

            // The field is set directly, so _lineLimit is recalculated here.
            _lineLimit = (newVal ?? true) ? 3 : 1;
            if (newVal != _horizontalOrientation)
            {
                var oldVal = _horizontalOrientation;
                _horizontalOrientation = newVal;
                this.RaisePropertyChanged("HorizontalOrientation", oldVal, _horizontalOrientation, true);
                // VerticalOrientation's notification is raised with negated values, as in the
                // setter.
                this.RaisePropertyChanged("VerticalOrientation", oldVal == null ? (bool?)null : !oldVal, _horizontalOrientation == null ? (bool?)null : !_horizontalOrientation, true);
            }
        }

        private void UpdateTextToReflectCurrentItemsList()
        {
            // Shared text only when all headlines hold the same text, otherwise empty. String !=
            // compares contents, so two headlines with the same wording count as agreeing.
            var newVal = string.Empty;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().Text;
                if (_headlineTextElements.Any(h => h.Text != newVal))
                {
                    newVal = string.Empty;
                }
            }

            if (newVal != _text)
            {
                var oldVal = _text;
                _text = newVal;
                this.RaisePropertyChanged("Text", oldVal, _text, true);
            }
        }

        private void UpdateDepthColorToReflectCurrentItemsList()
        {
            // Falls back to black for no headlines or differing depth colors.
            var newVal = Colors.Black;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().DepthColor;
                if (_headlineTextElements.Any(h => h.DepthColor != newVal))
                {
                    newVal = Colors.Black;
                }
            }

            if (newVal != _depthColor)
            {
                var oldVal = _depthColor;
                _depthColor = newVal;
                this.RaisePropertyChanged("DepthColor", oldVal, _depthColor, true);
            }
        }

        private void UpdateDepthRotationToReflectCurrentItemsList()
        {
            // Rotation falls back to 0.0 when there are no headlines or they differ.
            var newVal = 0.0;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().DepthRotation;
                if (_headlineTextElements.Any(h => h.DepthRotation != newVal))
                {
                    newVal = 0.0;
                }
            }

            if (newVal != _depthRotation)
            {
                var oldVal = _depthRotation;
                _depthRotation = newVal;
                this.RaisePropertyChanged("DepthRotation", oldVal, _depthRotation, true);
            }
        }

        private void UpdateDepthThicknessToReflectCurrentItemsList()
        {
            // Depth thickness uses the same 0.0 fallback.
            var newVal = 0.0;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().DepthThickness;
                if (_headlineTextElements.Any(h => h.DepthThickness != newVal))
                {
                    newVal = 0.0;
                }
            }

            if (newVal != _depthThickness)
            {
                var oldVal = _depthThickness;
                _depthThickness = newVal;
                this.RaisePropertyChanged("DepthThickness", oldVal, _depthThickness, true);
            }
        }

        private void UpdateOuterOutlineThicknessToReflectCurrentItemsList()
        {
            var newVal = 0.0;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().OuterOutlineThickness;
                if (_headlineTextElements.Any(h => h.OuterOutlineThickness != newVal))
                {
                    newVal = 0.0;
                }
            }

            if (newVal != _outerOutlineThickness)
            {
                // The drop-down entry is looked up before and after the field changes so the
                // SelectedOuterOutlineThickness notification carries both; a thickness with no
                // exact entry maps to the 0.0 entry.
                var oldValUi = SelectedOuterOutlineThickness;
                var oldVal = _outerOutlineThickness;
                _outerOutlineThickness = newVal;
                var newValUi = SelectedOuterOutlineThickness;
                this.RaisePropertyChanged("OuterOutlineThickness", oldVal, _outerOutlineThickness, true);
                this.RaisePropertyChanged("SelectedOuterOutlineThickness", oldValUi, newValUi, true);
            }
        }

        private void UpdateOuterOutlineBrushToReflectCurrentItemsList()
        {
            Brush newVal = Brushes.Black;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().OuterOutlineBrush;
                // Brushes are compared by reference, so headlines holding separate brushes of the
                // same color count as differing, and the result is black.
                if (_headlineTextElements.Any(h => h.OuterOutlineBrush != newVal))
                {
                    newVal = Brushes.Black;
                }
            }

            if (newVal != _outerOutlineBrush)
            {
                var oldVal = _outerOutlineBrush;
                _outerOutlineBrush = newVal;
                this.RaisePropertyChanged("OuterOutlineBrush", oldVal, _outerOutlineBrush, true);
            }
        }

        private void UpdateInnerOutlineThicknessToReflectCurrentItemsList()
        {
            var newVal = 0.0;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().InnerOutlineThickness;
                if (_headlineTextElements.Any(h => h.InnerOutlineThickness != newVal))
                {
                    newVal = 0.0;
                }
            }

            if (newVal != _innerOutlineThickness)
            {
                // Captured around the field change, as in the outer thickness refresh.
                var oldValUi = SelectedInnerOutlineThickness;
                var oldVal = _innerOutlineThickness;
                _innerOutlineThickness = newVal;
                var newValUi = SelectedInnerOutlineThickness;
                this.RaisePropertyChanged("InnerOutlineThickness", oldVal, _innerOutlineThickness, true);
                this.RaisePropertyChanged("SelectedInnerOutlineThickness", oldValUi, newValUi, true);

            }
        }

        private void UpdateInnerOutlineBrushToReflectCurrentItemsList()
        {
            Brush newVal = Brushes.Black;
            if (_headlineTextElements.Any())
            {
                newVal = _headlineTextElements.First().InnerOutlineBrush;
                // Reference comparison, as for the outer brush.
                if (_headlineTextElements.Any(h => h.InnerOutlineBrush != newVal))
                {
                    newVal = Brushes.Black;
                }
            }

            if (newVal != _innerOutlineBrush)
            {
                var oldVal = _innerOutlineBrush;
                _innerOutlineBrush = newVal;
                this.RaisePropertyChanged("InnerOutlineBrush", oldVal, _innerOutlineBrush, true);
            }
        }
        #endregion

        public override void Cleanup()
        {
            // Unsubscribing before Clear keeps the reset from running the handler, which would
            // recompute and notify every value.
            DesignElements.CollectionChanged -= DesignElements_CollectionChanged;
            DesignElements.Clear();
            if (LineVisuals != null)
            {
                LineVisuals.Clear();
            }
            if (_headlineTextElements != null)
            {
                _headlineTextElements.Clear();
            }
            // Setters must not run after Cleanup, because each one forwards to the change manager
            // released here.
            _headlineChangeManager = null;
        }
#region IDataErrorInfo Members

        /// <summary>
        /// Reports no validation errors: null for the object here and for every column below, which
        /// WPF bindings treat as valid.
        /// </summary>
        public string Error
        {
            get { return (null); }
        }

        public string this[string columnName]
        {
            get
            {
                return (null);
            }
        }

        #endregion
    }
}
