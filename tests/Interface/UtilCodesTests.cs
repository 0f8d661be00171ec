using Interface;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class UtilCodesTests
    {
        [Fact]
        public void IsbnConversionAndBarcodeChecks()
        {
            Assert.Equal("9780306406157", Util.ConvertTo13("0306406152"));
            Assert.Equal("0306406152", Util.ConvertTo10("9780306406157"));
            var isbn = "9780306406157";
            Assert.True(Util.DoVerifyIsbn(ref isbn));
            Assert.Equal("0306406152", isbn);
            Assert.True(Util.DoVerifyIsbn13("978-0-306-40615-7"));
            Assert.True(Util.DoVerifyBarcodeisValidISBNOrUPC("036000291452"));
            Assert.True(Util.DoVerifyASIN("B00005N5PF"));

            // One wrong check digit.
            var bad = "0306406153";
            Assert.False(Util.DoVerifyIsbn(ref bad));
            Assert.False(Util.DoVerifyIsbn13("9780306406158"));
            Assert.False(Util.DoVerifyBarcodeisValidISBNOrUPC("9780306406158"));
            Assert.False(Util.DoVerifyBarcodeisValidISBNOrUPC("036000291453"));
        }
    }
}
