/*
 * Defines JSON data shapes and a lazily created singleton that shows toast notifications and
 * reacts when one is clicked. ShowNotify builds a long-duration toast whose argument is the
 * command type, shows it, and then invokes the ToCloseProcess callback. The singleton's
 * constructor registers an activation handler. When the user activates a toast, that handler reads
 * the argument and, for one exact command, starts another executable.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DravoVel.TostNotification
{
    public class NotifyObject
    {
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("intime")]

        public string InTime { get; set; }
    }

    /// <summary>
    /// One key/value pair taken from the command line; a list of these is serialized to JSON when
    /// it is forwarded to a running instance.
    /// </summary>
    public class CommandLineData
    {
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }
    public class NotificationAgent
    {
        static object _lock = new object();
        private static NotificationAgent _instance;

        /// <summary>
        /// Optional callback run right after a toast is shown; whoever sets it decides what happens
        /// next.
        /// </summary>
        public Action ToCloseProcess;

        private NotificationAgent()
        {
            // The handler is attached once, when Instance is first read, so Instance must be
            // touched before activations can be handled.
            ToastNotificationManagerCompat.OnActivated += ToastNotificationManager_OnActivated;
        }
        public static NotificationAgent Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new NotificationAgent();
                        }
                    }
                }
                return _instance;
            }
        }

        private void ToastNotificationManager_OnActivated(ToastNotificationActivatedEventArgsCompat e)
        {
            string command = e.Argument;
            string userInput = e.UserInput.ToString();
            string tk = string.Empty;
            // Text after the first '=' becomes the launch argument, and tk stays empty when there
            // is no '='. For example, "a=b=c" splits into three parts and tk is "b".
            string[] attrs = command.Split('=');
            if (attrs.Length > 1)
                tk = attrs[1];
            // Only an exact match starts the process, launched through the shell from the
            // application's base directory.
            if (command == "PublicBeta")
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoVel.WinUI.exe"),
                    CreateNoWindow = true,
                    UseShellExecute = true,
                    Arguments = tk
                });
            }

        }
        public void ShowNotify(string commandType, string comment)
        {
            var toaster = new ToastContentBuilder().
              AddArgument(commandType).
                AddText(comment);

            toaster.SetToastDuration(ToastDuration.Long);
            toaster.Show();
            ToCloseProcess?.Invoke();
        }

    }
}
