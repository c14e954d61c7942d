using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data.Project.RasterImageFrame
{
	/// <summary>
	/// XmlSerializer reads and writes only the subtypes listed here in a frame's Components.
	/// </summary>
	[XmlInclude(typeof(RasterImageFrameSideGeometryComponentData))]
	[XmlInclude(typeof(RasterImageFrameImageComponentData))]
	[XmlInclude(typeof(RasterImageFramePathComponentData))]
	public abstract class RasterImageFrameComponentData
	{
		public bool AdjustableThickness { get; set; }
		public BrushData BrushData { get; set; }
		public EffectData EffectData { get; set; }
		public double Thickness { get; set; }
		/// <summary>
		/// Builds the visual for this frame part at the given thickness and sizes.
		/// </summary>
		public abstract UIElement CreateUIElement(double thickness, Size frameSize, Size canvasSize);

	}
}
