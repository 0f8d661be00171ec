using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Models;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Interface;
using Xunit;

namespace Tests.App
{
    /// <summary>The menu's History (the history and watch lists) and Buy List screens.</summary>
    [Collection("device")]
    public class ListsTests : PhoneTest
    {

        public ListsTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        /// <summary>What a fresh install has: no e-mail address, no item opened from a list (the next test's lookups land in history), no edit mode.</summary>
        public override void Dispose()
        {
            PreferenceClass.UserEmail = "";
            HistoryAndFavorites.LastClickedBarcode = string.Empty;
            HistoryAndWatchAdapter.IsEditWatch = false;
            base.Dispose();
        }

        private async Task SignInWithEmptyListsAsync()
        {
            await SignInAsync();
            HistoryManager.Instance.ClearHistory();
            BuyItemManager.Instance.SaveItems(new List<Item>());
        }

        /// <summary>Opens the menu's row and waits for its screen.</summary>
        private static View Row(string listId, int n)
        {
            var list = (ListView)View(listId);
            list.EnsureItemViews();
            return list.GetChildAt(n);
        }

        /// <summary>A text of each row of the list.</summary>
        private static string[] Rows(string listId, int textId)
        {
            var list = (ListView)View(listId);
            list.EnsureItemViews();
            return Enumerable.Range(0, list.ChildCount).Select(i => list.GetChildAt(i).FindViewById<TextView>(textId).Text).ToArray();
        }

        /// <summary>The e-mail the app hands outside next (in its chooser).</summary>
        private static async Task<Intent> EmailAsync(Action act)
        {
            var before = ActivityHost.OutsideIntents.Count;
            act();
            await UntilAsync(() => ActivityHost.OutsideIntents.Count > before);
            return (Intent)ActivityHost.OutsideIntents.Last().Extras.Get("android.intent.extra.INTENT");
        }

        [Fact]
        public void History_lists_lookups_newest_first_opens_a_tapped_item_with_a_way_back_emails_its_file_and_clears_after_asking()
        {
            OnPhone(async () =>
            {
                await SignInWithEmptyListsAsync();
                PreferenceClass.UserEmail = "seller@example.com";
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");

                await OpenFromMenuAsync<HistoryAndFavorites>(MenuType.History);
                Assert.Equal(new[] { Toy, Book }, Rows("lvHistory", Resource.Id.list_item_number));
                Assert.Equal(new[] { "Brand Name Wooden Puzzle Box (Toys)", "Field Guide to Sample Data  (PB) (Books)" }, Rows("lvHistory", Resource.Id.list_item_title));
                Assert.Equal("2", Text("tvHistoryCount"));

                Assert.True(ActivityHost.ClickItem((ListView)View("lvHistory"), 1));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("txt_title").StartsWith("Field Guide to Sample Data") && Decision() != "");
                ActivityHost.Tap(View("imgGoBack"));
                await UntilAsync(() => ActivityHost.Current is HistoryAndFavorites);
                // The item opened from the list stays where it was.
                Assert.Equal(new[] { Toy, Book }, Rows("lvHistory", Resource.Id.list_item_number));

                var mail = await EmailAsync(() => ActivityHost.Tap(View("btnEmail")));
                Assert.Equal(new[] { "seller@example.com" }, mail.GetStringArrayExtra(Intent.ExtraEmail));
                Assert.Equal("History list", mail.GetStringExtra(Intent.ExtraSubject));
                Assert.EndsWith("/history.txt", mail.Extras.Get(Intent.ExtraStream).ToString());
                Assert.Equal(Toy + "\r\n" + Book, File.ReadAllText(Path.Combine(StaticHolder.ApplicationPath, "history.txt")));

                ActivityHost.Tap(View("btnClearHistory"));
                Assert.Equal("Do you want to clear History List?", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.Empty(Rows("lvHistory", Resource.Id.list_item_number));
                Assert.Equal("0", Text("tvHistoryCount"));
                Assert.DoesNotContain("<Item ", File.ReadAllText(StaticHolder.HistoryFile));
            });
        }

