/*
 * Turns a journal item into an .msg file. It renders the item's chosen properties as an HTML page,
 * writes that HTML and the item's attachments into a temporary .eml file, and then hands the .eml
 * to the shared Methods helper for the final step. The constructor configures log4net, creates
 * that helper and loads the property list from an XML file, and that list decides which properties
 * reach the page. SaveJournal is the entry point: it stores the disk-full flag, then
 * convertJournalToMSG validates, builds the HTML, creates the .eml, converts it and deletes it.
 * Failures are logged and come back as false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORTEZA.Writer;
using log4net;

namespace MSGWriter
{
    internal class JournalToMSGConverter
    {
        #region EVENTS

        /// <summary>
        /// Signature for the parameterless notification this class raises when the helper reports
        /// that the drive is full.
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// Raised from objMethods_eDriveFullInfo. It may have no subscribers, so it is checked for
        /// null before it is invoked.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        #endregion

        #region PRIVATE MEMBER VARIABLES

        /// <summary>
        /// Set by every SaveJournal call and passed to the helper's conversion calls, so each call
        /// overwrites the value left by the one before it.
        /// </summary>
        private bool m_diskFullInfo = false;
        private Methods objMethods = null;
        /// <summary>
        /// Property details keyed by string, each giving a Name, a DisplayName and a ShowInMSG
        /// flag. If the constructor fails before loading them, this stays null and
        /// GetPropertiesInHtmlFormat writes only the title and an empty table.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails = null;

        #endregion

        /// <summary>
        /// Any exception here is logged and not rethrown, so the object is still created with
        /// whatever fields were set before the failure.
        /// </summary>
        public JournalToMSGConverter()
        {
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                // The file is looked up as the application path + "\XML\" + the configured journal
                // properties file name.
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(objMethods.getApplicationPath() + "\\XML\\" + MessageClass.JournalPropertiesXmlFileName);
            }
            catch (Exception err)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->JournalToMSGConverter :: ", err);
                MessageClass.ObjLogger.Error(" StackTrace:: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Relays the helper's drive-full notification to this class's own subscribers. Exceptions
        /// thrown by those handlers are logged and swallowed.
        /// </summary>
        void objMethods_eDriveFullInfo()
        {
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception err)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->objMethods_eDriveFullInfo :: ", err);
                MessageClass.ObjLogger.Error(" StackTrace:: " + err.StackTrace);
            }

        }

        #region SaveJournal() METHOD

        /// <summary>
        /// This method converts a journal item to MSG
        /// </summary>
        internal bool SaveJournal(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool status = false;
            // Stored before the conversion so that the helper calls inside convertJournalToMSG
            // receive this call's flag.
            m_diskFullInfo = p_DiskFullInfo;
            SavedFilePath = null;
            try
            {
                status = convertJournalToMSG(ObjParams, out SavedFilePath);
            }
            catch (Exception err)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->SaveJournal :: ", err);
                MessageClass.ObjLogger.Error(" StackTrace:: " + err.StackTrace);
            }
            finally
            {
                // This only clears the local reference; the caller's CreateParams object is
                // untouched.
                ObjParams = null;
            }
            return status;
        }//End of SaveJournal()

        /// <summary>
        /// This method converts journal item to .msg
        /// </summary>
        private bool convertJournalToMSG(CreateParams ObjParams, out string SavedFilePath)
        {
            bool status = false;
            string strHtmlBody = null;
            bool isFolderCreated = false;
            string tempEmlFile = null;
            bool ifEmlFileCreated = false;
            string strAltFileName = null;
            SavedFilePath = null;
            try
            {
                // On invalid parameters this returns false without logging anything here.
                bool isValidParams = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                if (!isValidParams)
                {
                    return status;
                }
                //Validate filename - Remove invalid chars
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // The generic item is cast to a journal item; any other item type throws, which
                // the outer catch logs before returning false.
                strHtmlBody = GetPropertiesInHtmlFormat((TORTEZA.SysMessagingItems.JournalItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                if (String.IsNullOrEmpty(strHtmlBody))
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return status;
                }

                //Create folder - for temporary storing emls
                string strTempEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out isFolderCreated);
                if (!isFolderCreated)
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return status;
                }

                // First attempt at writing the .eml. If it throws and the out flag is still false,
                // a second attempt runs with the extra false argument. An exception from that
                // retry falls through to the outer catch.
                try
                {
                    tempEmlFile = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlBody, ((TORTEZA.SysMessagingItems.JournalItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strTempEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out ifEmlFileCreated);
                }
                catch
                {
                    if (!ifEmlFileCreated)
                    {
                        //Convert utf-8 encoding, which may cause corruption of temporary Eml conversion due to embeded data.
                        tempEmlFile = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlBody, ((TORTEZA.SysMessagingItems.JournalItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strTempEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out ifEmlFileCreated, false);
                    }
                }

                // Covers both attempts: after either the first call or the retry, a false flag
                // ends the conversion here.
                if (!ifEmlFileCreated)
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return status;
                }

                // Embedded attachments are checked first. ConvertMailToMSG runs only when that
                // check returns false, and it is the only call that sets SavedFilePath, so a true
                // result from the check leaves SavedFilePath null. strAltFileName is passed by
                // ref, but its value is not used afterwards.
                status = objMethods.CheckEmbededAttachment(tempEmlFile, ObjParams.TempStorageFolderPath, ref strAltFileName, this.m_diskFullInfo);
                if (!status)
                    status = objMethods.ConvertMailToMSG(ObjParams, out SavedFilePath, tempEmlFile, this.m_diskFullInfo);
                // The temporary .eml is deleted whether the conversion succeeded or not, but it
                // stays on disk if either call above throws.
                objMethods.DeleteFile(tempEmlFile);
            }
            catch (Exception err)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: ", err);
                MessageClass.ObjLogger.Error("Stack Strace :: " + err.StackTrace);
            }
            finally
            {
                ObjParams = null;
                strHtmlBody = null;
                tempEmlFile = null;
                strAltFileName = null;
            }
            return status;
        }//End of convertJournalToMSG()

        #endregion

        #region HELPER METHOD FOR JOURNAL TO MSG CONVERTER

        /// <summary>
        /// The page is built as the helper's header (which uses the CSS path), the HTML-encoded
        /// subject as a centred h1, a bordered table with one row per property marked ShowInMSG,
        /// and then the helper's footer. Returns null on any exception, which the caller logs as a
        /// missing HTML body.
        /// </summary>
        private string GetPropertiesInHtmlFormat(TORTEZA.SysMessagingItems.JournalItem objJournalItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            System.IO.StringReader sr = null;
            System.IO.StringWriter sw = null;
            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);
                sb.Append("<h1 align=center>" + System.Net.WebUtility.HtmlEncode(objJournalItem.Subject) + "</h1>");
                sb.Append("<table border=1 align=center>");
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> item in m_dictPropertyDetails)
                    {
                        if (item.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objJournalItem, item.Value, ref sb);
                        }
                    }
                }

                objMethods.AddHtmlFooterDetails(ref sb);
                // Every line of the built markup gets "<br>" appended, including lines inside the
                // table; for example "a\nb" becomes "a<br>b<br>". The loop stops when Peek returns
                // -1 at the end of the text.
                sr = new System.IO.StringReader(sb.ToString());
                sw = new System.IO.StringWriter();
                string strLine;
                while (sr.Peek() > -1)
                {
                    strLine = sr.ReadLine();
                    sw.Write(strLine + "<br>");
                }
                return sw.GetStringBuilder().ToString();
            }
            catch (Exception err)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->GetPropertiesInHtmlFormat :: ", err);
                MessageClass.ObjLogger.Error("StackTrace :: " + err.StackTrace);
            }
            finally
            {
                sb = null;
                objJournalItem = null;
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }
            }
            return null;
        }//End of GetPropertiesInHtmlFormat()

        /// <summary>
        /// Picks how to render one property by its lower-cased Name. The named cases compute a
        /// string, which is appended under DisplayName after the switch even when it is null or
        /// empty. Custom properties write their own markup straight into sb. Any other name is read
        /// through GetFieldValue and appended only when the value is not null.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(TORTEZA.SysMessagingItems.JournalItem objJournalItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strPropertyValue = null;
            bool hasAppendedAttributes = false;
            object objField = null;
            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "attachments":
                        hasAppendedAttributes = true;
                        strPropertyValue = objMethods.GetAttachmentNames(objJournalItem.Attachments);
                        break;
                    case "importance":
                        hasAppendedAttributes = true;
                        strPropertyValue = objMethods.GetImportanceString(objJournalItem.Importance);
                        break;
                    case "priority":
                        hasAppendedAttributes = true;
                        strPropertyValue = objJournalItem.Priority.ToString();
                        break;
                    case "bodyformat":
                        hasAppendedAttributes = true;
                        strPropertyValue = objJournalItem.BodyFormat.ToString();
                        break;
                    case "logflags":
                        hasAppendedAttributes = true;
                        strPropertyValue = objJournalItem.LogFlags.ToString();
                        break;
                    case "taskmode":
                        hasAppendedAttributes = true;
                        strPropertyValue = objJournalItem.TaskMode.ToString();
                        break;
                    case "m_objcustompropertieshash":
                        hasAppendedAttributes = false;
                        objMethods.AppendCustomProperties(objJournalItem.m_objCustomPropertiesHash, ref sb);
                        break;
                    case "rtfbody":
                        hasAppendedAttributes = true;
                        // The RTF is first converted to HTML, and if that yields null or empty
                        // text, plain text extracted from the same RTF is used instead.
                        strPropertyValue = objMethods.ConvertRtfToHtml(objJournalItem.RTFBody);
                        if (String.IsNullOrEmpty(strPropertyValue))
                        {
                            strPropertyValue = objMethods.GetPlainTextFromRtfScript(objJournalItem.RTFBody);
                        }
                        break;
                    case "rtfscript":
                        hasAppendedAttributes = true;
                        // This case shows the raw RTF text itself, not a rendering of it.
                        strPropertyValue = objJournalItem.RTFBody;
                        break;
                    default:
                        hasAppendedAttributes = false;
                        objField = objMethods.GetFieldValue(objJournalItem, objPropDetails.Name);
                        if (objField != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objField, ref sb);
                        }
                        break;
                }
                if (hasAppendedAttributes)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, strPropertyValue, ref sb);
                }
            }
            catch (Exception err)
            {
                // The exception is logged and swallowed, so the caller's loop goes on to the
                // remaining properties.
                MessageClass.ObjLogger.Error("JournalToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", err);
            }
            finally
            {
                objJournalItem = null;
                objPropDetails = null;
            }
        }//End of AppendPropertyNameAndValueInHtmlFormat()

        #endregion
    }
}
