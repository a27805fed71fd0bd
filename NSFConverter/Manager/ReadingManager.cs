/*
 * Reads a list of NSF files through readers made by NSFFactory and passes on what they find as
 * this class's own events. ReaderObject builds one ScanParams from the static FilterControl flags
 * and the user's NSFFilterOption (through SetDateFilter). It then creates a reader for each path
 * in FilterControl.arrFileList, hooks the reader's events with RegisterCommonCntrlEvents and calls
 * Scan. Each private handler forwards its item to the matching public event when that event has
 * subscribers, and logs any exception instead of letting it escape. Failed files set
 * m_IsReadFailed; StopReader asks the current reader to stop, and FilterControl.Stopflag ends the
 * file loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using log4net;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using TORTEZA.NSFReader;

namespace NSFConverter.Manager
{
    /// <summary>
    /// Holds the reader of the file being scanned and relays its callbacks, so subscribers attach
    /// once here rather than to each new reader.
    /// </summary>
    class ReadingManager
    {
        #region Global variables
        TORTEZA.MailExaminerCommon.ScanParams m_ObjScanParam = null;
        string m_DestinationPath = "";
        /// <summary>
        /// Set by the constructor and again by ReaderObject; inside the file loop the create
        /// parameters point at the temporary EML path instead.
        /// </summary>
        string m_AddMailsDestPath = "";
        /// <summary>
        /// Shared by every instance; each catch block in this class writes the exception message
        /// and then its stack trace here.
        /// </summary>
        public static log4net.ILog m_objLogFile = LogManager.GetLogger(" ReadingManager");
        /// <summary>
        /// Reader for the file now being processed. It is set to null before each new reader is
        /// created and after each successful scan, so it is not always set when StopReader runs.
        /// </summary>
        private TORTEZA.Reader.Reader2.IReader2 m_objIReader = null;
        /// <summary>
        /// Built once per ReaderObject call and reused unchanged for every file in the list.
        /// </summary>
        private TORTEZA.MailExaminerCommon.ScanParams m_objGetScanParams = null;
        public CreateParam obj_param = null;
        private bool m_isDemover = false;
        /// <summary>Set when an NSF file of the list could not be read.</summary>
        public bool m_IsReadFailed = false;
        #endregion

        #region Delegates

        /// <summary>
        /// The mail item reaches subscribers untyped, just as the reader delivered it.
        /// </summary>
        public delegate void event_Mail(object p_obj);
        public event event_Mail EventForMail;

        public delegate void event_Contacts(ContactItem p_objContact);
        public event event_Contacts EventForContacts;

        public delegate void event_Calendars(AppointmentItem p_objAppointment);
        public event event_Calendars EventForCalendars;

        public delegate void event_Tasks(TaskItem p_objTask);
        public event event_Tasks EventForTask;

        public delegate void event_Journal(JournalItem p_objJournal);
        public event event_Journal EventForJournal;

        public delegate void event_Folder(object p_obj);
        public event event_Folder EventForFolder;

        public delegate void event_Mailbox(object p_obj);
        public event event_Mailbox EventForMailbox;

        public delegate void event_FolderCompletion(ClsFolderCompletion p_ClsFolderCompletion);
        public event event_FolderCompletion EventFolderCompletion;

        /// <summary>
        /// Carries the reader's percentage unchanged; no scaling or clamping is done here.
        /// </summary>
        public delegate void UIProgressBar(int p_iPercentatge);
        public event UIProgressBar UpdateUIProgressbar;

        /// <summary>
        /// Raised after each file whose scan returns true, so a list of three good files raises it
        /// three times.
        /// </summary>
        public delegate void Scanning();
        public event Scanning ScanCompletion;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves both paths as empty strings; ReaderObject sets the destination it needs itself.
        /// </summary>
        public ReadingManager()
        {

        }

        /// <summary>
        /// """Constructor"""
        /// Purpose : initialise the destination path
        /// Parameters : destination path and file path
        /// """
        /// </summary>
        public ReadingManager(string p_DestinationPath, string p_FilePath)
        {
            try
            {
                // The chained assignment gives both fields the same path.
                m_AddMailsDestPath = m_DestinationPath = p_DestinationPath;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager class : ReadingManager() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// """SetDateFilter"""
        /// Purpose 		  :		To set the date filter by various option.
        /// </summary>
        /// <param name="p_objFilterOption">User input for the filter.</param>
        /// <param name="m_objGetScanParams">Scan parameters</param>
        public void SetDateFilter(NSFFilterOption p_objFilterOption, ref ScanParams m_objGetScanParams)
        {
            // Needs m_objGetParams and its ObjectFilter to exist already, as ReaderObject ensures.
            // Otherwise the NullReferenceException is caught and logged, and the settings copied
            // before the failing line stay in place. The parameter hides the field of the same
            // name; only its members change, so the caller keeps the same object.
            try
            {

                // "Filters for Mails"
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsEmailFilter = p_objFilterOption.EmailDateFilter;
                // From and To dates are copied whether or not bIsEmailFilter is on; the same holds
                // for each item type below.
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateMailFrom = p_objFilterOption.Email_CreatedOn_From;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateMailTo = p_objFilterOption.Email_CreatedOn_To;

                //"Filters for Calendar"
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsCalFilter = p_objFilterOption.CalendarDateFilter;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateCalFrom = p_objFilterOption.Calendar_CreatedOn_From;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateCalTo = p_objFilterOption.Calendar_CreatedOn_To;

                // 'Filters for Journal"
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsJournalFilter = p_objFilterOption.JournalDateFilter;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjJournalFrom = p_objFilterOption.Journal_CreatedOn_From;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjJournalTo = p_objFilterOption.Journal_CreatedOn_To;

                // 'Filters for Task
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsTaskFilter = p_objFilterOption.ToDoDateFilter;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateTaskFrom = p_objFilterOption.ToDo_CreatedOn_From;
                m_objGetScanParams.m_objGetParams.ObjectFilter.ObjDateTaskTo = p_objFilterOption.ToDo_CreatedOn_To;

                // FOR Avoiding Duplicate Contacts
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsExcludeDupContacts = p_objFilterOption.IsExcludDupContacts;
                // The duplicate-contact fields are only handed to the reader here; this class does
                // no duplicate checking itself.
                m_objGetScanParams.m_objGetParams.ObjectFilter.DupContactFields = p_objFilterOption.DupContactFields;

                // For maintaining formatting of HTML body
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsHTML = p_objFilterOption.IsHTMLFormatting;

                // For getting mail's Internet Header
                m_objGetScanParams.m_objGetParams.ObjectFilter.bInternetHeader = p_objFilterOption.IsInternetHeader;
                // Copies the option into static state as well, so code that reads FilterControl
                // sees the same value.
                FilterControl.InternetHeader = p_objFilterOption.IsInternetHeader;

                // Filters DOCLinkOption
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsDockLink = p_objFilterOption.IsDocLink;
                // Only the static flag records hierarchy; nothing is written to ObjectFilter for
                // it.
                FilterControl.MaintainHierarchy = p_objFilterOption.MaintainFolderHierarchy;
                // The global AllDocFlag overrides the user's choice. It writes back into the
                // caller's NSFFilterOption object, so IsAllDocuments stays true there after this
                // call.
                if (FilterControl.AllDocFlag)
                {
                    p_objFilterOption.IsAllDocuments = true;
                }

                // Filters for getting DOC or not
                m_objGetScanParams.m_objGetParams.ObjectFilter.bAllDocument = p_objFilterOption.IsAllDocuments;

                // For removing encryption
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsEncryption = p_objFilterOption.IsRemoveEncryption;

                // For check SMTP and domain
                m_objGetScanParams.m_objGetParams.ObjectFilter.DomainName = p_objFilterOption.DomainName;
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsSetSMTP = p_objFilterOption.IsSetSMTPManually;
                m_objGetScanParams.m_objGetParams.ObjectFilter.SMTPFormat = p_objFilterOption.SMTPAddressForm;

                // for CSV
                m_objGetScanParams.m_objGetParams.ObjectFilter.bIsAddCSV = p_objFilterOption.IsAddCSV;
                // The CSV path and dictionary come from static MessageClass state, not from the
                // filter option; only the on/off switch comes from the user.
                m_objGetScanParams.m_objGetParams.ObjectFilter.CSVFilePath = MessageClass.strCSVFilePath;
                m_objGetScanParams.m_objGetParams.ObjectFilter.CSVDictionary = MessageClass.CSVDictionary;
               
                // The static flag is only ever set to true here, never cleared. Once one run
                // removes encryption, the flag stays set for later calls.
                if (m_objGetScanParams.m_objGetParams.ObjectFilter.bIsEncryption)
                {
                    FilterControl.RemoveEncryptionFlag = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager class : SetDareFilter() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// \xxx  ReaderObject  \xxx
        /// Purpose : read all the NSF files in the file list and scan their items
        /// Parameters : filter option, destination folder path and temporary EML path
        /// </summary>
        public void ReaderObject(NSFFilterOption p_objFilterOption, string p_DestinationFolderPath, string p_TmpEmlPath)
        {
            //Set Factory option for Create the reader object
            NSFCreateParam objNSFCreateParam = null;
            // A new factory is made for every file inside the loop; this variable only keeps the
            // latest one.
            NSFFactory objNSFFact = null;
            try
            {
                // Cleared at the start so that a stop left over from an earlier run does not end
                // this run before its first file.
                FilterControl.Stopflag = false;
                objNSFCreateParam = new NSFCreateParam();
                objNSFCreateParam.m_IsDemoVersion = MessageClass.IsDemoversion;

                //Folder Path for Destination Where Mails to be stored
                m_AddMailsDestPath = p_DestinationFolderPath;

                // This first ScanParams only carries the item-type list; it is replaced below by
                // one built from that list.
                m_objGetScanParams = new ScanParams();               
                // Folder Path for Destination Where Mails to be stored
                objNSFCreateParam.m_strDestinationPath = m_AddMailsDestPath;

                objNSFCreateParam.m_IsDemoVersion = MessageClass.IsDemoversion;

                // Setting the filters 
                m_objGetScanParams.m_ObjScanObjectList = new CheckItemType();
                // Item types to scan come from static FilterControl flags, not from
                // p_objFilterOption.
                m_objGetScanParams.m_ObjScanObjectList.bChkDoc = FilterControl.AllDoc;
                m_objGetScanParams.m_ObjScanObjectList.bCkhCalendar = FilterControl.Calender;
                m_objGetScanParams.m_ObjScanObjectList.bCkhContact = FilterControl.Contacts;
                m_objGetScanParams.m_ObjScanObjectList.bCkhJournal = FilterControl.Journal;
                m_objGetScanParams.m_ObjScanObjectList.bCkhMail = FilterControl.mails;
                m_objGetScanParams.m_ObjScanObjectList.bCkhTask = FilterControl.Task;

                // Rebuilds the scan parameters around the list filled above; the earlier object is
                // dropped but its CheckItemType is carried over.
                m_objGetScanParams = new ScanParams(ScanType.Mailbox, 1, Mode.Live, m_objGetScanParams.m_ObjScanObjectList);
                m_objGetScanParams.m_objScanType = ScanType.Mailbox;
                // GetParams and FilterOption must exist before SetDateFilter runs, since it writes
                // straight into them.
                m_objGetScanParams.m_objGetParams = new GetParams();
                m_objGetScanParams.m_objGetParams.ObjectFilter = new FilterOption();
                m_objGetScanParams.m_objGetParams.EnumMode = Mode.Export;

                // Setting date filter
                SetDateFilter(p_objFilterOption, ref m_objGetScanParams);
                // Start reading all the mail item one by one 
                foreach (string strNsfFile in FilterControl.arrFileList)
                {
                    // The try is per file, so an exception on one NSF file marks the read as
                    // failed and the loop moves on to the next path.
                    try
                    {
                        //for NSF files
                        objNSFFact = new NSFFactory();
                        // The same create-parameter object is reused for every file; only the
                        // destination and source paths are set again each time.
                        objNSFCreateParam.m_strDestinationPath = p_TmpEmlPath;

                        objNSFCreateParam.m_strSourcePath = strNsfFile;
                        // creating the object
                        m_objIReader = null;
                        // The string argument is passed to the factory as it stands.
                        m_objIReader = objNSFFact.CreateInstance(objNSFCreateParam, "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}");
                        // The stop flag is checked after the reader is created but before Scan.
                        // Breaking here skips this file and all the remaining ones, and the new
                        // reader stays in m_objIReader unscanned.
                        if (FilterControl.Stopflag)
                        {
                            break;
                        }
                        // When the factory returns null, the file is skipped without setting
                        // m_IsReadFailed.
                        if (null != m_objIReader)
                        {
                            // Register the events for items that are found
                            RegisterCommonCntrlEvents(m_objIReader);

                            // Start scanning
                            FilterControl.ScanComplete = m_objIReader.Scan(m_objGetScanParams);
                            if (FilterControl.ScanComplete)
                            {
                                if (ScanCompletion != null)
                                    ScanCompletion();
                                try
                                {
                                    // The reference is dropped only after a successful scan; a
                                    // later StopReader call then reaches null and only logs.
                                    m_objIReader = null;
                                    // A folder with this name under the startup path is deleted
                                    // recursively after each successful file. A failed delete is
                                    // logged but does not mark the read as failed.
                                    if (Directory.Exists(Path.Combine(Application.StartupPath, "EncryptFolderName")))
                                    {
                                        Directory.Delete(Path.Combine(Application.StartupPath, "EncryptFolderName"), true);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error("ReadingManager class : ReaderObject()(inner catch block) : " + ex.Message);
                                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);

                                }
                            }
                            else
                                m_IsReadFailed = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the factory, from Scan or from event subscribers that
                        // reach here mark the whole run as failed, even if other files succeed.
                        m_IsReadFailed = true;
                        m_objLogFile.Error("ReadingManager class : ReaderObject() : " + ex.Message);
                        m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only by failures outside the per-file loop, such as building the scan
                // parameters; no file is read in that case.
                m_IsReadFailed = true;
                m_objLogFile.Error("ReadingManager class : CreateFactoryObject() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// \xxx  StopReader  \xxx
        /// Purpose : To stop reading any file at the time reading
        /// Parameters : none
        /// </summary>
        public void StopReader()
        {
            try
            {
                // Acts only on the reader held in m_objIReader. Between files or after a
                // successful scan that field is null, and the resulting exception is logged. To
                // stop the file loop itself, FilterControl.Stopflag must be set.
                m_objIReader.StopProcess();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager class : StopReader() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// \xxx  RegisterCommonCntrlEvents  \xxx
        /// Purpose : Register all events 
        /// Parameters : IReader2
        /// </summary>
        public void RegisterCommonCntrlEvents(IReader2 p_IReaderObj)
        {
            try
            {
                // A null reader is ignored without logging.
                if (!(null == p_IReaderObj))
                {
                    // Removing first makes repeated calls safe: removing a handler that is not
                    // attached does nothing, so each handler ends up attached exactly once on a
                    // given reader.
                    p_IReaderObj.eGetMailbox -= new MailboxFound(p_IReaderObj_eGetMailbox);
                    p_IReaderObj.eGetMailbox += new MailboxFound(p_IReaderObj_eGetMailbox);

                    p_IReaderObj.eGetMail -= new MailFound(p_IReaderObj_eGetMail);
                    p_IReaderObj.eGetMail += new MailFound(p_IReaderObj_eGetMail);

                    p_IReaderObj.eventCalendarFound -= new CalendarFound(p_IReaderObj_eventCalendarFound);
                    p_IReaderObj.eventCalendarFound += new CalendarFound(p_IReaderObj_eventCalendarFound);

                    p_IReaderObj.eGetFolder -= new FolderFound(p_IReaderObj_eGetFolder);
                    p_IReaderObj.eGetFolder += new FolderFound(p_IReaderObj_eGetFolder);

                    p_IReaderObj.eventContactFound -= new ContactFound(p_IReaderObj_eventContactFound);
                    p_IReaderObj.eventContactFound += new ContactFound(p_IReaderObj_eventContactFound);

                    p_IReaderObj.eventJournalFound -= new JournalFound(p_IReaderObj_eventJournalFound);
                    p_IReaderObj.eventJournalFound += new JournalFound(p_IReaderObj_eventJournalFound);

                    p_IReaderObj.eventTaskFound -= new TaskFound(p_IReaderObj_eventTaskFound);
                    p_IReaderObj.eventTaskFound += new TaskFound(p_IReaderObj_eventTaskFound);

                    // Progress and folder-completion callbacks are wired the same way as item
                    // callbacks, so a reader reports all of them through this class.
                    p_IReaderObj.eGetPercentage -= new UpdatePercentage(p_IReaderObj_eGetPercentage);
                    p_IReaderObj.eGetPercentage += new UpdatePercentage(p_IReaderObj_eGetPercentage);

                    p_IReaderObj.eFolderItemsCompletion -= new FolderItemsCompletion(p_IReaderObj_eFolderItemsCompletion);
                    p_IReaderObj.eFolderItemsCompletion += new FolderItemsCompletion(p_IReaderObj_eFolderItemsCompletion);

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> RegisterCommonCntrlEvents : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Every handler below follows this pattern: forward the argument to the matching public
        /// event if it has subscribers, and catch and log any exception a subscriber throws, so it
        /// never returns into the reader's scan.
        /// </summary>
        private void p_IReaderObj_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            try
            {
                if (EventFolderCompletion != null)
                    EventFolderCompletion(p_ClsFolderCompletion);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eventFoldercompletion : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Journal items are passed on typed as JournalItem.
        /// </summary>
        private void p_IReaderObj_eventJournalFound(JournalItem p_objJournal)
        {
            try
            {
                if (EventForJournal != null)
                    EventForJournal(p_objJournal);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eventJournalFound : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the reader's percentage as UpdateUIProgressbar; a subscriber that updates a
        /// form is called on whatever thread raised the reader's event.
        /// </summary>
        private void p_IReaderObj_eGetPercentage(int p_iPercentatge)
        {
            try
            {
                if (UpdateUIProgressbar != null)
                    UpdateUIProgressbar(p_iPercentatge);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eGetPercentage : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Task items pass through unchanged to EventForTask.
        /// </summary>
        private void p_IReaderObj_eventTaskFound(TaskItem p_objTask)
        {
            try
            {
                if (EventForTask != null)
                    EventForTask(p_objTask);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eventTaskFound : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Contacts arrive after the reader has applied the duplicate-contact settings from
        /// SetDateFilter.
        /// </summary>
        private void p_IReaderObj_eventContactFound(ContactItem p_objContact)
        {
            try
            {
                if (EventForContacts != null)
                    EventForContacts(p_objContact);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eventContactFound : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Folder objects are forwarded untyped, as the reader delivers them.
        /// </summary>
        private void p_IReaderObj_eGetFolder(object p_obj)
        {
            try
            {
                if (EventForFolder != null)
                    EventForFolder(p_obj);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eGetFolder : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appointments are forwarded to EventForCalendars without any checks.
        /// </summary>
        private void p_IReaderObj_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            try
            {
                if (EventForCalendars != null)
                    EventForCalendars(p_objAppointment);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eventCalendarFound : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mail objects go to EventForMail untyped; subscribers must cast them themselves.
        /// </summary>
        private void p_IReaderObj_eGetMail(object p_obj)
        {
            try
            {
                if (EventForMail != null)
                    EventForMail(p_obj);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eGetMail : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mailbox objects are forwarded untyped to EventForMailbox.
        /// </summary>
        private void p_IReaderObj_eGetMailbox(object p_obj)
        {
            try
            {
                if (EventForMailbox != null)
                    EventForMailbox(p_obj);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadingManager -> p_IReaderObj_eGetMailbox : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
    }
}
