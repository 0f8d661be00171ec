/*
 * A compound view with two text boxes, a sign between them and an optional label on the left,
 * inflated from double_edit_box in Init. LoadData sets both texts and can switch the boxes to
 * signed decimal input. It also makes each box, on gaining focus, keep its old text in
 * PreviousValue1 or PreviousValue2 and clear itself. Single mode hides the first box and the sign,
 * and copies the first text into the second box. The EditText and Text properties then address the
 * second box. IsLarge resizes both boxes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using System;

namespace AmazonPriceChecker_mono
{   
    public class DoubleEditBox : LinearLayout
    {
        #region Constructors
        public DoubleEditBox(Context context) : base(context)
        {
            Init();
        }

        public DoubleEditBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public DoubleEditBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public DoubleEditBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public DoubleEditBox(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }
        #endregion


        private event EventHandler<EventArgs> TextChanged1;
        private event EventHandler<EventArgs> TextChanged2;

        #region UI Controls
        private View ParentView { get; set; }
        private TextView TvSign { get; set; }
        private TextView LeftSign;


        public EditText EditText1 { get; set; }
        public EditText EditText2 { get; set; }
        public EditText EditText
        {
            get
            {
                // Any visibility other than Visible, whether Gone or Invisible, redirects to
                // EditText2, matching what single mode sets.
                if (EditText1.Visibility != ViewStates.Visible)
                    return EditText2;
                return EditText1;
            }
        }
        #endregion

        public string Text1 { get { return EditText1.Text; } set { EditText1.Text = value; } }
        public string Text2 { get { return EditText2.Text; } set { EditText2.Text = value; } }
        public string Text { 
            get
            {
                if (EditText1.Visibility != ViewStates.Visible)
                    return Text2;
                return Text1;
            }
            set
            {
                // The setter tests the same condition as the getter, so reads and writes reach the
                // same box.
                if (EditText1.Visibility == ViewStates.Visible)
                    EditText1.Text = value;
                else
                    EditText2.Text = value;
            }
        }
        public string PreviousValue1 { get; set; }
        public string PreviousValue2 { get; set; }
        public bool Inited { get; private set; }

        private bool isLarge;
        public bool IsLarge
        {
            get { return isLarge; }
            set
            {
                isLarge = value;
                // Width is the density times the dp value. For example, density 2.0 gives 100 px
                // normally and 180 px when large.
                var dp = 50;
                if (value)
                {
                    dp = 90;
                }
                var layoutParam = EditText1.LayoutParameters;
                var width = (int)(Context.Resources.DisplayMetrics.Density * dp);
                layoutParam.Width = width;
                // The same LayoutParams object is assigned to both boxes, so they always share one
                // width.
                EditText1.LayoutParameters = layoutParam;
                EditText2.LayoutParameters = layoutParam;
            }
        }

        #region Instance Methods

        private void Init()
        {
            if (this.ChildCount == 0)
            {
                var inflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);
                ParentView = inflater.Inflate(Resource.Layout.double_edit_box, null);
                EditText1 = ParentView.FindViewById<EditText>(Resource.Id.etValue1);
                EditText2 = ParentView.FindViewById<EditText>(Resource.Id.etValue2);
                TvSign = ParentView.FindViewById<TextView>(Resource.Id.tvSign);
                LeftSign = ParentView.FindViewById<TextView>(Resource.Id.tvLeft);
                // The inflated view wraps its content horizontally and fills the height of this
                // layout.
                var viewGroupParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
                AddView(ParentView, viewGroupParams);
            }
        }

        public void LoadData(string text1, string text2, bool isNumeric = false, bool loadSingleMode = false, string leftSign = null)
        {

            EditText1.Text = text1;
            EditText2.Text = text2;
            // Each LoadData call adds one more focus handler per box. On focus the box is emptied
            // for new input, and the text it showed is kept in PreviousValue1.
            EditText1.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                {
                    PreviousValue1 = EditText1.Text;
                    EditText1.Text = string.Empty;
                }
            };
            EditText2.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                {
                    PreviousValue2 = EditText2.Text;
                    EditText2.Text = string.Empty;
                }
            };

            if (isNumeric)
            {
                // Class number with the decimal and signed flags accepts input such as -3.5.
                EditText1.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.NumberFlagSigned;
                EditText2.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.NumberFlagSigned;
            }

            if (loadSingleMode)
            {
                // EditText1 already holds text1 at this point, so the visible second box shows
                // text1 and text2 is discarded.
                EditText2.Text = EditText1.Text;
                EditText1.Visibility = ViewStates.Gone;
                TvSign.Visibility = ViewStates.Gone;
            }
            // With a null leftSign the left label keeps whatever visibility the layout gives it.
            if (leftSign != null)
            {
                LeftSign.Visibility = ViewStates.Visible;
                LeftSign.Text = leftSign;
            }
            Inited = true;
        }


        /// <summary>
        /// Setting Enabled cascades to the inflated parent and both boxes, so they switch together
        /// with this layout.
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
                EditText1.Enabled = value;
                EditText2.Enabled = value;
            }
        }

        #endregion

        public void SetThemeColor(Android.Graphics.Color color, Resources.Theme theme)
        {
            // The themed rounded background goes on the inflated child, not on this outer
            // LinearLayout.
            ThemeHelper.SetColoredRoundRect(ParentView, color, theme);
        }
    }
}
