/*
 * Fills the page content of a calendar entry: its subject as heading when asked, a fixed list of
 * its properties, then attachments and body.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Writes a calendar entry: its subject, its times, place and people, then its body.
    /// </summary>
    internal class CalendarToPDFConverter : ItemToPDFConverter
    {
        /// <summary>
        /// The order here is the order of the lines; a name with no matching property is skipped,
        /// and "AllDayEvent" is labelled "All Day Event".
        /// </summary>
        private static readonly string[] m_arrPropertyNames = { "Organizer", "SenderName", "Start", "End", "AllDayEvent", "Location",
            "RequiredAttendees", "OptionalAttendees", "TimeZone", "ReminderTime", "NetShowURL", "MeetingWorkspaceURL", "ReceivedTime" };

        protected override void GetContent(CreateParams p_objParams, ItemContent p_objContent)
        {
            AppointmentItem objAppointment = (AppointmentItem)p_objParams.objGenericMsgItem;

            if (p_objParams.ShowSubject)
                p_objContent.Heading = objAppointment.Subject;
            AppendProperties(objAppointment, m_arrPropertyNames, p_objContent);
            AppendAttachmentsAndBody(p_objParams, p_objContent);
        }
    }
}
