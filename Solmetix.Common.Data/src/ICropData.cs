/*
 * Declares the crop modes and the contract for crop settings: geometry strings, path bounds, crop
 * type, shape data, and three separate rotation values.
 */
using Solmetix.Common.Utilities;
using System.Windows;

namespace Solmetix.Common.Data
{
    #region Enumerations
    public enum CropType
    {
        Basic,
        Freehand,
        Shape
    };
    #endregion
    #region Interfaces
    public interface ICropData
    {
        string ActualGeometry { get; }
        string SourceGeometry { get; }
        Rect PathBounds { get; set; }
        CropType CropType { get; set; }
        string ShapeData { get; set; }
        double Rotation { get; set; }
        double ImageRotation { get; set; }
        double ViewportRotation { get; set; }
    }
    #endregion
}
