/*
 * Renders a task item's readable public properties as an HTML table, saves the page under a
 * cleaned and, if needed, shortened destination path, and writes the item's attachments into a
 * folder named after that page. SaveTask drives the flow: it builds the HTML, writes it to a
 * random temporary file, resolves the final path with GetShortFilePathIfExceedsLongPath, saves the
 * attachments, and only then copies the temporary file into place. The shared flag
 * m_isRaiseLongFilePath decides whether path shortening raises onExportFileNameChanged; attachment
 * saving clears it before each shortening call, and every such call sets it back to true. A
 * failure whose message reports a full disk raises eDriveFullInfo. Errors are logged and turned
 * into a false result rather than thrown.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TORTEZA.SysMessagingItems;
using System.Reflection;
using TORTEZA.Writer;
#endregion

namespace HtmlWriter2
{
    internal class TaskToHtml
    {
        #region Private Members

#pragma warning disable 0414
        private bool m_diskFullInfo;

        /// <summary>
        /// Gates onExportFileNameChanged inside GetShortFilePathIfExceedsLongPath; it must be
        /// cleared before each call that should stay silent, because that method resets it to true
        /// on every exit.
        /// </summary>
        private bool m_isRaiseLongFilePath;
#pragma warning restore 0414

        /// <summary>
        /// Export Drive full info.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Export change file name
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Raised with no arguments when a copy or an attachment write fails with the disk-space
        /// message.
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// The payload's ChangedFileName holds the folder the path was moved to, not the full new
        /// file path.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);


        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Both flags start true, and log4net is configured from the application's XML
        /// configuration so that Message.ObjLogger output has somewhere to go.
        /// </summary>
        public TaskToHtml()
        {
            this.m_diskFullInfo = true;
            this.m_isRaiseLongFilePath = true;
            log4net.Config.XmlConfigurator.Configure();
        }
        #endregion Constructor

        /// <summary>
        /// Forwards to eDriveFullInfo subscribers; an exception thrown by a handler is logged and
        /// not passed on.
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                if (this.eDriveFullInfo != null) this.eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called from the disk-full branches of SaveTask and SaveAllAttachmentsToDestFolder;
        /// handler exceptions are swallowed so the caller can still set its false result and leave
        /// its loop.
        /// </summary>
        private void raiseEvent()
        {
            try
            {
                if (this.eDriveFullInfo != null) this.eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Remove the Invalid Characters from the file name
        /// </summary>
        /// <param name="filename">File Name</param>
        /// <returns>Chnaged File Name</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Each invalid file-name character becomes an underscore; on Windows "a:b?" becomes
            // "a_b_". A null name throws inside the try, is logged, and comes back as null.
            string p_strFile = filename;
            try
            {
                foreach (char i in System.IO.Path.GetInvalidFileNameChars())
                {
                    p_strFile = p_strFile.Replace(i, '_');
                }
                // With the backslash gone, the result can be joined after a "\\" separator without
                // creating an extra folder level.
                p_strFile = p_strFile.Replace('\\', '_'); // a separator under MONO_IOMAP, though Mono does not list it
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return p_strFile;
        }

        /// <summary>
        /// Save Task to a HTML file
        /// </summary>
        internal bool SaveTask(TORTEZA.Writer.CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // retVal stays false unless the final copy succeeds, so every early failure reports
            // false.
            bool retVal = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder builder = null;
            byte[] tempBuffer = null;
            FileStream fs = null;
            bool isDestinationFilePathChanged = false;
            string sanitizedFileName = null;
            string tempFileName = null;
            Random r = new Random();
            // The temporary name is a random non-negative integer plus the page extension inside
            // the temp folder; a clash with an existing file overwrites it because the stream
            // opens with FileMode.Create.
            tempFileName = p_Params.TempStorageFolderPath + System.IO.Path.DirectorySeparatorChar + r.Next() + Message.FileExtension;
            try
            {

                sanitizedFileName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);

                // Trailing backslashes are trimmed so "C:\Out\" and "C:\Out" both give "C:\Out\" +
                // name + extension.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + sanitizedFileName + Message.FileExtension;
                // If the item is not a TaskItem, the cast throws, the outer catch logs it, and
                // SaveTask returns false with no file written.
                TaskItem t = (TaskItem)p_Params.objGenericMsgItem;

                builder = new StringBuilder();
                // Reflection takes the public properties of the runtime type, so a derived task
                // type adds its own rows.
                PropertyInfo[] Properties = t.GetType().GetProperties();

                builder.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // The subject is HTML-encoded, so markup in it is shown as text.
                builder.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(t.Subject) + "</h1>");
                builder.Append("<body><font face=\"Courier New,Arial\" size=4>");
                builder.Append("<table border ='1' align ='center'>");

                foreach (PropertyInfo p in Properties)
                {
                    try
                    {
                        string name = p.Name;

                        // Names are matched by substring, so any property whose name contains
                        // "_ID", "RTF", "ICSPath" or "Attachments" is left out of the table, for
                        // example one named "Entry_ID".
                        if (!name.Contains("_ID") && !name.Contains("RTF") && !name.Contains("ICSPath") && !name.Contains("Attachments"))
                        {
                            // Reading a value can throw, for instance for an indexed property; the
                            // per-property catch logs it and the table continues with the next
                            // property.
                            object item = t.GetType().GetProperty(name).GetValue(t, null);

                            // Null values produce no row; any other value is shown through its
                            // ToString.
                            if (!String.IsNullOrEmpty(name) && item != null)
                                AppendProperty(name, ref builder, item.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("TaskToHtml->SaveTask :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);

                    }
                }
                builder.Append("</table></html>");

                // The page is written without a byte-order mark, since Encoding.UTF8.GetBytes does
                // not emit one.
                fs = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                tempBuffer = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                fs.Write(tempBuffer, 0, tempBuffer.Length);
                fs.Dispose();
                // Clearing fs after disposing keeps the finally block from disposing it a second
                // time.
                fs = null;
                tempBuffer = null;

                // FileNameChanged also becomes true when only a name clash was resolved: if
                // C:\Out\Meeting plus the extension already exists, the path gains "(1)" before
                // the extension, isExceeds stays false, but the two paths differ.
                string strAskedFilePath = SavedFilePath;
                isDestinationFilePathChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = isDestinationFilePathChanged || SavedFilePath != strAskedFilePath;

                // Attachments are written before the page is copied, into a folder named from the
                // resolved page path; if they fail, the copy loop is skipped and SaveTask returns
                // false.
                bool isAttachmentSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);


                // This cleaning runs after FileNameChanged is computed, so characters it replaces
                // are not reflected in that flag, although SavedFilePath returns the cleaned path.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);

                #region Copy To Final Destination

                // Every path through the body ends in break, so the copy is tried at most once;
                // when f_diskFullInfo is false no copy happens and the result is false.
                while (f_diskFullInfo && isAttachmentSaved)
                {
                    try
                    {
                        // Overwrite is allowed because a clash was already resolved by
                        // GetShortFilePathIfExceedsLongPath.
                        File.Copy(tempFileName, SavedFilePath, true);

                        retVal = true;

                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("TaskToHtml->SaveTask :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // Disk-full is recognised only by this text in the exception message, so a
                        // message worded differently takes the plain failure branch.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            retVal = false;
                            break;
                        }
                        else
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->SaveTask :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
                // The temporary page is deleted on success and on failure alike; on success the
                // copy at the destination remains.
                if (File.Exists(tempFileName))
                    File.Delete(tempFileName);

                builder = null;
                r = null;
            }

            return retVal;
        }

        /// <summary>
        /// This function will get the Shorten file, if it's longer then 242 chars.
        /// </summary>
        /// <param name="DestinationFilePath">Destination file path</param>
        /// <returns>Retun the Short destination file path. 
        /// Return true if the File Path Has been Changed.
        /// return false if the File Path is not Changed.
        /// </returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // The result reports only whether the length limit was exceeded; a collision rename
            // alone changes DestinationFilePath but still returns false.
            bool isExceeds = false;
            string OriginalDestinationFilePath = DestinationFilePath;
            string strFileNameWithOutExtension = null;
            string strFileTypeExtension = null;

            try
            {
                if (!String.IsNullOrEmpty(OriginalDestinationFilePath))
                {
                    if (File.Exists(OriginalDestinationFilePath))
                    {
                        // An existing target is renamed first, so the length check below measures
                        // the numbered name.
                        DestinationFilePath = CreateNewFileIsFileExistAlready(OriginalDestinationFilePath);
                        OriginalDestinationFilePath = DestinationFilePath;
                    }

                    // Despite its name, this first holds the full file name after the last
                    // backslash; the next step strips the extension.
                    strFileNameWithOutExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                    try
                    {
                        // With no dot, LastIndexOf gives -1 and Substring throws; the empty catch
                        // leaves the full name in place and the extension null, which later
                        // concatenates as nothing.
                        strFileNameWithOutExtension = strFileNameWithOutExtension.Substring(0, strFileNameWithOutExtension.LastIndexOf('.'));
                        strFileTypeExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));


                    }
                    catch (Exception)
                    {
                    }

                    // 242 characters is the limit; the checks compare the whole path length,
                    // extension included.
                    if (DestinationFilePath.Length > 242)
                    { isExceeds = true; }

                    if (isExceeds == true)
                    {
                        // Without a short folder, the shortened name stays in the destination's
                        // own folder.
                        if (String.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            // With a short folder, the file moves into its
                            // Message.IssueFileFolderName subfolder, which is created on first
                            // use; both branches then report the move if the flag allows.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                #region Export File Name Changed..

                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo exportNameChangedObj = new ExportFileInfo();

                                    exportNameChangedObj.OriginalFileName = OriginalDestinationFilePath;
                                    exportNameChangedObj.ChangedFileName = ShortFolderPath;
                                    if (this.onExportFileNameChanged != null)
                                        this.onExportFileNameChanged(exportNameChangedObj);
                                }
                                #endregion Export File Name Changed..

                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                #region Export File Name Changed..

                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo exportNameChangedObj = new ExportFileInfo();

                                    exportNameChangedObj.OriginalFileName = OriginalDestinationFilePath;
                                    exportNameChangedObj.ChangedFileName = ShortFolderPath;
                                    if (this.onExportFileNameChanged != null)
                                        this.onExportFileNameChanged(exportNameChangedObj);
                                }

                                #endregion Export File Name Changed..
                            }
                        }

                        // The shortened path is first built without the extension, so the trimming
                        // loop below measures it without the extension.
                        OriginalDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileNameWithOutExtension;
                        int filePathToSplit = strFileNameWithOutExtension.Length;

                        if (OriginalDestinationFilePath.Length > 242)
                        {
                            // One trailing character is cut from the name per pass; with a
                            // 230-character folder and a 20-character name the path is 251 long,
                            // and nine passes leave an 11-character name and a length of 242.
                            // Trimming stops at a one-character name even if the path is still too
                            // long.
                            while (OriginalDestinationFilePath.Length > 242)
                            {
                                if (filePathToSplit == 1)
                                {
                                    break;
                                }
                                OriginalDestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileNameWithOutExtension.Substring(0, filePathToSplit - 1);
                                filePathToSplit--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = OriginalDestinationFilePath + strFileTypeExtension;
                        }
                        //
                        // Check,if the file name down in folder also
                        //
                        string strTempFilePath = OriginalDestinationFilePath + strFileTypeExtension;
                        // The shortened name can clash with a file already in the target folder,
                        // so it is numbered the same way as the original.
                        if (File.Exists(strTempFilePath))
                        {
                            //
                            // Create a new file name, if file exists.
                            //
                            strTempFilePath = this.CreateNewFileIsFileExistAlready(strTempFilePath);
                            OriginalDestinationFilePath = strTempFilePath;
                        }
                        else//use this patch when the file having the folder name 
                            OriginalDestinationFilePath += strFileTypeExtension;
                    }
                    else
                    {
                        OriginalDestinationFilePath = DestinationFilePath;
                    }

                }
                // This runs for every non-empty input, so callers get the renamed or shortened
                // path; an empty or null input passes through unchanged.
                DestinationFilePath = OriginalDestinationFilePath;

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // The flag is reset even after an exception, so a caller that wants silence must clear
            // it again before the next call.
            m_isRaiseLongFilePath = true;
            return isExceeds;
        }

        /// <summary>
        /// Create a new file name, if file exists in the destination folder.
        /// </summary>
        /// <param name="p_strFilePath">Original file path</param>
        /// <returns>New file path</returns>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string strFileName = string.Empty;
            string strFolderPath = string.Empty;
            string strFileExtension = string.Empty;
            // Numbering always starts from the original name, so with a.htm and a(1).htm present
            // the result is a(2).htm, never a(1)(1).htm.
            int seq = 1;
            try
            {
                strFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                strFolderPath = System.IO.Path.GetDirectoryName(p_strFilePath);
                strFileExtension = System.IO.Path.GetExtension(p_strFilePath);
                // A path that does not exist is returned unchanged; File.Exists is false for
                // folders, so an existing folder of the same name is not treated as a clash.
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = strFolderPath + "\\" + strFileName + "(" + (seq++) + ")" + strFileExtension;
                }
            }
            catch (Exception)
            {
            }
            return p_strFilePath;
        }

        /// <summary>
        /// This function able to create a Table of Properties.
        /// </summary>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + System.Net.WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Save attachemnts to the destination folder // file name.
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(TORTEZA.Writer.CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            // Starting at true means an item without attachments reports success without touching
            // the disk.
            bool retVal = true;
            string strAttchFolderPath = null;
            FileStream tempWriteFile = null;
            bool IsFileChanged = false;
            string DestAttachFile = null;
            try
            {

                // Each branch of the body ends in break, so this runs at most once; when
                // p_diskFullInfo is false nothing is written and true is returned.
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            // Clearing the flag keeps the attachment folder's shortening from
                            // raising onExportFileNameChanged.
                            this.m_isRaiseLongFilePath = false;
                            // Cutting the extension length off the page path names the folder
                            // after the page, so C:\Out\Meeting plus the extension gives
                            // C:\Out\Meeting.
                            strAttchFolderPath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length); // the saved page's name
                            IsFileChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strAttchFolderPath);

                            strAttchFolderPath = RemoveInvalidCharsFromFilePath(strAttchFolderPath);
                            try
                            {
                                // A failure to create the folder is only logged; the writes that
                                // follow then fail and the outer catch returns false.
                                if (!Directory.Exists(strAttchFolderPath))
                                { Directory.CreateDirectory(strAttchFolderPath); }
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }

                            DestAttachFile = null;
                            foreach (Attachment a in p_Params.objGenericMsgItem.Attachments)
                            {
                                // Cleared again on every pass because each shortening call sets
                                // the flag back to true.
                                this.m_isRaiseLongFilePath = false;
                                DestAttachFile = null;
                                // The attachment name is cleaned, then the whole path, then
                                // clashes are numbered, so two attachments both named report.pdf
                                // are saved as report.pdf and report(1).pdf.
                                DestAttachFile = strAttchFolderPath + "\\" + RemoveInvalidCharsFromFileName(a.FileName);
                                DestAttachFile = RemoveInvalidCharsFromFilePath(DestAttachFile);
                                IsFileChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref DestAttachFile);

                                using (tempWriteFile = new FileStream(DestAttachFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    // An attachment with no byte array still produces an empty
                                    // file.
                                    if (null != a.AsArray)
                                        tempWriteFile.Write(a.AsArray, 0, a.AsArray.Length);
                                }
                            }
                        }
                        retVal = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // Same disk-full check as the page copy in SaveTask, matched on message
                        // text.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            retVal = false;
                            break;
                        }
                        else
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Message.ObjLogger.Error("TaskToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // The using block has already disposed the last stream; disposing a FileStream
                // again has no effect.
                if (tempWriteFile != null)
                {
                    tempWriteFile.Dispose();
                    tempWriteFile = null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// This function only removes the Invalid chars from File Name which occured while invoking.
        /// </summary>
        /// <param name="p_strFilePath">File Path</param>
        /// <returns>Modified File path</returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string strFilePath = p_strFilePath;
            string strTempDrive = null;
            string strTempfilePath = null;
            try
            {
                // The part before the first backslash is kept untouched so a drive colon survives:
                // "C:\Out\a?b:c" splits into "C:" and "\Out\a?b:c".
                strTempDrive = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strTempfilePath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));


                // Characters are replaced only in the part after the drive; the explicit list
                // covers file-name characters such as "*", "?" and ":" that GetInvalidPathChars
                // may not return. Backslashes are kept, so the example becomes "C:\Out\a_b_c".
                foreach (char ch in System.IO.Path.GetInvalidPathChars())
                {
                    strTempfilePath = strTempfilePath.Replace(ch, '_');
                }

                strTempfilePath = strTempfilePath.Replace("*", "_");
                strTempfilePath = strTempfilePath.Replace("\"", "_");
                strTempfilePath = strTempfilePath.Replace("?", "_");
                strTempfilePath = strTempfilePath.Replace("/", "_");
                strTempfilePath = strTempfilePath.Replace(">", "_");
                strTempfilePath = strTempfilePath.Replace("<", "_");
                strTempfilePath = strTempfilePath.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("TaskToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            // A path with no backslash makes Substring throw before either part is set, and the
            // concatenation of two nulls returns an empty string.
            return strTempDrive + strTempfilePath;
        }

    }
}
