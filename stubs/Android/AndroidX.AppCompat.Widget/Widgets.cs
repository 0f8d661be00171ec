// Stands in for AndroidX.AppCompat.Widget's views: the AppCompat check box, radio button and switch behave as
// the platform's; SearchView keeps its query and raises QueryTextChange / QueryTextSubmit.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AppCompatCheckBox(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Android.Content.Res.ColorStateList SupportButtonTintList { get; set; }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context)
        {
        }

        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AppCompatRadioButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Android.Content.Res.ColorStateList SupportButtonTintList { get; set; }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwitchCompat(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public bool ShowText { get; set; }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Query { get; private set; } = string.Empty;

        public string QueryHint { get; set; }

        public bool Iconified { get; set; } = true;

        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;

        /// <summary>Sets the query (as typing does); submit raises QueryTextSubmit too.</summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? string.Empty;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }
            public string Query { get; }
        }
    }
}
