/*
 * Wraps a DesignElementData so the project model can read and change an element's saved values
 * without the design desk. Each property and Apply method reads or writes a field of Data directly
 * and caches nothing, so a change is in the data at once, and GetPersistedData hands back that
 * same object. Only Locked adds behaviour: it raises LockedStateChanged, and only when the value
 * really changes. Members that belong to the drawing surface throw NotSupportedException, so
 * callers must not reach them through this class.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements;

namespace PrintShop.ProjectModel
{
    /// <summary>
    /// An element of the open project over its saved data (DesignElementData). The element's
    /// values are read and written in the data. What only the design desk does (drawing, moving,
    /// resizing and editing on screen) isn't in the tree: those members throw NotSupportedException.
    /// </summary>
    public class DesignElement : IDesignElement
    {
        public DesignElement(DesignElementData data)
        {
            // There is no null check; with a null data, the first member that reads Data throws a
            // NullReferenceException.
            Data = data;
        }

        /// <summary>
        /// The protected setter lets a subclass swap the data, as HeadlineTextElement does when its
        /// HeadlineTextData is set. Id and every other member then follow the new object.
        /// </summary>
        public DesignElementData Data { get; protected set; }

        /// <summary>
        /// Only the Locked setter raises this event, with this element as the sender and
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler<EventArgs> LockedStateChanged;

        public Guid Id
        {
            get { return Data.Id; }
        }

        public bool Locked
        {
            get { return Data.Locked; }
            set
            {
                // Comparing first means that setting the current value neither writes nor raises
                // the event, so each event marks a real change.
                if (Data.Locked != value)
                {
                    Data.Locked = value;
                    // With no subscribers the delegate is null, and invoking it would throw.
                    if (LockedStateChanged != null)
                    {
                        LockedStateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The De-prefixed properties are plain pass-throughs, though some data fields have other
        /// names: Rotation, Scaling and ElementFrameData.
        /// </summary>
        public double DeRotation
        {
            get { return Data.Rotation; }
            set { Data.Rotation = value; }
        }

        public Point DeScaling
        {
            get { return Data.Scaling; }
            set { Data.Scaling = value; }
        }

        public string DeTemplateFieldName
        {
            get { return Data.TemplateFieldName; }
            set { Data.TemplateFieldName = value; }
        }

        public double DeOpacity
        {
            get { return Data.Opacity; }
            set { Data.Opacity = value; }
        }

        public EffectData DeEffectData
        {
            get { return Data.EffectData; }
            set { Data.EffectData = value; }
        }

        public bool DeExcludedFromTextWrap
        {
            get { return Data.ExcludedFromTextWrap; }
            set { Data.ExcludedFromTextWrap = value; }
        }

        public FrameData DeFrameData
        {
            get { return Data.ElementFrameData; }
            set { Data.ElementFrameData = value; }
        }

        /// <summary>
        /// Does the same write as the DeOpacity setter; ApplyEffect and ApplyFrame likewise match
        /// DeEffectData and DeFrameData. None of them raises an event.
        /// </summary>
        public void ApplyOpacity(double iOpacity)
        {
            Data.Opacity = iOpacity;
        }

        public void ApplyEffect(EffectData iEffectData)
        {
            Data.EffectData = iEffectData;
        }

        public void ApplyFrame(FrameData iFrameData)
        {
            Data.ElementFrameData = iFrameData;
        }

        /// <summary>
        /// Returns the live object, not a copy, so a change made through it shows in this element
        /// and the reverse.
        /// </summary>
        public DesignElementData GetPersistedData()
        {
            return Data;
        }

        public override string ToString()
        {
            // Removes every "Data" from the type name and then adds the friendly name; for
            // example, a HeadlineTextData named "Title" gives "HeadlineText Title".
            return Data.GetType().Name.Replace("Data", string.Empty) + " " + Data.FriendlyName;
        }

        #region Design desk (not in the tree)

        /// <summary>
        /// These throw on any call, so code that walks the tree and asks for a geometry, a size or
        /// a Can... answer fails rather than getting a default.
        /// </summary>
        public void EndEdit(object iValue, bool iIsChanged) { throw new NotSupportedException(); }
        public Geometry RenderedGeometry { get { throw new NotSupportedException(); } }
        public Geometry FramedGeometry { get { throw new NotSupportedException(); } }
        public Size FramedSize { get { throw new NotSupportedException(); } }
        public Point FrameOffset { get { throw new NotSupportedException(); } }
        public Brush GetFrameFill() { throw new NotSupportedException(); }
        public void BeginResize() { throw new NotSupportedException(); }
        public void EndResize() { throw new NotSupportedException(); }
        public double GetDeAspectRatio() { throw new NotSupportedException(); }
        public bool CanEdit() { throw new NotSupportedException(); }
        public bool CanTemplatize() { throw new NotSupportedException(); }
        public bool CanGroup() { throw new NotSupportedException(); }
        public bool CanResize() { throw new NotSupportedException(); }
        public bool CanMove() { throw new NotSupportedException(); }
        public bool CanRotate() { throw new NotSupportedException(); }
        public bool ShowsOutlineInScreenRender { get { throw new NotSupportedException(); } }
        public double TemplateDeWidth { get { throw new NotSupportedException(); } }
        public double TemplateDeHeight { get { throw new NotSupportedException(); } }
        public double TemplateDeX { get { throw new NotSupportedException(); } }
        public double TemplateDeY { get { throw new NotSupportedException(); } }

        #endregion
    }
}
