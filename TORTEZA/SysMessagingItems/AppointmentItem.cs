using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of a calendar entry (the spelling is as the callers use it).
    /// </summary>
    public enum AppoinmentType
    {
        /// <summary>
        /// Callers use these member names, so renaming one breaks them even though the spelling
        /// looks off.
        /// </summary>
        Appoinment,
        Reminder,
        Anniversary,
        AllDayEvent,
        Meeting
    }

    /// <summary>
    /// A calendar entry as the reader hands it on; the writers read its public properties.
    /// </summary>
    public class AppointmentItem : GenericMessageItem
    {
        #region Constructors
        /// <summary>
        /// The id is created here, so a new entry never has a null Appointment_ID; the reader fills
        /// in its parts.
        /// </summary>
        public AppointmentItem()
        {
            Appointment_ID = new AppointmentID();
        }
        #endregion

        #region Properties
        public AppointmentID Appointment_ID { get; set; }
        public string FolderPath { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public AppoinmentType AppoinmentType { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>Length of the entry in minutes.</summary>
        public int Duration { get; set; }
        /// <summary>
        /// This flag is kept apart from AppoinmentType.AllDayEvent, and nothing here keeps the two
        /// in step.
        /// </summary>
        public bool AllDayEvent { get; set; }
        public string Location { get; set; }
        public string Organizer { get; set; }

        /// <summary>Required attendees, ';' separated.</summary>
        public string RequiredAttendees { get; set; }

        /// <summary>Optional attendees, ';' separated.</summary>
        public string OptionalAttendees { get; set; }

        /// <summary>Time zone name of the entry (the iCalendar TZID).</summary>
        public string TimeZone { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        /// <summary>
        /// ReminderTime and ReminderMinutesBeforeStart are set independently; neither is derived
        /// from the other or from Start.
        /// </summary>
        public DateTime ReminderTime { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public int AppointmentSequenceNumber { get; set; }

        /// <summary>Meeting state: 0 not a meeting, 1 meeting, 3 received, 5 cancelled.</summary>
        public int MeetingStatus { get; set; }

        /// <summary>Free/busy state: 0 free, 1 busy.</summary>
        public int BusyStatus { get; set; }
        /// <summary>
        /// An int kept apart from RecurrenceObject, which may stay null for an entry that does not
        /// repeat.
        /// </summary>
        public int RecurrenceType { get; set; }
        public Recurrence RecurrenceObject { get; set; }
        public string NetShowURL { get; set; }
        public string MeetingWorkspaceURL { get; set; }
        /// <summary>
        /// Hash texts as the reader set them; this class computes neither.
        /// </summary>
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        #endregion
    }
}
