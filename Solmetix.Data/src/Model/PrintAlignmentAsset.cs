/*
 * Holds print alignment settings as plain properties: a page orientation, a unit choice, six
 * distances that place two lines, A and B, against the page edges, a defaults flag and a
 * paperstock id; both constructors set AssetType to PrintAlignment.
 */
using System;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    public class PrintAlignmentAsset: Asset
    {
        public PrintAlignmentAsset()
        {
            AssetType = EnumAssetType.PrintAlignment;
        }
        public PrintAlignmentAsset (Guid id) : base(id, EnumAssetType.PrintAlignment)
        {
        }
        public Constants.PageOrientation Orientation { get; set; }
        public UnitConversion.Unit SelectedUnits { get; set; }
        /// <summary>
        /// The distances are stored as given; nothing in this class converts them between units.
        /// </summary>
        public Double UserLineABottomToPageBottom { get; set; }
        public Double UserPageLeftToLineA { get; set; }
        public Double UserPageTopToLineA { get; set; }
        public Double UserLineBRightToPageRight { get; set; }
        public Double UserPageLeftToLineB { get; set; }
        public Double UserPageTopToLineB { get; set; }
        public Boolean ConstructedFromDefaults { get; set; }
        public Guid PaperstockId { get; set; }
    }
}
