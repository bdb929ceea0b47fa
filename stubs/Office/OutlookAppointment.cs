// Stands in for the meeting-request part of the Outlook interop assembly (Microsoft.Office.Interop.Outlook):
// a plain stand-in, see Core.cs. Only the members callers use.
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

        public void Display(object Modal = null) => throw Microsoft.Office.Core.OfficeHost.NotInstalled("Microsoft Outlook");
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
