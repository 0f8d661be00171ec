/*
 * Shows the stored links in a single-choice list, marks the one whose position came in the
 * launching intent, and sends a tap back to the caller as a result before closing. An add button
 * opens another activity for a result, and a long press offers to delete a custom link. Both paths
 * re-read storage through the helper and re-mark the remembered link by its text, since its
 * position may shift. The adapter keeps no copy of the links and re-reads them on every access, so
 * notifying it is enough to show changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using Interface;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Displays a list of common links.
    /// </summary>
    [Activity]
    public class LinkListActivity : BaseActivity
    {
        #region Constants

        // Request code for adding a new link
        private const int ADD_LINK_REQUEST = 978;

        // Key for the position of the selected link
        public const string LINK_SELECTED_KEY = "selectedLink";

        /// <summary>
        /// Extra key under which OnBackPressed returns the icon index, sent only when a deletion
        /// has set that index to zero or more.
        /// </summary>
        public const string DEFAULT_ICON_INDEX = "DEFAULT_ICON_INDEX";

        #endregion

        #region Variables

        /// <summary>
        /// This list has all linkfile
        /// </summary>
        private ListView listView;

        /// <summary>
        /// Created in SetData and notified in RefreshListView, so RefreshListView relies on
        /// SetupList having run first.
        /// </summary>
        private LinkArray adapter;

        /// <summary>Adds new link.</summary>
        private Button btnAdd;

        /// <summary>
        /// Selected indes hold a position of an item that we should use as OVERALL default icon
        /// It is used if we have any sites links
        /// </summary>
        private int ShouldUpdateIconToIndex { get; set; } = -10;

        /// <summary>
        /// Index of the selected element in the list
        /// </summary>
        private int SelectedIndex;

        /// <summary />
        private string SelectedLink;
        #endregion

        /// <summary />
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.linklist);

            listView = FindViewById<ListView>(Resource.Id.listView);
            btnAdd = FindViewById<Button>(Resource.Id.btnAdd);

            // Must come after the FindViewById calls, since it styles btnAdd.
            SetThemeColor();

            btnAdd.Click += BtnAdd_Click;

            var linkList = CustomLinksHelper.GetLinkList();

            SelectedIndex = Intent.GetIntExtra(LINK_SELECTED_KEY, 0);
            // Falls back to the first link when the passed position is past the end; for example,
            // three links and position 5 give linkList[0]. The text is kept so the selection can
            // be found again after the list changes.
            SelectedLink = linkList.Count - 1 >= SelectedIndex ? linkList[SelectedIndex] : linkList[0];

            SetupList();
        }

        /// <summary />
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful add refreshes the list; a cancelled add leaves it as it is.
            if (resultCode == Result.Ok)
            {
                if (requestCode == ADD_LINK_REQUEST)
                {
                    RefreshListView();
                }
            }
        }

        private void SetThemeColor()
        {
            var color = ThemeHelper.GetMainThemeColor();

            BackgroundHelper.SetBackground(btnAdd, ThemeHelper.CreateColoredRect(color, 8f));
        }

        private void RefreshListView()
        {
            adapter.NotifyDataSetChanged();       // Refresh the list view
            var linksAvailable = CustomLinksHelper.GetLinkList();
            // Looks the remembered link up by text because an add or a delete can move it; IndexOf
            // yields -1 when it is absent.
            SelectedIndex = linksAvailable.IndexOf(SelectedLink);
            PreferenceClass.CurrentCommonLinkIndex = SelectedIndex;
            listView.SetItemChecked(SelectedIndex, true);
        }

        private void BtnAdd_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(AddCustomLinkActivity));
            // The request code lets OnActivityResult tell this result apart from others.
            StartActivityForResult(intent, ADD_LINK_REQUEST);
        }

        private void SetupList()
        {
            SetData();

            listView.ChoiceMode = ChoiceMode.Single;
            // Single choice mode is set first; without a choice mode the list does not record a
            // checked item.
            listView.SetItemChecked(SelectedIndex, true);
            listView.ItemClick += ListView_ItemClick;
            listView.ItemLongClick += ListView_ItemLongClick;
        }

        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var linkList = CustomLinksHelper.GetCustomLinks();

            // The pressed position indexes the custom-links list, not the full list shown, so only
            // positions within its range get the prompt. For example, with two custom links,
            // positions 0 and 1 prompt and position 2 does nothing.
            if (linkList.Count > 0 && linkList.Count - 1 >= e.Position)
            {
                this.ShowAlert("Do you want to remove this item", "Confirm Action", () =>
                {
                    var toDelete = linkList[e.Position];
                    linkList.Remove(toDelete);

                    CustomLinksHelper.SaveCustomLinks(linkList);

                    var linksAfterRemove = CustomLinksHelper.GetLinkList();

                    if(!linksAfterRemove.Any(s=> s == SelectedLink))
                    {
                        // THe current link is deleted, let's select just the first one then
                        SelectedLink = linksAfterRemove.FirstOrDefault();
                        // Zero when no custom links remain, else -1, which OnBackPressed treats as
                        // nothing to report.
                        ShouldUpdateIconToIndex = linkList.Count == 0 ? 0 : -1;
                    }

                    // The refresh is run on the UI thread because it touches the list view.
                    RunOnUiThread(() =>
                    {
                        RefreshListView();
                    });
                }, true, null, null, null, "OK", "Cancel");
            }
        }

        public override void OnBackPressed()
        {
            // Negative values, including the starting -10, send no result, so the caller sees a
            // plain back press.
            if (ShouldUpdateIconToIndex >= 0)
            {
                var intent = new Intent();
                intent.PutExtra(DEFAULT_ICON_INDEX, ShouldUpdateIconToIndex);
                // Returned as Canceled, with the index carried in the intent's extras.
                SetResult(Result.Canceled, intent);
            }

            base.OnBackPressed();
        }

        private void SetData()
        {
            var items = CustomLinksHelper.GetLinkList();
            // The adapter reads the links itself, so it is given only the activity it uses to
            // inflate rows.
            adapter = new LinkArray(this);
            listView.Adapter = adapter;
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent();
            // Returns the tapped position under LINK_SELECTED_KEY, the same key this screen reads
            // on start.
            intent.PutExtra(LINK_SELECTED_KEY, e.Position);
            SetResult(Result.Ok, intent);

            Finish();
        }
    }

    /// <summary />
    public class LinkArray : BaseAdapter
    {
        private Activity activity;

        private List<string> _items
        {
            get
            {
                // Fetched anew on every access rather than cached, so Count and GetView match
                // storage after a change.
                return CustomLinksHelper.GetLinkList();
            }
        }

        /// <summary />
        public LinkArray(Activity act)
        {
            activity = act;
        }

        /// <summary />
        public override int Count
        {
            get
            {
                return _items.Count();
            }
        }

        /// <summary />
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary />
        public override long GetItemId(int position)
        {
            // Each row's id is simply its position.
            return position;
        }

        /// <summary />
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (convertView == null) // otherwise create a new one
            {
                LayoutInflater vi;
                vi = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);
                // This built-in layout holds a checkable text view, which lets the list's single
                // choice mode show a check mark.
                convertView = vi.Inflate(Android.Resource.Layout.SimpleListItemChecked, null);
            }

            // Text1 is the id of the text view inside that built-in layout.
            TextView text1 = convertView.FindViewById<TextView>(global::Android.Resource.Id.Text1);
            text1.Text = _items[position];
            // Black text is applied on every bind, for recycled rows and new ones alike.
            text1.SetTextColor(Color.Black);

            return convertView;
        }
    }
}
