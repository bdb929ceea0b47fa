/*
 * Detects an installed application by probing four fixed uninstall keys under the local machine's
 * 32-bit registry view, and reads its folder from their InstallLocation value. CheckBaiyingInstall
 * stops at the first key that opens. GetBaiyingPath tries the same keys in the same order and
 * returns InstallLocation with a subfolder appended. Both swallow registry errors and report not
 * installed or an empty path.
 */
using Microsoft.Win32;

namespace DravoVel.Assist.BaiYing;

public class BaiYingHelper
{
    /// <summary>
    /// 检测安装路径.查询我们的白影安装路径
    /// </summary>
    #region 获取ProcessPath


    public static bool CheckBaiyingInstall()
    {
        // The method returns at the first key that opens, so at most one key is ever held here,
        // and finally closes it.
        RegistryKey? desKey = null;
        try
        {
            // The four key names differ only in the last group of the GUID. WOW6432Node is where
            // 32-bit installers register on 64-bit Windows.
            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB000}_is1");
            if (desKey != null)
            {
                return true;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB5A9}_is1");
            if (desKey != null)
            {
                return true;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB001}_is1");
            if (desKey != null)
            {
                return true;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB002}_is1");
            if (desKey != null)
            {
                return true;
            }
        }
        catch (Exception error)
        {
        }
        finally
        {
            if (desKey != null)
            {
                desKey.Close();
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same key order as CheckBaiyingInstall, so both settle on the same key when several
    /// exist.
    /// </summary>
    public static string GetBaiyingPath()
    {
        string str = string.Empty;
        RegistryKey? desKey = null;
        try
        {
            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB000}_is1");
            if (desKey != null)
            {
                // If the first key that opens lacks InstallLocation, an empty string is returned
                // and the remaining keys are not tried.
                str = GetValue(desKey);
                return str;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB5A9}_is1");
            if (desKey != null)
            {
                str = GetValue(desKey);
                return str;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB001}_is1");
            if (desKey != null)
            {
                str = GetValue(desKey);
                return str;
            }

            desKey =
                Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8465B8DC-186B-4A1E-BFE2-AECE1E9BB002}_is1");
            if (desKey != null)
            {
                str = GetValue(desKey);
                return str;
            }
        }
        catch (Exception error)
        {
        }
        finally
        {
            if (desKey != null)
            {
                desKey.Close();
            }
        }

        // Empty when no key opened or when an exception occurred.
        return str;
    }

    private static string GetValue(RegistryKey key)
    {
        string w = "InstallLocation";
        object obj = key.GetValue(w);
        if (obj != null)
        {
            // No separator is inserted, so a stored value of C:\Apps\ gives C:\Apps\baiying\.
            return obj + "baiying\\";
        }

        return string.Empty;
    }

    #endregion
}
