using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Android.Webkit;
using Android.Widget;
using Interface;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The links: the link list and the selected link, custom links, each kind of link, the in-app browser and the
    /// pages it loads, Keepa, the eBay and BookScouter buttons and the product image.
    /// </summary>
    [Collection("device")]
    public class LinksTests : PhoneTest
    {
        private const string GoogleUpc = "https://www.google.com/search?q=" + Book;

        public LinksTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
            Reset();
        }

        public override void Dispose()
        {
            Reset();
            base.Dispose();
        }

        /// <summary>The phone's link settings as a new install has them, for this class's tests and the next.</summary>
        private static void Reset()
        {
            PreferenceClass.CustomLinksData = string.Empty;
            PreferenceClass.CurrentCommonLinkIndex = 11;
            PreferenceClass.InternalBrowser = false;
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
        }

        private static async Task<ListView> LinkListAsync()
        {
            ActivityHost.Tap(View("btn_link"));
            await UntilAsync(() => ActivityHost.Current is LinkListActivity);
            return (ListView)View("listView");
        }

        private static string[] Items(ListView list)
        {
            list.EnsureItemViews();
            return Enumerable.Range(0, list.ChildCount).Select(i => ((TextView)list.GetChildAt(i)).Text).ToArray();
        }

        /// <summary>Picks the link in the list and waits for the main screen.</summary>
        private static async Task PickAsync(ListView list, string name)
        {
            Assert.True(ActivityHost.ClickItem(list, Array.IndexOf(Items(list), name)));
            await UntilAsync(() => !(ActivityHost.Current is LinkListActivity));
        }

        /// <summary>The address of the page the app hands to the phone's browser next.</summary>
        private static async Task<string> OutsideAsync(Func<Task> act)
        {
            var before = ActivityHost.OutsideIntents.Count;
            await act();
            await UntilAsync(() => ActivityHost.OutsideIntents.Count > before);
            return ActivityHost.OutsideIntents.Last().DataString;
        }

        private static Task<string> OutsideAsync(Action act) => OutsideAsync(() =>
        {
            act();
            return Task.CompletedTask;
        });

        /// <summary>The address the link of that name, picked in the link list, hands to the phone's browser.</summary>
        private static Task<string> LinkAsync(string name) => OutsideAsync(async () => await PickAsync(await LinkListAsync(), name));

        private static int Icon() => ((ImageView)View("ivSelectedLink")).ImageResource;

        private static async Task<WebView> PageAsync(string id)
        {
            var web = (WebView)View(id);
            await UntilAsync(() => web.Progress == 100);
            return web;
        }

        [Fact]
        public void The_link_list_lists_the_built_in_links_and_the_one_picked_opens_is_shown_and_kept_across_a_restart()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                Assert.Equal("Please enter a number first", await ToastAsync(() => ActivityHost.Tap(View("btn_link"))));
                await LookUpAsync(Book, "Field Guide to Sample Data");

                var list = await LinkListAsync();
                Assert.Equal(new[] { "History Chart", "List on Amazon", "AddAll", "Google UPC", "Google Title", "eBay Active", "eBay Sold",
                    "CamelCamelCamel", "BookFinder", "BookScouter", "Voice Command", "BLE Scanner" }, Items(list));
                Assert.Equal(GoogleUpc, await OutsideAsync(() => ActivityHost.ClickItem(list, 3)));
                Assert.Equal(Resource.Drawable.link_3, Icon());

                await LaunchAsync();
                Assert.Equal(Resource.Drawable.link_3, Icon());
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal(GoogleUpc, await OutsideAsync(() => ActivityHost.Tap(View("ivSelectedLink"))));
            });
        }

        [Fact]
        public void A_custom_link_needs_a_name_and_an_address_takes_the_item_is_listed_first_opens_and_a_long_press_removes_it()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                var list = await LinkListAsync();
                ActivityHost.Tap(View("btnAdd"));
                await UntilAsync(() => ActivityHost.Current is AddCustomLinkActivity);

                ActivityHost.Tap(View("btnSave"));
                Assert.Equal("Please type the Name for custom link", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                ActivityHost.TypeText(View("txtName"), "Shop");
                ActivityHost.Tap(View("btnSave"));
                Assert.Equal("Please type the URL for custom link", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                ActivityHost.TypeText(View("txtUrl"), "https://shop.example/find?code=");
                ActivityHost.Tap(View("button1"));
                ActivityHost.Tap(View("btnSave"));
                await UntilAsync(() => Items(list).Length == 13);
                Assert.Equal(new[] { "Shop", "History Chart" }, Items(list).Take(2));

                ActivityHost.Tap(View("btnAdd"));
                await UntilAsync(() => ActivityHost.Current is AddCustomLinkActivity);
                ActivityHost.TypeText(View("txtName"), "Shop");
                ActivityHost.TypeText(View("txtUrl"), "https://other.example/");
                ActivityHost.Tap(View("btnSave"));
                Assert.Equal("Custom link with same name already exists, please choose other name", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                ActivityHost.Tap(View("btnCancel"));
                await UntilAsync(() => ActivityHost.Current is LinkListActivity);

                Assert.Equal("https://shop.example/find?code=" + Book, await OutsideAsync(() => ActivityHost.ClickItem(list, 0)));
                Assert.Equal(Resource.Drawable.link_empty, Icon());

                list = await LinkListAsync();
                Assert.True(ActivityHost.HoldItem(list, 0));
                Assert.True(ActivityHost.PressDialogButton("OK"));
                await UntilAsync(() => Items(list).Length == 12);
                Assert.Equal("History Chart", Items(list)[0]);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity && Icon() == Resource.Drawable.link_0);
            });
        }

        [Fact]
        public void Each_kind_of_link_opens_its_page_for_the_current_country_its_screen_or_says_what_it_does()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedKingdom;

                Assert.Equal("https://sellercentral.amazon.co.uk/abis/listing/syh?asin=" + Book + "#offer", await LinkAsync("List on Amazon"));
                Assert.Equal("http://www.addall.com/New/submitNew.cgi?query=" + Book, await LinkAsync("AddAll"));
                Assert.Equal("https://www.google.co.uk/search?q=Field+Guide+to+Sample+Data++(PB)&tbm=shop", await LinkAsync("Google Title"));
                Assert.Equal("https://m.ebay.co.uk/sch/i.html?_nkw=Field+Guide+to+Sample+Data++(PB)", await LinkAsync("eBay Active"));
                Assert.StartsWith("https://www.bookfinder.com/search/?isbn=" + Book + "&new_used=*&destination=gb&currency=GBP", await LinkAsync("BookFinder"));
                Assert.Equal("https://bookscouter.com/book/" + Book + "?type=sell", await LinkAsync("BookScouter"));

                await PickAsync(await LinkListAsync(), "History Chart");
                await UntilAsync(() => ActivityHost.Current is SalesRankGraphActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                await PickAsync(await LinkListAsync(), "Voice Command");
                await UntilAsync(() => ActivityHost.Current is VoiceCommandActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                Assert.Equal(Resource.Drawable.link_10, Icon());
                var list = await LinkListAsync();
                Assert.Equal("Search BLE scanner", await ToastAsync(() => ActivityHost.ClickItem(list, 11)));
                Assert.Equal(11, PreferenceClass.CurrentCommonLinkIndex);
            });
        }

        [Fact]
        public void With_the_internal_browser_a_link_opens_in_the_apps_browser_on_the_local_sites_page_and_Return_closes_it()
        {
            OnPhone(async () =>
            {
                PreferenceClass.InternalBrowser = true;
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");

                await PickAsync(await LinkListAsync(), "CamelCamelCamel");
                await UntilAsync(() => ActivityHost.Current is CamelWebViewActivity);
                var page = await PageAsync("webViewCamel");
                Assert.Equal(_servers.BaseUrl + "/product/" + Book, page.Url);
                Assert.Equal("Field Guide to Sample Data (Paperback) | CamelCamelCamel price history", page.Title);
                ActivityHost.Tap(View("btnReturnFromCamel"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);
            });
        }

        [Fact]
        public void eBay_Sold_reads_the_sold_listings_page_and_writes_each_sale_then_opens_the_page()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                OnPhone(async () =>
                {
                    await SignInAsync();
                    await LookUpAsync(Book, "Field Guide to Sample Data");
                    Assert.Equal("https://m.ebay.com/sch/i.html?_nkw=" + Book + "&LH_Sold=1&LH_Complete=1",
                        await LinkAsync("eBay Sold"));
                    await UntilAsync(() => output.ToString().Contains("$3.80"));
                });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(new[] { "$4.50 Sold  Jul 30, 2026", "$6.25 Sold  Jul 24, 2026", "$3.80 Sold  Jul 19, 2026" },
                output.ToString().Split(Environment.NewLine).Where(l => l.Contains(" Sold ")));
        }

        [Fact]
        public void Keepa_eBay_and_BookScouter_ask_for_a_lookup_first_then_open_the_items_pages()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                Assert.Equal("Please do a live search to get ASIN", await ToastAsync(() => ActivityHost.Tap(View("btn_keepa"))));
                Assert.Equal("Please enter a number first", await ToastAsync(() => ActivityHost.Tap(View("btn_ebay"))));
                Assert.Equal("Please enter a number first", await ToastAsync(() => ActivityHost.Tap(View("btn_bookScouter"))));
                await LookUpAsync(Book, "Field Guide to Sample Data");

                Assert.Equal("https://m.ebay.com/sch/i.html?_nkw=Field+Guide+to+Sample+Data++(PB)", await OutsideAsync(() => ActivityHost.Tap(View("btn_ebay"))));
                Assert.Equal("https://bookscouter.com/book/" + Book + "?type=sell", await OutsideAsync(() => ActivityHost.Tap(View("btn_bookScouter"))));

                ActivityHost.Tap(View("btn_keepa"));
                await UntilAsync(() => ActivityHost.Current is KeepaActivity);
                Assert.Equal("Keepa " + Book, Text("tvKeepaTitle"));
                var page = await PageAsync("keepaWebView");
                Assert.Equal(_servers.BaseUrl + "/#!product/1-" + Book, page.Url);
                Assert.Contains("id=\"!product/1-" + Book + "\"", page.Html);
            });
        }

        [Fact]
        public void The_product_image_opens_the_items_product_page()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal("https://www.amazon.com/gp/product/" + Book + "?ie=UTF8&at=", await OutsideAsync(() => ActivityHost.Tap(View("productImageView"))));
            });
        }
    }
}
