/*
 * Cleans, repairs and checks barcode text from OCR as ISBN-10, ISBN-13 or GTIN, and accepts it.
 * GetCorrectISBNorUPCText drives this through DoVerifyIsbn, DoVerifyIsbn13,
 * DoVerifyBarcodeisValidISBNOrUPC and the ConvertTo10/ConvertTo13 pair. Among the checks, only
 * DoVerifyIsbn and DoEan2Isbn rewrite a caller's string, through a ref parameter. The two
 * previous-ISBN fields carry state between calls, so a 978-prefixed or ten-digit result is
 * returned only after an earlier call produced the same value. The other helpers map lookup
 * results and media types to display text, sort price lists, parse product URL segments and handle
 * Android toast, device and directory chores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Interface
{
	public static class Util
    {
        public static char ExcapeChar = '\r';

        // Amazon Lookup return Values

		public static readonly string[] OutputResult = new String[] {
			"Accept",
			"Reject",
			"Invalid Barcode",
			"Program Error",
			"Invalid License",
			"No Seller Listing",
			"Watch List",
			"No New",
			"Not Found",
			"No Used",
			"Multiple",
			"No FBA",
			"FBA",
			"No Non FBA",
			"Restricted"
		};

        /// <summary>
        /// Last 978 code seen by GetCorrectISBNorUPCText. A matching code is returned and this
        /// field is cleared; a different code is stored here and an empty string is returned
        /// instead. The field is shared by every caller across calls.
        /// </summary>
        private static string previousISBN13 = string.Empty;
        /// <summary>
        /// Same two-sighting rule as previousISBN13, for ten-character ISBN results.
        /// </summary>
        private static string previousISBN10 = string.Empty;

		/// <summary>
		/// Shows msg as a long, centered toast drawn as a black TextView with white text and
		/// 20-pixel padding. Null or empty text shows nothing, and so does a null
		/// StaticHolder.MainUI.
		/// </summary>
		public static void ShowToastInCenter(string msg, Android.Content.Context ApplicationContext)
		{
			if (string.IsNullOrEmpty(msg)) return;

            // The views are built inside RunOnUiThread because Android widgets must be created and
            // shown on the UI thread, so callers may run on any thread.
            StaticHolder.MainUI?.RunOnUiThread(() =>
            {
                var toastTextView = new Android.Widget.TextView(ApplicationContext)
                {
                    Text = msg
                };
                toastTextView.SetBackgroundColor(Android.Graphics.Color.Black);
                toastTextView.SetTextColor(Android.Graphics.Color.White);
                toastTextView.SetPadding(20, 20, 20, 20);
                Android.Widget.Toast toast = new Android.Widget.Toast(ApplicationContext)
                {
                    View = toastTextView,
                    Duration = Android.Widget.ToastLength.Long
                };

                toast.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                toast.Show();
            });
		}

		/// <summary>
		/// Deletes targetDir and everything under it, depth first: files are made writable and
		/// removed, subdirectories go through recursive calls, then the directory itself is
		/// removed. Returns true when the directory is absent or was removed. Returns false when
		/// the final delete throws; that exception is reported together with the caller's member
		/// name and line, which the compiler fills in. Exceptions from deleting single files are
		/// not caught and reach the caller.
		/// </summary>
		public static bool DeleteDirectory(string targetDir, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(targetDir);
            if (!directory.Exists)
            {
                return true; // Directory not exists, just return
            }
            // Remove files
            foreach (System.IO.FileInfo fileInfo in directory.GetFiles())
            {
                fileInfo.Attributes = System.IO.FileAttributes.Normal;// Clear read only attribute
                fileInfo.Delete();
            }
            // Remove directories
            foreach (System.IO.DirectoryInfo dirInfo in directory.GetDirectories())
            {
                // No caller info is passed, so a failure reported from this nested call names
                // DeleteDirectory and this line.
                DeleteDirectory(dirInfo.FullName);//Recursive delete
            }
            try
            {
                directory.Delete(true);
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash($"DeleteDirectory: {callerMemberName}:{lineNumber} name={targetDir}", e);
                return false; // Can't delete, return
            }
            return true;
        }
        public static string GetDeviceName()
        {
            string manufacturer = Android.OS.Build.Manufacturer;
            string model = Android.OS.Build.Model;
            // Manufacturer and model are joined with no separator, so "Maker" and "Phone1" give
            // "MakerPhone1".
            return manufacturer + model;
        }

        /// <summary>
        /// Returns the Android version.
        /// </summary>
        /// <returns>The Android version.</returns>
        public static String GetAndroidVersion()
        {
            // Build.VERSION.Sdk is the API level as a string, not the release name.
            return Android.OS.Build.VERSION.Sdk;
        }

        /// <summary>
        /// Returns the last two dot-separated labels of the URL's host. For host a.b.c, the last
        /// dot is at 3 and the search for an earlier dot from index 2 finds 1, so the result is
        /// b.c. For a single-dot host such as b.c, the inner search returns -1, the start becomes 0
        /// and the whole host is returned. An invalid URL makes the Uri constructor throw.
        /// </summary>
        public static String GetDomainNameOfUrlString(String urlString)
        {
            String hostName = new Uri(urlString).Host;
            return  hostName.Substring(hostName.LastIndexOf('.', hostName.LastIndexOf('.') -1) + 1);
        }

        /// <summary>
        /// Returns whether the pattern occurs anywhere in s, since the match is not anchored. The
        /// matched text is used only for the console line.
        /// </summary>
        private static bool MatchISBN(string s)
        {
            // An optional label (ISBN, hyphens, 10 or 13, spaces, ": ") is followed by thirteen or
            // ten characters that are digits or X, each allowed trailing hyphens or spaces. The
            // thirteen-character branch is tried first, so a longer code is not cut to ten.
            var pattern = @"(ISBN[-]*(1[03])*[ ]*(: ){0,1})*(([0-9Xx][- ]*){13}|([0-9Xx][- ]*){10})";
            var mtch = System.Text.RegularExpressions.Regex.Match(s, pattern);
            var result = System.Text.RegularExpressions.Regex.IsMatch(s, pattern);
            Console.WriteLine(string.Format("Match = {0} Value = {1}", result, mtch.Value));
            return result;
        }

        /// <summary>
        /// Returns the first accepted ISBN or UPC found in the OCR lines, or an empty string. For
        /// each line, the text after the first label marker is kept, reduced to letters and digits,
        /// has letter-for-digit misreads repaired, is reduced to digits, and is then tested against
        /// ISBN-13, GTIN and ISBN-10 rules. The caller's list is changed: a copy of all its text
        /// joined into one line is appended, so the merged text is tried after the single lines.
        /// Any exception is reported and yields an empty string.
        /// </summary>
        public static string GetCorrectISBNorUPCText(List<string> recognizedText)
        {
            try
            {
                int i = 0;
                // Markers are tried in this order, and the first one found wins. Shorter fragments
                // let a partly read label such as "SBN:" or "N-13" still match.
                string[] sysNos = new string[] { "isbn", "sbn", "bn", "n-10", "n-13", "10:", "13:", "0:", "3:" };
                i = 0;
                List<string> lineList = new List<string>();

                string allText = string.Join(" ", recognizedText);
                allText = allText.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");   //Merging all lines into one line
                // The append happens before the foreach below starts, so the loop reads the list
                // without changing it.
                recognizedText.Add(allText);

                foreach (string lineText in recognizedText)   //Splitting the strings by "\r", "\n", "\r/n"
                {
                    string[] splittedLines = lineText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    lineList.AddRange(splittedLines);
                }

                foreach (string line in lineList)
                {
                    int j = 0;
                    string tmpStr = line.ToLower();
                    string lstr = line;

                    StaticHolder.Log("GetCorrectISBNorUPCText", $"Input: {++j}: {line}");

                    foreach (string sys in sysNos)
                    {
                        if (tmpStr.IndexOf(sys, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // For the line "ISBN 0-306-40615-2", the marker isbn is found at 0,
                            // and lstr becomes " 0-306-40615-2". The search runs on tmpStr, but
                            // the original line is cut, so letter case survives for the repair
                            // step.
                            lstr = line.Substring(tmpStr.IndexOf(sys, StringComparison.OrdinalIgnoreCase) + sys.Length);
                            break;
                        }
                    }

                    // Only ASCII letters and digits remain: " 0-306-40615-2" becomes "0306406152".
                    // Letters are kept so misread ones can still be turned into digits.
                    lstr = System.Text.RegularExpressions.Regex.Replace(lstr, @"[^a-zA-Z0-9]", string.Empty).Trim();

                    string tempString = lstr;

                    // The repair runs only when the text starts with one of the four prefixes that
                    // are later rewritten to 978, or is exactly ten characters long.
                    if (lstr.StartsWith("978") || lstr.StartsWith("976") || lstr.StartsWith("290") || lstr.StartsWith("990")  /*isUPC */
                        || lstr.Length == 10)
                    {
                        //Scanning errors
                        lstr = System.Text.RegularExpressions.Regex.Replace(tempString, @"[blIODSZBZT10oszdgb]", m =>
                        {
                            // Letters that resemble a digit are replaced by it: O or D becomes 0,
                            // S or B becomes 5, lowercase b becomes 6. Any matched character
                            // without its own case, including the digits, is kept by the default
                            // branch.
                            switch (m.Value)
                            {
                                case "b":
                                    return "6";
                                case "I":
                                case "l":
                                    return "1";
                                case "o":
                                case "O":
                                case "D":
                                    return "0";
                                case "S":
                                case "B":
                                    return "5";
                                case "z":
                                case "Z":
                                    return "2";
                                case "T":
                                    return "7";
                                case "g":
                                    return "9";
                                default:
                                    return m.Value;
                            }
                        });
                    }

                    // Keeps the text from before digit-only filtering, so a trailing x can still
                    // be seen below.
                    string tempStr2 = lstr;

                    // Remove all non numerical characters
                    lstr = new System.Text.RegularExpressions.Regex("[^\\d]").Replace(lstr, "");

                    //ISBN ref: 0 – Anglophone countries;1 – Anglophone countries;2 – French-speaking countries;3 – German-speaking countries;4 – Japan;5 – Russian-speaking countries;7 – People's Republic of China;80-81 – Czech and Slovak Republics;951 – Finland
                    //UPB syncodes: 00~09 – USA and Canada;  300~379 – France;   400~440 – Germany;   450~459 + 490~499 – Japan;   460~469 – Russia;  500~509 – United Kingdom;  690~695 – China;  977 - serials (ISSN);  978 – Bookland (ISBN, which is a subset of UPC);   979 – music(newly(2008) added)

                    if (lstr.Length == 9)
                    {
                        {
                            // Nine digits mean one character is missing. A trailing x restores an
                            // X check digit; otherwise a leading 0 is added, so 306406152 becomes
                            // 0306406152.
                            if (tempStr2.ToLower().EndsWith('x'))
                            {
                                lstr += "X";//Removed 'X' earlier for REGEX filtering, now bring it back and make it into correct ISBN10
                            }
                            else
                            {
                                lstr = "0" + lstr;
                            }
                        }
                    }

                    if (lstr.Length > 9)
                    {
                        // util collects a thirteen-digit 978 candidate rebuilt from the digits. It
                        // replaces lstr only if its check digit verifies.
                        string util = string.Empty;
                        if (lstr.StartsWith("978") && lstr.Length > 13)
                        {
                            util = lstr.Substring(0, 13);
                        }
                        else if (lstr.Contains("978"))
                        {
                            // A 978 inside the string drops the leading digits, so 129780306406157
                            // gives 9780306406157.
                            int contains978 = lstr.IndexOf("978");
                            util = lstr.Substring(contains978);
                            if (util.Length >= 13)
                            {
                                util = util.Substring(0, 13);
                            }
                        }
                        else if (lstr.StartsWith("78") && lstr.Length >= 12)
                        {
                            // Twelve or more digits starting with 78 get a 9 put in front, making
                            // a 978 candidate.
                            util = "9" + lstr;
                        }
                        else if (lstr.StartsWith("8") && lstr.Length >= 11)
                        {
                            // Eleven or more digits starting with 8 get 97 put in front.
                            util = "97" + lstr;
                        }
                        //The ISBN13 check digits should be guaranteed to be correct
                        if (util.Length >= 13 && DoVerifyIsbn13(util))
                        {
                            // If the candidate fails, lstr keeps all its digits for the checks
                            // below.
                            lstr = util.Substring(0, 13);
                        }

                        // Twelve or thirteen digits starting with 978, 976, 290 or 990 are
                        // rewritten to start with 978, so 9760306406157 becomes 9780306406157.
                        if ((lstr.Length == 13 || lstr.Length == 12 /*isUPC*/) && (lstr.StartsWith("978") || lstr.StartsWith("976") || lstr.StartsWith("290") || lstr.StartsWith("990")))
                        {
                            lstr = "978" + lstr.Substring(3);
                        }
                        else if (lstr.Length >= 12)
                        {
                            // Other codes of twelve or more digits are returned at once when they
                            // are a valid ISBN or GTIN, with no second sighting. An invalid one
                            // moves on to the next line.
                            if (DoVerifyBarcodeisValidISBNOrUPC(lstr))
                            {
                                return lstr;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        if (lstr.StartsWith("978"))
                        {
                            if (lstr.Length >= 13)
                            {
                                lstr = lstr.Substring(0, 13);
                            }
                            // A thirteen-digit 978 string passes here even with a wrong check
                            // digit, which is recomputed on return. A shorter one, such as a
                            // rewritten twelve-digit code, must pass DoVerifyIsbn13, which needs
                            // thirteen digits, so it reaches the failure log.
                            if (DoVerifyIsbn13(lstr) || lstr.Length == 13 /*isUPC*/)
                            {
                                // Returned only when the previous 978 result was this same code.
                                // Clearing the field means a third identical read starts a new
                                // pair.
                                if (previousISBN13 == lstr)
                                {
                                    previousISBN13 = string.Empty;
                                    StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: OCR Finish! previousISBN13  = " + previousISBN13 + " return = " + lstr + "   ");

                                    if (!DoVerifyIsbn13(lstr))
                                    {
                                        // The check digit is rebuilt through ISBN-10:
                                        // 9780306406150 becomes 0306406152, then 9780306406157.
                                        lstr = ConvertTo13(ConvertTo10(lstr));
                                    }
                                    return lstr;
                                }
                                else
                                {
                                    StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: previousISBN13  = " + previousISBN13 + " newISBN = " + lstr + "   ");
                                    // On a first sighting the code is stored and nothing is
                                    // reported until a later call reads the same code.
                                    previousISBN13 = lstr;

                                    StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: Update: previousISBN13  = " + previousISBN13 + " newISBN = " + lstr + "   ");
                                    return string.Empty;
                                }
                            }
                            else
                            {
                                StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: DoVerifyIsbn13 fail! text= " + lstr + "   ");
                            }
                        }
                        else if (lstr.Length >= 10)
                        {
                            // When twelve or more digits start with 10 or 13, the last ten are
                            // kept; otherwise the first ten are kept, so 03064061529 gives
                            // 0306406152.
                            lstr = (lstr.Length >= 12 && (lstr.StartsWith("10") || lstr.StartsWith("13"))) ? lstr.Remove(0, lstr.Length - 10) : lstr.Substring(0, 10);
                            // On success, DoVerifyIsbn rewrites lstr to its checked form, with an
                            // upper-case X.
                            if (DoVerifyIsbn(ref lstr))
                            {

                                if (previousISBN10 == lstr)
                                {
                                    previousISBN10 = string.Empty;
                                    return lstr;
                                }
                                else
                                {
                                    StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: previousISBN10  = " + previousISBN10 + " newISBN = " + lstr + "   ");
                                    previousISBN10 = lstr;
                                    return string.Empty;
                                }
                            }
                            else
                            {
                                StaticHolder.Log("GetCorrectISBNorUPCText", "OCR Debug: DoVerifyIsbn fail! text= " + lstr + "   ");
                            }
                        }
                        // Logged for a line of ten or more digits that falls through the checks
                        // above; the loop then goes on to the next line.
                        StaticHolder.Log("GetCorrectISBNorUPCText", $"OCR Debug: GetCorrectISBNText Not Match: i={i}: line={line} text={lstr} {DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff")}  ");
                    }
                }
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("GetCorrectISBNText", e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds an ISBN-10 from thirteen characters without checking the prefix. Digits 4 to 12
        /// are kept, weighted 1 to 9, summed and taken mod 11, with 10 written as X. For
        /// 9780306406157, the body 030640615 sums to 145, and 145 mod 11 is 2, which gives
        /// 0306406152. Input that is not thirteen characters parsable as Int64 yields an empty
        /// string.
        /// </summary>
        public static string ConvertTo10(string isbn13)
        {
            /*
             * To convert 13 digits of ISBN to 10 digits!
             */
            string ret = string.Empty;
            long num;
            int sum = 0;
            int mod;
            char ch;
            if (!string.IsNullOrEmpty(isbn13) && isbn13.Length == 13 && Int64.TryParse(isbn13, out num))
            {
                ret = isbn13.Substring(3, 9);
                for (int i = 0; i < 9; i++)
                {
                    sum += int.Parse(ret[i].ToString()) * (i + 1);
                }
                mod = (sum % 11);
                ch = mod > 9 ? 'X' : mod.ToString()[0];
                ret += ch.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Builds an ISBN-13 as 978 plus the first nine characters; the old check digit is dropped.
        /// The new check digit comes from weights alternating 1 and 3. For 0306406152, the twelve
        /// digits 978030640615 sum to 93, and (10 - 3) mod 10 = 7, which gives 9780306406157.
        /// Invalid input yields an empty string.
        /// </summary>
        public static string ConvertTo13(string isbn10)
        {
            /*
             * To convert 10 digits of ISBN to 13 digits!
             */
            string ret = string.Empty;
            long num;
            int sum = 0;
            int mod;
            bool isNewCheckDigit;

            // When an X is present, only the first nine characters must parse; otherwise all ten
            // must. Contains runs before the null check, so isbn10 must not be null.
            if (isbn10.Contains("X"))
            {
                isNewCheckDigit = long.TryParse(isbn10.Substring(0, 9), out num);

            }
            else
            {
                isNewCheckDigit = long.TryParse(isbn10, out num);
            }
            if ((!string.IsNullOrEmpty(isbn10) && isbn10.Length == 10) & isNewCheckDigit)
            {
                sum = 0;
                ret = "978" + isbn10.Substring(0, 9);
                for (int i = 0; i < ret.Length; i++)
                {
                    sum += int.Parse(ret[i].ToString()) * ((i % 2 == 0) ? 1 : 3);
                }
                // The outer mod 10 turns a sum already divisible by 10 into check digit 0 instead
                // of 10.
                mod = (10 - (sum % 10)) % 10;
                ret += mod.ToString();


            }
            return ret;
        }


        /// <summary>
        /// Upper-cases only the first character, using the current culture, and keeps the rest.
        /// Null or empty input gives an empty string.
        /// </summary>
        public static string ToUpperFirstLetter(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            // convert to char array of the string
            var letters = source.ToCharArray();
            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);
            // return the array made of the new char array
            return new string(letters);
        }

        /// <summary>
        /// Returns true for a whole number with a non-zero integer part. For 3.0, 3/3 = 1, so true;
        /// for 3.5, 3.5/3 ≈ 1.17, so false; for -2.5, -2.5/-2 = 1.25, so false. Anything smaller
        /// than 1 in size, including 0, gives false. Values outside the int range make the cast
        /// throw OverflowException.
        /// </summary>
        public static bool IsZeroDecimal(decimal value)
        {
            int intValue = (int)value;
            if (intValue == 0)
                return false;
            else
                return (value / intValue) <= 1;
        }

        /// <summary>
        /// Rewrites input in place as an ISBN-10. A twelve- or thirteen-digit code starting with
        /// 978, 976, 290 or 990 is cut to digits 4 to 12, and a check digit weighted 10 down to 2,
        /// mod 11, is appended. Nine-character input just gets the check digit; any other length,
        /// and null or empty input, is left unchanged. For 9780306406157, the body 030640615 sums
        /// to 130, 130 mod 11 is 9, and 11 - 9 = 2, which gives 0306406152.
        /// </summary>
        public static void DoEan2Isbn(ref string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return;
            }
            if ((input.Length == 13 || input.Length == 12 /*isUPC*/) &&
                (input.StartsWith("978") || input.StartsWith("976") || input.StartsWith("290") || input.StartsWith("990")))
            {
                input = input.Substring(3, 9);
            }
            if (input.Length != 9)
            {
                return;
            }

            char[] charArray = input.ToCharArray();
            int sum;
            try
            {
                sum = int.Parse(charArray[0].ToString(CultureInfo.CurrentCulture)) * 10;
                sum += int.Parse(charArray[1].ToString(CultureInfo.CurrentCulture)) * 9;
                sum += int.Parse(charArray[2].ToString(CultureInfo.CurrentCulture)) * 8;
                sum += int.Parse(charArray[3].ToString(CultureInfo.CurrentCulture)) * 7;
                sum += int.Parse(charArray[4].ToString(CultureInfo.CurrentCulture)) * 6;
                sum += int.Parse(charArray[5].ToString(CultureInfo.CurrentCulture)) * 5;
                sum += int.Parse(charArray[6].ToString(CultureInfo.CurrentCulture)) * 4;
                sum += int.Parse(charArray[7].ToString(CultureInfo.CurrentCulture)) * 3;
                sum += int.Parse(charArray[8].ToString(CultureInfo.CurrentCulture)) * 2;
            }
            catch (Exception e)
            {
                // If the body holds a non-digit, input is left as the nine-character body without
                // a check digit.
                Console.WriteLine(e.Message);
                return;
            }

            // A remainder of 0 stays 0; any other remainder becomes 11 minus it, so the result is
            // 0 to 10, and 10 is written as X.
            int moded = sum % 11;
            if (moded != 0)
            {
                moded = 11 - moded;
            }
            if (10 != moded)
            {
                input = input + moded.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                input = input + "X";
            }
        }

        /// <summary>
        /// Check if the barcode is a valid ASIN (Amazon Standard Identification Number) rather than a ISBN10,
        /// as ASIN is a 10-digit alpha-numberic, varied from isbn10  which is [0-9], it must be detected via this way.       
        /// </summary>
        /// <param name="asin"></param>
        /// <returns></returns>
        public static bool DoVerifyASIN(string asin)
        {
            if (string.IsNullOrEmpty(asin) || asin.Trim().Length == 0)
            {
                return false;
            }
            // Only the length and a leading upper-case B are checked; the other nine characters
            // are not examined.
            if (asin.Length == 10 && asin.StartsWith("B"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks an ISBN-10 and also accepts a twelve- or thirteen-digit 978-family code, which
        /// DoEan2Isbn first turns into its ISBN-10 form. isbn is rewritten through ref even when
        /// the result is false: it is trimmed, upper-cased and possibly converted. Nine characters
        /// get an X appended, so they pass only when X is their correct check digit. The check
        /// digit is then recomputed from the first nine and compared: 0306406152 passes and
        /// 0306406153 fails.
        /// </summary>
        public static bool DoVerifyIsbn(ref string isbn)
        {
            if (string.IsNullOrEmpty(isbn) || isbn.Trim().Length == 0)
            {
                return false;
            }
            isbn = isbn.Trim().ToUpper();
            if (isbn.Length >= 12)
            {
                DoEan2Isbn(ref isbn);
            }

            if (isbn.Length == 9)
            {
                isbn = isbn + "X";
            }

            if (isbn.Length != 10)
            {
                return false;
            }
            string nisbn10 = isbn.Substring(0, 9);
            char[] charArray = nisbn10.ToCharArray();
            int sum;
            try
            {
                sum = int.Parse(charArray[0].ToString(CultureInfo.CurrentCulture)) * 10;
                sum += int.Parse(charArray[1].ToString(CultureInfo.CurrentCulture)) * 9;
                sum += int.Parse(charArray[2].ToString(CultureInfo.CurrentCulture)) * 8;
                sum += int.Parse(charArray[3].ToString(CultureInfo.CurrentCulture)) * 7;
                sum += int.Parse(charArray[4].ToString(CultureInfo.CurrentCulture)) * 6;
                sum += int.Parse(charArray[5].ToString(CultureInfo.CurrentCulture)) * 5;
                sum += int.Parse(charArray[6].ToString(CultureInfo.CurrentCulture)) * 4;
                sum += int.Parse(charArray[7].ToString(CultureInfo.CurrentCulture)) * 3;
                sum += int.Parse(charArray[8].ToString(CultureInfo.CurrentCulture)) * 2;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            int moded = sum % 11;
            if (moded != 0)
            {
                moded = 11 - moded;
            }
            if (10 != moded)
            {
                nisbn10 += moded.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                nisbn10 += "X";
            }

            bool output = string.Compare(nisbn10, isbn, StringComparison.OrdinalIgnoreCase) == 0;
            if (output) isbn = nisbn10;
            return output;
        }

        /// <summary>
        /// Determines whether a isbn or a upc barcode is valid
        /// </summary>
        /// <returns><c>true</c> if this instance is valid barcode the specified barcode; otherwise, <c>false</c>.</returns>
        /// <param name="barcode">Barcode.</param>

        public static bool DoVerifyBarcodeisValidISBNOrUPC(string barcode)
        {
            bool isValid = false;
            if (barcode.Length == 10 || barcode.Length == 9)
            {
                // barcode is a value parameter, so the ref rewrite changes only this method's
                // copy.
                isValid = DoVerifyIsbn(ref barcode);
            }
            else if (barcode.Length == 13)
            {
                var input = barcode;
                isValid = DoVerifyIsbn(ref input);
            }
            // Twelve digits get the GTIN check only when the ISBN checks failed, while thirteen
            // digits always get it, so their GTIN result replaces the ISBN one. Other lengths keep
            // the ISBN result. A null barcode throws on Length.
            if ((!isValid && barcode.Length == 12) || barcode.Length == 13)
            {
                isValid = DoVerifyUPC(barcode);
            }
            return isValid;
        }

        public static bool DoVerifyIsbn13(string isbn13)
        {
            // Hyphens are removed, then the first twelve digits are weighted 1 and 3 alternately,
            // and (10 - sum mod 10) mod 10 must equal the thirteenth digit. For 9780306406157 the
            // sum is 93, which gives 7, so it passes. Only the first thirteen digits count, and a
            // null argument throws on Length.
            if (isbn13.Length < 13)
            {
                return false;
            }

            bool bResult = false;
            if (!string.IsNullOrEmpty(isbn13))
            {
                var isbnNumber = isbn13;
                if (isbn13.Contains('-'))
                {
                    isbnNumber = isbn13.Replace("-", "");
                }
                if (!Int64.TryParse(isbnNumber, out _))
                {   //If contains any non numeric or '-' symbol, consider it not a valid isbn
                    return false;
                }
                int sum = 0;
                for (int i = 0; i < 12; i++) //i should be equal or less than isbnNumber.Length -1
                {
                    sum += int.Parse(isbnNumber[i].ToString()) * ((i % 2 == 1) ? 3 : 1);
                }
                int mod = (sum % 10);
                int rem = 10 - mod;
                if (rem == 10)
                {
                    rem = 0;
                }
                bResult = (rem == int.Parse(isbnNumber[12].ToString()));
            }
            return bResult;
        }

        public static bool IsDigitsOnly(string str)
        {
            // True when every char is an ASCII digit from 0 to 9. An empty string gives true, and
            // null throws.
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        public static string TryGetISBNnumber(string[] strArray)
        {
            // Returns the ID that follows a segment containing dp, so ["", "Title", "dp",
            // "0306406152"] gives 0306406152. An ID that passes DoVerifyASIN is returned as it is.
            // Any other ID is returned in whatever form DoVerifyIsbn leaves it, valid or not.
            // Without such a segment, the result is an empty string.
            string ISBN = string.Empty;
            if (strArray.Length > 3 && strArray[2].Contains("dp"))
            {
                ISBN = strArray[3];
                // To handle ASIN and ISBN in order.
                if (!DoVerifyASIN(ISBN))
                {
                    DoVerifyIsbn(ref ISBN);
                }
                return ISBN;
            }
            return ISBN;
        }

        public static string TryGetTitle(string[] urlSegments)
        {
            // Takes the first segment containing a hyphen, strips slashes and turns hyphens into
            // spaces, so "Some-Book-Title" gives "Some Book Title". With no hyphenated segment,
            // FirstOrDefault yields null and Replace throws NullReferenceException.
            return urlSegments.FirstOrDefault(s => s.Contains("-")).Replace("/", string.Empty).Replace("-", " ");
        }

        public static string TrimmingString(string str)
        {
            // Cuts at the first dot, then at the first underscore, then at the first hyphen:
            // "abc-def_1.txt" gives "abc-def_1", then "abc-def", then "abc". A string with none of
            // them comes back unchanged.
            string s = str;
            string[] stringArray = str.Split('.');
            if (stringArray.Length > 1)
            {
                s = stringArray[0];
            }
            stringArray = s.Split('_');
            if (stringArray.Length > 1)
            {
                s = stringArray[0];
            }
            stringArray = s.Split('-');
            if (stringArray.Length > 1)
            {
                s = stringArray[0];
            }
            return s;
        }

        public static void SortArray(List<int> pricingArray)
        {
            // Sort from Min to Max
            if (pricingArray.Count == 0)
                return;
            // Sorts ascending in place. An empty list returns before this call, because QSort
            // reads the element at left.
            QSort(pricingArray, 0, pricingArray.Count - 1);
        }

        internal static void QSort(List<int> pricingArray, int left, int right)
        {
            //Quicksort
            int lf = left;
            int ri = right;
            // The first element is the pivot and leaves a hole. The right scan moves a smaller
            // value into the hole, and the left scan moves a larger value into the new hole, until
            // the two ends meet. For [3, 1, 4, 2], pivot 3 ends at index 2 with [2, 1, 3, 4], and
            // then [2, 1] is sorted.
            int pivot = pricingArray[left];
            while (left < right)
            {
                while (pricingArray[right] >= pivot && left < right)
                {
                    right--;
                }
                if (left != right)
                {
                    pricingArray[left] = pricingArray[right];
                    left++;
                }
                while (pricingArray[left] <= pivot && left < right)
                {
                    left++;
                }
                if (left != right)
                {
                    pricingArray[right] = pricingArray[left];
                    right--;
                }
            }
            // left now marks the pivot's final slot. pivot is reused to hold that index for the two
            // recursive calls.
            pricingArray[left] = pivot;//plug
            pivot = left;
            left = lf;
            right = ri;
            if (left < pivot)
                QSort(pricingArray, left, pivot - 1);
            if (right > pivot)
                QSort(pricingArray, pivot + 1, right);
        }


        public static int GetOfferNumber(decimal[] usedPriceArray)
        {
            // Counts the prices before the first zero: [5, 3, 0, 7] gives 2, and a leading zero
            // gives 0.
            return usedPriceArray.TakeWhile(price => price != 0).Count();
        }

        public static void ConvertArrayListToList<T>(System.Collections.ArrayList input, out List<T> output)
        {
            // Copies every element into a new list; Cast throws InvalidCastException when an
            // element is not a T.
            output = input.Cast<T>().ToList();
        }

        //convert Media classification types from MediaTypes to MediaType
        public static MediaType ConvertMediaType2ToMediaType(MediaType2 mediaType2)
        {
            // Six categories have a MediaType counterpart: Books maps to Book and VideoGames to
            // VideoGame, and every other value maps to Other.
            switch (mediaType2)
            {
                case MediaType2.Books:
                    return MediaType.Book;
                case MediaType2.CD:
                    return MediaType.CD;
                case MediaType2.VHS:
                    return MediaType.VHS;
                case MediaType2.DVD:
                    return MediaType.DVD;
                case MediaType2.Software:
                    return MediaType.Software;
                case MediaType2.VideoGames:
                    return MediaType.VideoGame;
                default:
                    return MediaType.Other;
            }
        }

        public static bool IsSpecialPriceCase(LookupReturnValue result)
        {
            // True for the five results that report a missing kind of offer or listing.
            return (result == LookupReturnValue.NoFBAOffer ||
                result == LookupReturnValue.NoNewOffer ||
                result == LookupReturnValue.NoUsedOffer ||
                result == LookupReturnValue.NoSellerListing ||
                result == LookupReturnValue.NoNonFBAOffer);
        }

        public static bool IsItemasBuy(LookupReturnValue result)
        {
            // A buy decision covers FBABuy, Buy and every IsSpecialPriceCase result.
            return (result == LookupReturnValue.FBABuy ||
                result == LookupReturnValue.Buy ||
                IsSpecialPriceCase(result));
        }

        public static bool AdvTriggerIsNullOrReject(ItemResult itemResult)
        {
            // True when no trigger was used or the lookup ended in Reject; itemResult must not be
            // null.
            return itemResult.TriggerUsed == null || itemResult.Result == LookupReturnValue.Reject;
        }

        public static string DisplayBuyDecisionTextAndRestrictionResult(LookupReturnValue result, ItemReturnInfo returnInfo)
        {
            StaticHolder.Log(StaticHolder.PerformanceLog, "Start DisplayBuyDecisionText ");

            string decisionText = DisplayBuyDecisionText(result);

            StaticHolder.Log(StaticHolder.PerformanceLog, "Start DisplayRestrictedInfo ");

            string restrictionDisplayText = DisplayRestrictedInfo(returnInfo);

            // The decision text and the restriction mark are joined with no space between them.
            return decisionText + restrictionDisplayText;

        }

        public static string DisplayTriggerAcceptMsgAndRestrictionResult(string triggerAcceptMsg, ItemReturnInfo returnInfo)
        {
            string restrictionDisplayText = DisplayRestrictedInfo(returnInfo);
            // A space separates the message and the mark, and it stays even when the mark is
            // empty.
            return triggerAcceptMsg + " " + restrictionDisplayText;
        }

        public static string DisplayRestrictedInfo(ItemReturnInfo returnInfo)
        {
            // Only Allow and Unknown produce a mark; NotCheckYet and every other value give an
            // empty string.
            switch (returnInfo.RestrictedItem)
            {
                case RestrictionType.NotCheckYet:
                    return string.Empty;
                case RestrictionType.Allow:
                    return "✓";
                case RestrictionType.Unknown:
                    return "?";
                default:
                    return string.Empty;
            }
        }

        private static string DisplayBuyDecisionText(LookupReturnValue result)
        {
            // OutputResult is indexed by the numeric value of result, so the order of the array is
            // what ties each value to its text. Negative values, and values past the fifteen
            // entries, give an empty string.
            if (result < 0 || (int)result >= OutputResult.Length)
            { return string.Empty; }
            else
            { return OutputResult[(int)result]; }
        }

        public static bool SpecialCase(LookupReturnValue result)
        {
            // Error and not-found results, plus every IsSpecialPriceCase value.
            return result == LookupReturnValue.InvalidBarcode
                       || result == LookupReturnValue.ProgramError
                       || result == LookupReturnValue.InvalidLicense
                       || result == LookupReturnValue.NoSellerListing
                       || result == LookupReturnValue.NoNewOffer
                       || result == LookupReturnValue.NotFound
                       || Util.IsSpecialPriceCase(result);
        }

        public static string GetDescription(MediaType2 media)
        {
            // Most labels match the enum name, but some are shortened, such as HealthAndBeauty to
            // Health. Books and Book_UPC both give Book, and Other, Max and unlisted values give
            // Other.
            switch (media)
            {
                case MediaType2.Books:
                    return "Book";
                case MediaType2.CD:
                    return "CD";
                case MediaType2.VHS:
                    return "VHS";
                case MediaType2.DVD:
                    return "DVD";
                case MediaType2.Software:
                    return "Software";
                case MediaType2.VideoGames:
                    return "VideoGame";
                case MediaType2.Toy:
                    return "Toy";
                case MediaType2.Grocery:
                    return "Grocery";
                case MediaType2.Home:
                    return "Home";
                case MediaType2.HealthAndBeauty:
                    return "Health";
                case MediaType2.PreIsbnBook:
                    return "PreIsbn";
                case MediaType2.Apparel:
                    return "Apparel";
                case MediaType2.OfficeProduct:
                    return "Office";
                case MediaType2.LawnPatio:
                    return "LawnPatio";
                case MediaType2.CE:
                    return "CE";
                case MediaType2.SingleDetailPageMisc:
                    return "SingleDetailPageMisc";
                case MediaType2.Jewelry:
                    return "Jewelry";
                case MediaType2.Book_UPC:
                    return "Book";
                case MediaType2.Sports:
                    return "Sports";
                case MediaType2.Wireless:
                    return "Wireless";
                case MediaType2.Photography:
                    return "Photography";
                case MediaType2.NetworkMediaPlayer:
                    return "NetworkMediaPlayer";
                case MediaType2.Shoes:
                    return "Shoes";
                case MediaType2.HomeImprovement:
                    return "HomeImprovement";
                case MediaType2.PersonalComputer:
                    return "Computer";
                case MediaType2.DigitalVideoGames:
                    return "DigitalVideoGame";
                case MediaType2.AlcoholicBeverage:
                    return "AlcoholicBeverage";
                case MediaType2.Lighting:
                    return "Lighting";
                case MediaType2.AmazonCertifiedUsedVideoGames:
                    return "AmazonCertifiedUsedVideoGame";
                case MediaType2.Speakers:
                    return "Speaker";
                case MediaType2.MusicalInstruments:
                    return "Instrument";
                case MediaType2.ArtandCraftSupply:
                    return "ArtSupply";
                case MediaType2.CarAudioorTheater:
                    return "CarAudio";
                case MediaType2.GPSorNavigationSystem:
                    return "GPS";
                case MediaType2.Kitchen:
                    return "Kitchen";
                case MediaType2.Furniture:
                    return "Furniture";
                case MediaType2.AutomotivePartsandAccessories:
                    return "Automotive";
                case MediaType2.BISS:
                    return "BISS";
                case MediaType2.ReceiverorAmplifier:
                    return "ReceiverorAmplifier";
                case MediaType2.PetProducts:
                    return "Pet";
                case MediaType2.BabyProduct:
                    return "Baby";
                case MediaType2.GiftCard:
                    return "GiftCard";
                case MediaType2.Wine:
                    return "Wine";
                case MediaType2.HomeTheater:
                    return "HomeTheater";
                case MediaType2.DigitalSoftware:
                    return "DigitalSoftware";
                case MediaType2.MajorAppliances:
                    return "MajorAppliance";
                case MediaType2.WirelessPhoneAccessory:
                    return "WirelessPhoneAccessory";
                case MediaType2.Watch:
                    return "Watch";
                case MediaType2.DownloadableSoftware:
                    return "DownloadableSoftware";
                case MediaType2.DigitalMusicTrack:
                    return "DigitalMusicTrack";
                case MediaType2.DigitalMusicAlbum:
                    return "DigitalMusicAlbum";
                case MediaType2.Gourmet:
                    return "Gourmet";
                case MediaType2.Collectibles:
                    return "Collectible";
                case MediaType2.Classical:
                    return "Classical";
                case MediaType2.AuthorityNonBuyable:
                    return "AuthorityNonBuyable";
                case MediaType2.PCAccessory:
                    return "PCAccessory";
                case MediaType2.Luggage:
                    return "Luggage";
                case MediaType2.AE:
                    return "AE";
                case MediaType2.Gift:
                    return "Gift";
                case MediaType2.PaperCatalog:
                    return "PaperCatalog";
                case MediaType2.EntertainmentMemorabilia:
                    return "EntertainmentMemorabilia";
                case MediaType2.Movie:
                    return "Movie";
                case MediaType2.TVSeriesEpisodeVideoonDemand:
                    return "TVSeriesEpisodeVideoonDemand";
                case MediaType2.MotorCycle:
                    return "MotorCycle";
                case MediaType2.DigitalDeviceAccessory:
                    return "DigitalDeviceAccessory";
                case MediaType2.eBooks:
                    return "eBook";
                case MediaType2.WirelessPlan:
                    return "WirelessPlan";
                case MediaType2.WirelessPhone:
                    return "Phone";
                case MediaType2.Hobby:
                    return "Hobby";
                case MediaType2.Other:
                    return "Other";
                case MediaType2.Max:
                    return "Other";
                default:
                    return "Other";
            }
        }

        // Find out UPC
        //
        // UPC-A barcodes are twelve digits in length with a check.
        // UPC-E barcodes are eight digits in length with a check.
        public static bool DoVerifyUPC(string barcode)
        {
            // Passes on to IsValidGtin, so 8-, 12-, 13- and 14-digit codes with a correct check
            // digit all pass.
            bool bResult = IsValidGtin(barcode);
            return bResult;
        }

        /// <summary>When given the International Product Code (IPC)/Barcode number, this function determines whether or not the code is a
        /// proper GTIN (Global Trade Item Number). This includes UPC-A, UPC-E, EAN-13 and EAN-8.
        /// </summary>
        /// <param Name="UPCBarcode">Code number to check.</param>
        /// <returns>True/False indicating whether or not the given code is a valid GTIN.</returns>
        private static bool IsValidGtin(string UPCBarcode)
        {
            // Null, blank and wrong-length input fail. Every character must pass char.IsNumber,
            // and the last digit must equal the check digit computed from the others.
            if (string.IsNullOrWhiteSpace(UPCBarcode))
            {
                return false;
            }
            //A valid GTIN must be 8, 12, 13 or 14 digits in length
            if (UPCBarcode.Length != 8 && UPCBarcode.Length != 12 && UPCBarcode.Length != 13 && UPCBarcode.Length != 14)
            {
                return false;
            }

            //Loops through each character in the array. For each iteration of the loop, the integer
            //value is determined for the current item in the array. Each integer value for each
            //character in the array is then added together.
            int sum = 0;
            for (int i = 0; i < UPCBarcode.Length - 1; ++i)
            {
                //Determines if the current character in the array is not a number.
                if (!char.IsNumber(UPCBarcode[i]))
                {
                    //If the character is not a number, this function returns False, indicating that 
                    //the given number is not a GTIN because it contains non-numeric characters.
                    return false;
                }

                int current = (int)Char.GetNumericValue(UPCBarcode[i]);
                // Weights are aligned from the right: when Length + i is even, the weight is 3, so
                // the digit just before the check digit always gets 3 at any length. For
                // 012345678905, the first eleven digits weigh 3, 1, 3 and so on and sum to 85, so
                // the check digit is (10 - 5) mod 10 = 5, which matches.
                if ((UPCBarcode.Length + i) % 2 == 0)
                {
                    sum += current * 3;
                }
                else
                {
                    sum += current;
                }
            }

            //Determines if the last character in the array is not a number.
            char lastDigit = UPCBarcode[UPCBarcode.Length - 1];
            if (!char.IsNumber(lastDigit))
            {
                //If it's not a number, this function returns False, indicating that 
                //the given number is not a GTIN because it contains non-numeric characters.
                return false;
            }

            // The outer mod 10 maps a sum already divisible by 10 to check digit 0.
            return (int)Char.GetNumericValue(lastDigit) == (10 - (sum % 10)) % 10;
        }
    }
}
