/*
 * Holds static lookup tables for the interface layer: named colors, offer labels mapped to
 * indices, sales-rank thresholds mapped to ordinal positions, price labels, and default sales-rank
 * filters. Field initializers build most of these tables, and the static constructor fills Prices
 * once, before any member is first used. Helper methods convert between color forms, find a
 * color's index in Colors, and turn numeric sales ranks into short or grouped strings for display.
 * Every table is shared process-wide, and the dictionaries and the filter list are mutable
 * instances handed out directly.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using System.Linq;
using System.Globalization;

using Android.Content;

namespace Interface.Models
{    
    public static class Data
    {
        /// <summary>
        /// RankToString returns this for a rank of zero, while GetSalesRankString returns "NR" for
        /// the same input.
        /// </summary>
        public const string EmptySalesRank = "No Rank";
        /// <summary>
        /// Entry order matters because GetColorPosition reports a color's index by walking Values,
        /// so inserting or reordering entries here shifts the positions callers get back.
        /// </summary>
        public static readonly IDictionary<string, Android.Graphics.Color> Colors = new Dictionary<string, Android.Graphics.Color>() {
            { "LightGreen", AppColor.GetColor(AppColor.AppColorType.LightGreen) },
            { "White", AppColor.GetColor(AppColor.AppColorType.White) },
            { "Yellow", AppColor.GetColor(AppColor.AppColorType.Yellow) },
            { "Orange", AppColor.GetColor(AppColor.AppColorType.Orange) },
            { "Red", AppColor.GetColor(AppColor.AppColorType.Red) },            
            { "Pink", AppColor.GetColor(AppColor.AppColorType.Pink) },
            { "Lavender", AppColor.GetColor(AppColor.AppColorType.Lavender) },            
            { "Purple", AppColor.GetColor(AppColor.AppColorType.Purple) },
            { "Navy", AppColor.GetColor(AppColor.AppColorType.Navy) },
            { "Blue", AppColor.GetColor(AppColor.AppColorType.Blue) },
            { "SkyBlue", AppColor.GetColor(AppColor.AppColorType.SkyBlue) },
            { "LimeGreen", AppColor.GetColor(AppColor.AppColorType.LimeGreen) },
            { "DarkGreen", AppColor.GetColor(AppColor.AppColorType.DarkGreen) },
            { "Beige", AppColor.GetColor(AppColor.AppColorType.Beige) },
            { "Brown", AppColor.GetColor(AppColor.AppColorType.Brown) },
            { "LightGray", AppColor.GetColor(AppColor.AppColorType.LightGray) },
            { "Gray", AppColor.GetColor(AppColor.AppColorType.Gray) },
            { "DarkGray", AppColor.GetColor(AppColor.AppColorType.DarkGray) },
            { "Gold", AppColor.GetColor(AppColor.AppColorType.Gold) },
            { "Silver", AppColor.GetColor(AppColor.AppColorType.Silver) },
            { "Black", AppColor.GetColor(AppColor.AppColorType.Black) },
            { "Green", AppColor.GetColor(AppColor.AppColorType.Green) },
            { "DarkRed", AppColor.GetColor(AppColor.AppColorType.DarkRed) }
        };

        /// <summary>
        /// Labels map to consecutive indices 0 through 13, and the Offers property exposes this
        /// same instance.
        /// </summary>
        private static IDictionary<string, int> offers = new Dictionary<string, int>() {
            { "Lowest", 0 },
            { "2nd Used", 1 },
            { "3rd Used", 2 },
            { "Lowest New", 3 },
            { "2nd New", 4 },
            { "3rd New", 5 },
            { "AVG 3 Used", 6 },
            { "AVG 3 New", 7 },
            { "Lowest FBA", 8 },
            { "2nd FBA", 9 },
            { "3rd FBA", 10 },
            { "Lowest All Profit", 11 },
            { "Lowest New Profit", 12 },
            { "Lowest FBA Profit", 13 }
        };
        /// <summary>
        /// Keys are ascending rank thresholds from 0 to 20,000,000, and values are their 1-based
        /// ordinals, 62 in total; the steps between thresholds widen as ranks grow, from a few
        /// hundred near the start to millions at the end.
        /// </summary>
        public static readonly IDictionary<ulong, int> SalesRank = new Dictionary<ulong, int>() {
            { 0, 1 }, { 200, 2 }, { 500, 3 }, { 800, 4 }, { 1200, 5 }, { 1800, 6 }, { 3000,7 }, { 5000, 8 },
 { 8000, 9 }, { 10000, 10 }, { 15000, 11 }, { 20000, 12 }, { 25000, 13 }, { 30000, 14 }, { 35000, 15 }, { 40000, 16 },
 { 45000, 17 }, { 50000, 18 }, { 55000, 19 }, { 60000, 20 }, { 65000, 21 }, { 70000, 22 }, { 75000, 23 }, { 80000, 24 },
 { 85000, 25 }, { 90000, 26 }, { 95000, 27 }, { 100000, 28 }, { 125000, 29 }, { 150000, 30 }, { 175000, 31 }, { 200000, 32 },
 { 225000, 33 }, { 250000, 34 }, { 275000, 35 }, { 300000, 36 }, { 325000, 37 }, { 350000, 38 }, { 375000, 39 }, { 400000, 40 },
 { 450000, 41 }, { 500000, 42 }, { 550000, 43 }, { 600000, 44 }, { 650000, 45 }, { 700000, 46 }, { 750000, 47 }, { 800000, 48 },
 { 850000, 49 }, { 900000, 50 }, { 950000, 51 }, { 1000000, 52 }, { 1250000, 53 }, { 1500000, 54 }, { 1750000, 55 }, { 2000000, 56 },
 { 2500000, 57 }, { 3000000, 58 }, { 4000000, 59 }, { 5000000, 60 }, { 10000000, 61 }, { 20000000, 62 }
        };

        /// <summary>
        /// LoadPrices fills this once from the static constructor; keys are price labels formatted
        /// with the current culture, and values are their positions in the list.
        /// </summary>
        public static readonly IDictionary<string, int> Prices = new Dictionary<string, int>();

        /// <summary>
        /// The first four filters have ascending Rank thresholds, and the last one, "Too High", has
        /// Rank 0; SalesRankFilters returns this list instance as is.
        /// </summary>
        private static readonly IList<SalesRankModel> _defaultFilters = new List<SalesRankModel>() {
            new SalesRankModel() { Label = "Excellent", Rank = 100_000, Color = AppColor.GetColor(AppColor.AppColorType.DarkGreen)},
            new SalesRankModel() { Label = "OK", Rank = 300_000, Color = AppColor.GetColor(AppColor.AppColorType.Blue)},
            new SalesRankModel() { Label = "Acceptable", Rank = 500_000, Color = AppColor.GetColor(AppColor.AppColorType.Orange)},
            new SalesRankModel() { Label = "High", Rank = 1000_000, Color = AppColor.GetColor(AppColor.AppColorType.Pink)},
            new SalesRankModel() { Label = "Too High", Rank = 0, Color = AppColor.GetColor(AppColor.AppColorType.DarkRed)}
        };

        /// <summary>
        /// Runs once before Data is first used, so Prices is already populated when any caller
        /// reads it.
        /// </summary>
        static Data()
        {
            LoadPrices();
        }

        /// <summary>
        /// Unboxes both arguments, so each must be a boxed Android.Graphics.Color: any other type
        /// throws InvalidCastException, and null throws NullReferenceException. The colors are
        /// equal only when all four channels match, alpha included.
        /// </summary>
        public static bool IsColorEqual(object color1, object color2)
        {
            Android.Graphics.Color clr1 = (Android.Graphics.Color)color1;
            Android.Graphics.Color clr2 = (Android.Graphics.Color)color2;

            return clr1.A == clr2.A && clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B;
        }

        /// <summary>
        /// Keeps only red, green and blue and rebuilds the color with Rgb, so the result is always
        /// fully opaque; for example, 0x80FF0000 yields opaque red (255, 0, 0).
        /// </summary>
        public static Android.Graphics.Color ColorFromInteger(int color)
        {
            int red = Android.Graphics.Color.GetRedComponent(color);
            int green = Android.Graphics.Color.GetGreenComponent(color);
            int blue = Android.Graphics.Color.GetBlueComponent(color);

            return Android.Graphics.Color.Rgb(red, green, blue);
        }

        /// <summary>
        /// Returns the zero-based index of the first value in Colors that IsColorEqual matches with
        /// current. When nothing matches it also returns 0, which looks the same as a match on the
        /// first entry.
        /// </summary>
        public static int GetColorPosition(object current)
        {
            int pos = 0;
            foreach (Color val in Colors.Values)
            {
                if (Data.IsColorEqual(val, current))
                {
                    return pos;
                }
                ++pos;
            }

            return 0;
        }

        public static IDictionary<string, int> Offers
        {
            get
            {
                return offers;
            }
        }

        /// <summary>
        /// Shortens a rank for display; zero gives "NR". Above one million the rank is divided by
        /// 1,000,000: 2,000,000 gives "2M", 2,500,000 gives "2.5M", and because N1 rounds,
        /// 1,999,999 gives "2.0M". Ranks above 1,000 up to exactly 1,000,000 are shown in
        /// thousands: 1,500 gives "1.5K", and 1,000,000 gives "1,000K" under en-US. Ranks from 1 to
        /// 1,000 are returned unformatted, so 1,000 gives "1000".
        /// </summary>
        public static string GetSalesRankString(ulong salesRank)
        {
            string formattedSalesRank;
            long threshold = 1000;
            ulong thresholdMillion = 1_000_000;
            
            if (salesRank == 0)
            {
                return "NR";
            }
            else if (salesRank > thresholdMillion)
            {
                float number = (float)salesRank / thresholdMillion;

                // A zero fractional part selects N0, so whole values print without a trailing
                // ".0".
                if (number - Math.Truncate(number) == 0 )
                {
                    formattedSalesRank = number.ToString("N0", System.Globalization.CultureInfo.CurrentCulture) + "M";
                }
                else
                {
                    formattedSalesRank = number.ToString("N1", System.Globalization.CultureInfo.CurrentCulture) + "M";
                }
            }
            else if (salesRank > 1000)
            {
                float number = (float)salesRank / threshold;

                if (number - Math.Truncate(number) == 0)
                {
                    formattedSalesRank = number.ToString("N0", System.Globalization.CultureInfo.CurrentCulture) + "K";
                }
                else
                {
                    formattedSalesRank = number.ToString("N1", System.Globalization.CultureInfo.CurrentCulture) + "K";
                }
            }
            else
            {
                formattedSalesRank = salesRank.ToString();
            }

            return formattedSalesRank;
        }

        /// <summary>
        /// Adds 118 labels in ascending order with indices 0 to 117: 0.5 to 9.5 in steps of 0.5 (19
        /// labels), every integer from 10 to 99 (90 labels), and 100 to 500 in steps of 50 (9
        /// labels). Keys use the current culture, so 0.5 may appear as "0,5". The three ranges do
        /// not overlap, so Add never meets a duplicate key.
        /// </summary>
        private static void LoadPrices()
        {
            int count = 0;
            for (double i = 0.5; i < 10; i += 0.5)
            {
                Prices.Add(i.ToString(CultureInfo.CurrentCulture), count++);
            }
            for (int i = 10; i < 100; ++i)
            {
                Prices.Add(i.ToString(CultureInfo.CurrentCulture), count++);
            }
            for (int i = 100; i <= 500; i += 50)
            {
                Prices.Add(i.ToString(CultureInfo.CurrentCulture), count++);
            }

            return;
        }

        /// <summary>
        /// Hands out the shared list itself, so any change a caller makes is seen by every later
        /// reader.
        /// </summary>
        public static IList<SalesRankModel> SalesRankFilters
        {
            get
            {
                return _defaultFilters;
            }
        }

        /// <summary>
        /// Converts only the keys of ranks, in the dictionary's enumeration order, through
        /// RankToString and ignores the values. Passing SalesRank yields "No Rank" first, then
        /// "200", "500" and so on.
        /// </summary>
        public static string[] GetRanks(IDictionary<ulong, int> ranks)
        {
            List<string> rankList = new List<string>();
            foreach (var item in ranks)
            {
                rankList.Add(Data.RankToString(item.Key));
            }

            return rankList.ToArray();
        }

        /// <summary>
        /// Zero maps to EmptySalesRank; other ranks get the current culture's group separators, so
        /// 1200 becomes "1,200" under en-US.
        /// </summary>
        public static string RankToString(ulong rank)
        {
            if (rank == 0)
            {
                return Data.EmptySalesRank;
            }

            return rank.ToString("#,0", System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
