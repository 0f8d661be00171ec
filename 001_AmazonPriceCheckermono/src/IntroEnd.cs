/*
 * Shows the last page of the intro sequence. Close ends the activity. Next hands off to
 * IntroManager for any later page. A checkbox shows PreferenceClass.DontDisplayIntro and writes
 * changes back to it.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using WebApiLib;
using Interface;
using Android.Content.PM;
using Android.Content;
using Android.Net;
using Java.IO;
using Android.Runtime;
using Java.Security;

namespace AmazonPriceChecker_mono
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait)]
	public class IntroEnd : BaseActivity, View.IOnClickListener
	{
		Button next;
		Button close;
		Button email;
		CheckBox display;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.intro_end);

			next = (Button)FindViewById(Resource.Id.finalNextButton);
			close = (Button)FindViewById(Resource.Id.finalCloseButton);
			email = (Button)FindViewById(Resource.Id.finalEmailButton);

			next.SetOnClickListener(this);
			close.SetOnClickListener(this);
			email.Click += EmailTutorial;

			display = (CheckBox)FindViewById(Resource.Id.introCheckBox);

			// The checkbox starts from the stored preference and writes every change back at once,
			// so there is no separate save step.
			display.Checked = PreferenceClass.DontDisplayIntro;
			display.CheckedChange += delegate
			{
				PreferenceClass.DontDisplayIntro = display.Checked;
			};

			// Next is hidden when IntroManager has no later page to move to.
			if (!IntroManager.HasNext())
			{
				next.Visibility = ViewStates.Gone;
			}
		}

		private void EmailTutorial(object sender, EventArgs e)
		{
		}

		void UIHandleDownloadFinish(bool st, string output)
		{
		}

		public void OnClick(View v)
		{
			int i = v.Id;

			if (i == Resource.Id.finalCloseButton)
			{
				Finish();
				return;
			}
			else if (i == Resource.Id.finalNextButton)
			{
				// ShowNext starts the next registered page and finishes this one.
				IntroManager.ShowNext(this);
				return;
			}

		}
	}
}
