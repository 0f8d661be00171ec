// Stands in for Android.Provider.Browser: the intent extra the app names.
namespace Android.Provider
{
    public static class Browser
    {
        public const string ExtraApplicationId = "com.android.browser.application_id";
    }
}
