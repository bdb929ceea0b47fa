/*
 * Runs the WPF application. On startup it creates and shows the main window with the parsed
 * command-line pairs. It then hooks process-wide and dispatcher unhandled-exception handlers, so
 * an uncaught exception that reaches them shuts the application down.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace DravoVel.TostNotification
{
    class App : Application
    {
        /// <summary>
        /// Key/value pairs parsed by EntryPoint, held until OnStartup hands them to the window.
        /// </summary>
        readonly List<CommandLineData> _commandLineArg;
        public App(List<CommandLineData> args)
        {
            _commandLineArg = args;
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            var mainWindow = new WinToastForDravoVel(_commandLineArg);
            Current.MainWindow = mainWindow;
            mainWindow.Show();
            base.OnStartup(e);
            // The handlers are attached only after the window is shown, so exceptions thrown while
            // building it are not routed here.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            var exception = e.Exception;
            // Marking the exception handled stops WPF's default crash behaviour, and the app then
            // exits through a normal Shutdown.
            e.Handled = true;
            Current.Shutdown();
        }
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                Current.Shutdown();
            }
        }
    }
}
