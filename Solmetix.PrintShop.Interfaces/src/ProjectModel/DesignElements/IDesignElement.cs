using System;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data;

namespace Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements
{
    /// <summary>
    /// Common contract for every element placed on a design page, covering its geometry, its
    /// persisted data and what the user may do with it.
    /// </summary>
    public interface IDesignElement
    {
        event EventHandler<EventArgs> LockedStateChanged;

        /// <summary>
        /// Receives the edited value and whether it changed, so an element can skip an update when
        /// nothing changed.
        /// </summary>
        void EndEdit(object iValue, bool iIsChanged);
        void ApplyOpacity(double iOpacity);
        void ApplyEffect(EffectData iEffectData);
        void ApplyFrame(FrameData iFrameData);
        /// <summary>
        /// The geo that represents the bounds of the rendered object on screen.
        /// </summary>
        Geometry RenderedGeometry { get; }
        /// <summary>
        /// The geo that represents the rendered frame object around the design element object (if avail), and the rendered object on screen (if no frame available).
        /// </summary>
        Geometry FramedGeometry { get; }
        /// <summary>
        /// The size of the section of the screen dedicated to the element.
        /// </summary>
        Size FramedSize { get; }
        /// <summary>
        /// The offset of the rendered object from the origin of the FramedSize bounds.
        /// </summary>
        Point FrameOffset { get; }
        /// <summary>
        /// This is used to set the frame based on a photo element and/or clip art element.
        /// </summary>
        Brush GetFrameFill();

        Guid Id { get; }
        /// <summary>
        /// The De-prefixed members hold the element's own rotation, scaling, opacity, effect and
        /// frame values.
        /// </summary>
        double DeRotation { get; set;}
        Point DeScaling { get; set;}
        string DeTemplateFieldName { get; set; }
        double DeOpacity { get; set; }
        EffectData DeEffectData { get; set; }
        bool DeExcludedFromTextWrap { get; set; }
        bool Locked { get; set; }
        FrameData DeFrameData { get; set; }
        /// <summary>
        /// Builds the data object used to save the element.
        /// </summary>
        DesignElementData GetPersistedData();
        /// <summary>
        /// BeginResize and EndResize are called as a pair around an interactive resize.
        /// </summary>
        void BeginResize();
        void EndResize();
        double GetDeAspectRatio();

        bool CanEdit();
        bool CanTemplatize();
        bool CanGroup();
        /// <summary>
        /// Not all objects can resize.
        /// </summary>
        bool CanResize();

        /// <summary>
        /// Not all objects can move.
        /// </summary>
        bool CanMove();

        /// <summary>
        /// Not all objects can rotate.
        /// </summary>
        bool CanRotate();

        bool ShowsOutlineInScreenRender { get; }

        /// <summary>
        /// The Template members report the element's position and size as held by its template,
        /// kept apart from its current on-screen values.
        /// </summary>
        double TemplateDeWidth { get;}

        double TemplateDeHeight { get;}

        double TemplateDeX { get;}

        double TemplateDeY { get;}
    }
}
