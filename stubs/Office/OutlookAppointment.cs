// Stands in for the meeting-request part of the Outlook interop assembly (Microsoft.Office.Interop.Outlook):
// a plain stand-in, see Core.cs. Only the members callers use. Display shows the item on the console,
// where a run can read it.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        public object CreateItem(OlItemType ItemType) => new AppointmentItem();
    }

    public enum OlItemType { olAppointmentItem = 1 }

    public enum OlMeetingStatus { olMeeting = 1 }

    public class AppointmentItem
    {
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Body { get; set; }
        public OlMeetingStatus MeetingStatus { get; set; }
        public Recipients Recipients { get; } = new Recipients();

        public void Display(object Modal = null) => System.Console.WriteLine(
            $"Outlook {(MeetingStatus == OlMeetingStatus.olMeeting ? "meeting request" : "appointment")}\nTo: {string.Join("; ", Recipients)}\nSubject: {Subject}\nLocation: {Location}\n{Body}");
    }

    public class Recipients : List<string>
    {
        public new string Add(string Name)
        {
            base.Add(Name);
            return Name;
        }
    }
}
