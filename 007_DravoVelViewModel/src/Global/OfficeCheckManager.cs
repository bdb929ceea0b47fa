/*
 * Checks whether Word, Excel or PowerPoint is registered by looking for its ProgID under
 * HKEY_CLASSES_ROOT. The first key found ends the search with true.
 */
using Microsoft.Win32;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 检查本机是否安装了 Office（Word、Excel、PowerPoint 任一）
    /// </summary>
    public class OfficeCheckManager
    {
        public static OfficeCheckManager Instance { get; } = new OfficeCheckManager();

        public bool IsAnyOfficeInstalled()
        {
            foreach (var progId in new[] { "Word.Application", "Excel.Application", "PowerPoint.Application" })
            {
                // Each opened key is disposed by using; a missing key comes back null instead of
                // throwing.
                using var key = Registry.ClassesRoot.OpenSubKey(progId);
                if (key != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
