using Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The buyback cart: offers the user chose to sell to a vendor that takes a cart, kept in a
    /// JSON file in the app's folder until they are checked out.
    /// </summary>
    public class BuyBackCart
    {
        private const string CartFileName = "buybackcart.json";

        /// <summary>
        /// Vendors whose offers go into the cart (their checkout runs through the engine); other
        /// vendors' offers open the vendor's page instead.
        /// </summary>
        public static readonly List<BsVendorEnum> SupportedCartVendor = new List<BsVendorEnum> { BsVendorEnum.SellBackYourBook };

        private static BuyBackCart instance;
        public static BuyBackCart Instance => instance ??= new BuyBackCart();

        private List<BuybackItem> items;

        public List<BuybackItem> Items => items ??= Load();

        public event EventHandler CartChanged;

        public List<BuybackItem> GetItems(BsVendorEnum vendor) => Items.Where(i => i.VendorType == vendor).ToList();

        public bool VendorHasSameBookinCart(BsVendorEnum vendor, BuyBackModel model)
        {
            return Items.Any(i => i.VendorType == vendor && i.Barcode == model.ASIN);
        }

        public void AddBuybackItem(ItemReturnInfo itemReturnInfo, BuyBackModel model)
        {
            Items.Add(new BuybackItem
            {
                Barcode = string.IsNullOrEmpty(model.ASIN) ? itemReturnInfo.ASIN : model.ASIN,
                BuybackPrice = model.Price,
                ImageURL = itemReturnInfo.ImageUrl,
                Title = itemReturnInfo.Title,
                StillEligibleForBuyback = true,
                Date = DateTime.Now,
                VendorType = model.VendorType,
                SBYBBulkScanId = model.SBYBBulkScanID
            });
            Save();
        }

        /// <summary>
        /// Takes out the newest cart entry for that offer (the one the user has just swapped).
        /// </summary>
        public void RemoveRecentlyAdded(BuyBackModel model)
        {
            var item = Items.LastOrDefault(i => i.VendorType == model.VendorType && i.Barcode == model.ASIN);
            if (item != null)
                RemoveBuybackItem(item);
        }

        public void RemoveBuybackItem(BuybackItem item)
        {
            if (Items.Remove(item))
                Save();
        }

        public void RemoveItems(IEnumerable<BuybackItem> toRemove)
        {
            foreach (var item in toRemove.ToList())
                Items.Remove(item);
            Save();
        }

        private static string CartPath => Path.Combine(StaticHolder.ApplicationPath ?? string.Empty, CartFileName);

        private static List<BuybackItem> Load()
        {
            try
            {
                if (File.Exists(CartPath))
                    return JsonConvert.DeserializeObject<List<BuybackItem>>(File.ReadAllText(CartPath)) ?? new List<BuybackItem>();
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("BuyBackCart.Load", ex);
            }
            return new List<BuybackItem>();
        }

        private void Save()
        {
            try
            {
                File.WriteAllText(CartPath, JsonConvert.SerializeObject(Items));
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("BuyBackCart.Save", ex);
            }
            CartChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
