/*
 * Turns a contact item into an MSG file by way of a temporary EML file. The constructor loads the
 * contact property list from an XML file under the application path and forwards the helper's
 * drive-full event to this class's eDriveFullInfo subscribers. SaveContact stores the drive-full
 * flag and calls convertContactToMSG, which validates the parameters, renders the contact as an
 * HTML table through GetPropertiesInHtmlFormat and AppendPropertyNameAndValueInHtmlFormat, writes
 * the HTML and attachments to an EML file, then hands that file to the helper for the MSG
 * conversion before deleting it. Each method catches and logs its exceptions, so a caller of
 * SaveContact sees failure only as a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using System.IO;
using System.Diagnostics;
using Aspose.Email.Mail;
using System.Windows.Forms;

namespace MSGWriter
{
    internal class ContactToMSGConverter
    {
        /// <summary>
        /// Fired through objMethods_eDriveFullInfo whenever the helper raises its own drive-full
        /// event; it carries no arguments.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Set from p_DiskFullInfo on each SaveContact call and read by convertContactToMSG when it
        /// calls CheckEmbededAttachment and ConvertContactToMSG.
        /// </summary>
        private bool m_DiskFullInfo;
        private Methods objMethods = null;
        /// <summary>
        /// Contact property definitions; entries with ShowInMSG set become table rows, in the order
        /// the dictionary enumerates them.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails = null;

        public ContactToMSGConverter()
        {
            m_DiskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;
            // If anything here throws, it is only logged. With objMethods left null, a later
            // convertContactToMSG fails inside its try and returns false; with the dictionary
            // null, the table gets no property rows.
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(objMethods.getApplicationPath() + @"\XML\" + MessageClass.ContactPropertiesXmlFileName);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->ContactToMSGConverter :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
        }

        private void objMethods_eDriveFullInfo()
        {
            try
            {
                // Guarded against having no subscribers; an exception from a subscriber is logged,
                // with only its message and stack trace, instead of being returned to the helper.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->objMethods_eDriveFullInfo :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Function that creates an MSG File from a contact item.
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_DiskFullInfo"></param>
        /// <returns>true if successfull, false otherwise</returns>
        internal bool SaveContact(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool isSuccess = false;
            SavedFilePath = null;
            // convertContactToMSG takes no flag argument and reads this field instead.
            m_DiskFullInfo = p_DiskFullInfo;
            try
            {
                 isSuccess = convertContactToMSG(ObjParams, out SavedFilePath);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->SaveContact :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
            finally
            {
                // Clears only the local reference; the caller's CreateParams object is untouched.
                ObjParams = null;
            }

            return isSuccess;
        }

       
        /// <summary>
        /// This method convert contact to msg format
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <returns></returns>
        private bool convertContactToMSG(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath)
        {
            bool isSuccess = false;
            string strHtmlContent = null;
            string emlFolderPath = null;
            bool isEmlFolderCreated = false;
            bool isEmlCreated = false;
            string path = null;
            string shortMsgPath = null;
            SavedFilePath = null;
            try
            {
                // The four-argument check includes the temporary storage folder used by the EML
                // steps; on failure nothing is logged here and no file is created.
                bool isValidParams = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);

                if (!isValidParams)
                {
                    return isSuccess;
                }

                // The returned name is stored back in ObjParams, which is later passed whole to
                // ConvertContactToMSG, so that call sees the same name as the EML file.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // A non-ContactItem makes this cast throw InvalidCastException, which the outer
                // catch logs before returning false.
                strHtmlContent = GetPropertiesInHtmlFormat((ContactItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                // A null here means GetPropertiesInHtmlFormat caught an exception while rendering.
                if (String.IsNullOrEmpty(strHtmlContent))
                {
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return isSuccess;
                }

                emlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out isEmlFolderCreated);
                if (!isEmlFolderCreated)
                {
                    // TrimEnd keeps a single separator in the logged path, whether or not the temp
                    // folder ends in a backslash.
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return isSuccess;
                }

                // If the first call throws, the out flag keeps what the helper set before
                // throwing. Only when it is still false is a retry made with an extra false
                // argument; an exception from the retry reaches the outer catch.
                try
                {
                    path = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((ContactItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, emlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlCreated);
                }
                catch
                {
                    if (!isEmlCreated)
                    {
                        path = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((ContactItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, emlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlCreated, false);
                    }
                }

                if (!isEmlCreated)
                {
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return isSuccess;
                }

                 // shortMsgPath goes in null and its returned value is not used further; when this
                 // call returns true, SavedFilePath stays null.
                 isSuccess = objMethods.CheckEmbededAttachment(path, ObjParams.TempStorageFolderPath, ref shortMsgPath, m_DiskFullInfo);
                // Only the next statement depends on this test; the EML deletion below runs on
                // both routes, though not after an exception.
                if(!isSuccess)							
				 isSuccess = objMethods.ConvertContactToMSG(ObjParams, out SavedFilePath, path, m_DiskFullInfo);
                objMethods.DeleteFile(path);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                shortMsgPath = null;
            }

            return isSuccess;
        }

        /// <summary>
        /// Function to append properties into a StringBuilder.
        /// The loaded property details list all the properties that have to be displayed in MSG.
        /// This function loops through them and appends the property names and values of the contact into the StringBuilder as HTML tags.
        /// </summary>
        /// <param name="objContactItem"></param>
        /// <param name="CSSFilePath"></param>
        /// <returns></returns>
        private string GetPropertiesInHtmlFormat(ContactItem objContactItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            StringReader sr = null;
            StringWriter sw = null;
            try
            {
                // The header must come first and the footer last, because the line-break rewrite
                // below runs over the whole assembled page.
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);

                //Add contact name
                sb.Append("<h1 align=center>" + System.Net.WebUtility.HtmlEncode(objContactItem.Subject) + "</h1>");

                //Begin the PropertyName-PropertyValue table
                sb.Append("<table border=1 align=center>");

                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> kvp in m_dictPropertyDetails)
                    {
                        if (kvp.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objContactItem, kvp.Value, ref sb);
                        }
                    }
                }

                objMethods.AddHtmlFooterDetails(ref sb);

                //To support the byte sequence '0D 0D 0A', we have used StringReader.
                //The byte 0D is [CR] which is a hidden character. [CR] also means linebreak (when found together with [LF]). 
                //We need to replace this byte sequence [CR] [CR] [LF] with the character '/r/n' or '<br>'. This is done as shown below:
                sr = new StringReader(sb.ToString());
                sw = new StringWriter();
                string strLine = null;
                // ReadLine treats \r, \n and \r\n each as one break, so a\r\r\nb yields a, an
                // empty line and b, written as a<br><br>b<br>; every line, the last included, gets
                // a trailing <br>.
                while (sr.Peek() > -1)
                {
                    strLine = sr.ReadLine();
                    sw.Write(strLine + "<br>");
                }
                    // The string is produced before the finally block closes the reader and
                    // writer, so closing them leaves the result intact.
                    return sw.GetStringBuilder().ToString();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->GetPropertiesInHtmlFormat :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                //Dispose all the resources held by Objects
                sb = null;
                objContactItem = null;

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

            // Reached only after an exception; convertContactToMSG treats the null as a rendering
            // failure.
            return null;
        }

        /// <summary>
        /// Appends the row for one property, or several rows for the custom properties, selected by
        /// the lower-cased property name. The case labels must equal the XML names in lower case,
        /// such as m_objcustompropertieshash.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(ContactItem objContactItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strValue = null;
            bool isStringValue = false;
            object objValue = null;
            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "attachments":
                        strValue = objMethods.GetAttachmentNames(objContactItem.Attachments);
                        isStringValue = true;
                        break;
                    case "importance":
                        // The helper turns these fields into display strings, which are written by
                        // the shared isStringValue step after the switch.
                        strValue = objMethods.GetImportanceString(objContactItem.Importance);
                        isStringValue = true;
                        break;
                    case "ipmclass":
                        strValue = objMethods.GetIPMClassString(objContactItem.IPMClass);
                        isStringValue = true;
                        break;
                    case "m_objcustompropertieshash":
                        isStringValue = false;
                        // The helper writes the custom properties straight into sb; isStringValue
                        // stays false, so no second row is added.
                        objMethods.AppendCustomProperties(objContactItem.m_objCustomPropertiesHash, ref sb);
                        break;
                    case "rtfbody":
                        isStringValue = true;
                        // If the RTF-to-HTML conversion gives null or an empty string, plain text
                        // extracted from the same RTF is used instead.
                        strValue = objMethods.ConvertRtfToHtml(objContactItem.RTFBody);
                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = objMethods.GetPlainTextFromRtfScript(objContactItem.RTFBody);
                        }
                        break;
                    case "rtfscript":
                        isStringValue = true;
                        // Emits the RTF text unconverted, unlike the rtfbody case above.
                        strValue = objContactItem.RTFBody;
                        break;
                    default:
                        isStringValue = false;
                        // Any other property is read by name through the helper. A null value adds
                        // no row, whereas the string cases add a row even when strValue is null.
                        objValue = objMethods.GetFieldValue(objContactItem, objPropDetails.Name);
                        if (objValue != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objValue, ref sb);
                        }
                        break;
                }
                if (isStringValue == true)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, strValue, ref sb);
                }
            }
            catch (Exception Ex)
            {
                // Logged without the stack trace and swallowed, so the caller moves on to the next
                // property with whatever this call already appended to sb.
                MessageClass.ObjLogger.Error("ContactToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", Ex);
            }
            finally
            {
                objContactItem = null;
                objPropDetails = null;
            }
        }
    }
}
