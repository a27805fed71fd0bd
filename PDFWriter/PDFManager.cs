/*
 * Implements the PDF writer. The constructor builds one reusable converter per item kind and sends
 * each converter's drive-full event to OnExportDriveFull. AddItem calls Add, which picks a
 * converter by the item's runtime type, fills ItemInfo and saves the file. AddItem then retries
 * once when DiskFullContinue is set and reports the outcome through the base class's events. The
 * folder methods write nothing and return false.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// The PDF writer: hands each item to the converter of its kind and reports the result in the writer's events.
    /// </summary>
    internal class PDFManager : PDFWriter
    {
        #region Private Data
        MailToPDFConverter m_objMailToPDFConverter;
        CalendarToPDFConverter m_objCalendarToPDFConverter;
        ContactToPDFConverter m_objContactToPDFConverter;
        TaskToPDFConverter m_objTaskToPDFConverter;
        JournalToPDFConverter m_objJournalToPDFConverter;
        Guid m_guid;
        #endregion

        public PDFManager()
        {
            // Any exception here is only logged, so the object can still be returned with some
            // converters null. Add would then throw at SaveItem, and AddItem's first catch makes
            // that item a failure.
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                m_objMailToPDFConverter = new MailToPDFConverter();
                m_objCalendarToPDFConverter = new CalendarToPDFConverter();
                m_objContactToPDFConverter = new ContactToPDFConverter();
                m_objTaskToPDFConverter = new TaskToPDFConverter();
                m_objJournalToPDFConverter = new JournalToPDFConverter();

                // The converters are listed together so that each one's drive-full event reaches
                // the same handler.
                foreach (ItemToPDFConverter objConverter in new ItemToPDFConverter[] { m_objMailToPDFConverter, m_objCalendarToPDFConverter,
                    m_objContactToPDFConverter, m_objTaskToPDFConverter, m_objJournalToPDFConverter })
                {
                    objConverter.eDriveFullInfo += new ItemToPDFConverter.ExportDriveFullInfo(RaiseOnExportDriveFull);
                }

                // One identifier is made per writer instance, and GetWriterID returns it every
                // time.
                m_guid = Guid.NewGuid();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("PDFManager->PDFManager :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The folder calls are no-ops and report false.
        /// </summary>
        public override bool AddFolder(Folder p_objFolder)
        {
            return false;
        }

        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return false;
        }

        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            return false;
        }

        /// <summary>
        /// Writes one item to &lt;DestinationFolderPath&gt;\&lt;DestinationFileNameWithoutExtension&gt;.pdf and raises
        /// OnExportSuccess or OnExportFailure; true when the file was written.
        /// </summary>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo objInfo = new ItemInfo();
            bool Added = false;

            try
            {
                // The retry happens only when the first Add returned false and DiskFullContinue is
                // true, whatever the reason for that false. An exception in the first Add jumps to
                // the catch and skips the retry.
                Added = Add(p_objParams, objInfo);
                if (!Added && DiskFullContinue)
                    Added = Add(p_objParams, objInfo);
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("PDFManager->AddItem :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }

            // This is a separate try so that an exception thrown by an event handler is logged,
            // while the returned value still reflects whether the file was saved.
            try
            {
                if (Added)
                {
                    // The rename event is raised before the success event, so listeners learn the
                    // new path first.
                    if (objInfo.FileNameChanged)
                    {
                        ExportFileInfo objExportFileInfo = new ExportFileInfo();
                        objExportFileInfo.OriginalFileName = objInfo.OriginalFilePath;
                        objExportFileInfo.ChangedFileName = objInfo.SavedFilePath;
                        RaiseOnFileNameChanged(objExportFileInfo);
                    }
                    RaiseOnExportSuccess(objInfo);
                }
                else
                {
                    objInfo.ErrorMsg = MessageClass.ErrMsg_Fail_To_Export;
                    RaiseOnExportFailure(objInfo);
                }
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("PDFManager->AddItem :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }
            finally
            {
                // These assignments clear only the local parameter copies; the caller's references
                // are unchanged.
                p_objFolder = null;
                p_objParams = null;
            }

            return Added;
        }

        public override Guid GetWriterID()
        {
            return m_guid;
        }

        public override void Release()
        {
        }

        /// <summary>
        /// Picks the converter by the item's type and fills the item's part of <paramref name="f_InfoObj"/>.
        /// </summary>
        private bool Add(CreateParams p_Params, ItemInfo f_InfoObj)
        {
            ItemToPDFConverter objConverter = null;
            ItemID objItemID = null;

            // A null params or item returns false before any part of f_InfoObj is set.
            if (p_Params == null || p_Params.objGenericMsgItem == null)
            {
                MessageClass.ObjLogger.Error("PDFManager->Add :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                return false;
            }

            GenericMessageItem objItem = p_Params.objGenericMsgItem;
            // The type tests run in order and the first match wins. Only mails also record an EML
            // path.
            if (objItem is Mail)
            {
                objConverter = m_objMailToPDFConverter;
                f_InfoObj.Type = ItemType.Mail;
                f_InfoObj.EmlPath = ((Mail)objItem).m_strEMLFilePath;
                objItemID = ((Mail)objItem).m_objMail_ID;
            }
            else if (objItem is AppointmentItem)
            {
                objConverter = m_objCalendarToPDFConverter;
                f_InfoObj.Type = ItemType.Appointment;
                objItemID = ((AppointmentItem)objItem).Appointment_ID;
            }
            else if (objItem is ContactItem)
            {
                objConverter = m_objContactToPDFConverter;
                f_InfoObj.Type = ItemType.Contact;
                objItemID = ((ContactItem)objItem).Contact_ID;
            }
            else if (objItem is TaskItem)
            {
                objConverter = m_objTaskToPDFConverter;
                f_InfoObj.Type = ItemType.Task;
                objItemID = ((TaskItem)objItem).Task_ID;
            }
            else if (objItem is JournalItem)
            {
                objConverter = m_objJournalToPDFConverter;
                f_InfoObj.Type = ItemType.Journal;
                objItemID = ((JournalItem)objItem).Journal_ID;
            }
            else
            {
                MessageClass.ObjLogger.Error("PDFManager->Add :: " + MessageClass.ErrMsg_Invalid_GenericItem);
                return false;
            }

            f_InfoObj.Subject = objItem.Subject;
            // With no ItemID, ReaderID and ExportedEntryID stay unset. ReaderID also needs both
            // the folder ID and the mailbox ID to be present.
            if (objItemID != null)
            {
                if (objItemID.m_objFolderID != null && objItemID.m_objFolderID.m_objMailboxId != null)
                    f_InfoObj.ReaderID = objItemID.m_objFolderID.m_objMailboxId.m_strReaderID;
                f_InfoObj.ExportedEntryID = objItemID.GetUniqueID();
            }

            string strSavedPath, strOriginalPath;
            bool itemCreated = objConverter.SaveItem(p_Params, out strSavedPath, out strOriginalPath);
            f_InfoObj.SavedFilePath = strSavedPath;
            f_InfoObj.OriginalFilePath = strOriginalPath;
            // This is set only for a successful save whose saved path differs from the original.
            // The comparison is ordinal, so a path differing only in letter case also counts as
            // changed.
            f_InfoObj.FileNameChanged = itemCreated && strSavedPath != strOriginalPath;
            return itemCreated;
        }
    }
}
