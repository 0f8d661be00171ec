using System.IO;
using System.Linq;
using Interface;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class HistoryManagerTests
    {
        [Fact]
        public void ScanHistorySavesReloadsMarksFavouritesDeletesAndClears()
        {
            var history = HistoryManager.Instance;
            history.ClearHistory();
            history.AddHistoryItem("First book", "Book", "9780306406157", null, "12.50", "1500");
            history.AddHistoryItem("Second book", "Book", "9780131103627", null, "8.00", "25000");
            history.HistoryItems.Single(s => s.ItemNumber == "9780306406157").IsFavorite = true;
            history.SaveHistoryData();
            Assert.True(File.Exists(StaticHolder.HistoryFile));
            Assert.True(File.Exists(StaticHolder.WatchFile));

            history.LoadData();

            Assert.Equal(new[] { "9780131103627", "9780306406157" }, history.HistoryItems.Select(s => s.ItemNumber));
            Assert.Equal("12.50", history.HistoryItems[1].MinPrice);
            Assert.True(history.IsFavorite("9780306406157"));
            Assert.False(history.IsFavorite("9780131103627"));

            history.HistoryItems[0].Selected = true;
            history.DeleteSelectedHistory();
            history.LoadData();
            Assert.Equal("9780306406157", Assert.Single(history.HistoryItems).ItemNumber);

            history.ClearHistory();
            history.LoadData();
            Assert.Empty(history.HistoryItems);
        }
    }
}
