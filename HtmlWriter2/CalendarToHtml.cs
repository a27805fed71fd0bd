/*
 * Builds an HTML page from an appointment's readable properties using reflection, writes it to a
 * randomly named temporary file, and copies it to a destination path that may be renamed or
 * shortened. SaveCalendar drives the flow. It sanitises the name, asks
 * GetShortFilePathIfExceedsLongPath for a final path, has SaveAllAttachmentsToDestFolder write the
 * attachments into a folder named after that page, and copies the temporary file last. A disk-full
 * failure raises eDriveFullInfo, and moving a long path into a substitute folder raises
 * onExportFileNameChanged. Attachment saving clears the shared m_isRaiseLongFilePath flag before
 * each path check so those paths raise no rename event, and the path check sets the flag back.
 */
#region References
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net.Config;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
#endregion

namespace HtmlWriter2
{
    internal class CalendarToHtml
    {
       /// <summary>
       /// Raised through raiseEvent when writing the page copy or an attachment fails with the
       /// disk-full message.
       /// </summary>
       public delegate void ExportDriveFullInfo();
       public event ExportDriveFullInfo eDriveFullInfo;
       /// <summary>
       /// Raised by GetShortFilePathIfExceedsLongPath with the path that was asked for and the
       /// substitute folder, not the final file name.
       /// </summary>
       public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
       public event ExportFileNameChanged onExportFileNameChanged;

        #region variable declaration

        /// <summary>
        /// Set to true by the constructor; the save methods take their own disk flag as a parameter
        /// instead.
        /// </summary>
        private bool m_diskFullInfo;
        /// <summary>
        /// When false, GetShortFilePathIfExceedsLongPath skips onExportFileNameChanged. Every call
        /// to that method sets it back to true on exit, so clearing it affects only the next call.
        /// </summary>
        private bool m_isRaiseLongFilePath;

        #endregion

        #region CONSTRUCTORS

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public CalendarToHtml()
        {
            // Loads the log4net configuration from the application's configuration file.
            XmlConfigurator.Configure();
            m_diskFullInfo = true;
            m_isRaiseLongFilePath = true;

        }

        #endregion
        /// <summary>
        /// Invokes any eDriveFullInfo subscribers and logs an exception thrown by a handler instead
        /// of passing it to the caller.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                if(eDriveFullInfo != null)
                eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->objMethods_eDriveFullInfo :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used by both save methods after a disk-full failure. A handler's exception is logged and
        /// swallowed, so the save method still returns false normally.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void raiseEvent()
        {
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces every character the platform reports as invalid in a file name with an
        /// underscore, so "plan/notes" becomes "plan_notes". A null name makes Replace throw; that
        /// is logged and null is returned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameforFileName = filename;

            try
            {
                //remove any invalid characters as they are not valid in email filenames
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    sanitisedNameforFileName = sanitisedNameforFileName.Replace(invalidChar, '_');
                }
                sanitisedNameforFileName = sanitisedNameforFileName.Replace('\\', '_'); // a separator under MONO_IOMAP, though Mono does not list it
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return sanitisedNameforFileName;
        }
        
        /// <summary>
        /// Returns true only when the attachments were saved and the page copy succeeded.
        /// SavedFilePath receives the final, possibly renamed path, and FileNameChanged tells
        /// whether it differs from the requested one. When f_diskFullInfo is false, nothing is
        /// copied and the result is false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool SaveCalendar(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool isSaved = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder objSbHtml = null;
            byte[] HtmlBinaryData = null;
            FileStream fsFstreamSrc = null;
            string RandomFileName = null;
            Random random = new Random();
            // The temporary name is built before the try block, so a failure while building it
            // reaches the caller instead of being logged.
            RandomFileName = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + random.Next() + Message.FileExtension;
            int ErrorId = 0;
            bool isShortFilePathUsed = false;

            try
            {
                // String sanitization for illegally used characters in filenames
                string SanitizedFileName = RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);

