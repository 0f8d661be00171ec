using System.IO;
using System.Linq;
using System.Xml;
using Interface;
using Interface.Models;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class TriggerTests
    {
        [Fact]
        public void AdvancedTriggersLoadFromAssetSaveAndRestoreFromBackup()
        {
            File.Delete(StaticHolder.TriggerFile);
            File.Delete(StaticHolder.ProfitTriggerFile);
            var manager = TriggerManager.Instance;

            var categories = manager.LoadCategories();

            Assert.Equal(7, categories.Count);
            Assert.Equal("Book", categories[0].Name);
            Assert.All(categories, c => Assert.Equal(20, c.ProfitTriggers.Count));

            categories[1].Name = "Movies";
            manager.SaveCategories(categories);
            Assert.Contains("Movies", PreferenceClass.TriggerBackUp);

            // A file with no category in it is rebuilt from the backup kept in preferences.
            File.WriteAllText(StaticHolder.TriggerFile, "<Categories />");
            var restored = manager.LoadCategories();

            Assert.Equal("Movies", restored[1].Name);
            Assert.Equal(7, restored.Count);
        }

        [Fact]
        public void ProfitTriggerSetsAreCreatedMigratedSavedAndReloaded()
        {
            // A legacy profittrigger.xml with a changed first trigger, and no set file yet.
            File.Delete(StaticHolder.TriggerFile);
            File.Delete(StaticHolder.TriggerSetFile);
            var legacy = ProfitTrigger.DefaultTriggers();
            legacy[0].Profit = 7.5m;
            var document = new XmlDocument();
            var root = document.CreateElement("Triggers");
            foreach (var trigger in legacy)
                root.AppendChild(trigger.SaveToXml(document));
            document.AppendChild(root);
            document.Save(StaticHolder.ProfitTriggerFile);
            var sets = ProfitTriggerSetManager.Instance;
            // Categories that other tests read are forgotten, so the legacy file is read.
            TriggerManager.Instance.CategoryList.Clear();
            sets.SetList = null;

            var set = Assert.Single(sets.SetList);

            Assert.True(set.IsDefault);
            Assert.Equal(7, set.CategoryList.Count);
            Assert.All(set.CategoryList, c => Assert.Equal(20, c.ProfitTriggerList.Count));
            Assert.Equal(7.5m, set.CategoryList.Single(c => c.CategoryID == (int)MediaType.Book).ProfitTriggerList[0].Profit);
            Assert.Equal(2m, set.CategoryList.Single(c => c.CategoryID == (int)MediaType.DVD).ProfitTriggerList[0].Profit);
            Assert.True(File.Exists(StaticHolder.TriggerSetFile));
            Assert.False(File.Exists(StaticHolder.ProfitTriggerFile));
            // The categories that the migration saved keep the changed trigger when read again.
            TriggerManager.Instance.CategoryList.Clear();
            Assert.Equal(7.5m, TriggerManager.Instance.CategoryList.Single(c => c.Name == "Book").ProfitTriggers[0].Profit);

            set.Name = "Saved set";
            sets.Save();
            sets.SetList = null;
            var reloaded = Assert.Single(sets.SetList);

            Assert.Equal("Saved set", reloaded.Name);
            Assert.Equal(7.5m, reloaded.CategoryList.Single(c => c.CategoryID == (int)MediaType.Book).ProfitTriggerList[0].Profit);
            Assert.All(reloaded.CategoryList, c => Assert.Equal(20, c.ProfitTriggerList.Count));
        }

        [Fact]
        public void BasicTriggerPerMediaTypeIsSavedAndReadThroughPreferences()
        {
            var criteria = new CriteriaGroupsClass();
            criteria.SaveDefaultCriteriaToPreference();
            criteria = new CriteriaGroupsClass();
            Assert.Equal(PricingTriggerType.LowestAll, criteria.PriceRankCrit[(int)MediaType.CD].TriggerType);

            var cd = criteria.PriceRankCrit[(int)MediaType.CD];
            cd.TriggerType = PricingTriggerType.LowestFBA;
            cd.CritPriceIndex[0] = 3;
            cd.NoRankPrice = 42;
            criteria.SaveBasicTriggerToPreference();

            var read = new CriteriaGroupsClass().PriceRankCrit;

            Assert.Equal(PricingTriggerType.LowestFBA, read[(int)MediaType.CD].TriggerType);
            Assert.Equal(3, read[(int)MediaType.CD].CritPriceIndex[0]);
            Assert.Equal(42, read[(int)MediaType.CD].NoRankPrice);
            Assert.Equal(PricingTriggerType.LowestAll, read[(int)MediaType.Book].TriggerType);
        }
    }
}
