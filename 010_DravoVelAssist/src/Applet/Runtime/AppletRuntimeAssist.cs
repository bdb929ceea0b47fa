/*
 * Launches an external applet runtime process and passes the applet's settings as one JSON
 * command-line argument. AppletInfoEntity carries the id, start URL and window sizes, which
 * default to 1200 by 900 and to resizable. StartAppletRuntime maps these onto the JSON keys the
 * runtime reads and starts the executable at the given path. Callers reach it through the lazily
 * created single Instance.
 */
using System.Diagnostics;
using System.Text.Json;
using DravoVel.Framework;

namespace DravoVel.Assist.Applet.Runtime;

public class AppletInfoEntity
{
    public string Appid { get; set; }
    public string Url { get; set; }
    public int? Width { get; set; } = 1200;
    public int? Height { get; set; } = 900;
    public int? Resizeable { get; set; } = 1;
    public int? Minwidth { get; set; } = 1200;
    public int? Minheight { get; set; } = 900;
}

public class AppletRuntimeAssist
{
    private static readonly Lazy<AppletRuntimeAssist> lazy = new(() =>
    {
        return new AppletRuntimeAssist();
    });

    public static AppletRuntimeAssist Instance => lazy.Value;

    public void StartAppletRuntime(AppletInfoEntity appletEntity ,string runtimePath)
    {
        try
        {
            // These JSON keys, spelled as they stand including appHeigth, are what the runtime
            // receives. Renaming one changes the argument it sees.
            var messageObj = new
            {
                clientName = appletEntity.Appid,
                initUrl = appletEntity.Url,
                appWidth = appletEntity.Width,
                appHeigth = appletEntity.Height,
                resizeable = appletEntity.Resizeable,
                appMinWidth = appletEntity.Minwidth,
                appMinHeight = appletEntity.Minheight
            };
            string command = JsonSerializer.Serialize(messageObj);

            #region 自研
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // 设置要启动的命令行应用程序的路径/名称
            startInfo.FileName = runtimePath;
            // 设置要传递给命令行应用程序的命令行参数
            startInfo.Arguments = "--message=" + command;

            Logs.Log("applet runtime path : " + runtimePath);

            // The started process is neither awaited nor tracked. A launch failure, such as a
            // missing executable, lands in the catch and is only logged.
            System.Diagnostics.Process.Start(startInfo);
            #endregion

        }
        catch (Exception e)
        {
            Logs.Log("AppletRuntimeAssist StartAppletRuntime applet runtime program failed message: " + e.Message);
        }
    }
}
