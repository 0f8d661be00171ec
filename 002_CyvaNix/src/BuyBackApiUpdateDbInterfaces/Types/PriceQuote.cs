/*
 * Holds the outcome of one price request: the price, an item link, an exception message, and flags
 * for success, exception, retry and API-limit failures.
 */
namespace BuyBackApiUpdateDbInterfaces.Types
{
    public class PriceQuote
    {
        public bool IsSuccessful { get; set; }
        public decimal Price { get; set;}
        public bool IsFailedWithException { get; set; }
        public string ExceptionMsg { get; set; }
        public bool TryAgainLater { get; set; }
        public bool IsApiLimitExceeded { get; set; }
        public string ItemUrl { get; set; }
    }
}
