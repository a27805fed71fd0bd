/*
 * Turns a sticky-note item into an MSG file. It renders the note's properties as an HTML page,
 * writes that page into a temporary EML file, and passes the EML to the shared Methods helper for
 * conversion. The constructor loads the property list once from an XML file. SaveStickyNotes then
 * runs validation, HTML building, EML creation and conversion in that order, stopping with false
 * at the first failed step. Drive-full signals from Methods are relayed through this class's own
 * eDriveFullInfo event. Exceptions are logged and swallowed, so callers see a failure only as a
 * false result.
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
    internal class StickyNoteToMSGConverter
    {
        /// <summary>
        /// Set from the argument of every SaveStickyNotes call and passed on to
        /// CheckEmbededAttachment and ConvertMailToMSG. Each save overwrites the previous value.
        /// </summary>
        bool m_DiskFullInfo = false;
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised with no arguments when the Methods instance reports a full export drive. Handlers
        /// must be attached before a save to receive it.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Helper that does validation, file handling and conversion. It stays null if the
        /// constructor fails before creating it; every later save then throws on its first use, and
        /// the exception is caught and reported as false.
        /// </summary>
        Methods objMethods = null;

        /// <summary>
        /// Property descriptions loaded from the sticky-note XML file. Only entries with ShowInMSG
        /// set become rows in the HTML table.
        /// </summary>
        Dictionary<string, PropertyDetails> m_dictPropertyDetails;

        /// <summary>
        /// Configures log4net from the application configuration, subscribes to the helper's
        /// drive-full event, then loads the property details. The empty dictionary is assigned
        /// first, so a throwing XML load leaves a non-null, empty set. In that case notes render
        /// with only their heading and no property rows.
        /// </summary>
        public StickyNoteToMSGConverter()
        {
            try
            {
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);

                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(objMethods.getApplicationPath() + "\\XML\\" + MessageClass.StickyNotePropertiesXmlFileName);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->StickyNoteToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Relays the helper's drive-full signal to this class's subscribers. The null check skips
        /// the raise when nobody is attached. An exception thrown by a subscriber is logged here
        /// instead of passing back into Methods.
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
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->objMethods_eDriveFullInfo :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the disk-full flag for the later helper calls, then delegates to
        /// convertStickyNoteToMSG. SavedFilePath is cleared first so it is assigned even when the
        /// conversion throws. It receives a path only when ConvertMailToMSG runs and sets one.
        /// </summary>
        internal bool SaveStickyNotes(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool funcStatus = false;

            m_DiskFullInfo = p_DiskFullInfo;

            SavedFilePath = null;
            try
            {
                funcStatus = convertStickyNoteToMSG(ObjParams, out SavedFilePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->SaveStickyNotes :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
            }
            return funcStatus;
        }

        /// <summary>
        /// Validates the parameters, cleans the file name, builds the HTML, creates the temp folder
        /// and the EML, then converts. If CheckEmbededAttachment returns true, that result is
        /// final: ConvertMailToMSG is skipped, SavedFilePath stays null, and the msgFilePath it
        /// fills is not returned. The temp EML is deleted only when nothing throws before that
        /// point.
        /// </summary>
        private bool convertStickyNoteToMSG(CreateParams ObjParams, out string SavedFilePath)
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

                // The cleaned name is written back into ObjParams because the same object is later
                // passed to ConvertMailToMSG.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // Casting to NoteItem throws InvalidCastException for any other item type; the
                // outer catch logs it and the method returns false. A null or empty result also
                // ends the save, and that includes the null returned when HTML building fails.
                emlFileContent = GetPropertiesInHtmlFormat((NoteItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                if (string.IsNullOrEmpty(emlFileContent))
                {
                    MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return funcStatus;
                }


                // Creating folder for temporarily storing eml files.
                destEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out result);
                if (result == false)
                {
                    // The path is rebuilt only for the log text. For example, "C:\Temp\" is
                    // trimmed to "C:\Temp", so exactly one backslash precedes TempEmlFolderName.
                    MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return funcStatus;
                }

                // If the first attempt throws before reporting success, one retry is made through
                // the overload that takes an extra false argument. An exception from the retry is
                // not caught here and reaches the outer catch.
                try
                {
                    tempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(emlFileContent, ((NoteItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, destEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated);
                }
                catch
                {
                    if (!IsEmlFileCreated) // If failed to create eml
                        tempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(emlFileContent, ((NoteItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, destEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated, false);
                }

                // Checked after both attempts, because either call can leave the flag false
                // without throwing.
                if (!IsEmlFileCreated)
                {
                    MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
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
                // Any step, including the retry, can end here. The method then returns whatever
                // funcStatus held at that moment, so an exception from DeleteFile after a
                // successful conversion still returns true.
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: ", ex);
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
        /// Builds the page in this order: the header from the CSS path, the HTML-encoded subject as
        /// a heading, a bordered table, one row per shown property, then the footer. Encoding stops
        /// characters such as &lt; or &amp; in the subject from being read as markup. Any exception
        /// makes the method return null, which the caller treats as a failed save.
        /// </summary>
        private string GetPropertiesInHtmlFormat(NoteItem objNoteItem, string CSSFilePath)
        {
            StringBuilder htmlBuilder = new StringBuilder();
            StringReader sr = null;
            StringWriter sw = null;

            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref htmlBuilder);

                htmlBuilder.Append("<h1 align=center>" + System.Net.WebUtility.HtmlEncode(objNoteItem.Subject) + "</h1>");
                htmlBuilder.Append("<table border=1 align=center>");

                // Rows follow the dictionary's enumeration order. A null or empty dictionary
                // leaves the table with no rows.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    // Appending all properties details in the email message
                    foreach (KeyValuePair<string, PropertyDetails> pair in m_dictPropertyDetails)
                    {
                        if (pair.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objNoteItem, pair.Value, ref htmlBuilder);
                        }
                    }
                }

                objMethods.AddHtmlFooterDetails(ref htmlBuilder);

                sr = new StringReader(htmlBuilder.ToString());
                sw = new StringWriter();

                string raw;
                // Each line break is replaced by "<br>" after the line. For example,
                // "<tr>\r\n<td>" becomes "<tr><br><td><br>". ReadLine accepts \n, \r or \r\n as a
                // break, and Peek returns -1 once the text is used up.
                while (sr.Peek() > -1)
                {
                    raw = sr.ReadLine();
                    sw.Write(raw + "<br>");
                }
                return sw.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Runs on both the success and the error path. The string to return has already
                // been produced before the reader and writer are closed.
                htmlBuilder = null;
                objNoteItem = null;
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
        /// Picks how to render one property from its lowercased name. Named cases compute a display
        /// string and set bIsCalculatedProp, so one row is appended after the switch. Custom
        /// properties and unmatched names append their own rows directly. An exception is logged
        /// and swallowed, so the remaining properties still render.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(NoteItem objNoteItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string propval = null;
            bool bIsCalculatedProp = false;
            object objPropVal = null;

            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "top":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.Top.ToString();
                            break;
                        }
                    case "taskmode":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.TaskMode.ToString();
                            break;
                        }
                    case "priority":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.Priority.ToString();
                            break;
                        }

                    case "left":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.Left.ToString();
                            break;
                        }

                    case "color":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.Color.ToString();
                            break;
                        }
                    // Matching recipients here keeps them out of the default lookup.
                    // bIsCalculatedProp stays false, so no row is written.
                    case "recipients":
                        {
                            break;
                        }
                    case "attachments":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.GetAttachmentNames(objNoteItem.Attachments);
                            break;
                        }
                    // Custom properties append their own rows, possibly several, so the single row
                    // after the switch is skipped.
                    case "m_objcustompropertieshash":
                        {
                            bIsCalculatedProp = false;
                            objMethods.AppendCustomProperties(objNoteItem.m_objCustomPropertiesHash, ref sb);
                            break;
                        }
                    case "importance":
                        {
                            propval = objMethods.GetImportanceString(objNoteItem.Importance);
                            bIsCalculatedProp = true;
                            break;
                        }
                    case "ipmclass":
                        {
                            propval = objMethods.GetIPMClassString(objNoteItem.IPMClass);
                            bIsCalculatedProp = true;
                            break;
                        }
                    // If HTML conversion yields null or empty, the same RTF is tried as plain
                    // text. That result is written as the value even if it is empty.
                    case "rtfbody":
                        {
                            bIsCalculatedProp = true;
                            propval = objMethods.ConvertRtfToHtml(objNoteItem.RTFBody);
                            if (string.IsNullOrEmpty(propval))
                            {
                                // if html conversion is failing then try to convert in plain text.
                                propval = objMethods.GetPlainTextFromRtfScript(objNoteItem.RTFBody);
                            }
                            break;
                        }
                    // Writes the raw RTF source as the value, without conversion.
                    case "rtfscript":
                        {
                            bIsCalculatedProp = true;
                            propval = objNoteItem.RTFBody;
                            break;
                        }
                    // The configured name is passed as written, not lowercased. A null value
                    // writes no row at all.
                    default:
                        {
                            bIsCalculatedProp = false;
                            objPropVal = objMethods.GetFieldValue(objNoteItem, objPropDetails.Name);
                            if (objPropVal != null)
                            {
                                objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objPropVal, ref sb);
                            }
                            break;
                        }
                }

                // Reached with true only by the computed cases. A null propval is still passed on
                // as the row value.
                if (bIsCalculatedProp)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, propval, ref sb);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objNoteItem = null;
                objPropDetails = null;
            }
        }
    }
}
