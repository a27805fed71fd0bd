/*
 * Turns a calendar appointment into an MSG file by way of a temporary EML file. The constructor
 * reads the list of appointment properties to show from an XML file under the application path. It
 * also hooks the helper's drive-full event so it can be re-raised to this class's own subscribers.
 * SaveCalendar stores the drive-full flag and calls convertCalToMSG, which validates the
 * parameters, renders the appointment as an HTML table through GetPropertiesInHtmlFormat and
 * AppendPropertyNameAndValueInHtmlFormat, writes that HTML with the attachments into an EML file,
 * converts it to MSG and deletes the EML. Each method catches and logs its exceptions, so a caller
 * of SaveCalendar sees failure only as a false result.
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
using System.Collections;
using System.Windows.Forms;

namespace MSGWriter
{
    internal class CalendarToMSGConverter
    {
        /// <summary>
        /// Fired through objMethods_eDriveFullInfo whenever the Methods helper raises its own
        /// drive-full event; it carries no arguments.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Copied from p_DiskFullInfo on each SaveCalendar call and passed on to
        /// CheckEmbededAttachment and ConvertEmlToMSG, so it holds the value of the latest call.
        /// </summary>
        private bool m_DiskFullInfo;
        private Methods objMethods = null;
        /// <summary>
        /// Property definitions loaded from the calendar XML file; entries whose ShowInMSG is set
        /// become rows of the HTML table, in the order the dictionary enumerates them.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails = null;

        public CalendarToMSGConverter()
        {
            m_DiskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;
            // If anything here throws, it is only logged and the fields not yet assigned stay
            // null. With objMethods null, a later convertCalToMSG fails on its first helper call
            // inside its try and returns false; with the dictionary null, the HTML table gets no
            // property rows.
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                // This subscription lets a drive-full condition raised by the helper during later
                // conversions reach this class's eDriveFullInfo subscribers.
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(objMethods.getApplicationPath() + @"\XML\" + MessageClass.CalendarPropertiesXmlFileName);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->CalendarToMSGConverter :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
        }

        private void objMethods_eDriveFullInfo()
        {
            try
            {
                // The null check avoids a NullReferenceException when nobody has subscribed; an
                // exception thrown by a subscriber is logged here instead of being passed back
                // into the helper that raised the event.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->objMethods_eDriveFullInfo :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Function that creates an MSG File from a calendar item.
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_DiskFullInfo"></param>
        /// <returns>true if successfull, false otherwise</returns>
        internal bool SaveCalendar(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool isSuccess = false;
            // convertCalToMSG takes no flag argument and reads this field instead when it calls
            // the helper.
            m_DiskFullInfo = p_DiskFullInfo;
            SavedFilePath = null;
            try
            {
                isSuccess = convertCalToMSG(ObjParams, out SavedFilePath);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->SaveCalendar :: ", Ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + Ex.StackTrace);
            }
            finally
            {
                // Assigning null clears only this method's copy of the reference; the caller's
                // CreateParams object is not affected.
                ObjParams = null;
            }

            return isSuccess;
        }

        /// <summary>
        /// Returns true only when the helper's CheckEmbededAttachment or ConvertEmlToMSG reports
        /// success. SavedFilePath is assigned only on the ConvertEmlToMSG route, so it stays null
        /// when CheckEmbededAttachment itself returns true.
        /// </summary>
        private bool convertCalToMSG(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath)
        {
            bool isSuccess = false;

            bool isCreated = false;
            string strHtmlContent = null;
            string emlFolderPath = null;
            bool isEmlFolderCreated = false;
            bool isEmlCreated = false;
            string path = null;

            string shortMsgPath = null;
            SavedFilePath = null;
            try
            {
                // The four-argument check also covers the temporary storage folder that the EML
                // steps need; on failure nothing is logged here and no file is created.
                bool isValidParams = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);

                if (!isValidParams)
                {
                    return isSuccess;
                }

                // The returned name is written back into ObjParams, so the EML file, the log
                // messages and the MSG path below all use the same name.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);
                // A non-AppointmentItem makes this cast throw InvalidCastException, which the
                // outer catch logs before returning false.
                strHtmlContent = GetPropertiesInHtmlFormat((AppointmentItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                // GetPropertiesInHtmlFormat returns null after catching an exception, so this is
                // where a rendering failure stops the conversion.
                if (String.IsNullOrEmpty(strHtmlContent))
                {
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return isSuccess;
                }

                emlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out isEmlFolderCreated);
                if (!isEmlFolderCreated)
                {
                    // TrimEnd keeps a single separator in the logged path, whether the temp folder
                    // is given as C:\Temp or C:\Temp\.
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return isSuccess;
                }

                // An out argument is written straight into the local, so after a throw
                // isEmlCreated holds whatever the helper set before failing. Only when it is still
                // false is a second attempt made with an extra false argument; an exception from
                // that attempt reaches the outer catch.
                try
                {
                    path = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((AppointmentItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, emlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlCreated);
                }
                catch
                {
                    if (!isEmlCreated)
                    {
                        path = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((AppointmentItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, emlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlCreated, false);
                    }
                }

                // Reached both when the helper reported failure without throwing and when the
                // retry also reported failure.
                if (!isEmlCreated)
                {
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return isSuccess;
                }

                // shortMsgPath goes in null and is passed by reference; a true result skips the
                // whole block below and leaves SavedFilePath null.
                isSuccess = objMethods.CheckEmbededAttachment(path, ObjParams.TempStorageFolderPath, ref shortMsgPath, m_DiskFullInfo);
                if (!isSuccess)
                {
                    // This three-argument check omits the temporary folder and runs before the MSG
                    // path is built. A failure returns false and skips the EML deletion below.
                    bool isValidDestination = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                    if (!isValidDestination)
                    {
                        return isSuccess;
                    }

                    ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);
                    bool IsShortFilePath = false;
                    // The target built here is the trimmed destination folder plus the name and
                    // MessageClass.FileExtension. The path the helper returns, not this one, is
                    // what ConvertEmlToMSG receives; that call may update it by ref, and its final
                    // value becomes SavedFilePath.
                    shortMsgPath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out IsShortFilePath);

                    isSuccess = objMethods.ConvertEmlToMSG(path, ref shortMsgPath, m_DiskFullInfo);

                    SavedFilePath = shortMsgPath;

                }
                // Runs after either route, so the temporary EML is removed whether the helper
                // returned true or false, but not when an exception or an early return skips this
                // line.
                objMethods.DeleteFile(path);

            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: ", Ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                strHtmlContent = null;
                emlFolderPath = null;
                path = null;
                shortMsgPath = null;
            }

            return isSuccess;
        }

        /// <summary>
        /// Builds the page as header, encoded subject heading, a row for each property marked
        /// ShowInMSG, and footer, then rewrites line breaks as &lt;br&gt;. Returns null if any step
        /// throws.
        /// </summary>
        private string GetPropertiesInHtmlFormat(AppointmentItem objAppointItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            StringReader sr = null;
            StringWriter sw = null;
            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);

                // HtmlEncode turns characters such as < and & in the subject into entities, so
                // they show as text instead of being read as markup.
                sb.Append("<h1 align=center>" + System.Net.WebUtility.HtmlEncode(objAppointItem.Subject) + "</h1>");
                sb.Append("<table border=1 align=center>");

                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> kvp in m_dictPropertyDetails)
                    {
                        if (kvp.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objAppointItem, kvp.Value, ref sb);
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
                // ReadLine treats \r, \n and \r\n each as one break, so a\r\r\nb is read as a, an
                // empty line and b, and comes out as a<br><br>b<br>. Every line, the last
                // included, gets a trailing <br>.
                while (sr.Peek() > -1)
                {
                    strLine = sr.ReadLine();
                    sw.Write(strLine + "<br>");
                }
                   // The result is computed before the finally block closes the reader and writer,
                   // so closing them does not affect it.
                   return sw.GetStringBuilder().ToString();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->GetPropertiesInHtmlFormat :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                //Dispose all the resources held by Objects
                sb = null;
                objAppointItem = null;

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

            // Reached only after an exception; convertCalToMSG treats the null as a rendering
            // failure.
            return null;
        }

        /// <summary>
        /// Appends the row for one property, or several rows for the recurrence object, selected by
        /// the lower-cased property name. The case labels must match the XML names in lower case
        /// exactly as spelled, including appoinmenttype.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(AppointmentItem objAppointmentItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strValue = null;
            bool isStringValue = false;
            object objValue = null;

            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "appoinmenttype":
                        // These enum-like fields are turned into display strings by the helper and
                        // written through the shared isStringValue step after the switch.
                        strValue = objMethods.GetAppointmentString(objAppointmentItem.AppoinmentType);
                        isStringValue = true;
                        break;
                    case "attachments":
                        strValue = objMethods.GetAttachmentNames(objAppointmentItem.Attachments);
                        isStringValue = true;
                        break;
                    case "busystatus":
                        strValue = objMethods.GetBusyString(objAppointmentItem.BusyStatus);
                        isStringValue = true;
                        break;
                    case "importance":
                        strValue = objMethods.GetImportanceString(objAppointmentItem.Importance);
                        isStringValue = true;
                        break;
                    case "ipmclass":
                        strValue = objMethods.GetIPMClassString(objAppointmentItem.IPMClass);
                        isStringValue = true;
                        break;
                    case "recurrencetype":
                        strValue = objMethods.GetRecurrenceTypeString(objAppointmentItem.RecurrenceType);
                        // The recurrence type row is written only when the appointment has a
                        // recurrence object; otherwise strValue is computed but dropped.
                        isStringValue = objAppointmentItem.RecurrenceObject != null;
                        break;
                    case "recurrenceobject":
                        isStringValue = false;
                        // Writes its rows straight into sb, passing the same property dictionary;
                        // isStringValue stays false, so no extra row follows.
                        objMethods.AppendRecurrenceProperties(objAppointmentItem.RecurrenceObject, ref sb, m_dictPropertyDetails);
                        break;
                    case "rtfscript":
                        isStringValue = true;
                        // Emits the RTF text as is, whereas the rtfbody case below converts the
                        // same RTFBody.
                        strValue = objAppointmentItem.RTFBody;
                        break;
                    case "rtfbody":
                        isStringValue = true;
                        // When the RTF-to-HTML conversion yields null or an empty string, plain
                        // text extracted from the same RTF is used instead.
                        strValue = objMethods.ConvertRtfToHtml(objAppointmentItem.RTFBody);
                        if (string.IsNullOrEmpty(strValue))
                        {
                            strValue = objMethods.GetPlainTextFromRtfScript(objAppointmentItem.RTFBody);
                        }
                        break;
                    default:
                        isStringValue = false;
                        // Other properties are read by name through the helper. A null value adds
                        // no row, while the string cases above add a row even when strValue is
                        // null.
                        objValue = objMethods.GetFieldValue(objAppointmentItem, objPropDetails.Name);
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
                // The exception is logged and swallowed, so GetPropertiesInHtmlFormat goes on to
                // the next property and sb keeps whatever this call appended before failing.
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", Ex);
            }
            finally
            {
                objAppointmentItem = null;
                objPropDetails = null;
            }
        }

    }
}
