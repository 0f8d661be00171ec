/*
 * Declares P/Invoke bindings to functions exported by two native libraries, PocketLicenseNet.dll
 * and PPCID.dll. Their names cover device details such as CPU serial, owner data and IP address,
 * plus license values. Every function takes the same four leading strings, writes its text result
 * into a caller-supplied StringBuilder, and returns an int. No managed logic wraps the calls, so
 * the caller sizes the buffers, interprets the return value and picks which library to call.
 */
using System.Runtime.InteropServices;
using System.Text;


namespace PPCIDNet

{
    /// <summary>
    /// Bindings into PocketLicenseNet.dll. The first six entry points share names and signatures
    /// with those in PocketPCID, so the only managed-side difference between them is the library
    /// that gets loaded.
    /// </summary>
    public class PocketLicense
    {
        /// <summary>
        /// A StringBuilder is marshaled as a writable buffer. Give it enough Capacity before the
        /// call, because the native side writes into that buffer and the text read back is bounded
        /// by it.
        /// </summary>
        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetCPUSerial(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetDeviceName(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetOwnerName(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetOwnerEmail(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetMakeModel(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetIPAddress(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        /// <summary>
        /// Takes an application GUID string and a bUseCaps flag in addition to the shared four
        /// strings. The bool is marshaled with the default interop representation.
        /// </summary>
        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetPocketLicense(string strRegKey, string strCom, string strDev, string strEma, string strAppGUID, bool bUseCaps, StringBuilder a_strRetVal);

        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetLicenseFromCPUSerial(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        /// <summary>
        /// Takes one extra input, strValue, after the shared four strings.
        /// </summary>
        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetLicenseFromSingleValue(string strRegKey, string strCom, string strDev, string strEma, string strValue, StringBuilder a_strRetVal);

        /// <summary>
        /// Takes three free-form string parameters and bUseCaps; this declaration places no format
        /// on them.
        /// </summary>
        [DllImport("PocketLicenseNet.dll")]
        public static extern int GetCustomPocketLicense(string strRegKey, string strCom, string strDev, string strEma, string strParam1, string strParam2, string strParam3, bool bUseCaps, StringBuilder a_strRetVal);

    }

    /// <summary>
    /// Binds the same six device-query entry points to PPCID.dll, and declares none of the license
    /// functions found in PocketLicense.
    /// </summary>
    public class PocketPCID
    {
        [DllImport("PPCID.dll")]
        public static extern int GetCPUSerial(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PPCID.dll")]
        public static extern int GetDeviceName(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PPCID.dll")]
        public static extern int GetOwnerName(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PPCID.dll")]
        public static extern int GetOwnerEmail(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PPCID.dll")]
        public static extern int GetMakeModel(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);

        [DllImport("PPCID.dll")]
        public static extern int GetIPAddress(string strRegKey, string strCom, string strDev, string strEma, StringBuilder a_strRetVal);
    }
}
