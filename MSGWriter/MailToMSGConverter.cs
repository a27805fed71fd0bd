/*
 * Converts a mail item, read from its EML file, into an MSG file in a destination folder by one of
 * two routes: Aspose.Email (SaveMailUsingAspose) or MailBee through a helper object of type
 * Methods (SaveMail). Both routes validate the parameters, clean the file name, copy demo settings
 * into MessageClass statics, build the destination path and shorten it if it is too long before
 * writing. The Aspose route holds a per-instance lock while it picks a free file name and saves.
 * On a disk-full IOException it raises eDriveFullInfo, waits and tries again. The MailBee route
 * retries with the short folder path after a long-path failure and reports renamed files through
 * eOnLongPathToExport.
 */
using System;
using System.IO;
using System.Collections;

using System.Diagnostics;
using System.Runtime.InteropServices;

using MailBee.Mime;
using MailBee.Outlook;
using log4net;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;

using System.Collections.Generic;

namespace MSGWriter
{
    class MailToMSGConverter
    {
        
        /// <summary>
        /// Signature for the disk-full notification; it carries no data, so subscribers only learn
        /// that a write hit a full drive.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised when the Methods helper reports a full drive, relayed by
        /// objMethods_eDriveFullInfo, and when an Aspose save fails with a disk-full IOException.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);
        /// <summary>
        /// Raised by the MailBee route only, after a successful write whose path was shortened; the
        /// ExportFileInfo holds the path built from the requested name and the path actually
        /// written.
        /// </summary>
        public event ExportFileNameChanged eOnLongPathToExport;

        /// <summary>
        /// Disk-full flag passed to the Methods conversion calls; SaveMail overwrites it on every
        /// call before the MailBee conversion reads it.
        /// </summary>
        public bool m_diskFullInfo = true;
        /// <summary>
        /// Per-instance lock: it keeps the free-name check and the save together, so two threads
        /// using the same converter cannot both pick the same unused path. Separate instances do
        /// not share it.
        /// </summary>
        private object _LockExport = new object();
        
