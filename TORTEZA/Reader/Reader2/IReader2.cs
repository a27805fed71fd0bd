using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader.Reader2
{
    #region Delegates
    /// <summary>A mailbox was opened (<see cref="Mailbox"/>).</summary>
    public delegate void MailboxFound(object p_obj);

    /// <summary>A folder was found (<see cref="Folder"/>); its items follow.</summary>
    public delegate void FolderFound(object p_obj);

    /// <summary>A mail was read (<see cref="Mail"/>).</summary>
    public delegate void MailFound(object p_obj);

    /// <summary>
    /// Unlike the mailbox, folder and mail events, these four pass the typed item, so their
    /// handlers need no cast.
    /// </summary>
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void TaskFound(TaskItem p_objTask);

    /// <summary>Progress of the scan, 0..100; -100 when the drive is full.</summary>
    public delegate void UpdatePercentage(int p_iPercentage);

    /// <summary>Every item of the last folder was handed on.</summary>
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    #endregion

    /// <summary>
    /// A mailbox reader: Scan hands on the mailbox, then each folder followed by its items, through the events.
    /// </summary>
    public interface IReader2
    {
        /// <summary>
        /// The Mailbox arrives typed as object; a handler has to cast it back before reading it.
        /// </summary>
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        /// <summary>
        /// The Mail arrives typed as object, as the mailbox and folder do on their events.
        /// </summary>
        event MailFound eGetMail;
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event JournalFound eventJournalFound;
        event TaskFound eventTaskFound;
        /// <summary>
        /// A value of -100 signals a full drive, not progress, so check for it before showing a
        /// percentage.
        /// </summary>
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>Reads the mailbox as the parameters say; true when the scan completed.</summary>
        bool Scan(ScanParams p_objScanParams);

        /// <summary>Stops a running scan at the next document.</summary>
        void StopProcess();
    }
}
