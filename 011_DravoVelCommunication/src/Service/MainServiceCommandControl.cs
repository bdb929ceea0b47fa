/*
 * Sends named commands to a main service and registers callbacks for its events, through static
 * methods that share one MainServiceCommandNative instance. Each method chooses a command or event
 * name and a JSON payload, then makes one of three calls on that instance. NotifyMethod sends a
 * command and returns only a ServiceCommandCode. CallMethod also fills a ref string with the
 * reply. RegisterHandler attaches a Pipe_CallBack to a named event. Async variants run the call on
 * a thread-pool task and reduce it to a bool or to the reply string, while synchronous variants
 * block the caller and return the code.
 */
using System.Threading.Tasks;
using System;
using DravoVel.Framework;

namespace DravoVel.Communication.Service
{
    public class MainServiceCommandControl
    {
        /// <summary>
        /// Created once in the static initializer and shared by every method and every calling
        /// thread. This class adds no locking around it, so several tasks started here can use it
        /// at the same time.
        /// </summary>
        private static readonly MainServiceCommandNative _serviceCommand = new MainServiceCommandNative();

        public static void AppUIVisible()
        {
            // The task is neither returned nor awaited. The caller gets control back at once and
            // cannot see the returned code or any exception from the call.
            Task.Run(() =>
            {
                return _serviceCommand.NotifyMethod("MainUIStart", "{}");
            });
        }

        public static void AppUIToTray()
        {
            // Same fire-and-forget pattern as AppUIVisible, but it sends "MainUIExit".
            Task.Run(() =>
            {
                return _serviceCommand.NotifyMethod("MainUIExit", "{}");
            });
        }

