/*
 * Declares three handler delegate types taking the System.Net event arguments for a finished data
 * download, a finished file download and a download progress change, matching the
 * sender-and-arguments shape of standard .NET events.
 */
using System.Net;

using AsyncGen;

using Solmetix.Common.Data;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Online
{
	public delegate void DownloadDataCompletedEventHandler(object sender, DownloadDataCompletedEventArgs e);
	public delegate void DownloadFileCompletedEventHandler(object sender, DownloadFileCompletedEventArgs e);
	public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);
}
