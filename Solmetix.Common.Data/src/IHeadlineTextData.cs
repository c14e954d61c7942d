#region
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Solmetix.Common.Data.Project.Warps.Character;
using Solmetix.Common.Data.Project.Warps.Line;
#endregion

namespace Solmetix.Common.Data
{
    /// <summary>
    ///     Data interface for HeadlineText
    /// </summary>
    public interface IHeadlineTextData
    {
        /// <summary>
        /// A flag indicating whether or not the text will be bulged, i.e up or down.
        /// </summary>
        bool BulgeOut { get; set; }

        /// <summary>
        /// A collection of bulging parameters used for bulging lines of text.
        /// </summary>
        List<HeadlineTextBulge> Bulges { get; set; }

        /// <summary>
        /// THe camera's "Field of view", in degrees.
        /// </summary>
        double CameraFieldOfView { get; set; }

        /// <summary>
        /// The world location of the camera's look at location.  That is, the
        /// intermediate target.
        /// </summary>
        Point3D CameraLookAt { get; set; }

        /// <summary>
        /// The world location of the camera's "eye".
        /// </summary>
        Point3D CameraPosition { get; set; }

        /// <summary>
        /// The spacing between each character.
        /// </summary>
        double CharacterSpacing { get; set; }

        /// <summary>
        /// The clipping rectangle of the text.
        /// </summary>
        Rect Clip { get; set; }

        /// <summary>
        /// 3D text contains the edges of letters and other depth edges.  This is the texture, or,
        /// color that will be applied to those edges.
        /// </summary>
        Color DepthMaterialColor1 { get; set; }

        /// <summary>
        /// 3D text contains the edges of letters and other depth edges.  This is the texture, or,
        /// color that, along with DepthMaterialColor1 will be applied to those edges.
        /// </summary>
        Color DepthMaterialColor2 { get; set; }

        /// <summary>
        /// The material value of the depth edges of the text.
        /// </summary>
        double DepthMaterialValue { get; set; }

        /// <summary>
        /// Whether or not the text is distorted in x.
        /// </summary>
        bool DistortX { get; set; }

        /// <summary>
        /// Whether or not the text is distorted in y.
        /// </summary>
        bool DistortY { get; set; }

        /// <summary>
        /// The brush applied to the face of the text.
        /// </summary>
        BrushData FaceBrush { get; set; }

        /// <summary>
        /// The gap between the face and the depth of the text.
        /// </summary>
        double FaceDepthGap { get; set; }

        /// <summary>
        /// The first color of the material applied to the face of the text.
        /// </summary>
        Color FaceMaterialColor1 { get; set; }

        /// <summary>
        /// The second color of the material applied to the face of the text.
        /// </summary>
        Color FaceMaterialColor2 { get; set; }

        /// <summary>
        /// The material value of the face of the text.
        /// </summary>
        double FaceMaterialValue { get; set; }

        /// <summary>
        /// The mesh is tiled regularly, and distance between each tile, the more tiles the smoother
        /// the surface; and the higher the pixel build time cost.
        /// </summary>
        int FaceTesselation { get; set; }

        /// <summary>
        /// The name of the font of the text.
        /// </summary>
        string FontName { get; set; }

        /// <summary>
        /// Left/Right/Center
        /// </summary>
        HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Denotes whether or not the text orientation is horizontal or vertical.
        /// </summary>
        bool HorizontalOrientation { get; set; }

        /// <summary>
        /// The Inner most outline value.
        /// </summary>
        Outline InnerOutline { get; set; }

        /// <summary>
        /// True if the text is bolded; false, if it is plain.
        /// </summary>
        bool IsBold { get; set; }

        /// <summary>
        /// True is the text is italic; false if it is not
        /// </summary>
        bool IsItalic { get; set; }

        /// <summary>
        ///     Checks if the text data is valid
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// The color of the light shining on the text.
        /// </summary>
        Color LightColor { get; set; }

        /// <summary>
        /// The Outer most outline value.
        /// </summary>
        Outline OuterOutline { get; set; }

        /// <summary>
        /// The un-warped, un-moved, un-adjusted outlines of the text.  The output of the text process.
        /// </summary>
        string PathData { get; set; }

        /// <summary>
        /// A boolean value indicating whether or not the camera is perspective ( true ), or
        /// orthographic ( false )
        /// </summary>
        bool PerspectiveCamera { get; set; }

        /// <summary>
        /// The warp of the positions of the characters.
        /// </summary>
        CharacterWarp PositionWarp { get; set; }

        /// <summary>
        /// Change the relative size of the outlines of the text.
        /// </summary>
        ProportionWarp ProportionWarp { get; set; }

        /// <summary>
        /// A random displacement applied to each character.
        /// </summary>
        double RandomPerCharDisplacement { get; set; }

        /// <summary>
        /// The warp of the shape of the text.
        /// </summary>
        ShapeWarp ShapeWarp { get; set; }

        /// <summary>
        /// The actual words to draw text from.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The depth of the 3D text.
        /// </summary>
        double TextDepth { get; set; }

        /// <summary>
        /// The rotation of the depth of the text.
        /// </summary>
        double TextDepthRotation { get; set; }

        /// <summary>
        /// The rotation of the text.
        /// </summary>
        double TextRotation { get; set; }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        /// <returns>A new object, unattached, and a copy of the properties and members of this object.</returns>
        DesignElementData Copy();

        /// <summary>
        /// Get the font style, rather than the low level duplicate list of variables.
        /// </summary>
        FontStyle GetFontStyle();

        /// <summary>
        /// Get the font weight, rather than the low level duplicate list of variables.
        /// </summary>
        FontWeight GetFontWeight();

        /// <summary>
        /// Set the font style, and the low level duplicate of it.
        /// </summary>
        void SetFontStyle( FontStyle style );

        /// <summary>
        /// Set the font weight, and the low level duplicate of it.
        /// </summary>
        void SetFontWeight( FontWeight weight );
    }
}
