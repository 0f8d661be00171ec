using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Activity = Android.App.Activity;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The base of the app's tests: the app started as the phone (stubs/Device) starts it: the local servers
    /// in-process with the server setting stored first, the device collection's phone storage (part 004 keeps its paths in static state) signed out,
    /// the [Application] class and the launcher on a pumped UI thread; the screen driven by view ids.
    /// </summary>
    [Collection("device")]
    public abstract class PhoneTest : IClassFixture<ServerFixture>, IDisposable
    {
        protected const string Book = "0306406152";
        protected const string Toy = "042100005264";
        /// <summary>A book its default trigger (the first, to rank 50,000) rejects: 0.77 profit at 8.99.</summary>
        protected const string Workbook = "123456789X";
        protected readonly ServerFixture _servers;
        protected readonly string _folder;
        protected readonly List<Exception> _crashes = new List<Exception>();

        /// <summary>True (the default): the phone has already shown this version's start-up screens (intro, What's New, update check), so the app starts on the screen a test drives.</summary>
        protected bool SeenStartUpScreens = true;

        protected PhoneTest(ServerFixture servers, DeviceFixture device)
        {
            _servers = servers;
            _folder = device.DataFolder;
            Application.DataFolder = _folder;
            PreferenceClass.ApplicationContext = Application.Context;
            PreferenceClass.IsLogIn = false;
            PreferenceClass.UserID = PreferenceClass.Password = "";
            // The Dashboard's "Do not show again" is ticked, so a signed-in start opens the main screen; a test may untick it.
            PreferenceClass.HideDashboardNextTime = true;
        }

        public virtual void Dispose()
        {
            ActivityHost.Reset();
            Looper.UnhandledException = null;
            TriggerManager.Instance.CategoryList.Clear();
            PreferenceClass.ApplicationContext = Application.Context;
        }

        /// <summary>Runs the body on the phone's UI thread; a crash of the app's UI work fails the test.</summary>
        protected void OnPhone(Func<Task> body)
        {
            UiThread.Run(body, 180000);
            Assert.Empty(_crashes);
        }

        /// <summary>Starts the app on this phone's storage (again, for a restart) and waits for its first screen.</summary>
        protected async Task<Activity> LaunchAsync()
        {
            ActivityHost.Reset();
            Application.DataFolder = _folder;
            PreferenceClass.ApplicationContext = Application.Context;
            PreferenceClass.ServerUrl = _servers.BaseUrl;
            if (SeenStartUpScreens)
            {
                PreferenceClass.DontDisplayIntro = true;
                PreferenceClass.WhatisNewVersion = typeof(MainApplication).Assembly.GetName().Version.ToString(3);
                PreferenceClass.LastCheckedDays = (int)(DateTime.Now - new DateTime(1973, 1, 1)).TotalDays;
            }
            Looper.UnhandledException = _crashes.Add;
            ActivityHost.StartApp(typeof(MainApplication).Assembly);
            ActivityHost.StartLauncher();
            await UntilAsync(() => ActivityHost.Current != null && !(ActivityHost.Current is SplashActivity));
            return ActivityHost.Current;
        }

        protected static async Task UntilAsync(Func<bool> done, int seconds = 60)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "the screen did not get there in time");
                await Task.Delay(20);
            }
        }

        /// <summary>The view with this id that the screen shows (a layout included twice holds an id twice), else the first.</summary>
        protected static View View(string id)
        {
            var first = ActivityHost.FindView(id) ?? throw new Xunit.Sdk.XunitException("no view " + id);
            return Shown(ActivityHost.TopView, first.Id) ?? first;
        }

        protected static View Shown(View view, int id)
        {
            if (view.Id == id && view.IsShown)
                return view;
            for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
            {
                var found = Shown(group.GetChildAt(i), id);
                if (found != null)
                    return found;
            }
            return null;
        }

        protected static string Text(string id) => ((TextView)View(id)).Text;

        /// <summary>The texts each item of a list shows (its visible text views' texts, space-separated), as the device prints them.</summary>
        protected static List<string> Rows(string listId)
        {
            var list = (AdapterView)View(listId);
            list.EnsureItemViews();
            return Enumerable.Range(0, list.Count).Select(i => Texts(list.GetChildAt(i))).ToList();
        }

        private static string Texts(View view) => view is TextView text ? text.Text ?? ""
            : view is ViewGroup group ? string.Join(" ", Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt)
                .Where(c => c.Visibility == ViewStates.Visible).Select(Texts).Where(t => t.Length > 0)) : "";

        protected static async Task<AlertDialog> AlertAsync()
        {
            await UntilAsync(() => ActivityHost.Dialogs.OfType<AlertDialog>().Any());
            return ActivityHost.Dialogs.OfType<AlertDialog>().Last();
        }

        /// <summary>The toast that the action makes the app show.</summary>
        protected static async Task<string> ToastAsync(Action act)
        {
            ActivityHost.TakeToasts();
            act();
            string toast = null;
            await UntilAsync(() => (toast = ActivityHost.TakeToasts().LastOrDefault()) != null);
            return toast;
        }

        /// <summary>Opens the main screen's menu (unless it is open) and taps the row.</summary>
        protected static async Task MenuRowAsync(MenuType row)
        {
            if (!(ActivityHost.Current is MenuActivity))
            {
                ActivityHost.Tap(View("ivMenu"));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
            }
            Assert.True(ActivityHost.ClickItem((ListView)View("list"), (int)row));
        }

        /// <summary>Opens the screen of a menu row.</summary>
        protected static async Task OpenFromMenuAsync<T>(MenuType row) where T : Activity
        {
            await MenuRowAsync(row);
            await UntilAsync(() => ActivityHost.Current is T);
        }

        protected async Task SignInAsync(string user = "seller@example.com", string password = "secret1")
        {
            Assert.IsType<LoginActivity>(await LaunchAsync());
            ActivityHost.TypeText(View("txtUser"), user);
            ActivityHost.TypeText(View("txtPassword"), password);
            ActivityHost.Tap(View("btnLogin"));
            await UntilAsync(() => ActivityHost.Current is MainActivity);
        }

        /// <summary>Types a barcode into the main screen's box, taps Go and waits for the item's title, rank, profit and decision.</summary>
        protected static async Task LookUpAsync(string barcode, string title)
        {
            ActivityHost.TypeText(View("textbox"), barcode);
            ActivityHost.Tap(View("btn_Go"));
            await UntilAsync(() => Text("txt_title").StartsWith(title) && Text("txt_saleRank") != "" && Text("tvBirdProfit") != "" && Decision() != "");
        }

        protected static string Decision() => Text("textView_Buy").Trim();

        protected static int DecisionColour() => ((Android.Graphics.Drawables.ColorDrawable)View("layoutIsBuyable").Background).Color.ToArgb();

        /// <summary>The colour of the trigger that decided the item shown.</summary>
        protected static int TriggerColour() => StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ItemResult.TriggerUsed.Color.ToArgb();
    }
}
