using DravoVel.Framework;
using DravoVel.Framework.NamedPipe;
using System;
using System.IO.Pipes;
using System.Runtime.CompilerServices;

namespace DravoVel.Communication.Service
{
    /// <summary>
    /// Native callback signatures; the pointers are owned by the caller and are only valid for the
    /// length of the call.
    /// </summary>
    public delegate void CallMethod_CallBack(IntPtr reqPtr, IntPtr respPtr);

    public delegate void Pipe_CallBack(IntPtr ptrBytes);

    public enum ServiceCommandCode
    {
        /// <summary>
        /// Every error is a negative value from -1000 upward, and 0 is the only success value.
        /// </summary>
        Success = 0,

        // Error code
        ParametersInvalid = -1000,

        // Init
        InitializationError = -999,

        // Wait to connect
        ConnectionError = -998,

        // Send notify message
        NotifyError = -997,

        // Call method
        CallMethosError = -996,

        // Register command, notify handle
        RegisterHandleError = -995
    }

}
