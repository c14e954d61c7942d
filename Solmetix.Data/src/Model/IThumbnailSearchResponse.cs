/*
 * Holds a WPF BitmapImage thumbnail plus two settable flags for whether its download is completed
 * or in progress.
 */
using System.Windows.Media.Imaging;

namespace Solmetix.Data.Model
{
	public interface IThumbnailSearchResponse
	{
		BitmapImage Thumbnail { get; set; }

		bool IsThumbnailDownloadCompleted { get; set; }

		bool IsThumbnailDownloadInProgress { get; set; }
	}
}
