/*
 * Declares the store of looked-up items: LoadData, history and favorite lists each offered in both
 * orders, sort flags, adding an item from string fields, saving, deleting, clearing, exporting as
 * one string and favorite checks.
 */
using System.Collections.Generic;
using Interface.Models;

namespace Interface
{
    public interface IHistoryManager
    {
        void LoadData();
        List<HistoryItem> HistoryItems { get; }

        List<HistoryItem> HistoryItemsReversed { get; }

        List<HistoryItem> FavoriteItems { get; }

        List<HistoryItem> FavoriteItemsReversed { get; }

        bool SortHistory { get; set; }

        bool SortWatch { get; set; }

        void AddHistoryItem(string title, string category, string itemNumber, string url, string price, string rank);


        void SaveHistoryData();

        void SaveHistoryData(List<HistoryItem> list);

        void DeleteSelectedHistory();

        void ClearHistory();

        string CreateHistoryList();

        bool IsFavorite(string itemNumber);
    }
}
