/*
 * Wraps the raw User32 imports in WindowsNative with input checks, logging and exception handling,
 * so callers get a plain result instead of an exception. It sends a text message to another window
 * as WM_CUSTOM_ACTIVE, sets the desktop wallpaper, and finds a window by its name.
 */
using System.Text;
using DravoVel.Framework;

namespace DravoVel.Assist.Native
{
    public class WindowsNativeControl
    {
        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 0x01;
        private const int SPIF_SENDCHANGE = 0x02;

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="message">消息</param>
        /// <returns></returns>
        public static int SendMessage(int hWnd, string message)
        {
            try
            {
                // Null is treated as empty text, so the byte count below never throws on it.
                if (message == null)
                {
                    message = "";
                }
                int n = Encoding.UTF8.GetBytes(message).Length;

                WindowMessageData windowMessageData;
                windowMessageData.dwData = IntPtr.Zero;    // 传递一个整数值
                // The count is the UTF-8 byte length plus one: "abc" gives 4, and an empty or null
                // message gives 1.
                windowMessageData.cbData = n + 1;
                windowMessageData.lpData = message;        // 传递一个字符串

                // 调用Win32函数，发送该消息
                Logs.Log($"WindowsNativeControl SendMessage Data");
                // wParam is always 0; the return value is whatever the receiving window hands
                // back.
                return WindowsNative.SendMessage(hWnd, WindowMessageCategory.WM_CUSTOM_ACTIVE, 0, ref windowMessageData);
            }
            catch (Exception ex)
            {
                Logs.Log($"WindowsNativeControl SendMessage Exception: {ex.Message}");
                // Any exception returns 0 after logging, which callers cannot tell apart from a
                // receiver that itself returned 0.
                return 0;
            }
        }

        /// <summary>
        /// 动态设置当前桌面墙纸
        /// </summary>
        /// <param name="wallpaperPath">墙纸路径</param>
        /// <returns></returns>
        public static bool SetWallpaper(string wallpaperPath)
        {
            if (!File.Exists(wallpaperPath))
            {
                Logs.Log($"WindowsNativeControl SetWallpaper Path null");
                return false;
            }

            try
            {
                // The flags combine to 3, writing the setting to the user profile and broadcasting
                // the change; a nonzero result counts as success.
                int result = WindowsNative.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, wallpaperPath, SPIF_UPDATEINIFILE | SPIF_SENDCHANGE);
                Logs.Log($"WindowsNativeControl SetWallpaper Result: {result}");
                return result != 0;
            }
            catch (Exception ex)
            {
                Logs.Log($"WindowsNativeControl SetWallpaper Exception: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 查找窗口
        /// </summary>
        /// <param name="className">类窗口类名，可设置NULL</param>
        /// <param name="windowName">窗口名称</param>
        /// <returns></returns>
        public static IntPtr FindWindow(string className, string windowName)
        {
            // A blank window name returns IntPtr.Zero without calling User32; the class name may
            // be null.
            if (string.IsNullOrWhiteSpace(windowName))
            {
                Logs.Log($"WindowsNativeControl FindWindow Null");
                return IntPtr.Zero;
            }

            return WindowsNative.FindWindow(className, windowName);
        }
    }
}
