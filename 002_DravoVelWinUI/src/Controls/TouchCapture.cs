/*
 * Per-element touch settings, one per element in TouchAttached's table: thresholds defaulting to
 * 200, 200 and int.MaxValue, commands keyed by swipe direction, and a horizontal offset.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace DravoVel.WinUI.Controls
{
    internal class TouchCapture
    {
        public TouchCapture()
        {
            Commands = new Dictionary<TouchCaptureType, ICommand>();
        }

        public int HorticalOffset_Allow { get; set; } = 200;

        public int VerticalOffset_Allow { get; set; } = 200;

        public int VerticalOffset_HorticalOffset_Allow { get; set; } = int.MaxValue;

        public Dictionary<TouchCaptureType, ICommand> Commands { get; set; }

        public double HorticalOffset { get; set; }
    }
}
