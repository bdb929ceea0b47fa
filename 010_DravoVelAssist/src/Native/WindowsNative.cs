using System.Runtime.InteropServices;

namespace DravoVel.Assist.Native
{
    public class WindowsNative
    {
        /// <summary>
        /// 向窗口传送数据
        /// </summary>
        /// <param name="hWnd">将接收消息的窗口的句柄</param>
        /// <param name="Msg">指定被发送的消息</param>
        /// <param name="wParam">指定被发送的消息的附加信息</param>
        /// <param name="lParam">指定被发送的消息的附加信息</param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int SendMessage(int hWnd, int Msg, int wParam, ref WindowMessageData lParam);

        /// <summary>
        /// 设置系统参数
        /// </summary>
        /// <param name="uAction">指定要设置的系统参数</param>
        /// <param name="uParam">通过uAction参数的值确定的参数</param>
        /// <param name="lpvParam">
        /// 通过uAction参数的值确定的参数。
        /// 当uAction参数为SPI_SETDESKWALLPAPER时，lpvParam为墙纸文件的路径。
        /// </param>
        /// <param name="fuWinIni">
        /// SPIF_UPDATEINIFILE 值为1，把参数写入用户配置文件
        /// SPIF_SENDCHANGE 值为2，广播WM_SETTINGCHANGE消息到所有Windows
        /// </param>
        /// <returns>成功返回非0，失败返回0</returns>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        /// <summary>
        /// 查找窗口
        /// </summary>
        /// <param name="lpClassName">类窗口类名，可设置NULL</param>
        /// <param name="lpWindowName">窗口名称</param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
