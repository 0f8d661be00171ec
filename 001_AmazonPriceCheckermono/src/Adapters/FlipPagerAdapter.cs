/*
 * Pages a fixed set of already built views in a ViewPager. InstantiateItem wraps the requested
 * position with a modulo: with 3 views, position 7 returns view 1, so positions past Count reuse
 * the same views. An empty set makes that modulo divide by zero. IsViewFromObject matches by
 * equality because the page object returned is the view itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using AndroidPageView = Android.Views.View;

namespace AmazonPriceChecker_mono.Adapters
{
    public class FlipPagerAdapter : PagerAdapter
    {
        public static int LOOPS_COUNT = 1000;
        private readonly IEnumerable<AndroidPageView> _items;

        public override int Count
        {
            // Count re-enumerates the sequence on each call.
            get { return _items.Count(); }
        }

        public FlipPagerAdapter(IEnumerable<AndroidPageView> items)
        {
            _items = items;
        }

        public override Boolean IsViewFromObject(AndroidPageView view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            position %= _items.Count();
            var pageView = _items.ElementAt(position);
            pageView.RequestLayout();
            return _items.ElementAt(position);
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {

        }

    }
}
