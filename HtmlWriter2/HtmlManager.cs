/*
 * Exports messaging items (mail, appointments, contacts, journal entries, notes and tasks) by
 * handing each one to one of six per-type converter objects, and is created by the factory at the
 * end with a destination root path. The constructor builds every converter and subscribes to its
 * file-name-changed and drive-full events, and the handlers pass those straight on through the
 * base writer's raise methods. AddFolder rebuilds a backslash-separated source folder path as
 * nested folders under the destination root. AddItem and AddFolderItems pass each CreateParams to
 * Add, which picks the converter by the item's runtime type, may retry a failed save once, and
 * fills an ItemInfo that is then reported as an export success or failure.
 */
using System;
using System.IO;
using log4net;
using System.Diagnostics;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
namespace HtmlWriter2
{
    class HtmlManager : HtmlWriter2
    {
        /// <summary>
        /// Prefix for every log line written by this class, so each message reads as class, then
        /// method, then text.
        /// </summary>
        private string CLASS_NAME = "HtmlManager";
        
        /// <summary>
        /// Logger obtained with an empty name; in this class it is used only by the default branch
        /// of Add, while all other logging goes through Message.ObjLogger.
        /// </summary>
        internal static readonly ILog ObjLogger = LogManager.GetLogger("");

        /// <summary>
        /// One converter per item type, created together in the path constructor and kept for the
        /// life of the instance; the mail converter also supplies the folder-name cleaning and
        /// folder creation used by AddFolder.
        /// </summary>
        private MailToHtml objMailToHtml = null;
        private CalendarToHtml ObjCalendarToHtml = null;
        private ContactsToHtml objConToHtml = null;
        private TaskToHtml objTaskToHtml = null;
        private JournalToHtml objJourToHtml = null;
        private StickyNoteToHtml objNoteToHtml = null;
        /// <summary>
        /// Root folder under which AddFolder builds the mirrored folder tree; it is set only by the
        /// path constructor, and AddFolder calls TrimEnd on it.
        /// </summary>
        private string m_DestinationFolderPath = null;

        /// <summary>
        /// Identity returned by GetWriterID; it is generated once in the path constructor, so each
        /// instance built that way reports its own value.
        /// </summary>
        private System.Guid m_Guid;
        
