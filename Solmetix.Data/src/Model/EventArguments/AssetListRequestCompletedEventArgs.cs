/*
 * Event arguments that carry one AssetRequestResponse, set in the constructor and exposed
 * read-only through the lower-case response property.
 */
using System;

using Solmetix.PrintShop.SKUs;

using System.Windows.Threading;
using System.Windows;

namespace Solmetix.Data.Model.EventArguments
{
    public class AssetListRequestCompletedEventArgs : EventArgs
    {
        readonly AssetRequestResponse _response;
        public AssetListRequestCompletedEventArgs(AssetRequestResponse response)
        {
            _response = response;
        }

        public AssetRequestResponse response { get { return _response; } }
    }
}
