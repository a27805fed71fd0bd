/*
 * Builds an HTML page for one mail in memory: the subject, a table of its non-empty headers, then
 * its body. The page is written to a temporary file first. Then the final path is chosen: a "(n)"
 * suffix if the name is taken, or a move into a short issue folder if the path is too long. Next,
 * the attachments are saved into a folder named after that final path. Only when that succeeds is
 * the temporary file copied into place. Two events report to the host: eDriveFullInfo when a write
 * fails for lack of disk space, and onExportFileNameChanged when a long path is moved.
 */
#region using directives
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
#endregion

namespace HtmlWriter2
{
    /// <summary>
    /// Writes a mail as an HTML page (its headers as a table, then its body) and saves its attachments
    /// in a folder of the page's name; also makes the folders of the HTML writer.
    /// </summary>
    internal class MailToHtml
    {
        #region EVENTS

        /// <summary>
        /// Delegate of export drive full
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// Delegate of export filename changed
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);

        /// <summary>
        /// Raised through raiseEvent when writing the page or an attachment fails with the
        /// disk-space message.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath with the original and the new path whenever
        /// a path is moved into the issue folder.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// constructor
        /// </summary>
        public MailToHtml()
        {
            // Reads the log4net settings from the application's configuration file each time a
            // MailToHtml is created.
            log4net.Config.XmlConfigurator.Configure();
        }
        #endregion

