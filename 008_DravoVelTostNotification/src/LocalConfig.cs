/*
 * Singleton holding settings for the toast tool. ReadConfigForToast pulls a one-time token and an
 * applied id from an INI-style client.conf under the local application data folder, and clears the
 * token once it is read. It then loads param.json from the same folder into ParamConfig. INI reads
 * and writes go through the Win32 profile-string functions, and JSON files are read by a helper
 * that returns the type's default on any problem.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DravoVel.TostNotification
{
    class LocalConfig
    {
        static object _sLock = new object();
        static LocalConfig _sInstance = null;

        /// <summary>
        /// Folder holding the configuration files. The basePath field below is the full path of
        /// client.conf inside it and serves as the default INI file.
        /// </summary>
        private string BasePath { get;} = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "AI Now");

        private string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "AI Now", "client.conf");

        public string ParamPath { get; private set; } = string.Empty;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Both stay empty until ReadConfigForToast finds non-empty values.
        /// </summary>
        internal string tokenForToast = string.Empty;
        internal string appliedId = string.Empty;

        private ParamConfiguration _paramConfig = new ParamConfiguration();
        public ParamConfiguration ParamConfig
        {
            get
            {
                return _paramConfig;
            }
            set
            {
                // Uses reference comparison only. Assigning the same object does nothing, and null
                // is accepted, so ParamConfig becomes null if param.json yields no object.
                if (_paramConfig != value)
                {
                    _paramConfig = value;
                }
            }
        }

        private LocalConfig()
        {
            ParamPath = Path.Combine(BasePath, "param.json");
        }

        public static LocalConfig Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new LocalConfig();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// for toast
        /// </summary>
        public void ReadConfigForToast()
        {
            Logs.Log("ReadConfigForToast begin.");
            // A 1500-character buffer is passed for the token because the default of 255 would cut
            // a longer value.
            var tkForToastCandidate = ReadConfig("User", "TkForToast", "", "", 1500);
            if (!string.IsNullOrEmpty(tkForToastCandidate))
            {
                tokenForToast = tkForToastCandidate;
                Logs.Log("Got tk for toast.");
                // Writing an empty value clears the key, so the token is consumed once and not
                // read again on the next run.
                WriteConfig("User", "TkForToast", "", "");
            }
            var appliedIdCandidate = ReadConfig("SettingView", "ApplyEvritraId", "");
            if (!string.IsNullOrEmpty(appliedIdCandidate))
            {
                appliedId = appliedIdCandidate;
            }
            Logs.Log("ReadConfigForToast end.");
            // param.json is read only if it exists; otherwise ParamConfig keeps its empty
            // defaults.
            if (File.Exists(ParamPath))
            {
                ParamConfig = ReadFile<ParamConfiguration>(ParamPath);
            }
        }
        private string ReadConfig(string section, string key, string defValue, string filePath = "", int readLength = 255)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = basePath;
            }
            StringBuilder message = new StringBuilder(readLength);
            // GetPrivateProfileString returns the number of characters copied. Zero means the key
            // is missing or empty, and defValue is returned. Values longer than readLength minus
            // one are truncated.
            int result = GetPrivateProfileString(section, key, defValue, message, readLength, filePath);
            if (result > 0)
            {
                string resultStr = message.ToString();
                return resultStr;
            }
            else
            {
                return defValue;
            }
        }

        private bool WriteConfig(string section, string key, string value, string filePath = "")
        {
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = basePath;
            }
            long result = WritePrivateProfileString(section, key, value, filePath);
            // WritePrivateProfileString returns zero on failure, so any nonzero result counts as
            // success.
            if (result == 0)
            {
                return false;
            }
            return true;
        }
        public T ReadFile<T>(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    string content = File.ReadAllText(path);
                    // An empty file, a missing file, or any read or parse exception all give
                    // default(T), which is null for a class.
                    return string.IsNullOrEmpty(content) ? default(T) : JsonConvert.DeserializeObject<T>(content);
                }
                return default(T);
            }
            catch (Exception)
            {
            }
            return default(T);
        }
    }
}
