/*
 * Copies files into knowledge-base folders under names that overwrite nothing. ProcessStringForAdd
 * finds a free target path, and SaveFile creates the folder and copies there.
 * FileUploadPostManager logs an upload and publishes a side-panel switch to the knowledge base.
 */
using System.IO;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 拖入知识库的文件：计算目标文件名与路径（不覆盖已有文件）
    /// </summary>
    public static class KnowledgeServiceCaller
    {
        public static string ProcessStringNoneCover(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        /// <summary>
        /// 目标目录下已有同名文件时，文件名后加 (n)
        /// </summary>
        public static string ProcessStringForAdd(string directoryPath, string fileName, string sourcePath)
        {
            string target = Path.Combine(directoryPath, fileName);
            // The loop stops at the first free name, or at the source file itself compared by full
            // path ignoring case. For example, with a.txt and a(1).txt present, it returns
            // a(2).txt.
            for (int i = 1; File.Exists(target) && !string.Equals(Path.GetFullPath(target), Path.GetFullPath(sourcePath), StringComparison.OrdinalIgnoreCase); i++)
            {
                // The suffix is built from the original name each time, so names go a(1), a(2),
                // never a(1)(2).
                target = Path.Combine(directoryPath, $"{Path.GetFileNameWithoutExtension(fileName)}({i}){Path.GetExtension(fileName)}");
            }
            return target;
        }
    }

    /// <summary>
    /// 把文件保存到知识库文件夹
    /// </summary>
    public class FileStoreManager
    {
        public static FileStoreManager Instance { get; } = new FileStoreManager();

        public void SaveFile(string sourcePath, string directoryPath)
        {
            // CreateDirectory does nothing when the folder already exists, so repeated saves into
            // one folder work.
            Directory.CreateDirectory(directoryPath);
            string target = KnowledgeServiceCaller.ProcessStringForAdd(directoryPath, Path.GetFileName(sourcePath), sourcePath);
            // The returned target exists only when it is the source itself, and that case skips
            // the copy.
            if (!File.Exists(target))
            {
                File.Copy(sourcePath, target);
            }
        }
    }
}

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 已在知识库中的文件：打开知识库页面显示上传结果
    /// </summary>
    public class FileUploadPostManager
    {
        public static FileUploadPostManager Instance { get; } = new FileUploadPostManager();

        public void OpenBatchUploadFilesPage(string fileName, string folderKey, string targetPath, string existingPath, bool isCover)
        {
            DravoVel.Framework.Logs.Log($"FileUploadPostManager OpenBatchUploadFilesPage {fileName} {targetPath} {existingPath} cover:{isCover}");
            // Only the side change is published; the other arguments appear just in the log line.
            DravoVel.Framework.Notify.EventAggregator.Instance.Publish<object>("Notify_SideChanged", SideExtendMode.KnowledgeBase);
        }
    }
}
