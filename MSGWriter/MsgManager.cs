/*
 * Exports mailbox items to MSG files under a destination folder by picking a type-specific
 * converter for each item, and reports every outcome through the base writer's events. The
 * constructor builds one converter per item kind plus a Methods helper, and subscribes to their
 * drive-full events and the mail converter's long-path event so they can be relayed to the base
 * class Raise methods. AddFolder recreates a source folder path beneath the destination. AddItem
 * and AddFolderItems route each CreateParams through Add, which dispatches on the item's runtime
 * type, saves the item, optionally retries once, and fills the ItemInfo passed to the success or
 * failure event.
 */
namespace MSGWriter
{
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer;
    using log4net.Config;
    using System;
    using System.Runtime.CompilerServices;

    internal class MSGManager : MSGWriter
    {
        /// <summary>
        /// Helper that AddFolder uses to sanitize folder names and create directories. Its
        /// drive-full event is relayed just like the converters'.
        /// </summary>
        private Methods m_objMethods = null;
        private MailToMSGConverter m_objMailToMSGConverter = null;
        private CalendarToMSGConverter m_objCalendarToMSGConverter = null;
        private ContactToMSGConverter m_ContactToMSGConverter = null;
        private JournalToMSGConverter m_JournalToMSGConverter = null;
        private TaskToMSGConverter m_TaskToMSGConverter = null;
        private StickyNoteToMSGConverter m_StickyNoteToMSGConverter = null;
        /// <summary>
        /// Root under which AddFolder builds folders. It is set only by the constructor.
        /// </summary>
        private string m_DestinationFolderPath = null;
        /// <summary>
        /// Per-instance identity returned by GetWriterID. It stays Guid.Empty if construction fails
        /// before the NewGuid line.
        /// </summary>
        private Guid m_guid = Guid.Empty;

