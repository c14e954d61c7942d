/*
 * Runs one image edit session. The constructor builds a command manager, loads its config,
 * subscribes to its image updates, gives the shown image a scale-then-rotate transform group, and
 * bundles all of these into one context that every command object shares. It then loads the image.
 * Each button handler first ends the pending operation. It then applies a manager change at once,
 * starts a command that waits for input (held in _command), or runs a preview on the cache
 * (flagged by _previewing). Apply commits whichever is pending. OnImageUpdated redraws the image,
 * the crop mask and the undo and redo buttons, and OnOk bakes any crop into the pixels before
 * building Result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Leadtools;
using Solmetix.Controls;
using Solmetix.Controls.ColorPicker;
using Solmetix.PrintShop.Editors;
using Solmetix.PrintShop.Editors.ImageEditor;
using Solmetix.PrintShop.Editors.ImageEditor.Commands;
using Solmetix.PrintShop.SKUs;
using Solmetix.UI.Editors.EventArguments;

namespace PrintShop.Views
{
    /// <summary>
    /// The host of 007's image editor: the image of an ImageEditData in the context that the
    /// editor's commands work in (the image, its mask canvas and transforms, the command manager)
    /// and a button for each of the manager's operations, with undo and redo. An operation that
    /// previews or waits for the mouse on the image stays the current one until Apply or Cancel,
    /// or until another operation starts, which cancels it. OK makes Result: the edited image, cut
    /// to the crop, as PNG, of its new size, with the other values of the data it was given.
    /// </summary>
    public partial class ImageEditorView : Window
    {
        /// <summary>
        /// The data the editor was opened with; OnOk copies it into Result, so values other than
        /// the image carry over.
        /// </summary>
        private readonly ImageEditData _imageData;
        private readonly ImageEditorCommandManager _manager;
        private readonly ImageEditorContext _context;
        /// <summary>
        /// The command waiting for mouse input or Apply, null when none; Start ends the previous
        /// one, so at most one is held.
        /// </summary>
        private ImageEditorCommand _command;
        /// <summary>
        /// True while a preview sits on the manager's cache; Apply commits it with
        /// CachingChangeCompleted, and EndCommand drops it with CachingChangeCanceled.
        /// </summary>
        private bool _previewing;

        public ImageEditorView(ImageEditData imageData)
        {
            InitializeComponent();
            _imageData = imageData;

            // The loader is set here so that Load below and the ApproximateDisplayImageSize read
            // before SetImage both find it.
            _manager = new ImageEditorCommandManager { ConfigLoader = new RasterImageEditorConfigLoader() };
            // An optional RasterImageEditorConfig.xml beside the exe tunes the effects.
            _manager.ConfigLoader.Load(Constants.ExecutablePath);
            // Subscribed before SetImage, so any update raised while loading is already handled.
            _manager.ImageUpdateOccurred += OnImageUpdated;

            var scale = new ScaleTransform();
            var rotate = new RotateTransform();
            // The context gets these same two transform objects, so a command that changes them
            // changes what is shown.
            EditedImage.RenderTransform = new TransformGroup { Children = { scale, rotate } };
            // Every command built below shares this one context; SelectionMode starts at None.
            _context = new ImageEditorContext
            {
                CommandManager = _manager,
                Image = EditedImage,
                MaskCanvas = MaskCanvas,
                ImageScaleTransform = scale,
                ImageRotateTransform = rotate,
                SelectionMode = ImageEditorSelectionMode.None
            };

            // The same size bounds both width and height.
            int size = _manager.ConfigLoader.ApproximateDisplayImageSize;
            _manager.SetImage(imageData, size, size);
            // The manager is disposed on any close, whether by OK or otherwise.
            Closed += (sender, e) => _manager.Dispose();
        }

        /// <summary>
        /// Null until OnOk sets it just before the dialog result becomes true.
        /// </summary>
        public ImageEditData Result { get; private set; }

        /// <summary>
        /// Shows the preview or the current image at no more than the display size, shows the
        /// current state's crop mask (undo and redo change it), and asks undo and redo again.
        /// </summary>
        private void OnImageUpdated(object sender, ImageUpdatedEventArgs e)
        {
            // OperateOnCache marks a preview update, shown from the interim image; any other
            // update shows the current edit state's image.
            BitmapSource image = e.OperateOnCache ? _manager.ConvertedInterimImage : _manager.CurrentEditState.ConvertedRasterImage;
            if (image != null)
            {
                // The scale is capped at 1, so a small image keeps its pixel size. For example, a
                // display size of 1000 and a 4000x2000 image give min(1, 1000/4000) = 0.25, so the
                // image is shown at 1000x500.
                double scale = Math.Min(1.0, _manager.ConfigLoader.ApproximateDisplayImageSize / (double)Math.Max(image.PixelWidth, image.PixelHeight));
                EditedImage.Source = image;
                EditedImage.Width = image.PixelWidth * scale;
                EditedImage.Height = image.PixelHeight * scale;
            }
            // Masks are synced only on committed updates; a preview leaves the shown mask as it
            // was.
            if (!e.OperateOnCache)
            {
                ImageMask mask = _manager.CurrentEditState.Mask;
                // ToList copies the matches so the canvas can be changed inside the loop; only
                // ImageMask children other than the state's mask are removed.
                foreach (ImageMask shown in MaskCanvas.Children.OfType<ImageMask>().Where(shown => shown != mask).ToList())
                {
                    MaskCanvas.Children.Remove(shown);
                }
                // The mask is added only when it has no parent yet, so a mask already on the
                // canvas isn't added a second time.
                if (mask != null && mask.Parent == null)
                {
                    MaskCanvas.Children.Add(mask);
                }
            }
            // Both buttons are asked again after every update, since any change can move the undo
            // and redo positions.
            UndoButton.IsEnabled = _manager.CanUndo();
            RedoButton.IsEnabled = _manager.CanRedo();
        }

        #region The current operation

        /// <summary>
        /// Cancels the current command or preview.
        /// </summary>
        private void EndCommand()
        {
            if (_command != null)
            {
                // _command is cleared before Cancel, so anything Cancel triggers finds no current
                // command.
                ImageEditorCommand command = _command;
                _command = null;
                command.Cancel();
            }
            if (_previewing)
            {
                _previewing = false;
                _manager.CachingChangeCanceled();
            }
            // The tanner and wand panels are bound only while their command is current; clearing
            // them detaches the panels from an ended command.
            TannerControl.DataContext = null;
            WandControl.DataContext = null;
        }

        private void Start(ImageEditorCommand command)
        {
            EndCommand();
            _command = command;
            command.Select();
        }

        private void Preview(Action preview)
        {
            // The previous preview is canceled before the new one runs, so at most one cached
            // change is pending.
            EndCommand();
            preview();
            _previewing = true;
        }

        private void Apply(object sender, RoutedEventArgs e)
        {
            // A command that can't apply yet stays set and is canceled by the EndCommand call
            // below.
            if (_command != null && _command.CanApply)
            {
                ImageEditorCommand command = _command;
                _command = null;
                command.Apply();
            }
            if (_previewing)
            {
                _previewing = false;
                _manager.CachingChangeCompleted();
            }
            // Besides the case above, this only unbinds the panels, since both fields were already
            // cleared.
            EndCommand();
        }

        private void CancelCommand(object sender, RoutedEventArgs e)
        {
            EndCommand();
        }

        #endregion

        #region Operations

        private void Undo(object sender, RoutedEventArgs e)
        {
            // The pending operation is ended first, so undo and redo move only between committed
            // states.
            EndCommand();
            if (_manager.CanUndo())
            {
                _manager.UndoCommand();
            }
        }

        private void Redo(object sender, RoutedEventArgs e)
        {
            EndCommand();
            if (_manager.CanRedo())
            {
                _manager.RedoCommand();
            }
        }

        private void RotateLeft(object sender, RoutedEventArgs e)
        {
            EndCommand();
            _manager.ApplyRotate(ImageEditorCommandManager.RotateDirection.Left);
        }

        private void RotateRight(object sender, RoutedEventArgs e)
        {
            EndCommand();
            _manager.ApplyRotate(ImageEditorCommandManager.RotateDirection.Right);
        }

        private void FlipHorizontal(object sender, RoutedEventArgs e)
        {
            EndCommand();
            // The flip is selected but not stored in _command, so neither Apply nor EndCommand
            // ever acts on it.
            new FlipCommand(_context, sender, ImageEditorCommandManager.FlipDirection.Horizontal).Select();
        }

        private void FlipVertical(object sender, RoutedEventArgs e)
        {
            EndCommand();
            new FlipCommand(_context, sender, ImageEditorCommandManager.FlipDirection.Vertical).Select();
        }

        private void BlackWhite(object sender, RoutedEventArgs e)
        {
            EndCommand();
            // The immediate operations pass false where the previews pass true; only the previews
            // are later committed or canceled through the cache.
            _manager.ApplyFilterToImage(ImageEditorCommandManager.ImageFilter.BlackWhite, false);
        }

        private void Sepia(object sender, RoutedEventArgs e)
        {
            EndCommand();
            _manager.ApplyFilterToImage(ImageEditorCommandManager.ImageFilter.Sepia, false);
        }

        private void Negative(object sender, RoutedEventArgs e)
        {
            EndCommand();
            _manager.ApplyFilterToImage(ImageEditorCommandManager.ImageFilter.Negative, false);
        }

        private void AutoCorrect(object sender, RoutedEventArgs e)
        {
            EndCommand();
            _manager.ApplyAutoCorrectToImage(false);
        }

        private void Tint(object sender, RoutedEventArgs e)
        {
            EndCommand();
            // A canceled picker leaves the image unchanged.
            var picker = new ColorPickerWindow(this, Colors.Orange);
            if (picker.ShowDialog() == true)
            {
                _manager.ApplyColorToImage(picker.SelectedColor, false);
            }
        }

        private void Brightness(object sender, EventArgs e)
        {
            // The slider value is truncated to int as the starting intensity. Each event starts a
            // fresh command, which cancels the last.
            Start(new IntensityCommand(_context, sender, (int)((SliderEx)sender).Value));
        }

        private void Contrast(object sender, EventArgs e)
        {
            // Each slider event cancels the previous contrast preview and previews the new value,
            // so only the latest value is pending.
            Preview(() => _manager.ApplyContrastChange((int)((SliderEx)sender).Value, true));
        }

        private void Posterize(object sender, RoutedEventArgs e)
        {
            Start(new PosterizeCommand(_context, sender));
        }

        private void Solarize(object sender, RoutedEventArgs e)
        {
            Preview(() => _manager.ApplyEffectToImage(ImageEditorCommandManager.ImageEffect.Solarize, new object[] { _manager.ConfigLoader.SolarizeThresholdPreview }, true));
        }

        private void Emboss(object sender, RoutedEventArgs e)
        {
            Preview(() => _manager.ApplyEffectToImage(ImageEditorCommandManager.ImageEffect.Emboss,
                                                      new object[] { _manager.ConfigLoader.EmbossDepthPreview, ImageEditorCommandManager.EmbossLightSourceDirection.NorthWest.ToString() }, true));
        }

        private void EdgeDetect(object sender, RoutedEventArgs e)
        {
            Preview(() => _manager.ApplyEffectToImage(ImageEditorCommandManager.ImageEffect.EdgeDetect,
                                                      new object[] { _manager.ConfigLoader.EdgeDetectBrightnessPreview, _manager.ConfigLoader.EdgeDetectThresholdPreview, true }, true));
        }

        private void ColoredPencil(object sender, RoutedEventArgs e)
        {
            Preview(() => _manager.ApplyEffectToImage(ImageEditorCommandManager.ImageEffect.ColoredPencil, null, true));
        }

        private void Crop(object sender, RoutedEventArgs e)
        {
            Start(new BasicCropCommand(_context, sender));
        }

        private void FreehandCrop(object sender, RoutedEventArgs e)
        {
            Start(new FreehandCropCommand(_context, sender));
        }

        private void RedEye(object sender, RoutedEventArgs e)
        {
            // Red-eye correction always recolours the circle with black.
            Start(new CircleCommand(_context, sender, circle => _manager.ApplyRedEyeCorrection(Colors.Black, circle)));
        }

        private void PetEye(object sender, RoutedEventArgs e)
        {
            Start(new CircleCommand(_context, sender, circle => _manager.ApplyPetEyeCorrection(circle)));
        }

        private void BlemishRemover(object sender, RoutedEventArgs e)
        {
            Start(new BlemishRemoverCommand(_context, sender));
        }

        private void TeethWhitener(object sender, RoutedEventArgs e)
        {
            Start(new TeethWhitenerCommand(_context, sender));
        }

        private void SunlessTanner(object sender, RoutedEventArgs e)
        {
            Start(new SunlessTannerCommand(_context, sender));
            // Bound after Start, because Start's EndCommand clears both panels.
            TannerControl.DataContext = _command;
        }

        private void MagicWand(object sender, RoutedEventArgs e)
        {
            Start(new MagicWandCommand(_context, sender));
            WandControl.DataContext = _command;
        }

        /// <summary>
        /// Fills the magic wand's selection, or the whole image without one.
        /// </summary>
        private void Fill(object sender, RoutedEventArgs e)
        {
            EndCommand();
            var picker = new ColorPickerWindow(this, Colors.White);
            if (picker.ShowDialog() == true)
            {
                Color color = picker.SelectedColor;
                // RasterColor takes alpha first, then red, green and blue.
                _manager.ApplyFill(new RasterColor(color.A, color.R, color.G, color.B), false);
            }
        }

        #endregion

        private void OnOk(object sender, RoutedEventArgs e)
        {
            EndCommand();
            // The crop shown is cut from the pixels: the outline's bounds, as fractions of the image.
            ImageMask crop = _manager.CurrentEditState.Mask;
            // A null mask means no crop, and the image is kept whole.
            if (crop != null)
            {
                // The outline is clipped to the shown image and scaled to fractions. For example,
                // on a 500x400 image, bounds of (50,40,250,200) become (0.1,0.1,0.5,0.5).
                double width = EditedImage.ActualWidth, height = EditedImage.ActualHeight;
                Rect bounds = Rect.Intersect(crop.OutlineBounds, new Rect(0, 0, width, height));
                _manager.ApplyCrop(new Rect(bounds.X / width, bounds.Y / height, bounds.Width / width, bounds.Height / height));
            }
            // Read after ApplyCrop, so the bytes and size are those of the cropped image.
            BitmapSource image = _manager.CurrentEditState.ConvertedRasterImage;
            // Copy-constructed from the original data, and then the image bytes and size are
            // replaced.
            Result = new ImageEditData(_imageData)
            {
                DataBytes = ImageHelpers.GetImageBytes<PngBitmapEncoder>(this, image),
                ImageWidth = image.PixelWidth,
                ImageHeight = image.PixelHeight
            };
            DialogResult = true;
        }

        /// <summary>
        /// One of the manager's corrections on each circle dragged over the image.
        /// </summary>
        private class CircleCommand : RoundSelectCommand
        {
            /// <summary>
            /// The correction that is called with the dragged circle when the command applies.
            /// </summary>
            private readonly Action<EllipseGeometry> _correct;

            public CircleCommand(ImageEditorContext context, object source, Action<EllipseGeometry> correct)
                : base(context, source)
            {
                _correct = correct;
            }

            protected override void ApplyCommand()
            {
                // _adorner comes from the base class; its selected geometry is the circle the user
                // dragged.
                _correct(_adorner.SelectedGeometry);
            }
        }
    }
}
