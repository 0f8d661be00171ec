/*
 * A compound view holding two spinners separated by a sign, inflated from double_drop_down in
 * Init. LoadData gives each spinner a string list and an initial position. It then keeps
 * Selection1 and Selection2 in step with the user's picks and forwards them through ItemSelected1
 * and ItemSelected2. Single mode hides the second spinner and the sign. LoadData, the selection
 * setters, Enabled and SetThemeColor all use the views Init found, so they depend on Init having
 * inflated the layout.
 */
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using System;
using System.Collections.Generic;

namespace AmazonPriceChecker_mono
{   
    public class DoubleDropDown : LinearLayout
    {
        #region Constructors
        public DoubleDropDown(Context context) : base(context)
        {
            Init();
        }

        public DoubleDropDown(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public DoubleDropDown(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public DoubleDropDown(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public DoubleDropDown(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }
        #endregion

        public event EventHandler<int> ItemSelected1;
        public event EventHandler<int> ItemSelected2;

        #region UI Controls
        private View ParentView { get; set; }
        private Spinner Spinner1 { get; set; }
        private Spinner Spinner2 { get; set; }
        private TextView TvSign { get; set; }
        #endregion

        public int Selection1 { get; set; }
        public int Selection2 { get; set; }
        public bool Inited { get; set; }

        #region Instance Methods

        private void Init()
        {
            // Inflation happens only when the layout has no children yet. Otherwise ParentView,
            // Spinner1, Spinner2 and TvSign remain unset.
            if (this.ChildCount == 0)
            {
                var inflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);
                // The view is inflated without a root and then added with MatchParent width and
                // height.
                ParentView = inflater.Inflate(Resource.Layout.double_drop_down, null);
                var viewGroupParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                AddView(ParentView, viewGroupParams);

                Spinner1 = ParentView.FindViewById<Spinner>(Resource.Id.spinner1);
                Spinner2 = ParentView.FindViewById<Spinner>(Resource.Id.spinner2);
                TvSign = ParentView.FindViewById<TextView>(Resource.Id.tvSign);
            }
        }

        /// <summary>
        /// One list only: the first spinner shows it at Selection1; the second spinner and the
        /// sign are hidden.
        /// </summary>
        public void LoadData(List<string> data, int Selection1 = 0)
        {
            // Passing null as the second list means Spinner2 gets no adapter and no handler, and
            // singleMode then hides it.
            LoadData(data, null, Selection1, 0, true);
        }

        public void LoadData(List<string> data1, List<string> data2, int selection1, int selection2, bool singleMode = false)
        {
            if (data1 != null)
            {
                var adapter = new ArrayAdapter(Context, Resource.Layout.spinner_item, data1);
                adapter.SetDropDownViewResource(Resource.Layout.spinner_drop_down_item);
                Spinner1.Adapter = adapter;
                // Selection1 is assigned directly as well, so it holds the starting position even
                // before any ItemSelected event arrives.
                Spinner1.SetSelection(selection1);
                Selection1 = selection1;
                // Each LoadData call attaches another handler, so calling it twice makes every
                // pick update Selection1 and raise ItemSelected1 twice.
                Spinner1.ItemSelected += (s, e) => 
                {
                    Selection1 = e.Position;
                    ItemSelected1?.Invoke(Spinner1, e.Position);
                };
            }

            if (data2 != null)
            {
                var adapter = new ArrayAdapter(Context, Resource.Layout.spinner_item, data2);
                adapter.SetDropDownViewResource(Resource.Layout.spinner_drop_down_item);
                Spinner2.Adapter = adapter;
                Spinner2.SetSelection(selection2);
                Selection2 = selection2;
                Spinner2.ItemSelected += (s, e) =>
                {
                    Selection2 = e.Position;
                    ItemSelected2?.Invoke(Spinner1, e.Position);
                };
            }

            // Without singleMode, visibility is left as the layout defines it; a null data2 alone
            // does not hide the second spinner.
            if (singleMode)
            {
                Spinner2.Visibility = ViewStates.Gone;
                TvSign.Visibility = ViewStates.Gone;
            }
            Inited = true;
        }

        /// <summary>
        /// Swaps only the adapter. Selection1 is not reset, and the handler attached by LoadData
        /// stays on Spinner1 and keeps reporting picks.
        /// </summary>
        public void ReloadData1(List<string> data)
        {
            var adapter = new ArrayAdapter(Context, Resource.Layout.spinner_item, data);
            adapter.SetDropDownViewResource(Resource.Layout.spinner_drop_down_item);
            Spinner1.Adapter = adapter;
        }

        public void SetSelection1(int selected)
        {

            // Calls SetSelection only when the position differs, so requesting the current item
            // does nothing.
            if (Spinner1.SelectedItemPosition != selected)
            {
                Spinner1.SetSelection(selected);
            }
        }

        public void SetSelection2(int selected)
        {
            // Unlike SetSelection1, this always calls SetSelection, even for the current position.
            Spinner2.SetSelection(selected);
        }

        /// <summary>
        /// Setting Enabled cascades to the inflated parent and both spinners, so all inner views
        /// are enabled or disabled together with this layout.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                ParentView.Enabled = value;
                Spinner1.Enabled = value;
                Spinner2.Enabled = value;
            }
        }

        public void SetThemeColor(Android.Graphics.Color color, Resources.Theme theme)
        {
            // The themed rounded background goes on the inflated child, not on this outer
            // LinearLayout.
            ThemeHelper.SetColoredRoundRect(ParentView, color, theme);
        }
        #endregion

    }



}
