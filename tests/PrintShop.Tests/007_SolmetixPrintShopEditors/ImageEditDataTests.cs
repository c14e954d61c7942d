using System.Windows;
using Solmetix.Common.Data;
using Solmetix.PrintShop.Editors;
using Xunit;

namespace PrintShop.Tests.Editors
{
    /// <summary>
    /// The image data the editor copies in and hands back.
    /// </summary>
    public class ImageEditDataTests
    {
        [Fact]
        public void CopiesKeepTheirOwnBytesAndCrop()
        {
            var bytes = new byte[] { 1, 2, 3 };
            var source = new ImageEditData(800, 600, bytes) { FriendlyName = "photo", BrightnessValue = 3 };
            source.Crop = new CropData { CropType = CropType.Freehand, ShapeData = "M0,0 L1,1 Z" };
            var copy = new ImageEditData(source);

            bytes[0] = 9;
            copy.DataBytes[1] = 9;
            source.Crop.ShapeData = "M0,0 Z";
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.DataBytes);
            Assert.Equal("M0,0 L1,1 Z", copy.Crop.ShapeData);
            Assert.Equal("photo", copy.FriendlyName);
            Assert.Equal(3, copy.BrightnessValue);

            // CopyTo hands on the size and clears a crop the record doesn't have.
            var asset = new ImageEditData { Crop = new CropData() };
            new ImageEditData(40, 30, bytes).CopyTo(asset);
            Assert.Null(asset.Crop);
            Assert.Equal(new Size(40, 30), asset.OriginalSize);
            Assert.Equal(9, asset.DataBytes[0]);
        }
    }
}
