/*
 * Carries either a result or ErrorDetails; HasError is true only when Error is set, so check it
 * before reading Result.
 */
namespace AmazonPriceChecker_mono.MFHelper
{
    public class ServerResult<T>
    {
        public T Result { get; set; }

        public ErrorDetails Error { get; set; }

        public bool HasError => Error != null;
    }

    public class ErrorDetails
    {
        public int Code { get; set; }

        public string Message { get; set; }
    }
}
