using Android.App;
using Android.Views;
using Android.Widget;
using System;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// Shows a list of results to pick from (title-search results, several items for one
    /// barcode, recognised texts): inside the given container, or as a dialog when there is none.
    /// The choice goes to the DisplayResult callback as its index; Cancel gives -1.
    /// </summary>
    public class MultipleItemsHelper<T> where T : BaseAdapter
    {
        private readonly Activity act;
        private readonly LinearLayout container;
        private readonly bool titleSearch;
        private readonly bool barcodeSearch;
        private View view;
        private TextView tvTitle;
        private ListView listView;
        private Dialog dialog;
        private Action<int, string> onSelected;
        private Action onCancel;
        private string caller = string.Empty;
        private string title = string.Empty;

        public bool isDisplayed { get; private set; }

        public MultipleItemsHelper(LinearLayout container, Activity act, bool _titleSearch = false, bool _barcodeSearch = false)
        {
            this.container = container;
            this.act = act;
            titleSearch = _titleSearch;
            barcodeSearch = _barcodeSearch;
        }

        public MultipleItemsHelper(Activity act, bool _titleSearch, bool _barcodeSearch = false)
            : this(act.FindViewById<LinearLayout>(Resource.Id.ShowMultipleContent), act, _titleSearch, _barcodeSearch)
        {
        }

        public void SetTitle(string title)
        {
            this.title = title ?? string.Empty;
            if (tvTitle != null)
                act.RunOnUiThread(() => tvTitle.Text = this.title);
        }

        /// <summary>
        /// Shows the adapter's items; a pick goes to onSelected, Cancel to onSelected with -1 and
        /// then to onCancel. The caller's line and member name go into the callback's report text.
        /// </summary>
        public void DisplayResult(T adapter, Action<int, string> onSelected, Action onCancel = null,
            [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            this.onSelected = onSelected;
            this.onCancel = onCancel;
            caller = $"{callerMemberName}:{lineNumber}";
            act.RunOnUiThread(() =>
            {
                EnsureView();
                tvTitle.Text = title;
                listView.Adapter = adapter;
                if (container != null)
                {
                    container.Visibility = ViewStates.Visible;
                }
                else if (dialog == null || !dialog.IsShowing)
                {
                    dialog = new AlertDialog.Builder(act).SetView(view).SetCancelable(false).Create();
                    dialog.Show();
                }
                isDisplayed = true;
            });
        }

        public void HideMultipleView()
        {
            isDisplayed = false;
            act.RunOnUiThread(() =>
            {
                if (container != null)
                {
                    container.RemoveAllViews();
                    container.Visibility = ViewStates.Gone;
                }
                // The next list is built afresh (a dismissed dialog still holds this one).
                view = null;
                dialog?.Dismiss();
                dialog = null;
            });
        }

        public void TvCancelMultipleResultsScreen_Click(object sender, EventArgs e)
        {
            Select(-1);
            onCancel?.Invoke();
        }

        private void EnsureView()
        {
            if (view != null) return;
            view = act.LayoutInflater.Inflate(Resource.Layout.multiple_items_view, null);
            tvTitle = view.FindViewById<TextView>(Resource.Id.tvMultipleResultsTitle);
            listView = view.FindViewById<ListView>(Resource.Id.lvMultipleResults);
            listView.ItemClick += (s, e) => Select(e.Position);
            view.FindViewById<TextView>(Resource.Id.tvCancelMultipleResultsScreen).Click += TvCancelMultipleResultsScreen_Click;
            if (container != null)
            {
                container.RemoveAllViews();
                container.AddView(view);
            }
        }

        private void Select(int index)
        {
            var count = listView?.Adapter?.Count ?? 0;
            // The callers put this text into their reports when an index does not fit their list.
            var extraMsg = $"{caller} titleSearch={titleSearch} barcodeSearch={barcodeSearch} count={count}";
            // A pick closes the picker, as Cancel's callers do.
            if (index >= 0)
                HideMultipleView();
            onSelected?.Invoke(index, extraMsg);
        }
    }
}
