/*
 * A dialog window for editing a shape on a drawing canvas. The caller passes in the shape data and
 * aspect ratio; these are opened on the canvas once it has loaded. While the user edits, the
 * pointer position is shown in a label. Delete, insert and line/curve conversion commands are
 * enabled by the canvas's selection state and forwarded to it. Save stores the canvas output in
 * FinalShapeData and closes with a true DialogResult, while Cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Solmetix.UI.Editors.EventArguments;

namespace Solmetix.PrintShop.Editors.ShapeEditor
{
    /// <summary>
    /// Interaction logic for ShapeEditorWnd.xaml
    /// </summary>
    public partial class ShapeEditorWnd : Window
    {
		/// <summary>
		/// Format string read from the label's design-time content; X and Y are passed to it as the
		/// first and second arguments.
		/// </summary>
		private string _positionFormat;
		private string _initialShapeData;
		/// <summary>
		/// Stays null until Save runs, so a cancelled dialog leaves FinalShapeData null.
		/// </summary>
		private string _finalShapeData;
		private double _initialAspectRatio;

        public ShapeEditorWnd(string shapeStringData, double aspectRatio)
        {
            InitializeComponent();

            // Read before any handler runs, because both position handlers overwrite the label's
            // content.
            _positionFormat = PositionLabel.Content.ToString();
			_initialShapeData = shapeStringData;
			_initialAspectRatio = aspectRatio;	

            // Opening is not done here but deferred to the canvas's Loaded event; only the inputs
            // are stored.
            DrawCanvas.PointChanged += DrawCanvas_PointChanged;	
			DrawCanvas.Loaded += DrawCanvas_Loaded;			
        }

		void DrawCanvas_Loaded(object sender, RoutedEventArgs e)
		{
			// The shape is opened only once the canvas has loaded, so that its actual width and height
			// are known and not 0 when the shape data is laid out.
			DrawCanvas.Loaded -= DrawCanvas_Loaded;

			if (!string.IsNullOrEmpty(_initialShapeData))				
				DrawCanvas.Open(_initialShapeData, _initialAspectRatio);				
		}

		#region Event handlers
		/// <summary>
		/// Shows the canvas-reported point when the event marks it visible, and otherwise hides the
		/// label.
		/// </summary>
		void DrawCanvas_PointChanged(object sender, PointChangedEventArgs e)
		{
			if (e.Visible)
			{
				PositionLabel.Visibility = Visibility.Visible;
				PositionLabel.Content = string.Format(_positionFormat, e.Point.X, e.Point.Y);
			}
			else
				PositionLabel.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Shows the mouse position relative to the canvas on every move, even outside the canvas,
		/// where values can be negative. This and PointChanged write the same label, so the latest
		/// event wins.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
            base.OnMouseMove(e);

            Point p = e.GetPosition(DrawCanvas);
			PositionLabel.Visibility = Visibility.Visible;
            PositionLabel.Content = string.Format(_positionFormat, p.X, p.Y);
        }

		public string FinalShapeData
		{
			get { return _finalShapeData; }
		}
		#endregion Event handlers

		#region Commands
        /// <summary>
        /// WPF queries these CanExecute handlers to enable or disable each command's buttons; each
        /// one mirrors a selection flag on the canvas.
        /// </summary>
        private void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DrawCanvas != null && DrawCanvas.CanDelete);
        }

        private void Delete_Executed(object target, ExecutedRoutedEventArgs e)
        {	
			if (DrawCanvas != null)
				DrawCanvas.DeleteSelectedSegment();
        }

		private void InsertLine_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DrawCanvas != null && DrawCanvas.HasSelection);
		}

		private void InsertLine_Executed(object target, ExecutedRoutedEventArgs e)
        {	
			if (DrawCanvas != null)
                DrawCanvas.InsertLineSegment();
        }

		private void InsertCurve_CanExecute (object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DrawCanvas != null && DrawCanvas.HasSelection);
		}

		private void InsertCurve_Executed(object target, ExecutedRoutedEventArgs e)
        {	
			if (DrawCanvas != null)
                DrawCanvas.InsertCurveSegment();
        }

		private void LineToCurve_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DrawCanvas != null && DrawCanvas.HasLineSelection);
		}

		private void LineToCurve_Executed(object target, ExecutedRoutedEventArgs e)
        {	
			if (DrawCanvas != null)
                this.DrawCanvas.ChangeLineToCurve();
        }

		private void CurveToLine_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DrawCanvas != null && DrawCanvas.HasCurveSelection);
		}

		private void CurveToLine_Executed(object target, ExecutedRoutedEventArgs e)
        {	
			if (DrawCanvas != null)
                this.DrawCanvas.ChangeCurveToLine();
        }
		#endregion Commands

		#region Save/Cancel Handlers
		/// <summary>
		/// Takes the canvas's serialized shape, then sets DialogResult, which ends a modal
		/// ShowDialog call with true.
		/// </summary>
		private void Save_Click(object sender, RoutedEventArgs e)
		{
			_finalShapeData = string.Empty;
			_finalShapeData = DrawCanvas.Save();

			this.DialogResult = true;
			Close();
		}

        /// <summary>
        /// Values up to 1 are only rounded; above 1 the excess is doubled, e.g. 0.5 gives 0.5, 1.5
        /// gives 2.0 and 3 gives 5.0.
        /// </summary>
        private double GetAspectRatioFromSliderValue(double sliderValue)
        {
            if (sliderValue > 1.0)
                return Math.Round(1 + (sliderValue - 1) * 2, 2);
            else
                return Math.Round(sliderValue, 2);
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
			Solmetix.Controls.Help.ShowHelp(Solmetix.Controls.Help.HelpTopics.ShapeEditor);
		}

		/// <summary>
		/// Leaves FinalShapeData untouched and ends the dialog with false.
		/// </summary>
		private void Cancel_Click(object sender, RoutedEventArgs e)
		{		
			this.DialogResult = false;
			Close();
		}
		#endregion Save/Cancel Handlers
	}
}