                // Uses backslash separators throughout, and any trailing backslash on the folder
                // is removed first so the separator is not doubled.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + SanitizedFileName + Message.FileExtension;

                // The cast assumes the generic item is an appointment; any other type throws and
                // is caught below, leaving isSaved false.
                AppointmentItem objAppoint = (AppointmentItem)p_Params.objGenericMsgItem;

                objSbHtml = new StringBuilder();

                PropertyInfo[] AppointmentPropertyInfo = objAppoint.GetType().GetProperties();

                objSbHtml.Append("<html><font face=\"Courier New,Arial\" size=4>");

                objSbHtml.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(objAppoint.Subject) + "</h1>");

                objSbHtml.Append("<body><font face=\"Courier New,Arial\" size=4>");

                objSbHtml.Append("<table border ='1' align ='center'>");

                foreach (PropertyInfo Properties in AppointmentPropertyInfo)
                {
                    try
                    {
                        string CurrentProperty = Properties.Name;

                        // Properties whose names contain these fragments are left out of the
                        // table. Attachments are written as separate files instead.
                        if (!CurrentProperty.Contains("_ID") && !CurrentProperty.Contains("RTF") && !CurrentProperty.Contains("ICSPath") &&
                            !CurrentProperty.Contains("Attachments"))
                        {
                            object PropertyValue = objAppoint.GetType().GetProperty(CurrentProperty).GetValue(objAppoint, null);
                            // Properties with a null value get no row. A getter that throws is
                            // logged, and the loop moves on to the next property.
                            if (!String.IsNullOrEmpty(CurrentProperty) && PropertyValue != null)
                            {
                                AppendProperty(CurrentProperty, ref objSbHtml, PropertyValue.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                        Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                }
                objSbHtml.Append("</table></html>");


                // The page is written to the temporary file before any path decisions are made.
                // Copying it later means a failed destination write leaves no partial page behind.
                fsFstreamSrc = new System.IO.FileStream(RandomFileName, FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                HtmlBinaryData = Encoding.UTF8.GetBytes(objSbHtml.ToString());
                fsFstreamSrc.Write(HtmlBinaryData, 0, HtmlBinaryData.Length);
                fsFstreamSrc.Dispose();
                fsFstreamSrc = null;
                HtmlBinaryData = null;
                string strAskedFilePath = SavedFilePath;
                // May number the name when the file already exists, or move it to a shorter folder
                // when it exceeds 242 characters. The boolean result alone would miss a numbering
                // rename, so the next line also compares the strings.
                isShortFilePathUsed = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = isShortFilePathUsed || SavedFilePath != strAskedFilePath;
                // Attachments are saved first, into a folder derived from the adjusted page path.
                // A failure there skips the page copy entirely.
                bool isAttachmentSaved = SaveAllAttachmentsToDestFolder(p_Params, null, SavedFilePath, f_diskFullInfo);
                SavedFilePath = RemoveInvalidCharsFromFilePath(SavedFilePath);
                // Runs at most once, because every path through the body ends with break. The copy
                // overwrites an existing file at the target.
                while (f_diskFullInfo && isAttachmentSaved)
                {
                    try
                    {

                        System.IO.File.Copy(RandomFileName, SavedFilePath, true);
                        isSaved = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: ", exp);
                        Message.ObjLogger.Error(" StackTrace:: " + exp.StackTrace);

                        // The match is on message text. Any failure with different wording takes
                        // the else branch and raises no event.
                        if (exp.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();                            
                            isSaved = false;
                            break;
                        }
                        else
                        {
                            isSaved = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {

                #region Remove Random File

                // Runs on success and failure alike, so the temporary file never outlives the
                // call.
                if (fsFstreamSrc != null)
                    fsFstreamSrc.Dispose();
                if (File.Exists(RandomFileName))
                    File.Delete(RandomFileName);

                #endregion

                #region DeAllocate Memory

                objSbHtml = null;
                random = null;

                #endregion
            }

            return isSaved;
        }

        /// <summary>
        /// Create HTML Properties Document
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="objSb"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private StringBuilder HtmlProperties(CreateParams p_Params, StringBuilder objSb)
        {
            //[IssueID:56] Calendar items are saved as HTML files with all properties
            AppointmentItem objAppoint = (AppointmentItem)p_Params.objGenericMsgItem;

            // The argument is replaced by a new builder here, so a caller must use the returned
            // builder rather than the one it passed in.
            objSb = new StringBuilder();

            PropertyInfo[] AppointmentPropertyInfo = objAppoint.GetType().GetProperties();

            objSb.Append("<html><font face=\"Courier New,Arial\" size=4>");

            objSb.Append("<h1 align ='center'>" + System.Net.WebUtility.HtmlEncode(objAppoint.Subject) + "</h1>");

            objSb.Append("<body>");

            objSb.Append("<table border ='1' align ='center'>");

            foreach (PropertyInfo Properties in AppointmentPropertyInfo)
            {
                try
                {
                    string CurrentProperty = Properties.Name;

                    // Uses the same name filter and null-value rule as SaveCalendar. The
                    // difference is that rows are written inline, without AppendProperty's
                    // styling.
                    if (!CurrentProperty.Contains("_ID") && !CurrentProperty.Contains("RTF") && !CurrentProperty.Contains("ICSPath")
                        && !CurrentProperty.Contains("Attachments"))
                    {
                        object PropertyValue = objAppoint.GetType().GetProperty(CurrentProperty).GetValue(objAppoint, null);

                        if (!String.IsNullOrEmpty(CurrentProperty) && PropertyValue != null)
                        {
                            // Property names are inserted as they are, while values are
                            // HTML-encoded.
                            objSb.Append("<tr><td><b>" + CurrentProperty + ":</b> </td>");
                            objSb.Append("<td>" + System.Net.WebUtility.HtmlEncode(PropertyValue.ToString()) + "</td>");
                            objSb.Append("</tr>");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Message.ObjLogger.Error("CalendarToHtml->SaveCalendar :: " + ex.Message);
                    Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                }
            }
            objSb.Append("</table></body></html>");

            return objSb;
        }
        
        /// <summary>
        /// Appends one two-cell row: the property name in bold, top-aligned, and the value
        /// HTML-encoded, so a value of "a&lt;b" appears as "a&amp;lt;b".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            //[IssueID:1005] Email body tidying when saving emails as a file type
            //i.e<span style='word-wrap;'> is used 
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap;'>" + System.Net.WebUtility.HtmlEncode(p_item) + "</span></td>");
            p_objbuild.Append("</tr>");
        }

        /// <summary>
        /// Returns true when there are no attachments or all of them were written, and false after
        /// the first failing attachment. The write loop runs only when p_diskFullInfo is true;
        /// otherwise nothing is written and the result stays true.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            bool isSaved = true;

            string AttchmentPath = null;

            FileStream fsSrcFile = null;

            bool isShortFilePath = false;

            try
            {
                // Runs at most once; the try and both catch branches end with break.
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            m_isRaiseLongFilePath = false;

                            // Strips the extension from the page path, so a page at D:\Out\Meeting
                            // plus the extension gets its attachments in the folder
                            // D:\Out\Meeting.
                            AttchmentPath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length); // the saved page's name
                            isShortFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttchmentPath);

                            #region Added for CR-637

                            AttchmentPath = RemoveInvalidCharsFromFilePath(AttchmentPath);

                            #endregion

                            #region Create folder
                            // A failure to create the folder is only logged. The first attachment
                            // write then fails and ends the method with false.
                            try
                            {
                                if (!Directory.Exists(AttchmentPath))
                                    Directory.CreateDirectory(AttchmentPath);
                            }
                            catch (Exception ex)
                            {
                                Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }

                            #endregion

                            //Save Attachment using AsArray Property

                            string CombinedFilePath = null;

                            foreach (Attachment objAttach in p_Params.objGenericMsgItem.Attachments)
                            {
                                CombinedFilePath = null;

                                // Cleared again before each attachment because the path check
                                // below resets it to true on exit.
                                m_isRaiseLongFilePath = false;

                                // Each attachment name is sanitised as a file name, then the full
                                // path is sanitised and shortened. A clash with an existing file
                                // is resolved with a numbered name rather than an overwrite.
                                CombinedFilePath = AttchmentPath + "\\" + RemoveInvalidCharsFromFileName(objAttach.FileName);

                                #region Added for CR-637

                                CombinedFilePath = RemoveInvalidCharsFromFilePath(CombinedFilePath);
                                isShortFilePath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref CombinedFilePath);

                                #endregion

                                using (fsSrcFile = new System.IO.FileStream(CombinedFilePath, System.IO.FileMode.Create,
                                    System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                                {
                                    // An attachment without data still gets an empty file.
                                    if (objAttach.AsArray != null)
                                        fsSrcFile.Write(objAttach.AsArray, 0, objAttach.AsArray.Length);
                                }
                            }
                        }
                        isSaved = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", exp);
                        Message.ObjLogger.Error(" StackTrace:: " + exp.StackTrace);
                        if (exp.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            isSaved = false;
                            break;
                        }
                        else
                        {
                            isSaved = false;
                            break;
                        }
                    }
                }//while
            }
            catch (Exception ex)
            {
                isSaved = false;

                Message.ObjLogger.Error("CalendarToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (fsSrcFile != null)
                {
                    fsSrcFile.Dispose();
                    fsSrcFile = null;
                }
            }
            return isSaved;
        }

        /// <summary>
        /// Returns true when the requested path, after any numbering for an existing file, is
        /// longer than 242 characters. DestinationFilePath always receives the path to use; an
        /// empty input is returned unchanged. A long path is moved into ShortFolderPath's issue
        /// subfolder, or kept in its own folder when ShortFolderPath is empty, and the name is
        /// trimmed until the path without extension fits.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            //CR478
            //c:\Docume~1\Admini~1\Local~1\Temp\fe39ce6d-a027-415f-ae14-211c375f8a5e\Microsoft Software Assurance ManagerOct 02 2006.txt
            bool isLongFilePath = false;
            string DstFilePath = DestinationFilePath;
            string DstFileName = null;
            string DstFileExt = null;
            try
            {
                if (!string.IsNullOrEmpty(DstFilePath))
                {
                    // An existing file is never targeted; the path first becomes a numbered one,
                    // and that numbered path is the one measured.
                    if (File.Exists(DstFilePath)) //Check if file already exist
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(DstFilePath);
                        DstFilePath = DestinationFilePath;
                    }

                    DstFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                    try
                    {
                        // A name with no dot makes Substring throw. That is ignored: the whole
                        // name is kept and the extension stays null, which concatenates as
                        // nothing.
                        DstFileName = DstFileName.Substring(0, DstFileName.LastIndexOf('.'));
                        DstFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception exp1)
                    {

                    }
                    if (DestinationFilePath.Length > 242)
                    {
                        isLongFilePath = true;
                    }

                    if (isLongFilePath == true)
                    {
                        // With no short folder given, the file stays in its own folder and only
                        // its name is trimmed.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }

                        #region For manual Path
                        else
                        {
                            // The issue subfolder is created on first use. The rename event is
                            // raised in both branches, carrying the folder rather than the final
                            // file path.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                if (m_isRaiseLongFilePath == true)
                                {
                                    ExportFileInfo exportFileNameChangedInfo = new ExportFileInfo();
                                    exportFileNameChangedInfo.OriginalFileName = DstFilePath;
                                    exportFileNameChangedInfo.ChangedFileName = ShortFolderPath;

                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(exportFileNameChangedInfo);
                                }
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                if (m_isRaiseLongFilePath == true)
                                {
                                    ExportFileInfo exportFileNameChangedInfo = new ExportFileInfo();
                                    exportFileNameChangedInfo.OriginalFileName = DstFilePath;
                                    exportFileNameChangedInfo.ChangedFileName = ShortFolderPath;

                                    if (onExportFileNameChanged != null)
                                        onExportFileNameChanged(exportFileNameChangedInfo);
                                }
                            }
                        }
                        #endregion

                        // Trims one character at a time, measuring the path without the extension.
                        // For example, with a 200-character folder and a 44-character name, the
                        // path is 245 long, and three passes leave a 41-character name at 242
                        // before the extension is added back. A name is never cut below one
                        // character.
                        DstFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + DstFileName;
                        int InitialLength = DstFileName.Length;
                        if (DstFilePath.Length > 242)
                        {
                            while (DstFilePath.Length > 242)
                            {
                                if (InitialLength == 1)
                                {
                                    break;
                                }
                                DstFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + DstFileName.Substring(0, InitialLength - 1);
                                InitialLength--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = DstFilePath + DstFileExt;
                        }

                        string NewDstFilePath = DstFilePath + DstFileExt;

                        // The trimmed name may now clash with an existing file, so it is numbered
                        // again if needed.
                        if (File.Exists(NewDstFilePath)) //Check if file already exist
                        {
                            NewDstFilePath = CreateNewFileIsFileExistAlready(NewDstFilePath);
                            DstFilePath = NewDstFilePath;
                        }
                        else
                            DstFilePath += DstFileExt;
                    }
                    else
                    {
                        DstFilePath = DestinationFilePath;
                    }
                }
                // On an exception this line is skipped, so the caller keeps whatever value
                // DestinationFilePath had reached, possibly the numbered path from the existence
                // check.
                DestinationFilePath = DstFilePath;
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // Outside the try block so the flag is restored even after an exception.
            m_isRaiseLongFilePath = true;
            return isLongFilePath;
        }

        /// <summary>
        /// Appends (1), (2) and so on to the original name until no file exists. If D:\Out\a.html
        /// and D:\Out\a(1).html exist, the result is D:\Out\a(2).html. A path that does not exist
        /// is returned unchanged, and errors are swallowed, returning the last candidate.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            string FolderPath = string.Empty, FileName = string.Empty, FileExt = string.Empty;
            int FileCount = 1;

            try
            {
                FileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                FolderPath = Path.GetDirectoryName(p_strFilePath);
                FileExt = Path.GetExtension(p_strFilePath);

                while (File.Exists(p_strFilePath))
                    p_strFilePath = FolderPath + "\\" + FileName + "(" + FileCount++ + ")" + FileExt;
            }
            catch (Exception)
            {
            }

            return p_strFilePath;
        }

        /// <summary>
        /// Added for CR-637
        /// Replace invalid chars from file path
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            // Replace invalid characters with underscores

            string NewFilePath = p_strFilePath;
            string strFolder = null;
            string strFileName = null;

            try
            {
                // Splits at the first backslash, so a drive prefix such as "C:" keeps its colon
                // while the rest is cleaned. For example, C:\Out\a:b?.html becomes
                // C:\Out\a_b_.html. A path with no backslash, or a null path, makes Substring
                // throw, leaving both parts null, and the result is an empty string.
                strFolder = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strFileName = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                foreach (char invalidChar in Path.GetInvalidPathChars())
                {
                    strFileName = strFileName.Replace(invalidChar, '_');
                }
                // These characters are replaced explicitly on top of the platform's invalid path
                // characters. The backslash is not among them, so folder separators survive.
                strFileName = strFileName.Replace("*", "_");
                strFileName = strFileName.Replace("\"", "_");
                strFileName = strFileName.Replace("?", "_");
                strFileName = strFileName.Replace("/", "_");
                strFileName = strFileName.Replace(">", "_");
                strFileName = strFileName.Replace("<", "_");
                strFileName = strFileName.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("CalendarToHtml->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return strFolder + strFileName;
        }
    }
}
