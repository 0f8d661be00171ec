using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.ProfitTriggerFeature;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using WebApiLib.SignalRClient;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Profit trigger sets, the trigger editor and its reset, and the basic and advanced trigger screens: each edit
    /// decides the next lookup of a book that its default triggers reject.
    /// </summary>
    [Collection("device")]
    public class TriggersTests : TriggerTest
    {
        public TriggersTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        [Fact]
        public void The_set_picked_in_the_spinner_decides_the_lookup_and_stays_picked_after_a_restart()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                await OpenProfitTriggersAsync();
                Assert.Equal(new[] { "Book", "DVD", "VHS", "CD", "Video Game", "Software", "Other" }, Rows("android:list"));
                Assert.Equal("Finish downloading profit triggers", await TransferAsync());
                var sets = (Spinner)View("spinnerTriggerSet");
                Assert.Equal(2, sets.Count);

                ActivityHost.ClickItem(sets, 1);
                await EditBookTriggerAsync(0, "-1");
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Accept", Decision());

                await LaunchAsync();
                await OpenProfitTriggersAsync();
                Assert.Equal("Second trigger Set", ((Spinner)View("spinnerTriggerSet")).SelectedItem.ToString());
                ActivityHost.ClickItem((Spinner)View("spinnerTriggerSet"), 0);
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Reject", Decision());

                // A set picked on the country screen is not taken when the screen is cancelled.
                ActivityHost.Tap(View("imgFlag"));
                await UntilAsync(() => ActivityHost.Current is CountrySelectionActivity);
                ActivityHost.ClickItem((Spinner)View("spinnerTriggerSet"), 1);
                ActivityHost.Tap(View("btnCancel"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Reject", Decision());

                // Cloud Triggers hands the web portal to the phone's browser.
                await OpenProfitTriggersAsync();
                ActivityHost.Tap(View("btnCloudTrigger"));
                await UntilAsync(() => ActivityHost.OutsideIntents.Any());
                var web = ActivityHost.OutsideIntents.Last();
                Assert.Equal(Intent.ActionView, web.Action);
                Assert.Equal("https://www.vendorhub.example/Portal", web.DataString);

                // With no set selected when the screen opens, the set picked in the spinner is taken.
                await BackToMainAsync();
                PreferenceClass.SelectedTriggerSet = 2;
                await OpenProfitTriggersAsync();
                ActivityHost.ClickItem((Spinner)View("spinnerTriggerSet"), 1);
                await UntilAsync(() => ProfitTriggerSetManager.Instance.SelectedSet?.Name == "Second trigger Set");
            });
        }

        [Fact]
        public void An_edited_trigger_is_saved_and_decides_the_next_lookup_an_empty_box_keeps_its_value_and_reset_restores_the_defaults()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                await OpenProfitTriggersAsync();
                await EditBookTriggerAsync(0, "3");
                Assert.Equal(3m, SavedProfit(0));
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Reject", Decision());

                await OpenProfitTriggersAsync();
                await EditBookTriggerAsync(0, "0.5");
                await EditBookTriggerAsync(0, "");
                Assert.Equal(0.5m, SavedProfit(0));
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Accept", Decision());

                await OpenProfitTriggersAsync();
                ActivityHost.ClickItem((ListView)View("android:list"), 0);
                await UntilAsync(() => ActivityHost.Current is ProfitTriggerActivity2);
                ActivityHost.Tap(View("btnReset"));
                await AlertAsync();
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.Equal(2m, SavedProfit(0));
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Reject", Decision());
            });
        }

        [Fact]
        public void A_trigger_saved_unchanged_and_a_restart_leave_the_decision_as_it_was()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal(("Accept", "9.95"), (Decision(), Text("tvBirdTargetPrice")));

                // The book's trigger (FBA offer 4, the last used offer, new offer 2) opened and left as it is.
                await OpenProfitTriggersAsync();
                await EditBookTriggerAsync(1, "2");
                await BackToMainAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal(("Accept", "9.95"), (Decision(), Text("tvBirdTargetPrice")));

                await LaunchAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal(("Accept", "9.95"), (Decision(), Text("tvBirdTargetPrice")));
            });
        }

        [Fact]
        public void With_profit_triggers_off_a_basic_criteria_edit_and_then_an_advanced_trigger_decide_the_lookup()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                ActivityHost.Tap(View("ivMenu"));
                await OpenRowAsync<SettingsActivity>("list", "Settings");
                ActivityHost.Tap(View("s101_UseProfitTrigger"));
                await BackToMainAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal("Reject", Decision());

                // Basic: the second step (to rank 90,000) buys from 4 instead of 8; the trip summary counts the buy.
                ActivityHost.Tap(View("imageView1"));
                await AlertAsync();
                Assert.True(ActivityHost.PressDialogButton("OK"));
                ActivityHost.StartActivity(nameof(BasicTriggerActivity));
                await OpenRowAsync<CriteriaActivity>("android:list", "Book");
                ActivityHost.ClickItem((Spinner)View("spinner_price_two"), 9);
                ActivityHost.Tap(View("button1"));
                await BackToMainAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal("Accept", Decision());
                await UntilAsync(() => Text("textView4") == "1");

                // Advanced, with the advanced-and-basic choice on: a Book trigger up to rank 100,000 from 4.
                PreferenceClass.AdvAndBasicTriggers = true;
                ActivityHost.StartActivity(nameof(AdvancedTriggerActivity));
                await OpenRowAsync<CategoryActivity>("android:list", "Book");
                ActivityHost.Tap(View("new_trigger"));
                await UntilAsync(() => ActivityHost.Current is DetailTriggerActivity);
                ActivityHost.TypeText(View("editMinPrice"), "4");
                ActivityHost.TypeText(View("editSalesRank"), "100,000");
                ActivityHost.Tap(View("enabled"));
                ActivityHost.Tap(View("addNewTrigger"));
                await UntilAsync(() => ActivityHost.Current is CategoryActivity && ((ListView)View("TriggerList")).Count == 1);
                await BackToMainAsync();
                await LookUpAsync(Book, "Field Guide");
                Assert.Equal("Advanced Trigger Accept", Decision());
                Assert.Equal(Data.Colors["LightGreen"].ToArgb(), DecisionColour());
            });
        }

    }

    /// <summary>The trigger tests' steps: a phone with default triggers signed in, the Profit Triggers screens driven.</summary>
    public abstract class TriggerTest : PhoneTest
    {
        protected TriggerTest(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            FreshTriggers();
            base.Dispose();
        }

        /// <summary>Signs in on a phone whose triggers, trigger choices and basic criteria are the app's defaults.</summary>
        protected async Task SignInFreshAsync(string user = "seller@example.com", string password = "secret1")
        {
            Assert.IsType<LoginActivity>(await LaunchAsync());
            FreshTriggers();
            ActivityHost.TypeText(View("txtUser"), user);
            ActivityHost.TypeText(View("txtPassword"), password);
            ActivityHost.Tap(View("btnLogin"));
            await UntilAsync(() => ActivityHost.Current is MainActivity);
        }

        protected static void FreshTriggers()
        {
            if (StaticHolder.HasAppPath)
            {
                File.Delete(StaticHolder.TriggerSetFile);
                File.Delete(StaticHolder.TriggerFile);
            }
            ProfitTriggerSetManager.Instance.SetList = null;
            TriggerManager.Instance.CategoryList.Clear();
            PreferenceClass.SelectedTriggerSet = 0;
            PreferenceClass.UseProfitTrigger = true;
            PreferenceClass.AdvAndBasicTriggers = false;
            PreferenceClass.HiddenMode = false;
            new CriteriaGroupsClass().SaveDefaultCriteriaToPreference();
            if (StaticHolder.Engine != null)
                StaticHolder.Engine.CriteriaGroup = new CriteriaGroupsClass();
            MessagingService.Instance.Dispose();
        }

        /// <summary>The main screen's menu, then its Profit Triggers row.</summary>
        protected static async Task OpenProfitTriggersAsync()
        {
            ActivityHost.Tap(View("ivMenu"));
            await UntilAsync(() => ActivityHost.Current is MenuActivity);
            await OpenRowAsync<ProfitTriggerTypeActivity>("list", "Profit Triggers");
        }

        protected static async Task OpenRowAsync<T>(string list, string row)
        {
            await UntilAsync(() => ActivityHost.FindView(list) != null && Rows(list).Contains(row));
            ActivityHost.ClickItem((AdapterView)View(list), Rows(list).IndexOf(row));
            await UntilAsync(() => ActivityHost.Current is T);
        }

        protected static System.Collections.Generic.List<string> Rows(string list)
        {
            var view = (AdapterView)View(list);
            view.EnsureItemViews();
            return Enumerable.Range(0, view.Count).Select(i => Texts(view.GetChildAt(i)).FirstOrDefault()).ToList();
        }

        private static System.Collections.Generic.IEnumerable<string> Texts(View view) =>
            view is TextView text ? new[] { text.Text }
            : view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i))).Where(t => !string.IsNullOrEmpty(t))
            : Enumerable.Empty<string>();

        /// <summary>From the Profit Triggers screen: Book, the trigger at this row, its target profit typed, back to the list of sets.</summary>
        protected static async Task EditBookTriggerAsync(int row, string target)
        {
            ActivityHost.ClickItem((ListView)View("android:list"), 0);
            await UntilAsync(() => ActivityHost.Current is ProfitTriggerActivity2);
            ActivityHost.ClickItem((ListView)View("lvProfit"), row);
            await UntilAsync(() => ActivityHost.Current is ProfitTriggerEditActivity2 && Text("txtHeader") != "");
            ActivityHost.TypeText(View("txtTargetPrice").FindViewById(Resource.Id.etValue2), target);
            ActivityHost.Back();
            await UntilAsync(() => ActivityHost.Current is ProfitTriggerActivity2);
            ActivityHost.Back();
            await UntilAsync(() => ActivityHost.Current is ProfitTriggerTypeActivity);
        }

        /// <summary>The Book trigger at this index in the saved trigger sets file (the first set), null while it is being written.</summary>
        protected static XElement BookTrigger(int index)
        {
            try
            {
                return XDocument.Load(StaticHolder.TriggerSetFile).Descendants("Category").First(c => (string)c.Attribute("CategoryID") == "0")
                    .Descendants("Trigger").First(t => (string)t.Attribute("TriggerIndex") == index.ToString());
            }
            catch (Exception e) when (e is IOException || e is System.Xml.XmlException)
            {
                return null;
            }
        }

        protected static decimal? SavedProfit(int index) =>
            BookTrigger(index) is XElement trigger ? decimal.Parse(trigger.Attribute("Profit").Value, System.Globalization.CultureInfo.InvariantCulture) : (decimal?)null;

        /// <summary>Download or Upload with its confirmation; the alert that follows is answered and its text returned.</summary>
        protected static async Task<string> TransferAsync(string button = "btnDownload")
        {
            ActivityHost.Tap(View(button));
            await AlertAsync();
            Assert.True(ActivityHost.PressDialogButton("OK"));
            await UntilAsync(() => ActivityHost.Dialogs.OfType<AlertDialog>().Any(d => string.IsNullOrEmpty(d.Title)), 90);
            var message = ActivityHost.Dialogs.OfType<AlertDialog>().Last(d => string.IsNullOrEmpty(d.Title)).Message;
            Assert.True(ActivityHost.PressDialogButton("OK"));
            return message;
        }

        protected static async Task BackToMainAsync()
        {
            for (int i = 0; i < 10 && !(ActivityHost.Current is MainActivity); i++)
            {
                ActivityHost.Back();
                await Task.Delay(50);
            }
            Assert.IsType<MainActivity>(ActivityHost.Current);
        }
    }
}
