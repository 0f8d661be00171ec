/*
 * Keeps a capped, most-recent-first list of scanned items and a separate watch list, and stores
 * each as an XML file whose path comes from StaticHolder. Both lists load lazily from disk on
 * first use and are written back after every change through SaveHistoryData. Before saving,
 * UpdateWatchList aligns the two lists using each item's IsFavorite flag, so the history list
 * decides which items are watched. Load and save errors are passed to StaticHolder.ReportCrash
 * rather than thrown.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using Interface.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;

namespace Interface
{
    public class HistoryManager : IHistoryManager
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance.
        /// </summary>
        static HistoryManager _instance;
        List<HistoryItem> _historyItems;
        List<HistoryItem> favorites;
        /// <summary>
        /// Most history entries kept. Favorites are never dropped to stay under it.
        /// </summary>
        const int totalScannedItemsNumber = 126;

        public static HistoryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HistoryManager();
                }

                return _instance;
            }
        }

        public List<HistoryItem> HistoryItems
        {
            get
            {
                if (_historyItems == null)
                {
                    LoadHistoryData();
                }

                // If no history file path is set, or the file was empty and deleted, loading
                // leaves the field null and an empty list is used instead.
                return _historyItems ?? (_historyItems = new List<HistoryItem>());
            }
        }

        /// <summary>
        /// Builds a new list, so changes to the result do not reach the stored history.
        /// </summary>
        public List<HistoryItem> HistoryItemsReversed => HistoryItems.Reverse<HistoryItem>().ToList();

        public List<HistoryItem> FavoriteItems
        {
            get
            {
                if (favorites == null)
                {
                    // Loading reads the history file as well, so this also replaces the history
                    // list with the copy on disk.
                    LoadHistoryData();
                }

                return favorites ?? (favorites = new List<HistoryItem>());
            }
        }
        public List<HistoryItem> FavoriteItemsReversed => FavoriteItems.Reverse<HistoryItem>().ToList();

        public bool SortHistory { get; set; }
        public bool SortWatch { get; set; }

        public void LoadData()
        {
            LoadHistoryData();
        }

        public void AddHistoryItem(string title, string category, string itemNumber, string url, string price, string rank)
        {
            // Items are matched by ItemNumber only. Index 0 holds the newest scan.
            var sameItem = HistoryItems.FirstOrDefault(s => s.ItemNumber == itemNumber);

            if (sameItem != null)
            {
                HistoryItems.Remove(sameItem);
                HistoryItems.Insert(0, sameItem);
            }
            else
            {
                // At 126 entries, the oldest non-favorite is dropped before inserting, so the
                // count stays at 126. If every entry is a favorite, nothing is dropped and the
                // list grows past the cap.
                if (HistoryItems.Count >= totalScannedItemsNumber)
                {
                    RemoveLastItem();
                }

                sameItem = new HistoryItem
                {
                    Title = title,
                    Category = category,
                    ItemNumber = itemNumber,
                    Url = string.IsNullOrEmpty(url)
                        ? "http://g-ecx.images-amazon.com/images/G/01/x-site/icons/no-img-sm._V192198896_.gif"
                        : url,
                    MinPrice = price,
                    SalesRank = rank
                };

                HistoryItems.Insert(0, sameItem);
            }

            // Only sets the flag. An item missing from the watch list keeps whatever flag it
            // already had.
            if (FavoriteItems.FirstOrDefault(s => s.ItemNumber == itemNumber) != null)
            {
                sameItem.IsFavorite = true;
            }

            SaveHistoryData();
        }

        void RemoveLastItem()
        {
            // Scans from the end, where the oldest entries are, and removes at most one item.
            for (var i = HistoryItems.Count - 1; i >= 0; i--)
            {
                if (!HistoryItems[i].IsFavorite)
                {
                    HistoryItems.Remove(HistoryItems[i]);
                    break;
                }
            }
        }

        void LoadHistoryData()
        {
            var filePath = StaticHolder.HistoryFile;

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // If the history path is set but the watch path is empty, the watch list is not loaded
            // and stays null until its getter substitutes an empty list.
            var items = LoadData(filePath);
            _historyItems = items;

            filePath = StaticHolder.WatchFile;

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var favoriteList = LoadData(filePath);
            favorites = favoriteList;
        }

        List<HistoryItem> LoadData(string path)
        {
            var returnList = new List<HistoryItem>();
            try
            {
                var document = new XmlDocument();
                if (System.IO.File.Exists(path))
                {
                    // An empty file is deleted and null is returned. A missing file returns an
                    // empty list.
                    if (String.IsNullOrEmpty(System.IO.File.ReadAllText(path)))
                    {
                        System.IO.File.Delete(path);
                        return null;
                    }

                    document.Load(path);

                    foreach (XmlNode node in document.GetElementsByTagName("Item"))
                    {
                        // ItemNumber and IsFavorite are required. If either is missing, the
                        // exception is caught below and only the items read before it are
                        // returned. bool.Parse accepts the "True"/"False" text that SaveData
                        // writes.
                        var item = new HistoryItem
                        {
                            ItemNumber = node.Attributes["ItemNumber"].Value,
                            IsFavorite = bool.Parse(node.Attributes["IsFavorite"].Value)
                        };

                        if (node.Attributes["Title"] != null)
                        {
                            item.Title = node.Attributes["Title"].Value;
                        }

                        if (node.Attributes["Url"] != null)
                        {
                            item.Url = node.Attributes["Url"].Value;
                        }

                        if (node.Attributes["Category"] != null)
                        {
                            item.Category = node.Attributes["Category"].Value;
                        }

                        if (node.Attributes["Rank"] != null)
                        {
                            item.SalesRank = node.Attributes["Rank"].Value;
                        }

                        if (node.Attributes["MinPrice"] != null)
                        {
                            item.MinPrice = node.Attributes["MinPrice"].Value;
                        }

                        // Duplicate item numbers keep only their first occurrence.
                        if (returnList.All(s => s.ItemNumber != item.ItemNumber))
                        {
                            returnList.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash(nameof(LoadHistoryData), ex);
            }
            return returnList;
        }

        public void SaveHistoryData(List<HistoryItem> list)
        {
            // Replaces the history list with the caller's list, without copying it, and saves it.
            _historyItems = list;
            SaveHistoryData();
        }

        public void SaveHistoryData()
        {
            var filePath = StaticHolder.HistoryFile;

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // History is written once, after UpdateWatchList, so IsFavorite flags it clears reach
            // the history file in the same save; without a watch file it is written straight away.
            var historyFilePath = filePath;
            filePath = StaticHolder.WatchFile;

            if (string.IsNullOrEmpty(filePath))
            {
                SaveData(historyFilePath, HistoryItems);
                return;
            }

            UpdateWatchList();

            SaveData(historyFilePath, HistoryItems);
            SaveData(filePath, FavoriteItems);
        }

        void UpdateWatchList()
        {
            try
            {
                var notWatchList = HistoryItems.Where(s => !s.IsFavorite).Select(s => s.ItemNumber);
                // Step one: a watched item that appears in history as not favorite was unfavorited
                // there, so it leaves the watch list. The query is re-evaluated for each item
                // checked.
                FavoriteItems.RemoveAll(f => notWatchList.Contains(f.ItemNumber));
                
                // Step two: watch entries flagged as not favorite are removed, and the matching
                // history entry is cleared too. ToList is needed because the loop removes from the
                // list it reads.
                foreach (var item in FavoriteItems.Where(f => !f.IsFavorite).ToList())
                {
                    FavoriteItems.Remove(item);
                    var sameItem = HistoryItems.FirstOrDefault(s => s.ItemNumber == item.ItemNumber);

                    if (sameItem != null)
                    {
                        sameItem.IsFavorite = false;
                    }
                }

                // Step three: history favorites missing from the watch list are added as the same
                // objects, so later flag changes show in both lists.
                foreach (var item in HistoryItems.Where(s => s.IsFavorite).ToList())
                {
                    if (FavoriteItems.Any(s => s.ItemNumber == item.ItemNumber))
                    {
                        continue;
                    }

                    FavoriteItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                // A failure here leaves the lists partly updated, and SaveHistoryData still writes
                // them.
                StaticHolder.ReportCrash(nameof(UpdateWatchList), ex);
            }
        }

        void SaveData(string path, List<HistoryItem> historyList)
        {
            var doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("Items");

            // Writes from a snapshot, so the saved file reflects the list as it was when the loop
            // began.
            foreach (var item in historyList.ToList())
            {
                XmlNode childNode = doc.CreateElement("Item");

                var attribute = doc.CreateAttribute("Title");
                attribute.Value = item.Title;
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("ItemNumber");
                attribute.Value = item.ItemNumber;
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("IsFavorite");
                attribute.Value = item.IsFavorite.ToString();
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("Url");
                attribute.Value = item.Url;
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("Category");
                attribute.Value = item.Category;
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("Rank");
                attribute.Value = item.SalesRank;
                childNode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("MinPrice");
                attribute.Value = item.MinPrice;
                childNode.Attributes.Append(attribute);

                rootNode.AppendChild(childNode);
            }

            doc.AppendChild(rootNode);

            // With an empty path the document is built but never written.
            if (!string.IsNullOrEmpty(path))
            {
                var tries = 0;

                while (true)
                {
                    try
                    {
                        doc.Save(path);
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The save is tried three times in all. Failures with tries at 0 and 1
                        // sleep 100 ms and retry, and the third failure is reported without
                        // throwing.
                        if (tries < 2)
                        {
                            tries++;
                            Thread.Sleep(100);
                        }
                        else
                        {
                            StaticHolder.ReportCrash("document.Save: " + path, ex);
                            break;
                        }
                    }
                }
            }
        }

        public void DeleteSelectedHistory()
        {
            // Removes from a snapshot because HistoryItems cannot change while it is being
            // enumerated.
            foreach (var item in HistoryItems.Where(s => s.Selected).ToList())
            {
                HistoryItems.Remove(item);
            }
            SaveHistoryData();
        }

        public void ClearHistory()
        {
            // Watched items survive a clear. With no history entries, step one of UpdateWatchList
            // removes nothing, so the watch file keeps them.
            HistoryItems.Clear();
            SaveHistoryData();
        }

        public string CreateHistoryList()
        {
            // Returns item numbers joined by CRLF, newest first, or null when the history is
            // empty.
            return HistoryItems?.Count > 0 ? string.Join("\r\n", HistoryItems.Select(s => s.ItemNumber).ToArray()) : null;
        }

        public bool IsFavorite(string itemNumber)
        {
            // Checks membership in the watch list, not the IsFavorite flag on history entries.
            return FavoriteItems?.Count > 0 && FavoriteItems.Any(s => s.ItemNumber == itemNumber);
        }
    }
}
