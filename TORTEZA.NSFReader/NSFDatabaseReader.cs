/*
 * Opens one Notes database at the source path and walks its folders, plus an All Documents view
 * when chosen, raising events for the mailbox, each folder, each item built from a document, each
 * folder's completion and progress in whole percents. Scan resets the per-run state (stop flag,
 * filter, item kinds, contact key set, counters) that ScanFolder, HandOnDocument and the Get*
 * builders then read, so they only work inside a Scan. HandOnDocument chooses a builder by the
 * document's form, applies that kind's date range or duplicate rule, then raises the matching
 * event. Every address passes through GetSMTPAddress, which tries an internet address, the CSV
 * map, an address built in SMTPFormat, the held internet address and finally the name. StopProcess
 * sets a volatile flag that the folder loop reads before each document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using LotusNotes;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.NSFReader
{
    /// <summary>
    /// Reads one Lotus Notes mailbox (.nsf) through the Notes engine. Scan hands on the mailbox, then each folder
    /// followed by its documents (as Mail, ContactItem, AppointmentItem, TaskItem, JournalItem) and the folder's
    /// completion, with the progress 0..100.
    /// </summary>
    internal class NSFDatabaseReader : IReader2
    {
        #region Constants
        /// <summary>Items handed on per folder in the demo version.</summary>
        internal const int DEMO_ITEM_LIMIT = 25;

        /// <summary>Name of the folder under which the All Documents view is handed on.</summary>
        internal const string ALL_DOCUMENTS_FOLDER = "All Documents";
        #endregion

        #region Private Data
        /// <summary>
        /// Shared by every instance; errors are written here and swallowed, so Scan reports failure
        /// by returning false rather than throwing.
        /// </summary>
        private static readonly ILog m_objLogFile = LogManager.GetLogger("NSFReader");
        /// <summary>
        /// First part of every item and attachment ID, followed by the mailbox ID, the folder name
        /// and the document's UNID.
        /// </summary>
        private readonly string m_strReaderID;
        private readonly string m_strSourcePath;
        private readonly bool m_bIsDemoVersion;
        /// <summary>
        /// Volatile because StopProcess may run on another thread than Scan; ScanFolder reads it
        /// once before each document.
        /// </summary>
        private volatile bool m_bStop;
        /// <summary>
        /// Both are replaced at the start of each Scan, with default objects for null inputs, so
        /// later reads need no null checks on them.
        /// </summary>
        private FilterOption m_objFilter;
        private CheckItemType m_objItemTypes;
        /// <summary>
        /// Keys of contacts already handed on, compared ignoring case; recreated per Scan, so
        /// duplicates are found only within one run.
        /// </summary>
        private HashSet<string> m_setContactKeys;
        /// <summary>
        /// File name without its directory, the root of every folder path: "C:\mail\box.nsf" gives
        /// "box.nsf".
        /// </summary>
        private string m_strMailboxFileName;
        /// <summary>
        /// The replica ID when the database has one, else the file name; part of every item ID.
        /// </summary>
        private string m_strMailboxID;
        /// <summary>
        /// The total sums the documents of every folder, All Documents included, so a document
        /// listed in a folder and in All Documents counts twice toward it.
        /// </summary>
        private int m_iTotalDocuments;
        private int m_iDoneDocuments;
        /// <summary>
        /// Starts at -1 in Scan so the first UpdateProgress call always reports, even 0.
        /// </summary>
        private int m_iLastPercentage;
        #endregion

        #region Events
        /// <summary>
        /// Events are raised only when subscribed; every raise below checks for null first.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event JournalFound eventJournalFound;
        public event TaskFound eventTaskFound;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;
        #endregion

        #region Constructors
        /// <summary>
        /// Only copies the create parameters; the database is not opened until Scan.
        /// </summary>
        internal NSFDatabaseReader(NSFCreateParam p_objCreateParam, string p_strReaderID)
        {
            m_strReaderID = p_strReaderID;
            m_strSourcePath = p_objCreateParam.m_strSourcePath;
            m_bIsDemoVersion = p_objCreateParam.m_IsDemoVersion;
        }
        #endregion

        #region IReader2
        /// <summary>
        /// Reads the mailbox; true when every folder was read, false when it could not be opened or was stopped.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            try
            {
                // Cleared so a stop from an earlier run does not end this one; a StopProcess call
                // made before this line is lost.
                m_bStop = false;
                m_objFilter = p_objScanParams.m_objGetParams.ObjectFilter ?? new FilterOption();
                m_objItemTypes = p_objScanParams.m_ObjScanObjectList ?? new CheckItemType();
                m_setContactKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                // A failure to open ends in the catch below, so Scan returns false without raising
                // any event.
                NotesDatabase objDatabase = NotesDatabase.Open(m_strSourcePath);
                // LastIndexOfAny returns -1 when neither separator occurs, and +1 makes it 0, so a
                // bare name like "box.nsf" stays whole.
                m_strMailboxFileName = m_strSourcePath.Substring(m_strSourcePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                m_strMailboxID = string.IsNullOrEmpty(objDatabase.ReplicaID) ? m_strMailboxFileName : objDatabase.ReplicaID;

                // Copied so the All Documents entry can be appended without touching the
                // database's own folder list.
                List<NotesFolder> lstFolders = new List<NotesFolder>(objDatabase.Folders);
                NotesFolder objAllDocuments = null;
                // All Documents goes last when bChkDoc or bAllDocument is set; the kept reference
                // is how the loop tells it apart from real folders.
                if (m_objItemTypes.bChkDoc || m_objFilter.bAllDocument)
                    lstFolders.Add(objAllDocuments = new NotesFolder(ALL_DOCUMENTS_FOLDER, objDatabase.AllDocuments));
                // Counted up front because UpdateProgress divides by this total during the walk.
                m_iTotalDocuments = lstFolders.Sum(f => f.Documents.Count);
                m_iDoneDocuments = 0;
                m_iLastPercentage = -1;

                // The mailbox is raised before any folder, so handlers can set up for it first.
                if (eGetMailbox != null)
                {
                    Mailbox objMailbox = new Mailbox();
                    objMailbox.m_strMailboxName = m_strMailboxFileName;
                    eGetMailbox(objMailbox);
                }
                // First report: 0, or 100 when there are no documents at all.
                UpdateProgress();
                foreach (NotesFolder objFolder in lstFolders)
                {
                    // False from ScanFolder means a stop: Scan returns at once, with no final 100
                    // and no later folders.
                    if (!ScanFolder(objFolder, objFolder == objAllDocuments))
                        return false;
                }
                // Sets the count to the total so the last report is 100 whatever the per-document
                // counting reached.
                m_iDoneDocuments = m_iTotalDocuments;
                UpdateProgress();
                return true;
            }
            catch (Exception ex)
            {
                // Reached by failures outside the per-document catch: opening, listing or counting
                // folders, and exceptions from mailbox or folder event handlers.
                m_objLogFile.Error("NSFReader class : Scan() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>Stops a running scan at the next document.</summary>
        public void StopProcess()
        {
            // Only sets the flag; the current document finishes and Scan then returns false.
            m_bStop = true;
        }
        #endregion

        #region Folders
        /// <summary>
        /// Hands on the folder, its documents (in demo mode the first <see cref="DEMO_ITEM_LIMIT"/> items) and its completion.
        /// </summary>
        /// <returns>False when the scan was stopped.</returns>
        /// <param name="p_objFolder">The folder.</param>
        /// <param name="p_bAllDocuments">True for the All Documents view: every kind of item is handed on.</param>
        private bool ScanFolder(NotesFolder p_objFolder, bool p_bAllDocuments)
        {
            // WritingManager drops "($" and ")" from calendar paths (not from folder paths), so a Notes system
            // folder such as "($Inbox)" is handed on by its plain name.
            string strFolderName = Regex.Replace(p_objFolder.Name, @"^\(\$(.*)\)$", "$1");
            // Folder path under the mailbox file name, e.g. "box.nsf\Inbox"; it is also the base
            // of each item's folder path.
            string strFolderPath = m_strMailboxFileName + "\\" + strFolderName;
            if (eGetFolder != null)
            {
                Folder objFolder = new Folder();
                objFolder.m_folderPath = strFolderPath;
                // Last segment of a nested name: "Projects\Open" gives "Open"; without a backslash
                // LastIndexOf is -1 and the whole name stays.
                objFolder.m_strFolderName = strFolderName.Substring(strFolderName.LastIndexOf('\\') + 1);
                // Mailbox name without its extension: "box.nsf" gives "box".
                objFolder.m_strMailboxName = Path.GetFileNameWithoutExtension(m_strMailboxFileName);
                eGetFolder(objFolder);
            }

            // Counts items handed on, not documents read, so the demo limit applies to items that
            // passed the kind and date filters.
            int iHandedOn = 0;
            foreach (NotesDocument objDocument in p_objFolder.Documents)
            {
                // Checked before each document; a stopped folder raises no completion event.
                if (m_bStop)
                    return false;
                // Past the demo limit, documents are skipped but still counted below, so progress
                // still reaches the folder's end: of 100 documents, 25 are handed on and 75 are
                // only counted.
                if (!(m_bIsDemoVersion && iHandedOn >= DEMO_ITEM_LIMIT))
                {
                    try
                    {
                        // A failure in one document, including one thrown by an item event
                        // handler, is logged and skipped; the folder carries on.
                        if (HandOnDocument(objDocument, strFolderName, strFolderPath, p_bAllDocuments))
                            iHandedOn++;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error("NSFReader class : ScanFolder() : document " + objDocument.UniversalID + " : " + ex.Message);
                        m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                    }
                }
                // Counted whether the document was handed on, filtered out, failed or skipped for
                // the demo limit.
                m_iDoneDocuments++;
                UpdateProgress();
            }
            if (eFolderItemsCompletion != null)
                eFolderItemsCompletion(new ClsFolderCompletion());
            return true;
        }

        private void UpdateProgress()
        {
            // Integer division rounds down: 1 of 3 gives 33, 2 of 3 gives 66; a zero total gives
            // 100 instead of dividing by zero.
            int iPercentage = m_iTotalDocuments == 0 ? 100 : m_iDoneDocuments * 100 / m_iTotalDocuments;
            // Reports only changes, so a large mailbox raises one event per percent rather than
            // one per document.
            if (iPercentage != m_iLastPercentage)
            {
                m_iLastPercentage = iPercentage;
                if (eGetPercentage != null)
                    eGetPercentage(iPercentage);
            }
        }
        #endregion

        #region Documents
        /// <summary>
        /// Hands on the document as the item its form makes it, if its kind is chosen (every kind in All Documents),
        /// its date is in the kind's range and it is not a duplicate contact.
        /// </summary>
        /// <returns>True when the item was handed on.</returns>
        private bool HandOnDocument(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath, bool p_bAllDocuments)
        {
            // Decrypts only when the filter asks for it; otherwise an encrypted document is read
            // as it is.
            if (p_objDocument.IsEncrypted && m_objFilter.bIsEncryption)
                p_objDocument.Decrypt();

            // The form is compared trimmed and lowercase, and a null form becomes "", which counts
            // as mail. Forms not listed fall through to false.
            switch ((p_objDocument.Form ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "":
                case "memo":
                case "reply":
                case "reply with history":
                case "phone message":
                case "notice":
                case "delivery report":
                case "nondelivery report":
                case "return receipt":
                    // Within All Documents every kind passes this check; the date and duplicate
                    // filters still apply.
                    if (!(p_bAllDocuments || m_objItemTypes.bCkhMail))
                        return false;
                    // The item is built before the range check because the date tested,
                    // ReceivedDateTime, is derived inside GetMail.
                    Mail objMail = GetMail(p_objDocument, p_strFolderID, p_strFolderPath);
                    if (!IsInRange(m_objFilter.bIsEmailFilter, m_objFilter.ObjDateMailFrom, m_objFilter.ObjDateMailTo, objMail.ReceivedDateTime))
                        return false;
                    if (eGetMail != null)
                        eGetMail(objMail);
                    return true;

                case "person":
                case "contact":
                    if (!(p_bAllDocuments || m_objItemTypes.bCkhContact))
                        return false;
                    ContactItem objContact = GetContact(p_objDocument, p_strFolderID, p_strFolderPath);
                    // Contacts have no date filter, only the duplicate rule, and only when
                    // bIsExcludeDupContacts; the first contact with a key is recorded and kept.
                    if (m_objFilter.bIsExcludeDupContacts && IsDuplicateContact(objContact))
                        return false;
                    if (eventContactFound != null)
                        eventContactFound(objContact);
                    return true;

                case "appointment":
                    if (!(p_bAllDocuments || m_objItemTypes.bCkhCalendar))
                        return false;
                    AppointmentItem objAppointment = GetAppointment(p_objDocument, p_strFolderID, p_strFolderPath);
                    // Appointments are filtered by Start, which GetAppointment derives from the
                    // first date present.
                    if (!IsInRange(m_objFilter.bIsCalFilter, m_objFilter.ObjDateCalFrom, m_objFilter.ObjDateCalTo, objAppointment.Start))
                        return false;
                    if (eventCalendarFound != null)
                        eventCalendarFound(objAppointment);
                    return true;

                case "task":
                    if (!(p_bAllDocuments || m_objItemTypes.bCkhTask))
                        return false;
                    TaskItem objTask = GetTask(p_objDocument, p_strFolderID, p_strFolderPath);
                    // Tasks are filtered by ReceivedTime, which GetTask takes from start or due
                    // dates.
                    if (!IsInRange(m_objFilter.bIsTaskFilter, m_objFilter.ObjDateTaskFrom, m_objFilter.ObjDateTaskTo, objTask.ReceivedTime))
                        return false;
                    if (eventTaskFound != null)
                        eventTaskFound(objTask);
                    return true;

                case "journal entry":
                case "journalentry":
                case "journal":
                    if (!(p_bAllDocuments || m_objItemTypes.bCkhJournal))
                        return false;
                    JournalItem objJournal = GetJournal(p_objDocument, p_strFolderID, p_strFolderPath);
                    if (!IsInRange(m_objFilter.bIsJournalFilter, m_objFilter.ObjJournalFrom, m_objFilter.ObjJournalTo, objJournal.ReceivedTime))
                        return false;
                    if (eventJournalFound != null)
                        eventJournalFound(objJournal);
                    return true;
            }
            // Any other form is neither handed on nor treated as an error; ScanFolder still counts
            // it for progress.
            return false;
        }

        /// <summary>True when the filter is off or the date's day lies from the day of From to the day of To.</summary>
        private static bool IsInRange(bool p_bFilter, DateTime p_dtFrom, DateTime p_dtTo, DateTime p_dtDate)
        {
            // Only the day parts are compared, so both ends hold for the whole day: with To on the
            // 7th, a date on the 7th at 23:59 still passes.
            return !p_bFilter || (p_dtDate.Date >= p_dtFrom.Date && p_dtDate.Date <= p_dtTo.Date);
        }

        /// <summary>A mail, its folder path as WritingManager joins it with the file name ("box.nsf\Inbox\"); no EML is made.</summary>
        private Mail GetMail(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath)
        {
            Mail objMail = new Mail();
            // ID from reader ID, mailbox ID, folder name (after stripping "($...)") and the
            // document's UNID.
            objMail.m_objMail_ID = new MailID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID);
            // Mail paths end in a backslash, "box.nsf\Inbox\", unlike the paths given to the other
            // item kinds.
            objMail.m_strFolderPath = p_strFolderPath + "\\";
            objMail.m_strEMLFilePath = null;
            objMail.Subject = p_objDocument.GetItemText("Subject");
            objMail.ConversationTopic = objMail.Subject;

            string strFrom = p_objDocument.GetItemText("From");
            objMail.SenderName = GetCommonName(strFrom);
            // From may be a Notes name; INetFrom is only the fallback after the CSV and SMTPFormat
            // rules.
            objMail.SenderEmailAddress = GetSMTPAddress(strFrom, p_objDocument.GetItemText("INetFrom"), null, null);
            objMail.To = GetAddressList(p_objDocument, "SendTo", "INetSendTo");
            objMail.CC = GetAddressList(p_objDocument, "CopyTo", "INetCopyTo");
            objMail.BCC = GetAddressList(p_objDocument, "BlindCopyTo", "INetBlindCopyTo");
            // ReplyTo has no internet item to pair with, so only the name rules and the name
            // itself apply.
            objMail.ReplyTo = GetAddressList(p_objDocument, "ReplyTo", null);

            objMail.SentOn = p_objDocument.GetItemDate("PostedDate");
            // DeliveredDate, else PostedDate, else Created; this is the date the mail range filter
            // checks.
            objMail.ReceivedDateTime = GetFirstDate(p_objDocument, "DeliveredDate", "PostedDate");
            objMail.CreationTime = p_objDocument.Created;
            objMail.LastModificationTime = p_objDocument.LastModified;
            objMail.Importance = GetImportance(p_objDocument);
            objMail.InternetMessageID = p_objDocument.GetItemText("$MessageID");
            // Header lines are gathered only when bInternetHeader is set; otherwise the item's
            // header stays unset.
            if (m_objFilter.bInternetHeader)
                objMail.TransportMessageHeader = GetInternetHeaders(p_objDocument);

            string strHtml;
            objMail.Body = GetBody(p_objDocument, out strHtml);
            // HTML is handed on only when bIsHTML is set and the body has HTML; BodyFormat is 2
            // then, 1 otherwise, and Body holds plain text either way.
            if (m_objFilter.bIsHTML && !string.IsNullOrEmpty(strHtml))
            {
                objMail.HTMLBody = strHtml;
                objMail.BodyFormat = 2;
            }
            else
            {
                objMail.BodyFormat = 1;
            }

            // Attachments are read with their full bytes here; the count is taken from the built
            // list.
            objMail.Attachments = GetAttachments(p_objDocument, p_strFolderID);
            objMail.AttachmentCount = objMail.Attachments.Count;
            return objMail;
        }

        private ContactItem GetContact(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath)
        {
            ContactItem objContact = new ContactItem();
            objContact.Contact_ID = new ContactID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID);
            // No trailing backslash here, unlike mail.
            objContact.FoldePath = p_strFolderPath;
            // The document's creation time stands as the contact's ReceivedTime.
            objContact.ReceivedTime = p_objDocument.Created;
            objContact.FirstName = p_objDocument.GetItemText("FirstName");
            objContact.MiddleName = p_objDocument.GetItemText("MiddleInitial");
            objContact.LastName = p_objDocument.GetItemText("LastName");

            // FullName holds the person's Notes name first ("CN=Jane Doe/O=Acme"), then other names.
            string strNotesName = p_objDocument.GetItemText("FullName");
            // The common name of the Notes name; without one, first and last name joined and
            // trimmed, so a contact with only a first name keeps just that.
            objContact.FullName = string.IsNullOrEmpty(strNotesName) ? (objContact.FirstName + " " + objContact.LastName).Trim() : GetCommonName(strNotesName);
            objContact.Subject = objContact.FullName;
            string strInternetAddress = p_objDocument.GetItemText("InternetAddress");
            // The name tried is InternetAddress when it is an internet address, else the Notes
            // name; InternetAddress is also the held address used last, and the first and last
            // names feed the SMTPFormat rule.
            objContact.Email1Address = GetSMTPAddress(IsInternetAddress(strInternetAddress) ? strInternetAddress : strNotesName,
                                                      strInternetAddress, objContact.FirstName, objContact.LastName);

            objContact.Title = p_objDocument.GetItemText("Title");
            objContact.Suffix = p_objDocument.GetItemText("Suffix");
            // Multi-value items are joined with ';'; an empty list gives "".
            objContact.Categories = string.Join(";", p_objDocument.GetItemTextList("Categories"));
            objContact.CompanyName = p_objDocument.GetItemText("CompanyName");
            objContact.JobTitle = p_objDocument.GetItemText("JobTitle");
            objContact.Department = p_objDocument.GetItemText("Department");
            objContact.ManagerName = p_objDocument.GetItemText("Manager");
            objContact.AssistantName = p_objDocument.GetItemText("Assistant");
            objContact.Spouse = p_objDocument.GetItemText("Spouse");
            objContact.Children = string.Join(";", p_objDocument.GetItemTextList("Children"));
            objContact.PersonalHomePage = p_objDocument.GetItemText("WebSite");
            // Dates go in as fixed yyyy-MM-dd text, "" when the item is absent.
            objContact.Birthday = GetDateText(p_objDocument, "Birthday");
            objContact.Anniversary = GetDateText(p_objDocument, "Anniversary");

            objContact.BusinessTelephoneNumber = p_objDocument.GetItemText("OfficePhoneNumber");
            objContact.HomeTelephoneNumber = p_objDocument.GetItemText("PhoneNumber");
            objContact.MobileTelephoneNumber = p_objDocument.GetItemText("CellPhoneNumber");
            objContact.BusinessFaxNumber = p_objDocument.GetItemText("OfficeFAXPhoneNumber");
            objContact.HomeFaxNumber = p_objDocument.GetItemText("HomeFAXPhoneNumber");
            objContact.BusinessAddressStreet = p_objDocument.GetItemText("OfficeStreetAddress");
            objContact.BusinessAddressCity = p_objDocument.GetItemText("OfficeCity");
            objContact.BusinessAddressState = p_objDocument.GetItemText("OfficeState");
            objContact.BusinessAddressPostalCode = p_objDocument.GetItemText("OfficeZip");
            objContact.BusinessAddressCountry = p_objDocument.GetItemText("OfficeCountry");
            objContact.HomeAddressStreet = p_objDocument.GetItemText("StreetAddress");
            objContact.HomeAddressCity = p_objDocument.GetItemText("City");
            objContact.HomeAddressState = p_objDocument.GetItemText("State");
            objContact.HomeAddressPostalCode = p_objDocument.GetItemText("Zip");
            objContact.HomeAddressCountry = p_objDocument.GetItemText("Country");

            string strHtml;
            // The contact's text comes from the Comment item; its HTML is not used.
            objContact.Body = GetBody(p_objDocument, "Comment", out strHtml);
            objContact.Attachments = GetAttachments(p_objDocument, p_strFolderID);
            return objContact;
        }

        private AppointmentItem GetAppointment(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath)
        {
            AppointmentItem objAppointment = new AppointmentItem();
            objAppointment.Appointment_ID = new AppointmentID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID);
            string strApptUNID = p_objDocument.GetItemText("ApptUNID");
            // ApptUNID when present, else the document's own UNID, so documents sharing an
            // ApptUNID get the same generic ID.
            objAppointment.Appointment_ID.m_strUniqueGenericID = string.IsNullOrEmpty(strApptUNID) ? p_objDocument.UniversalID : strApptUNID;
            objAppointment.FolderPath = p_strFolderPath;
            objAppointment.Subject = p_objDocument.GetItemText("Subject");
            string strHtml;
            objAppointment.Body = GetBody(p_objDocument, out strHtml);
            // HasItem rather than a text check, so a present but empty Location still wins over
            // Room.
            objAppointment.Location = p_objDocument.HasItem("Location") ? p_objDocument.GetItemText("Location") : p_objDocument.GetItemText("Room");

            // StartDateTime, else CalendarDateTime, else Created.
            objAppointment.Start = GetFirstDate(p_objDocument, "StartDateTime", "CalendarDateTime");
            // Without EndDateTime the end equals the start and Duration is 0; Duration drops
            // partial minutes, so 90.5 minutes gives 90.
            objAppointment.End = p_objDocument.HasItem("EndDateTime") ? p_objDocument.GetItemDate("EndDateTime") : objAppointment.Start;
            objAppointment.Duration = (int)(objAppointment.End - objAppointment.Start).TotalMinutes;
            objAppointment.TimeZone = p_objDocument.GetItemText("StartTimeZone");
            objAppointment.CreationTime = p_objDocument.Created;
            objAppointment.LastModificationTime = p_objDocument.LastModified;
            objAppointment.ReceivedTime = p_objDocument.Created;

            // AppointmentType: 0 appointment, 1 anniversary, 2 all day event, 3 meeting, 4 reminder.
            switch (p_objDocument.GetItemText("AppointmentType"))
            {
                case "1": objAppointment.AppoinmentType = AppoinmentType.Anniversary; break;
                case "2": objAppointment.AppoinmentType = AppoinmentType.AllDayEvent; break;
                case "3": objAppointment.AppoinmentType = AppoinmentType.Meeting; break;
                case "4": objAppointment.AppoinmentType = AppoinmentType.Reminder; break;
                default: objAppointment.AppoinmentType = AppoinmentType.Appoinment; break;
            }
            // Anniversaries count as all-day as well as all-day events.
            objAppointment.AllDayEvent = objAppointment.AppoinmentType == AppoinmentType.AllDayEvent || objAppointment.AppoinmentType == AppoinmentType.Anniversary;
            objAppointment.MeetingStatus = objAppointment.AppoinmentType == AppoinmentType.Meeting ? 1 : 0;

            string strChair = p_objDocument.GetItemText("Chair");
            objAppointment.SenderName = GetCommonName(strChair);
            // With no Chair, Organizer is null and SenderName is "".
            objAppointment.Organizer = string.IsNullOrEmpty(strChair) ? null : GetSMTPAddress(strChair, p_objDocument.GetItemText("INetFrom"), null, null);
            objAppointment.RequiredAttendees = GetAddressList(p_objDocument, "RequiredAttendees", "INetRequiredNames");
            objAppointment.OptionalAttendees = GetAddressList(p_objDocument, "OptionalAttendees", "INetOptionalNames");

            // $AlarmOffset: minutes from the start (negative: before it).
            int iAlarmOffset;
            // An offset of -15 gives ReminderMinutesBeforeStart 15 and ReminderTime 15 minutes
            // before Start; an absent or non-numeric offset leaves both unset.
            if (int.TryParse(p_objDocument.GetItemText("$AlarmOffset"), out iAlarmOffset))
            {
                objAppointment.ReminderMinutesBeforeStart = -iAlarmOffset;
                objAppointment.ReminderTime = objAppointment.Start.AddMinutes(iAlarmOffset);
            }
            int iSequence;
            // The sequence number keeps its default unless the item parses as an integer.
            if (int.TryParse(p_objDocument.GetItemText("SequenceNum"), out iSequence))
                objAppointment.AppointmentSequenceNumber = iSequence;
            objAppointment.Importance = GetImportance(p_objDocument);
            objAppointment.Attachments = GetAttachments(p_objDocument, p_strFolderID);
            return objAppointment;
        }

        private TaskItem GetTask(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath)
        {
            TaskItem objTask = new TaskItem();
            objTask.Task_ID = new TaskID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID);
            objTask.FolderPath = p_strFolderPath;
            objTask.Subject = p_objDocument.GetItemText("Subject");
            string strHtml;
            objTask.Body = GetBody(p_objDocument, out strHtml);
            // Chair when the item exists, else From.
            string strOwner = p_objDocument.HasItem("Chair") ? p_objDocument.GetItemText("Chair") : p_objDocument.GetItemText("From");
            objTask.SenderName = GetCommonName(strOwner);
            // The first present of four dates, else Created; the task date filter tests this
            // value.
            objTask.ReceivedTime = GetFirstDate(p_objDocument, "StartDateTime", "StartDate", "DueDateTime", "DueDate");
            objTask.Importance = GetImportance(p_objDocument);
            // Priority copies the importance value.
            objTask.Priority = objTask.Importance;
            objTask.Attachments = GetAttachments(p_objDocument, p_strFolderID);
            return objTask;
        }

        private JournalItem GetJournal(NotesDocument p_objDocument, string p_strFolderID, string p_strFolderPath)
        {
            JournalItem objJournal = new JournalItem();
            objJournal.Journal_ID = new JournalID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID);
            objJournal.FolderPath = p_strFolderPath;
            objJournal.Subject = p_objDocument.GetItemText("Subject");
            string strHtml;
            objJournal.Body = GetBody(p_objDocument, out strHtml);
            objJournal.SenderName = GetCommonName(p_objDocument.GetItemText("From"));
            // JournalDate, else Created; the journal date filter tests this value.
            objJournal.ReceivedTime = GetFirstDate(p_objDocument, "JournalDate");
            objJournal.Attachments = GetAttachments(p_objDocument, p_strFolderID);
            return objJournal;
        }
        #endregion

        #region Item fields
        /// <summary>The first of the named dates the document has, else the document's creation.</summary>
        private static DateTime GetFirstDate(NotesDocument p_objDocument, params string[] p_arrItemNames)
        {
            // Names are tried in the order given; DateTime.MinValue counts as absent and moves on
            // to the next name.
            foreach (string strName in p_arrItemNames)
            {
                DateTime dtValue = p_objDocument.GetItemDate(strName);
                if (dtValue != DateTime.MinValue)
                    return dtValue;
            }
            return p_objDocument.Created;
        }

        /// <summary>A date item as "yyyy-MM-dd" (what ContactItem keeps); empty when absent.</summary>
        private static string GetDateText(NotesDocument p_objDocument, string p_strItemName)
        {
            DateTime dtValue = p_objDocument.GetItemDate(p_strItemName);
            // The fixed format string gives zero-padded year, month and day, the form ContactItem
            // keeps.
            return dtValue == DateTime.MinValue ? string.Empty : dtValue.ToString("yyyy-MM-dd");
        }

        /// <summary>Notes Importance (1 high, 2 normal, 3 low) as the item's (0 low, 1 normal, 2 high).</summary>
        private static int GetImportance(NotesDocument p_objDocument)
        {
            // "1" gives high, "3" low; "2", "" or any other text gives normal.
            switch (p_objDocument.GetItemText("Importance"))
            {
                case "1": return (int)MailImportance.olImportanceHigh;
                case "3": return (int)MailImportance.olImportanceLow;
                default: return (int)MailImportance.olImportanceNormal;
            }
        }

        private string GetBody(NotesDocument p_objDocument, out string p_strHtml)
        {
            // Items other than contacts read their text from the Body item.
            return GetBody(p_objDocument, "Body", out p_strHtml);
        }

        /// <summary>
        /// Plain text of the body item (with its doc links when bIsDockLink); its HTML, when it has one, in p_strHtml.
        /// </summary>
        private string GetBody(NotesDocument p_objDocument, string p_strItemName, out string p_strHtml)
        {
            // No rich text item: empty text and null HTML.
            NotesRichText objBody = p_objDocument.GetRichText(p_strItemName);
            p_strHtml = objBody == null ? null : objBody.Html;
            if (objBody == null)
                return string.Empty;

            string strText = objBody.Text;
            // HTML becomes text only when plain text is missing: script and style blocks go with
            // their contents, then every tag, then entities are decoded, so "<p>a &amp; b</p>"
            // gives "a & b".
            if (strText == null && objBody.Html != null)
            {
                strText = Regex.Replace(objBody.Html, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                strText = WebUtility.HtmlDecode(Regex.Replace(strText, "<[^>]+>", string.Empty)).Trim();
            }
            // Each doc link adds a line "description <url>"; joining onto a null text still works
            // in C#, so links appear even with no text.
            if (m_objFilter.bIsDockLink)
            {
                foreach (NotesDocLink objLink in objBody.DocLinks)
                    strText += "\r\n" + objLink.Description + " <" + objLink.NotesURL + ">";
            }
            return strText ?? string.Empty;
        }

        /// <summary>Message-ID, Return-Path, Received and X- items of the document as internet header lines.</summary>
        private static string GetInternetHeaders(NotesDocument p_objDocument)
        {
            StringBuilder objHeaders = new StringBuilder();
            // Each item name is checked; $MessageID is written as Message-ID and the others keep
            // their own names.
            foreach (string strName in p_objDocument.ItemNames)
            {
                string strHeader = strName.Equals("$MessageID", StringComparison.OrdinalIgnoreCase) ? "Message-ID" : strName;
                if (strHeader == "Message-ID" || strHeader.Equals("Return-Path", StringComparison.OrdinalIgnoreCase) ||
                    strHeader.Equals("Received", StringComparison.OrdinalIgnoreCase) || strHeader.StartsWith("X-", StringComparison.OrdinalIgnoreCase))
                {
                    // One header line per value, so an item with two Received values gives two
                    // Received lines.
                    foreach (string strValue in p_objDocument.GetItemTextList(strName))
                        objHeaders.Append(strHeader).Append(": ").Append(strValue).Append("\r\n");
                }
            }
            return objHeaders.ToString();
        }

        /// <summary>Attachments with their bytes.</summary>
        private ArrayList GetAttachments(NotesDocument p_objDocument, string p_strFolderID)
        {
            ArrayList arrAttachments = new ArrayList();
            foreach (NotesAttachment objFile in p_objDocument.Attachments)
            {
                // Attachments are numbered from 1 in document order; the number is also the last
                // part of the attachment ID.
                int iNumber = arrAttachments.Count + 1;
                Attachment objAttachment = new Attachment();
                objAttachment.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailboxID, p_strFolderID, p_objDocument.UniversalID, iNumber.ToString());
                objAttachment.AttachmentNo = iNumber;
                objAttachment.FileName = objFile.Name;
                objAttachment.FileNameLong = objFile.Name;
                objAttachment.DisplayName = objFile.Name;
                objAttachment.Extension = Path.GetExtension(objFile.Name);
                objAttachment.AsArray = objFile.Content;
                // The size is the length of the bytes read, not a stored size.
                objAttachment.FileSize = objFile.Content.Length;
                arrAttachments.Add(objAttachment);
            }
            return arrAttachments;
        }

        /// <summary>Duplicate contact: its DupContactFields (default FullName, Email1Address) equal an earlier contact's.</summary>
        private bool IsDuplicateContact(ContactItem p_objContact)
        {
            // DupContactFields entries are turned into strings; an empty or absent list falls back
            // to FullName and Email1Address.
            IEnumerable<string> lstFields = (m_objFilter.DupContactFields != null && m_objFilter.DupContactFields.Count > 0)
                ? m_objFilter.DupContactFields.Cast<object>().Select(o => Convert.ToString(o))
                : new[] { "FullName", "Email1Address" };
            List<string> lstValues = new List<string>();
            foreach (string strField in lstFields)
            {
                // Names match ContactItem's public instance properties ignoring case; an unknown
                // name contributes "".
                PropertyInfo objProperty = typeof(ContactItem).GetProperty(strField.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                lstValues.Add(objProperty == null ? string.Empty : (Convert.ToString(objProperty.GetValue(p_objContact, null)) ?? string.Empty).Trim());
            }
            // A contact whose chosen fields are all empty is never a duplicate and is not
            // recorded.
            if (lstValues.All(string.IsNullOrEmpty))
                return false;
            return !m_setContactKeys.Add(string.Join("\u0001", lstValues));
        }
        #endregion

        #region Names and addresses
        /// <summary>The SMTP addresses of a names item, ';' separated; null when it is empty.</summary>
        private string GetAddressList(NotesDocument p_objDocument, string p_strNamesItem, string p_strInternetItem)
        {
            // Names and internet addresses are paired by index; a name past the end of the
            // internet list gets a null held address.
            string[] arrNames = p_objDocument.GetItemTextList(p_strNamesItem);
            string[] arrAddresses = p_strInternetItem == null ? new string[0] : p_objDocument.GetItemTextList(p_strInternetItem);
            List<string> lstAddresses = new List<string>();
            for (int i = 0; i < arrNames.Length; i++)
            {
                // Blank names are skipped but index i still pairs with the same position in the
                // internet list; no addresses gives null.
                if (!string.IsNullOrEmpty(arrNames[i].Trim()))
                    lstAddresses.Add(GetSMTPAddress(arrNames[i], i < arrAddresses.Length ? arrAddresses[i] : null, null, null));
            }
            return lstAddresses.Count == 0 ? null : string.Join(";", lstAddresses);
        }

        /// <summary>
        /// The SMTP address of a Notes name: an internet address stays as it is; else the CSV map's address
        /// (bIsAddCSV: the full, abbreviated or common name as key), else the address built from first and last name in
        /// SMTPFormat at DomainName (bIsSetSMTP), else the internet address the document holds, else the name.
        /// </summary>
        internal string GetSMTPAddress(string p_strNotesName, string p_strHeldAddress, string p_strFirstName, string p_strLastName)
        {
            // An internet address, bare or with a display name, is returned as is and no other
            // rule runs.
            string strName = (p_strNotesName ?? string.Empty).Trim();
            if (IsInternetAddress(strName))
                return strName;

            string strCommonName = GetCommonName(strName);
            if (m_objFilter.bIsAddCSV && m_objFilter.CSVDictionary != null)
            {
                // Type prefixes dropped after the start or a '/': "CN=First Last/OU=Sales/O=Org"
                // gives "First Last/Sales/Org".
                string strAbbreviated = Regex.Replace(strName, @"(^|/)[A-Za-z]+=", "$1");
                // The first matching entry in dictionary order wins; keys are compared ignoring
                // case with the full, abbreviated and common names.
                foreach (KeyValuePair<string, string> objEntry in m_objFilter.CSVDictionary)
                {
                    string strKey = (objEntry.Key ?? string.Empty).Trim();
                    if (strKey.Length > 0 && (strKey.Equals(strName, StringComparison.OrdinalIgnoreCase) || strKey.Equals(strAbbreviated, StringComparison.OrdinalIgnoreCase) ||
                                              strKey.Equals(strCommonName, StringComparison.OrdinalIgnoreCase)))
                        return objEntry.Value.Trim();
                }
            }

            // A leading '@' is dropped, so "@example.com" and "example.com" both give
            // "example.com".
            string strDomain = (m_objFilter.DomainName ?? string.Empty).Trim().TrimStart('@');
            if (m_objFilter.bIsSetSMTP && strDomain.Length > 0 && m_objFilter.SMTPFormat != null)
            {
                string[] arrWords = strCommonName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Parameter names win; otherwise the first and last words of the common name. A
                // one-word common name gives a first name but no last, so no address is built.
                string strFirst = !string.IsNullOrEmpty(p_strFirstName) ? p_strFirstName.Trim() : (arrWords.Length > 1 ? arrWords[0] : strCommonName);
                string strLast = !string.IsNullOrEmpty(p_strLastName) ? p_strLastName.Trim() : (arrWords.Length > 1 ? arrWords[arrWords.Length - 1] : string.Empty);
                if (strFirst.Length > 0 && strLast.Length > 0)
                {
                    string strLocalPart = GetSMTPLocalPart(m_objFilter.SMTPFormat, strFirst, strLast);
                    if (strLocalPart != null)
                        return (strLocalPart + "@" + strDomain).Replace(" ", string.Empty).ToLowerInvariant();
                }
            }

            string strHeld = (p_strHeldAddress ?? string.Empty).Trim();
            // A held address of "." counts as empty; the trimmed name is the last resort.
            return (strHeld.Length > 0 && strHeld != ".") ? strHeld : strName;
        }

        /// <summary>
        /// The part before '@' in one of the eight SMTP address forms (AdvanceSetting's list, in any case), joined from
        /// first and last name; null for another form.
        /// </summary>
        private static string GetSMTPLocalPart(string p_strSMTPFormat, string p_strFirstName, string p_strLastName)
        {
            // The format is compared trimmed and uppercase; FI and LI take one letter, safe
            // because the caller passes only non-empty names.
            switch (p_strSMTPFormat.Trim().ToUpperInvariant())
            {
                case "FIRSTNAME@DOMAINNAME":
                    return p_strFirstName;
                case "LASTNAME@DOMAINNAME":
                    return p_strLastName;
                case "FIRSTNAME.LASTNAME@DOMAINNAME":
                    return p_strFirstName + "." + p_strLastName;
                case "LASTNAME.FIRSTNAME@DOMAINNAME":
                    return p_strLastName + "." + p_strFirstName;
                case "FI.LASTNAME@DOMAINNAME":
                    return p_strFirstName.Substring(0, 1) + "." + p_strLastName;
                case "LASTNAME.FI@DOMAINNAME":
                    return p_strLastName + "." + p_strFirstName.Substring(0, 1);
                case "FIRSTNAME.LI@DOMAINNAME":
                    return p_strFirstName + "." + p_strLastName.Substring(0, 1);
                case "LI.FIRSTNAME@DOMAINNAME":
                    return p_strLastName.Substring(0, 1) + "." + p_strFirstName;
                default:
                    return null;
            }
        }

        /// <summary>True for "jane@acme.com" and "Jane Doe &lt;jane@acme.com&gt;"; false for Notes names ("Jane Doe/Acme@Acme").</summary>
        private static bool IsInternetAddress(string p_strName)
        {
            return !string.IsNullOrEmpty(p_strName) && Regex.IsMatch(p_strName.Trim(), @"^([^<>]*<)?[^\s/@<>]+@[^\s/@<>]+\.[^\s/@<>]+>?$");
        }

        /// <summary>The common name of a Notes name: "CN=Jane Doe/O=Acme", "Jane Doe/Acme" or "Jane Doe/Acme@Acme" give "Jane Doe".</summary>
        private static string GetCommonName(string p_strNotesName)
        {
            string strName = (p_strNotesName ?? string.Empty).Trim();
            // Internet addresses, and names with no '/' and no CN= prefix such as "Sales Team",
            // come back unchanged.
            if (IsInternetAddress(strName) || (strName.IndexOf('/') < 0 && !strName.StartsWith("CN=", StringComparison.OrdinalIgnoreCase)))
                return strName;
            // Keeps the first segment, then drops a leading CN= of any case.
            strName = strName.Split('/')[0];
            return Regex.Replace(strName, "^CN=", string.Empty, RegexOptions.IgnoreCase).Trim();
        }
        #endregion
    }
}
