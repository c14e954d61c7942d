/*
 * Holds the fill and thickness of a frame. It can copy itself and compare itself with another
 * frame. Copy gives a new FrameData with the same thickness that shares the same Fill object.
 * IsEqual needs a non-null argument, an exactly equal thickness and a Fill that matches under ==.
 */
#region --------------------------- Using Directives ---------------------------

using System.Xml.Serialization;

#endregion

namespace Solmetix.Common.Data
{
    #region FrameData

    [XmlInclude(typeof(FrameData))]
    public class FrameData
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameData"/> class.
        /// </summary>
        public FrameData()
        {
        }

        #endregion Construction

        #region Properties

        public BrushData Fill { get; set; }

        public double Thickness { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Shallow copy: the BrushData reference is shared, so a change made to the fill through
        /// one copy is seen by the other.
        /// </summary>
        public FrameData Copy()
        {
            return new FrameData() { Thickness = this.Thickness, Fill = this.Fill };
        }

        public bool IsEqual(FrameData frameData)
        {
            // Fill is compared with the == operator, not with BrushData.IsEqual, so two separately
            // built but identical brush data objects count as equal only if BrushData overloads
            // ==.
            if (frameData != null && frameData.Thickness == this.Thickness && frameData.Fill == this.Fill)
            {
                return true;
            }
            return false;
        }

        #endregion Methods
    }

    #endregion FrameData
}
