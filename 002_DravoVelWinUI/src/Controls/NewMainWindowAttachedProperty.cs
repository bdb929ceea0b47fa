/*
 * Declares enums and sequential-layout structs for Windows window-composition interop. An
 * AccentPolicy is meant to sit in unmanaged memory, and its pointer and byte size go into
 * WindowCompositionAttributeData.Data and SizeOfData, with Attribute set to WCA_ACCENT_POLICY.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using DravoVel.WinUI.View;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using DravoVel.WinUI.ViewModel;

namespace DravoVel.WinUI.Controls
{
    internal enum TouchCaptureType
    {
        Left2Right = 0x00,
        Right2Left = 0x01,
        Top2Bottom = 0x02,
        Bottom2Top = 0x03
    }
    internal enum AccentState
    {
        ACCENT_DISABLED = 0,
        ACCENT_ENABLE_GRADIENT = 1,
        ACCENT_ENABLE_TRANSPARENTGRADIENT = 2,
        ACCENT_ENABLE_BLURBEHIND = 3,
        ACCENT_ENABLE_ACRYLICBLURBEHIND = 4,
        ACCENT_INVALID_STATE = 5,
    }
    internal enum WindowCompositionAttribute
    {
        WCA_ACCENT_POLICY = 19
    }
    /// <summary>
    /// Sequential layout keeps the fields in declaration order when the struct is marshalled to
    /// native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AccentPolicy
    {
        public AccentState AccentState;
        public uint AccentFlags;
        public uint GradientColor;
        public uint AnimationId;
    }
    [StructLayout(LayoutKind.Sequential)]
    internal struct WindowCompositionAttributeData
    {
        public WindowCompositionAttribute Attribute;
        public nint Data;
        public int SizeOfData;
    }
}
