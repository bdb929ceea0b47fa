using System;

namespace DravoVel.TostNotification
{
    /// <summary>
    /// Layout of the Win32 COPYDATASTRUCT passed with WM_COPYDATA; field order must match the
    /// native structure.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        /// <summary>
        /// lpData is marshalled as an ANSI string.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public string lpData;
    }

    /// <summary>
    /// The command names.
    /// </summary>
    public static class CommandNames
    {
        /// <summary>
        /// The command name for public beta.
        /// </summary>
        public const string PublicBeta = "-PublicBeta";

        /// <summary>
        /// Shows a general notification straight away, with the argument value as its text.
        /// </summary>
        public const string CommonCom = "-CommonCom";
    }
}