        /// <summary>
        /// All setup runs inside one try block. Any failure, including the exception thrown when
        /// the license check fails, is logged and not rethrown, so the object is still constructed.
        /// Fields assigned after a failing step remain null. Each converter is created before its
        /// events are wired.
        /// </summary>
        public MSGManager(string DestinationFolderPath)
        {
            try
            {
                // Configures log4net from the application configuration file before the rest of
                // the setup runs.
                XmlConfigurator.Configure();
                this.m_DestinationFolderPath = DestinationFolderPath;
                m_objMethods = new Methods();
                this.m_objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(this.m_objMethods_eDriveFullInfo);
                this.m_objMailToMSGConverter = new MailToMSGConverter();
                this.m_objMailToMSGConverter.eDriveFullInfo += new MailToMSGConverter.ExportDriveFullInfo(this.m_objMailToMSGConverter_eDriveFullInfo);
                this.m_objMailToMSGConverter.eOnLongPathToExport += new MailToMSGConverter.ExportFileNameChanged(this.m_objMailToMSGConverter_eOnLongPathToExport);
                this.m_objCalendarToMSGConverter = new CalendarToMSGConverter();
                this.m_objCalendarToMSGConverter.eDriveFullInfo += new CalendarToMSGConverter.ExportDriveFullInfo(this.m_objCalendarToMSGConverter_eDriveFullInfo);
                this.m_ContactToMSGConverter = new ContactToMSGConverter();
                this.m_ContactToMSGConverter.eDriveFullInfo += new ContactToMSGConverter.ExportDriveFullInfo(this.m_ContactToMSGConverter_eDriveFullInfo);
                this.m_JournalToMSGConverter = new JournalToMSGConverter();
                this.m_JournalToMSGConverter.eDriveFullInfo += new JournalToMSGConverter.ExportDriveFullInfo(this.m_JournalToMSGConverter_eDriveFullInfo);
                this.m_TaskToMSGConverter = new TaskToMSGConverter();
                this.m_TaskToMSGConverter.eDriveFullInfo += new TaskToMSGConverter.ExportDriveFullInfo(this.m_TaskToMSGConverter_eDriveFullInfo);
                this.m_StickyNoteToMSGConverter = new StickyNoteToMSGConverter();
                this.m_StickyNoteToMSGConverter.eDriveFullInfo += new StickyNoteToMSGConverter.ExportDriveFullInfo(this.m_StickyNoteToMSGConverter_eDriveFullInfo);
                this.m_guid = Guid.NewGuid();
                // The license check runs after every field is assigned. A failing check throws
                // into the catch below, which logs it, so the writer remains fully wired.
                if (!ValidateLic_MailBee())
                    throw new Exception();
            }            
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->MSGManager :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false both when the check reports an invalid license and when the check throws.
        /// An exception is logged here rather than propagated.
        /// </summary>
        private bool ValidateLic_MailBee()
	    {
            FileProtection objfileprotection = new FileProtection();
            bool IsValid = false;
            try
            {
                IsValid = objfileprotection.IsValidMailBeeLicense(null);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager ===>  ValidateLic  :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return IsValid;
	    }

        /// <summary>
        /// Relays the mail converter's long-path notification to onExportFileNameChanged
        /// subscribers. A subscriber exception is logged here and does not return into the
        /// converter.
        /// </summary>
        private void m_objMailToMSGConverter_eOnLongPathToExport(ExportFileInfo p_objEptFileInfo)
        {
            try
            {
                RaiseOnFileNameChanged(p_objEptFileInfo);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objMailToMSGConverter_eOnLongPathToExport :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each converter's drive-full handler relays to OnExportDriveFull and logs any subscriber
        /// exception instead of letting it reach the converter.
        /// </summary>
        private void m_StickyNoteToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_StickyNoteToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void m_TaskToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager-> m_TaskToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void m_JournalToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_JournalToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void m_ContactToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_ContactToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void m_objCalendarToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objCalendarToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the converter handlers, this one has no try/catch, so a subscriber exception
        /// raised while Methods reports a full drive propagates back into Methods.
        /// </summary>
        private void m_objMethods_eDriveFullInfo()
        {
            this.RaiseOnExportDriveFull();
        }

        private void m_objMailToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objMailToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recreates the folder's path, one level at a time, under m_DestinationFolderPath. The
        /// returned flag is whatever the last CreateFolder call reported. It stays false for a null
        /// folder, an empty path, or an exception before the loop, and each of these is logged
        /// rather than thrown.
        /// </summary>
        public override bool AddFolder(Folder p_objFolder)
        {
            String fnName = "AddFolder";
            bool blStatus = false;
            String f_strPstWriter = "";
            string[] f_Array = null;
            string f_strFolderPath = null;
            try
            {
                if (p_objFolder != null)
                {
                    String f_strDestination;
                    String[] f_TempArray;
                    int f_Ifr;
                    String f_FolderName;
                    try
                    {
                        if (!String.IsNullOrEmpty(p_objFolder.m_folderPath))
                        {
                            // Example: the path "\Inbox\Projects\" trims to "Inbox\Projects" and
                            // splits into "Inbox" and "Projects". Without the trim, empty leading
                            // and trailing segments would reach CreateFolder.
                            f_strFolderPath = p_objFolder.m_folderPath.Trim('\\');
                            f_Array = f_strFolderPath.Split('\\');
                            f_strDestination = this.m_DestinationFolderPath;
                            f_TempArray = this.m_DestinationFolderPath.Split('\\');
                            // A drive root such as "C:\" splits into exactly two parts, "C:" and
                            // "", so its trailing backslash is kept. Any other destination, such
                            // as "D:\Export\" (three parts), has its trailing backslashes removed.
                            // A null destination throws here and is logged by the enclosing catch.
                            if (f_TempArray.Length != 2)
                            {
                                f_strDestination = f_strDestination.TrimEnd('\\');
                            }
                            // Each CreateFolder result becomes the parent for the next sanitized
                            // segment, so "Inbox" then "Projects" produce
                            // destination\Inbox\Projects. A segment that throws is logged and
                            // skipped, and later segments are created under the last destination
                            // returned.
                            for (f_Ifr = 0; f_Ifr < f_Array.Length; f_Ifr++)
                            {
                                try
                                {
                                    f_FolderName = m_objMethods.RemoveInvalidCharsFromFileName(f_Array[f_Ifr]);
                                    f_strDestination = this.m_objMethods.CreateFolder(f_strDestination, f_FolderName, out blStatus);
                                }
                                catch (Exception ex)
                                {
                                    MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + MessageClass.ErrMsg_FolderCreation_Failed);
                                }
                            }
                            f_TempArray = null;
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + MessageClass.ErrMsg_FolderPath_Is_Null);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + ex.Message);
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + MessageClass.ErrMsg_FoderObject_Is_Null);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                p_objFolder = null;
                f_Array = null;
                f_strFolderPath = null;
            }
            return blStatus;
        }

        /// <summary>
        /// Only the CreateParams overload is supported for bulk writes; this overload always throws
        /// NotSupportedException.
        /// </summary>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes one item via Add and raises either OnExportSuccess or OnExportFailure with the
        /// filled ItemInfo. The return value is itemCreated; blStatus is passed to Add but not read
        /// afterwards. If Add throws, the error is logged, neither event is raised, and the return
        /// value is whatever itemCreated held at that point.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_Params)
        {
            bool blStatus = false;
            ItemInfo f_InfoObj = new ItemInfo();
            bool itemCreated =false;
            try
            {
                Add(p_Params, ref itemCreated, ref blStatus,ref f_InfoObj);
                if (itemCreated)
                {
                    RaiseOnExportSuccess(f_InfoObj);
                }
                else
                {
                    // Failure events from this method carry this fixed message. The converter's
                    // own output is already in SavedFilePath.
                    f_InfoObj.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(f_InfoObj);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->AddItem :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                p_objFolder = null;
                p_Params = null;
                f_InfoObj = null;
            }
            return itemCreated;
        }

        /// <summary>
        /// Writes each parameter set in order and raises one success or failure event per entry,
        /// even when the entry throws, because the event is raised in the per-item finally.
        /// blStatus starts true and Add sets it false on a failed save, so the result is true only
        /// if no save failed. Entries with a null item are reported as failures but do not clear
        /// it. A null array throws on Length, is caught below, and yields false.
        /// </summary>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_Params)
        {
            String fnName = "AddFolderItems";
            String f_Error = String.Empty;
            bool blStatus = true;
            ItemInfo f_InfoObj = null;
            bool itemCreated = false;
            try
            {
                for (int i = 0; i < p_Params.Length; i++)
                {
                    try
                    {
                        // A fresh ItemInfo and a reset flag for each entry keep one item's result
                        // from leaking into the next entry's event.
                        f_InfoObj = new ItemInfo();
                        itemCreated = false;
                        if (p_Params[i].objGenericMsgItem != null)
                        {
                            Add(p_Params[i], ref itemCreated, ref blStatus,ref f_InfoObj);
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + ex.Message);
                        MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                    finally
                    {
                        if (itemCreated)
                        {
                            RaiseOnExportSuccess(f_InfoObj);
                        }
                        else
                        {
                            f_InfoObj.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(f_InfoObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                blStatus = false;
                MessageClass.ObjLogger.Error("MSGManager->" + fnName + " :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_Params = null;
            }
            return blStatus;
        }
        
        /// <summary>
        /// Selects the converter from the item's exact runtime type name, lower-cased, so a
        /// subclass of a listed type falls through to default. For each kind it saves once, then
        /// saves again with the same arguments if the first save failed and DiskFullContinue is
        /// true. It sets created to false only on final failure, then copies the subject, type,
        /// saved path (the converter's message output) and reader ID into f_InfoObj. itemCreated is
        /// assigned on every path, while created is only ever set to false.
        /// </summary>
        private void Add(CreateParams p_Params,ref bool itemCreated, ref bool created,ref ItemInfo f_InfoObj)
        {
            Mail objMail = null;
            JournalItem objjournal = null;
            ContactItem objcontact = null;
            TaskItem objtask = null;
            AppointmentItem objappointment = null;
            NoteItem objnote = null;
            // Captured once and passed to every save call, including the retry. The retry
            // condition re-reads DiskFullContinue, so a change made during the first save decides
            // whether a retry happens but not the value passed to it.
            bool diskFull=DiskFullContinue;
            String message;
            switch (p_Params.objGenericMsgItem.GetType().ToString().ToLower())
            {                
                case "torteza.sysmessagingitems.mail":
                    {
                        string strOriginalDestinationPath = null;
                        if (p_Params != null && (!string.IsNullOrEmpty(p_Params.DestinationFolderPath)) && (!string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension)))
                        {
                            // Example: folder "C:\Out\" and name "Report" give "C:\Out\Report"
                            // followed by MessageClass.FileExtension. TrimEnd ensures exactly one
                            // separator. The result is stored as OriginalFilePath next to the
                            // FileNameChanged flag.
                            strOriginalDestinationPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + MessageClass.FileExtension; //original file Name and path
                        }
                        bool blnFileNameChanged;
                        itemCreated = m_objMailToMSGConverter.SaveMail(p_Params, out message, out blnFileNameChanged, diskFull);
                        // The nested ifs allow at most one retry, and only when the first save
                        // failed while DiskFullContinue is set.
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = m_objMailToMSGConverter.SaveMail(p_Params, out message, out blnFileNameChanged, diskFull);
                        if (!itemCreated) { created = false; }
                        // The item fields are filled whether or not the save succeeded, so a
                        // failure event still identifies the item. The reader ID comes from the
                        // chain of mail ID, folder ID and mailbox ID.
                        objMail = (Mail)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objMail.Subject;
                        f_InfoObj.Type = ItemType.Email;
                        f_InfoObj.EmlPath = objMail.m_strEMLFilePath;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        f_InfoObj.FileNameChanged = blnFileNameChanged;
                        f_InfoObj.OriginalFilePath = strOriginalDestinationPath;
                        break;
                    }
                // The remaining kinds follow the same save, retry and fill steps but set no
                // EmlPath, FileNameChanged or OriginalFilePath.
                case "torteza.sysmessagingitems.contactitem":
                    {
                        itemCreated = this.m_ContactToMSGConverter.SaveContact(p_Params, out message, diskFull);
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = this.m_ContactToMSGConverter.SaveContact(p_Params, out message, diskFull);
                        if (!itemCreated) { created = false; }
                        objcontact = (ContactItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objcontact.Subject;
                        f_InfoObj.Type = ItemType.Contact;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objcontact.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }
                case "torteza.sysmessagingitems.journalitem":
                    {
                        itemCreated = this.m_JournalToMSGConverter.SaveJournal(p_Params, out message, diskFull);
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = this.m_JournalToMSGConverter.SaveJournal(p_Params, out message, diskFull);
                        if (!itemCreated) { created = false; }
                        objjournal = (JournalItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objjournal.Subject;
                        f_InfoObj.Type = ItemType.Journal;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objjournal.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }
                case "torteza.sysmessagingitems.taskitem":
                    {
                        itemCreated = this.m_TaskToMSGConverter.SaveTask(p_Params, out message, diskFull);
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = this.m_TaskToMSGConverter.SaveTask(p_Params, out message, diskFull);
                        if (!itemCreated) { created = false; }
                        objtask = (TaskItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objtask.Subject;
                        f_InfoObj.Type = ItemType.Task;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objtask.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }
                case "torteza.sysmessagingitems.noteitem":
                    {
                        itemCreated = this.m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out message, diskFull);
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = this.m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out message, diskFull);
                        if (!itemCreated) { created = false; }
                        objnote = (NoteItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objnote.Subject;
                        f_InfoObj.Type = ItemType.Note;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objnote.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }
                case "torteza.sysmessagingitems.appointmentitem":
                    {
                        itemCreated = this.m_objCalendarToMSGConverter.SaveCalendar(p_Params, out message, diskFull);
                        if (!itemCreated)
                            if (DiskFullContinue)
                                itemCreated = this.m_objCalendarToMSGConverter.SaveCalendar(p_Params, out message, diskFull);
                        if (!itemCreated) { created = false; }
                        objappointment = (AppointmentItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objappointment.Subject;
                        f_InfoObj.Type = ItemType.Appointment;
                        f_InfoObj.SavedFilePath = message;
                        f_InfoObj.ReaderID = objappointment.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }
                // An unrecognized type is logged and reported as failed. f_InfoObj gets no item
                // fields, so the caller's failure event carries only its error message.
                default:
                    itemCreated = false;
                    created = false;
                    MessageClass.ObjLogger.Error("MSGManager->Add :: " + MessageClass.ErrMsg_Invalid_GenericItem);
                    break;
            }
            objMail = null;
            objcontact = null;
            objjournal = null;
            objtask = null;
            objnote = null;
            objappointment = null;
        }

        public override Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// Always throws NotSupportedException; the converters are not released through this
        /// method.
        /// </summary>
        public override void Release()
        {
            throw new NotSupportedException();
        }
    }
}
