/*
 * Binds each data file to this device. The last eight bytes of a data file's key file yield a
 * four-word key, the device key is encrypted with it, and the result is stored beside the key file
 * with a .lic extension. WriteLicenseFiles refreshes the config cache and writes one license per
 * listed key file. VerifyLicenses recomputes the same value and compares it word by word with the
 * stored file. Both walk ConfigManager.DataFiles and read files from ConfigManager.DataPath.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace CyvaNix.PELNELIN;

internal static class LicenseManager
{
    /// <summary>
    /// Serializes verification across threads; writing takes no lock.
    /// </summary>
    private static readonly object Locker = new();

    internal static bool VerifyLicenses()
    {
        if (Interface.PreferenceClass.DeviceKey.ToLower().Contains("iphone"))
        {
            return true; //do not check device key for iOS demo version
        }

        return VerifyLicensesCore();
    }

    /// <summary>
    /// Does nothing without Config.xml; any error is reported through ReportCrash instead of
    /// thrown.
    /// </summary>
    internal static void WriteLicenseFiles()
    {
        try
        {
            var filename = Path.Combine(ConfigManager.ConfigPath, "Config.xml");
            if (!File.Exists(filename)) return;
            WriteLicenseFilesCore();
        }
        catch (Exception e)
        {
            Interface.StaticHolder.ReportCrash("WriteLicenseFiles", e, 2603, "WriteLicenseFiles");
        }
    }

    private static void WriteLicenseFilesCore()
    {
        // Refreshes the caches first so the key files come from the current config; the loop runs
        // over a copy of the list.
        ConfigManager.ValidateFileCache();
        var aList = ConfigManager.DataFiles;
        var arrayList = new ArrayList(aList);
        foreach (var arrayFile in arrayList)
        {
            if (arrayFile == null) continue;
            // Key length 8 means the last two uints of each key file.
            WriteLicenseFile(((DataFile)arrayFile).KeyFileName, 8);
        }
    }

    /// <summary>
    /// Skips missing or empty key files. An existing license file is deleted before writing, and
    /// the result is written as consecutive little-endian uints of four bytes each.
    /// </summary>
    private static void WriteLicenseFile(string keyFileName, int keyLength)
    {
        var dataPath = ConfigManager.DataPath;
        var deviceKey = Interface.PreferenceClass.DeviceKey;
        if (!File.Exists(Path.Combine(dataPath, keyFileName))) return;
        if (ReadLastTwoKeys(dataPath, keyFileName, keyLength, out var lastKey1, out var lastKey2))
        {
            var encryptKey = GetLicenseEncryptKey(lastKey1, lastKey2);
            var encryptedDeviceId = GetEncryptedDeviceID(deviceKey, encryptKey);
            var licenseFileName = GetLicenseFileName(keyFileName);
            var path = Path.Combine(dataPath, licenseFileName);
            if (File.Exists(path)) File.Delete(path);
            var fileStream = File.OpenWrite(path);
            var binaryWriter = new BinaryWriter(fileStream);
            foreach (uint num in encryptedDeviceId)
                binaryWriter.Write(num);
            binaryWriter.Close();
        }
    }

    /// <summary>
    /// Fails on the first key file whose license does not match. A null list or entry is reported
    /// but does not fail verification; an exception is reported and rethrown.
    /// </summary>
    private static bool VerifyLicensesCore()
    {
        lock (Locker)
        {
            try
            {
                var files = ConfigManager.DataFiles;
                if (files != null)
                {
                    var fileEnum = files.GetEnumerator();
                    while (fileEnum.MoveNext())
                    {
                        if (fileEnum.Current != null)
                        {
                            if (!VerifyLicense(((DataFile)fileEnum.Current).KeyFileName, 8)) return false;
                        }
                        else
                        {
                            Interface.StaticHolder.ReportCrash(
                                "VerifyLicensesCore:",
                                new NullReferenceException("fileEnum.Current is null"), 2680, "VerifyLicensesCore");
                        }
                    }
                }
                else
                {
                    Interface.StaticHolder.ReportCrash(
                        "VerifyLicensesCore:",
                        new NullReferenceException("files is null"), 2687, "VerifyLicensesCore");
                }

                return true;
            }
            catch (Exception e)
            {
                Interface.StaticHolder.ReportCrash(
                    "VerifyLicensesCore:",
                    e, 2694, "VerifyLicensesCore");
                throw;
            }
        }
    }

    /// <summary>
    /// A missing or empty key file counts as licensed. Otherwise the expected value is rebuilt
    /// exactly as WriteLicenseFile builds it; a missing .lic file makes File.OpenRead throw, which
    /// VerifyLicensesCore reports and rethrows.
    /// </summary>
    private static bool VerifyLicense(string keyFileName, int keyLength)
    {
        var dataPath = ConfigManager.DataPath;
        var path = Path.Combine(dataPath, keyFileName);
        if (!File.Exists(path)) return true;
        var binaryReader = new BinaryReader(File.OpenRead(path));
        if (binaryReader.BaseStream.Length == 0L)
        {
            binaryReader.Close();
            return true;
        }

        binaryReader.Close();
        var licenseFileName = GetLicenseFileName(keyFileName);
        ReadLastTwoKeys(dataPath, keyFileName, keyLength, out var lastKey1, out var lastKey2);
        var encryptKey = GetLicenseEncryptKey(lastKey1, lastKey2);
        var encryptedDeviceId = GetEncryptedDeviceID(Interface.PreferenceClass.DeviceKey, encryptKey);
        path = Path.Combine(dataPath, licenseFileName);
        var encryptedDeviceIdFromFile = GetEncryptedDeviceIDFromFile(path);
        var flag = CompareArray(encryptedDeviceId, encryptedDeviceIdFromFile);
        return flag;
    }

    /// <summary>
    /// Seeks keyLength bytes back from the end and reads two uints, so with keyLength 8 these are
    /// the file's final eight bytes. Returns false with both keys 0 for an empty file.
    /// </summary>
    private static bool ReadLastTwoKeys(string path, string keyFileName, int keyLength, out uint lastKey1,
        out uint lastKey2)
    {
        var str = Path.Combine(path, keyFileName);
        var fileStream = File.OpenRead(str);
        var binaryReader = new BinaryReader(fileStream);

        if (binaryReader.BaseStream.Length > 0L)
        {
            binaryReader.BaseStream.Position = binaryReader.BaseStream.Length - keyLength;
            lastKey1 = binaryReader.ReadUInt32();
            lastKey2 = binaryReader.ReadUInt32();
            binaryReader.Close();
            return true;
        }

        lastKey1 = 0U;
        lastKey2 = 0U;
        binaryReader.Close();
        return false;
    }

    /// <summary>
    /// uint.GetHashCode returns the value itself, so slots 1 and 3 are simply the keys divided by
    /// 50 and 68; e.g. keys 1200 and 680 give [100, 24, 113, 10].
    /// </summary>
    private static uint[] GetLicenseEncryptKey(uint randomKey1, uint randomKey2)
    {
        var numArray = new uint[4];
        numArray[0] = randomKey1 / 12U;
        numArray[1] = (uint)randomKey1.GetHashCode() / 50U;
        numArray[2] = randomKey2 / 6U;
        numArray[3] = (uint)randomKey2.GetHashCode() / 68U;
        return numArray;
    }

    /// <summary>
    /// Swaps the extension for .lic, e.g. k201.dat becomes k201.lic. The name must contain a dot,
    /// and Replace swaps every occurrence of that extension text, not only the last.
    /// </summary>
    private static string GetLicenseFileName(string keyFileName)
    {
        var str = keyFileName.Substring(keyFileName.LastIndexOf('.'));
        return keyFileName.Replace(str, ".lic");
    }

    /// <summary>
    /// Equal only when lengths match and every word matches, so an extra trailing word in the
    /// license file fails the check.
    /// </summary>
    private static bool CompareArray(uint[] a, uint[] b)
    {
        if (a.Length != b.Length)
            return false;
        for (int index = 0; index < a.Length; ++index)
        {
            if (a[index] != b[index])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Pads to an even character count with 0, takes the UTF-8 bytes, shifts each pair, then
    /// encrypts each pair as two uints with the key. The first byte gains and the second loses
    /// factor times index, wrapping within a byte, with factor 3 when index is a multiple of 4 and
    /// 2 otherwise. Index 0 is unchanged, index 2 moves by 4 and index 4 by 12. There is one output
    /// uint per byte; an odd byte count leaves the last slot 0.
    /// </summary>
    private static uint[] GetEncryptedDeviceID(string deviceID, uint[] key)
    {
        if (deviceID.Length % 2 > 0)
            deviceID += "0";
        var utF8Encoding = new UTF8Encoding();
        var bytes = utF8Encoding.GetBytes(deviceID);
        var source = new uint[bytes.Length];
        for (int index = 0; index < bytes.Length - 1; index += 2)
        {
            byte num1 = 2;
            if (index % 4 == 0)
                num1 = 3;
            bytes[index] = (byte)(bytes[index] + num1 * index);
            bytes[index + 1] = (byte)(bytes[index + 1] - num1 * index);
            var v = new uint[] { bytes[index], bytes[index + 1] };
            UtilManager.Encode(v, key);
            source[index] = v[0];
            source[index + 1] = v[1];
        }

        return source;
    }

    /// <summary>
    /// Reads length / 4 uints from the start of the file, ignoring up to three trailing bytes;
    /// errors propagate to the caller.
    /// </summary>
    private static uint[] GetEncryptedDeviceIDFromFile(string licenseFilePath)
    {
        uint[] v = null;
        try
        {
            var fileStream = File.OpenRead(licenseFilePath);
            var binaryReader = new BinaryReader(fileStream);
            var baseStreamLength = binaryReader.BaseStream.Length;
            binaryReader.BaseStream.Position = 0L;
            v = new uint[baseStreamLength / 4L];
            for (int index = 0; index < baseStreamLength / 4L; ++index)
                v[index] = binaryReader.ReadUInt32();
            binaryReader.Close();
        }
        catch (Exception ex)
        {
            throw ex;
        }

        return v;
    }
}

internal class LicenseInvalidException : ApplicationException
{
}
