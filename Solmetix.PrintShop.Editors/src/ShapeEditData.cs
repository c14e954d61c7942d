using System;
using System.Collections.Generic;
using Solmetix.PrintShop.Editors.ShapeEditor;
using System.Windows;
using Solmetix.Controls;
using Solmetix.Common.Utilities;

namespace Solmetix.PrintShop.Editors
{
    /// <summary>
    /// Result of the shape dialog. The aspect ratio is always the one passed in.
    /// </summary>
    public class ShapeEditData
    {
        public ShapeEditData(string stringData, double aspectRatio)
        {
            this.StringData = stringData;
            this.AspectRatio = aspectRatio;
        }

        public string StringData { get; set; }
        public double AspectRatio { get; set; }
    }
    public class ShapeEdit
    {
        /// <summary>
        /// Shows a dialog box for editing shapes
        /// </summary>
        /// <param name="stringData">The shape, in string/PathGeometry format.</param>
        /// <param name="aspectRatio">The aspect ratio to use for the drawing area.</param>
        /// <returns>The edited shape, or null if the shape wasn't edited.</returns>
        public static ShapeEditData ShowDialog(string stringData, double aspectRatio)
        {
            try
            {
                ShapeEditorWnd _editor = new ShapeEditorWnd(stringData, aspectRatio);

                _editor.Owner = Application.Current.MainWindow;

                // ShowDialog returns bool?; null counts as cancel.
                if (_editor.ShowDialog().GetValueOrDefault())
                {
                    string _finalString = _editor.FinalShapeData;

                    // Plain string comparison. Pressing OK without changing the text still returns
                    // null, and so does an empty result: the editor could not open the shape.
                    if(!string.IsNullOrEmpty(_finalString) && _finalString != stringData)
                        return new ShapeEditData(_finalString, aspectRatio);
                }
            }
            catch (Exception _exception)
            {
                ShowError.ShowErrorDialog(AppErrors.ShapeAdapterException,  _exception, Application.Current.MainWindow);
            }

            return null;
        }
    }
}
