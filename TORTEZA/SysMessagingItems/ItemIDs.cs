using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Id of a mailbox: the reader that opened it and the mailbox's own id.
    /// </summary>
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;
    }

    /// <summary>
    /// Id of a folder inside a mailbox.
    /// </summary>
    public class FolderID
    {
        /// <summary>
        /// Created with the folder id, so a new FolderID never has a null mailbox part.
        /// </summary>
        public MailboxID m_objMailboxId = new MailboxID();
        public string m_strFolderID;
    }

    /// <summary>
    /// Id of an item (mail, contact, appointment, ...) inside a folder; base of the per-kind ids.
    /// </summary>
    public class ItemID
    {
        #region Public Data
        /// <summary>
        /// Created with the item id, so the folder and mailbox parts of a new ItemID are never
        /// null.
        /// </summary>
        public FolderID m_objFolderID = new FolderID();

        /// <summary>Id of the item inside its folder, whatever its kind.</summary>
        public string m_strGenericID;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every part null; GetUniqueID turns those into empty parts.
        /// </summary>
        public ItemID()
        {
        }

        public ItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
        {
            m_objFolderID.m_objMailboxId.m_strReaderID = p_strReaderID;
            m_objFolderID.m_objMailboxId.m_strMailboxID = p_strMailboxID;
            m_objFolderID.m_strFolderID = p_strFolderID;
            m_strGenericID = p_strItemID;
        }
        #endregion

        /// <summary>
        /// Id that is unique over all readers, mailboxes and folders: "reader|mailbox|folder|item";
        /// a part that is not known stays empty.
        /// </summary>
        public string GetUniqueID()
        {
            // The id parts are public fields that may be set to null; this falls back to empty
            // parts instead of throwing.
            FolderID l_objFolderID = m_objFolderID ?? new FolderID();
            MailboxID l_objMailboxID = l_objFolderID.m_objMailboxId ?? new MailboxID();
            // Reader "R", mailbox "box", no folder and item "42" give "R|box||42". A '|' inside a
            // part is not escaped, so two different ids can give the same text.
            return string.Join("|", l_objMailboxID.m_strReaderID ?? string.Empty, l_objMailboxID.m_strMailboxID ?? string.Empty,
                               l_objFolderID.m_strFolderID ?? string.Empty, m_strGenericID ?? string.Empty);
        }
    }

    /// <summary>
    /// Id of a mail.
    /// </summary>
    public class MailID : ItemID
    {
        /// <summary>
        /// The four-part constructor sets this and m_strGenericID to the same value; the empty
        /// constructor leaves both null.
        /// </summary>
        public string m_strMailID;

        public MailID()
        {
        }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strMailID)
        {
            m_strMailID = p_strMailID;
        }
    }

    /// <summary>
    /// Id of an appointment (calendar entry).
    /// </summary>
    public class AppointmentID : ItemID
    {
        /// <summary>Id of the entry that stays the same across stores (the iCalendar UID), if known.</summary>
        public string m_strUniqueGenericID;

        /// <summary>Id of the entry in its calendar.</summary>
        public string strCalendarID;

        public AppointmentID()
        {
        }

        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strCalendarID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strCalendarID)
        {
            // Holds the same value as m_strGenericID; m_strUniqueGenericID is never set here.
            strCalendarID = p_strCalendarID;
        }
    }

    /// <summary>Id of a contact.</summary>
    public class ContactID : ItemID
    {
        public ContactID()
        {
        }

        /// <summary>
        /// These per-kind ids keep the item's id only in m_strGenericID; they have no field of
        /// their own.
        /// </summary>
        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strContactID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strContactID)
        {
        }
    }

    /// <summary>Id of a task.</summary>
    public class TaskID : ItemID
    {
        public TaskID()
        {
        }

        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strTaskID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strTaskID)
        {
        }
    }

    /// <summary>Id of a journal entry.</summary>
    public class JournalID : ItemID
    {
        public JournalID()
        {
        }

        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strJournalID)
        {
        }
    }

    /// <summary>Id of a sticky note.</summary>
    public class NoteID : ItemID
    {
        public NoteID()
        {
        }

        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strNoteID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strNoteID)
        {
        }
    }

    /// <summary>
    /// Id of an attachment: the item it belongs to and the attachment's own id.
    /// </summary>
    public class AttachmentID
    {
        /// <summary>
        /// Typed as ItemID, though the five-part constructor always puts a MailID here.
        /// </summary>
        public ItemID m_objItemID = new ItemID();
        public string m_strAttachmentID;

        public AttachmentID()
        {
        }

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID, string p_strAttachmentNo)
        {
            // This replaces the ItemID the field initializer made, and stores the attachment
            // number as its text id.
            m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strMailID);
            m_strAttachmentID = p_strAttachmentNo;
        }
    }
}
