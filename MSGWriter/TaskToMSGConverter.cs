/*
 * Turns a task item into an MSG file. It renders the task's properties as an HTML page, writes the
 * page into a temporary EML file, and lets the shared Methods helper convert that EML. The
 * constructor reads the task property list from an XML file once. SaveTask then validates the
 * parameters, cleans the file name, builds the HTML, creates the temp folder and EML, converts,
 * and deletes the EML. Each step stops with false on failure. A drive-full signal from Methods is
 * re-raised as this class's eDriveFullInfo event. Exceptions are logged and turned into a false
 * result rather than thrown to the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using log4net;

namespace MSGWriter
{
    internal class TaskToMSGConverter
    {
        /// <summary>
        /// Copied from each SaveTask call and handed on to CheckEmbededAttachment and
        /// ConvertMailToMSG during that save. A later call replaces it.
        /// </summary>
        bool m_DiskFullInfo = false;
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised without arguments whenever the helper reports a full export drive. It only
        /// reaches handlers attached before the save that triggers it.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Helper used for every step of the conversion. If the constructor throws before it is
        /// created, it stays null; the first save then fails with an exception that is logged, and
        /// the save returns false.
        /// </summary>
        Methods objMethods = null;

        /// <summary>
        /// Task property descriptions read from the task XML file. Only entries with ShowInMSG set
        /// are rendered. The whole dictionary is also handed to the recurrence helper.
        /// </summary>
        Dictionary<string, PropertyDetails> m_dictPropertyDetails;

        /// <summary>
        /// Sets up log4net from the application configuration and attaches the drive-full relay,
        /// then loads the property details from the XML folder under the application path. The
        /// empty dictionary assigned first stays in place if the load throws. Tasks then render
        /// with only a heading and an empty table.
        /// </summary>
        public TaskToMSGConverter()
        {
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);

                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(objMethods.getApplicationPath() + "\\XML\\" + MessageClass.TaskPropertiesXmlFileName);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->TaskToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes the helper's drive-full signal on to this class's subscribers when any exist.
        /// Unlike the other handlers, only the exception message is logged, followed by the stack
        /// trace.
        /// </summary>
        void objMethods_eDriveFullInfo()
        {
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->objMethods_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Records the disk-full flag for the helper calls made during this save, then runs
        /// convertTaskToMSG. SavedFilePath starts as null so the out argument is set on every path.
        /// It holds a path only if ConvertMailToMSG assigns one.
        /// </summary>
        internal bool SaveTask(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool funcStatus = false;

            m_DiskFullInfo = p_DiskFullInfo;

            SavedFilePath = null;
            try
            {
                funcStatus = convertTaskToMSG(ObjParams, out SavedFilePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->SaveTask :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
            }
            return funcStatus;
        }

        /// <summary>
        /// Converts one task through an intermediate EML file. Once CheckEmbededAttachment returns
        /// true, that value is the result: ConvertMailToMSG does not run, SavedFilePath stays null,
        /// and the path it writes to msgFilePath is dropped. DeleteFile removes the EML only on the
        /// path where no earlier step throws.
        /// </summary>
        private bool convertTaskToMSG(CreateParams ObjParams, out string SavedFilePath)
        {
            bool funcStatus = false;
            string emlFileContent = null;
            bool result = false;
            string destEmlFolderPath = null;
            string tempEmlFilePath = null;
            bool IsEmlFileCreated = false;
            string msgFilePath = null;
            SavedFilePath = null;

            try
            {
                bool paramResult = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                if (!paramResult)
                {
                    //no need to print any error message as the error message is already printed in ValidateParameters function.
                    return funcStatus;
                }

                // Stored back into ObjParams so that ConvertMailToMSG, which receives the same
                // object, uses the cleaned name.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // The cast to TaskItem throws InvalidCastException for other item types; the outer
                // catch logs it and the method returns false. A null page, which
                // GetPropertiesInHtmlFormat returns on error, or an empty one stops the save here.
                emlFileContent = GetPropertiesInHtmlFormat((TaskItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                if (string.IsNullOrEmpty(emlFileContent))
                {
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return funcStatus;
                }
                
                // Creating folder for temporarily storing eml files.
                destEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out result);
                if (result == false)
                {
                    // The folder path is assembled only for the message. A trailing backslash on
                    // TempStorageFolderPath is trimmed, so "D:\Work\" and "D:\Work" both log as
                    // "D:\Work\" followed by TempEmlFolderName.
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return funcStatus;
                }

                // A first attempt that throws before marking the file created gets exactly one
                // retry, using the overload with a trailing false. If the retry throws too, the
                // exception goes to the outer catch.
                try
                {
                    tempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(emlFileContent, ((TaskItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, destEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated);
                }
                catch
                {
                    if (!IsEmlFileCreated) // If failed to create eml
                        tempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(emlFileContent, ((TaskItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, destEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated, false);
                }

                // Tested after both attempts, since either call can return without throwing and
                // still leave the flag false.
                if (!IsEmlFileCreated)
                {
                    // Reports the expected EML location, built from the temp folder,
                    // TempEmlFolderName and the cleaned file name plus ".eml".
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return funcStatus;
                }

                // Check whether any attachments are embeded on the email body.
                funcStatus = objMethods.CheckEmbededAttachment(tempEmlFilePath, ObjParams.TempStorageFolderPath, ref msgFilePath, m_DiskFullInfo);
                // Convert eml file to msg file
                if (funcStatus == false)
                    funcStatus = objMethods.ConvertMailToMSG(ObjParams, out SavedFilePath, tempEmlFilePath, m_DiskFullInfo);
                // Delete temp eml file
                objMethods.DeleteFile(tempEmlFilePath);
            }
            catch (Exception ex)
            {
                // Catches failures from every step, including the retry. The returned value is
                // funcStatus as it stood when the exception occurred, so a DeleteFile exception
                // after a successful conversion still yields true.
                MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                emlFileContent = null;
                destEmlFolderPath = null;
                tempEmlFilePath = null;
                msgFilePath = null;
            }

            return funcStatus;
        }

        /// <summary>
        /// Builds the page in a fixed order: header from the CSS path, encoded subject heading, a
        /// bordered table, property rows, then footer. HtmlEncode keeps characters such as &lt; and
        /// &amp; in the subject from being parsed as tags. A caught exception makes the method
        /// return null, which the caller rejects.
        /// </summary>
        private string GetPropertiesInHtmlFormat(TaskItem objTaskItem, string CSSFilePath)
        {
            StringBuilder htmlBuilder = new StringBuilder();
            StringReader sr = null;
            StringWriter sw = null;

            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref htmlBuilder);

                htmlBuilder.Append("<h1 align=center>" + System.Net.WebUtility.HtmlEncode(objTaskItem.Subject) + "</h1>");
                htmlBuilder.Append("<table border=1 align=center>");

                // Properties are emitted in the dictionary's enumeration order. A null or empty
                // dictionary produces a table with no rows.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    // Appending all properties details in the email message
                    foreach (KeyValuePair<string, PropertyDetails> pair in m_dictPropertyDetails)
                    {
                        if (pair.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objTaskItem, pair.Value, ref htmlBuilder);
                        }
                    }
                }

                objMethods.AddHtmlFooterDetails(ref htmlBuilder);

                sr = new StringReader(htmlBuilder.ToString());
                sw = new StringWriter();

                string raw;
                // Rewrites the page so every line ends with "<br>" instead of a line break. For
                // example, "<td>a</td>\n<td>b</td>" becomes "<td>a</td><br><td>b</td><br>". Peek
                // returns -1 when no characters remain.
                while (sr.Peek() > -1)
                {
                    raw = sr.ReadLine();
                    sw.Write(raw + "<br>");
                }
                return sw.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Closes the reader and writer whether building succeeded or failed. On success
                // the return string has already been taken from the writer.
                htmlBuilder = null;
                objTaskItem = null;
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
        }

        /// <summary>
        /// Renders one task property, chosen by its lowercased name. Cases that set
        /// bIsCalculatedProp produce a string that becomes a single row after the switch.
        /// Recurrence, custom properties and the default case write their own rows. There is no
        /// "recipients" case here, so such an entry goes to the default lookup. Exceptions are
        /// logged and swallowed per property.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(TaskItem objTaskItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string propval = null;
            bool bIsCalculatedProp = false;
            object objPropVal = null;

            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    // This case and the ones down to taskstate write the value's ToString() text,
                    // with no other formatting.
                    case "actualwork":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.ActualWork.ToString();
                            break;
                        }
                    case "bodyformat":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.BodyFormat.ToString();
                            break;
                        }
                    case "delegationstate":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.DelegationState.ToString();
                            break;
                        }

                    case "flagicon":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.FlagIcon.ToString();
                            break;
                        }

                    case "flags":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.Flags.ToString();
                            break;
                        }

                    case "flagstatus":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.FlagStatus.ToString();
                            break;
                        }
                    
                    // The recurrence helper receives the builder and the full property dictionary
                    // and writes its own rows, so no row is added after the switch.
                    case "objectrecurrence":
                        {
                            bIsCalculatedProp = false;
                            objMethods.AppendRecurrenceProperties(objTaskItem.ObjectRecurrence, ref sb, m_dictPropertyDetails);
                            break;
                        }
                    case "ownership":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.Ownership.ToString();
                            break;
                        }
                    case "priority":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.Priority.ToString();
                            break;
                        }

                    case "sensitivity":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.Sensitivity.ToString();
                            break;
                        }

                    case "taskhistory":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.TaskHistory.ToString();
                            break;
                        }

                    case "taskmode":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.TaskMode.ToString();
                            break;
                        }

                    case "taskstate":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.TaskState.ToString();
                            break;
                        }
                    // Attachment names come from GetAttachmentNames as one string value.
                    case "attachments":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.GetAttachmentNames(objTaskItem.Attachments);
                            break;
                        }
                    // Importance and IPM class are written through helper methods that turn them
                    // into strings, not through a raw ToString.
                    case "importance":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.GetImportanceString(objTaskItem.Importance);
                            break;
                        }
                    case "ipmclass":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.GetIPMClassString(objTaskItem.IPMClass);
                            break;
                        }
                    // Custom properties append their own rows directly, possibly several, so
                    // bIsCalculatedProp stays false.
                    case "m_objcustompropertieshash":
                        {
                            bIsCalculatedProp = false;
                            objMethods.AppendCustomProperties(objTaskItem.m_objCustomPropertiesHash, ref sb);
                            break;
                        }
                    // If HTML conversion returns null or empty, the RTF is tried again as plain
                    // text. That second result is written even if it is empty.
                    case "rtfbody":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.ConvertRtfToHtml(objTaskItem.RTFBody);
                            if (string.IsNullOrEmpty(propval))
                            {
                                // if html conversion is failing then try to convert in plain text.
                                propval = objMethods.GetPlainTextFromRtfScript(objTaskItem.RTFBody);
                            }
                            break;
                        }
                    
                    // Shows the RTF source unchanged as the value.
                    case "rtfscript":
                        {
                            bIsCalculatedProp = true;
                            propval = objTaskItem.RTFBody;
                            break;
                        }
                    // The configured name is passed to GetFieldValue exactly as written, not
                    // lowercased. A null value skips the row.
                    default:
                        {
                            bIsCalculatedProp = false;
                            objPropVal = objMethods.GetFieldValue(objTaskItem, objPropDetails.Name);
                            if (objPropVal != null)
                            {
                                objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objPropVal, ref sb);
                            }
                            break;
                        }
                }

                // A null propval from a helper is still written as the row value for the computed
                // cases.
                if (bIsCalculatedProp)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, propval, ref sb);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objTaskItem = null;
                objPropDetails = null;
            }
        }
    }
}
