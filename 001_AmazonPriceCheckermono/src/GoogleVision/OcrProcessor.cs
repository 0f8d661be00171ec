/*
 * Receives text blocks from a Vision text detector and turns them into scan results, in one of two
 * modes chosen by IsOCRSearch. In search mode, the block texts of one batch go to
 * Util.GetCorrectISBNorUPCText, and a non-empty code is raised through OnScanResult. Otherwise,
 * candidate titles are built from each block's leading lines and deduplicated into titleList,
 * which keeps growing across batches until ClearTitleList; the whole list is then raised through
 * OnTextResult. Release detaches both events, so further detections raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Firebase.ML.Vision;
using Firebase.ML.Vision.Text;
using Firebase.ML.Vision.Common;

using GMSDetector = Android.Gms.Vision.Detector;
using GMSTexts = Android.Gms.Vision.Texts;
using Android.Runtime;
using Interface;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class OcrProcessor : Java.Lang.Object, GMSDetector.IProcessor
    {
        /// <summary>
        /// Shared across calls and handed to OnTextResult subscribers as this same instance, so
        /// subscribers see later additions and clears.
        /// </summary>
        readonly List<string> titleList = new List<string>();
        public bool IsOCRSearch { get; set; } = true;
        public event EventHandler<ScanResult<string>> OnScanResult;
        public event EventHandler<ScanResult<List<string>>> OnTextResult;

        public OcrProcessor(bool isOcrSearch)
        {
            IsOCRSearch = isOcrSearch;
        }
        /// <summary>
        /// Called once per processed frame. ocrTextList and count are local, so the search result
        /// and the one-time second-block merge apply per batch.
        /// </summary>
        public void ReceiveDetections(GMSDetector.Detections detections)
        {
            var ocrTextList = new List<string>();
           
            var blocks = detections.DetectedItems;
            string combinedResult = string.Empty;
            int count = 0;
            Log.Debug("ReceiveDetections", $"blocks.Size()={blocks.Size()}");
            for (int i = 0; i < blocks.Size(); i++)
            {
                var item = blocks.ValueAt(i) as GMSTexts.TextBlock;
                // item may be null here; both branches below guard against it before reading
                // item.Value.
                if (IsOCRSearch)
                {
                    if (item != null && item.Value != null)
                    {
                        ocrTextList.Add(item.Value);
                    }
                }
                else
                {
                    Log.Debug("ReceiveDetections", $"item.Value={item?.Value}");

                    if (item != null && item.Value != null)
                    {
                        
                        // Titles are cumulative prefixes of the first five lines joined by spaces:
                        // "Foo Bar\nBaz\nQux" yields "Foo Bar", "Foo Bar Baz" and "Foo Bar Baz
                        // Qux".
                        var tokens =  item.Value.Split(new string[]{ "\n" }, StringSplitOptions.None);
                        for (int j = 0; j < tokens.Length; j++){


                            if(j>=5){
                                break;
                            }

                            string new_title = string.Empty;
                            if(j == 0) {
                                new_title = tokens[0];
                            } else {
                                new_title = string.Join(" ",tokens.Take(j+1));
                            }


                            AddOcrTitle(new_title);
                        }

                        try
                        {

                            // Runs once per batch. If the newest title has fewer than ten words
                            // and there is a second block, the first six words of that block are
                            // appended to the title as one more candidate. If the second block is
                            // not a TextBlock, the appended text is null; the trimmed result then
                            // equals the existing title and is dropped as a duplicate.
                            if (count == 0 && titleList.Count > 0)
                            {
                                count++;
                                var lastTokens = titleList.Last().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                int num_tokens = lastTokens.Length;
                                if (num_tokens < 10 && blocks.Size() > 1)
                                {
                                    item = blocks.ValueAt(1) as GMSTexts.TextBlock;
                                    var secondPart_text = item!=null ? item.Value.Replace("\n", " ") : null;


                                    var cols = secondPart_text?.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                     if(cols!=null) {
                                          var n = Math.Min(cols.Length,6);

                                            var tArr = new string[n];
                                            Array.Copy(cols, tArr, n);
                                            secondPart_text = string.Join (" ",tArr);
                                     }


                                    string new_title = titleList.Last() + " " + secondPart_text;
                                    AddOcrTitle(new_title);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // An exception in the merge step is reported, and the loop continues
                            // with the next block.
                            StaticHolder.ReportCrash("ReceiveDetections: ", ex);
                        }
                        Log.Debug("ReceiveDetections", $"Text result before spell checking: {combinedResult}");
                    }
                }
            }

            if (IsOCRSearch)
            {
                if (ocrTextList.Count > 0)
                {
                    // The helper picks a code from all block texts of this batch; nothing is
                    // raised when it returns null or empty.
                    var ocrResult = Util.GetCorrectISBNorUPCText(ocrTextList);

                    if (!string.IsNullOrEmpty(ocrResult))
                    {
                        OnScanResult?.Invoke(null, new ScanResult<string> { Result = ocrResult, ResultType = ScanResultType.OCR });
                    }
                }
            }
            else
            {
                Log.Debug("", $"OnTextResult?.Invoke: titleList.Count = {titleList.Count}");
                // Raised whenever at least one title exists, including titles kept from earlier
                // batches.
                if(titleList.Count>0){
                    OnTextResult?.Invoke(null, new ScanResult<List<string>> { Result = titleList, ResultType = ScanResultType.Text });
                }

            }

        }

        /// <summary>
        /// Trims the text, drops null and anything of five characters or fewer, and skips exact
        /// duplicates. For example, "Hello" is rejected while "Hello!" is kept.
        /// </summary>
        void AddOcrTitle(string text){
            if(text == null){
                return;
            }

            text = text.Trim();
            if(text.Length<=5){
                return;
            }

            var allreadyExists = false;
            lock(titleList) { 
                if(titleList!=null){
                    allreadyExists = titleList.Contains(text);
                }
            }


            if(allreadyExists){
                return;
            }

            Log.Debug("AddOcrTitle", $"{text}");
            lock(titleList){
                if(titleList==null){
                    return;
                }
                titleList.Add(text);
            }

        }

        /// <summary>
        /// Empties the accumulated titles so the next batch starts fresh; subscribers holding the
        /// list see it emptied too.
        /// </summary>
        public void ClearTitleList() {
            titleList.Clear();
        }

      

        /// <summary>
        /// Removes all subscribers of both events.
        /// </summary>
        public void Release()
        {
            OnScanResult = null;
            OnTextResult = null;
        }
    }

    /// <summary>
    /// Carries a result value plus a ResultType that tells whether it came from code search or from
    /// title text.
    /// </summary>
    public class ScanResult<T>
    {
        public T Result { get; set; }
        public ScanResultType ResultType { get; set; }
    }
}
