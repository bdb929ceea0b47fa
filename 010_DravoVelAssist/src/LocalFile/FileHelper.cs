/*
 * Static helpers for local files: size checks that answer true for a blank path, a missing file or
 * an I/O error; a lowercase hex SHA-256 digest of a file's contents; and JSON serialization of an
 * object to a path whose parent directory is created first.
 */
using DravoVel.Framework;
using System.Security.Cryptography;
using System.Text.Json;

namespace DravoVel.Assist.LocalFile;

public class FileHelper
{
    public static bool IsFileSizeGreaterThan100MB(string filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            Logs.Log($"FileHelper IsFileSizeGreaterThan100MB File path is null or empty");
            // A blank path answers true, the same answer as an oversized file.
            return true;
        }

        try
        {
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                // Integer division truncates to whole mebibytes, so a 500.9 MB file becomes 500
                // and returns false; only 501 MB and up return true.
                return fileInfo.Length / (1024 * 1024) > 500; // 将字节转换为MB
            }
        }
        catch (Exception ex)
        {
            Logs.Log($"FileHelper IsFileSizeGreaterThan100MB Exception: {ex.Message}");
        }

        // Reached when the file does not exist or reading its length threw; both cases answer
        // true.
        return true;
    }

    public static bool IsFileSizeGreaterThan10MB(string filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            Logs.Log($"FileHelper IsFileSizeGreaterThan10MB File path is null or empty");
            return true;
        }

        try
        {
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                // Same truncation here: 10,485,760 to 11,534,335 bytes all count as 10 and return
                // false, and 11 MB and up return true.
                return fileInfo.Length / (1024 * 1024) > 10; // 将字节转换为MB
            }
        }
        catch (Exception ex)
        {
            Logs.Log($"FileHelper IsFileSizeGreaterThan100MB Exception: {ex.Message}");
        }

        return true;
    }

    public static string CalculateSHA256(string filePath)
    {
        using (var sha256 = SHA256.Create())
        {
            using (var fileStream = File.OpenRead(filePath))
            {
                // Reads the whole stream to compute the digest; a missing or locked file throws to
                // the caller because nothing here catches it.
                byte[] hashBytes = sha256.ComputeHash(fileStream);
                // BitConverter gives dash-separated uppercase pairs, so removing dashes and
                // lowering yields a 64-character lowercase hex string.
                return BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
            }
        }
    }

    public static bool SaveFile<T>(T obj, string fileName) where T : class
    {
        try
        {
            // A null object returns false without logging.
            if (obj == null) return false;

            var writeData = JsonSerializeAssist.SerializeByJsonNet(obj);
            var path = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Overwrites any existing file; an exception from serialization, directory creation or
            // writing is logged and reported as false.
            File.WriteAllText(fileName, writeData);
        }
        catch (Exception ex)
        {
            Logs.Log($"FileHelper SaveFile ex:{ex.Message}");
            return false;
        }

        return true;
    }
}
