/*
 * Holds an asset Guid and tests whether a given asset's Id equals it.
 */
using System;

namespace Solmetix.Data.Model
{
    class AssetFinder
    {
        internal AssetFinder()
        {
        }

        internal Guid Id { get; set; }

        internal bool MatchesByAssetId(Asset asset)
        {
            return this.Id == asset.Id;
        }
    }
}