        private Methods objMethods = null;
        public MailToMSGConverter()
        {
            try
            {
                // Loads log4net settings from the application configuration before anything logs;
                // any exception in this constructor is logged and swallowed, so construction
                // always returns.
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                // Forwards the helper's disk-full event to this class's own eDriveFullInfo
                // subscribers.
                objMethods.eDriveFullInfo +=new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                // LicenseKey is set on the MsgConvert type, so it applies to every MsgConvert
                // created later, including the one in ModifyMSGProperties.
                MailBee.Outlook.MsgConvert.LicenseKey = MessageClass.RegKey;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->MailToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        void objMethods_eDriveFullInfo()
        {
            try
            {
                // The null check skips raising the event when nobody has subscribed; exceptions
                // thrown by a subscriber are logged here and do not reach the helper.
                if (this.eDriveFullInfo != null)
                this.eDriveFullInfo();
                
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->objMethods_eDriveFullInfo :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);

            }
        }


        #region Save Mail By Aspose
        /// <summary>
        /// Entry point for the Aspose route. All out values start as null or false and stay that
        /// way if the conversion throws, in which case false is returned. OriginalPath is the path
        /// built from the requested name before any shortening, so the caller can compare it with
        /// SavedFilePath.
        /// </summary>
        internal bool SaveMailUsingAspose(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged, bool p_DiskFullInfo, out string OriginalPath)
        {
            bool status = false;
            FileNameChanged = false;
            p_DiskFullInfo = false;
            SavedFilePath = null;
            OriginalPath = null;
            try
            {
                status = convertMailToMSGUsingAspose(ObjParams, out SavedFilePath, out FileNameChanged, out OriginalPath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->SaveMailUsingAspose :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            return status;
        }
                
        private bool convertMailToMSGUsingAspose(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged, out string OriginalPath)
        {
            bool blnResult = false;
            string strDestinationFilePath = null;
            SavedFilePath = null;
            bool isDestNameChanged = false;
            FileNameChanged = false;
            Aspose.Email.Mail.MailMessage mailMsg = null;
             OriginalPath = null;
            try
            {

                //Validate parameters.
                bool Status = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                // When validation fails, the method returns false with every out value still null
                // or false.
                if (!Status)
                {
                    return blnResult;
                }

                //Get file name by replacing invalid chars with '_'
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // Demo settings are copied into MessageClass statics, so they apply to every later
                // export in the process until another request carries its own details.
                if (ObjParams.demoLimitationDetails != null)
                {
                    MessageClass.DEMO_HTML_TEXT = ObjParams.demoLimitationDetails.HTMLDEMOTEXT;
                    MessageClass.IsDemoVersion = ObjParams.demoLimitationDetails.IS_DEMO_VERSION;
                }

                //Message file path
                strDestinationFilePath = ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension;

                // Captured before shortening. For example, folder C:\Out\ and name Report give
                // C:\Out\Report.msg, because TrimEnd removes trailing backslashes before one is
                // added back.
                OriginalPath = strDestinationFilePath;

                //Check whether file path has exceeded limit.
                strDestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath,
                                        strDestinationFilePath, false, out isDestNameChanged);

                // Set before the save, so the caller sees true even if the save that follows
                // fails.
                FileNameChanged = isDestNameChanged;
                //Convert email to msg
                lock (_LockExport)
                {
                    //Get new file path if file already exists
                    strDestinationFilePath = objMethods.GetNewFilePathIfFileAlreadyExists(strDestinationFilePath);
                    // Reads the mail's EML file from disk. The cast requires objGenericMsgItem to
                    // be a Mail; otherwise the InvalidCastException is logged by the general catch
                    // and false is returned.
                    mailMsg = Aspose.Email.Mail.MailMessage.Load(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, new Aspose.Email.Mail.EmlLoadOptions());
                    // Overwrites recipients and priority from the mail item, so the MSG takes
                    // those from the item's fields rather than from the EML headers.
                    SetProperties(ref mailMsg, ObjParams.objGenericMsgItem);
                    // Written as a Unicode MSG; SavedFilePath and the true result are set only
                    // after this call returns.
                    mailMsg.Save(strDestinationFilePath, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                    SavedFilePath = strDestinationFilePath;

                    blnResult = true;
                }
            }
            catch (IOException ex)
            {
                bool Throwexception = true;
                // Keeps the low 16 bits of the HRESULT, which hold the Win32 error code; 39 and
                // 112 are the disk-full codes noted below.
                int res = Marshal.GetHRForException(ex) & 0xFFFF;

                //    Destination directory is full or Source directory is full
                if (res == 39 || res == 112)
                {
                    if (this.eDriveFullInfo != null)
                        this.eDriveFullInfo();
                    // After telling subscribers, waits 30 seconds and then repeats the whole
                    // conversion recursively; each further disk-full failure repeats this wait and
                    // recursion.
                    System.Threading.Thread.Sleep(30000);

                    // The recursive call overwrites all three out values with its own results.
                    blnResult = this.convertMailToMSGUsingAspose(ObjParams, out SavedFilePath, out FileNameChanged, out OriginalPath);
                    Throwexception = false;
                }

                // If the recursive attempt still failed, falls back to RetryIfIOError on the path
                // computed in this call; any other IOException is only logged, and false is
                // returned.
                if (!Throwexception && !blnResult)
                    blnResult = RetryIfIOError(strDestinationFilePath, (Mail)ObjParams.objGenericMsgItem, out SavedFilePath);
                else if (Throwexception)
                    MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSGUsingAspose :: ", ex);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSGUsingAspose :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                // The loaded message is disposed on every way out, including failures that occur
                // after Load.
                if (mailMsg != null)
                    mailMsg.Dispose();
            }
            return blnResult;
        }

        /// <summary>
        /// Loads the EML once and applies the item's properties, then makes up to ten save
        /// attempts. Each attempt picks a free path again under the lock, and the loop stops at the
        /// first success. Returns true with pPath set to the written path, or false with pPath
        /// empty.
        /// </summary>
        internal bool RetryIfIOError(string DestinationFilePath, Mail pGenericMsgItem,out string pPath)
        {
            bool blnResult=false;
            pPath = "";   
            try
            {
                //Convert Email to MSG
                Aspose.Email.Mail.MailMessage mailMsg = Aspose.Email.Mail.MailMessage.Load(pGenericMsgItem.m_strEMLFilePath, new Aspose.Email.Mail.EmlLoadOptions());
                SetProperties(ref mailMsg, pGenericMsgItem);

                //Retry for 10 times incase of any error
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        lock(_LockExport)
                        {
                            //Get new file path if file already exists
                            DestinationFilePath = objMethods.GetNewFilePathIfFileAlreadyExists(DestinationFilePath);
                            mailMsg.Save(DestinationFilePath, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                            pPath = DestinationFilePath;
                            blnResult = true;
                            break;
                        }
                        
                       
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error("MailToMSGConverter->RetryIfIOError :: ", ex);
                        MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                    }
                }

                // Logged once after all ten attempts fail, naming the last path tried.
                if (!blnResult)
                {
                    MessageClass.ObjLogger.Error("*** Failed Export : Mail***** " + DestinationFilePath);
                }
                mailMsg.Dispose();
                
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->RetryIfIOError :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }

            return blnResult;
        }

        /// <summary>
        /// Replaces the To, CC and Bcc lists and the priority of the loaded message with values
        /// from the item, which must be a Mail for the casts to succeed.
        /// </summary>
        private void SetProperties(ref Aspose.Email.Mail.MailMessage mailMsg, GenericMessageItem genericMessageItem)
        {
                string[] seperator = new string[] { ";" }; 
                string[] arrSplitedValues = null; 
                try
                {
                    //TO addresses
                    try
                    {
                        mailMsg.To.Clear();
                        if (!String.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Mail)genericMessageItem).To))
                        {
                            arrSplitedValues = ((TORTEZA.SysMessagingItems.Mail)genericMessageItem).To.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string stringMail in arrSplitedValues)
                            {
                                mailMsg.To.Add(new Aspose.Email.Mail.MailAddress(stringMail, true));
                            }
                        }
                        else
                            mailMsg.To.Add(" ");
                    }
                    catch (Exception ex)
                    { }