        /// <summary>
        /// Raises the drive full event
        /// </summary>
        private void raiseEvent()
        {
            // A subscriber's exception is logged and swallowed, so it cannot break a save that is
            // already failing.
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->raiseEvent :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        #region METHODS

        /// <summary>
        /// Replaces the characters that no file name may hold (on Windows or here) with '_'.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string strFileName = filename;
            try
            {
                // The platform's invalid-character list varies, so the fixed Windows list is
                // applied afterwards as well. For example, "Re: A/B?" becomes "Re_ A_B_". A null
                // name makes Replace throw; the catch logs it and null is returned.
                foreach (char c in Path.GetInvalidFileNameChars())
                    strFileName = strFileName.Replace(c, '_');
                foreach (char c in "\\/:*?\"<>|")
                    strFileName = strFileName.Replace(c, '_');
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->RemoveInvalidCharsFromFileName :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return strFileName;
        }

        /// <summary>
        /// Creates the folder p_strFolderName in p_strParentPath (if it is not there yet).
        /// </summary>
        /// <returns>Path of the folder; null if it could not be made</returns>
        public string CreateFolder(string p_strParentPath, string p_strFolderName, out bool p_blFolderCreated)
        {
            string strFolderPath = null;
            p_blFolderCreated = false;
            try
            {
                strFolderPath = Path.Combine(p_strParentPath, p_strFolderName);
                if (!Directory.Exists(strFolderPath))
                    Directory.CreateDirectory(strFolderPath);
                // Also true when the folder already existed; only an exception leaves it false and
                // returns null.
                p_blFolderCreated = true;
            }
            catch (Exception ex)
            {
                strFolderPath = null;
                Message.ObjLogger.Error("MailToHtml->CreateFolder :: ", ex);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return strFolderPath;
        }

        /// <summary>
        /// Saves the mail as DestinationFolderPath\DestinationFileNameWithoutExtension.html and its attachments
        /// in a folder of the page's name beside it; the page is not saved when an attachment cannot be.
        /// </summary>
        /// <param name="SavedFilePath">Path the page was saved to</param>
        /// <param name="FileNameChanged">True when it was saved under another name than asked for</param>
        /// <param name="f_diskFullInfo">False writes nothing (as in the other converters)</param>
        internal bool SaveMail(CreateParams p_Params, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool retVal = false;
            SavedFilePath = null;
            FileNameChanged = false;
            StringBuilder builder = null;
            // The page goes into the temp storage folder under a random number, so nothing appears
            // at the destination until the final copy.
            string tempFileName = p_Params.TempStorageFolderPath + Path.DirectorySeparatorChar + new Random().Next() + Message.FileExtension;
            try
            {
                // The name is cleaned, then joined to the folder with one backslash. For example,
                // folder "C:\Out\Inbox\" and name "Q1: plan" give "C:\Out\Inbox\Q1_ plan" plus
                // Message.FileExtension.
                SavedFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension) + Message.FileExtension;
                // A non-Mail item throws here; the outer catch logs it and false is returned.
                Mail objMail = (Mail)p_Params.objGenericMsgItem;

                builder = new StringBuilder();
                builder.Append("<html><head><meta charset=\"utf-8\"><title>" + Encode(objMail.Subject) + "</title></head>");
                builder.Append("<body><font face=\"Courier New,Arial\" size=4>");
                builder.Append("<h1 align='center'>" + Encode(objMail.Subject) + "</h1>");
                builder.Append("<table border='1' align='center'>");
                // From is "name <address>" when both are set and differ. It is the address alone
                // when there is no name, and the name alone when the address is empty or equal to
                // it.
                string strFrom = objMail.SenderName;
                if (!String.IsNullOrEmpty(objMail.SenderEmailAddress) && objMail.SenderEmailAddress != strFrom)
                    strFrom = String.IsNullOrEmpty(strFrom) ? objMail.SenderEmailAddress : strFrom + " <" + objMail.SenderEmailAddress + ">";
                AppendProperty("From", ref builder, strFrom);
                AppendProperty("To", ref builder, objMail.To);
                AppendProperty("CC", ref builder, objMail.CC);
                AppendProperty("BCC", ref builder, objMail.BCC);
                AppendProperty("Reply To", ref builder, objMail.ReplyTo);
                AppendProperty("Subject", ref builder, objMail.Subject);
                // DateTime.MinValue means the date is not set, so its row is left out.
                if (objMail.SentOn != DateTime.MinValue)
                    AppendProperty("Sent", ref builder, objMail.SentOn.ToString());
                if (objMail.ReceivedDateTime != DateTime.MinValue)
                    AppendProperty("Received", ref builder, objMail.ReceivedDateTime.ToString());
                // The stored integer is shown by its enum name with the prefix removed, so a
                // member named olImportanceHigh shows as "High"; a value outside the enum shows as
                // its number.
                AppendProperty("Importance", ref builder, ((MailImportance)objMail.Importance).ToString().Replace("olImportance", ""));
                if (objMail.Attachments != null && objMail.Attachments.Count > 0)
                {
                    StringBuilder names = new StringBuilder();
                    foreach (Attachment a in objMail.Attachments)
                        names.Append((names.Length > 0 ? "; " : "") + a.FileName);
                    AppendProperty("Attachments", ref builder, names.ToString());
                }
                builder.Append("</table><hr/>");
                // An HTML body is inserted without encoding; only a plain-text body is encoded.
                builder.Append(GetBodyHtml(objMail));
                builder.Append("</font></body></html>");

                // UTF-8 without a byte order mark, matching the meta charset in the head.
                File.WriteAllBytes(tempFileName, new UTF8Encoding(false).GetBytes(builder.ToString()));

                // The final path is settled after the page exists and before the attachments are
                // saved, because the attachment folder is named from it.
                FileNameChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref SavedFilePath);

                // Attachments go first; if any fails, the loop below is skipped and the page is
                // never copied, so retVal stays false.
                bool blAttachmentsSaved = SaveAllAttachmentsToDestFolder(p_Params, SavedFilePath, f_diskFullInfo);

                #region Copy To Final Destination
                // Both branches break, so this runs at most once, and only when f_diskFullInfo and
                // the attachments succeeded.
                while (f_diskFullInfo && blAttachmentsSaved)
                {
                    try
                    {
                        File.Copy(tempFileName, SavedFilePath, true);
                        retVal = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.ObjLogger.Error("MailToHtml->SaveMail :: ", ex);
                        Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // A full disk is recognised only by this text in the exception message.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                            raiseEvent();
                        retVal = false;
                        break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->SaveMail :: " + ex.Message);
                Message.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Runs on success and on every failure, so the temp file never outlives the call.
                if (File.Exists(tempFileName))
                    File.Delete(tempFileName);
                builder = null;
            }
            return retVal;
        }

        /// <summary>
        /// The body of the mail as HTML: the inside of its HTML body, else its plain text body.
        /// </summary>
        private string GetBodyHtml(Mail p_objMail)
        {
            if (!String.IsNullOrEmpty(p_objMail.HTMLBody))
            {
                // Singleline lets "." span line breaks, and the greedy group takes everything from
                // the first body tag to the last "</body>". Without a body tag, the whole HTML
                // body is used.
                Match objMatch = Regex.Match(p_objMail.HTMLBody, "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                return objMatch.Success ? objMatch.Groups[1].Value : p_objMail.HTMLBody;
            }
            // Plain text is encoded and each line break, CRLF or LF, becomes "<br/>": "a\r\nb"
            // gives "a<br/>b". A null body gives an empty div.
            return "<div>" + Encode(p_objMail.Body).Replace("\r\n", "\n").Replace("\n", "<br/>") + "</div>";
        }

        private static string Encode(string p_strText)
        {
            // Null becomes empty, so callers may pass unset properties.
            return WebUtility.HtmlEncode(p_strText ?? String.Empty);
        }

        /// <summary>
        /// Adds a row "name: value" to the table of headers; empty values are left out.
        /// </summary>
        internal void AppendProperty(string p_PropertyName, ref StringBuilder p_objbuild, string p_item)
        {
            // Null or empty values add no row. The label is written as given, and only the value
            // is encoded.
            if (String.IsNullOrEmpty(p_item))
                return;
            p_objbuild.Append("<tr><td style='vertical-align:top;'><b>" + p_PropertyName + ":</b> </td>");
            p_objbuild.Append("<td><span style='word-wrap:break-word;'>" + Encode(p_item) + "</span></td></tr>");
        }

        /// <summary>
        /// Gives the path "(n)" added to its name when a file is there already; moves a path longer than
        /// 242 characters into ShortFolderPath\BRASATRO (raising onExportFileNameChanged).
        /// </summary>
        /// <returns>True when the path was changed</returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            string strOriginalPath = DestinationFilePath;
            try
            {
                // The duplicate check runs first, so the 242-character limit applies to the path
                // after any "(n)" was added.
                DestinationFilePath = CreateNewFileIsFileExistAlready(DestinationFilePath);
                if (DestinationFilePath.Length > 242 && !String.IsNullOrEmpty(ShortFolderPath))
                {
                    string strFolder = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                    if (!Directory.Exists(strFolder))
                        Directory.CreateDirectory(strFolder);
                    // The file name comes from the original path, not the "(n)" one, because
                    // duplicates are checked again in the new folder.
                    string strName = strOriginalPath.Substring(Math.Max(strOriginalPath.LastIndexOf('\\'), strOriginalPath.LastIndexOf('/')) + 1);
                    string strExtension = Path.GetExtension(strName);
                    strName = strName.Substring(0, strName.Length - strExtension.Length);
                    // The name is cut so that folder, separator, name and extension total 242. For
                    // example, a 30-character folder and a 5-character extension allow 206
                    // characters of name; at least 1 is always kept.
                    int maxLength = Math.Max(1, 242 - strFolder.Length - 1 - strExtension.Length);
                    if (strName.Length > maxLength)
                        strName = strName.Substring(0, maxLength);
                    DestinationFilePath = CreateNewFileIsFileExistAlready(strFolder + "\\" + strName + strExtension);

                    ExportFileInfo exportNameChangedObj = new ExportFileInfo();
                    exportNameChangedObj.OriginalFileName = strOriginalPath;
                    exportNameChangedObj.ChangedFileName = DestinationFilePath;
                    if (onExportFileNameChanged != null)
                        onExportFileNameChanged(exportNameChangedObj);
                }
            }
            catch (Exception ex)
            {
                Message.ObjLogger.Error("MailToHtml->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            // True after a "(n)" rename or a move; after an exception, it reflects whatever change
            // was made before it.
            return DestinationFilePath != strOriginalPath;
        }

        /// <summary>
        /// Create a new file name ("name(n).ext"), if file exists in the destination folder.
        /// </summary>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            // The extension is taken from the last path segment only, so a dot in a folder name is
            // not read as one: "C:\a.b\file" has none.
            string strExtension = Path.GetExtension(p_strFilePath.Substring(Math.Max(p_strFilePath.LastIndexOf('\\'), p_strFilePath.LastIndexOf('/')) + 1));
            string strWithoutExtension = p_strFilePath.Substring(0, p_strFilePath.Length - strExtension.Length);
            string strFilePath = p_strFilePath;
            // Each try adds a single suffix to the unchanged stem: "Q1.html" is tried as
            // "Q1(1).html", then "Q1(2).html", until a free name is found.
            for (int seq = 1; File.Exists(strFilePath); seq++)
                strFilePath = strWithoutExtension + "(" + seq + ")" + strExtension;
            return strFilePath;
        }

        /// <summary>
        /// Save attachments to the folder of the page's name (SavedFilePath without its extension).
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, string SavedFilePath, bool p_diskFullInfo)
        {
            // When p_diskFullInfo is false, nothing is written and true is still returned.
            bool retVal = true;
            while (p_diskFullInfo)
            {
                try
                {
                    if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                    {
                        // The folder is the page path minus its extension, so
                        // "C:\Out\Inbox\Q1(1).html" keeps its attachments in "C:\Out\Inbox\Q1(1)".
                        string strAttchFolderPath = SavedFilePath.Substring(0, SavedFilePath.Length - Message.FileExtension.Length);
                        if (!Directory.Exists(strAttchFolderPath))
                            Directory.CreateDirectory(strAttchFolderPath);
                        foreach (Attachment a in p_Params.objGenericMsgItem.Attachments)
                        {
                            // Each name is cleaned and made unique, so two attachments named
                            // "a.txt" are saved as "a.txt" and "a(1).txt".
                            string DestAttachFile = CreateNewFileIsFileExistAlready(strAttchFolderPath + "\\" + RemoveInvalidCharsFromFileName(a.FileName));
                            // An attachment without data is saved as an empty file.
                            File.WriteAllBytes(DestAttachFile, a.AsArray ?? new byte[0]);
                        }
                    }
                    retVal = true;
                    break;
                }
                catch (Exception ex)
                {
                    Message.ObjLogger.Error("MailToHtml->SaveAllAttachmentsToDestFolder :: ", ex);
                    Message.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                    if (ex.Message.Contains("There is not enough space on the disk"))
                        raiseEvent();
                    // One failed attachment stops the rest; those already written stay on disk.
                    retVal = false;
                    break;
                }
            }
            return retVal;
        }
        #endregion
    }
}
