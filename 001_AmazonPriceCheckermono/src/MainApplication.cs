/*
 * Application subclass that registers itself for activity lifecycle callbacks, keeps the
 * CurrentActivity plugin pointed at the active activity, and tells a paired wearable about the
 * phone's state. A pause not followed by a resume within four seconds sends "Phone_Closed" and
 * sets a shared flag. The next resume clears that flag and asks the wear helper to resend its last
 * data. Destroying MainActivity also sends "Phone_Closed".
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AmazonPriceChecker_mono.Utils;
using CyvaNix.Controller;
using Interface;
using Plugin.CurrentActivity;
using WearHelperLib;

namespace AmazonPriceChecker_mono
{
    //You can specify additional application information in this attribute
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
	    public bool IsInBackground { get; set; }
	    public bool IsWatchNotifiedAboutBackground { get; set; }
	    
	    
	    public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            RegisterActivityLifecycleCallbacks(this);

            
			// StaticHolder.Engine is assigned here, before any activity has been created.
			StaticHolder.Engine = new DataLog();
        }

		public override void OnTerminate()
		{
			base.OnTerminate();

			UnregisterActivityLifecycleCallbacks(this);
		}
        //Event Handler On Activity Created
        public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }
                                    		
		public async void OnActivityDestroyed(Activity activity)
		{
			// close app
			if (activity is MainActivity)
			{
				if(WearManager.Instance != null)
					await WearManager.Instance.SendDataAsync(
					"Phone_Closed",
					"Phone_Closed, id: " + Guid.NewGuid().ToString());
			}
		}

		public async void OnActivityPaused(Activity activity)
		{
            try
            {
			    IsInBackground = true;

			    // IsInBackground acts as a debounce. Moving between activities pauses one and
			    // resumes the next within the delay, which resets the flag, so no message is sent.
			    await Task.Delay(4000);
			    
			    // Send to watch that phone app closed
			    if (IsInBackground)
			    {
				    // The flag is kept on StaticHolder so that OnActivityResumed can tell a close
				    // notice was sent.
				    StaticHolder.IsWatchNotifiedAboutBackground = true;
				    
				    if(WearManager.Instance != null)
					    await WearManager.Instance?.SendDataAsync(
					    "Phone_Closed",
					    "Phone_Closed, id: " + Guid.NewGuid().ToString());
			    }
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("OnActivityPaused:", e);
            }
		}
        
		// every time application is open, it sent active status to watch
		public async void OnActivityResumed(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
            
			IsInBackground = false;
			
			// Send to watch that phone app Active
			if (StaticHolder.IsWatchNotifiedAboutBackground) 
			{
				// The flag is cleared before resending, so each background notice triggers at most
				// one resend.
				StaticHolder.IsWatchNotifiedAboutBackground = false;
					
				if(WearSendDataHelper.Instance != null)
					await WearSendDataHelper.Instance.ResendLastData();
			}
		}
                                						
		public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState) { }
                                		
		public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }
                                		
		public void OnActivityStopped(Activity activity) { }
	}
}
