/*
 * Writes exported mailbox items as MSG files under a destination folder, with one converter per
 * item kind. The constructor stores the destination path, builds the converters and links each
 * one's drive-full event to the writer's own drive-full notification. It then gives the writer a
 * fresh id and runs a licence check. AddFolder rebuilds an item's folder chain under the
 * destination path. AddItem and AddFolderItems hand each CreateParams to Add, which picks a
 * converter by the item's runtime type and fills an ItemInfo; that ItemInfo is then reported
 * through the success or failure event.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using System.Collections;

namespace MSGWriter
{
    /// <summary>
    /// Writer that is chosen by MSGWriterFactory for the PstWriter and Default subtypes. The
    /// destination path and the converters are set once in the constructor and reused by every
    /// later call.
    /// </summary>
    class MSGManagerForAspose : MSGWriter
    {
        /// <summary>
        /// Helper used to clean folder names and create folders in AddFolder; its drive-full event
        /// is forwarded like those of the converters.
        /// </summary>
        Methods m_objMethods;
        MailToMSGConverter m_objMailToMSGConverter;
        CalendarToMSGConverter m_objCalendarToMSGConverter;
        ContactToMSGConverter m_ContactToMSGConverter;
        JournalToMSGConverter m_JournalToMSGConverter;
        TaskToMSGConverter m_TaskToMSGConverter;
        StickyNoteToMSGConverter m_StickyNoteToMSGConverter;
        /// <summary>
        /// Root under which AddFolder builds folders; it comes straight from the constructor
        /// argument.
        /// </summary>
        string m_DestinationFolderPath;
        /// <summary>
        /// Returned by GetWriterID. It stays Guid.Empty if the constructor throws before a new Guid
        /// is assigned.
        /// </summary>
        Guid m_guid;

        public MSGManagerForAspose(string p_strDestinationPath)
        {
            m_objMethods = null;
            m_objMailToMSGConverter = null;
            m_objCalendarToMSGConverter = null;
            m_ContactToMSGConverter = null;
            m_JournalToMSGConverter = null;
            m_TaskToMSGConverter = null;
            m_StickyNoteToMSGConverter = null;
            m_DestinationFolderPath = null;
            m_guid = Guid.Empty;

            try
            {
                // Logging is configured before any other step so that failures later in the
                // constructor can be written through MessageClass.ObjLogger.
                log4net.Config.XmlConfigurator.Configure();
                m_DestinationFolderPath = p_strDestinationPath;

                m_objMethods = new Methods();
                // Every drive-full event, whichever object raises it, ends in
                // RaiseOnExportDriveFull, so callers of the writer see a single notification.
                m_objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(m_objMethods_eDriveFullInfo);

                m_objMailToMSGConverter = new MailToMSGConverter();
                m_objMailToMSGConverter.eDriveFullInfo += new MailToMSGConverter.ExportDriveFullInfo(m_objMailToMSGConverter_eDriveFullInfo);

                m_objCalendarToMSGConverter = new CalendarToMSGConverter();
                m_objCalendarToMSGConverter.eDriveFullInfo += new CalendarToMSGConverter.ExportDriveFullInfo(m_objCalendarToMSGConverter_eDriveFullInfo);

                m_ContactToMSGConverter = new ContactToMSGConverter();
                m_ContactToMSGConverter.eDriveFullInfo += new ContactToMSGConverter.ExportDriveFullInfo(m_ContactToMSGConverter_eDriveFullInfo);

                m_JournalToMSGConverter = new JournalToMSGConverter();
                m_JournalToMSGConverter.eDriveFullInfo += new JournalToMSGConverter.ExportDriveFullInfo(m_JournalToMSGConverter_eDriveFullInfo);

                m_TaskToMSGConverter = new TaskToMSGConverter();
                m_TaskToMSGConverter.eDriveFullInfo += new TaskToMSGConverter.ExportDriveFullInfo(m_TaskToMSGConverter_eDriveFullInfo);

                m_StickyNoteToMSGConverter = new StickyNoteToMSGConverter();
                m_StickyNoteToMSGConverter.eDriveFullInfo += new StickyNoteToMSGConverter.ExportDriveFullInfo(m_StickyNoteToMSGConverter_eDriveFullInfo);

                // The id is assigned before the licence check, so a writer that fails the check
                // still has a non-empty id.
                m_guid = Guid.NewGuid();

                // The thrown exception is caught by the catch just below. A failed licence check
                // is therefore only logged, and the constructor still returns a fully wired
                // writer.
                if (!ValidateLic())
                    throw new Exception();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->MSGManager :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }
        }

        private bool ValidateLic()
        {
            TORTEZA.MailExaminerCommon.FileProtection objFileProtection = new TORTEZA.MailExaminerCommon.FileProtection();

            string strLicenceFilePath = null;
            string p_strReason = null;

            bool valid = false;

            try
            {
                // The licence file is looked for in the folder the running application started
                // from.
                strLicenceFilePath = System.Windows.Forms.Application.StartupPath + "\\unis000.dat";

                valid = objFileProtection.IsValidAsposeLicense(strLicenceFilePath);
                if (!valid)
                    return false;
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose ===>  ValidateLic  :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }

            // Returns false when IsValidAsposeLicense reports invalid or throws, because valid
            // starts as false and only that call sets it.
            return valid;
        }

        /// <summary>
        /// Each drive-full handler only forwards to RaiseOnExportDriveFull. An exception thrown by
        /// the subscribers is logged here rather than passed back into the converter that raised
        /// the event.
        /// </summary>
        private void m_StickyNoteToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_StickyNoteToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        private void m_TaskToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_TaskToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        private void m_JournalToMSGConverter_eDriveFullInfo()
        {

            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_JournalToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        private void m_ContactToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_ContactToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        private void m_objCalendarToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objCalendarToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        private void m_objMailToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objMailToMSGConverter_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Handles the drive-full event of the Methods helper, which also fires during folder
        /// creation in AddFolder.
        /// </summary>
        private void m_objMethods_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objMethods_eDriveFullInfo :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the created flag from the last CreateFolder call. A failure on an earlier
        /// segment does not change the result if the last one succeeds.
        /// </summary>
        public override bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            string strFunctionName = "AddFolder";
            bool created = false;
            string strparentfolderpath = "";
            string[] folders = null;
            string trimmed = null;

            try
            {
                if (p_objFolder == null)
                {
                    MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + MessageClass.ErrMsg_FoderObject_Is_Null);
                    return false;
                }

                try
                {
                    if (string.IsNullOrEmpty(p_objFolder.m_folderPath))
                    {
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + MessageClass.ErrMsg_FolderPath_Is_Null);
                        return false;
                    }

                    // Leading and trailing backslashes are removed so that Split yields no empty
                    // first or last segment; for example "\Inbox\Work\" becomes ["Inbox", "Work"].
                    trimmed = p_objFolder.m_folderPath.Trim('\\');
                    folders = trimmed.Split('\\');
                    // A trailing backslash is removed from the root so that CreateFolder gets a
                    // parent path without a trailing separator, whatever form the constructor was
                    // given.
                    strparentfolderpath = m_DestinationFolderPath.TrimEnd('\\');

                    for (int i = 0; i < folders.Length; i++)
                    {
                        try
                        {
                            string strfoldername = m_objMethods.RemoveInvalidCharsFromFileName(folders[i]);
                            // The path returned for one segment becomes the parent of the next, so
                            // the segments are nested in order. For ["Inbox", "Work"], Work is
                            // created inside the folder returned for Inbox.
                            strparentfolderpath = m_objMethods.CreateFolder(strparentfolderpath, strfoldername, out created);
                        }
                        catch (Exception)
                        {
                            // When a segment fails, the loop goes on and the next segment is
                            // created under the last parent that succeeded.
                            MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + MessageClass.ErrMsg_FolderCreation_Failed);
                        }
                    }
                }
                catch (Exception Ex_Inner)
                {
                    MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + Ex_Inner.Message);
                }

            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.Message);
            }
            finally
            {
                p_objFolder = null;
                folders = null;
                trimmed = null;
            }
            return created;
        }

        /// <summary>
        /// This overload ignores its items and returns false.
        /// </summary>
        public override bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return false;
        }

        /// <summary>
        /// Each item is exported and reported on its own, so one failing item neither stops the
        /// loop nor hides the results of the others.
        /// </summary>
        public override bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams[] p_objParams)
        {
            string strFunctionName = "AddFolderItems";
            string strItemSavedPath = string.Empty;
            // Starts true and becomes false only when Add sees a failed or unknown item, or when
            // the outer catch runs.
            bool AFI_bCreated = true;
            TORTEZA.Writer.ItemInfo objInfo = null;
            bool Added = false;

            try
            {
                for (int i = 0; i < p_objParams.Length; i++)
                {
                    try
                    {
                        // A fresh ItemInfo for each item keeps the fields of a previous item out
                        // of this item's report.
                        objInfo = new TORTEZA.Writer.ItemInfo();
                        Added = false;
                        if (p_objParams[i].objGenericMsgItem == null)
                        {
                            MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                            // continue still runs the finally block. A null item is therefore
                            // reported through RaiseOnExportFailure with an otherwise empty
                            // ItemInfo.
                            continue;
                        }

                        Add(p_objParams[i], ref Added, ref AFI_bCreated, ref objInfo);
                    }
                    catch (Exception Ex_Inner)
                    {
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + Ex_Inner.Message);
                        MessageClass.ObjLogger.Error("StackTrace :: " + Ex_Inner.StackTrace);
                    }
                    finally
                    {
                        // An item is reported as a success only when its converter returned true;
                        // exceptions and unknown types fall into the failure branch.
                        if (Added)
                            RaiseOnExportSuccess(objInfo);
                        else
                        {
                            objInfo.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(objInfo);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                AFI_bCreated = false;
                MessageClass.ObjLogger.Error("MSGManagerForAspose->" + strFunctionName + " :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
            }

            // The result tells whether every item was added, not whether any was.
            return AFI_bCreated;
        }

        /// <summary>
        /// Exports a single item and raises the success or failure event for it. The result is the
        /// item's own added flag from Add.
        /// </summary>
        public override bool AddItem(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams p_objParams)
        {
            bool bCreated = false;
            TORTEZA.Writer.ItemInfo objInfo = new TORTEZA.Writer.ItemInfo();
            bool Added = false;

            try
            {
                Add(p_objParams, ref Added, ref bCreated, ref objInfo);
                if (Added)
                    RaiseOnExportSuccess(objInfo);
                else
                {
                    objInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(objInfo);
                }
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->AddItem :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.Message);
            }
            finally
            {
                p_objFolder = null;
                p_objParams = null;
                objInfo = null;
            }

            return Added;
        }

        /// <summary>
        /// Returns the id assigned in the constructor; it stays the same for the life of this
        /// writer.
        /// </summary>
        public override Guid GetWriterID()
        {
            return m_guid;
        }

        public override void Release()
        {
        }

        /// <summary>
        /// Dispatches on the item's exact runtime type name in lower case, so a derived type falls
        /// through to the default branch. itemCreated receives this item's outcome. created is only
        /// ever cleared, which lets AddFolderItems carry a batch-wide flag through it. f_InfoObj is
        /// filled for every known type even when saving failed.
        /// </summary>
        private void Add(CreateParams p_Params, ref bool itemCreated, ref bool created, ref TORTEZA.Writer.ItemInfo f_InfoObj)
        {
            string strSavedPath = null;
            // The disk-full setting is read once, and that same value is passed to every save call
            // in this method.
            var diskFullContinue = DiskFullContinue;

            switch (p_Params.objGenericMsgItem.GetType().ToString().ToLower())
            {
                case "torteza.sysmessagingitems.mail":
                    {
                        bool bIsFileRenamed = false;
                        string strOriginalName = null;

                        // Mail is saved once with no second attempt. It also reports the renamed
                        // flag and original name, which the other item types do not return.
                        itemCreated = m_objMailToMSGConverter.SaveMailUsingAspose(p_Params, out strSavedPath, out bIsFileRenamed, diskFullContinue, out strOriginalName);   
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objMail.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Mail;
                        f_InfoObj.EmlPath = objMail.m_strEMLFilePath;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        // The reader id is taken from the mailbox id reached through the mail id
                        // and its folder id.
                        f_InfoObj.ReaderID = objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        f_InfoObj.FileNameChanged = bIsFileRenamed;
                        f_InfoObj.OriginalFilePath = strOriginalName;
                        // Only mail and appointments fill ExportedEntryID, MD5 and SHA1; the other
                        // types leave them at their defaults.
                        f_InfoObj.ExportedEntryID = objMail.m_objMail_ID.GetUniqueID();
                        f_InfoObj.MD5 = objMail.MD5;
                        f_InfoObj.SHA1 = objMail.SHA1;
                        f_InfoObj.Subject = objMail.Subject;
                        break;
                    }

                case "torteza.sysmessagingitems.contactitem":
                    {
                        itemCreated = m_ContactToMSGConverter.SaveContact(p_Params, out strSavedPath, diskFullContinue);
                        // When the first save fails, the save is retried once if DiskFullContinue,
                        // read again at this point, is true. Both calls pass the value captured at
                        // the start of the method.
                        if (!itemCreated && DiskFullContinue)
                            itemCreated = m_ContactToMSGConverter.SaveContact(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        ContactItem objContact = (ContactItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objContact.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Contact;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        f_InfoObj.ReaderID = objContact.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }

                case "torteza.sysmessagingitems.journalitem":
                    {
                        itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated && DiskFullContinue)
                            itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        JournalItem objJournal = (JournalItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objJournal.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Journal;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        f_InfoObj.ReaderID = objJournal.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }

                case "torteza.sysmessagingitems.taskitem":
                    {
                        itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated && DiskFullContinue)
                            itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        TaskItem objTask = (TaskItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objTask.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Task;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        f_InfoObj.ReaderID = objTask.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }

                case "torteza.sysmessagingitems.noteitem":
                    {
                        itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated && DiskFullContinue)
                            itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        NoteItem objNote = (NoteItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objNote.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Note;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        f_InfoObj.ReaderID = objNote.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        break;
                    }

                case "torteza.sysmessagingitems.appointmentitem":
                    {
                        itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated && DiskFullContinue)
                            itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out strSavedPath, diskFullContinue);
                        if (!itemCreated)
                        {
                            created = false;
                        }

                        AppointmentItem objAppointmentItem = (AppointmentItem)p_Params.objGenericMsgItem;
                        f_InfoObj.Subject = objAppointmentItem.Subject;
                        f_InfoObj.Type = TORTEZA.Writer.ItemType.Appointment;
                        f_InfoObj.SavedFilePath = strSavedPath;
                        f_InfoObj.ReaderID = objAppointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;

                        f_InfoObj.ExportedEntryID = objAppointmentItem.Appointment_ID.GetUniqueID(); //pass this to caller
                        f_InfoObj.MD5 = objAppointmentItem.MD5;
                        f_InfoObj.SHA1 = objAppointmentItem.SHA1;
                        f_InfoObj.Subject = objAppointmentItem.Subject;
                        break;
                    }

                // An unknown type marks both flags false and leaves f_InfoObj untouched, so the
                // caller reports a failure with an empty info object.
                default:
                    {
                        itemCreated = false;
                        created = false;
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->Add :: " + MessageClass.ErrMsg_Invalid_GenericItem);
                        return;
                    }
            }
        }
    }
}
