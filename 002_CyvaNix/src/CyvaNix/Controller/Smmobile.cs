/*
 * Exposes three native functions from service2.dll through P/Invoke; each returns an int, and
 * Smmobile_Close takes no arguments.
 */
namespace CyvaNix.Controller
{
    static class Smmobile
    {
        /// <summary>
        /// The DLL must be loadable at runtime, or the first call into it throws
        /// DllNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("service2.dll")]
        public static extern
        int Smmobile_InitialAuth(int hwndEdit, int hwndProcess, int iLogCheck, string szLogFile);

        [System.Runtime.InteropServices.DllImport("service2.dll")]
        public static extern
        int Smmobile_Close();

        [System.Runtime.InteropServices.DllImport("service2.dll")]
        public static extern
        int Smmobile_Speak(string wszChar, int iStyle, int iRate, int iVoice);
    }
}
