/*
 * Keeps an offline help-center web bundle beside the application current. It compares a local
 * millisecond timestamp file with a remote one and downloads a gzip archive when the remote is
 * newer or the local file is missing. The archive is unpacked twice with 7-Zip: first the gzip
 * layer into a temporary folder, then the inner tar into the dist folder. A font is then copied in
 * and the temporary folder removed. Failures are logged and reported as false.
 */
using DravoVel.Framework.Configuration;
using DravoVel.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using Timer = System.Timers.Timer;

namespace DravoVel.Assist.HelpCenter
{
    public class UpdateHelpCenterFile
    {
        /// <summary>
        /// Nothing here writes this file, so after an update its value comes from whatever the
        /// extracted bundle contains.
        /// </summary>
        static readonly string _localFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist\\dist\\webapps\\timestamp.txt");
        const string _webHelpTimeFileUrl = $"https://assistant.example/webapps/timestamp.txt";
        const string _webHelpZipFileUrl = $"https://assistant.example/webapps/dist.gz";

        /// <summary>
        /// A missing local timestamp downloads unconditionally. Non-numeric local text, or an empty
        /// remote result from a failed fetch, makes long.Parse throw, which is caught and returns
        /// false. Equal or older remote timestamps return false without downloading.
        /// </summary>
        public static bool GetUpdateFile()
        {
            try
            {
                Logs.Log($"UpdateHelpCenterFile GetUpdateFile Start");
                var webTimestamp = string.Empty;
                if (File.Exists(_localFilePath))
                {
                    var localTimestamp =  long.Parse(File.ReadAllText(_localFilePath));
                    webTimestamp = GetWebtimestamp(_webHelpTimeFileUrl);
                    var webTimestamp1 = long.Parse(webTimestamp);
                    if (IsUpdateFile(localTimestamp, webTimestamp1))
                    {
                        return DownLoadHelpCenterOffLineFile();
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return DownLoadHelpCenterOffLineFile();
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHelpCenterFile GetUpdateFile Error:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true only when download, both extractions and the font copy all succeed. Any
        /// exception, including those rethrown by ExtractTarWith7Zip, is logged and gives false.
        /// </summary>
        public static bool DownLoadHelpCenterOffLineFile()
        {
            try
            {
                Logs.Log($"UpdateHelpCenterFile DownLoadHelpCenterOffLineFile Start");
                WebClient webClient = new WebClient();
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist.gz");
                webClient.DownloadFile(_webHelpZipFileUrl, filePath);
                var outputDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "distTest");
                if (Directory.Exists(outputDirectory))
                {
                    Directory.Delete(outputDirectory, true);
                }

                // Unpacks the gzip layer, leaving the inner archive at distTest\dist, which the
                // next step reads.
                ExtractTarWith7Zip(filePath, outputDirectory);

                var outputDirectory1 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "distTest", "dist");
                var outputDirectory2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist");
                // The previous bundle is removed before extraction, so the new content lands in an
                // empty folder.
                if (Directory.Exists(outputDirectory2))
                {
                    Directory.Delete(outputDirectory2, true);
                }
                // Second pass: the inner tar file is extracted into dist, which yields the
                // dist\dist\webapps layout used by the timestamp and font paths.
                ExtractTarWith7Zip(outputDirectory1, outputDirectory2);

                var sourceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SourceHanSansCN-Normal.otf");

                // 目标文件路径  
                string targetFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dist\\dist\\webapps\\SourceHanSansCN-Normal.otf");

                // Overwrites any copy already there. A missing source font throws, and the update
                // reports false.
                File.Copy(sourceFile, targetFile, true);

                var deleteDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "distTest");
                if (Directory.Exists(deleteDir))
                {
                    Directory.Delete(deleteDir, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHelpCenterFile DownLoadHelpCenterOffLineFile Error:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs "7z x &lt;archive&gt; -o&lt;dir&gt;" with a hidden window. Standard output is read
        /// to the end before WaitForExit so the child cannot stall on a full pipe. A non-zero exit
        /// code throws, and all errors are logged and rethrown to the caller.
        /// </summary>
        public static void ExtractTarWith7Zip(string tarFilePath, string outputDirectory)
        {
            try
            {
                Logs.Log($"UpdateHelpCenterFile ExtractTarWith7Zip Begin");
                // 7-Zip的命令行工具路径
                string sevenZipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "7Zip", "7z.exe");
                if (!File.Exists(sevenZipPath))
                {
                    // Relative to the process working directory, not the application folder, so
                    // this copy only works when the app is started from a matching location.
                    var currentSourceDir = @"..\..\..\..\Tool\7Zip";
                    var currentTargetDir = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "7Zip"));
                    CopyDirectory(currentSourceDir, currentTargetDir);
                }

                // 创建并配置进程启动信息
                ProcessStartInfo startInfo = new ProcessStartInfo(sevenZipPath)
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };

                // 命令行参数
                startInfo.ArgumentList.Add("x");
                startInfo.ArgumentList.Add(tarFilePath);
                startInfo.ArgumentList.Add($"-o{outputDirectory}");

                // 启动进程
                using (Process process = new Process())
                {
                    process.StartInfo = startInfo;
                    process.Start();
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit(); // 等待解压完成
                    if (process.ExitCode != 0)
                    {
                        throw new InvalidOperationException("7-Zip exited with code " + process.ExitCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHelpCenterFile ExtractTarWith7Zip error:" + ex.ToString());
                throw;
            }
        }
        /// <summary>
        /// Copies files and then recurses into each subdirectory. A missing source makes
        /// GetDirectories throw DirectoryNotFoundException before the existence check is reached.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string targetDir)
        {
            // 创建目标目录（如果不存在）
            DirectoryInfo dir = new DirectoryInfo(sourceDir);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                Logs.Log($"UpdateHelpCenterFileCopyDirectory Error:Source directory does not exist or could not be found: " + sourceDir);
            }
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }

            // 复制文件
            foreach (var file in dir.GetFiles())
            {
                var targetFilePath = Path.Combine(targetDir, file.Name);
                // An existing file with the same name makes CopyTo throw IOException.
                file.CopyTo(targetFilePath, false); // false: 不覆盖已存在的文件
            }

            // 递归复制子目录
            foreach (var subDir in dirs)
            {
                var newTargetDir = Path.Combine(targetDir, subDir.Name);
                CopyDirectory(subDir.FullName, newTargetDir);
            }
        }

        /// <summary>
        /// Returns the response body as text, or an empty string on WebException. Other exceptions
        /// propagate.
        /// </summary>
        private static string GetWebtimestamp(string url)
        {
            Logs.Log($"UpdateHelpCenterFile GetWebtimestamp Start");
            try
            {
                // Create a request for the URL.
                var request = WebRequest.Create(url);

                //perform request method, return value of the method is the http response.
                using (var response = request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            var result = reader.ReadToEnd();
                            Logs.Log($"UpdateHelpCenterFile GetWebtimestamp End");
                            return result;
                        }
                    }
                }
            }
            catch (WebException webExecption)
            {
                Logs.Log($"UpdateHelpCenterFile GetWebtimestamp Rrror" + webExecption.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Both values are Unix milliseconds, so the result matches comparing the longs. For
        /// example, 1000 against 1500 returns true. Values outside the range DateTimeOffset accepts
        /// throw and return false.
        /// </summary>
        public static bool IsUpdateFile(long localTime, long networkTime)
        {
            try
            {
                Logs.Log($"UpdateHelpCenterFile IsUpdateFile Begin");
                DateTime localdate = DateTimeOffset.FromUnixTimeMilliseconds(localTime).DateTime;
                DateTime networkdate = DateTimeOffset.FromUnixTimeMilliseconds(networkTime).DateTime;

                if (localdate < networkdate)
                {
                    Logs.Log($"UpdateHelpCenterFile IsUpdateFile true");
                    return true;
                }
                else
                {
                    Logs.Log($"UpdateHelpCenterFile IsUpdateFile false");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"UpdateHelpCenterFile IsUpdateFile Error" + ex.ToString());
                return false;
            }
        }
    }
}
