/*
 * Exposes four DataProvider operations (write, add child, query by type and delete) as instance
 * methods behind IDataProviderWrapper. Arguments and error codes pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Model
{
    public class DataProviderWrapper : IDataProviderWrapper
    {
        public ErrorCode SynchronousWriteAsset(Asset asset)
        {
            return DataProvider.SynchronousWriteAsset(asset);
        }
        public ErrorCode SynchronousAddChildAsset(Guid parentId, Asset asset)
        {
            return DataProvider.SynchronousAddChildAsset(parentId, asset);
        }
        /// <summary>
        /// The matching assets come back through the out list, and the result code is whatever
        /// DataProvider returns.
        /// </summary>
        public ErrorCode SynchronousGetAssetsOfType(SearchRequest.EnumTargetRepository database,
            Guid parentId, EnumAssetType assetType, string filter, out List<Asset> assets)
        { 
            return DataProvider.SynchronousGetAssetsOfType(database, parentId, assetType, filter, out assets);
        }
        public ErrorCode SynchronousDeleteAsset(Guid assetId)
        { 
            return DataProvider.SynchronousDeleteAsset(assetId);
        }
    }
}
