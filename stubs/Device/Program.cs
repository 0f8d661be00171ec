// Stands in for the phone (DESIGN.md §4): the host that starts the app (its [Application] class, then its launcher
// activity), runs its UI thread, shows its screen as text and hands it the user's input. One command a line on
// standard input; the screen is printed after each:
//   dotnet run --project stubs/Device -- [--data <folder>] [--servers]
//   screen | tap <id> [<row> <cell>] | type <id> <text> (<id>#n: the n-th view with that id) | key <keycode> | scan <digits>
//   item <list-id> <n> | hold <list-id> <n> | dialog <button text> | back | menu <item>
//   start <ActivityName> [extra=value ...] | say <phrase> | camera <text> | pref <file> <key> <value>
//   drag <id> <dx> <dy> | shake | ble <name> | ble-scan <digits> | watch <key> <message> | turbolister on|off | quit
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AmazonPriceChecker_mono;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Servers;

namespace Device
{
    public static class Program
    {
        /// <summary>The screen goes to standard output; what the app itself writes there goes to standard error, with its log.</summary>
        private static TextWriter Screen;

        private static int watchMessagesShown;

        public static int Main(string[] args)
        {
            Screen = Console.Out;
            Console.SetOut(Console.Error);
            string data = null;
            var servers = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--servers")
                    servers = true;
            }
            Application.DataFolder = Path.GetFullPath(data ?? Path.Combine(RepoRoot(), ".device"));
            LocalServers local = null;
            if (servers)
            {
                // The app's server setting is stored before the app starts, as a phone keeps it across runs.
                local = LocalServers.StartAsync().GetAwaiter().GetResult();
                PreferenceClass.ApplicationContext = Application.Context;
                PreferenceClass.ServerUrl = local.BaseUrl;
                Screen.WriteLine("servers: " + local.BaseUrl);
            }
            Looper.UnhandledException = ex => Screen.WriteLine("! " + ex);

