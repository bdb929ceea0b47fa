/*
 * Holds the application's settings in one lazily created instance, with most of them stored as
 * section/key pairs in the INI-style file at AppdataPath through the Win32 private-profile
 * functions. The private constructor only works out paths under BasePath, which sits inside the
 * local application data folder. ReadConfigToMemory must be called next: it creates the needed
 * folders and loads each key, using a default when a key is missing or does not parse. Most
 * setters write to the file only when the value changes, so assigning a property saves it, while
 * assigning its backing field changes memory alone.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace DravoVel.Framework.Configuration
{
    /// <summary>
    /// AppConfiguration
    /// </summary>
    public class AppConfiguration
    {
        /// <summary>
        /// AppName is the last folder of BasePath, so changing it moves every stored file.
        /// </summary>
        public static readonly string AppName = "AI Now";

        // 微软建议对象锁使用静态的
        private static readonly object _sLock = new object();
        // 静态字段
        private static AppConfiguration _sInstance = null;

        /// <summary>
        /// GetInstance
        /// </summary>
        public static AppConfiguration Instance
        {
            get
            {
                // The check outside the lock means no lock is taken once the instance exists; the
                // second check inside the lock stops a thread that was waiting on it from building
                // another instance.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            //静态对象赋值操作
                            _sInstance = new AppConfiguration();
                        }
                    }
                }
                return _sInstance;
            }
        }
        /// <summary>
        /// Prefix for the log message written when ReadFile catches an exception.
        /// </summary>
        private static readonly string ClassName = "AppConfiguration";

        /// <summary>
        /// AppdataPath
        /// </summary>
        public string AppdataPath { get; private set; } = string.Empty;
        /// <summary>
        /// PdfPreviewPath, MSGFilePath, PPTSlidePath and ImageFilePath name folders directly under
        /// BasePath, while the other paths name files; nothing in this class creates these four
        /// folders.
        /// </summary>
        public string PdfPreviewPath { get; private set; } = string.Empty;
        public string MSGFilePath { get; private set; } = string.Empty;

        public string PPTSlidePath { get; private set; } = string.Empty;

        /// <summary>
        /// Unlike the other path properties, ImageFilePath, AppServicePath and
        /// KnowBaseFolderStatusCachePath have public setters, so any caller can redirect them after
        /// construction.
        /// </summary>
        public string ImageFilePath { get; set; } = string.Empty;
        /// <summary>
        /// AppServicePath
        /// </summary>
        public string AppServicePath { get; set; } = string.Empty;

        /// <summary>
        /// ReadConfigToMemory creates the folder for this path, but nothing in this class reads or
        /// writes the file itself.
        /// </summary>
        public string UserConfigPath { get; private set; } = string.Empty;

        /// <summary>
        /// BasePath
        /// </summary>
        public string BasePath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", AppName);

        public string KnowBaseFolderStatusCachePath { get; set; } = string.Empty;

        /// <summary>
        /// ParamPath is read as JSON by ReadConfigToMemory when the file exists;
        /// FeatureFuncConfigPath is only computed here.
        /// </summary>
        public string ParamPath { get; private set; } = string.Empty;
        public string FeatureFuncConfigPath { get; private set; } = string.Empty;

        /// <summary>
        /// Backing fields for the stored settings. ReadConfigToMemory sets some of them directly,
        /// which loads a value without writing it back, and sets others through their properties,
        /// which writes the key when the value differs.
        /// </summary>
        private bool _oobeFlag; // 老版本是否已OOBE，true为已OOBE
        private bool _oobeArgeeFlag; // 是否同意用户协议 true为是
        private bool _oobeYouthFlag;  //是否开启青少年模式 true为是
        private bool _oobeNextFlag;  //是否走完winform OOBE逻辑 true为是
        private bool _isDialogueEndsToOOBE; //是否是对话动结束的OOBE倒计时，一开始为false，对话结束后改变为true
        private bool _isOperationCompletedToOOBE;//是否是点击操作完成动所触发的倒计时，一开始为false，点击完成后改变为true

        private bool _isLogin;       // 是否已登录
        private string _evritraIDUserID;      // 账户号
        private string _evritraIDUserName;    // 账户名称
        private string _evritraIDImage;       // 图片链接

        private bool _isShowAboutKB;          // 展示关于知识库提示

        private bool _isModelTraining;        //是否离线提问过

        /// <summary>
        /// This field starts as true, so when the key is missing, the fallback of true in
        /// ReadConfigToMemory matches it and nothing is written.
        /// </summary>
        private bool _isShowEvritraDravoVel = true;  // 双击快捷键呼出小窗窗口，开启小天之后是否自动退出小窗 true 不退出 false 退出
        private bool _isNoTipsSwitchCloud;       // 切换无需再提示 true 不提示 false 提示
        private bool _userExperienceIsOpen;       // 是否发送用户体验数据
        private string _voiceId;              // 音色
        private int _voiceSpeed;              // 语速

        private string _currentSessionId;

        /// <summary>
        /// Both times are kept and written as the exact strings read from the file; nothing in this
        /// class parses them.
        /// </summary>
        private string _refreshLoginTime;   // 登录状态失效时间，半小时
        private string _forceLoginTime;     // 强制登录时间，一个月
        private bool _isHighPerformanceMode; // 高性能模式

        private bool _disableCloudChatSpeed; // 禁用在线问答流式输出

        /// <summary>
        /// ReadConfigToMemory uses 60 and 80 when these keys are missing; no check ties the two
        /// values to each other.
        /// </summary>
        private int _minTickMS;
        private int _maxTickMS;

        private bool _ifPublicBeta;
        private string _applyEvritraId;
        private int _applyStatus;
        private string _applyPostedTime;

        /// <summary>
        /// This key is read with a larger buffer than the others; see the read in
        /// ReadConfigToMemory.
        /// </summary>
        private string _tkForToast;

        private bool _isFirstUseVoiceIn;//是否第一次使用语音输入（true，第一次使用)
        private bool _isFirstUseVoiceOut;//是否第一次使用语音输出（true，第一次使用)

        /// <summary>
        /// This class does not load this object from UserConfigPath or save it there; the
        /// UserConfigModel setter only swaps the reference.
        /// </summary>
        private UserConfig _userConfigModel = new UserConfig();

        #region winapi
        /// <summary>
        /// A nonzero return means success; WriteConfig treats zero as a failed write.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        /// <summary>
        /// Returns the number of characters copied into RetVal, not counting the terminating null,
        /// and cuts off values that do not fit in Size.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        private AppConfiguration()
        {
            // set appdata path
            AppdataPath = Path.Combine(BasePath, "client.conf");
            // Only paths are worked out here; no file or folder is touched until
            // ReadConfigToMemory runs.
            PdfPreviewPath = Path.Combine(BasePath, "PDFPreview");
            MSGFilePath = Path.Combine(BasePath, "MSGFile");
            PPTSlidePath = Path.Combine(BasePath, "PPTSlide");
            ImageFilePath = Path.Combine(BasePath, "ImageFile");
            // AppServicePath, UserConfigPath and FeatureFuncConfigPath share the Config subfolder,
            // so creating it for one of them serves all three.
            AppServicePath = Path.Combine(BasePath, "Config", "usrcfg.ini");
            KnowBaseFolderStatusCachePath = Path.Combine(BasePath, "KnowBaseCache", "newFolderStatusCache.txt");
            UserConfigPath = Path.Combine(BasePath, "Config", "userConfig.json");
            ParamPath = Path.Combine(BasePath, "param.json");
            FeatureFuncConfigPath = Path.Combine(BasePath, "Config", "featureFuncConfig.json");
        }

        /// <summary>
        /// OOBE flag
        /// </summary>
        public bool OOBEFlag
        {
            get => _oobeFlag;
            set
            {
                // The guard skips the disk write when the same value is assigned again; most
                // setters below use the same pattern.
                if (_oobeFlag != value)
                {
                    // The result of WriteConfig is discarded, so the field keeps the new value
                    // even if the file could not be written. bool.ToString gives "True" or
                    // "False", and bool.TryParse reads both back on load.
                    _oobeFlag = value;
                    // app data
                    WriteConfig("SettingView", "OOBEFlag", value.ToString());
                }
            }
        }

        /// <summary>
        /// OOBE OobeArgeeFlag
        /// </summary>
        public bool OobeArgeeFlag
        {
            get => _oobeArgeeFlag;
            set
            {
                if (_oobeArgeeFlag != value)
                {
                    _oobeArgeeFlag = value;
                    WriteConfig("SettingView", "OobeArgeeFlag", value.ToString());
                }
            }
        }
        /// <summary>
        /// OOBE OobeYouthFlag
        /// </summary>
        public bool OobeYouthFlag
        {
            get => _oobeYouthFlag;
            set
            {
                if (_oobeYouthFlag != value)
                {
                    _oobeYouthFlag = value;
                    WriteConfig("SettingView", "OobeYouthFlag", value.ToString());
                }
            }
        }
        /// <summary>
        /// OOBE OobeNextFlag
        /// </summary>
        public bool OobeNextFlag
        {
            get => _oobeNextFlag;
            set
            {
                if (_oobeNextFlag != value)
                {
                    _oobeNextFlag = value;
                    WriteConfig("SettingView", "OobeNextFlag", value.ToString());
                }
            }
        }
        /// <summary>
        /// 是否是对话动结束的OOBE倒计时，一开始为false，对话结束后改变为true
        /// </summary>
        public bool IsDialogueEndsToOOBE
        {
            get => _isDialogueEndsToOOBE;
            set
            {
                if (_isDialogueEndsToOOBE != value)
                {
                    _isDialogueEndsToOOBE = value;
                    WriteConfig("SettingView", "IsDialogueEndsToOOBE", value.ToString());
                }
            }
        }
        /// <summary>
        /// 是否是点击操作完成动所触发的倒计时，一开始为false，点击完成后改变为true
        /// </summary>
        public bool IsOperationCompletedToOOBE
        {
            get => _isOperationCompletedToOOBE;
            set
            {
                if (_isOperationCompletedToOOBE != value)
                {
                    _isOperationCompletedToOOBE = value;
                    WriteConfig("SettingView", "IsOperationCompletedToOOBE", value.ToString());
                }
            }
        }

        /// <summary>
        /// 是否显示小窗窗口
        /// </summary>
        public bool IsShowEvritraDravoVel
        {
            get => _isShowEvritraDravoVel;
            set
            {
                if (_isShowEvritraDravoVel != value)
                {
                    _isShowEvritraDravoVel = value;

                    WriteConfig("SettingView", "IsShowEvritraDravoVel", value.ToString());
                }
            }
        }

        /// <summary>
        /// 是否需要再次登录
        /// </summary>
        public bool IsLogin
        {
            get => _isLogin;
            set
            {
                if (_isLogin != value)
                {
                    _isLogin = value;
                    // Login state and account fields go to the "User" section, while most other
                    // settings use "SettingView".
                    WriteConfig("User", "IsLogin", value.ToString());
                }
            }
        }

        /// <summary>
        /// 账户ID用户号
        /// </summary>
        public string EvritraIDUserID
        {
            get => _evritraIDUserID;
            set
            {
                if (_evritraIDUserID != value)
                {
                    _evritraIDUserID = value;
                    // A null value reaches WritePrivateProfileString as a null string, which
                    // removes the key from the file.
                    WriteConfig("User", "EvritraIDUserID", value);
                }
            }
        }

        /// <summary>
        /// 账户ID用户名
        /// </summary>
        public string EvritraIDUserName
        {
            get => _evritraIDUserName;
            set
            {
                if (_evritraIDUserName != value)
                {
                    _evritraIDUserName = value;
                    WriteConfig("User", "EvritraIDUserName", value);
                }
            }
        }

        /// <summary>
        /// 图片链接
        /// </summary>
        public string EvritraIDImage
        {
            get => _evritraIDImage;
            set
            {
                if (_evritraIDImage != value)
                {
                    _evritraIDImage = value;
                    WriteConfig("User", "EvritraIDImage", value);
                }
            }
        }

        /// <summary>
        /// 展示关于知识库提示
        /// </summary>
        public bool IsShowAboutKB
        {
            get => _isShowAboutKB;
            set
            {
                if (_isShowAboutKB != value)
                {
                    _isShowAboutKB = value;
                    // Stored under "FileReminder". ReadConfigToMemory defaults this to true, and
                    // because the field starts as false, a first run writes that default.
                    WriteConfig("FileReminder", "IsShowAboutKB", value.ToString());
                }
            }
        }

        /// <summary>
        /// 是否模型训练离线回答过问题
        /// </summary>
        public bool IsModelTraining
        {
            get => _isModelTraining;
            set
            {
                if (_isModelTraining != value)
                {
                    _isModelTraining = value;
                    WriteConfig("SettingView", "IsModelTraining", value.ToString());
                }
            }
        }

        /// <summary>
        /// 优先云端页面切换无需再提示 true 不提示， false 提示
        /// </summary>
        public bool IsNoTipsSwitchCloud
        {
            get => _isNoTipsSwitchCloud;
            set
            {
                if (_isNoTipsSwitchCloud != value)
                {
                    _isNoTipsSwitchCloud = value;
                    // This is the only setting kept in the "View" section.
                    WriteConfig("View", "IsNoTipsSwitchCloud", value.ToString());
                }

            }
        }

        /// <summary>
        /// 是否发送用户体验改善计划
        /// </summary>
        public bool UserExperienceIsOpen
        {
            get => _userExperienceIsOpen;
            set
            {
                if (_userExperienceIsOpen != value)
                {
                    _userExperienceIsOpen = value;
                    WriteConfig("SettingView", "UserExperienceIsOpen", value.ToString());
                }
            }
        }

        /// <summary>
        /// 选择音色 
        /// </summary>
        public string VoiceId
        {
            get => _voiceId;
            set
            {
                if (_voiceId != value)
                {
                    _voiceId = value;
                    // ReadConfigToMemory falls back to "1" here; because the field starts as null,
                    // that fallback is written to the file.
                    WriteConfig("SettingView", "VoiceId", value.ToString());
                }
            }
        }

        /// <summary>
        /// 语速
        /// </summary>
        public int VoiceSpeed
        {
            get => _voiceSpeed;
            set
            {
                if (_voiceSpeed != value)
                {
                    _voiceSpeed = value;
                    // The fallback speed on load is 46; because the field starts at 0, assigning
                    // it writes the key.
                    WriteConfig("SettingView", "VoiceSpeed", value.ToString());
                }
            }
        }

        /// <summary>
        /// 当前SessionId
        /// </summary>
        public string CurrentSessionId
        {
            get => _currentSessionId;
            set
            {
                if (_currentSessionId != value)
                {
                    _currentSessionId = value;
                    WriteConfig("SettingView", "CurrentSessionId", value);
                }
            }
        }


        /// <summary>
        /// 刷新登录状态时间
        /// </summary>
        public string RefreshLoginTime
        {
            get => _refreshLoginTime;
            set
            {
                if (_refreshLoginTime != value)
                {
                    _refreshLoginTime = value;
                    WriteConfig("SettingView", "RefreshLoginTime", value);
                }
            }
        }

        /// <summary>
        /// 强制登录时间
        /// </summary>
        public string ForceLoginTime
        {
            get => _forceLoginTime;
            set
            {
                if (_forceLoginTime != value)
                {
                    _forceLoginTime = value;
                    WriteConfig("SettingView", "ForceLoginTime", value);

                }
            }
        }

        /// <summary>
        /// user config model
        /// </summary>
        public UserConfig UserConfigModel
        {
            get => _userConfigModel;
            set
            {
                // Only the reference changes; nothing is written to disk.
                if (!ReferenceEquals(_userConfigModel, value))
                {
                    _userConfigModel = value;
                }
            }
        }

        /// <summary>
        /// 高性能模式是否开启
        /// </summary>
        public bool IsHighPerformanceMode
        {
            get => _isHighPerformanceMode;
            set
            {
                if (_isHighPerformanceMode != value)
                {
                    _isHighPerformanceMode = value;
                    WriteConfig("SettingView", "IsHighPerformanceMode", value.ToString());
                }
            }
        }

        public bool DisableCloudChatSpeed
        {
            get => _disableCloudChatSpeed;
            set
            {
                // This setter has no equality guard, so every assignment writes the key, including
                // each load in ReadConfigToMemory.
                _disableCloudChatSpeed = value;
                WriteConfig("User", "DisableCloudChatSpeed", value.ToString());
            }
        }

        public int MinTickMS
        {
            get => _minTickMS;
            set
            {
                if (_minTickMS != value)
                {
                    _minTickMS = value;
                    WriteConfig("User", "MinTickMS", value.ToString());
                }
            }
        }

        public int MaxTickMS
        {
            get => _maxTickMS;
            set
            {
                if (_maxTickMS != value)
                {
                    _maxTickMS = value;
                    WriteConfig("User", "MaxTickMS", value.ToString());
                }
            }
        }

        public bool IfPublicBeta
        {
            get => _ifPublicBeta;
            set
            {
                if (_ifPublicBeta != value)
                {
                    _ifPublicBeta = value;
                    WriteConfig("SettingView", "IfPublicBeta", value.ToString());
                }
            }
        }

        public string ApplyEvritraId
        {
            get => _applyEvritraId;
            set
            {
                if (_applyEvritraId != value)
                {
                    _applyEvritraId = value;
                    WriteConfig("SettingView", "ApplyEvritraId", value.ToString());
                }
            }
        }

        public int ApplyStatus
        {
            get => _applyStatus;
            set
            {
                if (_applyStatus != value)
                {
                    _applyStatus = value;
                    // There is no fallback on load, so a missing or non-numeric key leaves this at
                    // 0.
                    WriteConfig("SettingView", "ApplyStatus", value.ToString());
                }
            }
        }

        public string ApplyPostedTime
        {
            get => _applyPostedTime;
            set
            {
                if (_applyPostedTime != value)
                {
                    _applyPostedTime = value;
                    WriteConfig("SettingView", "ApplyPostedTime", value.ToString());
                }
            }
        }

        public string TkForToast
        {
            get => _tkForToast;
            set
            {
                if (_tkForToast != value)
                {
                    _tkForToast = value;
                    WriteConfig("User", "TkForToast", value.ToString());
                }
            }
        }

        /// <summary>
        /// 是否第一次使用语音输入（true，第一次使用)
        /// </summary>
        public bool IsFirstUseVoiceIn
        {
            get => _isFirstUseVoiceIn;
            set
            {
                if (_isFirstUseVoiceIn != value)
                {
                    _isFirstUseVoiceIn = value;
                    WriteConfig("SettingView", "IsFirstUseVoiceIn", value.ToString());
                }
            }
        }

        /// <summary>
        /// 是否第一次使用语音输出（true，第一次使用)
        /// </summary>
        public bool IsFirstUseVoiceOut
        {
            get => _isFirstUseVoiceOut;
            set
            {
                if (_isFirstUseVoiceOut != value)
                {
                    _isFirstUseVoiceOut = value;
                    WriteConfig("SettingView", "IsFirstUseVoiceOut", value.ToString());
                }
            }
        }

        private ParamConfiguration _paramConfig = new ParamConfiguration();
        /// <summary>
        /// config
        /// </summary>
        public ParamConfiguration ParamConfig
        {
            get => _paramConfig;
            set
            {
                // Replacing the instance does not save it back to ParamPath.
                if (!ReferenceEquals(_paramConfig, value))
                {
                    _paramConfig = value;
                }
            }
        }

        /// <summary>
        /// 客户端版本号：主程序的 x.y.z
        /// </summary>
        public string HubVersion
        {
            get
            {
                var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
                return version == null ? string.Empty : $"{version.Major}.{version.Minor}.{version.Build}";
            }
        }

        /// <summary>
        /// TestSN and TestMTM start empty and are loaded only when the file holds a non-empty
        /// value; no default is ever written for them.
        /// </summary>
        private string _testSN = string.Empty;
        public string TestSN
        {
            get => _testSN;
            set
            {
                if (_testSN != value)
                {
                    _testSN = value;
                    WriteConfig("SettingView", "TestSN", value.ToString());
                }
            }
        }

        private string _testMTM = string.Empty;
        public string TestMTM
        {
            get => _testMTM;
            set
            {
                if (_testMTM != value)
                {
                    _testMTM = value;
                    WriteConfig("SettingView", "TestMTM", value.ToString());
                }
            }
        }

        /// <summary>
        /// A missing or non-numeric key leaves the initial value of 1 in place.
        /// </summary>
        private int _explorerFlag = 1;//1文件管理界面 0用户体验计划
        public int ExplorerFlag
        {
            get => _explorerFlag;
            set
            {
                if (_explorerFlag != value)
                {
                    _explorerFlag = value;
                    WriteConfig("SettingView", "ExplorerFlag", value.ToString());
                }
            }
        }


        /// <summary>
        /// 将本地配置内容读入内存
        /// </summary>
        public void ReadConfigToMemory()
        {
            #region file path
            // Each call cuts off the file name and creates the folder: AppdataPath gives BasePath,
            // and AppServicePath and UserConfigPath both give BasePath\Config. These calls run
            // first so the folders exist before any setter below writes; their results are
            // ignored.
            CreateFolderIfNotExisted(AppdataPath);
            CreateFolderIfNotExisted(AppServicePath);
            CreateFolderIfNotExisted(UserConfigPath);
            #endregion

            #region 窗口 
            // Most keys follow this pattern: a value that is present and parses goes straight into
            // the field, so nothing is rewritten; otherwise the property is given the default.
            // Example: when the key is missing, ReadConfig returns "", and OOBEFlag = false finds
            // _oobeFlag already false, so no key is written.
            string value = ReadConfig("SettingView", "OOBEFlag");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool flag))
            {
                _oobeFlag = flag;
            }
            else
            {
                OOBEFlag = false;
            }

            value = ReadConfig("SettingView", "OobeArgeeFlag");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool flagArgee))
            {
                _oobeArgeeFlag = flagArgee;
            }
            else
            {
                OobeArgeeFlag = false;
            }
            value = ReadConfig("SettingView", "OobeYouthFlag");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool youthFlag))
            {
                _oobeYouthFlag = youthFlag;
            }
            else
            {
                OobeYouthFlag = false;
            }
            value = ReadConfig("SettingView", "OobeNextFlag");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool nextFlag))
            {
                _oobeNextFlag = nextFlag;
            }
            else
            {
                OobeNextFlag = false;
            }

            value = ReadConfig("SettingView", "IsDialogueEndsToOOBE");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isDialogueEndsToOOBE))
            {
                _isDialogueEndsToOOBE = isDialogueEndsToOOBE;
            }
            else
            {
                IsDialogueEndsToOOBE = false;
            }

            value = ReadConfig("SettingView", "IsOperationCompletedToOOBE");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isOperationCompletedToOOBE))
            {
                _isOperationCompletedToOOBE = isOperationCompletedToOOBE;
            }
            else
            {
                IsOperationCompletedToOOBE = false;
            }


            // A found value goes through the property and is written only if it differs from the
            // field; a missing key leaves IsLogin false, since there is no else branch.
            value = ReadConfig("User", "IsLogin");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isLogin))
            {
                IsLogin = isLogin;
            }

            // An empty value counts as missing, so a stored empty string never replaces the
            // current value.
            value = ReadConfig("User", "EvritraIDUserID");

            if (!string.IsNullOrEmpty(value))
            {
                EvritraIDUserID = value;
            }

            value = ReadConfig("User", "EvritraIDUserName");

            if (!string.IsNullOrEmpty(value))
            {
                EvritraIDUserName = value;
            }

            value = ReadConfig("User", "EvritraIDImage");

            if (!string.IsNullOrEmpty(value))
            {
                EvritraIDImage = value;
            }

            value = ReadConfig("FileReminder", "IsShowAboutKB");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isShowAboutKB))
            {
                _isShowAboutKB = isShowAboutKB;
            }
            else
            {
                // The default differs from the field's initial false, so a first run writes "True"
                // under FileReminder.
                IsShowAboutKB = true;
            }

            value = ReadConfig("SettingView", "IsShowEvritraDravoVel");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isShowEvritraDravoVel))
            {
                _isShowEvritraDravoVel = isShowEvritraDravoVel;
            }
            else
            {
                // The default matches the field's initial true, so a missing key is not written.
                IsShowEvritraDravoVel = true;
            }

            value = ReadConfig("SettingView", "IsModelTraining");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isModelTraining))
            {
                _isModelTraining = isModelTraining;
            }
            else
            {
                // Both branches set the field directly, so loading never writes this key.
                _isModelTraining = false;
            }

            value = ReadConfig("View", "IsNoTipsSwitchCloud");

            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isNoTipsSwitchCloud))
            {
                // Both branches assign through the property, so a loaded value equal to the
                // current field causes no write.
                IsNoTipsSwitchCloud = isNoTipsSwitchCloud;
            }
            else
            {
                IsNoTipsSwitchCloud = false;
            }

            // 是否发送用户体验改善计划
            value = ReadConfig("SettingView", "UserExperienceIsOpen");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool userExperienceIsOpen))
            {
                UserExperienceIsOpen = userExperienceIsOpen;
            }
            else
            {
                UserExperienceIsOpen = false;
            }

            // 选择音色
            value = ReadConfig("SettingView", "VoiceId");
            if (!string.IsNullOrEmpty(value))
            {
                VoiceId = value;
            }
            else
            {
                VoiceId = "1";
            }

            // 语速
            value = ReadConfig("SettingView", "VoiceSpeed");
            // int.TryParse rejects values such as "46.5" or numbers outside the int range, and
            // those fall back to 46.
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var speed))
            {
                VoiceSpeed = speed;
            }
            else
            {
                VoiceSpeed = 46;
            }

            value = ReadConfig("SettingView", "CurrentSessionId");
            if (!string.IsNullOrEmpty(value))
            {
                CurrentSessionId = value;
            }

            value = ReadConfig("SettingView", "RefreshLoginTime");
            if (!string.IsNullOrEmpty(value))
            {
                RefreshLoginTime = value;
            }

            value = ReadConfig("SettingView", "ForceLoginTime");
            if (!string.IsNullOrEmpty(value))
            {
                ForceLoginTime = value;
            }

            value = ReadConfig("SettingView", "IsHighPerformanceMode");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isHighPerformanceMode))
            {
                IsHighPerformanceMode = isHighPerformanceMode;
            }
            else
            {
                IsHighPerformanceMode = false;
            }

            value = ReadConfig("SettingView", "IfPublicBeta");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool ifPublicBeta))
            {
                IfPublicBeta = ifPublicBeta;
            }
            else
            {
                IfPublicBeta = true;
            }

            value = ReadConfig("SettingView", "ApplyEvritraId");
            if (!string.IsNullOrEmpty(value))
            {
                ApplyEvritraId = value;
            }

            value = ReadConfig("SettingView", "ApplyStatus");
            // There is no else branch, so a missing status keeps the current value, which is 0 on
            // a first load.
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var status))
            {
                ApplyStatus = status;
            }

            value = ReadConfig("User", "DisableCloudChatSpeed");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool disable))
            {
                DisableCloudChatSpeed = disable;
            }
            else
            {
                DisableCloudChatSpeed = false;
            }

            value = ReadConfig("User", "MinTickMS");
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var minTick))
            {
                MinTickMS = minTick;
            }
            else
            {
                // Example: when neither key is present, MinTickMS becomes 60 and MaxTickMS becomes
                // 80, and both are written because the fields start at 0.
                MinTickMS = 60;
            }

            value = ReadConfig("User", "MaxTickMS");
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var maxTick))
            {
                MaxTickMS = maxTick;
            }
            else
            {
                MaxTickMS = 80;
            }

            value = ReadConfig("SettingView", "ApplyPostedTime");
            if (!string.IsNullOrEmpty(value))
            {
                ApplyPostedTime = value;
            }

            // Passing empty strings for the default and the file path means AppdataPath is used.
            // The buffer of 255 * 6 = 1530 characters allows a longer value than the 254
            // characters that the default size of 255 allows for other keys.
            value = ReadConfig("User", "TkForToast", string.Empty, string.Empty, 255 * 6);
            if (!string.IsNullOrEmpty(value))
            {
                TkForToast = value;
            }

            // The file is only read here; if it is absent, it is not created and the default
            // ParamConfiguration stays.
            if (File.Exists(ParamPath))
            {
                // ReadFile returns null on an empty or unreadable file, in which case the
                // current instance is kept.
                ParamConfig = ReadFile<ParamConfiguration>(ParamPath) ?? ParamConfig;
            }

            value = ReadConfig("SettingView", "IsFirstUseVoiceIn");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isFirstUseVoiceIn))
            {
                IsFirstUseVoiceIn = isFirstUseVoiceIn;
            }
            else
            {
                // The default of true differs from the field's initial false, so a first run
                // writes "True" for both voice keys.
                IsFirstUseVoiceIn = true;
            }

            value = ReadConfig("SettingView", "IsFirstUseVoiceOut");
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out bool isFirstUseVoiceOut))
            {
                IsFirstUseVoiceOut = isFirstUseVoiceOut;
            }
            else
            {
                IsFirstUseVoiceOut = true;
            }

            #region test param
            // Test values are assigned only when present.
            value = ReadConfig("SettingView", "TestSN");

            if (!string.IsNullOrEmpty(value))
            {
                TestSN = value;
            }

            value = ReadConfig("SettingView", "TestMTM");

            if (!string.IsNullOrEmpty(value))
            {
                TestMTM = value;
            }
            #endregion
            #region 文件查看器
            value = ReadConfig("SettingView", "ExplorerFlag");

            // An unparsable value keeps the current flag, which is 1 on a first load.
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out int explorerFlag))
            {
                ExplorerFlag = explorerFlag;
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// fil config
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <param name="filePath"></param>
        /// <param name="readLength"></param>
        /// <returns></returns>
        private string ReadConfig(string section, string key, string defValue = "", string filePath = "", int readLength = 255)
        {
            // An empty filePath means the main file at AppdataPath.
            if (String.IsNullOrEmpty(filePath))
            {
                filePath = AppdataPath;
            }

            // The capacity matches the size passed to the API, so the buffer can hold readLength
            // characters.
            var retVal = new StringBuilder(readLength);

            // A result of zero covers a missing key, an empty value and a missing file alike, and
            // in each case the caller's default is returned as it is. This is how Read can return
            // null when no default is given.
            if (GetPrivateProfileString(section, key, defValue, retVal, readLength, filePath) <= 0)
            {
                return defValue;
            }

            return retVal.ToString();
        }

        /// <summary>
        /// 向本地写入配置
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool WriteConfig(string section, string key, string value, string filePath = "")
        {
            // Uses the same fallback to AppdataPath as ReadConfig.
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = AppdataPath;
            }

            var result = WritePrivateProfileString(section, key, value, filePath);

            // A zero result from WritePrivateProfileString means the write failed.
            if (result == 0)
            {
                //写入失败了
                return false;
            }

            return true;
        }
        public static bool CreateFolderIfNotExisted(string folderPath)
        {
            try
            {
                // Strips the file name by cutting at the last directory separator; a path without
                // one makes Substring throw, which is caught and returns false.
                folderPath = folderPath.Substring(0, folderPath.LastIndexOf(Path.DirectorySeparatorChar));
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch (Exception)
            {
                // Any failure, including a path without a separator or a folder that cannot be
                // created, is returned as false and is not logged.
                return false;
            }

            return true;
        }

        /// <summary>Provides way to read value from user config manager
        /// read value</summary>
        /// <param name="section">config section</param>
        /// <param name="key">config key</param>
        /// <returns>configText</returns>
        public string Read(string section, string key, string defaultVal = null)
        {
            // Public wrapper that always reads from AppdataPath with the 255-character buffer;
            // when no default is given, a missing key returns null.
            return ReadConfig(section, key, defaultVal);
        }

        public T ReadFile<T>(string path)
        {
            try
            {
                // A missing file, empty content and any exception all return default(T), which is
                // null for reference types; only exceptions are logged.
                if (File.Exists(path))
                {
                    //读取文件
                    string val = File.ReadAllText(path);

                    // Content made only of whitespace is not empty, so it is passed on to the
                    // deserializer.
                    if (string.IsNullOrEmpty(val))
                    {
                        return default(T);
                    }

                    var infos = JsonSerializeAssist.DeserializeByJsonNet<T>(val);


                    return infos;
                }
            }
            catch (Exception ex)
            {
                Logs.Log($"{ClassName} ReadFile ex:{ex.Message}");
            }

            return default(T);
        }

        /// <summary>保存到文件</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool SaveFile<T>(T obj, string fileName) where T : class
        {
            try
            {
                // A null object returns false before anything is serialized or written.
                if (obj == null)
                {
                    return false;
                }

                string strContent = JsonSerializeAssist.SerializeByJsonNet(obj);

                // Same separator-based split as CreateFolderIfNotExisted; the folder is created
                // before writing.
                string folder = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar));  //skip the file name
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // WriteAllText replaces any existing file with the new content.
                File.WriteAllText(fileName, strContent);
            }
            catch (Exception ex)
            {
                // Errors are logged and returned as false; by this point the folder may already
                // have been created.
                Logs.Log($"FileHelper SaveFile ex:{ex.Message}");
                return false;
            }

            return true;
        }
    }
}
