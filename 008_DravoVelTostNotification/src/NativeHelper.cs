using System;
using System.Runtime.InteropServices;

namespace DravoVel.TostNotification
{
    /// <summary>
    /// user32 calls used to hand the command line to a running copy through WM_COPYDATA.
    /// </summary>
    public static class NativeHelper
    {
        public const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Sends the text as an ANSI string; cbData covers the buffer the marshaller allocates for it.
        /// </summary>
        public static void SendMessage(int hWnd, string message)
        {
            var data = new COPYDATASTRUCT
            {
                dwData = IntPtr.Zero,
                cbData = (message.Length + 1) * Marshal.SystemMaxDBCSCharSize,
                lpData = message
            };
            SendMessage((IntPtr)hWnd, WM_COPYDATA, IntPtr.Zero, ref data);
        }

        /// <summary>
        /// Reads the text from the COPYDATASTRUCT that lParam of WM_COPYDATA points at.
        /// </summary>
        public static string PraseMessage(IntPtr lParam)
        {
            return Marshal.PtrToStructure<COPYDATASTRUCT>(lParam).lpData;
        }
    }
}
