/*
 * Fills the widget header from one lookup result: decision text, title, product image, restriction
 * icon and the background color of the decision area. SetHeaderText picks the decision text
 * through a chain of trigger and result checks, then loads the image. SetHeaderBackgroundColor
 * picks a color from the restriction type, the advanced trigger state and the ShowIndication
 * preference, then passes it to one of the two SetDecisionBackgroundColor overloads. The activity
 * supplies the placeholder drawable. Clear resets only the title and image, and Dispose drops
 * every view and activity reference, so no other method should run after it.
 */
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using Interface;
using Interface.Models;
using System;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class HeaderHelper
    {
        private TextView _txtBuy;
        private TextView tvTitle;
        private LinearLayout desicionLayout;
        private ItemReturnInfo LastReturnInfo;

        private ImageView productImage;
        internal ImageView imgRestricted;        

        private Android.App.Activity act;

        public HeaderHelper(Android.App.Activity act, View parentLayout)
        {
            _txtBuy = parentLayout.FindViewById<TextView>(Resource.Id.tvHuntInDayal);
            Helper.SetCustomFont(_txtBuy, "fonts/Arial-Bold.ttf");
            productImage = parentLayout.FindViewById<ImageView>(Resource.Id.ivProductImage);
            imgRestricted = parentLayout.FindViewById<ImageView>(Resource.Id.imgRestricted);
            tvTitle = parentLayout.FindViewById<TextView>(Resource.Id.tvTitle);
            desicionLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.desicionLayout);

            this.act = act;
        }

        /// <summary>
        /// The icon is changed only for Both or Restricted; any other restriction type leaves its
        /// visibility as it was, which may still show the state from a previous item.
        /// </summary>
        private void CheckGeneralRestrictionOnThisItem(ItemReturnInfo returnInfo)
        {
            if (returnInfo.RestrictedItem == RestrictionType.Both || returnInfo.RestrictedItem == RestrictionType.Restricted)
            {
                this.imgRestricted.Visibility = returnInfo.ItemResult.RestrictedItem ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void SetHeaderText(ItemReturnInfo returnInfo)
        {
            LastReturnInfo = returnInfo;
            var itemResult = returnInfo.ItemResult;

            // OutputText is used when present; the fallback chain below runs only when it is null
            // or empty.
            _txtBuy.Text = returnInfo.OutputText;

            CheckGeneralRestrictionOnThisItem(returnInfo);

            if (string.IsNullOrEmpty(returnInfo.OutputText))
            {
                // With profit triggers off and the advanced trigger absent or rejecting, the plain
                // decision text is shown.
                if (!PreferenceClass.UseProfitTrigger && Util.AdvTriggerIsNullOrReject(itemResult))
                {
                    _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
                }
                else if (itemResult.TriggerUsed != null && Util.SpecialCase(returnInfo.Result))
                {
                    _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
                }
                else if (itemResult.TriggerUsed != null)
                {
                    // An accepted lookup shows the trigger's own Info message; any other result
                    // gets the decision text.
                    if (returnInfo.Result == LookupReturnValue.AcceptLookupResult)
                    {
                        _txtBuy.Text = Util.DisplayTriggerAcceptMsgAndRestrictionResult(itemResult.TriggerUsed.Info, returnInfo);
                    }
                    else
                    {
                        _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
                    }
                }
                else if (returnInfo.Result == LookupReturnValue.NoTriggerSelected)
                {
                    _txtBuy.Text = "No Trigger";
                }
                else
                {
                    _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
                }

                // BrandSpecial replaces whatever text the chain chose with the restricted-item
                // text.
                if (returnInfo.RestrictedItem == RestrictionType.BrandSpecial)
                {
                    _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(LookupReturnValue.RestrictedItem, returnInfo);
                }
            }

            tvTitle.Text = returnInfo.Title;

            if (string.IsNullOrEmpty(returnInfo.ImageUrl))
            {
                this.productImage.SetImageDrawable(this.act.Resources.GetDrawable(Resource.Drawable.gray_bag));
            }
            else
            {
                // A non-empty URL loads asynchronously with up to 4 retries 200 ms apart; an empty
                // one shows the gray_bag placeholder.
                FFImageLoading.ImageService.Instance.LoadUrl(returnInfo.ImageUrl).Retry(4, 200).Into(this.productImage);
            }
        }

        public void SetHeaderBackgroundColor(ItemReturnInfo returnInfo)
        {
            // The checks run in this order: BrandSpecial gives the restricted color, an absent or
            // rejecting advanced trigger gives a color by result, ShowIndication gives the
            // trigger's own color, and anything else gives white.
            if (returnInfo.RestrictedItem == RestrictionType.BrandSpecial)
            {
                this.SetDecisionBackgroundColor(LookupReturnValue.RestrictedItem);
                return;
            }
            else if (Util.AdvTriggerIsNullOrReject(returnInfo.ItemResult))
            {
                this.SetDecisionBackgroundColor(returnInfo.Result);
                return;
            }
            else if (PreferenceClass.ShowIndication)
            {
                // Reached only when AdvTriggerIsNullOrReject returned false for this result.
                this.SetDecisionBackgroundColor(returnInfo.ItemResult.TriggerUsed.Color);
                return;
            }

            this.desicionLayout.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.White));
        }

        public void SetDecisionBackgroundColor(LookupReturnValue result)
        {
            Color color;

            // Buy results show green only when ShowIndication is on; otherwise they show white.
            if (Util.IsItemasBuy(result))
            {
                color = AppColor.GetColor(PreferenceClass.ShowIndication ? AppColor.AppColorType.Green : AppColor.AppColorType.White);
            }
            else
            {
                switch (result)
                {
                    case LookupReturnValue.Reject:
                        // The preference is parsed case-insensitively into AppColorType, so
                        // "darkred" matches DarkRed, and an empty setting uses "DarkRed". A name
                        // that is not an enum member makes Enum.Parse throw, and that exception is
                        // not caught here.
                        string rejectColor = !string.IsNullOrEmpty(PreferenceClass.RejectColor) ? PreferenceClass.RejectColor : "DarkRed";
                        var rejectColorType = (AppColor.AppColorType)Enum.Parse(typeof(AppColor.AppColorType), rejectColor, true);
                        color = AppColor.GetColor(rejectColorType);
                        break;

                    case LookupReturnValue.NoTriggerSelected:
                        color = AppColor.GetColor(AppColor.AppColorType.Orange);
                        break;

                    case LookupReturnValue.Unknown:
                        color = AppColor.GetColor(AppColor.AppColorType.Gray);
                        break;

                    case LookupReturnValue.ProgramError:
                        color = Color.Magenta;
                        break;

                    case LookupReturnValue.RestrictedItem:
                        color = Color.Pink;
                        break;

                    // Any result that is neither a buy result nor listed above gets
                    // MediumVioletRed.
                    default:
                        color = Color.MediumVioletRed;
                        break;
                }
            }

            this.desicionLayout.SetBackgroundColor(color);
        }

        /// <summary>
        /// Used when a trigger carries its own color, which skips the mapping from result to color.
        /// </summary>
        public void SetDecisionBackgroundColor(Color decision)
        {
            this.desicionLayout.SetBackgroundColor(decision);
        }

        /// <summary>
        /// Leaves the decision text, background color and restriction icon as they were.
        /// </summary>
        public void Clear()
        {
            this.tvTitle.Text = string.Empty;
            this.productImage.SetImageDrawable(this.act.Resources.GetDrawable(Resource.Drawable.gray_bag));
        }

        public void Dispose()
        {
            // Only nulls references; this class attached no event handlers, so there is nothing to
            // detach.
            this._txtBuy = null;
            this.productImage = null;
            this.imgRestricted = null;
            this.tvTitle = null;
            this.desicionLayout = null;
            this.act = null;
        }
    }
}