        public HtmlManager()
        {
            
        }
        /// <summary>
        /// Any exception during setup is logged and not rethrown, so the caller still receives an
        /// object; converters after the failing step are left null.
        /// </summary>
        public HtmlManager(string p_DestPath)
        {
            try
            {
                m_DestinationFolderPath = p_DestPath;
                // Loads log4net settings from the application configuration file; this runs again
                // on every construction.
                log4net.Config.XmlConfigurator.Configure();
                objMailToHtml = new MailToHtml();
                // Each converter gets the same two subscriptions, so events from any item type
                // reach the listeners on this writer.
                objMailToHtml.onExportFileNameChanged += new MailToHtml.ExportFileNameChanged(objMailToHtml_onExportFileNameChanged);
                objMailToHtml.eDriveFullInfo += new MailToHtml.ExportDriveFullInfo(objMailToHtml_eDriveFullInfo);
                
                ObjCalendarToHtml = new CalendarToHtml();
                ObjCalendarToHtml.eDriveFullInfo += new CalendarToHtml.ExportDriveFullInfo(ObjCalendarToHtml_eDriveFullInfo);
                ObjCalendarToHtml.onExportFileNameChanged += new CalendarToHtml.ExportFileNameChanged(ObjCalendarToHtml_onExportFileNameChanged);
                
                objConToHtml = new ContactsToHtml();
                objConToHtml.eDriveFullInfo += new ContactsToHtml.ExportDriveFullInfo(objConToHtml_eDriveFullInfo);
                objConToHtml.onExportFileNameChanged += new ContactsToHtml.ExportFileNameChanged(objConToHtml_onExportFileNameChanged);
                
                objJourToHtml = new JournalToHtml();
                objJourToHtml.eDriveFullInfo += new JournalToHtml.ExportDriveFullInfo(objJourToHtml_eDriveFullInfo);
                objJourToHtml.onExportFileNameChanged += new JournalToHtml.ExportFileNameChanged(objJourToHtml_onExportFileNameChanged);

                objNoteToHtml = new StickyNoteToHtml();
                objNoteToHtml.eDriveFullInfo += new StickyNoteToHtml.ExportDriveFullInfo(objNoteToHtml_eDriveFullInfo);
                objNoteToHtml.onExportFileNameChanged += new StickyNoteToHtml.ExportFileNameChanged(objNoteToHtml_onExportFileNameChanged);
                
                objTaskToHtml = new TaskToHtml();
                objTaskToHtml.eDriveFullInfo += new TaskToHtml.ExportDriveFullInfo(objTaskToHtml_eDriveFullInfo);
                objTaskToHtml.onExportFileNameChanged += new TaskToHtml.ExportFileNameChanged(objTaskToHtml_onExportFileNameChanged);

                // Assigned last, after every converter is wired, so an exception during setup
                // skips it as well.
                m_Guid = System.Guid.NewGuid();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->HTMLManager :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Each of the twelve handlers below does nothing but forward its converter's event to the
        /// base class. The file-name event carries the ExportFileInfo unchanged, and the drive-full
        /// event takes no arguments.
        /// </summary>
        private void objTaskToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        private void objTaskToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }
        private void objNoteToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        private void objNoteToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        private void objJourToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        private void objJourToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }
        private void objConToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        private void objConToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        private void ObjCalendarToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        private void ObjCalendarToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        private void objMailToHtml_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }
        private void objMailToHtml_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        /// <summary>
        /// Returns the isFolderCreated flag from the last CreateFolder call, so the result reflects
        /// only the deepest segment and not whether the earlier segments were created.
        /// </summary>
        public override bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            String FuncName = "AddFolder";
            bool isFolderCreated = false;
            string[] strFolderArray = null;
            string folderpath = null;
            try
            {
                if (p_objFolder == null)
                    Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + Message.ErrMsg_FolderObject_Is_Null);
                else
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(p_objFolder.m_folderPath))
                        {
                            // Leading and trailing backslashes are removed before splitting so
                            // that no empty segment becomes a folder name. For example,
                            // "\Inbox\Work\" splits into "Inbox" and "Work".
                            folderpath = p_objFolder.m_folderPath.Trim('\\');
                            
                            strFolderArray = folderpath.Split('\\');
                            
                            string DestPath = m_DestinationFolderPath; 
                            // For a drive root such as "C:\", TrimEnd leaves "C:", which splits
                            // into one part. The separator is then added back so that the path
                            // stays "C:\" and does not become the drive-relative "C:".
                            DestPath = DestPath.TrimEnd('\\');
                            string[] temPath = DestPath.Split('\\');

                            if (temPath.Length == 1)
                                DestPath = DestPath + Path.DirectorySeparatorChar;

                                // The path returned for each segment becomes the parent for the
                                // next one, so "Inbox" and then "Work" give root\Inbox\Work.
                                for (int count = 0; count < strFolderArray.Length; count++)
                                {
                                    try
                                    {
                                        // Segment names are cleaned before use, so the folder
                                        // created on disk may differ from the source name.
                                        string folderName = objMailToHtml.RemoveInvalidCharsFromFileName(strFolderArray[count]);
                                        DestPath = objMailToHtml.CreateFolder(DestPath, folderName, out isFolderCreated);
                                    }
                                    catch (Exception ex)
                                    {
                                        Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + Message.ErrMsg_FolderCreation_Failed);
                                        // A segment that fails is logged and skipped while
                                        // DestPath keeps its previous value, so the following
                                        // segments are created one level higher than in the
                                        // source.
                                        continue;
                                    }
                                }
                        }
                        else
                            Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + Message.ErrMsg_FolderPath_Is_Null);
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Setting the parameter to null only drops this method's own reference; the
                // caller's Folder object is not affected.
                p_objFolder = null ;
                strFolderArray = null;
                folderpath = null;
            }
            return isFolderCreated;
        }

        /// <summary>
        /// Add runs only when both the params and their generic item are present. Otherwise
        /// ItemCreated stays false, and a failure event is raised with an ItemInfo that has only
        /// ErrorMsg set.
        /// </summary>
        public override bool AddItem(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.Writer.CreateParams p_objParams)
        {
            bool Created = false;
            ItemInfo InfoObj = new ItemInfo();
            bool ItemCreated = false;
            
            try
            {
                if (p_objParams != null && p_objParams.objGenericMsgItem != null)
                    Add(p_objParams, ref ItemCreated, ref Created, ref InfoObj);
                if (ItemCreated)
                {
                    // The event is raised inside the try block, so an exception thrown by a
                    // listener is caught below and logged, and the method then returns the current
                    // ItemCreated value.
                    RaiseOnExportSuccess(InfoObj);
                }
                else
                {
                    InfoObj.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(InfoObj);
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->AddItem :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
                InfoObj = null;
            }
            return ItemCreated;
        }

        /// <summary>
        /// Items without their CreateParams carry no destination: not supported (as in the MSG writer).
        /// </summary>
        public override bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes each item as AddItem does; raises OnExportSuccess / OnExportFailure for each of them.
        /// </summary>
        public override bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.Writer.CreateParams[] p_objParams)
        {
            String FuncName = "AddFolderItems";
            // Starts true and is cleared by any failing item, so the method returns true only when
            // every item is exported. An empty array returns true, and a null array throws on
            // Length, which the outer catch turns into false.
            bool Created = true;
            ItemInfo InfoObj = null;
            bool ItemCreated = false;
            try
            {
                for (int count = 0; count < p_objParams.Length; count++)
                {
                    // A fresh ItemInfo and a reset flag for each item, so one item's result never
                    // leaks into the next item's event.
                    InfoObj = new ItemInfo();
                    ItemCreated = false;
                    try
                    {
                        if (p_objParams[count] != null && p_objParams[count].objGenericMsgItem != null)
                            Add(p_objParams[count], ref ItemCreated, ref Created, ref InfoObj);
                        else
                            Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: Generic item object is null.");
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                    finally
                    {
                        // Placed in the finally block so that exactly one success or failure event
                        // is raised per array element, even when Add throws or the element is
                        // null.
                        if (ItemCreated)
                            RaiseOnExportSuccess(InfoObj);
                        else
                        {
                            Created = false;
                            InfoObj.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(InfoObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Created = false;
                Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
            }
            return Created;
        }

        /// <summary>
        /// Results go back through the ref arguments. itemCreated gives this item's outcome,
        /// created is only ever cleared and never set to true, and f_InfoObj is filled in place for
        /// the caller's event.
        /// </summary>
        private void Add(CreateParams p_Params, ref bool itemCreated, ref bool created, ref ItemInfo f_InfoObj  )
        {
            Mail Mail_Item = null;

            AppointmentItem Appointment_Item = null;

            ContactItem Contact_Item = null;

            TaskItem Task_Item = null;

            JournalItem Journal_Item = null;

            NoteItem Note_Item = null;

            String Destined_Path = null, TempDestinedPath = null;

            bool blnFileNameChanged = false;

            // The flag is captured once and passed to both save attempts in every branch.
            bool isDiskFullCont = this.DiskFullContinue;
            
            // The key is the lower-cased full type name, so only these exact classes match. A
            // derived type or any other class falls to the default branch.
            switch (p_Params.objGenericMsgItem.GetType().ToString().ToLower())
            {
                case "torteza.sysmessagingitems.mail":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            // Builds the path the caller asked for, used as OriginalFilePath; it
                            // stays null unless both folder and file name are given. For example,
                            // "D:\Out\" and "Mail1" give "D:\Out\Mail1" followed by
                            // Message.FileExtension.
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    itemCreated = objMailToHtml.SaveMail(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    // DiskFullContinue is read again after the first attempt, so a change made
                    // during that attempt decides whether a second, identical save is tried; both
                    // attempts still pass the value captured at entry.
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = objMailToHtml.SaveMail(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    // The ItemInfo fields are filled whether or not the save succeeded, so a
                    // failure event still carries the subject, reader ID and paths. SavedFilePath
                    // is whatever the converter's last call put into its out argument.
                    Mail_Item = (Mail)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = Mail_Item.Subject;
                    f_InfoObj.Type = ItemType.Email;
                    // Only the mail branch records the source EML path; the other item types leave
                    // EmlPath unset.
                    f_InfoObj.EmlPath = Mail_Item.m_strEMLFilePath;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    // The reader ID is read through the item's folder and mailbox identifiers;
                    // each branch uses its own ID property for this.
                    f_InfoObj.ReaderID = Mail_Item.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;
                case "torteza.sysmessagingitems.appointmentitem":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    // Same pattern as the mail branch: build the requested path, save, retry once
                    // if DiskFullContinue is set, then copy details into the ItemInfo.
                    itemCreated = ObjCalendarToHtml.SaveCalendar(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = ObjCalendarToHtml.SaveCalendar(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    Appointment_Item = (AppointmentItem)p_Params.objGenericMsgItem;

                    f_InfoObj.Subject = Appointment_Item.Subject;
                    f_InfoObj.Type = ItemType.Calender;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    f_InfoObj.ReaderID = Appointment_Item.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;
                case "torteza.sysmessagingitems.contactitem":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    itemCreated = objConToHtml.SaveContact(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = objConToHtml.SaveContact(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    Contact_Item = (ContactItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = Contact_Item.Subject;
                    f_InfoObj.Type = ItemType.Contact;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    f_InfoObj.ReaderID = Contact_Item.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;
                case "torteza.sysmessagingitems.journalitem":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            // Uses a verbatim "\" literal, which is the same separator the earlier
                            // branches write as "\\".
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + @"\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    // The journal, note and task branches below repeat that pattern with their own
                    // converters.
                    itemCreated = objJourToHtml.SaveJournal(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = objJourToHtml.SaveJournal(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    Journal_Item = (JournalItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = Journal_Item.Subject;
                    f_InfoObj.Type = ItemType.Journal;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    f_InfoObj.ReaderID = Journal_Item.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;

                case "torteza.sysmessagingitems.noteitem":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + @"\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    itemCreated = objNoteToHtml.SaveNote(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = objNoteToHtml.SaveNote(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    Note_Item = (NoteItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = Note_Item.Subject;
                    f_InfoObj.Type = ItemType.StickyNote;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    f_InfoObj.ReaderID = Note_Item.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;

                case "torteza.sysmessagingitems.taskitem":
                    if (p_Params != null && !String.IsNullOrEmpty(p_Params.DestinationFolderPath))
                    {
                        if (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            TempDestinedPath = p_Params.DestinationFolderPath.TrimEnd('\\') + @"\" + p_Params.DestinationFileNameWithoutExtension + Message.FileExtension;
                        }
                    }
                    itemCreated = objTaskToHtml.SaveTask(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated && this.DiskFullContinue)
                        itemCreated = objTaskToHtml.SaveTask(p_Params, out Destined_Path, out blnFileNameChanged, isDiskFullCont);
                    if (!itemCreated)
                    {
                        created = false;
                    }
                    Task_Item = (TaskItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = Task_Item.Subject;
                    f_InfoObj.Type = ItemType.Task;
                    f_InfoObj.SavedFilePath = Destined_Path;
                    f_InfoObj.ReaderID = Task_Item.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = blnFileNameChanged;
                    f_InfoObj.OriginalFilePath = TempDestinedPath;
                    break;



                default:
                    // Both flags are cleared, and nothing else in ItemInfo is set, so an
                    // unrecognised item produces a failure event with only the error message
                    // filled.
                    itemCreated = false;
                    created = false;
                    // The message is written as literal text, not read from Message.
                    ObjLogger.Error(CLASS_NAME + "->Add :: ErrMsg_Invalid_GenericItem");
                    break;
            }
        }

        /// <summary>
        /// Lets callers tell writer instances apart by the GUID set during construction.
        /// </summary>
        public override Guid GetWriterID()
        {
            return m_Guid;
        }

        /// <summary>
        /// Releases nothing: the converters and their event subscriptions stay in place until the
        /// object itself is collected.
        /// </summary>
        public override void Release()
        {
            return;
        }
    }
    /// <summary>
    /// Creates writers through the IWriterFactory contract, using the path from the create
    /// parameters as the destination root for folder creation.
    /// </summary>
    public class HTMLWriter2Factory : TORTEZA.Writer.IWriterFactory
    {
        public const string CLASS_NAME = "HTMLWriter2Factory";
        public override TORTEZA.Writer.IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            String FuncName = "CreateInstance";
            HtmlWriter2 HtmlManagerObj = null;
            try
            {
                // If construction throws, the error is logged and null is returned. Because the
                // constructor catches its own setup errors, the usual outcome is an instance, even
                // if some of its setup failed.
                HtmlManagerObj = new HtmlManager(p_objCreateParam.p_strPath);
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error(CLASS_NAME + "->" + FuncName + " :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Only this method's reference is cleared; the caller's parameter object is
                // unchanged.
                p_objCreateParam = null;
            }
            return HtmlManagerObj;
        }
    }
}
