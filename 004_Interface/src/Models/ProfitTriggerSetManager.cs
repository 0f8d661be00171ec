/*
 * Keeps the application's list of profit trigger sets in memory and mirrors it to an XML file. The
 * list loads lazily the first time SetList is read. Load parses the file and falls back to a
 * single default set when the file is empty or unreadable. When the file is missing,
 * CopyFromOldFile builds the first set from TriggerManager's categories and writes it out at once.
 * Save turns the whole list back into XML in the same shape Load reads. The selected set is stored
 * as a position held by PreferenceClass rather than in the file, so replacing or reordering the
 * list changes which set that position points to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace Interface.Models
{
    public class ProfitTriggerSetManager
    {
        /// <summary>
        /// Created on the first read of Instance; the getter takes no lock.
        /// </summary>
        private static ProfitTriggerSetManager instance;
        /// <summary>
        /// Null means the list is not loaded yet, and the SetList getter loads whenever it finds
        /// null. It stays null after Load only when Load returns early because there is no
        /// application path.
        /// </summary>
        private List<ProfitTriggerSetModel> _setList;
        public static ProfitTriggerSetManager Instance => instance ?? (instance = new ProfitTriggerSetManager());

        public ProfitTriggerSetModel SelectedSet
        {
            get
            {
                // The stored value is only a position in SetList. It survives reloads of the list,
                // but with three sets and a stored index of 3 the getter returns null instead of
                // throwing.
                var index = PreferenceClass.SelectedTriggerSet;
                // Reading SetList here may trigger the lazy load from disk.
                return SetList != null && index < SetList.Count ? SetList[index] : null;
            }
            set
            {
                // A set that is not in the list gives -1 and leaves the stored selection
                // unchanged.
                int index = SetList.IndexOf(value);
                if (index > -1)
                    PreferenceClass.SelectedTriggerSet = index;
            }
        }

        /// <summary>
        /// The setter replaces the list without writing it; Save must be called to persist it.
        /// </summary>
        public List<ProfitTriggerSetModel> SetList
        {
            get
            {
                if (_setList == null)
                {
                    var errorMessage = string.Empty;
                    // The reason Load reports is dropped here, so failures show up only through
                    // the crash reports Load sends itself.
                    Load(ref errorMessage);
                }

                return _setList;
            }
            set
            {
                _setList = value;
            }
        }

        /// <summary>
        /// Fills _setList from the trigger-set file. errorMsg receives a short reason whenever the
        /// file's contents are not used, but callers in this class discard it.
        /// </summary>
        private void Load(ref string errorMsg)
        {
            // Nothing is assigned on this path, so _setList stays null and SetList returns null.
            if (!StaticHolder.HasAppPath)
            {
                errorMsg = "StaticHolder.HasAppPath =" + StaticHolder.HasAppPath;
                return;
            }

            // Without a set file, the list is seeded from the per-category profit triggers and
            // saved, which creates the file.
            if (!StaticHolder.IsProfitTriggerSetFileExist)
            {
                errorMsg = "CopyFromOldFile";
                CopyFromOldFile();
                return;
            }

            var filePath = StaticHolder.TriggerSetFile;
            List<ProfitTriggerSetModel> triggerSetList;
            try
            {
                var document = new XmlDocument();
                document.Load(filePath);
                triggerSetList = new List<ProfitTriggerSetModel>();
                // GetElementsByTagName matches TriggerSet elements at any depth, not only directly
                // under the root.
                var triggerNodes = document.GetElementsByTagName("TriggerSet");
                if (triggerNodes.Count > 0)
                {
                    foreach (XmlNode node in triggerNodes)
                    {
                        var set = new ProfitTriggerSetModel();
                        // Every attribute is optional, and a missing one leaves the value the
                        // model's constructor gave. An ID that is not an integer, or an IsDefault
                        // that is not true/false text, throws and sends the whole file to the
                        // catch below.
                        if (node.Attributes["Name"] != null)
                            set.Name = node.Attributes["Name"].Value;
                        if (node.Attributes["ID"] != null)
                            set.ID = Convert.ToInt32(node.Attributes["ID"].Value);
                        if (node.Attributes["IsDefault"] != null)
                            set.IsDefault = Convert.ToBoolean(node.Attributes["IsDefault"].Value);
                        // Decimals are parsed with the invariant culture to match Save, so "4.5"
                        // reads as 4.5 even where the device locale uses a decimal comma.
                        if (node.Attributes["ShippingCostPerLb"] != null)
                            set.ShippingCostPerLb = Convert.ToDecimal(node.Attributes["ShippingCostPerLb"].Value, CultureInfo.InvariantCulture);
                        if (node.Attributes["PurchaseCost"] != null)
                            set.PurchaseCost = Convert.ToDecimal(node.Attributes["PurchaseCost"].Value, CultureInfo.InvariantCulture);

                        // A set with no Categories element, or an empty one, keeps the
                        // CategoryList its constructor created.
                        var categoryNode = node.SelectSingleNode("Categories");
                        if (categoryNode != null && categoryNode.ChildNodes.Count > 0)
                        {
                            List<ProfitTriggerCategory> categories = new List<ProfitTriggerCategory>();
                            foreach (XmlNode child in categoryNode.ChildNodes)
                            {
                                var category = new ProfitTriggerCategory();
                                // Each child of Categories becomes one category whatever its tag
                                // name, though Save writes them as Category.
                                if (child.Attributes["CategoryID"] != null)
                                    category.CategoryID = Convert.ToInt32(child.Attributes["CategoryID"].Value);

                                // Without a ProfitTriggers element the category keeps its default
                                // trigger list.
                                var profitTriggerNode = child.SelectSingleNode("ProfitTriggers");
                                if (profitTriggerNode != null)
                                {
                                    var triggers = new List<ProfitTrigger>();
                                    foreach (XmlNode n in profitTriggerNode.ChildNodes)
                                    {
                                        ProfitTrigger trigger = ProfitTrigger.LoadFromXml(n);
                                        triggers.Add(trigger);
                                    }
                                        
                                    category.ProfitTriggerList = triggers;
                                }

                                categories.Add(category);
                            }

                            set.CategoryList = categories;
                        }

                        triggerSetList.Add(set);
                    }
                }
                else
                {
                    // The file parsed but held no TriggerSet, so one default set is used; the file
                    // itself stays as it is until the next Save.
                    errorMsg = "child count is 0, use default list: ";
                    triggerSetList = DefaultList();
                }
            }
            catch (Exception e)
            {
                errorMsg = "Read Trigger File Fail, use default list: " + e.Message;
                StaticHolder.ReportCrash(errorMsg, e);
                try
                {
                    // Keep the unreadable file aside so the next Save does not lose its sets.
                    File.Copy(filePath, filePath + ".bak", true);
                }
                catch (Exception copyError)
                {
                    StaticHolder.ReportCrash("Copy Trigger File Fail: ", copyError);
                }
                // Any parse failure discards every set read so far and leaves one default set.
                triggerSetList = DefaultList();
            }

            if (triggerSetList == null)
            {
                StaticHolder.ReportCrash("triggerSetList is null", new NullReferenceException("triggerSetList is null"));
            }

            _setList = triggerSetList;
        }
        
        /// <summary>
        /// Rebuilds the whole in-memory list as XML and replaces the file with it. Any exception,
        /// such as a null CategoryList or ProfitTriggerList, is reported and swallowed. The file is
        /// not touched in that case, because writing happens only at the very end.
        /// </summary>
        public void Save()
        {
            try
            {
                // Reading SetList below can load the list first. If the file is missing, that path
                // saves once through CopyFromOldFile, and this call then writes the same list a
                // second time.
                if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
                    return;
                string filePath = StaticHolder.TriggerSetFile;
                var document = new XmlDocument();
                XmlNode settingsNode = document.CreateElement("TriggerSets");
                foreach (var set in SetList)
                {
                    XmlNode triggerSetNode = document.CreateElement("TriggerSet");
                    XmlAttribute attribute = document.CreateAttribute("Name");
                    attribute.Value = set.Name;
                    triggerSetNode.Attributes.Append(attribute);
                    // ID is written only when it is positive, so a set with ID 0 is saved without
                    // it and reads back with the model's default ID.
                    if (set.ID > 0)
                    {
                        attribute = document.CreateAttribute("ID");
                        attribute.Value = set.ID.ToString();
                        triggerSetNode.Attributes.Append(attribute);
                    }

                    // bool.ToString yields "True" or "False", which Convert.ToBoolean in Load
                    // accepts.
                    attribute = document.CreateAttribute("IsDefault");
                    attribute.Value = set.IsDefault.ToString();
                    triggerSetNode.Attributes.Append(attribute);
                    attribute = document.CreateAttribute("ShippingCostPerLb");
                    attribute.Value = set.ShippingCostPerLb.ToString(CultureInfo.InvariantCulture);
                    triggerSetNode.Attributes.Append(attribute);
                    attribute = document.CreateAttribute("PurchaseCost");
                    attribute.Value = set.PurchaseCost.ToString(CultureInfo.InvariantCulture);
                    triggerSetNode.Attributes.Append(attribute);

                    XmlElement triggerCatNode = document.CreateElement("Categories");
                    // ToList iterates a copy, so the loop itself does not walk the live
                    // collection.
                    foreach (var category in set.CategoryList.ToList())
                    {
                        XmlElement categoryNode = document.CreateElement("Category");
                        XmlAttribute catattr = document.CreateAttribute("CategoryID");
                        catattr.Value = category.CategoryID.ToString();
                        categoryNode.Attributes.Append(catattr);

                        XmlElement profitTriggerElement = document.CreateElement("ProfitTriggers");
                        foreach (ProfitTrigger profitTrigger in category.ProfitTriggerList.ToList())
                        {
                            XmlElement node = profitTrigger.SaveToXml(document);
                            profitTriggerElement.AppendChild(node);
                        }
                        categoryNode.AppendChild(profitTriggerElement);
                        triggerCatNode.AppendChild(categoryNode);
                    }

                    triggerSetNode.AppendChild(triggerCatNode);
                    settingsNode.AppendChild(triggerSetNode);
                }

                document.AppendChild(settingsNode);
                // Only one thread at a time writes the file here; Load reads without taking the
                // semaphore.
                SemaphoreSlim.Wait();
                try
                {
                    document.Save(filePath);
                }
                finally
                {
                    SemaphoreSlim.Release();
                }

            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("Save: ", e);
            }
        }

        /// <summary>
        /// Seeds the set list from TriggerManager's categories. The first default set takes each
        /// category's MediaTypeId and profit triggers by position, is marked default, takes
        /// purchase and shipping costs from preferences, and is saved as the only set. Entries are
        /// overwritten at indexes 0, 1, 2 and so on rather than added. So the default set's
        /// CategoryList must already hold at least as many entries as there are categories, or the
        /// indexer throws and nothing is saved.
        /// </summary>
        public void CopyFromOldFile()
        {
            // Reading CategoryList may first load the categories from the trigger file.
            IList<CategoryModel> categories = TriggerManager.Instance.CategoryList;
            var defaultSetList = DefaultList();
            var firstTriggerSet = defaultSetList.First();
            int index = 0;
            foreach (var category in categories)
            {
                firstTriggerSet.CategoryList[index].CategoryID = category.MediaTypeId;
                firstTriggerSet.CategoryList[index].ProfitTriggerList = category.ProfitTriggers;
                index++;
            }
            firstTriggerSet.IsDefault = true;
            firstTriggerSet.PurchaseCost = PreferenceClass.PurchaseCost;
            firstTriggerSet.ShippingCostPerLb = PreferenceClass.ShippingToAmazon;
            _setList = defaultSetList;
            Save();
        }

        /// <summary>
        /// Drops all sets in favour of a single default set, selects it and overwrites the file with it.
        /// </summary>
        public void Reset()
        {
            _setList = DefaultList();
            // The SelectedSet setter stores position 0 in preferences; _setList is already
            // assigned, so SetList does not reload here.
            SelectedSet = _setList[0];
            Save();
        }

        /// <summary>
        /// Everything in the default set, including its categories, comes from
        /// ProfitTriggerSetModel's constructor.
        /// </summary>
        private List<ProfitTriggerSetModel> DefaultList()
        {
            //Setting up Default Trigger Set
            var list = new List<ProfitTriggerSetModel>();
            var defaultSet = new ProfitTriggerSetModel();
            list.Add(defaultSet);
            return list;
        }

        /// <summary>
        /// Static, so writes are serialized across every use of this class; the initial and maximum
        /// count are both 1.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(1, 1);

    }
}
