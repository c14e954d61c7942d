/*
 * Draws a rotary knob whose Value is an angle in degrees, set by dragging a thumb. Each drag step
 * turns the mouse position into an angle around the control's centre and assigns Value. The
 * property's change callback then redraws the indicator, and Changed fires. ChangeCompleted
 * reports the final Value when the drag ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Solmetix.Controls.EventArguments;
using Solmetix.Common.Utilities;

namespace Solmetix.Controls
{
    public partial class KnobControl : UserControl
    {
        public event EventHandler<RotationEventArgs> ChangeCompleted;

        /// <summary>
        /// Raised after every drag step, so it can fire many times during one drag.
        /// </summary>
        public event EventHandler<RotationEventArgs> Changed;

        public KnobControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(KnobControl_Loaded);
        }

        public double Value
        {
            get { return (double)GetValue(KnobControl.ValueProperty); }
            set { SetValue(KnobControl.ValueProperty, value); }
        }

        void KnobControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDisplay();
        }

        void UpdateDisplay()
        {
            // AngleIndicator is only touched after load; a Value set earlier is drawn by
            // KnobControl_Loaded.
            if (IsLoaded)
            {
                // Value 180 leaves the indicator unrotated and Value 0 turns it -180 degrees,
                // pivoting at (2, 0) in the indicator's own coordinates.
                RotateTransform transform = new RotateTransform(Value - 180, 2, 0);
                transform.Freeze();
                this.AngleIndicator.RenderTransform = transform;
            }
        }

        #region Magic Properties

        /// <summary>
        /// Any change, whether from code, binding or a drag, runs OnValuePropertyChangedCallback to
        /// redraw.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(KnobControl), new PropertyMetadata(new PropertyChangedCallback(OnValuePropertyChangedCallback)));

        #endregion

        #region Magic Methods

        static void OnValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KnobControl knob = d as KnobControl;
            if (knob != null)
            {
                knob.UpdateDisplay();
            }
        }

        #endregion

        #region Event Handlers

        private void Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
        }

        private void Thumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (ChangeCompleted != null)
            {
                ChangeCompleted(this, new RotationEventArgs(this.Value));
            }
        }

        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Get the position of the mouse, convert it to the user control's space.
            Point mousePosition = Mouse.GetPosition(this);
            Point center = new Point(this.Width / 2, this.Height / 2);

            // Calculate the current rotation of the knob control.
            double dragAngle = Math.Atan2(mousePosition.Y - center.Y, mousePosition.X - center.X);
            // Atan2 measures from the positive X axis with Y pointing down, so adding 90 makes
            // straight up 0. Above centre gives -90 + 90 = 0, and left gives 180 + 90 = 270.
            // Upper-left gives a negative value such as -45, since the C# remainder keeps the
            // sign.
            double mouseRotation = (dragAngle / Math.PI * 180 + 90) % 360;

            Value = GeometryHelpers.SClampAngle(mouseRotation);

            if (Changed != null)
            {
                Changed(this, new RotationEventArgs(this.Value));
            }
        }

        #endregion
    }
}
