/*
 * Satisfies IHistoryManager with no storage behind it: the lists start empty and no method adds
 * to, removes from or saves them, so callers see empty collections, no favorites and an empty
 * history text unless they assign HistoryItems themselves.
 */
namespace Interface {
    using System.Collections.Generic;

    using Interface.Models;

    public class MockHistoryManager : IHistoryManager {
        private readonly List<HistoryItem> _favoriteItems = new List<HistoryItem>();
        private readonly List<HistoryItem> _historyItemsReversed = new List<HistoryItem>();

        /// <summary>
        /// This is the one list that can be swapped, through the HistoryItems setter; the reversed
        /// and favorite lists stay the same empty instances.
        /// </summary>
        private List<HistoryItem> _historyItems = new List<HistoryItem>();
        private readonly List<HistoryItem> _favoriteItemsReversed = new List<HistoryItem>();

        public void LoadData() {
        }

        public List<HistoryItem> HistoryItems {
            get { return _historyItems; }
            set { _historyItems = value; }
        }

        public List<HistoryItem> HistoryItemsReversed {
            get { return _historyItemsReversed; }
        }

        public List<HistoryItem> FavoriteItems {
            get { return _favoriteItems; }
        }

        public List<HistoryItem> FavoriteItemsReversed {
            get { return _favoriteItemsReversed; }
        }

        public bool SortHistory { get; set; }
        public bool SortWatch { get; set; }

        public void AddHistoryItem(string title, string category, string itemNumber, string url, string price, string rank) {
        }

        public void RemoveFirstTen() {
        }

        public void SaveHistoryData() {
        }

        public void DeleteSelectedHistory() {
        }

        public void ClearHistory() {
        }

        public string CreateHistoryList() {
            // Empty text stands for an empty history list.
            return string.Empty;
        }

        public bool IsFavorite(string itemNumber) {
            // No item number is ever reported as a favorite here.
            return false;
        }

        public void SaveHistoryData(List<HistoryItem> list) {
        }
    }
}
