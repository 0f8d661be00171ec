/*
 * Declares a download engine: DownloadFiles takes account credentials and the flags title, book
 * and nonMedia, reports through progress, status and completion events, and can be stopped or have
 * its files deleted.
 */
namespace Interface
{
    public delegate void DelEngineDownloadProgress(long current, long total, string filename, int kbps, long remainingMinutes, int remainingSeconds);

    public delegate void DelEngineDownloadStatus(string msg);

    public delegate void DelEngineDownloadComplete(bool st, string output);

    public interface IDownloadEngine
    {
        event DelEngineDownloadProgress EvtDownloadProgress;

        event DelEngineDownloadStatus EvtDownloadStatus;

        event DelEngineDownloadComplete EvtDownloadComplete;

        void DownloadFiles(string userID, string password, string deviceKey, bool title, bool book, bool nonMedia);

        void StopDownloading();

        void DeleteFiles();
    }
}
