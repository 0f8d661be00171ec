// Stands in for Plugin.StoreReview: the store's review prompt; on the stand-in phone there is no store, so a
// request is logged and reports that no review was made.
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public enum ReviewStatus
    {
        Error = 0,
        Succeeded = 1,
        Canceled = 2,
    }

    public interface IStoreReview
    {
        Task<ReviewStatus> RequestReview(bool testMode);
        void OpenStoreReviewPage(string appId);
    }

    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new StoreReviewImplementation();

        private sealed class StoreReviewImplementation : IStoreReview
        {
            public Task<ReviewStatus> RequestReview(bool testMode)
            {
                Android.Util.Log.Info("StoreReview", "review requested");
                return Task.FromResult(ReviewStatus.Canceled);
            }

            public void OpenStoreReviewPage(string appId) => Android.Util.Log.Info("StoreReview", "store page " + appId);
        }
    }
}
