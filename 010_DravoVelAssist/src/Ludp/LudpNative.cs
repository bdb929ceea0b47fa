/*
 * Wraps a native analytics library, ludp.dll, and exposes a guarded tracking API built on top of
 * it. LudpNative declares the exports and marshals configuration structs and key/value string
 * pairs into unmanaged memory for each call, freeing that memory once the call returns.
 * LudpNativeControl is the layer the app uses. Its Initialize derives a three-part app version and
 * passes a config to Initialize2. Its TrackEvent overloads send events only while UserExperience
 * is true, and they log exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace DravoVel.Assist.Ludp
{
    /// <summary>
    /// Action names passed as the sAction argument of the TrackEvent calls.
    /// </summary>
    public class LudpActionName
    {
        public const string STARTUP_DESK = "Startup_Desk";
        public const string STARTUP_TASKBAR = "Startup_Taskbar";
        public const string STARTUP_LAUNCHER = "Startup_Launcher";
        public const string STARTUP_HOTKEY = "Startup_Hotkey";
        public const string STARTUP_UI = "Startup_UI";
        public const string EXIT = "Exit";
        public const string MAINUIVISIBLE = "MainUIVisible";
        public const string SEND_LOCAL = "Send_Local";
        public const string SEND_COULD = "Send_Could";
        public const string CONVERSATION_COULD_CREATENEW = "Conversation_Cloud_CreateNew";
        public const string CONVERSATION_COULD_STOP = "Conversation_Cloud_Stop";
        public const string CONVERSATION_LOCAL_CREATENEW = "Conversation_Local_CreateNew";
        public const string CONVERSATION_LOCAL_STOP = "Conversation_Local_Stop";
        public const string CONVERSATION_HISOPEN = "Conversation_HisOpen";
        public const string CONVERSATION_PEOVERALL = "Conversation_PEOverall";
        public const string CONVERSATION_PESINGLE = "Conversation_PESingle";
        public const string HOMECARD_CLICK = "HomeCard_Click";
        public const string HELPCENTER_OPEN = "HelpCenter_Open";
        public const string SETTING_OPEN = "Setting_Open";
        public const string KNOWLEDGEBASE_OPEN = "KnowledgeBase_Open";
        public const string OFFICEPLUGINS_INSTALL = "OfficePlugins_Install";
        public const string PPTPLUGINS_INVOKE = "PPTPlugins_Invoke";
        public const string OUTLOOKPLUGINS_INVOKE = "OutlookPlugins_Invoke";
        public const string ALLDOCUMENT_TOTALSIZE = "AllDocument_TotalSize";
        public const string SERVICE_START = "Service_Start";
    }
    /// <summary>
    /// Category names passed as the sCategory argument of the TrackEvent calls.
    /// </summary>
    public class LudpCategoryName
    {
        public const string LAUNCH = "Launch";
        public const string CHAT = "Chat";
        public const string UIOPERATIONS = "UIOperations";
        public const string PLUGINS = "Plugins";
        public const string KNOWLEDGEBASE = "knowledgeBase";
        public const string SERVICE = "Service";
    }
    public sealed class LudpNative
    {
        /// <summary>
        /// The optional parameters fill in defaults on the managed side, so callers can pass just a
        /// window handle and a token.
        /// </summary>
        [DllImport("ludp.dll", EntryPoint = "initialize", CharSet = CharSet.Unicode)]
        public static extern int Initialize(IntPtr hWnd, string sAppToken,string sAppVersionName="",
                                                uint sAppVersionCode = 1,string sCacheDir="",string sChannel= "PRELOAD",
                                                string sProxyServer="",bool bCustomProxy=false,Int32 iLogLevel=2,
                                                uint CacheMaxSize=0);

        /// <summary>
        /// Takes the config as a raw pointer; Initialize2 below builds that pointer from a
        /// LUDP_CONFIG.
        /// </summary>
        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        private static extern int initialize2(IntPtr hWnd, IntPtr config);

        /// <summary>
        /// pPairs points to iPairCount ParamPair structs laid out back to back; TrackEvent builds
        /// that block.
        /// </summary>
        [DllImport("ludp.dll", EntryPoint = "trackEvent2", CharSet = CharSet.Unicode)]
        private static extern int TrackEvent2(string sCategory, string sAction, string sLabel,Int32 iValue, Int32 iPairCount, IntPtr pPairs);

        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        private static extern int trackEventWithCallback(string sCategory, string sAction, string sLabel, Int32 iValue, Int32 iPairCount, IntPtr pPairs, TRACKEVENT_CALLBACK listener);

        [DllImport("ludp.dll", EntryPoint = "isTrackerInitialized", CharSet = CharSet.Unicode)]
        public static extern bool IsTrackerInitialized();

        [DllImport("ludp.dll", EntryPoint = "disableTrack", CharSet = CharSet.Unicode)]
        public static extern int DisableTrack();

        [DllImport("ludp.dll", EntryPoint = "enableTrack", CharSet = CharSet.Unicode)]
        public static extern int EnableTrack();

        [DllImport("ludp.dll", EntryPoint = "trackWindowOntop", CharSet = CharSet.Unicode)]
        public static extern int TrackWindowOntop(string sWinName);

        [DllImport("ludp.dll", EntryPoint = "trackWindowBackstage", CharSet = CharSet.Unicode)]
        public static extern int TrackWindowBackstage(string sWinName);

        [DllImport("ludp.dll", EntryPoint = "trackUserAction", CharSet = CharSet.Unicode)]
        public static extern int TrackUserAction(string sUserAction, string sPageName);

        [DllImport("ludp.dll", EntryPoint = "trackAppStart", CharSet = CharSet.Unicode)]
        public static extern int TrackAppStart();

        [DllImport("ludp.dll", EntryPoint = "trackAppStop", CharSet = CharSet.Unicode)]
        public static extern int TrackAppStop();

        [DllImport("ludp.dll", EntryPoint = "finish", CharSet = CharSet.Unicode)]
        public static extern int Finish(bool sync=true);

        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr getDeviceID();

        [DllImport("ludp.dll", CharSet = CharSet.Unicode)]
        private static extern int setCertSN(string sn1, string sn2);
        /// <summary>
        /// Copies the config into a block of unmanaged memory sized to LUDP_CONFIG and passes its
        /// address to initialize2. The block is freed as soon as the call returns, so the pointer
        /// is only valid during that call.
        /// </summary>
        public static Int32 Initialize2(IntPtr hWnd, LUDP_CONFIG config)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LUDP_CONFIG)));
            Marshal.StructureToPtr(config, intPtr, true);
            var result = initialize2(hWnd, intPtr);
            Marshal.FreeHGlobal(intPtr);
            return result;
        }
        /// <summary>
        /// Converts each tuple into a pair of BSTRs and packs the pairs into one unmanaged array.
        /// It calls trackEvent2 and then frees the array and every BSTR. A null listParams throws
        /// before anything is allocated.
        /// </summary>
        public static Int32 TrackEvent(string sCategory, string sAction, string sLabel,Int32 iValue, List<Tuple<string, string>> listParams)
        {
            int listParamsLen = listParams.Count;
            ParamPair[] para = new ParamPair[listParamsLen];
            for (int i = 0; i < listParamsLen; i++)
            {
                IntPtr key = Marshal.StringToBSTR(listParams[i].Item1);
                IntPtr value = Marshal.StringToBSTR(listParams[i].Item2);

                para[i].Key = key;
                para[i].Value = value;
            }
            // prepare parameters for call ludp
            IntPtr _paramPairs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)) * listParamsLen);
            for (int i = 0; i < listParamsLen; i++)
            {
                // Pair i starts at i times the struct size. For example, if ParamPair is 16 bytes,
                // pair 2 is written at offset 32.
                IntPtr newPtr = new IntPtr(_paramPairs.ToInt64() + Marshal.SizeOf(typeof(ParamPair)) * i);
                Marshal.StructureToPtr(para[i], newPtr, true);
            }

            var result = TrackEvent2(sCategory, sAction, sLabel, iValue, listParamsLen, _paramPairs);
            // Everything allocated above is released only after the native call has returned,
            // because the native code reads it during the call.
            Marshal.FreeHGlobal(_paramPairs);
            for (int i = 0; i < listParamsLen; i++)
            {
                Marshal.FreeBSTR(para[i].Key);
                Marshal.FreeBSTR(para[i].Value);
            }
            return result;
        }
        /// <summary>
        /// Marshals the pairs the same way TrackEvent does, and also passes a callback delegate.
        /// Under standard interop rules the delegate's function pointer is kept alive only for the
        /// duration of the call. If the native side calls listener later, the caller must keep a
        /// reference to the delegate.
        /// </summary>
        public static Int32 TrackEventWithCallback(string sCategory, string sAction, string sLabel,Int32 iValue, List<Tuple<string, string>> listParams, TRACKEVENT_CALLBACK listener)
        {
            int listParamsLen = listParams.Count;
            ParamPair[] para = new ParamPair[listParamsLen];
            for (int i = 0; i < listParamsLen; i++)
            {
                IntPtr key = Marshal.StringToBSTR(listParams[i].Item1);
                IntPtr value = Marshal.StringToBSTR(listParams[i].Item2);

                para[i].Key = key;
                para[i].Value = value;
            }
            // prepare parameters for call ludp
            IntPtr _paramPairs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParamPair)) * listParamsLen);
            for (int i = 0; i < listParamsLen; i++)
            {
                IntPtr newPtr = new IntPtr(_paramPairs.ToInt64() + Marshal.SizeOf(typeof(ParamPair)) * i);
                Marshal.StructureToPtr(para[i], newPtr, true);
            }

            var result = trackEventWithCallback(sCategory, sAction, sLabel, iValue, listParamsLen, _paramPairs, listener);
            Marshal.FreeHGlobal(_paramPairs);
            for (int i = 0; i < listParamsLen; i++)
            {
                Marshal.FreeBSTR(para[i].Key);
                Marshal.FreeBSTR(para[i].Value);
            }
            return result;
        }
        /// <summary>
        /// Reads the returned pointer as a UTF-16 string; a zero pointer gives null.
        /// </summary>
        public static string GetDeviceID()
        {
            return Marshal.PtrToStringUni(getDeviceID());
        }
        public static Int32 SetCertSN(string sn1,string sn2)
        {
           return setCertSN(sn1, sn2);
        }
    }
    /// <summary>
    /// App-facing telemetry helper. Every tracking call is skipped while UserExperience is false.
    /// </summary>
    public class LudpNativeControl
    {
        /// <summary>
        /// Opt-in flag that is read each time an event is tracked, so changing it takes effect for
        /// later events.
        /// </summary>
        public static bool UserExperience { get; set; }
        /// <summary>
        /// Filled by Initialize and attached as the "Version" pair by the two-argument TrackEvent,
        /// so Initialize should run first.
        /// </summary>
        public static string AppVersion { get; set; }
        public static int Initialize(IntPtr intPtr)
        {
            // Stays -1 if an exception occurs before Initialize2 returns.
            int result = -1;
            try
            {
                AppVersion = string.Empty;
                Version appVersion = Application.ResourceAssembly.GetName().Version;
                if (appVersion != default)
                {
                    string[] versionStr = appVersion.ToString().Split(".");
                    AppVersion = $"{versionStr[0]}.{versionStr[1]}.{versionStr[2]}";
                }
                    
                LUDP_CONFIG ludp_config = new LUDP_CONFIG
                {
                    AppToken = "<LUDP_APP_TOKEN>",
                    AppVersionName = AppVersion,
                    AppVersionCode = 100,
                    CustomProxy = false,
                    LogLevel = 2,
                    CacheMaxSize = 0
                };
                // The native return code is passed straight back to the caller.
                result = LudpNative.Initialize2(intPtr, ludp_config);
                return result;
            }
            catch (Exception ex)
            {
                Framework.Logs.Log("LudpNativeControl Initialize Exception" + ex.Message);
                return result;
            }
        }
        public static void LudpClose()
        {
            try
            {
                // Uses the default sync=true. Exceptions, including a missing DLL, are logged
                // rather than rethrown.
                LudpNative.Finish();
            }
            catch (Exception ex)
            {
                Framework.Logs.Log("LudpNativeControl LudpClose Exception" + ex.Message);
            }
        }
        /// <summary>
        /// Fire-and-forget on the thread pool. UserExperience is checked when the task runs, not
        /// when this is called, and exceptions are logged inside the task.
        /// </summary>
        public static void TrackEvent(string category, string action)
        {
            Task.Run(() =>
            {
                try
                {
                    if (UserExperience)
                    {
                        Framework.Logs.Log("LudpNativeControl TrackEvent");
                        var list = new System.Collections.Generic.List<Tuple<string, string>>();
                        list.Add(new Tuple<string, string>("Version", AppVersion));
                        LudpNative.TrackEvent(category, action, "", 0, list);
                    }
                }
                catch (Exception ex)
                {
                    Framework.Logs.Log("LudpNativeControl TrackEvent Exception" + ex.Message);
                }
            });
        }
        /// <summary>
        /// Runs synchronously on the caller's thread and wraps the single pair in a one-element
        /// list.
        /// </summary>
        public static void TrackEvent(string category, string action, string lable, Int32 ivalue, Tuple<string, string> para)
        {
            try
            {
                if (UserExperience)
                {
                    Framework.Logs.Log("LudpNativeControl TrackEvent");
                    var list = new System.Collections.Generic.List<Tuple<string, string>>();
                    list.Add(para);
                    LudpNative.TrackEvent(category, action, lable, ivalue, list);
                }
            }
            catch (Exception ex)
            {
                Framework.Logs.Log("LudpNativeControl TrackEvent Exception" + ex.Message);
            }
        }
        /// <summary>
        /// Passes the caller's list through unchanged and runs synchronously.
        /// </summary>
        public static void TrackEvent(string category, string action, string lable, Int32 ivalue, List<Tuple<string, string>> para)
        {
            try
            {
                if (UserExperience)
                {
                    Framework.Logs.Log("LudpNativeControl TrackEvent");
                    LudpNative.TrackEvent(category, action, lable, ivalue, para);
                }
            }
            catch (Exception ex)
            {
                Framework.Logs.Log("LudpNativeControl TrackEvent Exception" + ex.Message);
            }
        }
    }
}
