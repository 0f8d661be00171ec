// Stands in for Android.Content.Intent: what to start (an activity type, or an action with data) and the
// extras handed to it. The host starts the activity it names (Android.App.ActivityHost).
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001,
        GrantWriteUriPermission = 0x00000002,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraResults = "android.speech.extra.RESULTS";
        public const string ExtraPrompt = "android.speech.extra.PROMPT";
        public const string ExtraMaxResults = "android.speech.extra.MAX_RESULTS";
        public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
        public const string ExtraLanguage = "android.speech.extra.LANGUAGE";
        public const string ExtraLanguagePreference = "android.speech.extra.LANGUAGE_PREFERENCE";
        public const string ExtraSupportedLanguages = "android.speech.extra.SUPPORTED_LANGUAGES";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Component = other.Component;
            Flags = other.Flags;
            Type = other.Type;
            if (other.Extras != null)
                Extras = new Bundle(other.Extras);
        }

        /// <summary>The activity (or service, receiver) class it names, when it names one.</summary>
        public Type Component { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras { get; private set; }

        public ICollection<string> Categories { get; } = new List<string>();

        private Bundle Bundle => Extras ?? (Extras = new Bundle());

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>An explicit target in another package; the stand-in starts only the app's own activities (by type).</summary>
        public ComponentName TargetComponent { get; private set; }

        public Intent SetComponent(ComponentName component)
        {
            TargetComponent = component;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent SetClass(Context context, Type type)
        {
            Component = type;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, Java.IO.ISerializable value) => Put(name, value);
        public Intent PutExtras(Bundle extras)
        {
            Bundle.PutAll(extras);
            return this;
        }

        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            Bundle.Put(name, value);
            return this;
        }

        public bool HasExtra(string name) => Extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => Extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => Extras == null ? defaultValue : Extras.GetLong(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => Extras == null ? defaultValue : Extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => Extras == null ? defaultValue : Extras.GetFloat(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => Extras?.GetStringArray(name);
        public IList<string> GetStringArrayListExtra(string name) => Extras?.GetStringArrayList(name);
        public Bundle GetBundleExtra(string name) => Extras?.GetBundle(name);
        public Java.IO.ISerializable GetSerializableExtra(string name) => Extras?.GetSerializable(name);

        public void RemoveExtra(string name) => Extras?.Remove(name);

        /// <summary>The activity that would handle it: its named class, or for an action the host's browser/handler.</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) =>
            Component != null ? new ComponentName(Android.App.Application.AppPackageName, Component.FullName) : Action != null ? new ComponentName("android", Action) : null;

        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").Put(ExtraTitle, title).Put("android.intent.extra.INTENT", target);

        public static Intent GetVoiceDetailsIntent(Context context) => new Intent("android.speech.action.GET_LANGUAGE_DETAILS");

        public override string ToString() => $"Intent {{ act={Action} cmp={Component?.FullName} dat={Data} }}";
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string cls)
        {
            PackageName = package;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }
}
