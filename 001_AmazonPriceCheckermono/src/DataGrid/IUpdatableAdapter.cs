/*
 * Contract for an adapter whose items can be replaced wholesale with a new list of T.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Activities;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.DataGrid
{
    public interface IUpdatableAdapter<T>
    {
        void UpdateList(List<T> list);
    }
}
