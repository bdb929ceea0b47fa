/*
 * Mirrors a native buffer record in sequential layout for interop calls. Its long fields are
 * 64-bit.
 */
using System.Runtime.InteropServices;

namespace DravoVel.Assist.Watermark.GenerateWatermarkSDK;

[StructLayout(LayoutKind.Sequential)]
public struct JnaBuffer
{
    public IntPtr buf;

    public long off;

    public long len;

    public long cap;

    public long md;

    public long fd;

    public int ro;
}
