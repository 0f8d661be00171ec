/*
 * Lists the triggers of the category held in TriggerManager.Current and opens
 * DetailTriggerActivity to edit a tapped trigger or create a new one.
 * TriggerManager.CurrentTrigger is set to the tapped row before an edit and cleared before a new
 * one. The screen closes in OnStart when no category is current. It rebinds the trigger list on
 * every start, so changes made on the detail screen show up.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Interface.Models;
using System.Collections.Generic;
using System;
using Android.Views;

#pragma warning disable 618

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Trigger List" , ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = true)]
    public class CategoryActivity : BaseActivity
    {
        #region Fields
        TextView categoryName, newTrigger;
        ListView list;
        TriggerBinder binder;

        ImageView icon;
        #endregion
        /// <summary>
        /// Request code shared by both launches of the detail screen and checked in
        /// OnActivityResult.
        /// </summary>
        public const int TriggerDetails = 1;
        
        #region Override Event Handlers
        // Lifecycle
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set the layout
            SetContentView(Resource.Layout.trigger_list);
            newTrigger = FindViewById<TextView>(Resource.Id.new_trigger);
            list = FindViewById<ListView>(Resource.Id.TriggerList);
            categoryName = FindViewById<TextView>(Resource.Id.activity_title);

            // Handlers are wired only when a category exists; without one, OnStart finishes the
            // activity.
            if (TriggerManager.Current != null)
            {
                list.ItemClick += OnItemClick;
                newTrigger.Click += OnNewTriggerClick;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (TriggerManager.Current == null)
            {
                Finish();
                return;
            }

            // Items is set again on each start because the binder keeps its own copy of the list.
            // The first start creates the adapter, and later starts refresh it.
            if (binder == null)
            {
                binder = new TriggerBinder(this);
                binder.Items = TriggerManager.Current.Triggers;
                list.Adapter = binder;
            }
            else
            {
                binder.Items = TriggerManager.Current.Triggers;
                binder.NotifyDataSetChanged();
            }

            categoryName.Text = TriggerManager.Current.Name;
        }
        #endregion

        #region OnClick Events
        void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            TriggerManager.CurrentTrigger = TriggerManager.Current.Triggers[e.Position];
            Intent intent = new Intent(this.ApplicationContext, typeof(DetailTriggerActivity));
            StartActivityForResult(intent, TriggerDetails);
        }

        void OnNewTriggerClick(object sender, EventArgs e)
        {
            Intent intent = new Intent(this.ApplicationContext, typeof(DetailTriggerActivity));
            TriggerManager.CurrentTrigger = null;
            StartActivityForResult(intent, TriggerDetails);
        }

        #endregion

        #region Activity Callbacks
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result from the detail screen clears the selected trigger and reattaches
            // the adapter; other results leave both as they are.
            if (resultCode == Result.Ok)
            {
                if (requestCode == TriggerDetails)
                {
                    TriggerManager.CurrentTrigger = null;
                    list.Adapter = binder;
                }
            }
        }
        #endregion
    }
}
