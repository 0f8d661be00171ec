/*
 * Keeps the buy list in memory as a lazily created singleton and stores it in two files.
 * BuySecondFile holds every field as XML attributes and is the file read back, while BuyFile gets
 * one barcode per line. The list is loaded from disk on first use and kept newest first: AddItem
 * inserts at the front and GetLastAddedItem returns index 0. Every change goes through SaveItems,
 * which replaces the cached list and rewrites the files. IDs are not written, so loading numbers
 * items from 1 in file order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using AmazonPriceChecker_mono.Models;

namespace AmazonPriceChecker_mono
{
	public class BuyItemManager
	{
		IList<Item> _items;

		static BuyItemManager _instance;
		public static BuyItemManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new BuyItemManager();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Loads the list on the first call. If the load throws, the failure is reported and the
		/// method returns null, just as it does for an empty list.
		/// </summary>
		public Item GetLastAddedItem()
		{
			if (_items == null)
			{
				try
				{
					_items = Instance.LoadItems();
				}
				catch(Exception e)
				{
					Interface.StaticHolder.ReportCrash("GetLastAddedItem: ", e, 37, "GetLastAddedItem");
				}
			}

			if (_items != null && _items.Any())
			{
				var item = _items[0];
				return item;
			}

			return null;
		}

		/// <summary>
		/// The new ID is one above the highest, so IDs 1, 2, 5 give 6. If nothing is cached yet,
		/// the saved items are loaded from disk first. Every add rewrites both
		/// files.
		/// </summary>
		public void AddItem(Item item)
		{
			if (_items == null)
			{
				_items = LoadItems();
			}

			int ID;
			// With no items the base is 0, so the first item gets ID 1.
			if(_items.Count == 0)
			{
				ID = 0;
			}
			else
			{
				ID = _items.Max(s => s.ID);
			}

			item.ID = ID + 1;

			_items.Insert(0, item);

			SaveItems(_items);
		}

		/// <summary>
		/// Returns an empty list when ApplicationPath is unset, when the XML is malformed or when
		/// the file does not exist.
		/// </summary>
		public IList<Item> LoadItems()
		{
			if(string.IsNullOrEmpty(Interface.StaticHolder.ApplicationPath))
			{
				return new List<Item>();
			}

			var fileFound = File.Exists(Interface.StaticHolder.BuySecondFile);

			var count = 0;
			var items = new List<Item>();
			while(true)
			{
				try
				{
					XmlDocument document = new XmlDocument();
					// A null resolver stops XmlDocument from fetching external DTDs or entities
					// while loading.
					document.XmlResolver = null;

					if (File.Exists(Interface.StaticHolder.BuySecondFile))
					{
						document.Load(Interface.StaticHolder.BuySecondFile);

						int index = 1;
						foreach (XmlNode node in document.GetElementsByTagName("Item"))
						{
							// An item carrying IsEmpty is the marker SaveItems writes for an empty
							// list, and reading stops there.
							var isEmpty = node.Attributes["IsEmpty"];

							if (isEmpty != null)
							{
								break;
							}

							// SalesCount may be absent and is then read as an empty string. The
							// other attributes are read without a null check.
							var item = new Item()
							{
								ID = index,

								Barcode = node.Attributes["Barcode"].Value,

								MinimumPrice = node.Attributes["MinimumPrice"].Value,
								SalesRank = node.Attributes["SalesRank"].Value,
								ImageUrl = node.Attributes["ImageUrl"].Value,

								Title = node.Attributes["Title"].Value,
								Category = node.Attributes["Category"].Value,
								SalesCount = node.Attributes["SalesCount"] == null ? string.Empty : node.Attributes["SalesCount"].Value
							};

							items.Add(item);
							index += 1;
						}
					}
				}
				catch(FileNotFoundException)
				{
				}
				catch(XmlException e)
				{
					Interface.StaticHolder.ReportCrash("LoadItems 1:", e, 120, "LoadItems");
					return new List<Item>();
				}
				catch(Java.Lang.Exception e)
				{
					// The first Java exception is reported and the whole read is tried once more.
					// A later one ends the loop, and the list collected so far is returned.
					if(count == 0)
					{
						count += 1;
						Interface.StaticHolder.ReportCrash("LoadItems 2:", e, 131, "LoadItems");
						continue;
					}
				}

				break;
			}

			return items;
		}

		public void SaveItems(IList<Item> items)
		{
			// The cache is replaced before the path check, so the in-memory list changes even when
			// nothing can be written.
			_items = items;

			if(string.IsNullOrEmpty(Interface.StaticHolder.ApplicationPath))
			{
				return;
			}

			XmlDocument document = new XmlDocument();
			XmlNode root = document.CreateElement("Items");

			try
			{
				try
				{
					// A failure to delete the old barcode file is reported and does not stop the
					// save, because the StreamWriter below opens the file with append set to
					// false.
					if(File.Exists(Interface.StaticHolder.BuyFile))
					{
						File.Delete(Interface.StaticHolder.BuyFile);
					}
				}
				catch(Exception e)
				{
					Interface.StaticHolder.ReportCrash("File.Delete", e, 179, "SaveItems");
				}

				using (StreamWriter fileStream = new StreamWriter(Interface.StaticHolder.BuyFile, false))
				{
					// An empty list still produces one IsEmpty item. The XML file is therefore
					// rewritten and LoadItems reads it as empty instead of finding the previous
					// items.
					if (!items.Any())
					{
						var node = document.CreateElement("Item");
						var attr = document.CreateAttribute("IsEmpty");
						attr.Value = "true";

						node.Attributes.Append(attr);

						root.AppendChild(node);
					}
					else
					{
						// Iterates over a copy made by ToList.
						var myList = items.ToList();

						foreach (var item in myList)
						{
							fileStream.WriteLine(item.Barcode);

							var node = document.CreateElement("Item");

							XmlAttribute attr = document.CreateAttribute("Barcode");
							attr.Value = item.Barcode;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("MinimumPrice");
							attr.Value = item.MinimumPrice;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("SalesRank");
							attr.Value = item.SalesRank;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("SalesCount");
							attr.Value = item.SalesCount;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("ImageUrl");
							attr.Value = item.ImageUrl;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("Title");
							attr.Value = item.Title;
							node.Attributes.Append(attr);

							attr = document.CreateAttribute("Category");
							attr.Value = item.Category;
							node.Attributes.Append(attr);

							root.AppendChild(node);
						}
					}

					fileStream.Close();
				}

				document.AppendChild(root);

				// True after either branch above, since each one appends at least one Item
				// element.
				if (root.HasChildNodes)
				{
					try
					{
						if(File.Exists(Interface.StaticHolder.BuySecondFile))
						{
							File.Delete(Interface.StaticHolder.BuySecondFile);
						}

						using (StreamWriter secondFileStream = new StreamWriter(Interface.StaticHolder.BuySecondFile, false))
						{
							secondFileStream.Write(document.InnerXml);

							secondFileStream.Close();
						}
					}
					catch(Exception e)
					{
						Interface.StaticHolder.ReportCrash("fileStream.Write(document.InnerXml)", e, 256, "SaveItems");
					}
				}
			}
			catch(FileNotFoundException)
			{

			}
			catch(Java.Lang.Exception e)
			{
				Interface.StaticHolder.ReportCrash("SaveItems", e, 269, "SaveItems");
			}
		}

		/// <summary>
		/// Removes only the first item with that barcode and saves only when one was found. The
		/// cached list must already be loaded.
		/// </summary>
		public void RemoveItem(string barcode)
		{
			var item = _items.FirstOrDefault(s => s.Barcode == barcode);

			if (item != null)
			{
				_items.Remove(item);

				SaveItems(_items);
			}
		}

		/// <summary>
		/// Reads the items from disk rather than from the cache. It writes one CRLF-terminated line
		/// per item and puts the barcode on the line only when ShowIndication is set, so the line
		/// count always equals the item count.
		/// </summary>
		private void GenerateBuyTxtFile(string filename)
		{
			if(string.IsNullOrEmpty(Interface.StaticHolder.ApplicationPath))
			{
				return;
			}

			var items = LoadItems();
			string fileLocal = System.IO.Path.Combine(Interface.StaticHolder.ApplicationPath, filename);

			try
			{
				using (StreamWriter fileStream = new StreamWriter(fileLocal, false))
				{
					foreach(var item in items)
					{
						if (Interface.PreferenceClass.ShowIndication)
						{
							fileStream.Write(item.Barcode);
						}

						fileStream.Write("\r\n");
					}

					fileStream.Close();
				}
			}
			catch(Java.Lang.Exception e)
			{
				Interface.StaticHolder.ReportCrash("GenerateBuyFile", e, 310, "GenerateBuyTxtFile");
			}
		}

		/// <summary>
		/// Writes to the BuyFile name, the same file SaveItems fills with barcodes.
		/// </summary>
		public void GenerateBuyTxtFile()
		{
			GenerateBuyTxtFile(Interface.StaticHolder.BuyFile);
		}


	}
}
