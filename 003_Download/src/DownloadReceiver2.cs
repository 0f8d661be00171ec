/*
 * Handles system download-completion broadcasts for a single download that the caller identifies
 * by id. On a matching broadcast it asks the system download service for that download's row and
 * reads the byte counts and the status. A successful status is reported through the progress
 * callback and then the completion callback. A failed status is mapped to a message for the
 * completion callback. The public fields are read on every broadcast, so they have to be assigned
 * before the matching broadcast arrives.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Interface;

namespace Download
{
	[BroadcastReceiver]
	public class DownloadReceiver2 : BroadcastReceiver
	{
		/// <summary>
		/// Id of the download this receiver reports on; broadcasts carrying any other id are
		/// ignored.
		/// </summary>
		public long DownloadId;
		public Action<bool, string> HandleDownloadComplete;
		public FileDownloadClass.DelDownloadUpdate HandleDownloadProgress;
		public string URL;
		public override void OnReceive (Context context, Intent intent)
		{
			// A broadcast without the id extra yields -1, which matches only if DownloadId is also
			// -1.
			long currentId = intent.GetLongExtra (DownloadManager.ExtraDownloadId, -1);
			if (currentId == DownloadId) {
				Console.WriteLine ($"Download URL {URL}");
				var downloadManager = (DownloadManager)context.GetSystemService (Context.DownloadService);
				var query = new DownloadManager.Query ();
				query.SetFilterById (currentId);
				// The query is filtered by this one id, so at most the first row is read.
				var c = downloadManager?.InvokeQuery (query);
				if (c != null && c.MoveToFirst ()) {
					var bytesDownloadedSoFar = c.GetInt (c.GetColumnIndex (DownloadManager.ColumnBytesDownloadedSoFar));
					// Get the total size of the file           
					var totalSizeBytes = c.GetInt (c.GetColumnIndex (DownloadManager.ColumnTotalSizeBytes));

					var columnIndex = c.GetColumnIndex (DownloadManager.ColumnStatus);
					var status = c.GetInt (columnIndex);
					if (status == (int) DownloadStatus.Successful) {
						// On success the progress callback gets the final byte counts before the
						// completion callback fires, so listeners see the last progress before the
						// result.
						HandleDownloadProgress?.Invoke (bytesDownloadedSoFar, totalSizeBytes, string.Empty, 0);
					    HandleDownloadComplete?.Invoke (true, string.Empty);
					} else if (status == (int)DownloadStatus.Failed) {
						columnIndex = c.GetColumnIndex (DownloadManager.ColumnReason);
						var reason = (DownloadError)c.GetInt (columnIndex);
						string errMsg = null;
						// Reasons not listed here fall to the default branch, which leaves errMsg
						// null; string.Format then renders nothing after "Message:".
						switch (reason) {
						case DownloadError.UnhandledHttpCode:
							errMsg = "Download failed: Unhandled HTTP code";
							break;
						case DownloadError.CannotResume:
							errMsg = "Download failed: Cannot resume";
							break;
						case DownloadError.DeviceNotFound:
							errMsg = "Download failed: Device not found";
							break;
						case DownloadError.FileAlreadyExists:
							errMsg = "Download failed: File already exists";
							break;
						case DownloadError.FileError:
							errMsg = "Download failed: File I/O error";
							break;
						case DownloadError.HttpDataError:
							errMsg = "Download failed: HTTP data error";
							break;
						case DownloadError.InsufficientSpace:
							errMsg = "Download failed: Insufficient space";
							break;
						case DownloadError.TooManyRedirects:
							errMsg = "Download failed: Too many redirects";
							break;
						case DownloadError.Unknown:						
							errMsg = "Download failed: Unknown error";
							break;
						default:
							break;
						}
						Console.WriteLine ($"Download URL {URL} returns an error.");
						// Any failure reason other than 400 clears the background-download
						// preference.
						if ((int) reason != 400) {
							PreferenceClass.BackgroundDownload = false;
						}
						HandleDownloadComplete?.Invoke (false, string.Format ("Error Code: {0} Message:{1}. Please download again",
						 reason, errMsg));
					} else {
						// Statuses other than successful or failed, such as running or paused, are
						// only logged and no callback is invoked.
						Console.WriteLine ($"{status}");
					}
				}
				c?.Close ();
			}
		}
	}
}
