/*
 * Looks up items by barcode and by title prefix in sorted, fixed-width binary files under
 * ConfigManager.DataPath. A barcode search checks the input's length, types it, and turns its
 * first nine characters into two 32-bit keys with encode. It then binary-searches the key file of
 * each data file of that type, and uses the record index it finds to read the same slot from that
 * data file's value, title, FBA, sales, quantity and rank files into an ItemResult. A title search
 * binary-searches title files for a case-insensitive prefix, collects neighbouring hits, then
 * reads author, year and prices at the same indices. Static fields shared by all instances hold
 * the license search counter and the optional in-memory copies of key files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Interface;
using Util = Interface.Util;

namespace CyvaNix.PELNELIN
{
    /// <summary>
    /// All mutable state is static, so ResetCounter or SetMaxCounter called on any instance changes
    /// how every instance searches.
    /// </summary>
    class SearchModule
    {
        /// <summary>
        /// Caps the combined number of title hits across all title files in one SearchTitle call;
        /// DecodeRank and DecodePrice also use its value 100, as a rank lower bound and as the
        /// price-offset divisor.
        /// </summary>
        internal const int TitleReturnMax = 100;
        private readonly double LOG_MAXIMUM_PRICE = Math.Log10(255);
        /// <summary>
        /// Counts SearchCore calls since the last license check; while it is zero or negative, the
        /// next SearchCore call validates the file cache and verifies the license first.
        /// </summary>
        static int searchCounter;
        private static int COUNTER_MAX_VERIFY = 100;
        /// <summary>
        /// Scale for one-byte logarithmic ranks: log10(2,000,000) is about 6.301, so UnLogRank maps
        /// byte 255 to about 2,000,000 and byte 0 to 0.
        /// </summary>
        private static readonly double LOG_MAXIMUM_RANK = Math.Log10(2000000);
        /// <summary>
        /// File searched with BinarySearchValidType; its five-byte records pair a nine-digit
        /// barcode prefix with a media-type byte that overrides the data file's category.
        /// </summary>
        internal const String VALID_TYPE_FILE_NAME = "d_types.txt";
        /// <summary>
        /// Restricted list for UPC barcodes: eight-byte records searched by BinarySearchRestricted
        /// using the first twelve digits.
        /// </summary>
        internal const String RESTRICTED_UPC_FILE_NAME = "d_list.txt";
        /// <summary>
        /// Restricted list for ISBN10 barcodes: eight-byte records searched by
        /// BinarySearchRestricted using the first nine digits.
        /// </summary>
        internal const String RESTRICTED_ISBN_FILE_NAME = "d_listib.txt";
        /// <summary>
        /// An FBA record of exactly this many bytes is decoded by Decode2 in its seven-byte layout;
        /// any other FbaSize takes the other layout.
        /// </summary>
        internal const int MEDIA_FBA_FILE_BYTE_SIZE = 7;
        /// <summary>
        /// Key file contents loaded by LoadKeyFilesIntoMemoryOnStartup, keyed by
        /// DataFile.KeyFileName rather than by full path; null until the first load and read only
        /// by SearchCoreInMemory.
        /// </summary>
        private static System.Collections.Generic.IDictionary<String, byte[]> KeyFilesInMemory = null;
        /// <summary>
        /// Set when a load throws, so SearchCoreInMemory stops retrying the load on every search
        /// and reads key files from disk instead.
        /// </summary>
        private static bool hasFailedLoadingKeyFiles = false;
        /// <summary>
        /// Chooses between SearchCoreInMemory and SearchCore; it starts as
        /// PreferenceClass.NewDatabaseVersion when the type is first used and can be changed at any
        /// time.
        /// </summary>
        public static bool UseMemoryForSearch { get; set; } = PreferenceClass.NewDatabaseVersion;

        /// <summary>
        /// Returns the records whose title starts with keyword, ignoring case, up to TitleReturnMax
        /// hits, or null if anything throws, including a null keyword or a missing file. Title
        /// files whose record width is shorter than the keyword are skipped, because the prefix
        /// compare takes keyword.Length characters from each record. totalMatch is shared across
        /// files, so a later file is searched only while earlier files left room under the cap.
        /// </summary>
        internal tile_search_return_type[] SearchTitle(String keyword)
        {
            ArrayList returnResults = new ArrayList();
            int totalMatch = 0;
            try
            {
                // Trimming comes first because the trimmed length is used both for the
                // record-width skip and for the prefix compare.
                keyword = keyword.Trim();
                int inputLen = keyword.Length;
                foreach (TitleFile tf in ConfigManager.TitleFiles)
                {
                    if (tf.TitleSize < inputLen) continue;
                    Hashtable matches = new Hashtable();
                    String fileName = Path.Combine(ConfigManager.DataPath, tf.TitleFileName);
                    FileStream fs = File.OpenRead(fileName);
                    BinaryReader br = new BinaryReader(fs);
                    // The title file is closed right after the search; GetTitleResult opens the
                    // side files itself, so only the record indices and raw names in matches carry
                    // over.
                    bool ok = BinarySearchTitle(keyword, tf.TitleSize, br, matches, ref totalMatch);
                    br.Close();
                    if (ok)
                    {
                        GetTitleResult(tf, matches, returnResults);
                    }
                    // The cap test runs after each file, so no further title files are opened once
                    // TitleReturnMax hits have been collected.
                    if (totalMatch >= TitleReturnMax) break;
                }
                // ToArray with the element type builds a typed array; a search with no hits yields
                // a zero-length array, not null.
                return (tile_search_return_type[])returnResults.ToArray(typeof(tile_search_return_type));
            } catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Binary-searches fixed-width ASCII records, which must be sorted in the case-insensitive
        /// order string.Compare(..., true) uses, for one whose first keyword.Length characters,
        /// trimmed, equal keyword. On the first hit it stores it, scans forward and then backward
        /// for adjacent hits, and stops; it returns true if any record matched. Each hit goes into
        /// matches under its record index, and totalMatch counts hits across calls.
        /// </summary>
        private bool BinarySearchTitle(String keyword, int keySize, BinaryReader br, Hashtable matches, ref int totalMatch)
        {
            int l = 0;
            // r starts at the record count rather than count - 1; the m < counter test keeps m
            // from addressing past the last record. With 10 records and a key above all of them, l
            // climbs to 10, m becomes 10 and the loop ends without reading.
            int r = (int)br.BaseStream.Length / keySize;
            int counter = (int)br.BaseStream.Length / keySize;
            int m;
            bool ok = false;
            ASCIIEncoding encoding = new ASCIIEncoding();
            while (r >= l && (m = (l + r) / 2) < counter)
            {
                // Records are fixed width, so record m starts at m times keySize with no index
                // needed.
                br.BaseStream.Position = m * keySize;
                byte[] data = br.ReadBytes(keySize);
                string name = encoding.GetString(data, 0, keySize);
                // Substring needs each record to hold at least keyword.Length characters, which
                // the TitleSize check in SearchTitle ensures; ASCII decoding gives one character
                // per byte.
                string tmp = name.Substring(0, keyword.Length).Trim();
                // A negative cr means the keyword sorts before this record, so the search moves
                // left; a positive cr moves right.
                int cr = string.Compare(keyword, tmp, true);
                if (cr == 0)
                {
                    ok = true;
                    totalMatch++;
                    matches.Add(m, name);
                    // The cap is checked between steps so neither scan starts once TitleReturnMax
                    // hits are recorded; the scans also stop themselves at the cap.
                    if (totalMatch == TitleReturnMax) break;
                    // A binary search lands on an arbitrary member of the run of equal prefixes,
                    // so scans in both directions from m collect the rest of that run.
                    ScanSearchTitles(keyword, keySize, br, m, matches, true, ref totalMatch);
                    if (totalMatch == TitleReturnMax) break;
                    ScanSearchTitles(keyword, keySize, br, m, matches, false, ref totalMatch);
                    break;

                }
                else if (cr < 0) r = m - 1;
                else l = m + 1;
            }
            return ok;
        }

        /// <summary>
        /// Walks one record at a time from startIndex in one direction, adding each record whose
        /// trimmed prefix equals keyword. It stops at the first non-matching record, at either end
        /// of the stream, or when totalMatch reaches TitleReturnMax. startIndex itself is not
        /// re-read, so it is never added twice.
        /// </summary>
        private void ScanSearchTitles(string keyword, int keySize, BinaryReader br, int startIndex, Hashtable matches, bool isScanForward, ref int totalMatch)
        {
            int counter = startIndex;
            bool stop = false;
            ASCIIEncoding encoding = new ASCIIEncoding();
            while (!stop)
            {
                if (isScanForward) counter++; else counter--;
                // The end test uses long arithmetic: an index is read only if all its keySize
                // bytes fit in the stream, so a trailing partial record is never read. With
                // keySize 50 and a 1000-byte file, index 19 is the last one read.
                if (counter < 0 || (long)(counter + 1) * keySize > br.BaseStream.Length) break;
                br.BaseStream.Position = counter * keySize;
                byte[] data = br.ReadBytes(keySize);
                string name = encoding.GetString(data, 0, keySize);
                string tmp = name.Substring(0, keyword.Length).Trim();
                int cr = string.Compare(keyword, tmp, true);
                if (cr == 0)
                {
                    matches.Add(counter, name);
                    totalMatch++;
                    if (totalMatch == TitleReturnMax) stop = true;
                }
                else stop = true;
            }
        }

        /// <summary>
        /// Builds one tile_search_return_type per entry of matches by reading the title file's side
        /// files at the same record index. The sup file gives author and year, the val file gives
        /// prices, rank, counts and conditions, and the optional new-value file gives two more new
        /// prices. Entries are appended in Hashtable enumeration order, which is not record order.
        /// The readers are closed only after the loop finishes.
        /// </summary>
        internal void GetTitleResult(TitleFile titleFile, Hashtable matches, ArrayList results)
        {
            String fileName = Path.Combine(ConfigManager.DataPath, titleFile.SupFileName);
            FileStream fs = File.OpenRead(fileName);
            BinaryReader brSup = new BinaryReader(fs);
            fileName = Path.Combine(ConfigManager.DataPath, titleFile.ValFileName);
            FileStream fs2 = File.OpenRead(fileName);
            BinaryReader brVal = new BinaryReader(fs2);
            FileStream fs3 = null;
            BinaryReader brValNew = null;
            // The new-value file is read only when a name is configured, ValNewSize is positive
            // and the file exists; otherwise new prices 1 and 2 are not set here.
            if (titleFile.ValNewFileName != null && titleFile.ValNewFileName.Trim() != String.Empty && titleFile.ValNewSize > 0)
            {
                fileName = Path.Combine(ConfigManager.DataPath, titleFile.ValNewFileName);
                if (File.Exists(fileName))
                {
                    fs3 = File.OpenRead(fileName);
                    brValNew = new BinaryReader(fs3);
                }
            }


            foreach (DictionaryEntry de in matches)
            {
                int finalIndex = Convert.ToInt32(de.Key);
                string title = de.Value.ToString().Trim();
                tile_search_return_type r = new tile_search_return_type();
                r.m_title = title;
                // Each sup record is AuthorSize text bytes followed by one year byte, hence the
                // AuthorSize + 1 stride.
                brSup.BaseStream.Position = finalIndex * (titleFile.AuthorSize + 1);
                byte[] authorByteArray = brSup.ReadBytes(titleFile.AuthorSize + 1);
                String author = new ASCIIEncoding().GetString(authorByteArray, 0, (int)(titleFile.AuthorSize));
                r.m_author = author;
                byte giveYear = authorByteArray[titleFile.AuthorSize];
                // The year byte is an offset from 1900: 105 gives "2005" and 0 gives "1900".
                int pubYear = 1900 + giveYear;
                r.m_pub_year = pubYear.ToString();

                brVal.BaseStream.Position = finalIndex * titleFile.ValSize;
                // The val record layout read below needs at least eight bytes: new price, used
                // price, rank, new count, used count, two more used prices and a packed condition
                // byte.
                byte[] priceData = brVal.ReadBytes(titleFile.ValSize);
                // Prices are stored as one logarithmic byte each; UnLogPrice turns 0 into 0 and
                // 255 into about 254.
                r.m_new_price[0] = UnLogPrice(priceData[0]);
                r.m_used_price[0] = UnLogPrice(priceData[1]);
                // Rank is one logarithmic byte; UnLogRank turns 128 into about 1,455.
                r.m_sales_rank = (uint)UnLogRank(priceData[2]);
                r.m_new_count = priceData[3];
                r.m_used_count = priceData[4];
                r.m_used_price[1] = UnLogPrice(priceData[5]);
                r.m_used_price[2] = UnLogPrice(priceData[6]);
                // Byte 7 packs three two-bit condition indices, the first condition in the highest
                // pair; each index is then looked up in ConfigManager.ConditionTexts.
                byte[] condtionIndex = DecompressCondition(priceData[7], 3);
                r.m_condition[0] = GetConditionText(condtionIndex[0]);
                r.m_condition[1] = GetConditionText(condtionIndex[1]);
                r.m_condition[2] = GetConditionText(condtionIndex[2]);

                if (brValNew != null)
                {
                    brValNew.BaseStream.Position = finalIndex * titleFile.ValNewSize;
                    byte[] priceDataNew = brValNew.ReadBytes(titleFile.ValNewSize);
                    r.m_new_price[1] = UnLogPrice(priceDataNew[0]);
                    r.m_new_price[2] = UnLogPrice(priceDataNew[1]);
                }
                results.Add(r);
            }
            brSup.Close();
            brVal.Close();
            if (brValNew != null) brValNew.Close();
        }

        /// <summary>
        /// Dispatches on the static UseMemoryForSearch flag. Both paths report a barcode of bad
        /// length or characters, or a miss, through ItemResult.Result rather than by returning
        /// null.
        /// </summary>
        internal Interface.ItemResult Search(String isbnOrUPC)
        {
            if (UseMemoryForSearch)
            {
                return SearchCoreInMemory(isbnOrUPC);
            } else
            {
                return SearchCore(isbnOrUPC);
            }
        }
        
        /// <summary>
        /// Looks a barcode up by reading key files from disk. Steps run in this order: a license
        /// and cache check on the first call after a counter reset, length and character checks,
        /// key derivation, then a walk over the data files of the matching barcode type. The first
        /// key file holding the key decides the result, and its record index selects the slot in
        /// every side file of that data file.
        /// </summary>
        private Interface.ItemResult SearchCore(String isbnOrUPC)
        {
            // VerifyLicense increments the shared counter, so the check runs once until
            // ResetCounter sets it back to zero; if the license keeps failing, VerifyLicense
            // throws LicenseInvalidException, which escapes this method.
            if (searchCounter <= 0)
            {
                ConfigManager.ValidateFileCache();
                VerifyLicense();
            }

            Interface.ItemResult retValue = null;
            isbnOrUPC = isbnOrUPC.Trim();
            // Only 9 to 13 characters are accepted: encode needs at least nine, and GetBarcodeType
            // maps 9 and 10 to ISBN10 and 12 and 13 to UPC.
            if (isbnOrUPC.Length < 9 || isbnOrUPC.Length > 13)
            {
                retValue = new Interface.ItemResult();
                retValue.Result = LookupReturnValue.InvalidBarcode;
                return retValue;
            }

            BarcodeTypeEnum type = GetBarcodeType(isbnOrUPC);
            uint encryptKey1, encryptKey2;
            try
            {
                // encode parses the first nine characters as a number, so any non-digit among them
                // throws and is reported as InvalidBarcode; an ISBN-10 ending in X still passes,
                // because the tenth character is not used.
                encode(isbnOrUPC, out encryptKey1, out encryptKey2);
            }
            catch
            {
                retValue = new Interface.ItemResult();
                retValue.Result = LookupReturnValue.InvalidBarcode;
                return retValue;
            }

            uint upcKeyEx = 0;
            if (type == BarcodeTypeEnum.UPC)
            {
                // For UPC, the characters after the ninth form an extra key that is compared
                // against a further field of the key file: "012345678905" gives 905, and a
                // 13-digit code gives its last four digits.
                upcKeyEx = Convert.ToUInt32(isbnOrUPC.Substring(9));
            }
            IEnumerator e = ConfigManager.DataFiles.ToArray().GetEnumerator();
            while (e.MoveNext())
            {
                DataFile df = (DataFile)e.Current;
                // Only data files of this barcode type are searched, and a missing key file is
                // skipped silently, so it reads as a miss rather than an error.
                if (df.BarcodeType != type) continue;
                bool foundIt = false;
                int foundInd = 0;
                string keyFile = Path.Combine(ConfigManager.DataPath, df.KeyFileName);
                if (!File.Exists(keyFile)) continue;
                FileStream fs = File.OpenRead(keyFile);
                BinaryReader br = new BinaryReader(fs);
                // foundInd is the record index in the key file; every side file below is read at
                // foundInd times its own record size, so all files of one DataFile must list items
                // in the same order.
                foundIt = BinarySearch(type, encryptKey1, encryptKey2, upcKeyEx, df.KeySize, br, out foundInd);
                br.Close();
                fs.Close();

                if (foundIt)
                {
                    // Version-14 files are decoded entirely by DataDecoderV14 and returned at
                    // once, skipping every later step; on this path that also requires
                    // NewDatabaseVersion, unlike SearchCoreInMemory.
                    if (PreferenceClass.NewDatabaseVersion && ConfigManager.FileVersion.StartsWith("14"))
                    {
                        var v14Decoder = new DataDecoderV14();
                        retValue = v14Decoder.DecodeItem(isbnOrUPC, df, type, foundInd);
                        return retValue;
                    }

                    retValue = new Interface.ItemResult();
                    retValue.Found = true;
                    // The price decoder fills five used and five new slots, ten FBA flags and
                    // bucket sizes split five and five, and eight multiple-at-lowest flags, hence
                    // these sizes.
                    retValue.NewOfferPrices = new decimal[5];
                    retValue.UsedOfferPrices = new decimal[5];
                    retValue.FBAIndicationForUsedOffers = new bool[5];
                    retValue.FBAIndicationForNewOffers = new bool[5];
                    retValue.UsedBucketSize = new int[5];
                    retValue.NewBucketSize = new int[5];
                    retValue.UsedIsMultipleAtLowest = new bool[5];
                    retValue.NewIsMultipleAtLowest = new bool[5];
                    int[] usedPrices = new int[5];
                    int[] newPrices = new int[5];
                    int usedCount = 0, newCount = 0;
                    byte[] conditions = new byte[5];
                    ulong rank = 0;
                    bool[] isFBA = new bool[10];
                    byte[] bucketSizes = new byte[10];
                    bool[] multiplies = new bool[8];
                    int fbaIndex = 0;
                    // Decode returns prices in whole tenths, so with this divisor 1234 becomes
                    // 123.4; zero or a negative value becomes 0.
                    decimal divisor = new decimal(10);
                    // Without a value file the item has no price data. It is flagged
                    // Reject only when the data file is marked Reject; otherwise it stays
                    // Found with empty prices.
                    if (!df.ValFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.ValFileName);
                        FileStream fsVal = File.OpenRead(keyFile);
                        BinaryReader brVal = new BinaryReader(fsVal);
                        brVal.BaseStream.Position = foundInd * df.ValSize;
                        byte[] rawData = brVal.ReadBytes((int)df.ValSize);
                        // Decode fills prices, counts, conditions, rank, flags and fbaIndex from
                        // one ValSize record at foundInd; the FBA and sales steps below reuse
                        // fbaIndex and some of the prices.
                        encoderLib.EncodePrice.Decode(rawData, ref usedPrices, ref newPrices, out usedCount, out newCount, ref conditions, out rank, ref isFBA, ref bucketSizes, ref multiplies, out fbaIndex);
                        retValue.Found = true;
                        for (int i = 0; i < newPrices.Length; i++)
                        {
                            if (newPrices[i] > 0) retValue.NewOfferPrices[i] = (decimal)newPrices[i] / divisor;
                            else retValue.NewOfferPrices[i] = new decimal(0);
                        }

                        for (int i = 0; i < usedPrices.Length; i++)
                        {
                            if (usedPrices[i] > 0) retValue.UsedOfferPrices[i] = (decimal)usedPrices[i] / divisor;
                            else retValue.UsedOfferPrices[i] = new decimal(0);
                        }

                        retValue.Rank = rank;
                        // The counts are cast to byte, so only their low eight bits are kept.
                        retValue.NewCount = (byte)newCount;
                        retValue.UsedCount = (byte)usedCount;
                        retValue.UsedCondition = new string[conditions.Length];
                        for (int i = 0; i < conditions.Length; i++) retValue.UsedCondition[i] = GetConditionText(conditions[i]);
                        // The first five isFBA and bucketSizes entries belong to used offers, the
                        // next five to new offers.
                        for (int i = 0; i < 5; i++) retValue.FBAIndicationForUsedOffers[i] = isFBA[i];
                        for (int i = 5; i < 10; i++) retValue.FBAIndicationForNewOffers[i - 5] = isFBA[i];
                        for (int i = 0; i < 5; i++) retValue.UsedBucketSize[i] = bucketSizes[i];
                        for (int i = 5; i < 10; i++) retValue.NewBucketSize[i - 5] = bucketSizes[i];
                        // Eight flags cover ten slots: the first three always go to used offers,
                        // and the other five go to used when the fifth used price is nonzero,
                        // otherwise to new. With a fifth used price of 12.5, used gets flags 0-4
                        // and new gets 5-7; with no fifth price, used gets 0-2 and new gets 3-7.
                        // The two slots left over are set false.
                        bool isLowest = retValue.UsedOfferPrices[4] != 0;
                        retValue.UsedIsMultipleAtLowest[0] = multiplies[0];
                        retValue.UsedIsMultipleAtLowest[1] = multiplies[1];
                        retValue.UsedIsMultipleAtLowest[2] = multiplies[2];
                        if (isLowest)
                        {
                            retValue.UsedIsMultipleAtLowest[3] = multiplies[3];
                            retValue.UsedIsMultipleAtLowest[4] = multiplies[4];
                            retValue.NewIsMultipleAtLowest[0] = multiplies[5];
                            retValue.NewIsMultipleAtLowest[1] = multiplies[6];
                            retValue.NewIsMultipleAtLowest[2] = multiplies[7];
                            retValue.NewIsMultipleAtLowest[3] = false;
                            retValue.NewIsMultipleAtLowest[4] = false;
                        }
                        else
                        {
                            retValue.NewIsMultipleAtLowest[0] = multiplies[3];
                            retValue.NewIsMultipleAtLowest[1] = multiplies[4];
                            retValue.NewIsMultipleAtLowest[2] = multiplies[5];
                            retValue.NewIsMultipleAtLowest[3] = multiplies[6];
                            retValue.NewIsMultipleAtLowest[4] = multiplies[7];
                            retValue.UsedIsMultipleAtLowest[3] = false;
                            retValue.UsedIsMultipleAtLowest[4] = false;
                        }
                        brVal.Close();
                        fsVal.Close();
                    }
                    else
                    {
                        if (df.Reject == true)
                        {
                            retValue.Found = false;
                            retValue.Result = LookupReturnValue.Reject;
                        }
                    }

                    // The loop bound is UsedShipping's length, and both shipping arrays receive
                    // the data file's single AmznShipCredit at each index.
                    for (int i = 0; i < retValue.UsedShipping.Length; i++)
                    {
                        retValue.UsedShipping[i] = df.AmznShipCredit;
                        retValue.NewShipping[i] = df.AmznShipCredit;
                    }
                    // The category comes from the data file first; a hit in d_types below replaces
                    // it.
                    retValue.Media2 = (Interface.MediaType2)df.CategoryID;
                    //d_types
                    String fileName = Path.Combine(ConfigManager.DataPath, VALID_TYPE_FILE_NAME);
                    // When d_types is present it is searched for every found item, whatever its
                    // barcode type.
                    if (File.Exists(fileName))
                    {
                        using (FileStream fs3 = File.OpenRead(fileName))
                        {
                            using (BinaryReader br3 = new BinaryReader(fs3))
                            {
                                int foundIndTmp;
                                bool ok = BinarySearchValidType(isbnOrUPC, 5, br3, out foundIndTmp);
                                if (ok)
                                {
                                    // On a hit the reader sits just after the four-byte key, so
                                    // ReadByte returns the record's type byte, which is stored one
                                    // higher than MediaType2: byte 3 gives media 2.
                                    byte mediaId = (byte)(br3.ReadByte() - 1);
                                    retValue.Media2 = (MediaType2)mediaId;
                                }
                            }
                        }
                    }
                    //d_list - UPC
                    if (type == BarcodeTypeEnum.UPC && retValue.Found)
                    {
                        // Restricted lists are checked only for found items, UPC against d_list
                        // and ISBN10 against d_listib; without the file, RestrictedItem is not set
                        // here.
                        fileName = Path.Combine(ConfigManager.DataPath, RESTRICTED_UPC_FILE_NAME);
                        if (File.Exists(fileName))
                        {
                            using (FileStream fs3 = File.OpenRead(fileName))
                            {
                                using (BinaryReader br3 = new BinaryReader(fs3))
                                {
                                    int foundIndTmp, keySize = 8;
                                    retValue.RestrictedItem = BinarySearchRestricted(type, isbnOrUPC, keySize, br3, out foundIndTmp);
                                }
                            }
                        }
                    }
                    //d_listib - ib
                    if (type == BarcodeTypeEnum.ISBN10 && retValue.Found)
                    {
                        fileName = Path.Combine(ConfigManager.DataPath, RESTRICTED_ISBN_FILE_NAME);
                        if (File.Exists(fileName))
                        {
                            using (FileStream fs3 = File.OpenRead(fileName))
                            {
                                using (BinaryReader br3 = new BinaryReader(fs3))
                                {
                                    int foundIndTmp, keySize = 8;
                                    retValue.RestrictedItem = BinarySearchRestricted(type, isbnOrUPC, keySize, br3, out foundIndTmp);
                                }
                            }
                        }
                    }

                    //title file
                    if (!df.TitleFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.TitleFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader brTitle = new BinaryReader(fsTitle);
                            brTitle.BaseStream.Position = foundInd * df.TitleSize;
                            // Only the first six bytes of the title record go to
                            // text_compress.decode, whatever TitleSize is; a non-empty result has
                            // its first letter upper-cased.
                            byte[] buffer = brTitle.ReadBytes(6);
                            text_compress tc = new text_compress();
                            retValue.Title = tc.decode(buffer);
                            if (!string.IsNullOrEmpty(retValue.Title))
                            {
                                retValue.Title = Util.ToUpperFirstLetter(retValue.Title);
                            }
                            brTitle.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //FBAFBM file
                    if (!df.FbaFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.FbaFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.FbaSize;
                            byte[] rawData = br2.ReadBytes((int)df.FbaSize);
                            int feesDiv100, storageDiv100, weightDiv10;
                            bool isLUFPWOC;
                            ulong avgRank;
                            bool isMediaFBA7Bytes = df.FbaSize == MEDIA_FBA_FILE_BYTE_SIZE;
                            int tmpInt, twelveMonthsStorageFee;
                            int amzNewPrice = newPrices.Length > 0 ? newPrices[0] : 0;
                            // Decode2 also takes fbaIndex and the first new price in tenths from
                            // the value decode; when there is no value file, both are zero.
                            encoderLib.EncodePrice.Decode2(isMediaFBA7Bytes, rawData, out feesDiv100, out storageDiv100, out weightDiv10, out isLUFPWOC, fbaIndex, out avgRank, amzNewPrice, out tmpInt, out var isAmzSellOn, out twelveMonthsStorageFee);
                            // tmpInt is a price in tenths: it feeds AmazonPrice only when
                            // isAmzSellOn, but NewBuyBoxPrice always. Fees and storage are in
                            // hundredths and weight in tenths, so fees 345 give 3.45 and weight 12
                            // gives 1.2.
                            retValue.AmazonPrice = isAmzSellOn ? (decimal)tmpInt / 10 : 0;
                            br2.BaseStream.Position = foundInd * df.FbaSize;
                            retValue.FbaFulfillFee = (decimal)feesDiv100 / 100;
                            retValue.FbaOneMonthStorage = (decimal)storageDiv100 / 100;
                            retValue.FbaTwelveMonthsStorage = (decimal)twelveMonthsStorageFee / 100;
                            retValue.FbaSixMonthsStorage = 0;
                            retValue.Weight = (decimal)(weightDiv10) / 10;
                            var barcode = isbnOrUPC;
                            // A zero weight on a ranked item whose barcode passes DoVerifyIsbn is
                            // replaced by 0.49; if the local database was updated less than five
                            // days ago, ReportCrash also records the barcode and the database time
                            // before the weight is replaced.
                            if (retValue.Weight == 0 && retValue.Rank > 0 && Interface.Util.DoVerifyIsbn(ref barcode))
                            {
                                string DLStorePath = String.Empty;
                                DateTime? lastUpdateTime;
                                CyvaNix.Controller.DataFile.LastUpdateTime(ref DLStorePath, out lastUpdateTime);
                                if (lastUpdateTime.HasValue)
                                {
                                    var days = DateTime.Now.Subtract(lastUpdateTime.Value).Days;
                                    bool isUpdatedRecently = days < 5;
                                    if (isUpdatedRecently)
                                    {
                                        StaticHolder.ReportCrash($"ASIN={isbnOrUPC} Database Time = {lastUpdateTime}", new System.ApplicationException($"Weight is {retValue.Weight}"), 694, "SearchCore");
                                    }
                                }
                                retValue.Weight = (decimal)(49) / 100;
                            }

                            retValue.IsLowestUsedFbaPriceWithoutCondition = isLUFPWOC;
                            retValue.AvgRank = avgRank;
                            retValue.NewBuyBoxPrice = ((decimal)tmpInt) / divisor;
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //Sales file
                    if (!df.SalesFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.SalesFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.SalesSize;
                            byte[] rawData = br2.ReadBytes((int)df.SalesSize);
                            int salesCount, ubbPrice, lastVisibleUsedPrice;
                            bool isLastVisibleOfferPriceFBA;
                            bool isNewCompleteSalesCount;
                            // Decode3 receives the first and fifth used prices in tenths from the
                            // value decode, which are zero when there is no value file; its prices
                            // come back in tenths as well.
                            encoderLib.EncodePrice.Decode3(rawData, out salesCount, out ubbPrice, out lastVisibleUsedPrice, usedPrices[0], usedPrices[4], out isLastVisibleOfferPriceFBA, out isNewCompleteSalesCount);
                            retValue.SaleCount = salesCount;
                            retValue.SaleCountComplete = isNewCompleteSalesCount;
                            retValue.UsedBuyBoxPrice = (decimal)ubbPrice / (decimal)10;
                            retValue.LastVisibleUsedPrice = (decimal)lastVisibleUsedPrice / (decimal)10;
                            retValue.isLastVisibleUsedFBA = isLastVisibleOfferPriceFBA;
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //Avg Top 30 Price file
                    if (!df.AvgPriceFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.AvgPriceFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.AvgPriceSize;
                            byte usedQty = br2.ReadByte();
                            byte newQty = br2.ReadByte();
                            retValue.UsedFbaQty = null;
                            // Quantities are stored plus one so that zero means unknown: 0 leaves
                            // null, and 4 gives 3.
                            if (usedQty > 0) retValue.UsedFbaQty = (byte)(usedQty - 1);
                            retValue.NewFbaQty = null;
                            if (newQty > 0) retValue.NewFbaQty = (byte)(newQty - 1);
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.AvgTop30_LowestMFPrice = 0;
                            retValue.NumberOfLowestMFPriceHigherThan30 = 0;
                        }
                    }

                    //BW file
                    keyFile = Path.Combine(ConfigManager.DataPath, df.BWFileName);
                    if (!df.BWFileName.Equals(String.Empty))
                    {
                        try
                        {
                            FileStream fsTitle = File.OpenRead(keyFile);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            // The BW file is read with ValSize as its stride; its second byte is a
                            // logarithmic rank that replaces the rank from the value file, 128
                            // giving about 1,455.
                            br2.BaseStream.Position = foundInd * df.ValSize;
                            byte usedPrice = br2.ReadByte();
                            byte rankByte = br2.ReadByte();
                            retValue.Rank = UnLogRank(rankByte);
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {

                        }
                    }
                    // The walk stops after the first data file whose key file holds the key, even
                    // if later files of the same type would also match.
                    break;

                }
            }

            // Reached only when no data file that was searched held the key.
            if (retValue == null)
            {
                retValue = new Interface.ItemResult();
                retValue.Found = false;
                retValue.Result = LookupReturnValue.NotFound;
            }

            return retValue;
        }

        /// <summary>
        /// Reads every existing key file of every data file into a new dictionary, replacing any
        /// earlier cache; when two data files share a KeyFileName, the later read wins. Returns
        /// true when the walk completes. On any exception it sets hasFailedLoadingKeyFiles, keeps
        /// the entries loaded so far and returns false.
        /// </summary>
        public static bool LoadKeyFilesIntoMemoryOnStartup()
        {
            KeyFilesInMemory = new System.Collections.Generic.Dictionary<string, byte[]>();
            try
            {
                var e = ConfigManager.DataFiles.GetEnumerator();
                while (e.MoveNext())
                {
                    DataFile df = (DataFile)e.Current;
                    string keyFile = Path.Combine(ConfigManager.DataPath, df.KeyFileName);
                    if (File.Exists(keyFile))
                    {
                        // ReadAllBytes keeps each whole key file in memory until the next load
                        // replaces the dictionary.
                        var bytes = File.ReadAllBytes(keyFile);
                        if (bytes != null)
                        {
                            if (!KeyFilesInMemory.ContainsKey(df.KeyFileName))
                            {
                                KeyFilesInMemory.Add(df.KeyFileName, bytes);
                            }
                            else
                            {
                                KeyFilesInMemory[df.KeyFileName] = bytes;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                hasFailedLoadingKeyFiles = true;
            }
            return false;
        }

        /// <summary>
        /// Performs the same lookup as SearchCore, but serves key files from KeyFilesInMemory when
        /// they are cached. It validates the file cache on every call and never runs VerifyLicense.
        /// It also chooses DataDecoderV14 by FileVersion alone, sets six-month storage to half the
        /// twelve-month fee, and has no zero-weight fallback.
        /// </summary>
        private Interface.ItemResult SearchCoreInMemory(String isbnOrUPC)
        {
            ConfigManager.ValidateFileCache();
            // The cache is loaded lazily on the first search when it is empty; after a failed load
            // no retry happens, so every later search falls back to disk for uncached files.
            if ((KeyFilesInMemory == null || KeyFilesInMemory.Count == 0) && !hasFailedLoadingKeyFiles)
            {
                LoadKeyFilesIntoMemoryOnStartup();
            }
            Interface.ItemResult retValue = null;
            isbnOrUPC = isbnOrUPC.Trim();
            if (isbnOrUPC.Length < 9 || isbnOrUPC.Length > 13)
            {
                retValue = new Interface.ItemResult();
                retValue.Result = LookupReturnValue.InvalidBarcode;
                return retValue;
            }

            BarcodeTypeEnum type = GetBarcodeType(isbnOrUPC);
            uint encryptKey1, encryptKey2;
            try
            {
                encode(isbnOrUPC, out encryptKey1, out encryptKey2);
            }
            catch
            {
                retValue = new Interface.ItemResult();
                retValue.Result = LookupReturnValue.InvalidBarcode;
                return retValue;
            }

            uint upcKeyEx = 0;
            if (type == BarcodeTypeEnum.UPC)
            {
                upcKeyEx = Convert.ToUInt32(isbnOrUPC.Substring(9));
            }
            IEnumerator e = ConfigManager.DataFiles.GetEnumerator();
            while (e.MoveNext())
            {
                DataFile df = (DataFile)e.Current;
                if (df.BarcodeType != type) continue;
                bool foundIt = false;
                int foundInd = 0;
                string keyFile = Path.Combine(ConfigManager.DataPath, df.KeyFileName);
                // The file must still exist on disk even when its bytes are cached, because this
                // check comes first.
                if (!File.Exists(keyFile)) continue;
                BinaryReader br;
                MemoryStream ms = null;
                FileStream fs = null;
                if (KeyFilesInMemory != null && KeyFilesInMemory.ContainsKey(df.KeyFileName))
                {
                    // The stream is opened with writable set to false, so searching through it
                    // cannot change the cached bytes.
                    ms = new MemoryStream(KeyFilesInMemory[df.KeyFileName], false);
                    br = new BinaryReader(ms);
                } else
                {
                    fs = File.OpenRead(keyFile);
                    br = new BinaryReader(fs);
                }

                if (br != null)
                {
                    foundIt = BinarySearch(type, encryptKey1, encryptKey2, upcKeyEx, df.KeySize, br, out foundInd);
                    br.Close();
                }
                if (ms != null) ms.Close();
                if (fs != null) fs.Close();

                if (foundIt)
                {
                    // Unlike SearchCore, version 14 is recognised here from FileVersion alone.
                    if (ConfigManager.FileVersion.StartsWith("14"))
                    {
                        var v14Decoder = new DataDecoderV14();
                        retValue = v14Decoder.DecodeItem(isbnOrUPC, df, type, foundInd);
                        return retValue;
                    }


                    retValue = new Interface.ItemResult();
                    retValue.Found = true;
                    retValue.NewOfferPrices = new decimal[5];
                    retValue.UsedOfferPrices = new decimal[5];
                    retValue.FBAIndicationForUsedOffers = new bool[5];
                    retValue.FBAIndicationForNewOffers = new bool[5];
                    retValue.UsedBucketSize = new int[5];
                    retValue.NewBucketSize = new int[5];
                    retValue.UsedIsMultipleAtLowest = new bool[5];
                    retValue.NewIsMultipleAtLowest = new bool[5];
                    int[] usedPrices = new int[5];
                    int[] newPrices = new int[5];
                    int usedCount = 0, newCount = 0;
                    byte[] conditions = new byte[5];
                    ulong rank = 0;
                    bool[] isFBA = new bool[10];
                    byte[] bucketSizes = new byte[10];
                    bool[] multiplies = new bool[8];
                    int fbaIndex = 0;
                    decimal divisor = new decimal(10);
                    if (!df.ValFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.ValFileName);
                        FileStream fsVal = File.OpenRead(keyFile);
                        BinaryReader brVal = new BinaryReader(fsVal);
                        brVal.BaseStream.Position = foundInd * df.ValSize;
                        byte[] rawData = brVal.ReadBytes((int)df.ValSize);
                        encoderLib.EncodePrice.Decode(rawData, ref usedPrices, ref newPrices, out usedCount, out newCount, ref conditions, out rank, ref isFBA, ref bucketSizes, ref multiplies, out fbaIndex);
                        retValue.Found = true;
                        for (int i = 0; i < newPrices.Length; i++)
                        {
                            if (newPrices[i] > 0) retValue.NewOfferPrices[i] = (decimal)newPrices[i] / divisor;
                            else retValue.NewOfferPrices[i] = new decimal(0);
                        }

                        for (int i = 0; i < usedPrices.Length; i++)
                        {
                            if (usedPrices[i] > 0) retValue.UsedOfferPrices[i] = (decimal)usedPrices[i] / divisor;
                            else retValue.UsedOfferPrices[i] = new decimal(0);
                        }

                        retValue.Rank = rank;
                        retValue.NewCount = (byte)newCount;
                        retValue.UsedCount = (byte)usedCount;
                        retValue.UsedCondition = new string[conditions.Length];
                        for (int i = 0; i < conditions.Length; i++) retValue.UsedCondition[i] = GetConditionText(conditions[i]);
                        for (int i = 0; i < 5; i++) retValue.FBAIndicationForUsedOffers[i] = isFBA[i];
                        for (int i = 5; i < 10; i++) retValue.FBAIndicationForNewOffers[i - 5] = isFBA[i];
                        for (int i = 0; i < 5; i++) retValue.UsedBucketSize[i] = bucketSizes[i];
                        for (int i = 5; i < 10; i++) retValue.NewBucketSize[i - 5] = bucketSizes[i];
                        bool isLowest = retValue.UsedOfferPrices[4] != 0;
                        retValue.UsedIsMultipleAtLowest[0] = multiplies[0];
                        retValue.UsedIsMultipleAtLowest[1] = multiplies[1];
                        retValue.UsedIsMultipleAtLowest[2] = multiplies[2];
                        if (isLowest)
                        {
                            retValue.UsedIsMultipleAtLowest[3] = multiplies[3];
                            retValue.UsedIsMultipleAtLowest[4] = multiplies[4];
                            retValue.NewIsMultipleAtLowest[0] = multiplies[5];
                            retValue.NewIsMultipleAtLowest[1] = multiplies[6];
                            retValue.NewIsMultipleAtLowest[2] = multiplies[7];
                            retValue.NewIsMultipleAtLowest[3] = false;
                            retValue.NewIsMultipleAtLowest[4] = false;
                        }
                        else
                        {
                            retValue.NewIsMultipleAtLowest[0] = multiplies[3];
                            retValue.NewIsMultipleAtLowest[1] = multiplies[4];
                            retValue.NewIsMultipleAtLowest[2] = multiplies[5];
                            retValue.NewIsMultipleAtLowest[3] = multiplies[6];
                            retValue.NewIsMultipleAtLowest[4] = multiplies[7];
                            retValue.UsedIsMultipleAtLowest[3] = false;
                            retValue.UsedIsMultipleAtLowest[4] = false;
                        }
                        brVal.Close();
                        fsVal.Close();
                    }
                    else
                    {
                        if (df.Reject == true)
                        {
                            retValue.Found = false;
                            retValue.Result = LookupReturnValue.Reject;
                        }
                    }

                    for (int i = 0; i < retValue.UsedShipping.Length; i++)
                    {
                        retValue.UsedShipping[i] = df.AmznShipCredit;
                        retValue.NewShipping[i] = df.AmznShipCredit;
                    }
                    retValue.Media2 = (Interface.MediaType2)df.CategoryID;
                    //d_types
                    String fileName = Path.Combine(ConfigManager.DataPath, VALID_TYPE_FILE_NAME);
                    if (File.Exists(fileName))
                    {
                        using (FileStream fs3 = File.OpenRead(fileName))
                        {
                            using (BinaryReader br3 = new BinaryReader(fs3))
                            {
                                int foundIndTmp;
                                bool ok = BinarySearchValidType(isbnOrUPC, 5, br3, out foundIndTmp);
                                if (ok)
                                {
                                    byte mediaId = (byte)(br3.ReadByte() - 1);
                                    retValue.Media2 = (MediaType2)mediaId;
                                }
                            }
                        }
                    }
                    //d_list - UPC
                    if (type == BarcodeTypeEnum.UPC && retValue.Found)
                    {
                        fileName = Path.Combine(ConfigManager.DataPath, RESTRICTED_UPC_FILE_NAME);
                        if (File.Exists(fileName))
                        {
                            using (FileStream fs3 = File.OpenRead(fileName))
                            {
                                using (BinaryReader br3 = new BinaryReader(fs3))
                                {
                                    int foundIndTmp, keySize = 8;
                                    retValue.RestrictedItem = BinarySearchRestricted(type, isbnOrUPC, keySize, br3, out foundIndTmp);
                                }
                            }
                        }
                    }
                    //d_listib - ib
                    if (type == BarcodeTypeEnum.ISBN10 && retValue.Found)
                    {
                        fileName = Path.Combine(ConfigManager.DataPath, RESTRICTED_ISBN_FILE_NAME);
                        if (File.Exists(fileName))
                        {
                            using (FileStream fs3 = File.OpenRead(fileName))
                            {
                                using (BinaryReader br3 = new BinaryReader(fs3))
                                {
                                    int foundIndTmp, keySize = 8;
                                    retValue.RestrictedItem = BinarySearchRestricted(type, isbnOrUPC, keySize, br3, out foundIndTmp);
                                }
                            }
                        }
                    }

                    //title file
                    if (!df.TitleFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.TitleFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader brTitle = new BinaryReader(fsTitle);
                            brTitle.BaseStream.Position = foundInd * df.TitleSize;
                            byte[] buffer = brTitle.ReadBytes(6);
                            text_compress tc = new text_compress();
                            retValue.Title = tc.decode(buffer);
                            if (!string.IsNullOrEmpty(retValue.Title))
                            {
                                retValue.Title = Util.ToUpperFirstLetter(retValue.Title);
                            }
                            brTitle.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //FBAFBM file
                    if (!df.FbaFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.FbaFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.FbaSize;
                            byte[] rawData = br2.ReadBytes((int)df.FbaSize);
                            int feesDiv100, storageDiv100, weightDiv10;
                            bool isLUFPWOC;
                            ulong avgRank;
                            bool isMediaFBA7Bytes = df.FbaSize == MEDIA_FBA_FILE_BYTE_SIZE;
                            int tmpInt, twelveMonthsStorageFee;
                            int amzNewPrice = newPrices.Length > 0 ? newPrices[0] : 0;
                            encoderLib.EncodePrice.Decode2(isMediaFBA7Bytes, rawData, out feesDiv100, out storageDiv100, out weightDiv10, out isLUFPWOC, fbaIndex, out avgRank, amzNewPrice, out tmpInt, out var isAmzSellOn, out twelveMonthsStorageFee);
                            retValue.AmazonPrice = isAmzSellOn ? (decimal)tmpInt / 10 : 0;
                            br2.BaseStream.Position = foundInd * df.FbaSize;
                            retValue.FbaFulfillFee = (decimal)feesDiv100 / 100;
                            retValue.FbaOneMonthStorage = (decimal)storageDiv100 / 100;
                            retValue.FbaTwelveMonthsStorage = (decimal)twelveMonthsStorageFee / 100;
                            // Here six-month storage is half the twelve-month fee, while
                            // SearchCore sets it to zero.
                            retValue.FbaSixMonthsStorage = retValue.FbaTwelveMonthsStorage / 2;
                            retValue.Weight = (decimal)(weightDiv10) / 10;
                            retValue.IsLowestUsedFbaPriceWithoutCondition = isLUFPWOC;
                            retValue.AvgRank = avgRank;
                            retValue.NewBuyBoxPrice = ((decimal)tmpInt) / divisor;
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //Sales file
                    if (!df.SalesFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.SalesFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.SalesSize;
                            byte[] rawData = br2.ReadBytes((int)df.SalesSize);
                            int salesCount, ubbPrice, lastVisibleUsedPrice;
                            bool isLastVisibleOfferPriceFBA;
                            bool isNewCompleteSalesCount;
                            encoderLib.EncodePrice.Decode3(rawData, out salesCount, out ubbPrice, out lastVisibleUsedPrice, usedPrices[0], usedPrices[4], out isLastVisibleOfferPriceFBA, out isNewCompleteSalesCount);
                            retValue.SaleCount = salesCount;
                            retValue.SaleCountComplete = isNewCompleteSalesCount;
                            retValue.UsedBuyBoxPrice = (decimal)ubbPrice / (decimal)10;
                            retValue.LastVisibleUsedPrice = (decimal)lastVisibleUsedPrice / (decimal)10;
                            retValue.isLastVisibleUsedFBA = isLastVisibleOfferPriceFBA;
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.Title = "";
                        }
                    }

                    //Avg Top 30 Price file
                    if (!df.AvgPriceFileName.Equals(String.Empty))
                    {
                        keyFile = Path.Combine(ConfigManager.DataPath, df.AvgPriceFileName);
                        string file = keyFile;
                        try
                        {
                            FileStream fsTitle = File.OpenRead(file);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.AvgPriceSize;
                            byte usedQty = br2.ReadByte();
                            byte newQty = br2.ReadByte();
                            retValue.UsedFbaQty = null;
                            if (usedQty > 0) retValue.UsedFbaQty = (byte)(usedQty - 1);
                            retValue.NewFbaQty = null;
                            if (newQty > 0) retValue.NewFbaQty = (byte)(newQty - 1);
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {
                            retValue.AvgTop30_LowestMFPrice = 0;
                            retValue.NumberOfLowestMFPriceHigherThan30 = 0;
                        }
                    }

                    //BW file
                    keyFile = Path.Combine(ConfigManager.DataPath, df.BWFileName);
                    if (!df.BWFileName.Equals(String.Empty))
                    {
                        try
                        {
                            FileStream fsTitle = File.OpenRead(keyFile);
                            BinaryReader br2 = new BinaryReader(fsTitle);
                            br2.BaseStream.Position = foundInd * df.ValSize;
                            byte usedPrice = br2.ReadByte();
                            byte rankByte = br2.ReadByte();
                            retValue.Rank = UnLogRank(rankByte);
                            br2.Close();
                            fsTitle.Close();
                        }
                        catch
                        {

                        }
                    }
                    break;

                }
            }

            if (retValue == null)
            {
                retValue = new Interface.ItemResult();
                retValue.Found = false;
                retValue.Result = LookupReturnValue.NotFound;
            }

            return retValue;
        }


        /// <summary>
        /// Classifies by length alone: 9 or 10 characters are ISBN10, and 12 or 13 are UPC. Eleven
        /// characters return the enum's zero value, so such a barcode is searched only in data
        /// files whose BarcodeType has that value. ISBN13 is never returned here.
        /// </summary>
        private BarcodeTypeEnum GetBarcodeType(String isbnOrUPC)
        {
            switch (isbnOrUPC.Length)
            {
                case 9:
                case 10:
                    return BarcodeTypeEnum.ISBN10;
                case 12:
                    return BarcodeTypeEnum.UPC;
                case 13:
                    return BarcodeTypeEnum.UPC;
            }

            return 0;
        }

        /// <summary>
        /// Calls LicenseManager.VerifyLicenses until it succeeds, and throws
        /// LicenseInvalidException on the fourth failure, since verifyCount runs from 0 to 3.
        /// searchCounter is incremented whenever the method returns, which is what stops SearchCore
        /// from checking again.
        /// </summary>
        private static void VerifyLicense()
        {
            if (searchCounter <= 0)
            {
                int verifyCount = 0;
                while (true)
                {
                    bool ok = LicenseManager.VerifyLicenses();
                    if (ok) break;
                    else
                    {
                        if (verifyCount >= 3) throw new LicenseInvalidException();
                        verifyCount++;
                    }
                }
            }

            searchCounter++;
        }

        /// <summary>
        /// Binary-searches a key file whose records start with encryptKey1 as a little-endian uint,
        /// sorted ascending by that value. keySize picks the layout: 4 bytes hold key1 only; 6 add
        /// the two-byte supKey1; 8 add encryptKey2 for ISBN10 or supKey1 for UPC and ISBN13; 10
        /// hold key1, supKey1 and encryptKey2. When key1 matches, the neighbouring run with the
        /// same key1 is scanned for the other fields. Any other keySize returns false.
        /// </summary>
        private bool BinarySearch(BarcodeTypeEnum barcodeType, uint encryptKey1, uint encryptKey2, uint supKey1, short keySize, BinaryReader br, out int foundInd)
        {
            foundInd = -1;
            int l = 0;
            int r = (int)br.BaseStream.Length / keySize;
            int counter = (int)br.BaseStream.Length / keySize;
            int m = -1;
            bool ok = false;
            while (r >= l && (m = (l + r) / 2) < counter)
            {
                br.BaseStream.Position = m * keySize;
                uint fileNum = br.ReadUInt32();
                if (fileNum == encryptKey1)
                {
                    if (keySize == 4)
                    {
                        ok = true;
                        foundInd = m;
                        break;
                    }
                    else if (keySize == 6)
                    {
                        ok = Find2Matches(m, encryptKey1, supKey1, 4, 2, br, out foundInd);
                        m = foundInd;
                    }
                    else if (keySize == 8)
                    {
                        if (barcodeType == BarcodeTypeEnum.ISBN10)
                        {
                            ok = Find2Matches(m, encryptKey1, encryptKey2, 4, 4, br, out foundInd);
                        }
                        else if (barcodeType == BarcodeTypeEnum.ISBN13 || barcodeType == BarcodeTypeEnum.UPC)
                        {
                            ok = Find2Matches(m, encryptKey1, supKey1, 4, 4, br, out foundInd);
                        }
                        m = foundInd;
                    }
                    else if (keySize == 10)
                    {
                        ok = Find3Matches(m, encryptKey1, supKey1, encryptKey2, 4, 2, 4, br, out foundInd);
                    }
                    break;
                }
                else if (encryptKey1 < fileNum) r = m - 1;
                else l = m + 1;
            }
            return ok;
        }

        /// <summary>
        /// Tries a forward scan from currentPos first and a backward scan only if that fails, so a
        /// record equal in both fields is found wherever the binary search landed inside the run of
        /// equal first fields; both scans start by re-reading currentPos.
        /// </summary>
        private bool Find2Matches(int currentPos, uint match1, uint match2, int match1Size, int match2Size, BinaryReader br, out int foundInd)
        {
            bool ok = false;
            if (Scan2Matches(currentPos, match1, match2, match1Size, match2Size, br, false, out foundInd))
            {
                ok = true;
            }
            else
            {
                if (Scan2Matches(currentPos, match1, match2, match1Size, match2Size, br, true, out foundInd))
                {
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Reads records of match1Size + match2Size bytes from currentInd and moves in the chosen
        /// direction while the first field still equals match1, returning true at the first record
        /// whose second field also matches. It ends at a first-field mismatch, below index 0 on a
        /// backward scan, or after the last record on a forward scan. The first field is always
        /// read as four bytes.
        /// </summary>
        private bool Scan2Matches(int currentInd, uint match1, uint match2, int match1Size, int match2Size, BinaryReader br, bool isBackwardScan, out int foundInd)
        {
            foundInd = -1;
            bool ok = false;
            int dir = 1;
            if (isBackwardScan) dir = -1;
            while (!ok && currentInd >= 0)
            {
                br.BaseStream.Position = currentInd * (match1Size + match2Size);
                uint match1Found = br.ReadUInt32();
                uint match2Found = 0;
                if (match2Size == 4) match2Found = br.ReadUInt32();
                else if (match2Size == 2) match2Found = (uint)br.ReadInt16();
                if (match1Found == match1)
                {
                    if (match2Found == match2)
                    {
                        ok = true;
                        foundInd = currentInd;
                    }
                    else
                    {
                        // After the last record is read, the position equals the stream length, so
                        // a forward scan stops there instead of reading past the end; a backward
                        // scan is bounded by currentInd >= 0 instead.
                        if (br.BaseStream.Position == br.BaseStream.Length && !isBackwardScan) break;
                        currentInd = currentInd + dir;
                    }
                }
                else
                {
                    break;
                }
            }
            return ok;
        }

        /// <summary>
        /// Three-field counterpart of Find2Matches: a forward scan first, and a backward scan only
        /// on failure.
        /// </summary>
        private bool Find3Matches(int currentPos, uint match1, uint match2, uint match3, int match1Size, int match2Size, int match3Size, BinaryReader br, out int foundInd)
        {
            bool ok = false;
            if (Scan3Matches(currentPos, match1, match2, match3, match1Size, match2Size, match3Size, br, false, out foundInd))
            {
                ok = true;
            }
            else
            {
                if (Scan3Matches(currentPos, match1, match2, match3, match1Size, match2Size, match3Size, br, true, out foundInd))
                {
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Works like Scan2Matches with a third field: it keeps moving only while the first and
        /// second fields both match and the third differs, and a second-field mismatch ends the
        /// scan just as a first-field mismatch does.
        /// </summary>
        private bool Scan3Matches(int currentInd, uint match1, uint match2, uint match3, int match1Size, int match2Size, int match3Size, BinaryReader br, bool isBackwardScan, out int foundInd)
        {
            foundInd = -1;
            bool ok = false;
            int dir = 1;
            if (isBackwardScan) dir = -1;
            while (!ok && currentInd >= 0)
            {
                br.BaseStream.Position = currentInd * (match1Size + match2Size + match3Size);
                uint match1Found = br.ReadUInt32();
                uint match2Found = 0;
                uint match3Found = 0;
                if (match2Size == 4) match2Found = br.ReadUInt32();
                else if (match2Size == 2) match2Found = (uint)br.ReadInt16();

                if (match3Size == 4) match3Found = br.ReadUInt32();
                else if (match3Size == 2) match3Found = (uint)br.ReadInt16();

                if (match1Found == match1)
                {
                    if (match2Found == match2)
                    {
                        if (match3Found == match3)
                        {
                            ok = true;
                            foundInd = currentInd;
                        }
                        else
                        {
                            if (br.BaseStream.Position == br.BaseStream.Length && !isBackwardScan) break;
                            currentInd = currentInd + dir;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            return ok;
        }

        /// <summary>
        /// Binary-searches records of keySize bytes that start with a little-endian int32, sorted
        /// ascending, for the first nine characters of barcode parsed as an int; nine digits always
        /// fit in an int. On success the reader is left just after that int so the caller can read
        /// the rest of the record.
        /// </summary>
        internal static bool BinarySearchValidType(string barcode, int keySize, BinaryReader br, out int foundInd)
        {
            foundInd = -1;
            int l = 0;
            int r = (int)br.BaseStream.Length / keySize;
            int counter = (int)br.BaseStream.Length / keySize;
            int bk = Convert.ToInt32(barcode.Substring(0, 9));
            int m = -1;
            bool ok = false;
            while (r >= l && (m = (l + r) / 2) < counter)
            {
                br.BaseStream.Position = m * keySize;
                int fileNum = br.ReadInt32();
                if (fileNum == bk)
                {
                    ok = true;
                    foundInd = m;
                    break;
                }
                else if (bk < fileNum) r = m - 1;
                else l = m + 1;
            }
            return ok;
        }

        /// <summary>
        /// Binary-searches records that each hold one little-endian int64, sorted ascending, for
        /// the barcode's first twelve digits (UPC) or first nine (ISBN10); any other type returns
        /// false without reading. Each record is read as eight bytes, whatever stride is passed. A
        /// 13-digit UPC "0123456789012" is searched as 12345678901.
        /// </summary>
        internal static bool BinarySearchRestricted(BarcodeTypeEnum barcodeType, string barcode, int keySizeInBytesCount, BinaryReader br, out int foundInd)
        {
            foundInd = -1;
            int l = 0;
            int r = (int)br.BaseStream.Length / keySizeInBytesCount;
            int counter = (int)br.BaseStream.Length / keySizeInBytesCount;
            long bk = 0;
            if (barcodeType == BarcodeTypeEnum.UPC) bk = Convert.ToInt64(barcode.Substring(0, 12));
            else if (barcodeType == BarcodeTypeEnum.ISBN10) bk = Convert.ToInt64(barcode.Substring(0, 9));
            else return false;
            int m = -1;
            bool ok = false;
            while (r >= l && (m = (l + r) / 2) < counter)
            {
                br.BaseStream.Position = m * keySizeInBytesCount;
                long fileNum = br.ReadInt64();
                if (fileNum == bk)
                {
                    ok = true;
                    foundInd = m;
                    break;
                }
                else if (bk < fileNum) r = m - 1;
                else l = m + 1;
            }
            return ok;
        }

        /// <summary>
        /// Computes a multiply-by-33-then-XOR hash starting at 5381 over the characters up to the
        /// terminating null that a fixed string pointer provides, so an embedded '\0' ends the hash
        /// early; overflow wraps in the default unchecked context. For "12": 5381 * 33 ^ '1' gives
        /// 177556, then 177556 * 33 ^ '2' gives 5859366.
        /// </summary>
        internal static unsafe int GetHashCode(string obj)
        {
            fixed (char* src = obj)
            {
                int hash = 5381;
                for (char* pc = src; *pc != 0; pc++) { int c = *pc; hash = ((hash << 5) + hash) ^ c; }
                return hash;
            }
        }

        /// <summary>
        /// Derives the two lookup keys from the first nine characters. Hashes of characters 0-1,
        /// 2-3, 4-5 and 6-7 form the four key words, and the block is the hash of all nine
        /// characters paired with their numeric value. code mixes the block in place, and its two
        /// halves become encryptKey1 and encryptKey2. Barcodes that share these nine characters get
        /// the same keys and are told apart only by the extra UPC field. Fewer than nine
        /// characters, or any non-digit, throws.
        /// </summary>
        private void encode(String isbn, out uint encryptKey1, out uint encryptKey2)
        {
            string retValue = isbn.Substring(0, 9);
            uint[] k = new uint[4];
            k[0] = (uint)GetHashCode(retValue.Substring(0, 2));
            k[1] = (uint)GetHashCode(retValue.Substring(2, 2));
            k[2] = (uint)GetHashCode(retValue.Substring(4, 2));
            k[3] = (uint)GetHashCode(retValue.Substring(6, 2));
            uint[] vv = new uint[2];
            vv[0] = (uint)GetHashCode(retValue);
            vv[1] = uint.Parse(retValue);
            code(vv, k);
            encryptKey1 = vv[0];
            encryptKey2 = vv[1];
        }

        /// <summary>
        /// Runs 32 rounds of a TEA-style mix on the two-word block v with the four key words,
        /// overwriting v. sum advances by DELTA each round and wraps, and key words are picked from
        /// sum's low two bits and from bits 11 and 12. By C# precedence each step is ((shift-xor) +
        /// word) ^ (sum + key word); changing that grouping would change every derived key, and
        /// lookups would no longer match the keys stored in the files.
        /// </summary>
        private void code(uint[] v, uint[] k)
        {
            uint y = v[0];
            uint z = v[1];
            uint sum = 0;
            uint DELTA = 0x9e3779b9;
            uint n = 32;
            while (n-- > 0)
            {
                y += (z << 4 ^ z >> 5) + z ^ sum + k[sum & 3];
                sum += DELTA;
                z += (y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3];
            }
            v[0] = y;
            v[1] = z;
        }

        /// <summary>
        /// Reverses a logarithmic byte encoding over 0 to 2,000,000: the result is 10 raised to
        /// input times log10(2,000,000) / 255, truncated, and 0 stays 0. Byte 128 gives about
        /// 1,455, and byte 1 gives 1.
        /// </summary>
        internal static ulong UnLogRank(byte input)
        {
            if (input == 0) return 0;
            else return (ulong)Math.Pow(10, input * LOG_MAXIMUM_RANK / 255);
        }

        /// <summary>
        /// Adds digits of the barcode, starting at its fourth character, to a rank according to its
        /// size: one digit for 100-999, two for 1,000-99,999, and three for 100,000-1,499,999.
        /// Other ranks pass unchanged, as does any rank whose digits cannot be parsed. With
        /// "0123456789", rank 500 becomes 503 and rank 2,000 becomes 2,034.
        /// </summary>
        private int DecodeRank(int i, String isbn)
        {
            int returnValue = i;
            try
            {
                if (i >= TitleReturnMax && i < 1000)
                {
                    int rankOffset = Convert.ToInt32(isbn.Substring(3, 1));
                    returnValue = returnValue + rankOffset;
                }
                else if (i >= 1000 & i < 100000)
                {

                    int rankOffset = Convert.ToInt32(isbn.Substring(3, 2));
                    returnValue = returnValue + rankOffset;
                }
                else if (i >= 100000 && i < 1500000)
                {

                    int rankOffset = Convert.ToInt32(isbn.Substring(3, 3));
                    returnValue = returnValue + rankOffset;
                }
            }
            catch
            {
            }

            return returnValue;
        }

        /// <summary>
        /// Maps a price onto one byte as 255 times log10(price + 1) / log10(255), truncated: 0
        /// gives 0, and 9 gives 105, since log10(10) is 1 and 255 / log10(255) is about 105.96.
        /// </summary>
        private byte LogPrice(float inputPrice)
        {
            return (byte)(255 * Math.Log10(inputPrice + 1) / Math.Log10(255));
        }

        /// <summary>
        /// Reverses LogPrice up to its truncation: 10 raised to input times log10(255) / 255, minus
        /// 1. Byte 0 gives 0, 105 gives about 8.79, and 255 gives about 254.
        /// </summary>
        private float UnLogPrice(byte input)
        {
            return ((float)Math.Pow(10, (input * Math.Log10(255) / 255))) - 1;
        }

        /// <summary>
        /// Adds a hundredths offset taken from the barcode digits starting at the fourth character:
        /// one digit for prices from 1 up to but not including 10, and two digits for prices above
        /// 10 and below 110. Exactly 10, prices below 1 and prices of 110 or more pass unchanged,
        /// as does any price whose digits cannot be parsed. With "0123456789", 5.0 becomes 5.03 and
        /// 20.0 becomes 20.34.
        /// </summary>
        private float DecodePrice(float p, String isbn)
        {
            float returnValue = p;
            try
            {
                if (p >= 1 && p < 10)
                {
                    float priceOffsetF = Convert.ToSingle(isbn.Substring(3, 1));
                    float decodeOffsetF = (priceOffsetF / TitleReturnMax);
                    returnValue = returnValue + decodeOffsetF;
                }
                else if (p > 10 && p < 110)
                {
                    float priceOffsetF = Convert.ToSingle(isbn.Substring(3, 2));
                    float decodeOffsetF = (priceOffsetF / TitleReturnMax);
                    returnValue = returnValue + decodeOffsetF;
                }
            }
            catch
            {
            }

            return returnValue;
        }

        /// <summary>
        /// Unpacks size two-bit values from b, filling the array from the end so the lowest bits
        /// land in the last slot; bits beyond 2 times size are ignored. For 27 (binary 00011011)
        /// and size 3, the result is [1, 2, 3].
        /// </summary>
        private byte[] DecompressCondition(byte b, int size)
        {
            byte[] retValue = new byte[size];
            for (int i = size - 1; i >= 0; i--)
            {
                retValue[i] = (byte)(b & 3);
                b = (byte)(b >> 2);
            }

            return retValue;
        }

        /// <summary>
        /// Returns the configured condition text for index c; an index past the end of the table
        /// reports a crash with the current UPC input and the table length, and returns an empty
        /// string instead of throwing.
        /// </summary>
        private String GetConditionText(byte c)
        {
            if (ConfigManager.ConditionTexts.Length > c)
            {
                return ConfigManager.ConditionTexts[c];
            }
            else
            {
                StaticHolder.ReportCrash($"{Interface.StaticHolder.UpcInput} Length={ConfigManager.ConditionTexts.Length} c= {c}", new IndexOutOfRangeException("GetConditionText:"), 1851, "GetConditionText");
                return "";
            }
        }

        /// <summary>
        /// Sets the shared counter back to zero, so the next SearchCore call on any instance
        /// validates the file cache and the license again.
        /// </summary>
        public void ResetCounter()
        {
            searchCounter = 0;
        }

        /// <summary>
        /// Sets the shared counter to 5, so SearchCore skips the cache and license check until
        /// ResetCounter is called, and stores maxCounter in COUNTER_MAX_VERIFY.
        /// </summary>
        public void SetMaxCounter(int maxCounter)
        {
            searchCounter = 5;
            COUNTER_MAX_VERIFY = maxCounter;
        }
    }
}
