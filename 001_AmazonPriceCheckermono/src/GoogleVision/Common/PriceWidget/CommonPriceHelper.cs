/*
 * Shows the Amazon price, the new and used buy-box prices and the sale count in four text views of
 * a given layout, and sends taps on the three price views to a shared PriceHighlight. The
 * constructor finds the views and wires the clicks. ShareUI must run before any price tap, because
 * topPrice_Click calls the priceHighlight that ShareUI stores. ShowItemMetaData fills the views
 * from one lookup result, Clear blanks them, and Dispose detaches the handlers and drops the view
 * references.
 */
using Android.Views;
using Android.Widget;
using Interface;
using System;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class CommonPriceHelper
    {
        private TextView _txtAmazonPrice;
        private TextView tvNewBuyBox;
        private TextView _tvUsedBuyBox;
        private TextView _txtSaleCount;

        /// <summary>
        /// Set only by ShareUI; the click handler depends on it.
        /// </summary>
        PriceHighlight priceHighlight;
        /// <summary>
        /// These hold the values from the latest ShowItemMetaData call; a price at or below zero
        /// means no data.
        /// </summary>
        string _amazonPrice;
        decimal amazonPriceRaw;
        decimal _usedBuyboxPrice;
        decimal _newBuyboxPrice;

        public CommonPriceHelper(View parentLayout)
        {
            this._tvUsedBuyBox = parentLayout.FindViewById<TextView>(Resource.Id.tvBuyBoxUsedPrice);
            this._txtAmazonPrice = parentLayout.FindViewById<TextView>(Resource.Id.tvAmazonPrice);
            this.tvNewBuyBox = parentLayout.FindViewById<TextView>(Resource.Id.tvBuyBoxNewPrice);
            this._txtSaleCount = parentLayout.FindViewById<TextView>(Resource.Id.tvSaleCount);

            this._txtAmazonPrice.Click += topPrice_Click;
            this.tvNewBuyBox.Click += topPrice_Click;
            this._tvUsedBuyBox.Click += topPrice_Click;

            Helper.SetCustomFont(this._txtAmazonPrice, "fonts/Arial-Bold.ttf");
            Helper.SetCustomFont(this.tvNewBuyBox, "fonts/Arial-Bold.ttf");
            Helper.SetCustomFont(this._tvUsedBuyBox, "fonts/Arial-Bold.ttf");
        }

        public void ShareUI(PriceHighlight priceHighlight)
        {
            this.priceHighlight = priceHighlight;

            // Gives the three price views to the highlighter so it can restyle them when one is
            // tapped.
            this.priceHighlight.SetCommonPriceUI(_tvUsedBuyBox, _txtAmazonPrice, tvNewBuyBox);
        }

        public void ShowItemMetaData(ItemReturnInfo returnInfo)
        {
            _amazonPrice = string.IsNullOrEmpty(returnInfo.AmazonPrice) ? string.Empty : returnInfo.AmazonPrice;
            amazonPriceRaw = returnInfo.AmazonPriceNumber;
            _usedBuyboxPrice = returnInfo.UsedBuyBoxPrice;
            _newBuyboxPrice = returnInfo.NewBuyBoxPrice;

            string noDataText = "--";

            // A price of 0 shows "--", while 12.5 shows the currency symbol followed by the
            // formatted value.
            if (amazonPriceRaw > decimal.Zero)
            {
                _txtAmazonPrice.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(amazonPriceRaw);
            }
            else
            {
                _txtAmazonPrice.Text = noDataText;
            }

            if (_newBuyboxPrice > decimal.Zero)
            {
                tvNewBuyBox.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(_newBuyboxPrice);
            }
            else
            {
                tvNewBuyBox.Text = noDataText;
            }

            if (returnInfo.UsedBuyBoxPrice > decimal.Zero)
            {
                this._tvUsedBuyBox.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.UsedBuyBoxPrice);
            }
            else
            {
                this._tvUsedBuyBox.Text = noDataText;
            }

            // Only -1 marks an unknown count and shows "--"; any other value, even another
            // negative, is printed as it is.
            _txtSaleCount.Text = returnInfo.SaleCount != -1 ? $"{returnInfo.SaleCount}" : noDataText;
        }


        /// <summary>
        /// Leaves the views empty rather than showing the "--" placeholder.
        /// </summary>
        internal void Clear()
        {
            _txtAmazonPrice.Text = string.Empty;
            _tvUsedBuyBox.Text = string.Empty;
            tvNewBuyBox.Text = string.Empty;
            _txtSaleCount.Text = string.Empty;
        }

        public void Dispose()
        {
            // Handlers are detached before the fields are nulled; once the fields are null the
            // views can no longer be reached to unsubscribe.
            this._txtAmazonPrice.Click -= topPrice_Click;
            this.tvNewBuyBox.Click -= topPrice_Click;
            this._tvUsedBuyBox.Click -= topPrice_Click;

            this._txtAmazonPrice = null;
            this.tvNewBuyBox = null;
            this._tvUsedBuyBox = null;
            this._txtSaleCount = null;
        }

        private void topPrice_Click(object sender, EventArgs e)
        {
            // sender is the tapped TextView, which tells the highlighter which of the three prices
            // was chosen.
            priceHighlight.HighlightBuyBoxAndAmazonPrice(sender);
        }
    }
}
