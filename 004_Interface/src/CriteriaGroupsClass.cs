/*
 * Keeps the buy criteria for each of seven media types: eight price thresholds and eight rank
 * thresholds, stored as indexes into the display lists PriceArray and RankArray, plus FBA,
 * average-rank, no-rank and trigger settings. The constructor builds both lists, creates one
 * PriceRankCritType per media type and loads them from PreferenceClass, writing defaults first if
 * none are stored. Callers change a group with SetCriteriaIndexForMedia and persist all groups
 * with SaveBasicTriggerToPreference. GetBasicTriggerForMedia reads one group back as indexes and
 * display strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Interface
{
    public class CriteriaGroupsClass
    {
        /// <summary>
        /// Each media type holds this many thresholds, and SetCriteriaIndexForMedia copies exactly
        /// this many entries, so stored index arrays need at least eight.
        /// </summary>
        public const int PricingAndRankSteps = 8;
        /// <summary>
        /// Serves as array length and loop bound. Loops cast 0 to 6 to MediaType and the
        /// constructor stores each group at (int)MediaType, so the media values used must fall in
        /// that range.
        /// </summary>
        public static int MediaCount { get { return 7; } }
        public string[] PriceArray { get; private set; }
        public string[] RankArray { get; private set; }

        private PriceRankCritType[] _criteriaGroups;
        public PriceRankCritType[] PriceRankCrit { get { return _criteriaGroups; } }

        //Setup default criterial groups array
        public CriteriaGroupsClass()
        {
            // Index 0 is the empty entry and indexes 1 to 56 are rank limits in rising order, so
            // index 10 picks "40,000" and index 55 picks "10,000,000".
            RankArray = new string[]{"",
                    "3,000",
                    "5,000", 
                    "8,000",
                    "10,000",
                    "15,000",
                    "20,000",
                    "25,000",
                    "30,000",
                    "35,000",
                    "40,000",
                    "45,000",
                    "50,000",
                    "55,000",
                    "60,000",
                    "65,000",
                    "70,000",
                    "75,000",
                    "80,000",
                    "85,000",
                    "90,000",
                    "95,000",
                    "100,000",
                    "125,000",
                    "150,000",
                    "175,000",
                    "200,000",
                    "225,000",
                    "250,000",
                    "275,000",
                    "300,000",
                    "325,000",
                    "350,000",
                    "375,000",
                    "400,000",
                    "450,000",
                    "500,000",
                    "550,000",
                    "600,000",
                    "650,000",
                    "700,000",
                    "750,000",
                    "800,000",
                    "850,000",
                    "900,000",
                    "950,000",
                    "1,000,000",
                    "1,250,000",
                    "1,500,000",
                    "1,750,000",
                    "2,000,000",
                    "2,500,000",
                    "3,000,000",
                    "4,000,000", 
                    "5,000,000", 
                    "10,000,000", 
                    "20,000,000"};

            // One group per media type, created before the preference load, which writes into
            // them.
            _criteriaGroups = new PriceRankCritType[MediaCount];
            _criteriaGroups[(int)MediaType.Book] = new PriceRankCritType(MediaType.Book, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.DVD] = new PriceRankCritType(MediaType.DVD, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.VHS] = new PriceRankCritType(MediaType.VHS, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.CD] = new PriceRankCritType(MediaType.CD, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.VideoGame] = new PriceRankCritType(MediaType.VideoGame, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.Software] = new PriceRankCritType(MediaType.Software, PricingAndRankSteps);
            _criteriaGroups[(int)MediaType.Other] = new PriceRankCritType(MediaType.Other, PricingAndRankSteps);
            SetupPriceArray();

            LoadCriteriaInfoFromPreference();
        }

        private void LoadCriteriaInfoFromPreference()
        {
            try
            {
                // A missing Book price array is taken to mean nothing is stored yet, and defaults
                // are then written for every media type before being read back.
                if (PreferenceClass.GetPriceSelectedIndexArray(MediaType.Book) == null)
                {
                    SaveDefaultCriteriaToPreference();
                }

                // These three arrays hold one entry per media type and are indexed 0 to 6 in the
                // loop.
                var nePrice = PreferenceClass.GetNoRankPriceArray();
                var enableNe = PreferenceClass.GetEnableNoRankArray();

                var trigger = PreferenceClass.GetTriggerIndexArray();

                for (int i = 0; i < MediaCount; i++)
                {
                    SetCriteriaIndexForMedia((MediaType)i, PreferenceClass.GetPriceSelectedIndexArray((MediaType)i), PreferenceClass.GetRankSelectedIndexArray((MediaType)i), PreferenceClass.GetIgnoreFBAOffersForMediaType((MediaType)i), PreferenceClass.GetUseAvgSalesRankForMediaType((MediaType)i),
                        enableNe[i], nePrice[i], (PricingTriggerType)trigger[i], PreferenceClass.GetIsTriggerEnabledIndexArray((MediaType)i), PreferenceClass.GetIgnoreNewFBAOffersForMediaType((MediaType)i));
                }
            }
            catch (Exception ex)
            {
                // The error is written to the console and rethrown, so a failed load makes the
                // constructor throw.
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void SaveDefaultCriteriaToPreference()
        {
            // Default indexes into PriceArray and RankArray: price indexes 15, 17, 19 and 22 show
            // "7", "8", "9" and "11", and rank indexes 10 and 55 show "40,000" and "10,000,000".
            // Every media type gets the same values.
            int[] priceIndex = new int[] { 15, 17, 19, 22, 35, 40, 45, 60 };
            int[] rankIndex = new int[] { 10, 20, 25, 34, 41, 47, 52, 55 };
            bool[] isTrigger = new bool[] { true, true, true, true, true, true, true, true };

            bool[] enableNo = new bool[MediaCount];
            int[] no = new int[MediaCount];
            int[] trigger = new int[MediaCount];

            for (int i = 0; i < MediaCount; i++)
            {
                PreferenceClass.SetIsTriggerEnabledIndexArray((MediaType)i, isTrigger);

                PreferenceClass.SetPriceSelectedIndexArray((MediaType)i, priceIndex);
                PreferenceClass.SetRankSelectedIndexArray((MediaType)i, rankIndex);
                PreferenceClass.SetIgnoreFBAOffersForMediaType((MediaType)i, false);
                PreferenceClass.SetIgnoreNewFBAOffersForMediaType((MediaType)i, false);
                PreferenceClass.SetUseAvgSalesRankForMediaType((MediaType)i, false);

                // No-rank pricing starts disabled with a price of 100, and the trigger type starts
                // as LowestAll.
                enableNo[i] = false;
                no[i] = 100;
                trigger[i] = (int)PricingTriggerType.LowestAll;
            }
            PreferenceClass.SetEnableNoRankArray(enableNo);
            PreferenceClass.SetNoRankPriceArray(no);
            PreferenceClass.SetTriggerIndexArray(trigger);
        }

        //Save Buy trigger info to preference manager.
        public void SaveBasicTriggerToPreference()
        {
            SaveBasicTriggerToPreference(PriceRankCrit);
        }

        /// <summary>
        /// Writes the three per-media arrays with one call each, then each media type's own
        /// settings. priceRankCrit must hold at least MediaCount groups, indexed by media type.
        /// </summary>
        public void SaveBasicTriggerToPreference(PriceRankCritType[] priceRankCrit)
        {
            int[] trigger = new int[MediaCount];
            int[] no = new int[MediaCount];
            bool[] enableNe = new bool[MediaCount];
            for (int i = 0; i < MediaCount; i++)
            {
                trigger[i] = ((int)priceRankCrit[i].TriggerType);
                no[i] = priceRankCrit[i].NoRankPrice;
                enableNe[i] = priceRankCrit[i].EnableNoRank;
            }
            PreferenceClass.SetTriggerIndexArray(trigger);
            PreferenceClass.SetNoRankPriceArray(no);
            PreferenceClass.SetEnableNoRankArray(enableNe);

            for (int i = 0; i < MediaCount; i++)
            {
                PreferenceClass.SetIsTriggerEnabledIndexArray((MediaType)i, priceRankCrit[i].IsTriggerEnabled);
                PreferenceClass.SetPriceSelectedIndexArray((MediaType)i, priceRankCrit[i].CritPriceIndex);
                PreferenceClass.SetRankSelectedIndexArray((MediaType)i, priceRankCrit[i].CritRankIndex);
                PreferenceClass.SetIgnoreFBAOffersForMediaType((MediaType)i, priceRankCrit[i].IgnoreFBAOffer);
                PreferenceClass.SetIgnoreNewFBAOffersForMediaType((MediaType)i, priceRankCrit[i].IgnoreNewFBAOffer);
                PreferenceClass.SetUseAvgSalesRankForMediaType((MediaType)i, priceRankCrit[i].UseAverageSalesRank);
            }
        }

        /// <summary>
        /// Builds the price list, 119 entries in all: index 0 is empty, 1 is "0" and 2 is "0.5". A
        /// whole number n from 1 to 9 sits at index 2n+1 with its half step after it, and n from 10
        /// to 99 sits at n+11, so 24 is at index 35. The values 100 to 450 in steps of 50 fill
        /// indexes 111 to 118.
        /// </summary>
        private void SetupPriceArray()
        {
            List<string> priceList = new List<string>();
            for (int i = 0; i < 100; i++)
            {
                if (i == 0)
                {
                    priceList.Add(string.Empty);
                    priceList.Add("0");
                    priceList.Add("0.5");
                }
                else
                {
                    priceList.Add(i.ToString(CultureInfo.CurrentCulture));
                    if (i < 10)
                    {
                        // Whole numbers and half steps use the current culture, so a device with a
                        // comma decimal separator shows "1,5", while index 2 stays the literal
                        // "0.5".
                        priceList.Add((i + 0.5).ToString(CultureInfo.CurrentCulture));
                    }
                }

            }

            // Adds 100, 150 and so on up to 450; the loop bound excludes 500.
            for (int i = 100; i < 500; i += 50)
            {
                priceList.Add(i.ToString(CultureInfo.CurrentCulture));
            }
            PriceArray = priceList.ToArray();
        }

        /// <summary>
        /// Reads one media type's settings from its group and converts its price and rank indexes
        /// to display strings through GetPriceAndRankForMedia.
        /// </summary>
        public void GetBasicTriggerForMedia(
                     MediaType mediaType, out int[] minPriceIndexArray, out int[] maxRankIndexArray,
                        out bool ignoreFBAPrice, out bool useAvgSalesRank,
                        out bool enableNoRank, out int noRankPrice, out PricingTriggerType trigerType,
                        out string[] minPriceValueArray, out string[] maxRankValueArray,
                        out bool[] isTriggerEnabled, out bool ignoreNewFbaPrice)
        {
            minPriceIndexArray = _criteriaGroups[(int)mediaType].CritPriceIndex;
            maxRankIndexArray = _criteriaGroups[(int)mediaType].CritRankIndex;
            ignoreFBAPrice = _criteriaGroups[(int)mediaType].IgnoreFBAOffer;
            useAvgSalesRank = _criteriaGroups[(int)mediaType].UseAverageSalesRank;
            enableNoRank = _criteriaGroups[(int)mediaType].EnableNoRank;
            noRankPrice = _criteriaGroups[(int)mediaType].NoRankPrice;
            trigerType = _criteriaGroups[(int)mediaType].TriggerType;
            isTriggerEnabled = _criteriaGroups[(int)mediaType].IsTriggerEnabled;
            ignoreNewFbaPrice = _criteriaGroups[(int)mediaType].IgnoreNewFBAOffer;
            GetPriceAndRankForMedia(mediaType, out minPriceValueArray, out maxRankValueArray);
        }

        public void SetCriteriaIndexForMedia(MediaType mediaType, int[] priceIndex, int[] rankIndex,
            bool ignoreFBAPrice, bool useAvgSalesRank,
            bool enableNoRank, int noRankPrice, PricingTriggerType trigger, bool[] isSelectedtriggers, bool ignoreNewFBAPrice)
        {
            if (_criteriaGroups != null)
            {
                // Writes into the existing group in place rather than replacing it.
                PriceRankCritType RankType = _criteriaGroups[(int)mediaType];

                for (int i = 0; i < PricingAndRankSteps; i++)
                {
                    // A null priceIndex throws before anything is written, but a null rankIndex
                    // throws after price step 0 has been copied. An array shorter than eight
                    // entries throws after a partial copy.
                    if (priceIndex != null)
                    {
                        RankType.CritPriceIndex[i] = priceIndex[i];
                    }
                    else
                    {
                        throw new ApplicationException("priceIndex is null");
                    }

                    if (rankIndex != null)
                    {
                        RankType.CritRankIndex[i] = rankIndex[i];
                    }
                    else
                    {
                        throw new ApplicationException("rankIndex is null");
                    }

                    if (isSelectedtriggers != null)
                    {
                        RankType.IsTriggerEnabled[i] = isSelectedtriggers[i];
                    }
                    else
                    {
                        // A null isSelectedtriggers enables all eight steps instead of throwing.
                        RankType.IsTriggerEnabled[i] = true;
                    }
                }
                RankType.IgnoreFBAOffer = ignoreFBAPrice;
                RankType.UseAverageSalesRank = useAvgSalesRank;
                RankType.EnableNoRank = enableNoRank;
                RankType.NoRankPrice = noRankPrice;
                RankType.TriggerType = trigger;
                RankType.IgnoreNewFBAOffer = ignoreNewFBAPrice;
            }
            else
            {
                throw new ApplicationException("_criteriaGroups is null");
            }
        }

        private void GetPriceAndRankForMedia(MediaType media, out string[] minPriceArray, out string[] minRankArray)
        {
            int[] pricesIndexArray = _criteriaGroups[(int)media].CritPriceIndex;
            int[] ranksIndexArray = _criteriaGroups[(int)media].CritRankIndex;

            minPriceArray = new string[pricesIndexArray.Length];
            minRankArray = new string[pricesIndexArray.Length];
            for (int i = 0; i < minPriceArray.Length; i++)
            {
                // An index past the end is clamped to the last entry and written back into the
                // array read from CritPriceIndex or CritRankIndex. Price index 200 becomes 118,
                // which shows "450", and rank index 80 becomes 56, which shows "20,000,000".
                if (pricesIndexArray[i] >= PriceArray.Length) pricesIndexArray[i] = PriceArray.Length - 1;
                if (ranksIndexArray[i] >= RankArray.Length) ranksIndexArray[i] = RankArray.Length - 1;
                minPriceArray[i] = PriceArray[pricesIndexArray[i]];
                minRankArray[i] = RankArray[ranksIndexArray[i]];
            }
        }
    }
}
