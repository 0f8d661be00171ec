/*
 * Declares an unzip job: UnZip starts it, and status text, percent progress and a final success
 * flag with error message arrive through three events.
 */
namespace Interface
{
    public delegate void DelUnzipStatus(string message);

    public delegate void DelUnzipProgressChanges(int percent, string message);

    public delegate void DelUnzipFinished(bool st, string errorMsg);

    public interface IDecompress
    {
        event DelUnzipStatus EvtUnzipStatus;

        event DelUnzipProgressChanges EvtProgressChanges;

        event DelUnzipFinished EvtUnzipFinished;

        void UnZip();
    }
}
