/*
 * Builds a trigger set named "Default trigger Set" that holds one ProfitTriggerCategory per entry
 * in TriggerManager.Instance.CategoryList, keyed by that entry's MediaTypeId. SelectedCategory
 * falls back lazily to the first category when none has been set. Failures go to
 * StaticHolder.ReportCrash and are not thrown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Interface.Models
{
    public class ProfitTriggerSetModel
    {
        public ProfitTriggerSetModel()
        {
            // If the manager is missing, the constructor returns early, so Name and CategoryList
            // stay null.
            if (TriggerManager.Instance == null)
            {
                StaticHolder.ReportCrash("ProfitTriggerSetModel ctor",
                    new NullReferenceException("TriggerManager.Instance is null"));
                return;
            }

            try
            {
                var categories = TriggerManager.Instance.CategoryList;
                Name = "Default trigger Set";
                CategoryList = new List<ProfitTriggerCategory>();

                // A null source leaves CategoryList empty but not null, so reading
                // SelectedCategory then reports a crash and returns null.
                if(categories == null)
                    return;

                foreach (var item in categories)
                {
                    // Null entries are reported and skipped, so CategoryList can end up shorter
                    // than the source list.
                    if (item == null)
                    {
                        StaticHolder.ReportCrash("ProfitTriggerSetModel ctor",
                            new NullReferenceException("item is null"));
                        continue;
                    }

                    // Each new category gets its own default trigger list from the
                    // ProfitTriggerCategory constructor.
                    var cat = new ProfitTriggerCategory
                    {
                        CategoryID = item.MediaTypeId
                    };
                    CategoryList.Add(cat);
                }
            }
            catch (Exception e)
            {
                // Categories added before the exception stay in CategoryList.
                StaticHolder.ReportCrash("ProfitTriggerSetModel ctor 2", e);
            }
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public List<ProfitTriggerCategory> CategoryList { get; set; }

        private ProfitTriggerCategory _selectedCategory;
        public ProfitTriggerCategory SelectedCategory
        {
            get
            {
                // The fallback reads this set's own list and picks its first category.
                if (_selectedCategory == null)
                {

                    if (CategoryList != null &&
                        CategoryList.Count > 0)
                    {
                        // The first category is cached, so later reads keep returning it even if
                        // the list changes.
                        _selectedCategory = CategoryList[0];
                    }
                    else
                    {
                        StaticHolder.ReportCrash("CategoryList is empty",
                            new IndexOutOfRangeException());
                    }
                }
                return _selectedCategory;
            }
            set => _selectedCategory = value;
        }

        public decimal ShippingCostPerLb { get; set; }

        public decimal PurchaseCost { get; set; }
    }
}