                    //CC addresses
                    try
                    {
                        mailMsg.CC.Clear();
                        if (!String.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Mail)genericMessageItem).CC))
                        {
                            arrSplitedValues = ((TORTEZA.SysMessagingItems.Mail)genericMessageItem).CC.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string stringMail in arrSplitedValues)
                            {
                                mailMsg.CC.Add(new Aspose.Email.Mail.MailAddress(stringMail, true));
                            }

                        }
                        else
                            mailMsg.CC.Add(" ");
                    }
                    catch (Exception ex)
                    { }

                    //BCC
                    try
                    {
                        mailMsg.Bcc.Clear();
                        if (!String.IsNullOrEmpty(((TORTEZA.SysMessagingItems.Mail)genericMessageItem).BCC))
                        {
                            arrSplitedValues = ((TORTEZA.SysMessagingItems.Mail)genericMessageItem).BCC.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string stringMail in arrSplitedValues)
                            {
                                mailMsg.Bcc.Add(new Aspose.Email.Mail.MailAddress(stringMail, true));
                            }

                        }
                        else
                            mailMsg.Bcc.Add(" ");
                    }
                    catch (Exception ex)
                    { }

                    // Importance values other than the three listed leave the priority that was
                    // loaded from the EML file unchanged.
                    switch(((TORTEZA.SysMessagingItems.Mail)genericMessageItem).Importance)
                    {
                        case (int)TORTEZA.SysMessagingItems.MailImportance.olImportanceLow :
                            mailMsg.Priority = Aspose.Email.Mail.MailPriority.Low; break;
                        case (int)TORTEZA.SysMessagingItems.MailImportance.olImportanceNormal:
                            mailMsg.Priority = Aspose.Email.Mail.MailPriority.Normal; break;
                        case (int)TORTEZA.SysMessagingItems.MailImportance.olImportanceHigh:
                            mailMsg.Priority = Aspose.Email.Mail.MailPriority.High; break;
                    }

                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter-> SetProperties  :: ", ex);
                    MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
                }
        }
        #endregion
        
        #region SAVE MAIL BY MAILB
        /// <summary>
        /// Entry point for the MailBee route: stores the disk-full flag for convertMailToMSG and
        /// returns its result. Exceptions are logged and reported as false with a null path.
        /// </summary>
        internal bool SaveMail(CreateParams ObjParams,out string SavedFilePath, out bool FileNameChanged, bool p_DiskFullInfo)
        {
            bool status = false;
            SavedFilePath = null;
            FileNameChanged = false;
            m_diskFullInfo = p_DiskFullInfo;
            
                try
                {
                    status = convertMailToMSG(ObjParams, out SavedFilePath, out FileNameChanged);
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter->SaveMail :: ", ex);
                    MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                }
                finally
                {
                    // Clears only this method's copy of the reference; the caller's CreateParams
                    // object is unaffected.
                    ObjParams = null;
                }
            return status;
        }

        /// <summary>
        /// Reloads an already written MSG with MailBee, sets its Received header from the item's
        /// ReceivedDateTime and its sent date from SentOn, and then writes it again at the same
        /// path.
        /// </summary>
        private void ModifyMSGProperties(string SavedFilePath, CreateParams ObjParams)
        {
            MailMessage mailMsg = new MailMessage();
            Mail objMail = null;
          
            MsgConvert eMsgConvert = new MsgConvert();
            
            try
            {
                objMail = (Mail)ObjParams.objGenericMsgItem;
                mailMsg = eMsgConvert.MsgToMailMessage(SavedFilePath);
                mailMsg.Headers["Received"] = Convert.ToString(objMail.ReceivedDateTime);
                mailMsg.DateSent = objMail.SentOn;
                
                // The message is already loaded in memory, so the existing file can be deleted and
                // the new file written to the same path.
                if(File.Exists(SavedFilePath))
                  File.Delete(SavedFilePath);
                eMsgConvert.MailMessageToMsg(mailMsg, SavedFilePath);
                
            }

            catch (Exception ex)
            {

                MessageClass.ObjLogger.Error("MailToMSGConverter-> == ModifyMSGProperties  :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Builds the destination path and shortens it if needed, then tries two conversions in
        /// order: CheckEmbededAttachment first, and ConvertEmlToMSG only if that returns false.
        /// Both take the path by ref and may change it, so the value left after them is the one
        /// reported as saved.
        /// </summary>
        private bool convertMailToMSG(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged)
        {
            bool blnResult = false;
            string strDestinationFilePath = null;
            SavedFilePath = null;
            bool isDestNameChanged = false;
            FileNameChanged = false;
            try
            {

                //Validate parameters.
                bool Status = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                if (!Status)
                {
                    return blnResult;
                }

                //Get file name by replacing invalid chars with '_'
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension );
                
                // Same static demo settings as in the Aspose route.
                if (ObjParams.demoLimitationDetails != null)
                {
                    MessageClass.DEMO_HTML_TEXT = ObjParams.demoLimitationDetails.HTMLDEMOTEXT;
                    MessageClass.IsDemoVersion = ObjParams.demoLimitationDetails.IS_DEMO_VERSION;
                }

                //Message file path
                strDestinationFilePath = ObjParams.DestinationFolderPath.TrimEnd('\\') +"\\"+ ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension;

                //Check whether file path has exceeded limit.
                strDestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath,
                                        strDestinationFilePath, false, out isDestNameChanged);

                FileNameChanged = isDestNameChanged;

                //Check whether Attachment Is Embdeded In EML
                blnResult = objMethods.CheckEmbededAttachment(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams.TempStorageFolderPath,
                                                                ref strDestinationFilePath, m_diskFullInfo);
                
                //Convert email to msg

                if (!blnResult)
                    blnResult = objMethods.ConvertEmlToMSG(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ref strDestinationFilePath, m_diskFullInfo);
                
                //If (result = false) && (Error->Destination= Long folder path) then
                //  Get destination file path without long length
                if (!blnResult && objMethods.IsLongFilePath(strDestinationFilePath))
                {
                    // The short-path retry happens only when ShortFolderPath is given; this call
                    // passes true where the first shortening call passed false.
                    if (!String.IsNullOrEmpty(ObjParams.ShortFolderPath))
                    {
                        //Retry with destination short path 
                        strDestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath,
                                                    strDestinationFilePath, true, out isDestNameChanged);

                        // Replaces the earlier rename flag with the result of this second
                        // shortening.
                        FileNameChanged = isDestNameChanged;
                        //Check whether Attachment Is Embdeded In EML
                        blnResult = objMethods.CheckEmbededAttachment(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams.TempStorageFolderPath,
                                                                    ref strDestinationFilePath, m_diskFullInfo);

                        if (!blnResult)
                            blnResult = objMethods.ConvertEmlToMSG(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ref strDestinationFilePath, m_diskFullInfo);
                    }

                }

                // The event fires only for successful writes whose path was changed by shortening.
                if ((isDestNameChanged) && blnResult)
                {
                    ExportFileInfo ObjInfo = new ExportFileInfo();
                    // Rebuilt from the cleaned name, so it is the path this method first tried,
                    // not the raw name the caller passed.
                    ObjInfo.OriginalFileName = ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension;
                    ObjInfo.ChangedFileName = strDestinationFilePath;

                    if (null != eOnLongPathToExport)
                    {
                        eOnLongPathToExport(ObjInfo);
                    }
                }

                // Set even when the conversion failed, so a false result can come with a non-null
                // path.
                SavedFilePath = strDestinationFilePath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                strDestinationFilePath = null;
            }
            return blnResult;
        }
     
      

       #endregion
    }


}
