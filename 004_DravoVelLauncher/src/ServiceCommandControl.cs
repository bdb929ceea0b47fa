/*
 * Wraps one shared ServiceCommandNative instance with three service commands. Startup and exit are
 * one-way notifications that run on the thread pool and are reduced to a success flag. The
 * readiness check is a blocking request that fills the caller's string with the reply.
 */
using DravoVel.Model.Data;
using DravoVel.Model.Data.Resp;
using DravoVel.Framework;
using System;
using System.Threading.Tasks;

namespace DravoVel.Launcher
{
    internal class ServiceCommandControl
    {
        private static ServiceCommandNative _serviceCommand = new ServiceCommandNative();

        public static async Task<bool> AppStartupAsync()
        {
            return await Task.Run(()=> {
                var result = _serviceCommand.NotifyMethod(ServiceCommandInterfaceName.APP_STARTUP, "{}");
                return result == ServiceCommandCode.Success;
            });
        }

        public static async Task<bool> AppExitAsync()
        {
            return await Task.Run(() => {
                var result = _serviceCommand.NotifyMethod(ServiceCommandInterfaceName.APP_EXIT);
                return result == ServiceCommandCode.Success;
            });
        }


        /// <summary>
        /// Blocks the calling thread until the reply arrives or the native call's timeout ends.
        /// </summary>
        public static ServiceCommandCode ServiceIsReady(ref string result)
        {
            return _serviceCommand.CallMethod(ref result, ServiceCommandInterfaceName.APP_SERVICEREADY, "{}");
        }
    }
}
