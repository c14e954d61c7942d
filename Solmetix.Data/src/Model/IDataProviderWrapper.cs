using System;

using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Resources;

using System.Collections.Generic;

namespace Solmetix.Data.Model
{
	public interface IDataProviderWrapper
	{
		/// <summary>
		/// Writes the asset to the database.
		/// </summary>
		/// <param name="asset">The asset object to write.</param>
		ErrorCode SynchronousWriteAsset(Asset asset);

		/// <summary>
		/// Writes the asset to the database as a child of the given parent.
		/// </summary>
		/// <param name="parentId">The id of the parent asset.</param>
		/// <param name="asset">The asset object to write.</param>
		ErrorCode SynchronousAddChildAsset(Guid parentId, Asset asset);

		/// <summary>
		/// Fills assets with children of parentId of the given type, from the chosen repository,
		/// narrowed by filter.
		/// </summary>
		ErrorCode SynchronousGetAssetsOfType(SearchRequest.EnumTargetRepository database, Guid parentId,
			EnumAssetType assetType, string filter, out List<Asset> assets);

		/// <summary>
		/// Each call returns an ErrorCode instead of throwing, so callers must check it.
		/// </summary>
		ErrorCode SynchronousDeleteAsset(Guid assetId);
	}
}