        [Fact]
        public void A_starred_history_item_is_on_the_watch_list_and_its_lookup_says_so_until_Edit_deletes_it()
        {
            OnPhone(async () =>
            {
                await SignInWithEmptyListsAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await OpenFromMenuAsync<HistoryAndFavorites>(MenuType.History);

                ActivityHost.Tap(Row("lvHistory", 0).FindViewById(Resource.Id.btnStar));
                Assert.Contains($"ItemNumber=\"{Book}\"", File.ReadAllText(StaticHolder.WatchFile));
                ActivityHost.Tap(View("rbWatch"));
                Assert.False(View("lvHistory").IsShown);
                Assert.Equal(new[] { Book }, Rows("lvWatch", Resource.Id.list_item_number));
                Assert.Equal(new[] { "85K" }, Rows("lvWatch", Resource.Id.list_item_rank));
                Assert.Equal(new[] { "4.98" }, Rows("lvWatch", Resource.Id.list_item_price));

                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                ActivityHost.TypeText(View("textbox"), Book);
                ActivityHost.Tap(View("btn_Go"));
                await UntilAsync(() => Decision() == "Watch List");

                // As after the app's process ends: both lists are read again from their files.
                HistoryManager.Instance.LoadData();
                await OpenFromMenuAsync<HistoryAndFavorites>(MenuType.History);
                ActivityHost.Tap(View("rbWatch"));
                ActivityHost.Tap(View("btnEdit"));
                Assert.Equal("Done", Text("btnEdit"));
                ActivityHost.Tap(Row("lvWatch", 0).FindViewById(Resource.Id.btnDelete));
                Assert.Equal("Do you want to delete?", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.Empty(Rows("lvWatch", Resource.Id.list_item_number));
                Assert.DoesNotContain("<Item ", File.ReadAllText(StaticHolder.WatchFile));
                // The item stays in the history, unstarred also in its file, so a restart does not star it again.
                Assert.Equal(new[] { Book }, HistoryManager.Instance.HistoryItems.Select(i => i.ItemNumber));
                Assert.Contains("IsFavorite=\"False\"", File.ReadAllText(StaticHolder.HistoryFile));
            });
        }

        [Fact]
        public void Buy_list_holds_accepted_items_opens_a_tapped_one_with_a_way_back_and_keeps_deletions_across_a_restart_and_clears_after_asking()
        {
            OnPhone(async () =>
            {
                await SignInWithEmptyListsAsync();
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await LookUpAsync(Workbook, "Sample Statistics Workbook");

                // The accepted toy was added; the rejected workbook was not.
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                Assert.Equal(new[] { Toy }, Rows("buyItemsList", Resource.Id.barcode));
                Assert.Equal(new[] { "Brand Name Wooden Puzzle Box (Toys)" }, Rows("buyItemsList", Resource.Id.title));
                Assert.Equal(new[] { "29.99" }, Rows("buyItemsList", Resource.Id.minimum_price));
                Assert.Equal(new[] { "5K" }, Rows("buyItemsList", Resource.Id.sales_rank));

                Assert.True(ActivityHost.ClickItem((ListView)View("buyItemsList"), 0));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("txt_title") == "Brand Name Wooden Puzzle Box" && Decision() != "");
                ActivityHost.Tap(View("imgGoBack"));
                await UntilAsync(() => ActivityHost.Current is BuyItemsActivity);

                ActivityHost.Tap(View("btnEdit"));
                ActivityHost.Tap(Row("buyItemsList", 0).FindViewById(Resource.Id.delete));
                Assert.Equal("Delete this item from the list? \"Brand Name Wooden Puzzle Box\"?", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.Empty(Rows("buyItemsList", Resource.Id.barcode));
                Assert.False(View("btnEdit").Enabled);
                ActivityHost.Back();
                // The list is saved as the screen is destroyed.
                await UntilAsync(() => !ActivityHost.Stack.Any(a => a is BuyItemsActivity));

                await LaunchAsync();
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                Assert.Empty(Rows("buyItemsList", Resource.Id.barcode));
                Assert.False(View("btnClear").Enabled);

                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                Assert.Single(Rows("buyItemsList", Resource.Id.barcode));
                ActivityHost.Tap(View("btnClear"));
                await AlertAsync();
                Assert.True(ActivityHost.PressDialogButton("OK"));
                await UntilAsync(() => !View("buyItemsList").IsShown);
                Assert.Empty(BuyItemManager.Instance.LoadItems());
            });
        }

        [Fact]
        public void Save_emails_the_buy_file_to_the_users_address_and_names_a_wrong_or_missing_one()
        {
            OnPhone(async () =>
            {
                await SignInWithEmptyListsAsync();
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");

                PreferenceClass.UserEmail = "seller.example.com";
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                Assert.Equal("ERROR: email address is not of correct format", await ToastAsync(() => ActivityHost.Tap(View("btnSave"))));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);

                // Each of several addresses gets its own e-mail, also after a comma and a space.
                PreferenceClass.UserEmail = "helper@example.com, seller@example.com";
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                var mail = await EmailAsync(() => ActivityHost.Tap(View("btnSave")));
                Assert.Equal(Intent.ActionSendMultiple, mail.Action);
                Assert.Equal(new[] { "seller@example.com" }, mail.GetStringArrayExtra(Intent.ExtraEmail));
                Assert.Equal("Buy File: " + DateTime.Now.ToShortDateString(), mail.GetStringExtra(Intent.ExtraSubject));
                var file = Assert.Single((IList<Android.OS.IParcelable>)mail.Extras.Get(Intent.ExtraStream));
                var shared = Application.Context.GetFileStreamPath("buy.txt").AbsolutePath;
                Assert.Equal(shared, ((Android.Net.Uri)file).Path);
                Assert.Equal(Toy, File.ReadAllText(shared).Trim());
                await UntilAsync(() => ActivityHost.Current is MenuActivity);

                PreferenceClass.UserEmail = "";
                await OpenFromMenuAsync<BuyItemsActivity>(MenuType.BuyItemsList);
                Assert.Equal("Email address is empty!.", await ToastAsync(() => ActivityHost.Tap(View("btnSave"))));
                await UntilAsync(() => ActivityHost.Current is AccountActivity);
            });
        }
    }
}
