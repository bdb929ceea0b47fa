/*
 * Snapshot of the service's reported state that is settable only inside this assembly, filled from
 * a reply and passed as the event argument.
 */
namespace DravoVel.Communication.LSM
{
    public class LSMServiceCommand
    {
        public string AppVersion { get; internal set; }

        public bool DualCameraOn { get; internal set; }

        public bool IsLeaveOn { get; internal set; }

        public DualCameraLayoutMode LayoutMode { get; internal set; }

        public bool UIVisible { get; internal set; }
    }
}