            ActivityHost.StartApp(typeof(MainApplication).Assembly);
            ActivityHost.StartLauncher();
            Settle();
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Screen.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    Run(line);
                }
                catch (Exception ex)
                {
                    Screen.WriteLine("! " + ex.Message);
                    Console.Error.WriteLine(ex);
                }
                Settle();
                PrintScreen();
            }
            // The phone is switched off: the app's threads and the servers end with the process.
            System.Environment.Exit(0);
            return 0;
        }

        private static string RepoRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "AmazonPriceChecker_mono.sln")))
                    return dir.FullName;
            }
            return Directory.GetCurrentDirectory();
        }

        private static void Run(string line)
        {
            var parts = line.Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            var words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "screen":
                    break;
                case "tap":
                    // tap <table-id> <row> <cell>: a cell of a table's row (cells have no ids).
                    ActivityHost.Tap(words.Length == 3 ? ((ViewGroup)((ViewGroup)View(words[0])).GetChildAt(int.Parse(words[1]))).GetChildAt(int.Parse(words[2])) : View(arg));
                    break;
                case "type":
                    ActivityHost.TypeText(View(words.FirstOrDefault()), words.Length > 0 ? arg.Substring(words[0].Length).Trim() : "");
                    break;
                case "key":
                    ActivityHost.Key(Enum.Parse<Keycode>(arg, true));
                    break;
                case "scan":
                    ActivityHost.KeyText(arg);
                    break;
                case "item":
                    if (!(View(words[0]) is AdapterView list) || !ActivityHost.ClickItem(list, int.Parse(words[1])))
                        Screen.WriteLine("! no item " + arg);
                    break;
                case "hold":
                    if (!(View(words[0]) is AdapterView held) || !ActivityHost.HoldItem(held, int.Parse(words[1])))
                        Screen.WriteLine("! no item held " + arg);
                    break;
                case "dialog":
                    if (!ActivityHost.PressDialogButton(arg) && !(int.TryParse(arg, out var n) && ActivityHost.PressDialogItem(n)))
                        Screen.WriteLine("! no dialog button " + arg);
                    break;
                case "back":
                    ActivityHost.Back();
                    break;
                case "menu":
                    if (!ActivityHost.Menu(arg))
                        Screen.WriteLine("! no menu item " + arg);
                    break;
                case "start":
                    ActivityHost.StartActivity(words[0], words.Skip(1).Select(w => w.Split('=', 2))
                        .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
                    break;
                case "say":
                    if (!Android.Speech.SpeechRecognizer.Say(arg))
                        Screen.WriteLine("! nothing listens");
                    break;
                case "camera":
                    if (!Android.Gms.Vision.CameraSource.SupplyFrameText(arg))
                        Screen.WriteLine("! no camera runs");
                    break;
                case "pref":
                    SetPreference(words[0], words[1], string.Join(" ", words.Skip(2)));
                    break;
                case "turbolister":
                    Turbolister(arg == "on");
                    break;
                case "drag":
                    // A finger put on the view, moved by dx, dy (pixels) and lifted there.
                    var target = View(words[0]);
                    float x = target.Width / 2f, y = target.Height / 2f, dx = float.Parse(words[1]), dy = float.Parse(words[2]);
                    var now = System.Environment.TickCount;
                    target.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Down, x, y, 0));
                    target.DispatchTouchEvent(MotionEvent.Obtain(now, now + 50, MotionEventActions.Move, x + dx, y + dy, 0));
                    target.DispatchTouchEvent(MotionEvent.Obtain(now, now + 100, MotionEventActions.Up, x + dx, y + dy, 0));
                    break;
                case "shake":
                    Android.Hardware.SensorManager.Shake();
                    break;
                case "ble":
                    // A BLE scanner with this name comes in range: one service whose characteristic sends the codes it scans.
                    BleAdapter.DevicesInRange.Add(new Plugin.BLE.Device(arg, new Plugin.BLE.Service(new Plugin.BLE.Characteristic())));
                    break;
                case "ble-scan":
                    foreach (var device in BleAdapter.DevicesInRange.OfType<Plugin.BLE.Device>())
                        foreach (var characteristic in device.Services.OfType<Plugin.BLE.Service>().SelectMany(s => s.Characteristics).OfType<Plugin.BLE.Characteristic>())
                            characteristic.Update(System.Text.Encoding.ASCII.GetBytes(arg));
                    break;
                case "watch":
                    // The watch app's message: a Msg (key and text) under the messages' path, as WearManager reads it.
                    var msg = new WearHelperLib.Msg { Key = words[0], Message = arg.Substring(words[0].Length).Trim() };
                    Android.Gms.Wearable.PairedWatch.SendMessage("MsgKey", System.Text.Encoding.ASCII.GetBytes(WearHelperLib.Extensions.Serialize(msg)));
                    break;
                default:
                    Screen.WriteLine("! unknown command " + parts[0]);
                    break;
            }
        }

        /// <summary>Turbolister on the user's computer: a hub client of the signed-in user that says whether it runs.</summary>
        private static WebApiLib.SignalR.HubClient computer;
        private static readonly System.Collections.Concurrent.ConcurrentQueue<string> computerGot = new System.Collections.Concurrent.ConcurrentQueue<string>();

        private static void Turbolister(bool run)
        {
            if (computer == null)
            {
                computer = new WebApiLib.SignalR.HubClient { OnNewMessage = computerGot.Enqueue };
                System.Threading.Tasks.Task.Run(() => computer.Initialize(PreferenceClass.UserID)).Wait();
            }
            var ping = new WebApiLib.SignalRClient.TurbolisterMessagingDetails
            {
                MsgType = WebApiLib.SignalRClient.TurbolisterMessagingType.Pinging,
                PingMessage = run ? WebApiLib.SignalRClient.PingMessage.TurbolisterRun : WebApiLib.SignalRClient.PingMessage.TurbolisterNotRun,
            };
            computer.SendMessage(Newtonsoft.Json.JsonConvert.SerializeObject(new WebApiLib.SignalRClient.MessagingDetails
            {
                MessageType = WebApiLib.SignalRClient.MessageType.TurbolisterMessaging,
                TurbolisterMobileMessages = ping,
            }));
        }

        private static View View(string id)
        {
            // "<id>#n": the n-th view with that id on the screen, for rows that repeat their ids; "parent/child": a
            // view inside another (the boxes of a DoubleEditBox).
            var slash = id.LastIndexOf('/');
            var at = id.LastIndexOf('#');
            var view = slash > 0 ? View(id.Substring(0, slash)).FindViewById(Application.Context.Resources.GetIdentifier(id.Substring(slash + 1), "id", null))
                : at < 0 ? ActivityHost.FindView(id) : Nth(ActivityHost.TopView, ActivityHost.FindView(id.Substring(0, at))?.Id, int.Parse(id.Substring(at + 1)));
            return view ?? throw new ArgumentException("no view " + id + " on the screen");
        }

        private static View Nth(View view, int? id, int n)
        {
            var found = new List<View>();
            void Walk(View v)
            {
                if (v.Id == id)
                    found.Add(v);
                for (int i = 0; v is ViewGroup g && i < g.ChildCount; i++)
                    Walk(g.GetChildAt(i));
            }
            if (view != null && id != null)
                Walk(view);
            return n >= 1 && n <= found.Count ? found[n - 1] : null;
        }

        private static Plugin.BLE.Adapter BleAdapter => (Plugin.BLE.Adapter)Plugin.BLE.CrossBluetoothLE.Current.Adapter;

        /// <summary>Stores a value as the type already stored under the key; a new key takes true/false as a flag, digits as a number.</summary>
        private static void SetPreference(string file, string key, string value)
        {
            var prefs = Application.Context.GetSharedPreferences(file, Android.Content.FileCreationMode.Private);
            var editor = prefs.Edit();
            bool Is<T>(Func<T> get)
            {
                try
                {
                    get();
                    return true;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            var known = prefs.Contains(key);
            if ((known ? Is(() => prefs.GetBoolean(key, false)) : value == "true" || value == "false"))
                editor.PutBoolean(key, bool.Parse(value));
            else if (known ? Is(() => prefs.GetInt(key, 0)) : int.TryParse(value, out _))
                editor.PutInt(key, int.Parse(value));
            else if (known && Is(() => prefs.GetFloat(key, 0)))
                editor.PutFloat(key, float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            else
                editor.PutString(key, value);
            editor.Commit();
        }

        /// <summary>
        /// Runs the UI thread until the app is idle: nothing run on it and no thread-pool thread busy for a while
        /// (a lookup's server call, a background save), at most a minute.
        /// </summary>
        private static void Settle()
        {
            var clock = Stopwatch.StartNew();
            var quietSince = 0L;
            while (clock.ElapsedMilliseconds < 60000)
            {
                ThreadPool.GetAvailableThreads(out var free, out _);
                ThreadPool.GetMaxThreads(out var max, out _);
                if (Looper.MainLooper.PumpFor(20) > 0 || free < max)
                    quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= 300)
                    break;
            }
        }

        private static void PrintScreen()
        {
            var activity = ActivityHost.Current;
            Screen.WriteLine("== " + (activity?.GetType().Name ?? "(no activity)"));
            if (activity != null)
                Print(activity.Window.DecorView);
            foreach (var dialog in ActivityHost.Dialogs)
            {
                var alert = dialog as AlertDialog;
                Screen.WriteLine("-- dialog " + Quote(dialog.Title) + (alert?.Message != null ? " " + Quote(alert.Message) : "")
                                  + (alert != null ? string.Concat(alert.ButtonTexts.Select(b => " [" + b + "]")) : ""));
                if (alert != null)
                    foreach (var (text, i) in alert.ItemTexts.Select((t, i) => (t, i)))
                        Screen.WriteLine("   " + i + ": " + text);
                Print(dialog.Window.DecorView);
            }
            foreach (var popup in ActivityHost.Popups)
            {
                if (popup is PopupMenu menu)
                    Screen.WriteLine("-- menu " + string.Join(" | ", ((Android.Views.Menu)menu.Menu).Items.Where(i => i.IsVisible).Select(i => i.TitleFormatted)));
                else if (popup is PopupWindow window && window.ContentView != null)
                {
                    Screen.WriteLine("-- popup");
                    Print(window.ContentView);
                }
            }
            foreach (var toast in ActivityHost.TakeToasts())
                Screen.WriteLine("-- toast " + Quote(toast));
            foreach (var intent in ActivityHost.OutsideIntents.Skip(outsideShown))
            {
                Screen.WriteLine("-- outside " + intent.Action + " " + intent.DataString);
                // An e-mail (in a chooser): its address, subject and attached file(s).
                var mail = intent.Extras?.Get("android.intent.extra.INTENT") as Android.Content.Intent ?? intent;
                var file = mail.Extras?.Get(Android.Content.Intent.ExtraStream);
                if (mail.HasExtra(Android.Content.Intent.ExtraEmail))
                    Screen.WriteLine("   " + mail.Action + " to " + Quote(string.Join(",", mail.GetStringArrayExtra(Android.Content.Intent.ExtraEmail) ?? new string[0]))
                                     + " subject " + Quote(mail.GetStringExtra(Android.Content.Intent.ExtraSubject)) + " file " + (file is System.Collections.IEnumerable files && !(file is string) ? string.Join(" ", files.Cast<object>()) : file));
            }
            outsideShown = ActivityHost.OutsideIntents.Count;
            while (computerGot.TryDequeue(out var message))
                Screen.WriteLine("-- computer got " + message);
            // What the phone sent the paired watch since the last command: each message's key and text; for data, its kind (and a product's title and decision).
            var sent = Android.Gms.Wearable.PairedWatch.Messages;
            foreach (var m in sent.Skip(watchMessagesShown))
            {
                var msg = WearHelperLib.Extensions.Deserialize<WearHelperLib.Msg>(System.Text.Encoding.ASCII.GetString(m.Value));
                var text = Quote(msg.Message);
                if (msg.Key == WearHelperLib.WearManager.Phone_Data)
                {
                    var data = WearHelperLib.Extensions.Deserialize<WearHelperLib.WearIncomingMessage>(msg.Message);
                    text = ((WearHelperLib.IncomingMessageType)data.Code).ToString();
                    if (data.Code == (int)WearHelperLib.IncomingMessageType.ProductData)
                    {
                        var product = WearHelperLib.Extensions.Deserialize<WearHelperLib.ProductData>(data.Data);
                        text += " " + Quote(product.Title) + " " + Quote(product.Decision);
                    }
                }
                Screen.WriteLine("-- watch " + msg.Key + " " + text);
            }
            watchMessagesShown = sent.Count;
        }

        private static int outsideShown;

        /// <summary>The visible views that have an id or show text, one a line; a table row as one line of its cells.</summary>
        private static void Print(View view)
        {
            // A view moved a whole screen to the side (a sliding panel put away) is off the screen.
            if (view.Visibility != ViewStates.Visible || Math.Abs(view.TranslationX) >= Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels)
                return;
            var id = ActivityHost.IdName(view);
            var line = new List<string> { id ?? "-", view.GetType().Name };
            if (view is TableRow row)
            {
                var cells = Enumerable.Range(0, row.ChildCount).Select(row.GetChildAt).Where(c => c.Visibility == ViewStates.Visible).Select(Text).ToList();
                if (cells.All(string.IsNullOrEmpty))
                    return;
                Screen.WriteLine(string.Join(" ", line) + " | " + string.Join(" | ", cells));
                return;
            }
            if (view is TextView text && !string.IsNullOrEmpty(text.Text))
                line.Add(Quote(text.Text));
            else if (view is TextView hinted && !string.IsNullOrEmpty(hinted.Hint))
                line.Add("hint " + Quote(hinted.Hint));
            if (view is ImageView image && image.Drawable?.ResourceName != null)
                line.Add("src=" + image.Drawable.ResourceName.Substring(image.Drawable.ResourceName.LastIndexOf('/') + 1));
            if (view is Android.Webkit.WebView web && web.Url != null)
                line.Add(web.Url + " " + Quote(web.Title));
            if (view is ICheckable checkable)
                line.Add(checkable.Checked ? "[x]" : "[ ]");
            if (!view.Enabled)
                line.Add("disabled");
            if (view.Background is ColorDrawable colour)
                line.Add("bg=#" + colour.Color.ToArgb().ToString("X8"));
            // A chart: each series by its axis, with its first and last (dated) points.
            if (view is OxyPlot.Xamarin.Android.PlotView plot && plot.Model != null)
                foreach (var series in plot.Model.Series.OfType<OxyPlot.Series.DataPointSeries>().Where(s => s.Points.Count > 0))
                    line.Add("| " + series.YAxisKey + " " + series.Points.Count + " points " + Point(series.Points[0]) + " .. " + Point(series.Points[^1]));
            var group = view as ViewGroup;
            if (view is AdapterView list)
            {
                list.EnsureItemViews();
                Screen.WriteLine(string.Join(" ", line) + " (" + list.Count + " items)");
                for (int i = 0; i < list.Count; i++)
                    Screen.WriteLine("   " + i + ": " + (!(list is AbsSpinner) && list.GetChildAt(i) is View item ? Text(item) : list.GetItemAtPosition(i)?.ToString())
                                      + (list.RawAdapter is IListAdapter adapter && !adapter.IsEnabled(i) ? " (disabled)" : "")
                                      + (list is AbsSpinner && list.SelectedItemPosition == i ? " (selected)" : ""));
                return;
            }
            if (group == null ? id != null || line.Count > 2 : id != null && line.Count > 2)
                Screen.WriteLine(string.Join(" ", line));
            for (int i = 0; i < (group?.ChildCount ?? 0); i++)
                Print(group.GetChildAt(i));
        }

        /// <summary>The texts a view shows, its own or its children's.</summary>
        private static string Text(View view)
        {
            if (view is TextView t)
                return t.Text;
            if (view is ViewGroup g)
                return string.Join(" ", Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt)
                    .Where(c => c.Visibility == ViewStates.Visible).Select(Text).Where(s => s.Length > 0));
            return "";
        }

        private static string Point(OxyPlot.DataPoint p) => OxyPlot.Axes.DateTimeAxis.ToDateTime(p.X).ToString("yyyy-MM-dd") + " " + p.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);

        private static string Quote(string s) => s == null ? "\"\"" : "\"" + s.Replace("\n", "\\n") + "\"";
    }
}
