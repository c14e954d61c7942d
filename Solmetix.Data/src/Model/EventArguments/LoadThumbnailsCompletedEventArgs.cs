/*
 * Event data that reports only whether a thumbnail load ended canceled; the flag is fixed at
 * construction.
 */
using System;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Model.EventArguments
{
    public class LoadThumbnailsCompletedEventArgs : EventArgs
    {
        private readonly bool _canceled;

        public LoadThumbnailsCompletedEventArgs(bool canceled)
        {
            _canceled = canceled;
        }

        public bool canceled { get { return _canceled; } }
    }
}
