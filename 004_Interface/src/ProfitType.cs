using System;

using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using String = System.String;

namespace Interface
{
    /// <summary>
    /// Class which holds the main profit amount and fba, mf and amazon prices spreads for given item
    /// </summary>
    public class ProfitType
    {
        private string _value;

        /// <summary>
        /// Gets or sets the value of the total profit amount
        /// </summary>
        public string Value
        {
            get { return this._value; }
            set
            {
                this._value = value;       
            }
        }

        /// <summary>
        /// Gets or sets whether the total profit amount is derived from the FBA calculator
        /// </summary>
        public bool ProfitIsFromFBA { get; set; }

        /// <summary>
        /// The description to be displayed to the user as to the nature of the total profit amount
        /// </summary>
        public string ProfitCalcType
        {
            // The label is "MF" unless ProfitIsFromFBA is true.
            get { return (!ProfitIsFromFBA) ? "MF" : "FBA"; }
        }

        public String FBAProfitDisplay { get; set; }

        public String MFProfitDisplay { get; set; }

        /// <summary>
        /// Prefixes the current currency symbol to Value exactly as stored, with no formatting; a
        /// null Value gives only the symbol.
        /// </summary>
        public String ValueDisplay
        {
            get { return StaticHolder.CurrencySymbol + this.Value; }
        }

        public ProfitType()
        {
        }
    }
}
