/*
 * Declares interop types: a native audio-capture callback carrying two buffer pointers with
 * lengths, and a sequential window-message data struct.
 */
using System.Runtime.InteropServices;

namespace DravoVel.Assist.Native;




public delegate void AudioCaptureCallback(uint evt, uint param, IntPtr pbuf, int length, IntPtr pbuf2, int length2);




[StructLayout(LayoutKind.Sequential)]
public struct WindowMessageData
{
    public IntPtr dwData;

    public int cbData;

    /// <summary>
    /// Marshaled as a pointer to an ANSI string.
    /// </summary>
    [MarshalAs(UnmanagedType.LPStr)]
    public string lpData;
}
