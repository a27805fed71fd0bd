/*
 * Exports a contact item as an HTML page that lists its public property values, and writes its
 * attachments to a folder beside the page. SaveContact builds the page in memory through
 * reflection and AppendProperty, then writes it to a randomly named temp file. It resolves the
 * final path with GetShortFilePathIfExceedsLongPath, which adds numbered names and caps the
 * length. It then saves the attachments through SaveAllAttachmentsToDestFolder, copies the temp
 * file into place and deletes the temp file. Failures are logged and returned as false; disk-full
 * failures also raise eDriveFullInfo, and long-path moves raise onExportFileNameChanged. The flag
 * m_isRaiseLongFilePath is shared between the attachment saver and the path shortener so that
 * attachment paths raise no rename event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using System.Reflection;
using TORTEZA.MessagingHelper;
using System.Text;

namespace HtmlWriter2
{
    internal class ContactsToHtml
    {
        #region MEMBER_VARIABLES


        private bool m_diskFullInfo = true;

        /// <summary>
        /// When false, the next GetShortFilePathIfExceedsLongPath call does not raise
        /// onExportFileNameChanged; that method sets it back to true on every exit, so each
        /// suppression lasts for one call only.
        /// </summary>
        private bool m_isRaiseLongFilePath = true;

        #endregion


        #region EVENTS

        /// <summary>
        /// Raised through raiseEvent when a page copy or attachment write fails with a disk-full
        /// message; it carries no arguments, so subscribers learn only that space ran out.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath when a path longer than 242 characters is
        /// moved into the issue folder under ShortFolderPath, unless m_isRaiseLongFilePath is
        /// false.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion

        /// <summary>
        /// Delegate of export drive full
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// Delegate of export filename changed
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);

        #region CONSTRUCTORS

        /// <summary>
        /// constructor 
        /// </summary>
        public ContactsToHtml()
        {

            // Reads log4net settings from the application's XML configuration each time an
            // instance is created.
            log4net.Config.XmlConfigurator.Configure();

        }
        #endregion


        /// <summary>
        /// Function to invoke the OnMsgExportDrive full event
        /// to notify the caller for file save 
        /// failure due to Drive full
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            // A subscriber that throws is logged here and not rethrown, so a failing handler
            // cannot abort the export.
            try
            {

                if (eDriveFullInfo != null)
                    eDriveFullInfo();

            }

            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises the drive full event
        /// </summary>
        private void raiseEvent()
        {
            // Called from SaveContact and SaveAllAttachmentsToDestFolder on disk-full; handler
            // exceptions are logged and swallowed, so the caller still sets its false result and
            // leaves its loop.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }


        #region METHODS
        /// <summary>
        /// Function to remove invalid character from file names
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Starts as the input, so the caller gets the name back even if something throws; a
            // null name makes Replace throw, which is logged, and null is returned.
            string sanitisedNameSafe = filename;
            try
            {
                // Each character the platform forbids in file names becomes an underscore, e.g. on
                // Windows "Smith: John?" becomes "Smith_ John_".
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    sanitisedNameSafe = sanitisedNameSafe.Replace(c, '_');
                }
                sanitisedNameSafe = sanitisedNameSafe.Replace('\\', '_'); // a separator under MONO_IOMAP, though Mono does not list it

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return sanitisedNameSafe;
        }




        ///**********************************************************************************
        /// <description>
        ///     Saves the Item to the Disk.
        /// </description>
        /// <param name="p_Params"> Data such as MAPI Store, EntryID, Destination Path will be stored. 
        ///                        Will be used for saving</param>
        ///**********************************************************************************
        internal bool SaveContact(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, Boolean f_diskFullInfo)
        {
            //Flag to indicate whether the function succeeded or not
            bool bRetVal = false;
            // Out parameters are assigned first so they hold null and false even when an exception
            // ends the method early.
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder html = null;
            byte[] bytes = null;
            FileStream fs = null;
            Boolean isShortFilePath = false;
            string sanitizedFileName = null;
            // The temp path is a random non-negative int plus Message.FileExtension inside
            // TempStorageFolderPath, so the page can be written in full before it is placed at the
            // destination.
            Random randomNumberGenerator = new Random();
            string TempfilePath = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar
                + randomNumberGenerator.Next() + Message.FileExtension;

            uint counter = 0;

            try
            {

                // The name is sanitised before the folder is joined, so separators inside a
                // contact name cannot create subfolders.
                sanitizedFileName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                // Trailing backslashes are trimmed so that folder C:\out\ and name Bob give
                // C:\out\Bob plus the extension, without a doubled separator.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\')
                                    + @"\" + sanitizedFileName + Message.FileExtension;

                // A non-contact item makes this cast throw; the outer catch logs it and the method
                // returns false after the finally block deletes any temp file.
                ContactItem contactItem = (ContactItem)p_Params.objGenericMsgItem;

                html = new StringBuilder();
                PropertyInfo[] Properties;
                // Every public property of the runtime type is a candidate table row, in the order
                // reflection returns them.
                Properties = contactItem.GetType().GetProperties();

                html.Append("<html><font face=\"Courier New,Arial\" size=4>");
                // The subject is HTML-encoded so markup characters in it show as text.
                html.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(contactItem.Subject) + "</h1>");

                html.Append("<body><font face=\"Courier New,Arial\" size=4>");
                html.Append("<table border ='1' align ='center'>");

                foreach (PropertyInfo pInfo in Properties)
                {
                    try
                    {
                        String pName = pInfo.Name;
                        // Names that contain _ID, RTF, ICSPath or Attachments anywhere are left
                        // out; attachments are written as separate files instead.
                        if (!(pName.Contains("_ID") || pName.Contains("RTF")
                            || pName.Contains("ICSPath") || pName.Contains("Attachments")))
                        {
                            // Each property is read inside its own try, so one failing getter
                            // drops only its row.
                            object item = contactItem.GetType().GetProperty(pName).GetValue(contactItem, null);
                            // Null values produce no row; other values are rendered with ToString.
                            if (!string.IsNullOrEmpty(pName) && item != null)
                                AppendProperty(pName, ref html, item.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("ContactsToHtml->SaveContact :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }
                html.Append("</table></html>");

                // The stream is disposed before the copy below, so the whole page is on disk and
                // the file is not held open.
                fs = new FileStream(TempfilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                bytes = Encoding.UTF8.GetBytes(html.ToString());
                fs.Write(bytes, 0, bytes.Length);
                fs.Dispose();
                fs = null;
                bytes = null;

                counter = 0;
                string strAskedFilePath = SavedFilePath;
                // This may replace SavedFilePath with a numbered name when the file already
                // exists, or move and truncate it when it is longer than 242 characters.
                isShortFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                // True when the path was shortened or only renamed, e.g. C:\out\Bob.html becoming
                // C:\out\Bob(1).html because the first already existed.
                FileNameChanged = isShortFilePath || SavedFilePath != strAskedFilePath;
                if (isShortFilePath)
                    counter = 0;

                // Attachments are saved first, and the page is copied only when every attachment
                // write succeeded.
                bool isAttachmentSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);

                // Keeps the drive part and replaces invalid path characters in the rest with
                // underscores before the copy.
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);
                // Every branch of the body breaks, so at most one copy is attempted; when
                // f_diskFullInfo is false nothing is copied and false is returned.
                while (f_diskFullInfo && isAttachmentSaved)
                {
                    try
                    {
                        // Overwrite is on, so a file already at the resolved path is replaced.
                        File.Copy(TempfilePath, SavedFilePath, true);
                        bRetVal = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("ContactsToHtml->SaveContact :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);

                        //Adding a check of disk full, end-user
                        //need that info atleast
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            // Subscribers to eDriveFullInfo are told only of the disk-full case;
                            // other copy errors just log and return false.
                            raiseEvent();

                            bRetVal = false;
                            break;
                        }
                        bRetVal = false;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->SaveContact :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
                // The temp file is removed on success and on failure alike, since a successful
                // copy has already placed the page at the destination.
                if (File.Exists(TempfilePath))
                    File.Delete(TempfilePath);

                html = null;

                randomNumberGenerator = null;
            }

            return bRetVal;

        }

        /// <summary>
        /// Adds one two-cell table row: the property name in bold, and the value HTML-encoded
        /// inside a span; the name is not encoded, as reflected property names hold no markup
        /// characters.
        /// </summary>
        internal void AppendProperty(String p_PropertyName, ref StringBuilder p_objbuild, String p_item)
        {
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + System.Net.WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }


        /// <summary>
        /// Resolves DestinationFilePath in place. It adds a (n) suffix when the file exists. When
        /// the result exceeds 242 characters, it moves the file into ShortFolderPath's issue
        /// folder, or keeps its own folder if none is given, and truncates the name to fit. It
        /// returns true only in that long-path case; after a logged exception, DestinationFilePath
        /// keeps whatever value it had reached.
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool isShortPath = false;

            // DestinationFolderPath holds the full file path, not a folder; the event reports it
            // as OriginalFileName.
            string DestinationFolderPath = DestinationFilePath;
            string ShortPath = DestinationFilePath;

            string filename = null;
            string extension = null;
            try
            {
                // Null or empty input skips every step and comes back unchanged with false.
                if (!string.IsNullOrEmpty(DestinationFolderPath))
                {
                    // File.Exists is false for directories, so an existing attachment folder is
                    // reused rather than renamed.
                    if (System.IO.File.Exists(DestinationFolderPath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(DestinationFolderPath);
                        DestinationFolderPath = DestinationFilePath;
                    }

                    filename = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    // A name without a dot makes Substring get -1 and throw; the empty catch then
                    // leaves filename whole and extension null, which adds nothing when
                    // concatenated.
                    try
                    {
                        filename = filename.Substring(0, filename.LastIndexOf('.'));
                        extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex) { }
                    // Example: a 250-character path sets isShortPath, while a path of 242 or fewer
                    // keeps its location, apart from any (n) rename.
                    if (DestinationFilePath.Length > 242)
                    {
                        isShortPath = true;
                    }

                    if (isShortPath)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            // Without a ShortFolderPath the file stays in its own folder and only
                            // its name is truncated; this branch raises no event.
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));

                        }
                        else
                        {
                            // Both branches use ShortFolderPath\IssueFileFolderName, creating it
                            // when absent, and report the move with ChangedFileName set to that
                            // folder rather than to the final file path.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo eptFileInfo = new ExportFileInfo();
                                    eptFileInfo.OriginalFileName = DestinationFolderPath;
                                    eptFileInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(eptFileInfo);
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath)
                                {
                                    ExportFileInfo eptFileInfo = new ExportFileInfo();
                                    eptFileInfo.OriginalFileName = DestinationFolderPath;
                                    eptFileInfo.ChangedFileName = ShortFolderPath;
                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(eptFileInfo);
                                }

                            }

                        }
                        // The length test below measures folder plus name only; the extension and
                        // any (n) suffix are appended afterwards.
                        ShortPath = ShortFolderPath.TrimEnd('\\') + @"\" + filename;

                        int iCount = filename.Length;

                        if (ShortPath.Length > 242)
                        {
                            // Drops one trailing character per pass until the path fits or one
                            // character remains; e.g. a 230-character folder leaves 11 characters
                            // of name (230 + 1 + 11 = 242).
                            while (ShortPath.Length > 242)
                            {
                                if (iCount == 1)
                                {
                                    break;
                                }

                                ShortPath = ShortFolderPath.TrimEnd('\\') + @"\" + filename.Substring(0, iCount - 1);
                                iCount -= 1;

                            }
                        }
                        else
                        {
                            DestinationFilePath = ShortPath + extension;

                        }
                        // The path with its extension is made unique if already taken, so a
                        // truncated name that collides gets a (n) suffix.
                        string shortPathWithexten = ShortPath + extension;

                        if (File.Exists(shortPathWithexten))
                        {
                            shortPathWithexten = CreateNewFileIsFileExistAlready(shortPathWithexten);
                            ShortPath = shortPathWithexten;
                        }
                        else
                            ShortPath = ShortPath + extension;



                    }
                    else
                    {
                        ShortPath = DestinationFilePath;
                    }

                }
                DestinationFilePath = ShortPath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // Reset on every exit, including after a logged exception, so a caller's suppression
            // covers only this one call.
            m_isRaiseLongFilePath = true;
            return isShortPath;
        }

        /// <summary>
        /// Returns the first free variant by inserting (1), (2) and so on before the extension,
        /// each built from the original name, e.g. C:\out\Bob.html gives C:\out\Bob(1).html, then
        /// C:\out\Bob(2).html. A path that does not exist is returned unchanged; errors are
        /// swallowed and the last candidate is returned.
        /// </summary>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string filePath = string.Empty;
            string filename = string.Empty;
            string extension = string.Empty;
            int counter = 1;

            try
            {
                filename = Path.GetFileNameWithoutExtension(p_strFilePath);

                filePath = Path.GetDirectoryName(p_strFilePath);
                extension = Path.GetExtension(p_strFilePath);
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = filePath + "\\" + filename + "(" + counter++ + ")" + extension;
                }
            }
            catch (Exception ex)
            { }
            return p_strFilePath;
        }

        /// <summary>
        /// This function saves all the attachments to the destination folder
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, Boolean p_diskFullInfo)
        {
            bool ret = true;
            string AttachFolderPath = null;
            FileStream fs = null;            
            Boolean isShortFilePath = false;
            try
            {
                // The body always ends in break, so it runs once; when p_diskFullInfo is false
                // nothing is written and true is returned.
                while (p_diskFullInfo)
                {
                    try
                    {

                        // Items with no attachment list or an empty one create no folder and count
                        // as success.
                        if (p_Params.objGenericMsgItem.Attachments != null
                                && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            // Suppresses the file-name-changed event for the folder path resolved
                            // next; the shortener restores the flag when it returns.
                            m_isRaiseLongFilePath = false;
                            // Removes as many trailing characters as Message.FileExtension has, so
                            // a page at C:\out\Bob plus the extension gets the folder C:\out\Bob.
                            AttachFolderPath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length); // the saved page's name

                            isShortFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachFolderPath);
                            AttachFolderPath = RemoveInvalidCharsFromFilePath(AttachFolderPath);
                            // Creation errors are only logged; if the folder is still missing, the
                            // first attachment write throws and the method ends with false.
                            try
                            {
                                if (!Directory.Exists(AttachFolderPath))
                                    System.IO.Directory.CreateDirectory(AttachFolderPath);
                            }
                            #region catch
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }
                            #endregion
                            string filePath = null;

                            foreach (Attachment attachment in p_Params.objGenericMsgItem.Attachments)
                            {
                                // Set again for each attachment because every shortener call
                                // resets it to true.
                                m_isRaiseLongFilePath = false;
                                //Removed the special characters from attachment names

                                filePath = null;
                                // The attachment name is cleaned as a file name, then the whole
                                // path is cleaned, then shortened or numbered so same-named
                                // attachments do not overwrite each other.
                                filePath = AttachFolderPath + @"\" + RemoveInvalidCharsFromFileName(attachment.FileName);
                                filePath = RemoveInvalidCharsFromFilePath(filePath);
                                isShortFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref filePath);
                                using (fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                {
                                    // An attachment with null content still produces an empty
                                    // file.
                                    if (null != attachment.AsArray)
                                        fs.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                }
                            }
                        }
                        ret = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // As in SaveContact, a disk-full message raises eDriveFullInfo; any error
                        // stops the remaining attachments and returns false.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {

                            raiseEvent();
                            ret = false;
                            break;

                        }
                        ret = false;
                        break;
                    }
                }
            }
            #region catch
            catch (Exception ex)
            {
                ret = false;
                Message.ObjLogger.Error("ContactsToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            #endregion
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Splits at the first backslash, keeps the part before it (the drive, e.g. C:) and
        /// replaces invalid path characters plus * " ? / &gt; &lt; : with underscores in the rest,
        /// e.g. C:\out\a?b.html becomes C:\out\a_b.html. The split lets the drive's colon survive.
        /// A null path, or one with no backslash, throws inside the try and yields an empty string.
        /// </summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string p_path = p_strFilePath;
            string driveName = null;
            string folderpath = null;
            try
            {
                driveName = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                folderpath = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));

                foreach (char c in System.IO.Path.GetInvalidPathChars())
                {
                    folderpath = folderpath.Replace(c, '_');
                }

                folderpath = folderpath.Replace("*", "_");
                folderpath = folderpath.Replace("\"", "_");
                folderpath = folderpath.Replace("?", "_");
                folderpath = folderpath.Replace("/", "_");
                folderpath = folderpath.Replace(">", "_");
                folderpath = folderpath.Replace("<", "_");
                folderpath = folderpath.Replace(":", "_");



            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("ContactsToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }

            return driveName + folderpath;

        }



        #endregion
    }
}
