/*
 * Project asset for a template group item that adds a layout style Guid and a description. Both
 * constructors set its asset type to TemplateGroupItem.
 */
using System;

namespace Solmetix.Data.Model
{
    public class TemplateGroupItemAsset : ProjectAsset
    {
        public TemplateGroupItemAsset()
        {
            AssetType = EnumAssetType.TemplateGroupItem;
        }

        public TemplateGroupItemAsset(Guid id)
            : base(id, EnumAssetType.TemplateGroupItem)
        {
        }

        public Guid LayoutStyle { get; set; }

        public string Description { get; set; }
    }
}
