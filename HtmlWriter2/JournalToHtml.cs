/*
 * Renders a journal item as an HTML table of its readable properties and writes it to a randomly
 * named temporary file. That file is then copied to a destination path that has been cleaned of
 * invalid characters, given a numbered name if a file already exists there, and shortened or moved
 * to a fallback folder if it is longer than 242 characters. Attachments are written first, into a
 * folder named after the page, and each goes through the same cleaning and shortening steps.
 * GetShortFilePathIfExceedsLongPath reads the shared m_isRaiseLongFilePath flag to decide whether
 * to raise onExportFileNameChanged, and resets it to true after every call. Disk-full failures are
 * recognised from exception text and reported through eDriveFullInfo; other failures are logged
 * and produce a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using TORTEZA.Writer;
using System.Reflection;
using TORTEZA.SysMessagingItems;

namespace HtmlWriter2
{
    /// <summary>
    /// This class has methods for converting journals as HTML and saving them to disk.
    /// </summary>
    internal class JournalToHtml
    {
        /// <summary>
        /// Gets or sets a value indicating whether [disk full info].
        /// </summary>
        /// <value><c>true</c> if [disk full info]; otherwise, <c>false</c>.</value>
        private bool m_diskFullInfo;
        /// <summary>
        /// Gets or sets a value indicating whether [is raise long file path].
        /// </summary>
        /// <value><c>true</c> if [is raise long file path]; otherwise, <c>false</c>.</value>
        private bool m_isRaiseLongFilePath;
        /// <summary>
        /// Delegate for export drive full info
        /// </summary>
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Event for drive full info
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Drive full info event
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            // Forwards the drive-full notification to eDriveFullInfo subscribers; an exception
            // thrown by a subscriber is logged here and does not reach the caller.
            try
            {

                // An event with no subscribers is null, and invoking it would throw, so it is
                // checked first.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Delegate for export file name changed info.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        //Raised when the exportion destination file name is changed.
        public event ExportFileNameChanged onExportFileNameChanged;
        /// <summary>
        /// Raises the event.
        /// </summary>
        private void raiseEvent()
        {
            // Raises eDriveFullInfo when the page copy or an attachment write fails with a
            // disk-full message; subscriber exceptions are logged so the save can still return
            // false normally.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JournalToHtml"/> class.
        /// </summary>
        public JournalToHtml()
        {
            // m_isRaiseLongFilePath must be true for GetShortFilePathIfExceedsLongPath to report a
            // move into the fallback folder through onExportFileNameChanged.
            this.m_diskFullInfo = true;
            this.m_isRaiseLongFilePath = true;

            // Loads the log4net settings from the application's configuration file; this runs
            // again on every construction.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Removes the invalid chars from attachment name.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Replaces each character that the platform reports as invalid in a file name with
            // '_', so on Windows 'Q1/Q2: plan' becomes 'Q1_Q2_ plan'. A null name throws inside
            // the try, the error is logged, and null is returned.
            string updatedFileName = filename;
            try
            {
                //Get the invalid chars
                foreach (char strInvaildChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    updatedFileName = updatedFileName.Replace(strInvaildChar, '_');
                }
                updatedFileName = updatedFileName.Replace('\\', '_'); // a separator under MONO_IOMAP, though Mono does not list it
            }
            catch (System.Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);

            }
            return updatedFileName;
        }

        /// <summary>
        /// To save the current journal to HTML
        /// </summary>
        /// <param name="p_Params">The p_ params.</param>
        /// <param name="SavedFilePath">The saved file path.</param>
        /// <param name="FileNameChanged">if set to <c>true</c> [file name changed].</param>
        /// <param name="f_diskFullInfo">if set to <c>true</c> [f_disk full info].</param>
        /// <returns></returns>
        internal bool SaveJournal(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {

            // If an exception occurs before they are set, the out parameters keep these defaults:
            // a null path and no name change.
            bool blnSave = false;
            SavedFilePath = null;
            FileNameChanged = false;

            string destFileName = null;
            StringBuilder sbr = null;
            byte[] buffer = null;         
            FileStream fs = null;            
            bool blnTruncate = false;


            // The page is written first to a file in TempStorageFolderPath named by a random
            // non-negative integer plus Message.FileExtension; the finally block deletes it
            // however the method ends.
            Random objRandom = new Random();
            string randomFilePath = p_Params.TempStorageFolderPath + System.IO.Path.DirectorySeparatorChar + objRandom.Next() + Message.FileExtension;

            try
            {
                // Only the file name is cleaned here with the file-name rules; the whole path is
                // cleaned later with RemoveInvalidCharsFromFilePath, which keeps separators.
                destFileName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // Trailing backslashes are trimmed so that 'D:\out\' and 'D:\out' both yield
                // 'D:\out\' + name + extension with a single separator.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + destFileName + Message.FileExtension;


                // objGenericMsgItem must hold a JournalItem; any other type throws
                // InvalidCastException, which the outer catch logs, and the method returns false.
                JournalItem objJournal = (JournalItem)p_Params.objGenericMsgItem;

                sbr = new StringBuilder();

                PropertyInfo[] myPropInfo = objJournal.GetType().GetProperties();

                sbr.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // The subject is HTML-encoded, so a subject such as 'A<B' is shown literally and
                // does not open a tag.
                sbr.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(objJournal.Subject) + "</h1>");
                sbr.Append("<body><font face=\"Courier New,Arial\" size=4>");
                sbr.Append("<table border ='1' align ='center'>");



                foreach (PropertyInfo propInfo in myPropInfo)
                {
                    // The try sits inside the loop, so a getter that throws loses only its own row
                    // and the remaining properties are still written.
                    try
                    {

                        string propName = propInfo.Name;
                        // These are substring tests, so any property whose name merely contains
                        // one of these words, such as 'HasAttachments', is also left out of the
                        // table.
                        if ((!propName.Contains("_ID")) && (!propName.Contains("RTF")) && (!propName.Contains("ICSPath")) && (!propName.Contains("Attachments")))
                        {
                            object propValue = objJournal.GetType().GetProperty(propName).GetValue(objJournal, null);
                            // Properties whose value is null produce no row; every other value is
                            // written through its ToString text.
                            if (!string.IsNullOrEmpty(propName) && (propValue != null))
                                AppendProperty(propName, ref sbr, propValue.ToString());
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveJournal :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }

                sbr.Append("</table></html>");

                // The stream is disposed and set to null right after the single write, so the file
                // is closed before it is copied and the finally block does not dispose it again.
                fs = new FileStream(randomFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                //get bytes
                buffer = System.Text.Encoding.UTF8.GetBytes(sbr.ToString());

                //write the data
                fs.Write(buffer, 0, buffer.Length);

                //close the file stream
                fs.Dispose();

                //reinitialize to null;
                fs = null;

                buffer = null;

                //Get the destination saved file path, based on whether the file path is exceeding the long file path. To handle 
                //long path saving issues.
                string strAskedFilePath = SavedFilePath;
                // The asked path is kept because GetShortFilePathIfExceedsLongPath can rename to a
                // numbered file without reporting truncation.
                blnTruncate = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // Example: if 'D:\out\Notes' plus the extension already exists, the path becomes
                // 'Notes(1)' plus the extension and FileNameChanged is true although blnTruncate
                // is false.
                FileNameChanged = blnTruncate || SavedFilePath != strAskedFilePath;

                //To save all attachments if any
                bool blnAttach = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);

                //Remvoe invalid chars from the complete path because of creation of sub folder for attachment case
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);


                // The page is copied only when f_diskFullInfo is true and every attachment was
                // saved; otherwise nothing is written to the destination and the method returns
                // false. The body runs once, because every path through it ends in break.
                while (f_diskFullInfo && blnAttach)
                {
                    try
                    {
                        // Overwriting is allowed, so a file already sitting at the final cleaned
                        // path is replaced.
                        System.IO.File.Copy(randomFilePath, SavedFilePath, true);
                        blnSave = true;
                        break;
                    }
                    catch (System.Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveJournal :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);

                        // Disk-full is recognised only when the message contains this exact
                        // English text; a match raises eDriveFullInfo. Every other failure is only
                        // logged, and both cases leave blnSave false.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            blnSave = false;
                            break;
                        }
                        else
                        {
                            blnSave = false;
                            break;
                        }

                    }
                }


            }
            catch (System.Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->SaveJournal :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Runs on success and failure alike: it disposes a stream left open by an
                // exception during writing, and it deletes the temporary page so random-named
                // files do not pile up in TempStorageFolderPath.
                if (fs != null)
                    fs.Dispose();
                if (System.IO.File.Exists(randomFilePath))
                    System.IO.File.Delete(randomFilePath);
                sbr = null;
                objRandom = null;

            }
            // True only when the copy of the page to its final path succeeded.
            return blnSave;
        }


        /// <summary>
        /// Appends the property.
        /// </summary>
        /// <param name="p_PropertyName">Name of the p_ property.</param>
        /// <param name="p_objbuild">The p_objbuild.</param>
        /// <param name="p_item">The p_item.</param>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // Adds one two-cell row: the property name in bold, then the value. Only the value is
            // HTML-encoded; the name is written as it stands.
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + System.Net.WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Gets the short file path if exceeds long path.
        /// </summary>
        /// <param name="ShortFolderPath">The short folder path.</param>
        /// <param name="DestinationFilePath">The destination file path.</param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Changes DestinationFilePath in place so that it avoids an existing file and stays
            // within 242 characters, and returns true only when the length limit forced a change.
            // A null or empty path is left as it is, and the result is false.
            bool blnTruncate = false;
            string destsavedFilePath = DestinationFilePath;
            string destsavedFilePathWithoutExt = null;
            string strExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(destsavedFilePath))
                {
                    //create new file if new file is already present in the destination folder
                    if (System.IO.File.Exists(destsavedFilePath))
                    {
                        // A clash is resolved before the length is checked, so 'C:\out\Notes.htm'
                        // may become 'C:\out\Notes(1).htm' here.
                        DestinationFilePath = CreateNewFileIsFileExistAlready(destsavedFilePath);
                        destsavedFilePath = DestinationFilePath;
                    }


                    // Splits off the name after the last backslash, then the base and the
                    // extension at the last dot. With no dot in the name, Substring throws in the
                    // inner try, the whole name stays as the base and the extension stays null, so
                    // nothing is appended later.
                    destsavedFilePathWithoutExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        destsavedFilePathWithoutExt = destsavedFilePathWithoutExt.Substring(0, destsavedFilePathWithoutExt.LastIndexOf('.'));
                        strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));

                    }
                    catch (Exception)
                    {

                    }




                    //To handle the long file path exceeding more than 242 characters
                    if (DestinationFilePath.Length > 242)
                    {
                        // Here the limit is measured on the full path with its extension; the
                        // shortening loop below measures the path without the extension.
                        blnTruncate = true;
                    }

                    if (blnTruncate == true)
                    {
                        // With no fallback folder given, the shortened file stays in its own
                        // folder. Otherwise it moves to the folder named by
                        // Message.IssueFileFolderName under ShortFolderPath, which is created if
                        // it is missing.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, (DestinationFilePath.LastIndexOf('\\')));
                        }
                        else
                        {
                            if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + Message.IssueFileFolderName))
                            {
                                System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + Message.IssueFileFolderName;
                                // The event carries the original path and the fallback folder, not
                                // the final file name. It fires whether or not the folder had to
                                // be created, but only while m_isRaiseLongFilePath is true.
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objFileExportInfo = new ExportFileInfo();
                                    objFileExportInfo.OriginalFileName = destsavedFilePath;
                                    objFileExportInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objFileExportInfo);
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo objFileExportInfo = new ExportFileInfo();
                                    objFileExportInfo.OriginalFileName = destsavedFilePath;
                                    objFileExportInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(objFileExportInfo);
                                }
                            }

                        }


                        destsavedFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + destsavedFilePathWithoutExt;


                        int SubStringlength = destsavedFilePathWithoutExt.Length;

                        if ((destsavedFilePath.Length) > 242)
                        {
                            // Drops one trailing character of the base at a time until folder,
                            // backslash and base total at most 242 characters; for example, 250
                            // characters lose the last 8. The base never falls below one
                            // character, so a fallback folder that is itself too long leaves the
                            // path over the limit.
                            while ((destsavedFilePath.Length) > 242)
                            {
                                if (SubStringlength == 1)
                                    break;

                                destsavedFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + @"\" + destsavedFilePathWithoutExt.Substring(0, (SubStringlength - 1));
                                SubStringlength = SubStringlength - 1;

                            }
                        }
                        else
                        {
                            DestinationFilePath = destsavedFilePath + strExtension;
                        }

                        // The extension is appended only after shortening, and the shortened name
                        // may match an existing file, so it gets a numbered suffix in that case.
                        string strUpdatedFilePath = destsavedFilePath + strExtension;

                        //create new file if new file is already present in the destination folder
                        if (System.IO.File.Exists(strUpdatedFilePath))
                        {
                            strUpdatedFilePath = CreateNewFileIsFileExistAlready(strUpdatedFilePath);
                            destsavedFilePath = strUpdatedFilePath;
                        }
                        else
                            destsavedFilePath = destsavedFilePath + strExtension;

                    }
                    else
                    {
                        destsavedFilePath = DestinationFilePath;
                    }

                }
                // Reached only if nothing above threw; after an exception the caller keeps
                // whatever DestinationFilePath held at that point.
                DestinationFilePath = destsavedFilePath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }

            // Reset after every call, so a caller that wants the rename event suppressed must
            // clear the flag immediately before each call, as SaveAllAttachmentsToDestFolder does.
            m_isRaiseLongFilePath = true;

            return blnTruncate;


        }

        /// <summary>
        /// Creates the new file is file exist already.
        /// </summary>
        /// <param name="p_strFilePath">The p_str file path.</param>
        /// <returns></returns>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string strDirectoryPath = string.Empty;
            string strFileName = string.Empty;
            string strExtension = string.Empty;
            int iFileNum = 1;
            try
            {
                strFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                strDirectoryPath = Path.GetDirectoryName(p_strFilePath);
                strExtension = Path.GetExtension(p_strFilePath);
                // Each attempt is built from the original base name: 'a(1).htm', then 'a(2).htm',
                // and so on until a free name is found, so suffixes never stack into 'a(1)(2)'. If
                // the Path calls throw, the path passed in is returned.
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = strDirectoryPath + "\\" + strFileName + "(" + iFileNum++ + ")" + strExtension;
                }
            }
            catch (Exception)
            {
            }

            return p_strFilePath;
        }
        /// <summary>
        /// To save the attachments
        /// </summary>
        /// <param name="p_Params">The p_ params.</param>
        /// <param name="AttchList">The attch list.</param>
        /// <param name="SavedFilePath">The saved file path.</param>
        /// <param name="p_diskFullInfo">if set to <c>true</c> [p_disk full info].</param>
        /// <returns></returns>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            // Returns true without writing anything when p_diskFullInfo is false or there are no
            // attachments. The folder name is SavedFilePath minus the length of
            // Message.FileExtension, which assumes the path ends with that extension.
            bool state = true;

            string destFilePath = null;
            FileStream fs = null;
            bool blnTruncate = false;
            try
            {
                // The body runs once: both the success path and the failure path end in break.
                while (p_diskFullInfo)
                {
                    try
                    {
                        if ((p_Params.objGenericMsgItem.Attachments != null) && (p_Params.objGenericMsgItem.Attachments.Count > 0))
                        {
                            // Cleared so that moving the folder into the fallback location raises
                            // no onExportFileNameChanged; the callee resets the flag, so it is
                            // cleared again before each attachment.
                            m_isRaiseLongFilePath = false;

                            destFilePath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length); // the saved page's name
                            // The folder path gets the same clash and length handling as a file.
                            // File.Exists is false for a directory, so an existing folder of that
                            // name is reused, while a file of that name leads to a numbered folder
                            // such as 'Notes(1)'.
                            blnTruncate = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destFilePath);
                            //Remvoe invalid chars from the complete path because of creation of sub folder for attachment case
                            destFilePath = RemoveInvalidCharsFromFilePath(destFilePath);
                            //Creating folder for to keep all the attachments files
                            try
                            {
                                // A failure to create the folder is only logged; the attachment
                                // writes below then throw, and the catch turns that into a false
                                // result.
                                if (!Directory.Exists(destFilePath))
                                    Directory.CreateDirectory(destFilePath);
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }

                            string savedAttchFilePath = null;

                            foreach (TORTEZA.SysMessagingItems.Attachment attch in p_Params.objGenericMsgItem.Attachments)
                            {
                                m_isRaiseLongFilePath = false;
                                savedAttchFilePath = null;
                                savedAttchFilePath = destFilePath + @"\" + RemoveInvalidCharsFromFileName(attch.FileName); // the name alone: RemoveInvalidCharsFromFilePath keeps separators
                                // The full path is then checked for clashes and length, so two
                                // attachments both named 'a.txt' are saved as 'a.txt' and
                                // 'a(1).txt'.
                                savedAttchFilePath = RemoveInvalidCharsFromFilePath(savedAttchFilePath);
                                blnTruncate = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref savedAttchFilePath);
                                using (fs = new FileStream(savedAttchFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    // FileMode.Create has already made the file, so an attachment
                                    // with no byte array still leaves an empty file.
                                    if (!(null == attch.AsArray))
                                    {
                                        fs.Write(attch.AsArray, 0, attch.AsArray.Length);
                                    }
                                }
                            }
                        }
                        state = true;
                        break;
                    }
                    catch (System.Exception ex)
                    {
                        Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // Any failure stops the remaining attachments, and files already written
                        // stay on disk; only disk-full text also raises eDriveFullInfo.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            state = false;
                            break;
                        }
                        else
                        {
                            state = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                state = false;
                Message.ObjLogger.Error("JournalToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
            }

            return state;
        }
        /// <summary>
        /// Removes the invalid chars from attachment.
        /// </summary>
        /// <param name="p_strFilePath">The p_str file path.</param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            // Everything before the first backslash, such as the drive 'C:', is kept as it is. In
            // the rest, invalid path characters and * " ? / > < : become '_' while backslashes
            // survive, so 'C:\out\a:b?.htm' becomes 'C:\out\a_b_.htm'.
            string updatedFilePath = p_strFilePath;
            string drive = null; string folderpath = null;
            try
            {

                // With no backslash, IndexOf returns -1 and Substring throws; a null path throws
                // as well. The error is logged and, because both parts are still null, an empty
                // string is returned.
                drive = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                folderpath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));


                //Get the invalid chars
                foreach (char strInvaildChar in System.IO.Path.GetInvalidPathChars())
                {
                    folderpath = folderpath.Replace(strInvaildChar, '_');
                }

                // The explicit replacements cover characters that are not certain to be in
                // GetInvalidPathChars, such as ':' outside the drive part.
                folderpath = folderpath.Replace("*", "_");
                folderpath = folderpath.Replace("\"", "_");
                folderpath = folderpath.Replace("?", "_");
                folderpath = folderpath.Replace("/", "_");
                folderpath = folderpath.Replace(">", "_");
                folderpath = folderpath.Replace("<", "_");
                folderpath = folderpath.Replace(":", "_");

            }
            catch (System.Exception ex)
            {
                Message.ObjLogger.Error("JournalToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);

            }
            return drive + folderpath;
        }
    }
}
