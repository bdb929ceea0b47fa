/*
 * Makes a meeting request through Outlook's COM interop: it creates an appointment, turns it into
 * a meeting, fills subject, location, body and recipients, then shows it for the user to edit and
 * send.
 */
using Microsoft.Office.Interop.Outlook;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 用 Outlook 新建会议邀请并打开给用户编辑、发送
    /// </summary>
    public static class OutlookMaster
    {
        public static void CreateMeetingInvite(string subject, string location, string body, string[] recipients)
        {
            var outlook = new Application();
            var meeting = (AppointmentItem)outlook.CreateItem(OlItemType.olAppointmentItem);
            meeting.MeetingStatus = OlMeetingStatus.olMeeting;
            meeting.Subject = subject;
            meeting.Location = location;
            meeting.Body = body;
            // A null recipient array adds nobody.
            foreach (var recipient in recipients ?? new string[0])
            {
                meeting.Recipients.Add(recipient);
            }
            // Display(false) opens the item without blocking and sends nothing; sending is left to
            // the user.
            meeting.Display(false);
        }
    }
}
