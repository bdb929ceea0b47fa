/*
 * Message IDs in the WM_USER range; WindowsNativeControl sends WM_CUSTOM_ACTIVE.
 */
namespace DravoVel.Assist.Native
{
    public class WindowMessageCategory
    {
        public const int WM_CUSTOM_ACTIVE = 0x400;
        public const int WM_CUSTOM_EXIT = 0x410;
    }
}
