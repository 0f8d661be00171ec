/*
 * Loads Config.xml from the data folder into one shared XmlDocument and lazily turns it into
 * cached title-file specs, data-file records and condition texts, all held in static fields.
 * ValidateFileCache reads only the settings element's fileversion attribute. When that differs
 * from the stored version it drops every cache, so the next property access re-reads the file.
 * ValidateFileCacheAfterDownload drops the caches unconditionally. Server URLs come from a fresh
 * load of the same file and are ordered by a weighted random pick, and DeleteNonStaticFiles
 * empties the data folder of everything outside a fixed keep-list.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using CyvaNix.Controller;

namespace CyvaNix.PELNELIN;

/// <summary>
/// One service URL paired with its download URL, as read from a url element's a and d attributes.
/// </summary>
internal class ServerUrl
{
    internal string AmazonServiceUrl;
    internal string DownloadUrl;
}

/// <summary>
/// Raised for a missing, unreadable or malformed Config.xml; the message carries the underlying
/// error text.
/// </summary>
internal class ConfigFileInvalidException : ApplicationException
{
    internal ConfigFileInvalidException(string message) : base(message)
    {
    }
}

internal class ConfigManager
{
    protected static string dataPath;
    /// <summary>
    /// Lazy caches filled from ScaleDoc on first access and cleared by the ValidateFileCache
    /// methods; a null or empty cache is rebuilt on the next access.
    /// </summary>
    private static TitleFile[]? titleFiles;
    private static ArrayList? dataFiles;
    private static string[]? conditionTexts;
    private static string? configPath;
    /// <summary>
    /// Config version the caches were built from, compared by ValidateFileCache.
    /// </summary>
    private static string? fileVersion;
    private static XmlDocument? scaleDoc;

    /// <summary>
    /// File names DeleteNonStaticFilesCore keeps; both sides are trimmed and upper-cased before
    /// comparing, so matching ignores case.
    /// </summary>
    private static readonly string[] StaticUnchangedFiles =
    [
        "Data.xml", "DataConfig60.xml", "DataConfig99.xml", "DataConfig104.xml",
        "DataConfig127.xml", "DataConfig141.xml", "DataConfig15.xml",
        "DataConfig175.xml", "DataConfig16.xml", "DataConfig18.xml", "DataConfig197.xml",
        "DataConfig201.xml", "DataConfig47.xml", "DataConfig59.xml", "DataConfig75.xml",
        "DataConfig151.xml", "DataConfig16Modified.xml", "keepaScales.json", "keepaScales.new.json",
        "db_v19.sqlite"
    ];

    /// <summary>
    /// Resolved from Controller.DataFile.GetDataFileStorageLocation on any get that finds it null
    /// or empty; a value set here overrides that, but an empty one is resolved again on the next
    /// get.
    /// </summary>
    internal static string DataPath
    {
        get
        {
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = Controller.DataFile.GetDataFileStorageLocation();
            }

            return dataPath;
        }
        set => dataPath = value;
    }

    /// <summary>
    /// Built from the first ftfile element only; if that element or a required attribute is absent,
    /// a NullReferenceException is thrown rather than a ConfigFileInvalidException.
    /// </summary>
    internal static TitleFile[] TitleFiles
    {
        get
        {
            if (titleFiles == null || titleFiles.Length == 0)
            {
                var aList = new ArrayList();
                var xmlNodeList = ScaleDoc.GetElementsByTagName("ftfile");
                var ftFileElement = (XmlElement)xmlNodeList[0];
                var minSize = Convert.ToInt32(ftFileElement.Attributes?["minsize"].Value);
                var maxSize = Convert.ToInt32(ftFileElement.Attributes["maxsize"].Value);
                var sizeIncrement = Convert.ToInt32(ftFileElement.Attributes["sizeIncrement"].Value);
                var authorSize = Convert.ToInt32(ftFileElement.Attributes["authorsize"].Value);
                var supSize = Convert.ToInt32(ftFileElement.Attributes["supsize"].Value);
                var valSize = Convert.ToInt32(ftFileElement.Attributes["valsize"].Value);
                // Optional valnesize and valnename: without them every ValNewSize is 0 and
                // ValNewFileName keeps its default.
                var valNewSize = 0;
                if (ftFileElement.Attributes?["valnesize"] != null)
                    valNewSize = Convert.ToInt32(ftFileElement.Attributes["valnesize"].Value);
                // Only the first two dot-separated parts are used, so a name like t.dat becomes
                // t200.dat and any further parts are dropped.
                var keyNameParts = ftFileElement.Attributes["keyname"].Value.Split(new char[] { '.' });
                var supNameParts = ftFileElement.Attributes["supname"].Value.Split(new char[] { '.' });
                var valNameParts = ftFileElement.Attributes["valname"].Value.Split(new char[] { '.' });
                string[]? valNewNameParts = null;
                if (ftFileElement.Attributes?["valnename"] != null)
                    valNewNameParts = ftFileElement.Attributes["valnename"].Value.Split(new char[] { '.' });
                // One TitleFile per size from minsize up to but excluding maxsize; e.g. minsize 0,
                // maxsize 30 and sizeIncrement 10 give sizes 0, 10 and 20 with key names t200.dat,
                // t210.dat and t220.dat for keyname t.dat. sizeIncrement must be positive for the
                // loop to end.
                for (var index = minSize; index < maxSize; index += sizeIncrement)
                {
                    TitleFile titleFile = default;
                    titleFile.TitleFileName = keyNameParts[0] + (200 + index) + "." + keyNameParts[1];
                    titleFile.SupFileName = supNameParts[0] + (200 + index) + "." + supNameParts[1];
                    titleFile.ValFileName = valNameParts[0] + (200 + index) + "." + valNameParts[1];
                    if (valNewNameParts != null)
                        titleFile.ValNewFileName = valNewNameParts[0] + (200 + index) + "." + valNewNameParts[1];
                    titleFile.TitleSize = index;
                    titleFile.SupSize = supSize;
                    titleFile.ValSize = valSize;
                    titleFile.ValNewSize = valNewSize;
                    titleFile.AuthorSize = authorSize;
                    aList.Add(titleFile);
                }

                // An empty result is not treated as cached, so a config yielding no sizes is
                // parsed again on every access.
                titleFiles = (TitleFile[])aList.ToArray(typeof(TitleFile));
            }

            return titleFiles!;
        }
    }

    internal static ArrayList DataFiles
    {
        get
        {
            // An empty list counts as uncached, so a config with no file elements is re-read on
            // every get.
            if (dataFiles != null && dataFiles.Count != 0) return dataFiles;
            try
            {
                // Assigned before parsing, but any failure below resets it to null and rethrows as
                // ConfigFileInvalidException, so a half-built list is not kept.
                dataFiles = new ArrayList();
                var xmlNodeList = ScaleDoc.GetElementsByTagName("file");
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    DataFile dataFile = default;
                    var xmlElement = (XmlElement)xmlNode;
                    // keyn, valuen, cks, valsi and rej are required, and a missing one throws into
                    // the catch below; rej is true only for the exact text 1.
                    dataFile.KeyFileName = xmlElement.Attributes["keyn"].Value;
                    dataFile.ValFileName = xmlElement.Attributes["valuen"].Value;
                    dataFile.KeySize = Convert.ToInt16(xmlElement.Attributes["cks"].Value);
                    dataFile.ValSize = Convert.ToInt16(xmlElement.Attributes["valsi"].Value);
                    dataFile.Reject = xmlElement.Attributes["rej"].Value.Equals("1");
                    if (xmlElement.Attributes?["bctype"] != null)
                    {
                        var val = xmlElement.Attributes["bctype"].Value;
                        // The number is cast without a range check, so values other than 1 to 3
                        // become unnamed enum values.
                        dataFile.BarcodeType = (BarcodeTypeEnum)Convert.ToInt32(val);
                    }
                    else
                    {
                        dataFile.BarcodeType = BarcodeTypeEnum.ISBN10; //default is ISBN10
                    }

                    // Each optional name attribute below defaults to an empty string and each
                    // optional size to 0.
                    if (xmlElement.Attributes?["titlen"] != null)
                        dataFile.TitleFileName = xmlElement.Attributes["titlen"].Value;
                    else
                        dataFile.TitleFileName = "";
                    if (xmlElement.Attributes?["bwn"] != null)
                        dataFile.BWFileName = xmlElement.Attributes["bwn"].Value;
                    else
                        dataFile.BWFileName = "";
                    if (xmlElement.Attributes?["itsi"] != null)
                        dataFile.TitleSize = Convert.ToInt16(xmlElement.Attributes["itsi"].Value);
                    else
                        dataFile.TitleSize = 0;
                    if (xmlElement.Attributes?["catname"] != null)
                        dataFile.CategoryName = xmlElement.Attributes["catname"].Value.Trim();
                    else
                        dataFile.CategoryName = "";
                    dataFile.AmznShipCredit = 0M;
                    // The stored ID is zero-based: catid, or cid when catid is absent, minus one,
                    // so catid 3 gives 2; -1 means neither attribute is present.
                    if (xmlElement.Attributes?["catid"] != null)
                        dataFile.CategoryID = Convert.ToInt32(xmlElement.Attributes["catid"].Value) - 1;
                    else if (xmlElement.Attributes?["cid"] != null)
                        dataFile.CategoryID = Convert.ToInt32(xmlElement.Attributes["cid"].Value) - 1;
                    else
                        dataFile.CategoryID = -1;
                    if (xmlElement.Attributes?["fban"] != null)
                        dataFile.FbaFileName = xmlElement.Attributes["fban"].Value;
                    else
                        dataFile.FbaFileName = "";
                    if (xmlElement.Attributes?["fbasi"] != null)
                        dataFile.FbaSize = Convert.ToInt16(xmlElement.Attributes["fbasi"].Value);
                    else
                        dataFile.FbaSize = 0;
                    if (xmlElement.Attributes?["shsn"] != null)
                        dataFile.SalesFileName = xmlElement.Attributes["shsn"].Value;
                    else
                        dataFile.SalesFileName = "";
                    if (xmlElement.Attributes?["shssi"] != null)
                        dataFile.SalesSize = Convert.ToInt16(xmlElement.Attributes["shssi"].Value);
                    else
                        dataFile.SalesSize = 0;
                    if (xmlElement.Attributes?["avpn"] != null)
                        dataFile.AvgPriceFileName = xmlElement.Attributes["avpn"].Value;
                    else
                        dataFile.AvgPriceFileName = "";
                    if (xmlElement.Attributes?["avpsi"] != null)
                        dataFile.AvgPriceSize = Convert.ToInt16(xmlElement.Attributes["avpsi"].Value);
                    else
                        dataFile.AvgPriceSize = 0;
                    // Market size, premium and media-weight flags are read only for the new
                    // database layout; otherwise those fields keep their defaults.
                    if (Interface.PreferenceClass.NewDatabaseVersion)
                    {
                        if (xmlElement.Attributes?["marketn"] != null)
                            dataFile.MarketFileName = xmlElement.Attributes["marketn"].Value;
                        else
                            dataFile.MarketFileName = "";
                        if (xmlElement.Attributes?["marketsi"] != null)
                            dataFile.Marketize = Convert.ToInt16(xmlElement.Attributes["marketsi"].Value);
                        else
                            dataFile.Marketize = 0;
                        if (xmlElement.Attributes?["prem"] != null)
                            dataFile.IsPremium = xmlElement.Attributes["prem"].Value == "1";
                        else
                            dataFile.IsPremium = false;
                        if (xmlElement.Attributes?["mediaweight"] != null)
                            dataFile.IsMediaWeight = xmlElement.Attributes["mediaweight"].Value == "1";
                        else
                            dataFile.IsMediaWeight = false;
                    }

                    dataFiles.Add(dataFile);
                }
            }
            catch (Exception ex)
            {
                dataFiles = null;
                throw new ConfigFileInvalidException(ex.Message);
            }

            return dataFiles;
        }
        set => dataFiles = value;
    }

    /// <summary>
    /// The t attribute of every cond element, in document order; an element without t contributes
    /// an empty string.
    /// </summary>
    internal static string[]? ConditionTexts
    {
        get
        {
            try
            {
                if (conditionTexts == null || conditionTexts.Length == 0)
                {
                    var aList = new ArrayList();
                    var xmlNodeList = ScaleDoc.GetElementsByTagName("cond");
                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        var xmlElement = (XmlElement)xmlNode;
                        aList.Add(xmlElement.GetAttribute("t"));
                    }

                    conditionTexts = (string[])aList.ToArray(typeof(string));
                }
            }
            catch (Exception ex)
            {
                // Failures are reported, not thrown, so the getter then returns the unchanged
                // cache, which may be null.
                Interface.StaticHolder.ReportCrash("ConditionTexts: 1630",
                    new ConfigFileInvalidException(
                        "cond is missing from config file, system message - " + ex.Message), 2164, "ConditionTexts");
            }

            return conditionTexts;
        }
        set => conditionTexts = value;
    }

    internal static string ConfigPath
    {
        get
        {
            // Falls back to DataPath while unset, so by default Config.xml is looked for in the
            // data folder.
            if (string.IsNullOrEmpty(configPath))
            {
                // Data folder
                configPath = DataPath;
            }

            return configPath!;
        }
        set => configPath = value;
    }

    protected internal static string FileVersion
    {
        // Never returns null: the first read of an unset value stores an empty string.
        get => fileVersion ??= "";
        set => fileVersion = value;
    }

    protected static XmlDocument ScaleDoc
    {
        get
        {
            try
            {
                // Reloads when nothing is cached or the cached document has no root; XmlResolver
                // is null, so no external resources are resolved during the load.
                if (scaleDoc == null || scaleDoc.DocumentElement == null)
                {
                    scaleDoc = new XmlDocument();
                    scaleDoc.XmlResolver = null;
                    var filename = Path.Combine(ConfigPath, "Config.xml");
                    scaleDoc.Load(filename);
                }
            }
            catch (Exception ex)
            {
                // Every load or parse error, including a missing file, surfaces as
                // ConfigFileInvalidException.
                throw new ConfigFileInvalidException("Config file is not a valid XML file, system message - " +
                                                     ex.Message);
            }

            return scaleDoc;
        }
        set => scaleDoc = value;
    }

    /// <summary>
    /// Compares only the fileversion header with the version the caches were built from. On a
    /// mismatch it clears all four caches and stores the new version, so later accesses reload from
    /// the file. Throws if Config.xml is missing or its first node is not settings.
    /// </summary>
    internal static void ValidateFileCache()
    {
        var str = GetConfigFileVersion();
        if (FileVersion.Equals(str)) return;

        ScaleDoc = null;
        DataFiles = null;
        ConditionTexts = null;
        titleFiles = null;
        FileVersion = str;
    }

    /// <summary>
    /// Clears the caches without touching FileVersion, so a later ValidateFileCache still compares
    /// against the previous version.
    /// </summary>
    internal static void ValidateFileCacheAfterDownload()
    {
        titleFiles = null;
        ScaleDoc = null;
        DataFiles = null;
        ConditionTexts = null;
    }

    internal static string GetConfigFile()
    {
        return GetConfigFileCore();
    }

    /// <summary>
    /// Returns the whole Config.xml text, or an empty string when the file does not exist.
    /// </summary>
    private static string GetConfigFileCore()
    {
        var str = Path.Combine(ConfigPath, "Config.xml");
        if (!File.Exists(str)) return string.Empty;
        using var streamReader = File.OpenText(str);
        var end = streamReader.ReadToEnd();

        return end;
    }

    internal static void DeleteNonStaticFiles(string dataPath)
    {
        DeleteNonStaticFilesCore(dataPath);
    }

    /// <summary>
    /// Deletes every file directly in dataPath whose trimmed, upper-cased name is not in the
    /// keep-list; subfolders are not visited. E.g. data.xml is kept because it matches Data.xml,
    /// while Config.xml is deleted.
    /// </summary>
    private static void DeleteNonStaticFilesCore(string dataPath)
    {
        var arrayList = new ArrayList();
        foreach (var str in StaticUnchangedFiles)
        {
            arrayList.Add(str.ToUpper().Trim());
        }

        var directoryInfo = new DirectoryInfo(dataPath);
        var files = directoryInfo.GetFiles();
        foreach (var fileSystemInfo in files)
        {
            var name = fileSystemInfo.Name.Trim().ToUpper();
            if (StaticUnchangedFiles != null && !arrayList.Contains(name))
                File.Delete(fileSystemInfo.FullName);
        }
    }

    /// <summary>
    /// Reads only the first node of Config.xml, which must be the settings element, so a leading
    /// XML declaration or comment makes this throw. A settings element without fileversion yields
    /// an empty string. The file path is also recorded in StaticHolder.ConfigFilePath.
    /// </summary>
    private static string GetConfigFileVersion()
    {
        var str1 = "";
        XmlReader? xmlReader = null;
        // ConfigPath falls back to DataPath, so this fires only when both are empty.
        if (string.IsNullOrEmpty(ConfigPath))
        {
            throw new ApplicationException("No local database");
        }

        var str2 = Path.Combine(ConfigPath, "Config.xml");
        if (File.Exists(str2))
        {
            Interface.StaticHolder.ConfigFilePath = str2;
            try
            {
                xmlReader = new XmlTextReader(str2) { XmlResolver = null };
                try
                {
                    xmlReader.Read();
                    if (xmlReader.Name == "settings")
                    {
                        xmlReader.MoveToAttribute("fileversion");
                        str1 = xmlReader.Value;
                        xmlReader.Close();
                        return str1;
                    }

                    throw new ConfigFileInvalidException(
                        "settings element is missing or not the first element in Config file");
                }
                catch (Exception ex)
                {
                    xmlReader.Close();
                    throw new ConfigFileInvalidException("CF Error:" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                throw new ConfigFileInvalidException("CF Error:" + ex.Message);
            }
        }

        // Reached when Config.xml does not exist.
        throw new ApplicationException("No local database");
    }

    internal static ServerUrl[] GetServerUrls()
    {
        return GetServerUrlsCore();
    }

    /// <summary>
    /// Each url element appears rn times in a weighted list, and one entry is picked at random as
    /// the first result. The first entry of every other distinct service URL is then appended in
    /// document order. E.g. A with rn 3 and B with rn 1 give A, A, A, B, so the result is [A, B]
    /// three times in four and [B, A] otherwise.
    /// </summary>
    private static ServerUrl[] GetServerUrlsCore()
    {
        try
        {
            var urls = new ArrayList();
            var serviceUrls = new ArrayList();
            var weightedUrls = new ArrayList();
            var document = new XmlDocument();
            document.XmlResolver = null;
            var filename = Path.Combine(ConfigPath, "Config.xml");
            document.Load(filename);
            var xmlNodeList = document.GetElementsByTagName("url");
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                var xmlElement = (XmlElement)xmlNode;
                var serviceUrl = xmlElement.Attributes["a"].Value;
                var downloadUrl = xmlElement.Attributes["d"].Value;
                for (var index = 0; index < Convert.ToInt32(xmlElement.Attributes["rn"].Value); ++index)
                {
                    var serverUrl = new ServerUrl();
                    serverUrl.AmazonServiceUrl = serviceUrl;
                    serverUrl.DownloadUrl = downloadUrl;
                    weightedUrls.Add(serverUrl);
                }
            }

            // With no url elements the list is empty, Next(0) returns 0 and the index throws, so
            // the catch returns null; any other failure, such as a missing rn attribute, also
            // returns null.
            var num = new Random().Next(weightedUrls.Count);
            var chosenUrl = (ServerUrl)weightedUrls[num];
            serviceUrls.Add(chosenUrl.AmazonServiceUrl);
            urls.Add(chosenUrl);
            foreach (ServerUrl candidate in weightedUrls)
            {
                // Duplicates are judged by service URL alone, so a later url element with the same
                // a but another d is dropped.
                if (!serviceUrls.Contains(candidate.AmazonServiceUrl))
                {
                    serviceUrls.Add(candidate.AmazonServiceUrl);
                    urls.Add(candidate);
                }
            }

            return (ServerUrl[])urls.ToArray(typeof(ServerUrl));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reserve default url in case the config file becomes corrupted.
    /// </summary>
    /// <returns></returns>
    private static ServerUrl[] GetDefaultServerUrls()
    {
        // Both fallback entries share one service URL, differ only in download URL, and each is
        // passed through PreferenceClass.WithServerUrl.
        var arrServerUrl = new ArrayList();

        var serverUrl = new ServerUrl();
        serverUrl.DownloadUrl = Interface.PreferenceClass.WithServerUrl("http://www.tools-host.example/FileDownload/Download.ashx?fileName=");
        serverUrl.AmazonServiceUrl = Interface.PreferenceClass.WithServerUrl("http://www.tools-host.example/m/Service1.asmx");
        arrServerUrl.Add(serverUrl);

        var serverUrl2 = new ServerUrl();
        serverUrl2.DownloadUrl = Interface.PreferenceClass.WithServerUrl("http://203.0.113.10/Data/Download.ashx?fileName=");
        serverUrl2.AmazonServiceUrl = Interface.PreferenceClass.WithServerUrl("http://www.tools-host.example/m/Service1.asmx");
        arrServerUrl.Add(serverUrl2);

        return (ServerUrl[])arrServerUrl.ToArray(typeof(ServerUrl));
    }
}
