/*
 * Keeps the chat and side-panel widths, window height and chat left position as process-wide
 * static properties.
 */
namespace DravoVel.ViewModel.Global
{
    public static class WindowAppState
    {
        public static double WindowChatWidth {
            get;set;
        }

        public static double WindowSideExtendWidth {
            get;set;
        }

        public static double WindowHeight {
            get;set;
        }

        public static double ChatLeft {
            get;set;
        }
    }
}
