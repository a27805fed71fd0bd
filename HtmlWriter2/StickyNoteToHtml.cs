/*
 * Exports a sticky note item as an HTML page. SaveNote reads the note's public properties by
 * reflection, renders them as a two-column table, writes the page to a randomly named temporary
 * file, then settles the final destination path and copies the temporary file there.
 * GetShortFilePathIfExceedsLongPath and CreateNewFileIsFileExistAlready turn a requested path into
 * one that does not exist yet. When that path is longer than 242 characters they also shorten it,
 * moving it into a fallback folder when one is given. Attachments are written into a folder named
 * after the page before the page is copied, and the copy happens only if that step succeeds. The
 * field m_isRaiseLongFilePath is shared state: attachment saving clears it before each shortening
 * call so only the page path raises onExportFileNameChanged, and every shortening call sets it
 * back to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Principal;
using log4net;
using System.Reflection;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace HtmlWriter2
{
    /// <summary>
    /// Sticky note item to HTML class.
    /// </summary>
    internal class StickyNoteToHtml 
    {
        /// <summary>
        /// Signature of the handler raised when a write fails because the disk is full; it takes no
        /// arguments, so handlers are not told which file failed.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Signature of the handler told about a long-path move; it receives the path that was
        /// asked for and the folder the file was moved into.
        /// </summary>
        public delegate void ExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_exportFileNameChangedInfo);
        /// <summary>
        /// Event to check if disk space is full or not.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised from GetShortFilePathIfExceedsLongPath when a path over 242 characters is moved
        /// into the fallback folder under ShortFolderPath, and only while m_isRaiseLongFilePath is
        /// true.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;
        /// <summary>
        /// Disk full info flag.
        /// </summary>
        private bool m_diskFullInfo;
        /// <summary>
        /// When false, GetShortFilePathIfExceedsLongPath does not raise onExportFileNameChanged;
        /// that method sets it back to true on every exit, so a caller wanting silence must clear
        /// it before each call.
        /// </summary>
        private bool m_isRaiseLongFilePath;
        /// <summary>
        /// Constructor
        /// </summary>
        public StickyNoteToHtml()
        {
            m_diskFullInfo = true;
            m_isRaiseLongFilePath = true;
            // Loads log4net settings from the application configuration on every construction, so
            // the static Message.ObjLogger writes where that configuration says.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// method to check if disk space is out or not.
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            // Handlers run only when at least one is attached; any exception they throw is logged
            // here and not passed on to the caller.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception e)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->objMethods_eDriveFullInfo :: ",e);
                Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
            }
          
        }

        /// <summary>
        /// event raise method.
        /// </summary>
        private void raiseEvent()
        {
            // Used by both save paths on a disk-full error; an exception thrown by a handler is
            // logged and swallowed so the save method can still return false normally.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Remove invalid character from file name method.
        /// </summary>
        /// <param name="filename">file name string</param>
        /// <returns>correct file name</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // A null name makes Replace throw; the error is logged and the input is returned as it
            // came in.
            string Dest_FileName = filename;

            try
            {
                // Each character the platform forbids in a file name becomes an underscore, for
                // example a/b:c becomes a_b_c where slash and colon are forbidden.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                    Dest_FileName = Dest_FileName.Replace(c, '_');
                Dest_FileName = Dest_FileName.Replace('\\', '_'); // a separator under MONO_IOMAP, though Mono does not list it
            }
            catch (Exception e)
            {
                Message.ObjLogger.Error("StickyNoteToHtml->RemoveInvalidCharsFromFileName :: ",e);
                Message.ObjLogger.Error("StackTrace :: " + e.StackTrace);
            }
            return Dest_FileName;
        }

        /// <summary>
        /// This function saves a sticky note as a html.
        /// </summary>
        /// <param name="p_Params">object which holds source and destination path.</param>
        /// <param name="SavedFilePath">File path of the saved file</param>
        /// <param name="FileNameChanged">Files name is changed or not</param>
        /// <returns>True is process is successful else false.</returns>
        internal bool SaveNote(TORTEZA.Writer.CreateParams p_Params, out string SavedFilePath,out bool FileNameChanged,bool f_diskFullInfo)
        {
            // Stays false unless the final copy to the destination succeeds.
            bool Export_Result = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder objbuild = null;

            byte[] bHtml = null;
            FileStream fs = null;
            string TempFileName = null;
            bool isFileNameChanged = false;
            Random rnd = new Random();
            NoteItem objNoteItem = null;
            // The temporary page is named with a random non-negative number in the temporary
            // storage folder, for example 184756231.html; it is opened with FileMode.Create, so a
            // name clash overwrites the older file.
            TempFileName = p_Params.TempStorageFolderPath + System.IO.Path.DirectorySeparatorChar + rnd.Next() + Message.FileExtension;
            int FileNumber = 0;

            try
            {
                string _strPropName;
                object _oValue;

                //Remove invalid chars from file name.
                SavedFilePath = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // Joined with a backslash after trailing backslashes are trimmed, so folder
                // D:\Out\ and name My Note give D:\Out\My Note.html.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + @"\" + SavedFilePath + Message.FileExtension;

                //Get source message object.
                objNoteItem = (NoteItem)p_Params.objGenericMsgItem;

                //Instantiate object of StringBuilder class to build the html.
                objbuild = new StringBuilder();

                //Get all properties of source file.
                PropertyInfo[] Properties = objNoteItem.GetType().GetProperties();

                //Append html start tags
                objbuild.Append("<html><font face=\"Courier New,Arial\" size=4>");

                //Append subject as heading
                objbuild.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(objNoteItem.Subject) + "</h1>");

                //Append body start tags
                objbuild.Append("<body><font face=\"Courier New,Arial\" size=4>");

                //Start Table
                objbuild.Append("<table border ='1' align ='center'>");

                //Create html based on properties.
                foreach (PropertyInfo p in Properties)
                {
                    // Each property is read in its own try block, so a getter that throws, or an
                    // indexed property that cannot be read without arguments, is logged and
                    // skipped while the rest of the table is still built.
                    try
                    {
                        //Assign property name to _propName variable.
                        _strPropName = p.Name;

                        //Skip id, RTF, ICS path and attachment properties.
                        if ((_strPropName.Contains("_ID") == false) && !_strPropName.Contains("RTF") && !_strPropName.Contains("ICSPath") && !_strPropName.Contains("Attachments"))
                        {
                            //Get the values of properties
                            _oValue = objNoteItem.GetType().GetProperty(_strPropName).GetValue(objNoteItem, null);

                            //Check if the properties is having values or not.
                            if (!string.IsNullOrEmpty(_strPropName) && _oValue != null)
                            {
                                // Properties whose value is null produce no row; other values are
                                // turned into text with ToString and HTML-encoded by
                                // AppendProperty.
                                AppendProperty(_strPropName, ref objbuild, _oValue.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: " + e.Message);
                        Message.ObjLogger.Error("StackTrace :: " + e.StackTrace);
                    }
                }

                //Append html end tags
                objbuild.Append("</table></html>");
                // The whole page goes to the temporary file first; the destination is touched only
                // by the later copy.
                fs = new FileStream(TempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                bHtml = Encoding.UTF8.GetBytes(objbuild.ToString());

                //Write to file stream.
                fs.Write(bHtml, 0, bHtml.Length);
                // Closed here so the temporary file is released before it is copied, and nulled so
                // the finally block does not dispose it a second time.
                fs.Dispose();               
                fs = null;
                bHtml = null;

                //Short HTML path based on the input...
                string strAskedFilePath = SavedFilePath;
                // May rename the path away from an existing file, or move and shorten it when it
                // exceeds 242 characters; the return value is true only in the long-path case.
                isFileNameChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath,ref SavedFilePath);
                // Comparing with the requested path also catches a rename caused only by an
                // existing file, such as Note.html becoming Note(1).html, which the shortening
                // method does not report as true.
                FileNameChanged = isFileNameChanged || SavedFilePath != strAskedFilePath;

                //Save all attachments to destination folder.
                bool isAttachmentSaved = SaveAllAttachmentsToDestFolder(p_Params,null, SavedFilePath,f_diskFullInfo);

                //Remove invalid chars from file path.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);

                // The body always breaks, so the copy is tried at most once; if disk-full
                // reporting is off or attachments failed, nothing is copied and the result stays
                // false.
                while(f_diskFullInfo && isAttachmentSaved)
                {
                    try
                    {
                        //Copy it to destination folder.
                        System.IO.File.Copy(TempFileName, SavedFilePath, true);
                        Export_Result = true;
                        break;
                    }
                    catch (Exception e)
                    {
                        Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: ",e);
                        Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
                        // Disk-full is recognised by the exception's message text, so only a
                        // message containing that sentence raises eDriveFullInfo; every other
                        // failure just returns false.
                        if (e.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            Export_Result = false;
                            break;
                        }
                        else
                        {
                            Export_Result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure outside the copy loop, such as a failed cast of the message item or
                // a null destination, is logged and the method returns false.
                Message.ObjLogger.Error("StickyNoteToHtml->SaveNote :: " + e.Message);
                Message.ObjLogger.Error("StackTrace :: " + e.StackTrace);					
            }
            finally
            {
                //Delete file from temp location.
                if (fs != null)
                    fs.Dispose();
                // The temporary page is removed on every outcome, after any open stream has been
                // closed so that the delete is not blocked.
                if (File.Exists(TempFileName))
                    File.Delete(TempFileName);

                objNoteItem = null;
                objbuild = null;
                rnd = null;
            }
            return Export_Result;
        }

        /// <summary>
        /// Method to get the short path if path exceeds 242 chars.
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // True only when the path, after any rename away from an existing file, is longer than
            // 242 characters.
            bool returnValue = false;
            string strDestFilePath=DestinationFilePath;
            string strFileName = null;
            string strFileExt = null;
            try
            {
                // A null or empty path is left as it is and false is returned.
                if (!string.IsNullOrEmpty(strDestFilePath))
                {
                    //Rename the file name if file exist.
                    if (File.Exists(strDestFilePath))
                    {
                        // Done first, so the length test below applies to the numbered name, which
                        // can be a few characters longer.
                        DestinationFilePath=CreateNewFileIsFileExistAlready(strDestFilePath);
                        strDestFilePath = DestinationFilePath;                        
                    }

                    //Get file name
                    strFileName=DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    //Get file extension

                    try
                    {
                        // A name without a dot makes LastIndexOf return -1 and Substring throw;
                        // the empty catch then keeps the whole name in strFileName and leaves
                        // strFileExt null, which adds nothing when concatenated.
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                        strFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    { 
                        
                    }

                    //Check if destination path exceeds the maximum length.
                    if (strDestFilePath.Length > 242)
                    {
                        returnValue = true;
                    }

                    if (returnValue)
                    {
                        // With no short folder given, the file stays in its own folder and only
                        // its name is trimmed.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            // Otherwise the file moves into the fixed subfolder
                            // Message.IssueFileFolderName under ShortFolderPath, which is created
                            // if absent; the event reports that folder, not the new file name, as
                            // ChangedFileName.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objTemp = new ExportFileInfo();
                                    objTemp.OriginalFileName = strDestFilePath;
                                    objTemp.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objTemp);
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objTemp = new ExportFileInfo();
                                    objTemp.OriginalFileName = strDestFilePath;
                                    objTemp.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objTemp);
                                }
                            }
                        }

                        

                        //Create file path in short folder.
                        strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName;

                        //Assign requird filename characters.
                        int iFileNameLength = strFileName.Length;
                        // The loop trims the name by one character per pass until folder,
                        // backslash and name fit in 242 characters, stopping at one character; a
                        // 13-character folder leaves 228 name characters. The extension is added
                        // afterwards and is not counted.
                        if (strDestFilePath.Length > 242)
                        {
                            //loop till destination path become less then required path.
                            while (strDestFilePath.Length > 242)
                            {
                                if (iFileNameLength == 1)
                                {
                                    break;
                                }
                                strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName.Substring(0, iFileNameLength - 1);
                                iFileNameLength--;
                            }
                        }
                        else
                        {
                            // This value is replaced by the final assignment at the end of the try
                            // block.
                            DestinationFilePath = strDestFilePath + strFileExt;
                        }

                        string strTempFilePath = strDestFilePath + strFileExt;

                        //Rename the file name if file exist.
                        if (File.Exists(strTempFilePath))
                        {
                            // The shortened name can collide with an existing file, so it is
                            // numbered again through CreateNewFileIsFileExistAlready.
                            strTempFilePath = CreateNewFileIsFileExistAlready(strTempFilePath);
                            strDestFilePath = strTempFilePath;  
                        }else
                            strDestFilePath = strDestFilePath + strFileExt;
                    }
                    else
                    {
                        // Paths short enough keep the value set above, including any numbered
                        // rename.
                        strDestFilePath = DestinationFilePath;
                    }
                }
                DestinationFilePath = strDestFilePath;
            }
            catch (Exception e)
            {
                // The error is logged and DestinationFilePath keeps whatever value it had reached
                // before the failure.
                Message.ObjLogger.Error("StickyNoteToHtml->GetShortFilePathIfExceedsLongPath :: ", e);
                Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
            }
            // Reset on every exit, including after an error, so silencing the event lasts for one
            // call only.
            m_isRaiseLongFilePath = true;			
            return returnValue;
        }

        /// <summary>
        /// Rename file name.
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string strFolderPath = string.Empty;
            string strFileName = string.Empty;
            string strExtension = string.Empty;
            // Numbering starts at 1 and is rebuilt from the original name each time, so an
            // existing Note.html gives Note(1).html, then Note(2).html if that is taken, never
            // Note(1)(1).html.
            int fileNumber = 1;
            try
            {
                strFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                strFolderPath = Path.GetDirectoryName(p_strFilePath);
                strExtension = Path.GetExtension(p_strFilePath);

                // A path that does not exist is returned unchanged.
                while (File.Exists(p_strFilePath))
                {
                    // The folder is rejoined with a backslash; any exception is swallowed and the
                    // path reached so far is returned.
                    p_strFilePath = strFolderPath + "\\" + strFileName + "(" + fileNumber++ + ")" + strExtension;
                }
            }
            catch (Exception)
            { 
            
            }
            return p_strFilePath;
        }

        /// <summary>
        /// Appends properties to string builder object.
        /// </summary>
        /// <param name="p_PropertyName">Property name to add</param>
        /// <param name="p_objbuild">String builder object.</param>
        /// <param name="p_item">Property value..</param>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // The property name is written bold and unencoded in the first cell, aligned to the
            // top so long values line up with their label.
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            // The value is HTML-encoded, so characters such as < and & in note text show literally
            // instead of being read as markup.
            p_objbuild.Append("<td><span style='word-wrap;'>" + System.Net.WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Save all attachments to destinationfolder.
        /// </summary>
        /// <param name="p_Params">Export params.</param>
        /// <param name="AttchList">List of attachments.</param>
        /// <param name="SavedFilePath">Saved file path.</param>
        /// <returns></returns>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath,bool p_diskFullInfo)
        {
            // Starts true, so a disabled flag or an item with no attachments counts as success.
            bool returnValue = true;
            string strAttachmentFilePath = null;
            FileStream fileStream = null;
            bool isFileNameChanged = false;

            try
            {
                try
                {
                    // Runs at most once, since every path through the body breaks.
                    while (p_diskFullInfo)
                    {
                        try
                        {
                            //Check if attachment is not null and count of attachments is greater then 0.
                            if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                            {
                                // Silences onExportFileNameChanged for shortening the attachment
                                // folder, so only the page path reports renames.
                                m_isRaiseLongFilePath = false;

                                //Create attachment folder along with .html file.
                                strAttachmentFilePath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length); // the saved page's name

                                //Shorten folder path if it exceeds the long path length.
                                isFileNameChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strAttachmentFilePath);

                                //Remove invalid chars from file path.
                                strAttachmentFilePath = RemoveInvalidCharsFromFilePath(strAttachmentFilePath);

                                try
                                {
                                    // A failure to create the folder is logged but does not stop
                                    // this step; the first attachment write would then fail and
                                    // end the loop.
                                    if (!Directory.Exists(strAttachmentFilePath))
                                        Directory.CreateDirectory(strAttachmentFilePath);
                                }
                                catch (Exception e)
                                {
                                    Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ",e);
                                    Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
                                }

                                string TempAttachPath = null;

                                //Save all attachments one by one.
                                foreach (Attachment t_ItemAttachment in p_Params.objGenericMsgItem.Attachments)
                                {
                                    // Cleared again for every attachment because each shortening
                                    // call sets the flag back to true.
                                    m_isRaiseLongFilePath = false;
                                    TempAttachPath = null;
                                    //Create file path.
                                    TempAttachPath = strAttachmentFilePath + "\\" + RemoveInvalidCharsFromFileName(t_ItemAttachment.FileName);

                                    //Remove invalid chars from file path.
                                    TempAttachPath = RemoveInvalidCharsFromFilePath(TempAttachPath);

                                    //Get short path if path exceeds 242 chars.
                                    isFileNameChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref TempAttachPath);

                                    //Create filestream....
                                    using (fileStream = new FileStream(TempAttachPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        // An attachment with no content still leaves an empty
                                        // file, because the stream is created before this check.
                                        if (null != t_ItemAttachment.AsArray)
                                            fileStream.Write(t_ItemAttachment.AsArray, 0, t_ItemAttachment.AsArray.Length);
                                    }


                                }
                            }
                            // Reached after every attachment is written, or at once when there are
                            // none.
                            returnValue = true;
                            break;
                        }
                        catch (Exception e)
                        {
                            Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ",e);
                            Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
                            // The first failing attachment stops the rest; those already written
                            // stay on disk.
                            if (e.Message.Contains("There is not enough space on the disk"))
                            {
                                raiseEvent();
                                returnValue = false;
                                break;
                            }
                            else
                            {
                                returnValue = false;
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    returnValue = false;
                    Message.ObjLogger.Error("StickyNoteToHtml->SaveAllAttachmentsToDestFolder :: ",e);
                    Message.ObjLogger.Error(" StackTrace:: " + e.StackTrace);
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Replace invalid char from file path.
        /// </summary>
        /// <param name="p_strFilePath">File path to validate.</param>
        /// <returns>Corrected file path.</returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string OriginalPath = p_strFilePath;
            string strFolderPath=null;
            string strFileName=null;
            // The path is split at the first backslash: the part before it, such as the drive C:,
            // is kept as it is and only the rest is cleaned, so a drive letter's colon survives.
            try
            {
                //Get part before the first separator
                strFolderPath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));

                //Get rest of the path
                strFileName = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                // Besides the platform's invalid path characters, the characters *, ", ?, /, >, <
                // and : become underscores while backslashes stay as separators, so
                // C:\notes\a:b?.html becomes C:\notes\a_b_.html.
                foreach (char c in System.IO.Path.GetInvalidPathChars())
                    strFileName = strFileName.Replace(c, '_');

                strFileName = strFileName.Replace("*", "_");
                strFileName = strFileName.Replace("\"", "_");
                strFileName = strFileName.Replace("?", "_");
                strFileName = strFileName.Replace("/", "_");
                strFileName = strFileName.Replace(">", "_");
                strFileName = strFileName.Replace("<", "_");
                strFileName = strFileName.Replace(":", "_");

            }
            catch (Exception e)
            {
                // A null path, or one with no backslash, makes the split throw and leaves both
                // parts null, so an empty string is returned.
                Message.ObjLogger.Error("StickyNoteToHtml->RemoveInvalidCharsFromFilePath :: " + e.Message);
                Message.ObjLogger.Error("StackTrace ::" + e.StackTrace);
            }
            
            return strFolderPath + strFileName;
        }
    }
}
