/*
 * Binds the repeat-scan settings rows of a RecyclerView, each row a RepeatScanItem. An item says
 * whether a later scan is enabled and which action it takes: play a voice, run a live scan in a
 * chosen country, or open a custom URL picked from a spinner. OnCreateViewHolder inflates
 * repeat_scan_item, builds a CustomViewHolder over the same Items list and asks it to attach its
 * listeners. OnBindViewHolder copies one item's values into that holder's switch, radio buttons
 * and spinner, and tags each control with the row position.
 */
using System;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Interface;
using Android.Views;
using Xamarin.Essentials;
using Android.Graphics;
using Android.OS;
using HtmlAgilityPack;
using Android.Widget;
using Java.Lang;

namespace AmazonPriceChecker_mono.Adapters
{
    public class RepeatScanAdapter : RecyclerView.Adapter
    {
        public RepeatScanAdapter(List<RepeatScanItem> items, List<string> linkList)
        {
            Items = items;
            LinkList = linkList;
        }

        public List<RepeatScanItem> Items { get; set; }
        /// <summary>
        /// Static, so each new adapter replaces the list seen through every instance.
        /// </summary>
        public static List<string> LinkList { get; set; }


        public override int ItemCount => Items.Count;

        /// <summary>
        /// Declared async void, so RecyclerView gets control back at the await while IgnoreChanges
        /// is still true.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var customHolder = holder as CustomViewHolder;
            // The flag is raised before any control is set from the item. It stays raised until
            // 400 ms after the last one, so every change made by this binding happens while it is
            // set.
            customHolder.IgnoreChanges = true;

            string scanNumStr = "";
            // Only two labels exist: position 0 reads as the 2nd scan and any other position as
            // the 3rd. For example, position 1 with scanning on gives "Action on the 3rd Scanning
            // is Enabled".
            if (position == 0)
            {
                scanNumStr = "2nd";
            }
            else
            {
                scanNumStr = "3rd";
            }

            var onOf = Items[position].IsScanEnabled ? "Enabled" : "Disabled";
            customHolder.tvScanLabel.Text = "Action on the " + scanNumStr + " Scanning is " + onOf;

            customHolder.switchScanEnbled.Checked = Items[position].IsScanEnabled;
            customHolder.SetActivity(Items[position].IsScanEnabled);

            customHolder.rbPlayVoice.Checked = Items[position].PlayVoice;

            customHolder.rbPerformScan.Checked = Items[position].PerformLiveScan;
            customHolder.SetCoutrySelectionActivty(Items[position].PerformLiveScan);

            customHolder.rbOpenUrl.Checked = Items[position].OpenCustomUrl;
            customHolder.SetUrlActivty(Items[position].OpenCustomUrl);



            var country = Items[position].SelectedCountry;

            // If the country matches none of the five, no country radio button is checked here.
            if (country == StaticHolder.SupportedCountry.UnitedStates)
            {
                customHolder.rbUsa.Checked = true;
            }
            else if (country == StaticHolder.SupportedCountry.UnitedKingdom)
            {
                customHolder.rbUK.Checked = true;
            }
            else if (country == StaticHolder.SupportedCountry.France)
            {
                customHolder.rbFrance.Checked = true;
            }
            else if (country == StaticHolder.SupportedCountry.Germany)
            {
                customHolder.rbGermany.Checked = true;
            }
            else if (country == StaticHolder.SupportedCountry.Canada)
            {
                customHolder.rbCanada.Checked = true;
            }

            customHolder.spCustomUrls.SetSelection(Items[position].CustomUrlIndex);

            customHolder.switchScanEnbled.Tag = position;

            customHolder.rbPlayVoice.Tag = position;

            customHolder.rbPerformScan.Tag = position;

            customHolder.rbOpenUrl.Tag = position;

            customHolder.rbUsa.Tag = position;
            customHolder.rbUK.Tag = position;
            customHolder.rbFrance.Tag = position;
            customHolder.rbGermany.Tag = position;
            customHolder.rbCanada.Tag = position;

            customHolder.spCustomUrls.Tag = position;

            await Task.Delay(400);

            customHolder.IgnoreChanges = false;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.repeat_scan_item, parent, false);

            var holder = new CustomViewHolder(itemView, Items);
            holder.SetClickListener();


            return holder;
        }  
    }
}
