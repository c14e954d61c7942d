/*
 * Describes an image asset's width and height with their measurement unit, format and type enums,
 * rotation angle, crop data, size, original file name and last-use value.
 */
using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
	public interface IAssetImage
	{
		double ImageHeight { get; set; }
		double ImageWidth { get; set; }
		EnumMeasurementUnit ImageUnit { get; set; }
		EnumImageFormat ImageFormat { get; set; }
		EnumImageType ImageType { get; set; }
		double RotationAngle { get; set; }
		CropData Crop { get; set; }
		long Size { get; set; }
		string OriginalFilename { get; set; }
		long LastUsed { get; set; }
	}
}
