/*
 * Loads the per-media-type trigger categories from an XML file in app storage, caches them, and
 * writes them back. A missing file is first copied from a bundled asset. A file with no Category
 * elements is restored from an XML backup kept in preferences, or else from the asset. A file that
 * throws while parsing is replaced from the asset and parsed once more. Each category gets its
 * image resource, display triggers, sales-rank colors and profit triggers, with built-in defaults
 * for any missing section. SaveCategories writes the same layout and refreshes the backup, which
 * also completes a one-time merge of the separate profit-trigger file into the Book category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Interface.Models
{
    public class TriggerManager
    {
        private static TriggerManager _instance;
        /// <summary>
        /// Starts empty, so the first read of CategoryList loads from disk.
        /// </summary>
        private IList<CategoryModel> _categories = new List<CategoryModel>();
        private TriggerManager()
        {
        }

        /// <summary>
        /// The constructor is private, so this lazily created singleton is the only instance; no
        /// lock guards its creation.
        /// </summary>
        public static TriggerManager Instance => _instance ?? (_instance = new TriggerManager());

        public IList<CategoryModel> CategoryList => GetCategories(false);

        /// <summary>
        /// Reloads when forced or when the cache is null or empty. A failed load leaves an empty
        /// list, so every later read tries the file again instead of caching the failure.
        /// </summary>
        private IList<CategoryModel> GetCategories(bool forceLoad = false)
        {
            if (forceLoad || _categories == null || _categories.Count == 0)
            {
                try
                {
                    _categories = LoadCategories();
                }
                catch (Exception)
                {
                    // The counter lives in PreferenceClass, so the storage-permission toast stops
                    // once ten failures have been counted there.
                    if (PreferenceClass.NotifyEnableStoragePermission < 10)
                    {
                        PreferenceClass.NotifyEnableStoragePermission++;
                        Util.ShowToastInCenter("Please enable storage permission to use triggers.", StaticHolder.MainUI);
                    }

                    _categories = new List<CategoryModel>();
                }

            }

            return _categories;

        }

        private void SetCategoty(IList<CategoryModel> categoryList)
        {
            _categories = categoryList;
        }

        public static TriggerModel CurrentTrigger { get; set; }

        public static CategoryModel Current { get; set; }

        /// <summary>
        /// Returns the first cached category whose MediaTypeId, converted to MediaType, equals
        /// type, or null when none matches. It may load the categories first.
        /// </summary>
        public CategoryModel GetCategory(MediaType type)
        {
            var categories = GetCategories(false);
            if (categories != null)
            {
                foreach (var cat in categories)
                {
                    // Enum.ToObject does not check that the id is a defined MediaType, so an
                    // unknown id simply never matches.
                    var mediaType = (MediaType) Enum.ToObject(typeof(MediaType), cat.MediaTypeId);
                    if (type == mediaType)
                    {
                        return cat;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Parses the trigger file into categories and returns them. It throws when there is no
        /// application path or when no category could be read, and GetCategories turns those throws
        /// into an empty cache.
        /// </summary>
        public IList<CategoryModel> LoadCategories()
        {
            AppLoger.TrackEvent("Start LoadCategories() method");
            bool categoryUpdated = false;
            List<CategoryModel> categories = new List<CategoryModel>();
            string appPath = StaticHolder.ApplicationPath;
            if (string.IsNullOrEmpty(appPath))
            {
                throw new NullReferenceException("LoadCategories: the appPath is null");
            }

            AppLoger.TrackEvent($"LoadCategories: app is '{appPath}'");
            string filePath = StaticHolder.TriggerFile;
            AppLoger.TrackEvent($"LoadCategories: triggerFilePath is '{filePath}'");
            // First run: the file is created from the bundled asset before parsing.
            if (!File.Exists(filePath))
            {
                AppLoger.TrackEvent($"LoadCategories: Trigger file is not exist, copying from resources");
                CopyTriggerData();

            }
            var profitpath = StaticHolder.ProfitTriggerFile;
            AppLoger.TrackEvent($"LoadCategories: profittriggerPath is '{profitpath}'");
            // loop counts retries. The first exception repairs the file and runs the body again,
            // while a second one ends the loop with whatever categories were added before it.
            int loop = 0;
            while (true)
            {
                try
                {
                    var document = new XmlDocument();
                    document.Load(filePath);
                    AppLoger.TrackEvent("LoadCategories: document is loaded");
                    // A file that parses but has no Category element is deleted and rebuilt by
                    // TryRestoreTrigger, from the preference backup or the asset, then loaded
                    // again.
                    if (document.GetElementsByTagName("Category").Count == 0)
                    {
                        AppLoger.TrackEvent("LoadCategories: childs is 0");
                        AppLoger.TrackEvent("LoadCategories: try to restore file");
                        if (File.Exists(filePath))
                        {
                            try
                            {
                                // A failed delete is ignored, because the restore below overwrites
                                // the file anyway.
                                File.Delete(filePath);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        TryRestoreTrigger();
                        document = new XmlDocument();
                        document.Load(filePath);
                    }

                    var categoryNodes = document.GetElementsByTagName("Category");
                    foreach (XmlNode node in categoryNodes)
                    {
                        // All four attributes are required. A missing one gives a
                        // NullReferenceException, and a non-numeric MediaTypeId or Image gives a
                        // FormatException. Either sends the loop to its repair branch.
                        CategoryModel category = new CategoryModel
                        {
                            Name = node.Attributes["Name"].Value,
                            MediaTypeId = int.Parse(node.Attributes["MediaTypeId"].Value),
                            ImageIndex = int.Parse(node.Attributes["Image"].Value),
                            ImageName = node.Attributes["ImageName"].Value
                        };

                        AppLoger.TrackEvent($"LoadCategories: loading category - '{category.Name}'");
                        //loading image
                        string imageName = PreferenceClass.ApplicationContext.PackageName + ":drawable/" +
                                           category.ImageName;
                        // GetIdentifier takes the qualified "package:drawable/name" form and
                        // returns 0 when no such resource exists. An ImageName with no matching
                        // drawable therefore falls back to icon114.
                        int imageId = PreferenceClass.ApplicationContext.Resources.GetIdentifier(imageName,
                            null, null);
                        if (imageId == 0)
                        {
                            imageName = PreferenceClass.ApplicationContext.PackageName + ":drawable/" + "icon114";
                            imageId = PreferenceClass.ApplicationContext.Resources.GetIdentifier(imageName,
                                null, null);
                        }

                        category.Image = PreferenceClass.ApplicationContext.Resources.GetDrawable(imageId);
                        AppLoger.TrackEvent("LoadCategories: category image is loaded");
                        //load triggers
                        var triggerNode = node.SelectSingleNode("Triggers");
                        if (triggerNode != null)
                        {
                            // The sales-rank list is taken by position as the element right after
                            // Triggers, not looked up by name.
                            var salesRankNode = triggerNode.NextSibling;
                            foreach (XmlNode n in triggerNode.ChildNodes)
                            {
                                category.Triggers.Add(TriggerModel.LoadFromXml(n));
                            }

                            if (salesRankNode != null)
                            {
                                foreach (XmlNode n in salesRankNode.ChildNodes)
                                {
                                    category.SalesRankColors.Add(SalesRankModel.LoadFromXml(n));
                                }
                            }
                            else
                            {
                                // With no element after Triggers, the category gets a new
                                // SalesRankModel built from each entry of Data.SalesRankFilters.
                                category.SalesRankColors = new List<SalesRankModel>();
                                foreach (var srm in Data.SalesRankFilters)
                                {
                                    category.SalesRankColors.Add(new SalesRankModel(srm));
                                }
                            }
                        }
                        else
                        {
                            // Without a Triggers element, the sales-rank list is found by name
                            // instead.
                            var salesRankNode = node.SelectSingleNode("SalesRankColors");
                            if (salesRankNode != null)
                            {
                                foreach (XmlNode n in salesRankNode.ChildNodes)
                                {
                                    category.SalesRankColors.Add(SalesRankModel.LoadFromXml(n));
                                }
                            }
                            else
                            {
                                category.SalesRankColors = new List<SalesRankModel>();
                                foreach (var srm in Data.SalesRankFilters)
                                {
                                    category.SalesRankColors.Add(new SalesRankModel(srm));
                                }
                            }
                        }

                        AppLoger.TrackEvent("LoadCategories: category sales rank colors is loaded");
                        //backward compatibility if category name is 'Book' then set the profi trigger custom list
                        if (category.Name.ToLower() == "book" && File.Exists(profitpath))
                        {
                            category.ProfitTriggers = new List<ProfitTrigger>();
                            foreach (ProfitTrigger trigger in ProfitTriggerManager.Instance.ProfitTriggerList())
                            {
                                category.ProfitTriggers.Add(trigger);
                            }

                            categoryUpdated = true;
                        }
                        else
                        {
                            var profitTriggers = node.SelectSingleNode("ProfitTriggers");
                            if (profitTriggers != null)
                            {
                                category.ProfitTriggers = new List<ProfitTrigger>();
                                // TriggerIndex records each trigger's position in the file, so the
                                // third ProfitTrigger child gets index 2. Triggers taken from the
                                // Book path above get no index here.
                                int index = 0;
                                foreach (XmlNode n in profitTriggers.ChildNodes)
                                {
                                    ProfitTrigger pt = ProfitTrigger.LoadFromXml(n);
                                    pt.TriggerIndex = index;
                                    category.ProfitTriggers.Add(pt);
                                    index++;
                                }
                            }
                            else
                            {
                                // A category with no ProfitTriggers element gets
                                // ProfitTrigger.DefaultTriggers().
                                category.ProfitTriggers = ProfitTrigger.DefaultTriggers();
                            }
                        }

                        AppLoger.TrackEvent("LoadCategories: category profit trigger is loaded");
                        categories.Add(category);
                    }
                }
                catch (Exception e)
                {
                    if (loop == 0)
                    {
                        loop++;
                        // Categories parsed before the failure are dropped, so the retry starts
                        // empty. The trigger file is then deleted and recopied from the asset,
                        // discarding whatever it held.
                        categories.Clear();
                        StaticHolder.ReportCrash("LoadCategories:", e);
                        if (File.Exists(filePath))
                        {
                            try
                            {
                                File.Delete(filePath);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        CopyTriggerData();
                        continue;
                    }
                }

                // Reached after a clean pass or after a failure on the retry; a second exception
                // is not reported.
                break;
            }


            if (categoryUpdated)
            {
                // Writes the merged Book triggers into the trigger file and the preference backup
                // before the separate file is deleted. If SaveCategories throws, the delete is
                // skipped and the exception leaves this method, so the merge is attempted again on
                // the next load.
                SaveCategories(categories);

                if (File.Exists(profitpath))
                {
                    try
                    {
                        File.Delete(profitpath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            AppLoger.TrackEvent($"LoadCategories: Categories are loaded. Category's count = {categories.Count}");
            if (categories == null)
            {
                throw new NullReferenceException("categories is null");
            }

            // An empty result becomes an exception, so GetCategories shows the permission toast
            // and keeps retrying on later reads.
            if (categories.Count == 0)
            {
                throw new ArgumentException("categories.Count is zero");
            }

            return categories;
        }

        /// <summary>
        /// Overwrites the trigger file with the asset named StaticHolder.TriggerFileName. Failures,
        /// such as a missing asset, are reported instead of thrown, so callers must cope with the
        /// file still being absent afterwards.
        /// </summary>
        private void CopyTriggerData()
        {
            string filePath = StaticHolder.TriggerFile;
            var resources = PreferenceClass.ApplicationContext.Resources;
            try
            {
                if (string.IsNullOrEmpty(filePath))
                    return;
                if (File.Exists(filePath))
                    File.Delete(filePath);
                // Assets.Open reads from the app package's assets folder, not from storage.
                using (var inputStream = resources.Assets.Open(StaticHolder.TriggerFileName))
                {
                    using (var stream = File.Create(filePath))
                        inputStream.CopyTo(stream);
                }
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("CopyTriggerData", e);
            }
        }

        /// <summary>
        /// Prefers the XML text that SaveCategories last stored in preferences over the bundled
        /// asset, so a restore keeps the last saved state. Unlike CopyTriggerData it catches
        /// nothing, so malformed backup text makes LoadXml throw to the caller.
        /// </summary>
        public void TryRestoreTrigger()
        {
            string triggerpath = StaticHolder.TriggerFile;
            if (!string.IsNullOrEmpty(PreferenceClass.TriggerBackUp))
            {
                var d = new XmlDocument();
                d.LoadXml(PreferenceClass.TriggerBackUp);
                d.Save(triggerpath);
            }
            else
                CopyTriggerData();
        }

        /// <summary>
        /// Rebuilds the whole trigger file from the given categories. Nothing here catches, so a
        /// null Triggers, SalesRankColors or ProfitTriggers list throws to the caller.
        /// </summary>
        public void SaveCategories(IEnumerable<CategoryModel> categories)
        {
            string filePath = StaticHolder.TriggerFile;
            var document = new XmlDocument();
            XmlNode node = document.CreateElement("Categories");
            foreach (var category in categories)
            {
                XmlNode categoryNode = document.CreateElement("Category");
                XmlAttribute attribute = document.CreateAttribute("Name");
                attribute.Value = category.Name;
                categoryNode.Attributes.Append(attribute);
                attribute = document.CreateAttribute("MediaTypeId");
                attribute.Value = category.MediaTypeId.ToString(CultureInfo.InvariantCulture);
                categoryNode.Attributes.Append(attribute);
                attribute = document.CreateAttribute("Image");
                attribute.Value = category.ImageIndex.ToString(CultureInfo.InvariantCulture);
                categoryNode.Attributes.Append(attribute);
                attribute = document.CreateAttribute("ImageName");
                attribute.Value = category.ImageName;
                categoryNode.Attributes.Append(attribute);
                XmlNode triggers = document.CreateElement("Triggers");
                foreach (var trigger in category.Triggers)
                {
                    triggers.AppendChild(trigger.SaveToXml(document));
                }

                categoryNode.AppendChild(triggers);

                var salesRankColorsNode = document.CreateElement("SalesRankColors");
                foreach (var s in category.SalesRankColors)
                {
                    salesRankColorsNode.AppendChild(s.SaveToXml(document));
                }

                categoryNode.AppendChild(salesRankColorsNode);

                // After SalesRankColors, which the loader takes as the sibling right after Triggers.
                var profitTriggersNode = document.CreateElement("ProfitTriggers");
                foreach (var profitTrigger in category.ProfitTriggers)
                {
                    profitTriggersNode.AppendChild(profitTrigger.SaveToXml(document));
                }

                categoryNode.AppendChild(profitTriggersNode);
                node.AppendChild(categoryNode);
            }

            document.AppendChild(node);
            // With no categories nothing is written, so an empty list never overwrites the file or
            // the backup.
            if (node.HasChildNodes)
            {
                document.Save(filePath);
                // The saved text becomes the backup that TryRestoreTrigger uses when the file
                // later has no Category element.
                PreferenceClass.TriggerBackUp = System.IO.File.ReadAllText(filePath);
            }
        }

        /// <summary>
        /// Saves the cached categories. If the cache is empty this first tries to load them, and
        /// when that fails the empty result writes nothing.
        /// </summary>
        public void SaveCategories()
        {
            IList<CategoryModel> categories = GetCategories(false);
            SaveCategories(categories);
        }
    }
}
