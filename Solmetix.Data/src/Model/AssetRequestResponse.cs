/*
 * Carries a list of assets together with an error code that only this assembly can set.
 */
using System.Collections.Generic;

namespace Solmetix.Data.Model
{
    public class AssetRequestResponse
    {
        public Solmetix.PrintShop.Resources.ErrorCode Result { get; internal set; }
        public List<Asset> Assets { get; set; }
    }
}