        public static Task<String> LLMIsReadyAsync()
        {
            // Runs the blocking CallMethod on the thread pool and drops the code it returns. The
            // task's only output is result, which starts as an empty string, so callers must read
            // success or failure from the reply text itself.
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "IsModesReady", "{}", 120);
                return result;
            });
        }

        /// <summary>
        /// Runs synchronously and blocks the calling thread until CallMethod returns. The reply is
        /// written into the caller's own result variable, and the code is passed back unchanged.
        /// </summary>
        public static ServiceCommandCode ServiceIsReady(ref string result)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "IsServiceReady", "{}", 120);
            return code;
        }

        /// <summary>
        /// jsonCfg is sent unchanged as the payload, with no validation here.
        /// </summary>
        public static ServiceCommandCode WriteConfig(ref string result, string jsonCfg)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "SetSoftConfig", jsonCfg, 120);
            return code;
        }

        /// <summary>
        /// jsonCfg is sent as the request payload for "GetSoftConfig". As in LLMIsReadyAsync, the
        /// status code is dropped and only the reply string comes back.
        /// </summary>
        public static Task<String> ReadConfigAsync(string jsonCfg)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetSoftConfig", jsonCfg, 120);
                return result;
            });
        }

        /// <summary>
        /// Maps the notification's code to a bool: Success gives true, and every other code gives
        /// false. Every method below that returns Task&lt;bool&gt; uses this same mapping.
        /// </summary>
        public static Task<bool> AppExitAsync()
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("AppExit", "{}");
                if (code != ServiceCommandCode.Success)
                {
                    return false;   
                }
                return true;
            });
        }

        /// <summary>
        /// jsonData is sent unchanged. A true result only means NotifyMethod returned Success.
        /// RegisteChatHandlerAsync registers a callback under the same "AIGCChat" name.
        /// </summary>
        public static Task<bool> SendChatNormalAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("AIGCChat", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Unlike the chat send, this uses CallMethod and returns the reply string, with the status
        /// code dropped.
        /// </summary>
        public static Task<String> StopChatRespondingAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "AIGCStopChat", jsonData, 120);
                return result;
            });
        }

        /// <summary>
        /// Registration runs on the thread pool. False means RegisterHandler returned something
        /// other than Success.
        /// </summary>
        public static Task<bool> RegisteChatHandlerAsync(Pipe_CallBack callback)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.RegisterHandler("AIGCChat", callback);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// The payload is a fixed empty JSON object, and the task yields the raw reply string.
        /// </summary>
        public static Task<String> GetAllChatSessionsAsync()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "AIGCGetAllSession", "{}", 120);
                return result;
            });
        }

        public static Task<String> CreateChatSessionAsync()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "AIGCCreateSession", "{}", 120);
                return result;
            });
        }

        /// <summary>
        /// jsonData is sent unchanged, and only the reply string is returned.
        /// </summary>
        public static Task<String> DeleteChatSessionAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "AIGCDeleteSession", jsonData, 120);
                return result;
            });
        }

        /// <summary>
        /// session is sent as the payload without any change or check.
        /// </summary>
        public static Task<String> SwitchChatSessionAsync(string session)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "AIGCSwitchSession", session, 120);
                return result;
            });
        }

        /// <summary>
        /// Runs synchronously and returns the raw code, unlike the async session methods above. It
        /// sends "AIGCAddSessionInterval".
        /// </summary>
        public static ServiceCommandCode RefreshRoundChatSession(ref string result, string session)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "AIGCAddSessionInterval", session, 120);
            return code;
        }

        /// <summary>
        /// Runs on the calling thread and ignores the returned code, so the caller never learns
        /// whether the notification failed.
        /// </summary>
        public static void ChatTyping()
        {
            _serviceCommand.NotifyMethod("MessageTyping", "{}");
        }

        /// <summary>
        /// action is sent unchanged as the payload of "DeviceControl", and the caller gets the raw
        /// code.
        /// </summary>
        public static ServiceCommandCode SendDeviceCommand(string action)
        {
            ServiceCommandCode code = _serviceCommand.NotifyMethod("DeviceControl", action);
            return code;
        }

        /// <summary>
        /// Returns a task like the other async wrappers despite having no Async suffix. The status
        /// code is dropped.
        /// </summary>
        public static Task<String> SetPerformance(string jsonData)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "SetAppPerformance", jsonData, 120);
                return result;
            });
        }
        /// <summary>
        /// Sends "{}" and returns the reply string, with the status code dropped.
        /// </summary>
        public static Task<String> GetPerformance()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetAppPerformance", "{}", 120);
                return result;
            });
        }
        /// <summary>
        /// The parameter named time is sent as the payload of "SetRootKBPath". Its name places no
        /// limit on what the string holds.
        /// </summary>
        public static ServiceCommandCode SetKBRootPath(ref string result, string time)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "SetRootKBPath", time, 120);
            return code;
        }

        public static ServiceCommandCode GetKBRootPath(ref string result, string time)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "GetRootKBPath", time, 120);
            return code;
        }

        /// <summary>
        /// Both vectoring-time methods share this shape: the caller's string is the payload and the
        /// reply goes to result.
        /// </summary>
        public static ServiceCommandCode SetKBVectoringTime(ref string result, string time)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "SetKBVectoringTime", time, 120);
            return code;
        }

        public static ServiceCommandCode GetKBVectoringTime(ref string result, string time)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "GetKBVectoringTime", time, 120);
            return code;
        }

        /// <summary>
        /// status is sent unchanged, and the reply is written to result.
        /// </summary>
        public static ServiceCommandCode SetKBVectorizationStatus(ref string result, string status)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "SetKBVectorizationStatus", status, 120);
            return code;
        }

        /// <summary>
        /// Differs from the other reply calls: it calls CallMathodEx and passes 180 instead of 120
        /// as the last argument. Called with no argument, the payload defaults to "{}".
        /// </summary>
        public static Task<String> GetAllDocuments(string foderPath = "{}")
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMathodEx(ref result, "GetAllDocFavInfo", foderPath, 180);
                return result;
            });
        }

        public static ServiceCommandCode CreateFolder(ref string result, string folderPath)
        {
            // Null, empty or whitespace-only paths are rejected before any call. The method logs,
            // returns ParametersInvalid and leaves result untouched. DeleteFolder, CreateDocs and
            // DeleteDocs use the same guard.
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                Logs.Log("ServiceCommandControl CreateFolder Parameters invalid.");
                return ServiceCommandCode.ParametersInvalid;
            }
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "CreateFavFolder", folderPath, 120);
            return code;

        }
        public static ServiceCommandCode DeleteFolder(ref string result, string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                Logs.Log("ServiceCommandControl DeleteFolder Parameters invalid.");
                return ServiceCommandCode.ParametersInvalid;
            }
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "DeleteFavFolder", folderPath, 120);
            return code;

        }
        public static ServiceCommandCode CreateDocs(ref string result, string docPath)
        {
            if (string.IsNullOrWhiteSpace(docPath))
            {
                Logs.Log("ServiceCommandControl CreateDoc Parameters invalid.");
                return ServiceCommandCode.ParametersInvalid;
            }
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "AddFileToFav", docPath, 120);
            return code;
        }
        public static ServiceCommandCode DeleteDocs(ref string result, string docPath)
        {
            if (string.IsNullOrWhiteSpace(docPath))
            {
                Logs.Log("ServiceCommandControl DeleteDoc Parameters invalid.");
                return ServiceCommandCode.ParametersInvalid;
            }
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "RemoveFromFav", docPath, 120);
            return code;
        }
        public static ServiceCommandCode GetDocumentsInfo(ref string result, string docPaths)
        {
            // This guard only rejects null or "". A string of spaces such as "  " has length 2, so
            // it passes and is sent to the service.
            if (docPaths == null || docPaths.Length < 1)
            {
                Logs.Log("ServiceCommandControl GetDocumentsInfo Parameters invalid.");
                return ServiceCommandCode.ParametersInvalid;
            }
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "GetSrcFileFavInfo", docPaths, 120);
            return code;
        }

        /// <summary>
        /// On invalid input this returns null instead of a task, so callers must check for null
        /// before awaiting. The check runs on the calling thread before any task starts.
        /// </summary>
        public static Task<String> IsDocsExistAsync(string docsPath)
        {
            if (string.IsNullOrWhiteSpace(docsPath))
            {
                Logs.Log("ServiceCommandControl IsDocsExist Parameters invalid.");
                return null;
            }
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "IsDocFav", docsPath, 120);
                return result;
            });
        }

        /// <summary>
        /// Registers the callback for "KBFilesChanged" and applies the same Success-to-bool
        /// mapping.
        /// </summary>
        public static Task<bool> RegisterKBHandlerAsync(Pipe_CallBack callback)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.RegisterHandler("KBFilesChanged", callback);
                if (code != ServiceCommandCode.Success)
                {
                    return false;   
                }
                return true;
            });
        }

        /// <summary>
        /// Same as RegisterKBHandlerAsync, but for the "KBFilesLoadErr" event.
        /// </summary>
        public static Task<bool> RegisterKBLoadErrAsync(Pipe_CallBack callback)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.RegisterHandler("KBFilesLoadErr", callback);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        // Update
        public static ServiceCommandCode RegisterUpdateHandle(Pipe_CallBack callback)
        {
            // Registers on the main service's "UpdateStatus" event. UpdateServiceCommandControl
            // registers "OTAStatus" separately on its own native instance.
            ServiceCommandCode result = _serviceCommand.RegisterHandler("UpdateStatus", callback);
            return result;
        }

        /// <summary>
        /// Sends the same "CancelUpdate" name as UpdateServiceCommandControl.CancelUpdate, but
        /// through this class's native instance.
        /// </summary>
        public static ServiceCommandCode CancelUpdate()
        {
            ServiceCommandCode result = _serviceCommand.NotifyMethod("CancelUpdate", "{}");
            return result;
        }

        public static ServiceCommandCode AutoUpdate()
        {
            ServiceCommandCode result = _serviceCommand.NotifyMethod("StartUpdate", "{}");
            return result;
        }

        /// <summary>
        /// Unlike AutoUpdate, which only notifies, this waits for a reply in result.
        /// </summary>
        public static ServiceCommandCode ManualUpdate(ref string result)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "CheckUpdate" , "{}", 120);
            return code;
        }

        public static ServiceCommandCode RestartAPP()
        {
            ServiceCommandCode result = _serviceCommand.NotifyMethod("RestartMainUI", "{}");
            return result;
        }

        /// <summary>
        /// session is sent as the payload, and the reply is written to result.
        /// </summary>
        public static ServiceCommandCode GetChatHistoryData(ref string result, string session)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "AIGCGetHistoryBySession" , session, 120);
            return code;
        }

        /// <summary>
        /// jsonData is sent unchanged, and only the reply string is returned.
        /// </summary>
        public static Task<String> ChangeChatTurnsAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "SetModelChatTurns", jsonData, 120);
                return result;
            });
        }

        public static Task<String> GetChatTurnsAsync()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetModelChatTurns", "{}", 120);
                return result;
            });
        }

        /// <summary>
        /// mode is sent as the payload of "SetSensitiveMode", and the raw code is returned.
        /// </summary>
        public static ServiceCommandCode OpenSensitive(ref string result, string mode)
        {
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "SetSensitiveMode" , mode, 120);
            return code;
        }

        public static Task<String> GetSensitiveAsync()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetSensitiveMode", "{}", 120);
                return result;
            });
        }

        /// <summary>
        /// Sends the feedback JSON unchanged and maps Success to true.
        /// </summary>
        public static Task<bool> SubmitFeedbackAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("SubmitFeedback", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Both power notifications run on the calling thread and drop the returned code.
        /// </summary>
        public static void APMSuspend()
        {
            _serviceCommand.NotifyMethod("SystemSuspend", "{}");
        }
        public static void APMResume()
        {
            _serviceCommand.NotifyMethod("SystemResume", "{}");
        }
        //cloud document
        //"{localPath:str,writingstyle:str}"
        public static Task<bool> CloudDocSummaryAsync(string jsonData)
        {
            // True only means the notification returned Success. Any processing result is not part
            // of the return value.
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("DocumentSummary", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }
        //"{localPath:str,writingstyle:str,lengthchange:str}"
        public static Task<bool> CloudDocPolishAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("DocumentPolish", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        //"{localPath:str,writingstyle:str,targetlanguage:str}"
        public static Task<bool> CloudDocTranslationAsync(string jsonData)
        {
            // Same notify-and-map pattern as the other cloud document methods, with the target
            // language carried inside jsonData.
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("DocumentTranslation", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }
        //"{localPath:str,writingstyle:str,lengthchange:str}"
        public static Task<bool> CloudDocContinuationAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("DocumentContinuation", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        //account
        public static Task<bool> AccountSetLIDAsync(string jsonData)
        {
            // jsonData is sent unchanged to "SetLID", and Success maps to true.
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.NotifyMethod("SetLID", jsonData);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }
        //IsUsingLVC
        public static ServiceCommandCode IsUsingLVC(ref string result)
        {
            // Builds the payload for "RegisterUtil" as a registry read: type is "get" and path
            // names the key under HKEY_USERS. The path depends on the major version from
            // LSMCommandControl.GetVersion(). A major of 3 switches to the S-1-5-20 path with the
            // extra Config segment, while a major of 2 keeps the S-1-5-19 path.
            Logs.Log("ServiceCommandControl IsUsingLVC");
            string type = "get";
            // Each "\\\\" in the C# literal is two backslash characters, which JSON decodes to
            // one. The service therefore sees single separators once it parses the payload.
            string path = "HKEY_USERS\\\\S-1-5-19\\\\Software\\\\Evritra\\\\LSMVCamera\\\\Running";
            if (DravoVel.Communication.LSM.LSMCommandControl.GetVersion().Major > 2)
            {
                path = "HKEY_USERS\\\\S-1-5-20\\\\Software\\\\Evritra\\\\LSMVCamera\\\\Config\\\\Running";
            }
            // type and path are inserted by plain concatenation with no escaping. The path's
            // backslashes are already doubled for JSON, as noted above.
            string callJson = "{\"type\":\"" + type + "\",\"path\":\"" + path + "\"}";
            ServiceCommandCode code = _serviceCommand.CallMethod(ref result, "RegisterUtil", callJson, 120);
            return code;
        }

        //"Submit Appeal"
        public static Task<String> SubmitAppealAsync(string appealInfos)
        {
            // appealInfos is sent unchanged, and the reply string is returned.
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "ApplyUnblockUser", appealInfos, 120);
                return result;
            });
        }

        public static Task<String> GetIfSealAccount ()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetUserStatus","{}", 120);
                return result;
            });
        }

        /// <summary>
        /// Registers for the "ToSealAccount" event and applies the same Success-to-bool mapping.
        /// </summary>
        public static Task<bool> RegisterSealAccountAsync(Pipe_CallBack callback)
        {
            return Task.Run(() =>
            {
                ServiceCommandCode code = _serviceCommand.RegisterHandler("ToSealAccount", callback);
                if (code != ServiceCommandCode.Success)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Uses "SetSysPerformance", a different command from the "SetAppPerformance" sent by
        /// SetPerformance.
        /// </summary>
        public static Task<String> SetSysPerformanceAsync(string jsonData)
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "SetSysPerformance", jsonData, 120);
                return result;
            });
        }
        public static Task<String> GetSysPerformanceAsync()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "GetSysPerformance", "{}", 120);
                return result;
            });
        }


        /// <summary>
        /// Sends "CheckiGPUOnlyMode" with an empty JSON object and returns the reply string, with
        /// the status code dropped.
        /// </summary>
        public static Task<String> GetCheckDGPUOnlyMode()
        {
            return Task.Run(() =>
            {
                string result = string.Empty;
                _serviceCommand.CallMethod(ref result, "CheckiGPUOnlyMode", "{}", 120);
                return result;
            });
        }
    }
}
