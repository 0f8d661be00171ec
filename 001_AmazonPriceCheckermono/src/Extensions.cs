using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The app's shared helpers for screens: alerts, toasts, links, e-mail, colours, fonts,
    /// timers, outlets and fire-and-forget tasks.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Shows a dialog with the message; OK runs okMethod, Cancel (when shown) runs
        /// cancelMethod, and closeMethod runs once the dialog is gone, whichever button closed it.
        /// </summary>
        public static void ShowAlert(this Activity act, string message, string title = "", Action okMethod = null, bool showCancel = false,
            Action cancelMethod = null, Action closeMethod = null, View customView = null, string okText = "OK", string cancelText = "Cancel")
        {
            if (act == null) return;
            act.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(act);
                if (!string.IsNullOrEmpty(title))
                    builder.SetTitle(title);
                if (!string.IsNullOrEmpty(message))
                    builder.SetMessage(message);
                if (customView != null)
                    builder.SetView(customView);
                builder.SetCancelable(false);
                builder.SetPositiveButton(okText, (s, e) => okMethod?.Invoke());
                if (showCancel)
                    builder.SetNegativeButton(cancelText, (s, e) => cancelMethod?.Invoke());
                var dialog = builder.Create();
                if (closeMethod != null)
                    dialog.DismissEvent += (s, e) => closeMethod();
                dialog.Show();
            });
        }

        /// <summary>
        /// A question with OK and Cancel; OK runs okMethod.
        /// </summary>
        public static void ShowAlert(this Activity act, string message, Action okMethod)
        {
            act.ShowAlert(message, string.Empty, okMethod, true);
        }

        public static void ShowToast(this Activity act, string message)
        {
            if (act == null || string.IsNullOrEmpty(message)) return;
            act.RunOnUiThread(() => Toast.MakeText(act, message, ToastLength.Long).Show());
        }

        /// <summary>
        /// Opens the page in the app's browser screen (CamelWebViewActivity, as MenuActivity's own
        /// OpenUrl does), or in the phone's browser when the
        /// internal browser is turned off or the caller asks for the external one.
        /// </summary>
        public static void OpenUrl(this Activity act, string url, string title, string id = null, bool forceToExternalBrowser = false)
        {
            if (string.IsNullOrEmpty(url)) return;
            if (PreferenceClass.InternalBrowser && !forceToExternalBrowser)
            {
                var intent = new Intent(act, typeof(CamelWebViewActivity));
                intent.PutExtra("url", url);
                intent.PutExtra("title", title);
                if (id != null)
                    intent.PutExtra("id", id);
                act.StartActivity(intent);
            }
            else
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                if (intent.ResolveActivity(act.PackageManager) != null)
                    act.StartActivity(intent);
                else
                    Toast.MakeText(act, "Can not open an Internet browser. Please try later", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Hands an e-mail to the phone's mail app, with the file behind attachment when given.
        /// </summary>
        /// <summary>
        /// Opens the address in the phone's browser, whatever the internal-browser setting.
        /// </summary>
        public static void OpenWebBrowser(this Activity act, string url)
        {
            act.OpenUrl(url, string.Empty, forceToExternalBrowser: true);
        }

        /// <summary>
        /// Keeps the field's input class and asks the keyboard for no suggestions; only the
        /// keyboard type changes, not which characters the field accepts.
        /// </summary>
        public static void SetNewInputType(this EditText editText)
        {
            editText?.SetRawInputType(editText.InputType | Android.Text.InputTypes.TextFlagNoSuggestions);
        }

        public static void SetNewInputType(this Activity act, EditText editText)
        {
            editText.SetNewInputType();
        }

        /// <summary>
        /// The value's display text (its Description).
        /// </summary>
        public static string GetAttributeValue<TEnum>(this Context context, TEnum value) where TEnum : struct
        {
            return value.DescriptionAttr();
        }

        public static void SendEmail(this Activity act, string address, string body, string subject, Android.Net.Uri attachment = null)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType(attachment != null ? "application/octet-stream" : "message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new[] { address ?? string.Empty });
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, body);
            if (attachment != null)
            {
                intent.PutExtra(Intent.ExtraStream, attachment);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            }
            act.StartActivity(Intent.CreateChooser(intent, "Send email"));
        }

        public static Color GetColorFromResource(this Context context, int colorId)
        {
            return new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, colorId));
        }

        /// <summary>
        /// Runs the task without waiting for it; a failure is reported instead of being lost.
        /// </summary>
        public static void DoNotAwaitAndHandleError(this Task task,
            [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            task?.ContinueWith(t => StaticHolder.ReportCrash("DoNotAwaitAndHandleError: " + caller, t.Exception?.GetBaseException()),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Runs the action once on the UI thread after the given seconds; the returned timer can
        /// be stopped before then.
        /// </summary>
        public static Timer InvokeAfterSec(this Activity act, double seconds, Action action)
        {
            var timer = new Timer(seconds * 1000) { AutoReset = false };
            timer.Elapsed += (s, e) =>
            {
                timer.Dispose();
                act.RunOnUiThread(action);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// As InvokeAfterSec, in minutes; with onUiThread false the action runs on the timer's
        /// thread.
        /// </summary>
        public static Timer InvokeAfterMin(this Activity act, double minutes, Action action, bool onUiThread = true)
        {
            if (onUiThread)
                return act.InvokeAfterSec(minutes * 60, action);
            var timer = new Timer(minutes * 60 * 1000) { AutoReset = false };
            timer.Elapsed += (s, e) =>
            {
                timer.Dispose();
                action();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Fills each [Outlet] property with the view whose id has the property's name.
        /// </summary>
        public static void LocateOutlets(this Activity act)
        {
            var properties = act.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.CanWrite && p.GetCustomAttribute<OutletAttribute>() != null);
            foreach (var property in properties)
            {
                var idField = typeof(Resource.Id).GetField(property.Name, BindingFlags.Public | BindingFlags.Static);
                if (idField == null) continue;
                var view = act.FindViewById((int)idField.GetValue(null));
                if (view != null && property.PropertyType.IsInstanceOfType(view))
                    property.SetValue(act, view);
            }
        }

        /// <summary>
        /// The price table's text size: the user's chosen price font size, or the screen's
        /// default one for tables that keep a fixed size.
        /// </summary>
        public static float GetTableCellFontSize(this Activity act, bool hasDynamicFontSize)
        {
            return hasDynamicFontSize ? PreferenceClass.PriceFontSize : PreferenceClass.DefaultPriceFontSize;
        }

        public static void SetTableCellFonts(this Activity act, TextView textView, bool hasDynamicFontSize)
        {
            textView.SetTextSize(ComplexUnitType.Dip, act.GetTableCellFontSize(hasDynamicFontSize));
            textView.SetCustomFont("fonts/Arial-Bold.ttf", false);
        }

        /// <summary>
        /// Sets the font from the app's assets; keepStyle keeps the view's bold/italic style. A
        /// font the assets lack leaves the view's font as it is.
        /// </summary>
        public static void SetCustomFont(this TextView textView, string fontPath, bool keepStyle = true)
        {
            if (textView == null) return;
            try
            {
                var typeface = Typeface.CreateFromAsset(textView.Context.Assets, fontPath);
                if (keepStyle && textView.Typeface != null)
                    textView.SetTypeface(typeface, textView.Typeface.Style);
                else
                    textView.Typeface = typeface;
            }
            catch (Exception)
            {
            }
        }

        public static string WithThousandSeparator(this ulong num)
        {
            return ItemReturnInfo.WithThousandSeparator(num);
        }

        /// <summary>
        /// Every sound the app can play, in the order of AudioFilesType, with its description.
        /// </summary>
        public static List<EnumModel<AudioFilesType>> GetAudioSoundList(this Context context)
        {
            return Enum.GetValues(typeof(AudioFilesType)).Cast<AudioFilesType>()
                .Select(v => new EnumModel<AudioFilesType>(v, v.DescriptionAttr()))
                .Where(m => !string.IsNullOrEmpty(m.Description))
                .ToList();
        }
    }

    /// <summary>
    /// Marks a view property that LocateOutlets fills from the view of the same id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a field that refers to a screen or view owned elsewhere (kept for readers; it has
    /// no effect on the reference).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class WeakAttribute : Attribute
    {
    }

    /// <summary>
    /// An enum value with its description, as lists and spinners show it.
    /// </summary>
    public class EnumModel<T> where T : struct
    {
        public EnumModel(T value, string description)
        {
            Value = value;
            Description = description;
        }

        public T Value { get; set; }
        public string Description { get; set; }

        public override string ToString() => Description;
    }
}
