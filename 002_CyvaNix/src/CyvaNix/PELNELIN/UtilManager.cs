/*
 * Supplies a native device-ID lookup, the assembly version string, and an in-place two-word block
 * cipher that LicenseManager uses on device-key bytes.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace CyvaNix.PELNELIN;

internal class UtilManager
{
    private static int FILE_ANY_ACCESS = 0;
    private static int FILE_DEVICE_HAL = 257;
    private static int METHOD_BUFFERED = 0;

    /// <summary>
    /// Evaluates to 0x01010054: 257 shifted into the upper 16 bits, OR'd with 84, with the zero
    /// terms adding nothing.
    /// </summary>
    private static readonly int IOCTL_HAL_GET_DEVICEID =
        FILE_DEVICE_HAL << 16 | FILE_ANY_ACCESS << 14 | 84 | METHOD_BUFFERED;

    [DllImport("coredll.dll", SetLastError = true)]
    private static extern bool KernelIoControl(int dwIoControlCode, nint lpInBuf, int nInBufSize, byte[] lpOutBuf,
        int nOutBufSize, ref int lpBytesReturned);

    /// <summary>
    /// Returns null if the native call fails. Otherwise it reads the GUID offset from byte 4, the
    /// ID offset from byte 12 and the ID length from byte 16 of the output buffer. The GUID's first
    /// four fields are formatted as 8-4-4-4 hex groups, followed by every ID byte as two hex
    /// digits.
    /// </summary>
    private static string? GetDeviceID()
    {
        var lpOutBuf = new byte[256];
        var nOutBufSize = lpOutBuf.Length;
        var lpBytesReturned = 0;
        var flag = KernelIoControl(IOCTL_HAL_GET_DEVICEID, 0, 0, lpOutBuf, nOutBufSize, ref lpBytesReturned);
        if (!flag) return null;
        var guidOffset = BitConverter.ToInt32(lpOutBuf, 4);
        var idOffset = BitConverter.ToInt32(lpOutBuf, 12);
        var idLength = BitConverter.ToInt32(lpOutBuf, 16);
        var stringBuilder = new StringBuilder();
        stringBuilder.Append(
            $"{BitConverter.ToInt32(lpOutBuf, guidOffset):X8}-{BitConverter.ToInt16(lpOutBuf, guidOffset + 4):X4}-{BitConverter.ToInt16(lpOutBuf, guidOffset + 6):X4}-{BitConverter.ToInt16(lpOutBuf, guidOffset + 8):X4}-");
        for (var index = idOffset; index < idOffset + (long)idLength; ++index)
        {
            stringBuilder.Append(lpOutBuf[index].ToString("X2"));
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Get the version number as a string.
    /// </summary>
    /// <returns></returns>
    internal static string GetVersionNumber()
    {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    internal static void Encode(uint[] v, uint[] k)
    {
        EncodeCore(v, k);
    }

    /// <summary>
    /// Encrypts v[0] and v[1] in place with the four-word key k over 32 XTEA-style rounds; sum
    /// &amp; 3 and sum &gt;&gt; 11 &amp; 3 pick the key word each half-round mixes in. v needs at
    /// least two words and k four.
    /// </summary>
    private static void EncodeCore(uint[] v, uint[] k)
    {
        var v0 = v[0];
        var v1 = v[1];
        uint sum = 0;
        uint delta = 2654435769;
        var rounds = 32u;
        while (rounds-- != 0U)
        {
            v0 += ((v1 << 4) ^ (v1 >> 5)) + v1 ^ (sum + k[sum & 3]);
            sum += delta;
            v1 += ((v0 << 4) ^ (v0 >> 5)) + v0 ^ (sum + k[sum >> 11 & 3]);
        }

        v[0] = v0;
        v[1] = v1;
    }
}
