// Stands in for AndroidX.AppCompat.App.AppCompatActivity: an activity with the support action bar.
using System;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ActionBar SupportActionBar { get; } = new ActionBar();

        public void SetSupportActionBar(Android.Views.View toolbar)
        {
        }

        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    /// <summary>Stands in for AndroidX.AppCompat.App.ActionBar: keeps its title and whether it shows.</summary>
    public class ActionBar : Android.App.ActionBar
    {
    }
}
