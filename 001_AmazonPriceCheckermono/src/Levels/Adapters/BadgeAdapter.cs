/*
 * Feeds the level badge list to a sticky-header list view, one row per badge taken from
 * LevelConfiguration.Badges by position. Each row shows a badge image, name, level label and scan
 * threshold, coloured as active or inactive against the current level. The header for each row is
 * keyed by the badge's LevelType value. Row and header views are recycled through a ViewHolder
 * stored in the view's Tag, so every styling property is set again on each bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Levels.Models;
using AmazonPriceChecker_mono.Levels.Theme;
using Interface;

namespace AmazonPriceChecker_mono.Levels.Adapters
{
    public class BadgeAdapter : BaseAdapter<string> , StickyListHeaders.IStickyListHeadersAdapter
    {
        readonly Context context;
        readonly List<Badge> badgeList;

        readonly LayoutInflater inflater;

        /// <summary>
        /// Index of the highest reached badge; rows at or below it are drawn as active.
        /// </summary>
        int currentLevel;

        public BadgeAdapter ( Context context, int currentLevel )
        {
            this.context = context;
            badgeList = LevelConfiguration.Badges;       
            inflater = LayoutInflater.From ( context );
            this.currentLevel = currentLevel;
        }
        
        public override int Count => badgeList.Count;

        public override string this [ int position ] => badgeList[ position ].Name;

        public override long GetItemId(int position) => position;

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and come back with a
        /// recycled view.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public ImageView imgBadge;
            public TextView tvName;
            public TextView tvLevel;
            public TextView tvScanCount;
            public LinearLayout layoutBadge;            
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if(convertView == null)
            {
                holder = new ViewHolder ();               
                var vw = inflater.Inflate ( 2131492903, parent , false );
                // The row handed back to the list is this inner layout, so the holder is tagged on
                // it and later recycled views carry it back.
                convertView = vw.FindViewById<LinearLayout>(2131296939);                

                holder.imgBadge = convertView.FindViewById<ImageView> ( 2131296811 );
                holder.tvName = convertView.FindViewById<TextView> ( 2131297682 );
                holder.tvLevel = convertView.FindViewById<TextView> ( 2131297659 );
                holder.tvScanCount = convertView.FindViewById<TextView> ( 2131297712 );
                holder.layoutBadge = convertView.FindViewById<LinearLayout> ( 2131296931 );
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            
            var badge = badgeList [ position ];

            holder.imgBadge.SetImageDrawable(BadgeStyle.GetBadgeImage(context, badge.LevelType));

            
            // With currentLevel 2, positions 0 to 2 (Rookie, Copper, Bronze) are active and the
            // rest inactive; both branches set the background and all three colours so a recycled
            // row keeps no earlier styling.
            if ( currentLevel >= position )
            {
                var bgActive = BadgeStyle.GetActiveBadgeBackground (badge.LevelType);

                holder.layoutBadge.Background = bgActive;
                holder.tvName.SetTextColor ( BadgeStyle.ActiveTextColor );
                holder.tvLevel.SetTextColor ( BadgeStyle.ActiveTextColor );
                holder.tvScanCount.SetTextColor ( BadgeStyle.ActiveTextColor2 );
            }
            else
            {
                var bgInactive = BadgeStyle.GetInactiveBadgeBackground ();
                holder.layoutBadge.Background = bgInactive;
                holder.tvName.SetTextColor ( BadgeStyle.InactiveTextColor );
                holder.tvLevel.SetTextColor ( BadgeStyle.InactiveTextColor );
                holder.tvScanCount.SetTextColor ( BadgeStyle.InactiveTextColor2 );
            }

            holder.tvName.Text = StaticHolder.DescriptionAttr ( badge.LevelType );
            // Position 0 gets a fixed label and others read e.g. "LEVEL 3" after upper-casing;
            // text size is set in both branches for the same recycling reason.
            if ( position == 0 )
            {
                holder.tvLevel.Text = "Just Launched";
                holder.tvLevel.SetTextSize ( ComplexUnitType.Sp , 20f );
            }
            else
            {
                holder.tvLevel.Text = string.Format ( "Level {0}" , position ).ToUpper ();
                holder.tvLevel.SetTextSize ( ComplexUnitType.Sp , 22f );
            }
            
            // The n0 format adds group separators and no decimals, so 10000 shows as "10,000
            // Scans" under a culture that groups with commas.
            holder.tvScanCount.Text = string.Format ( "{0:n0} Scans" , badge.ScanCount );
            

            return convertView;
        }

        /// <summary>
        /// Header views use their own layout and only fill tvName, with the upper-cased level
        /// description.
        /// </summary>
        public View GetHeaderView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                
                convertView = inflater.Inflate(2131492902, parent, false);
                holder.tvName = convertView.FindViewById<TextView>(2131297638);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            var badge = badgeList[ position ];

            holder.tvName.Text = StaticHolder.DescriptionAttr(badge.LevelType).ToUpper();

            return convertView;
        }

        /// <summary>
        /// Rows with the same LevelType share a header; every badge in the configured list has a
        /// distinct LevelType, so each row gets its own header.
        /// </summary>
        public long GetHeaderId(int position)
        {
            return (int) (badgeList[ position ].LevelType);
        }

        /// <summary>
        /// Section labels are the upper-cased non-empty LevelType descriptions, wrapped as Java
        /// strings for the list's index.
        /// </summary>
        public Java.Lang.Object [] GetSections ()
        {
            var list = EnumHelper.GetAsStrings<LevelType> ();

            var sections = list.Select (s => new Java.Lang.String (s.ToUpper ())).ToArray ();

            return sections;
        }
    }
}
