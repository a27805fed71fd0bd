/*
 * Converts mail and contact items held as EML files into MSG files on disk, and supplies the path,
 * naming, attachment and HTML-formatting helpers those conversions rely on. A conversion call
 * validates its parameters and builds a destination path. That path goes through the long-path
 * logic (IsLongFilePath, GetShortFilePath, ProcessLongPath), which may shorten the name or move it
 * into an issue folder. The MSG is then written either by rebuilding a message that carries .eml
 * or .msg attachments (CheckEmbededAttachment) or by a direct EML-to-MSG conversion
 * (ConvertEmlToMSG). Free names are found by appending counters under a per-instance lock, and the
 * issue folder path is kept in the shared static MessageClass.IssueFilePath. A full drive raises
 * eDriveFullInfo, and one recovery path then blocks on m_objAutoReset until other code signals it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTEZA.SysMessagingItems;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Threading;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using log4net;
using System.Xml;
using TORTEZA.MessagingHelper;
using MailBee.Outlook;
using MailBee.Mime;
using System.Windows.Forms;
using Itenso.Rtf;
using Itenso.Rtf.Support;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Converter.Html;
using System.Linq;

namespace MSGWriter
{
    /// <summary>
    /// Most methods log exceptions through MessageClass.ObjLogger and return a default (null,
    /// false, an empty string or their input) instead of rethrowing, so callers have to check
    /// return values and out parameters rather than rely on exceptions.
    /// </summary>
    internal class Methods
    {
        #region GlobalVariableDeclerations

        /// <summary>
        /// Per-instance lock taken only by GetNewFileName. Two separate Methods objects therefore
        /// do not serialise their free-name searches against each other.
        /// </summary>
        private object m_Lock = new object();
        /// <summary>
        /// ConvertEmlToMSG waits on this event after a low-space event has been raised, so some
        /// other code, typically a handler of eDriveFullInfo, has to call Set on it for that wait
        /// to return.
        /// </summary>
        public AutoResetEvent m_objAutoReset = null;
        /// <summary>
        /// Static lock object, one for the whole process and shared by every instance of the class.
        /// </summary>
        public static object m_objLock = new object();
        #endregion GlobalVariableDeclerations

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Methods()
        {
            // Loads log4net settings from the application configuration each time an instance is
            // created, so logging is configured before any method of this instance writes through
            // MessageClass.ObjLogger.
            log4net.Config.XmlConfigurator.Configure();
            // Created unsignaled (false), so a WaitOne on it blocks until Set is called.
            m_objAutoReset = new AutoResetEvent(false);
        }
        #endregion Constructor

        #region Methods
       

        /// <summary>
        /// used to create a file with the given contents
        /// </summary>
        /// <param name="FilePath">full path of the file</param>
        /// <param name="Contents">text to write into the file</param>
        /// <param name="OverwriteFileIfExists">whether an existing file is overwritten</param>
        internal void CreateFile(string FilePath, string Contents, bool OverwriteFileIfExists)
        {
            // Any IO error, such as a missing folder or denied access, is logged and swallowed.
            // The caller gets no signal that nothing was written.
            try
            {



                // When overwriting is not allowed and the file already exists, the method returns
                // without writing and leaves the existing contents untouched.
                if (!OverwriteFileIfExists)//if user dont want to overwrite file
                {
                    //check if file already present at location
                    if (!File.Exists(FilePath))
                    {
                        // File.WriteAllText creates the file, or replaces it, and writes Contents
                        // as UTF-8 text.
                        File.WriteAllText(FilePath, Contents);
                    }
                }
                else //overwrite file
                {
                    File.WriteAllText(FilePath, Contents);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFile :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {

                // Clearing the parameters affects only the local copies; the caller's strings are
                // not changed.
                FilePath = null;
                Contents = null;
            }
        }
        /// <summary>
        /// Returns the new file path by appending -n to the ending of the file path such that name does not exists in directory
        /// </summary>
        /// <param name="DestinationFilePath"> file path of destination file </param>
        /// <returns> String </returns>
        public string GetNewFilePathIfFileAlreadyExists(string DestinationFilePath)
        {
            // Stays null if any step below throws, for example when the path contains no
            // backslash. A caller such as ConvertEmlToMSG can therefore receive null.
            string strFilePath = null;
            try
            {
                string strFileName = DestinationFilePath;
                // GetNewFileName returns only the free file name, e.g. 'report(1).msg' when
                // 'report.msg' already exists in that folder. The folder part is rebuilt from the
                // input on the next lines.
                string destinationFileName = GetNewFileName(strFileName);
                // Everything up to the last backslash is kept as the folder, so the result stays
                // in the same directory as the input.
                strFilePath = strFileName.Substring(0, strFileName.LastIndexOf('\\'));
                strFilePath = strFilePath + "\\" + destinationFileName;
                // Adding a '(n)' counter can push a path that fitted past the 254-character limit
                // used by IsLongFilePath. That case is handled by trimming characters from the
                // base name.
                bool longPath = IsLongFilePath(strFilePath);
                if (longPath)
                {
                    //trim the added chars from filename 
                    destinationFileName = TrimNCharsInFileName(destinationFileName, strFilePath.Length - strFileName.Length);
                    // The trimmed name is rejoined to the original folder and passed through
                    // GetNewFileName once more, because the shortened name may itself already be
                    // taken.
                    strFilePath = strFileName.Substring(0, strFileName.LastIndexOf('\\'));
                    strFilePath = strFilePath + "\\" + destinationFileName;
                    //generate new filename if same file already present in the folder 
                    destinationFileName = GetNewFileName(strFilePath);
                    strFilePath = strFileName.Substring(0, strFileName.LastIndexOf('\\'));
                    strFilePath = strFilePath + "\\" + destinationFileName;

                }


            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("PDFManagerClass -> GetNewFilePathIfFileAlreadyExists :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            // No file is created here. The name is free only at the moment of the check, so the
            // caller should write to it promptly.
            return strFilePath;
        }
         /// <summary>
        /// this method is used to create a folder to save the files with unavailable paths 
        /// </summary>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        internal string CreateIssueFileFolder(string ShortFolderPath, string DestinationFilePath)
        {
            // Stays null when an exception occurs. Examples are a DestinationFilePath without a
            // backslash in the empty-ShortFolderPath case, or a folder that cannot be created.
            string ret = null;
            try
            {
                // With no short folder there is no issue folder. The destination's own directory
                // is returned instead, e.g. 'D:\out\a.msg' gives 'D:\out', and nothing is created
                // on disk.
                if (string.IsNullOrEmpty(ShortFolderPath))
                {
                    ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                }
                else
                {
                    string file_short_path = ShortFolderPath;
                    // TrimEnd avoids a doubled separator, so 'E:\short\' and 'E:\short' both lead
                    // to 'E:\short' plus a backslash plus MessageClass.IssueFileFolderName.
                    if (!Directory.Exists(file_short_path.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName))
                    {
                        // CreateDirectory also creates any missing parent folders, so a
                        // ShortFolderPath that does not exist yet is created along the way.
                        Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName);
                        ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                    }
                    else
                    {
                        // Both branches return the same issue-folder path; they differ only in
                        // whether the folder has to be created first.
                        ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                    }
                }

                ret = ShortFolderPath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateIssueFileFolder :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return ret;
        }
         /// <summary>
        /// moves a long file path into the issue folder and shortens it
        /// </summary>
        /// <param name="ShortFolderPath"> folder to store issue files</param>
        /// <param name="FilePath"> full file path to check </param>
        /// <param name="Extension"> extension of the file </param>
        /// <returns></returns>
        private string ProcessLongPath(string ShortFolderPath, string FilePath, string Extension)
        {
            string strActualFileNameWithExtension = null;
            // Starts as the input, so that if any step below throws, the caller gets the original
            // long path back unchanged.
            string strShortFilePath = FilePath;
            try
            {
                // The ExportFileInfo is filled with the original and the shortened names but stays
                // local to this method.
                ExportFileInfo objExp = new ExportFileInfo();
                objExp.OriginalFileName = strShortFilePath;

                // With an empty ShortFolderPath this resolves to the file's own directory rather
                // than an issue folder (see CreateIssueFileFolder). In that case only the
                // shortening applies.
                ShortFolderPath = CreateIssueFileFolder(ShortFolderPath, strShortFilePath);
                strActualFileNameWithExtension = strShortFilePath.Substring(strShortFilePath.LastIndexOf("\\") + 1).Trim();

                // Writes the shared static MessageClass.IssueFilePath, first with the plain file
                // name so GetNewFileName can test for a clash inside the issue folder, then with
                // the free name. Other code reading that field sees the last file routed through
                // here.
                MessageClass.IssueFilePath = ShortFolderPath + "\\" + strActualFileNameWithExtension;
                String strNewFileName = GetNewFileName(MessageClass.IssueFilePath);

                MessageClass.IssueFilePath = ShortFolderPath + "\\" + strNewFileName;
                // The extension is dropped here and the caller's Extension is added back by
                // GetShortFilePath. For example, 'Weekly report(2).msg' becomes the base 'Weekly
                // report(2)' plus '.msg', and the base is trimmed if the issue-folder path still
                // exceeds 254 characters.
                string strActualFileNameWithoutExtension = GetFileNameWithoutExtension(strNewFileName);

                strShortFilePath = GetShortFilePath(ShortFolderPath, strActualFileNameWithoutExtension, Extension);
                objExp.ChangedFileName = strShortFilePath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return strShortFilePath;
        }
         /// <summary>
        /// method is used to return filename without extension from a full file path
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        internal string GetFileNameWithoutExtension(string FilePath)
        {
            // Returns null for null or empty input.
            string FileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    //getting filename from filepath
                    FileName = FilePath.Substring(FilePath.LastIndexOf('\\') + 1);
                    //cuttiong off extension of the file
                    if (FileName.Contains("."))
                    {
                        // Only the last dot counts: 'C:\mail\notes.v2.eml' gives 'notes.v2'. A
                        // name with no dot is returned whole. Dots in folder names do not matter,
                        // because the folder part was already cut off.
                        FileName = FileName.Substring(0, FileName.LastIndexOf('.'));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFileNameWithoutExtension :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return FileName;
        }
         /// <summary>
        /// shortens the file name until the file path fits within the path limit
        /// </summary>
        /// <param name="FileNameWithoutExtension"></param>
        /// <param name="FileExtension"></param>
        /// <returns></returns>
        internal string GetShortFilePath(string ShortFolderPath, string FileNameWithoutExtension, string FileExtension)
        {
            // Stays null if ShortFolderPath or FileNameWithoutExtension is null, since the TrimEnd
            // or Length call on it then throws and is caught.
            string filepath = null;
            try
            {
                // The full path with its extension decides whether any shortening is needed, while
                // the loop below measures only the path without the extension.
                string regularPath = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension + FileExtension;
                filepath = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension;

                int FileNameLength = FileNameWithoutExtension.Length;
                // Above 254 characters the base name is cut down. At 254 or fewer, the path is
                // returned exactly as built.
                if (regularPath.Length > 254)
                {

                    // Each pass rebuilds the path from one fewer leading character of the original
                    // name, until the path without extension is at most 242 characters. Example: a
                    // 200-character folder and a 60-character name with '.msg' make 265
                    // characters. The loop stops at a 41-character name (200 + 1 + 41 = 242), and
                    // the result is 246 characters long.
                    while (filepath.Length > 242)
                    {
                        // The name never drops below one character. A folder path that is too long
                        // by itself therefore still yields an over-long result, which callers
                        // detect with IsLongFilePath.
                        if (FileNameLength == 1)
                            break;

                        filepath = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension.Substring(0, FileNameLength - 1);
                        FileNameLength--;
                    }
                }
                else
                {
                    return filepath + FileExtension;
                }

                // The extension is added only after trimming, so it is never cut.
                filepath += FileExtension;

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
                FileExtension = null;
            }
            return filepath;
        }

        /// <summary>
        /// Returns the destination to use and sets LongPath when the path was shortened or moved.
        /// With the flag false and an existing folder, a path of 254 characters or fewer comes back
        /// unchanged. A longer one is shortened in place by GetShortFilePath and, if still too
        /// long, sent to the issue folder when ShortFolderPath is set. A missing folder, or a true
        /// flag, sends the file through ProcessLongPath.
        /// </summary>
        internal string GetShortFilePathIfExceedsLongPath(string ShortFolderPath, string DestinationFilePath, bool SaveFileDirectlyInShortFolderPath, out bool LongPath)
        {
            LongPath = false;
            string strFilePath = DestinationFilePath;
            string ReturnFilePath = null;
            string FileNameWithoutExtension = null;
            string DirectoryPath = ShortFolderPath;
            string FileExtension = null;
            try
            {
                // A null or empty destination is returned as given, with LongPath false.
                if (!string.IsNullOrEmpty(strFilePath))
                {
                   
                    if (!SaveFileDirectlyInShortFolderPath)
	                {
                        // An existing folder means the file can stay there, possibly with a
                        // shorter name. A folder that does not exist sends the file to the issue
                        // folder in the else branch.
                        if (CheckIfFolderIsPresent(DestinationFilePath))  // if folder is present based on the file path we had passed to funtion
                        {
                            DirectoryPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                            FileNameWithoutExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                            // Splitting at the last dot requires an extension. A file name with no
                            // dot makes Substring throw, and the catch then returns the unchanged
                            // input with LongPath false.
                            FileNameWithoutExtension = FileNameWithoutExtension.Substring(0, FileNameWithoutExtension.LastIndexOf('.'));
                            FileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                            // if file exceeds the path limit 
                            LongPath = IsLongFilePath(DestinationFilePath);
                            if (LongPath)  // if file path is more than 254 chars then storing as shortpath for the first time 
                            {
                                ReturnFilePath = GetShortFilePath(DirectoryPath, FileNameWithoutExtension, FileExtension);
                                
                                // The first shortening keeps the original folder. The issue folder
                                // is used only if the path is still above 254 characters after the
                                // name has been cut.
                                if (IsLongFilePath(ReturnFilePath))
                                {
                                    // A non-empty ShortFolderPath allows a move into its issue
                                    // folder. When it is empty, the over-long result of
                                    // GetShortFilePath is kept as it is.
                                    if (!string.IsNullOrEmpty(ShortFolderPath))  // if this is not a second run then save file in issue folder

                                        DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, FileExtension);
                                    else  // if this is second run then save file in originaldirectory shortpath 
                                        DestinationFilePath = ReturnFilePath;
                                }
                                else
                                    DestinationFilePath = ReturnFilePath;


                            }
                        }
                        else
                        {
                            // LongPath is set to true whenever ProcessLongPath is used, whatever
                            // the actual length, so callers treat a moved file the same way as a
                            // shortened one.
                            LongPath = true;
                            FileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                            DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, FileExtension);
                        }
                    }
                    else // if directly save without folder check 
                    {
                        // This branch runs when the caller forces the issue folder, as
                        // ConvertMailToMSG and ConvertContactToMSG do on their second attempt.
                        LongPath = true;
                        FileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                        DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, FileExtension);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePathIfExceedsLongPath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            // If an exception occurs before any reassignment, the input path is returned
            // unchanged.
            return DestinationFilePath;
        }
           /// <summary>
        /// checks whether the folder of the file path exists
        /// </summary>
        /// <param name="DestinationFilePath"> file path whose folder is checked</param>
        /// <returns></returns>
        private bool CheckIfFolderIsPresent(string DestinationFilePath)
        {
            bool isPresent = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    // A path with no backslash makes Substring(0, -1) throw. The catch logs it and
                    // the method answers false, which its caller treats like a missing folder.
                    string DirectoryPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));
                    if (Directory.Exists(DirectoryPath))
                    { isPresent = true; }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return isPresent;
        }
        /// <summary>
        /// validates the parameters passed to conversion calls 
        /// </summary>
        /// <param name="DestinationFolderPath"></param>
        /// <param name="DestinationFileName"></param>
        /// <param name="objGenericMsgItem"></param>
        /// <returns></returns>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, GenericMessageItem objGenericMsgItem)
        {
            // Every argument is checked instead of stopping at the first failure, so one call logs
            // each missing value. The result is false if any check fails.
            bool valid = true;
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestinationFolderPath_Is_Null);
                    valid = false;
                }
                if (string.IsNullOrEmpty(DestinationFileName))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestFileName_Is_Null);
                    valid = false;
                }
                if (objGenericMsgItem == null)
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                    valid = false;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->ValidateParameters :: ", ex);
                MessageClass.ObjLogger.Error("Stack Trace :: " + ex.StackTrace);
            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
            }
            return valid;
        }
        /// <summary>
        /// removes invalid chars from file path
        /// </summary>
        public static string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string strOriginalFileName = p_strFilePath;
            string strPathName = null;
            string strFileName = null;

            try
            {
                // The text before the first backslash, such as the drive 'C:', is kept untouched
                // so its colon survives; only the rest, starting at that backslash, is cleaned.
                // Example: 'C:\out\a?b:c.msg' becomes 'C:' plus '\out\a_b_c.msg'.
                strPathName = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strFileName = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                // The characters from GetInvalidPathChars do not include the backslash, so the
                // folder separators stay in place.
                char[] invalidChars = Path.GetInvalidPathChars();
                foreach (char strInvalid in invalidChars)
                {
                    strFileName = strFileName.Replace(strInvalid, '_');
                }

                // Characters that are allowed in a path string but not in a file or folder name
                // are replaced one by one. The colon is replaced here only after the drive prefix
                // has been split off, so 'C:' keeps its colon.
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
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            // If the input has no backslash, the first Substring throws, both parts stay null, and
            // the concatenation returns an empty string.
            return strPathName + strFileName;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strActualDestPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        internal string GetValidPathName(string p_strActualDestPath, string DestinationFilePath)
        {
            // Builds a destination that fits within 255 characters and does not reuse an existing
            // file name. HTML output gets its own folder named after the file. Over-long paths
            // move into the issue folder under p_strActualDestPath. A '_n' suffix is then added
            // until the name is free. Returns String.Empty if the early steps throw.
            string destFilePath = String.Empty;
            string fileExt = String.Empty;
            string fileName = String.Empty;
            string filePath = String.Empty;
            string strFileName = String.Empty;
            string DirPath = String.Empty;
            string strLongPath = String.Empty;
            int iLoopCount = 0;
            try
            {
                // The whole path is cleaned first, so the splits below work on text without
                // invalid path characters. The base name is cleaned again afterwards with the
                // stricter file-name rules.
                DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);
                fileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));
                fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                filePath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));
                // Surrounding spaces and dots are trimmed from the base name: ' notes. .html'
                // gives ' notes. ', then 'notes.', then 'notes'.
                strFileName = fileName.Substring(0, fileName.LastIndexOf('.')).Trim().Trim('.');
                strFileName = RemoveInvalidCharsFromFileName(strFileName);
                DirPath = fileName;
                strLongPath = fileName;

                // HTML output is nested one level deeper: 'C:\out\notes.html' becomes
                // 'C:\out\notes\notes.html'.
                if (fileExt.ToLower() == ".html" || fileExt.ToLower() == ".htm")
                {
                    destFilePath = filePath + "\\" + strFileName + "\\" + fileName;
                }
                else
                {
                    destFilePath = filePath + "\\" + fileName;
                }

                //since we are using long path so we need to shorten some paths
                if (destFilePath.Length > 255)
                {
                    MessageClass.IssueFilePath = p_strActualDestPath + "\\" + MessageClass.IssueFileFolderName;
                    if (!Directory.Exists(MessageClass.IssueFilePath)) Directory.CreateDirectory(MessageClass.IssueFilePath);

                    fileName = destFilePath.Substring(destFilePath.LastIndexOf("\\") + 1).Trim();
                    destFilePath = MessageClass.IssueFilePath + "\\" + fileName;

                    // If even the issue-folder path is too long, the path is cut to its first 248
                    // characters, trailing spaces and dots are removed, and the extension is added
                    // again. A 300-character '.html' path therefore ends at no more than 248 + 5 =
                    // 253 characters.
                    if (destFilePath.Length > 255)
                    {
                        destFilePath = destFilePath.Substring(0, 248).Trim();
                        destFilePath = destFilePath.Trim('.');
                        destFilePath += fileExt;
                    }

                    // filePath and fileName are read again from the adjusted path, so the HTML
                    // step and the clash loop below work on the moved location.
                    filePath = destFilePath.Substring(0, destFilePath.LastIndexOf("\\")).Trim();
                    fileName = destFilePath.Substring(destFilePath.LastIndexOf("\\") + 1).Trim();

                }
                // For HTML files that did not land in the issue folder, the per-file folder is
                // created now. While a folder of that name exists, '(n)' is appended: if
                // 'C:\out\notes' exists, 'C:\out\notes(1)' is tried next, then 'C:\out\notes(2)',
                // and so on.
                if (fileExt.Equals(".html") || fileExt.Equals(".htm"))
                {
                    filePath = destFilePath.Substring(0, destFilePath.LastIndexOf("\\")).Trim();
                    filePath = filePath.Trim('.');
                    if (!filePath.Equals(MessageClass.IssueFilePath))
                    {
                        strLongPath = filePath;
                        while (Directory.Exists(filePath))
                        {
                            iLoopCount++;
                            filePath = strLongPath + "(" + iLoopCount + ")";
                        }
                        Directory.CreateDirectory(filePath);
                        destFilePath = filePath + "\\" + fileName;
                    }
                }
                // The counter restarts for the file name. Each clash builds a new name from the
                // original base, not from the previous attempt, so 'notes.html' is followed by
                // 'notes_1.html' and then 'notes_2.html'.
                iLoopCount = 0;
                while (true)
                {
                    try
                    {
                        strFileName = fileName.Substring(0, fileName.LastIndexOf("."));

                        if (File.Exists(destFilePath))
                        {
                            iLoopCount += 1;
                            DirPath = strFileName + "_" + iLoopCount.ToString();
                            destFilePath = destFilePath.Substring(0, destFilePath.LastIndexOf("\\")) + "\\" + DirPath + fileExt;
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() [while loop for file name]:: " + ex.Message);
                        MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            // Returns String.Empty when the early steps throw, for example when the path contains
            // no dot at all.
            return destFilePath;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strEmlFilePath"></param>
        /// <param name="p_strTempFilePath"></param>
        /// <param name="p_strDestinationPath"></param>
        /// <param name="p_DiskFullInfo"></param>
        internal bool CheckEmbededAttachment(string p_strEmlFilePath, string p_strTempFilePath, ref string p_strDestinationPath, bool p_DiskFullInfo)
        {
            // Rewrites a message whose attachments include .eml or .msg files and saves the result
            // as an MSG. Each such attachment is written to the temp folder, removed from the
            // message, added back from that file, and the file is deleted; the message is then
            // written with MailMessageToMsg. Returns true only when that final write succeeds, so
            // a message without such attachments yields false and ConvertMailToMSG falls back to
            // ConvertEmlToMSG.
            MailMessage objMail = null;
            MsgConvert objMsgConvert = null;
            ArrayList arrListIndex = null;
            ArrayList arrListPath = null;
            bool isSuccessful = false;
            // The licence key is assigned to the static MsgConvert.LicenseKey before any
            // MsgConvert instance is created in this method.
            MsgConvert.LicenseKey = MessageClass.RegKey;
            try
            {
                arrListIndex = new ArrayList();
                arrListPath = new ArrayList();

                objMail = new MailMessage();
                // The message is parsed from the EML file path. The attachments examined below,
                // and the message that is finally saved, both come from this parsed object.
                objMail.LoadMessage(p_strEmlFilePath);
                if (objMail != null && null != objMail.Attachments)
                {
                    for (int i = 0; i < objMail.Attachments.Count; i++)
                    {
                        try
                        {
                            MailBee.Mime.Attachment objAttachment = objMail.Attachments[i];

                            // Only attachments whose file name ends with '.eml' or '.msg', matched
                            // case-sensitively, are rewritten. All other attachments stay in the
                            // message as loaded.
                            if (objAttachment != null && objAttachment.Filename != null
                                && (objAttachment.Filename.EndsWith(".eml") || objAttachment.Filename.EndsWith(".msg")))
                            {
                                byte[] bytearray = objAttachment.GetData();
                                if (null != bytearray)
                                {
                                    string strtempFileWithPath = p_strTempFilePath;
                                    // The GUID gives the temporary copy a name that cannot clash
                                    // with other files in the temp folder, whatever the attachment
                                    // itself is called.
                                    Guid f_strFileUniqueName = Guid.NewGuid();
                                    if (objAttachment.Filename.EndsWith(".eml"))
                                    {
                                        strtempFileWithPath = strtempFileWithPath + @"\" + f_strFileUniqueName + ".eml";
                                    }
                                    else
                                    {
                                        // For a .msg attachment the bytes are written to this GUID
                                        // file, which EmlToMsg reads further down. For a .eml
                                        // attachment nothing is written here; its bytes are saved
                                        // directly under the attachment's own name instead.
                                        strtempFileWithPath = strtempFileWithPath + @"\" + f_strFileUniqueName + ".msg";
                                        if (!System.IO.File.Exists(strtempFileWithPath))
                                            System.IO.File.WriteAllBytes(strtempFileWithPath, bytearray);
                                    }
                                    string destFilePath = strtempFileWithPath;
                                    // Swaps the GUID file name for the attachment's own name,
                                    // cleaned of invalid file-name characters, in the same temp
                                    // folder. 'Q3 plan?.msg' becomes the temp folder plus 'Q3
                                    // plan_.msg'.
                                    destFilePath = destFilePath.Remove(destFilePath.LastIndexOf("\\"));
                                    if (!string.IsNullOrEmpty(objAttachment.Filename))
                                    {
                                        destFilePath = destFilePath + @"\" + RemoveInvalidCharsFromFileName(objAttachment.Filename);
                                    }

                                    if (!string.IsNullOrEmpty(destFilePath))
                                    {
                                        if (destFilePath.EndsWith(".eml"))
                                        {
                                            // An existing file with the same name is not
                                            // overwritten, and it is that existing file that gets
                                            // attached later.
                                            if (!System.IO.File.Exists(destFilePath))
                                                System.IO.File.WriteAllBytes(destFilePath, bytearray);
                                        }
                                        else if (destFilePath.EndsWith(".msg"))
                                        {
                                            objMsgConvert = new MsgConvert();
                                            objMsgConvert.EmlToMsg(strtempFileWithPath, destFilePath);
                                        }
                                    }
                                    // Indexes and paths are recorded in matching order. The index
                                    // list drives the removal step, and the path list drives the
                                    // re-adding step.
                                    arrListIndex.Add(i);
                                    arrListPath.Add(destFilePath);
                                    // The GUID copy is no longer needed once the named file
                                    // exists. For .eml attachments this file was never created, so
                                    // the existence check just skips it.
                                    if (File.Exists(strtempFileWithPath))
                                        File.Delete(strtempFileWithPath);
                                    bytearray = null;
                                    destFilePath = null;
                                    objMsgConvert = null;
                                    strtempFileWithPath = null;


                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("In attachment loop 1st");
                            MessageClass.ObjLogger.Error(ex.Message);
                            MessageClass.ObjLogger.Error(ex.StackTrace);
                        }
                    }
                    // When no .eml or .msg attachment was processed, nothing is rewritten or
                    // saved, and the method returns false.
                    if (arrListIndex.Count > 0)
                    {
                        int totalAttachmentCount = objMail.Attachments.Count;
                        // Removing from the highest index downward keeps the lower recorded
                        // indexes pointing at the same attachments. With indexes 1 and 3 recorded,
                        // removing 1 first would shift the old attachment 3 to index 2.
                        for (int i = totalAttachmentCount - 1; i >= 0; i--)
                        {
                            try
                            {
                                if (arrListIndex.Contains(i))
                                {
                                    objMail.Attachments.RemoveAt(i);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error("In attachment loop 2nd");
                                MessageClass.ObjLogger.Error(ex.Message);
                                MessageClass.ObjLogger.Error(ex.StackTrace);
                            }
                        }
                        for (int i = 0; i < arrListPath.Count; i++)
                        {
                            try
                            {
                                string destFilePath = (string)arrListPath[i];
                                // Each rewritten file is attached from disk and deleted right
                                // afterwards. This relies on Add having read the file's contents
                                // before the deletion.
                                objMail.Attachments.Add(destFilePath);

                                if (System.IO.File.Exists(destFilePath))
                                    System.IO.File.Delete(destFilePath);
                                destFilePath = null;
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error("In attachment loop 3rd");
                                MessageClass.ObjLogger.Error(ex.Message);
                                MessageClass.ObjLogger.Error(ex.StackTrace);
                            }
                        }

                        // A fresh converter is created for the final write, because the one used
                        // inside the loop was cleared after each attachment.
                        objMsgConvert = new MsgConvert();
                        // When the destination does not exist yet, the message is written to it
                        // directly. Otherwise a free '(n)' name is chosen first in the else
                        // branch.
                        if (!System.IO.File.Exists(p_strDestinationPath))
                        {
                            // The loop body runs at most once, because every path ends in break.
                            // With p_DiskFullInfo false nothing is written and the method returns
                            // false. A 'not enough space' failure raises eDriveFullInfo. Other
                            // failures end the loop with isSuccessful still false and are not
                            // logged here.
                            while (p_DiskFullInfo)
                            {
                                try
                                {
                                    objMsgConvert.MailMessageToMsg(objMail, p_strDestinationPath);
                                    isSuccessful = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Contains("There is not enough space on the disk"))
                                    {
                                        raiseEvent();
                                        isSuccessful = false;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            string destFilePath = p_strDestinationPath;
                            // Removes the first '.msg' in the path and probes for counters. If
                            // 'D:\out\m.msg' and 'D:\out\m(1).msg' exist, the pre-increment stops
                            // the empty loop at Count 2, and the file becomes 'D:\out\m(2).msg'.
                            destFilePath = destFilePath.Remove(destFilePath.IndexOf(".msg"), 4);
                            int Count = 0;
                            while (System.IO.File.Exists(destFilePath + "(" + (++Count) + ").msg"))
                            {
                            }
                            destFilePath = destFilePath + "(" + Count + ").msg";
                            while (p_DiskFullInfo)
                            {
                                try
                                {
                                    objMsgConvert.MailMessageToMsg(objMail, destFilePath);
                                    isSuccessful = true;
                                    // The ref parameter carries the counter-suffixed name back to
                                    // the caller only when the write succeeded.
                                    p_strDestinationPath = destFilePath;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Contains("There is not enough space on the disk"))
                                    {
                                        raiseEvent();
                                        isSuccessful = false;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A disk-full message anywhere in the outer block also raises eDriveFullInfo.
                // Every exception that reaches this point results in false and is logged.
                if (ex.Message.Contains("There is not enough space on the disk"))
                {
                    raiseEvent();
                    isSuccessful = false;
                }
                isSuccessful = false;
                MessageClass.ObjLogger.Error(ex.Message);
                MessageClass.ObjLogger.Error(ex.StackTrace);
            }
            finally
            {
                objMail = null;
                objMsgConvert = null;
                arrListIndex = null;
                arrListPath = null;
            }
            return isSuccessful;
        }
        /// <summary>
        /// Used to convert EML file to MSG File 
        /// </summary>
        /// <param name="EMLFilePath"></param>
        /// <param name="MSGFilePath"></param>
        /// <returns></returns>
        public bool ConvertEmlToMSG(string EMLFilePath, ref string MSGFilePath, bool p_DiskFullInfo)
        {
            // Converts the EML file directly to a Unicode MSG at a free name derived from
            // MSGFilePath. On success the chosen path is written back through the ref parameter.
            // Returns false at once if the EML file does not exist.
            MsgConvert objMsgConvert = null;
            string outputMsgFilePath = null;
            bool isConvSucc = false;
            try
            {
                if (!File.Exists(EMLFilePath))
                    return false;
                objMsgConvert = new MsgConvert();
                // MsgAsUnicode makes the converter write a Unicode MSG file.
                objMsgConvert.MsgAsUnicode = true;
                try
                {
                    // GetNewFilePathIfFileAlreadyExists chooses 'name(n).msg' when the target name
                    // is taken, so an existing MSG at that name is not reused.
                    outputMsgFilePath = GetNewFilePathIfFileAlreadyExists(MSGFilePath);
                    // Runs at most once, since every path ends in break. With p_DiskFullInfo false
                    // no conversion is tried and false is returned. A disk-full error raises
                    // eDriveFullInfo; other conversion errors end the loop without logging.
                    while (p_DiskFullInfo)
                    {
                        try
                        {
                            objMsgConvert.EmlToMsg(EMLFilePath, outputMsgFilePath);
                            isConvSucc = true;
                            MSGFilePath = outputMsgFilePath;
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message.Contains("There is not enough space on the disk"))
                            {
                                raiseEvent();
                                isConvSucc = false;
                            }
                            break;
                        }
                    }

                }
                catch (IOException ex)
                {
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        isConvSucc = false;
                    }
                    // Measures free space on the drive that holds the output path. The value is
                    // computed with whole-number long division before the float conversion, so
                    // 15,728,640 free bytes give 15, and anything below 10,485,760 bytes gives
                    // less than 10.
                    DriveInfo currentDrive = new DriveInfo(Path.GetPathRoot(outputMsgFilePath));

                    float freeSpace = currentDrive.AvailableFreeSpace / 1048576L;
                    if (freeSpace < 10)
                    {
                        // eDriveFullInfo handlers run on a separate thread while this thread
                        // blocks on m_objAutoReset. The wait returns only after other code calls
                        // Set. After that a fresh free name is chosen and the conversion is tried
                        // once more, with any exception going to the outer catch.
                        Thread dskObj = new Thread(raiseEvent);
                        dskObj.Start();

                        m_objAutoReset.WaitOne();
                        m_objAutoReset.Reset();
                        outputMsgFilePath = GetNewFilePathIfFileAlreadyExists(MSGFilePath);
                        objMsgConvert.EmlToMsg(EMLFilePath, outputMsgFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGConvertor Class -> ConvertEMLToMSG :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
                isConvSucc = false;
            }
            finally
            {
                objMsgConvert = null;
            }
            return isConvSucc;
        }
        /// <summary>
        /// Removes NumOfCharsToTrim characters from the end of the base name and keeps the
        /// extension, so ('report(1).msg', 3) gives 'report.msg'. A base name no longer than the
        /// count is returned unchanged, and null or empty input gives null.
        /// </summary>
        private string TrimNCharsInFileName(string FileName, int NumOfCharsToTrim)
        {
            string retfileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    string ext = FileName.Substring(FileName.LastIndexOf('.'));
                    string filenamewe = null;
                    if (FileName.Contains("."))
                    {
                        filenamewe = FileName.Substring(0, FileName.LastIndexOf('.'));
                        if (filenamewe.Length <= NumOfCharsToTrim)
                            return FileName;
                        else
                            retfileName = (filenamewe.Substring(0, (filenamewe.Length - NumOfCharsToTrim))) + ext;
                    }
                    else
                        retfileName = FileName;
                }

            }
            catch(Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods -> TrimNCharsInFileName :: Error due to  " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return retfileName;
        }
        /// <summary>
        /// trims specified chars from specifies
        /// </summary>
        private string TrimNCharsInFileName_old(string FileName, int NumOfCharsToTrim)
        {
            string retfileName=null;
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    string ext = FileName.Substring(FileName.LastIndexOf('.'));
                    string strFolderPath = FileName.Substring(0, FileName.LastIndexOf('\\'));
                    retfileName = retfileName.Substring(0, (retfileName.Length - NumOfCharsToTrim));
                    
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods -> TrimNCharsInFileName :: Error due to  " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return retfileName;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="f_strEmlFilePathWithAddDemoLimitation"></param>
        private void GetTempEmlFileName(ref string f_strEmlFilePathWithAddDemoLimitation)
        {
            // Replaces the ref path with a GUID-named '.eml' file in the same directory.
            // 'C:\t\mail.eml' becomes 'C:\t\' plus a new GUID plus '.eml', and the original file
            // name is discarded.
            String tempFileName = "";
            try
            {
                tempFileName = Path.GetDirectoryName(f_strEmlFilePathWithAddDemoLimitation);
                f_strEmlFilePathWithAddDemoLimitation = tempFileName + "\\" + Guid.NewGuid() + ".eml";
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetTempEmlFileName :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds MessageClass.DEMO_HTML_TEXT to a Chilkat email's HTML body. The text goes after the
        /// opening tag and before the last closing tag of the body, or of the head if there is no
        /// '&lt;body&gt;' tag. If neither tag appears, the text is placed around the whole body. An
        /// empty body is replaced by a minimal HTML page containing the text once.
        /// </summary>
        private void ParserForBodyReplacer(ref Chilkat.Email f_objChilKatMailobj)
        {


            int intInsertionPoint = 0;
            string Bodytext = null;
            try
            {

                //Get Mail Body
                Bodytext = f_objChilKatMailobj.GetHtmlBody();
                //Insert the demo text as header and footer
                if (!string.IsNullOrEmpty(Bodytext))
                {
                    if (Bodytext.Contains(@"<body>"))
                    {
                        // Adding 6, the length of '<body>', places the text right after the
                        // opening tag. The tag match is exact and case-sensitive, so '<BODY>' or
                        // '<body class=...>' fall through to the next cases.
                        intInsertionPoint = Bodytext.IndexOf(@"<body>");
                        if (!string.IsNullOrEmpty(MessageClass.DEMO_HTML_TEXT))
                            Bodytext = Bodytext.Insert(intInsertionPoint + 6, MessageClass.DEMO_HTML_TEXT);

                        // LastIndexOf runs after the first insertion, so the position it finds
                        // already accounts for the added text.
                        intInsertionPoint = Bodytext.LastIndexOf(@"</body>");
                        Bodytext = Bodytext.Insert(intInsertionPoint, MessageClass.DEMO_HTML_TEXT);
                    }
                    else if (Bodytext.Contains(@"<head>"))
                    {
                        // The same placement as for the body, using '<head>', which also has 6
                        // characters.
                        intInsertionPoint = Bodytext.IndexOf(@"<head>");
                        if (!string.IsNullOrEmpty(MessageClass.DEMO_HTML_TEXT))
                            Bodytext = Bodytext.Insert(intInsertionPoint + 6, MessageClass.DEMO_HTML_TEXT);

                        intInsertionPoint = Bodytext.LastIndexOf(@"</head>");
                        Bodytext = Bodytext.Insert(intInsertionPoint, MessageClass.DEMO_HTML_TEXT);
                    }
                    else
                    {
                        Bodytext = MessageClass.DEMO_HTML_TEXT + Bodytext + MessageClass.DEMO_HTML_TEXT;
                    }
                }
                else
                {
                    // With no body at all, a minimal page is built around the text, so the mail
                    // still has an HTML part.
                    Bodytext = "<html><body>" + MessageClass.DEMO_HTML_TEXT + "</body></html>";
                }

                //Now Reset Mail Body Wiht Parsed Text
                f_objChilKatMailobj.SetHtmlBody(Bodytext);

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->ParserForBodyReplacer :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="EMLFilePath"></param>
        /// <param name="MSGFilePath"></param>
        /// <param name="f_SuccessToCreate"></param>
        /// <returns></returns>
        private static bool ConvertEmlToMSGWithAspose(string EMLFilePath, string MSGFilePath, bool f_SuccessToCreate)
        {
            // Loads the EML with Aspose, converts it to a MapiMessage, and saves that as the MSG.
            // There is no try/catch, so a load or save failure propagates to the caller.
            // f_SuccessToCreate is a value parameter, so the true set below is visible only
            // through the return value.
            Aspose.Email.Mail.MailMessage objMailMessage = null;
            Aspose.Email.Outlook.MapiMessage objMapiMessage = null;
            // RemoveInvalidCharsFromFilePath returns an empty string for a path with no backslash,
            // and Save would then receive that empty string.
            MSGFilePath = RemoveInvalidCharsFromFilePath(MSGFilePath);
            objMailMessage = Aspose.Email.Mail.MailMessage.Load(EMLFilePath);
            objMapiMessage = Aspose.Email.Outlook.MapiMessage.FromMailMessage(objMailMessage);
            objMapiMessage.Save(MSGFilePath);
            f_SuccessToCreate = true;
            return f_SuccessToCreate;
        }
        /// <summary>
        /// delegate method used to raise event
        /// </summary>
        ///

        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised through raiseEvent when a write fails for lack of disk space. Handlers run on the
        /// converting thread, except in ConvertEmlToMSG's low-space recovery, where raiseEvent is
        /// started on a new thread.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        private void raiseEvent()
        {
            try
            {
                // The null check skips the call when no handler is subscribed. An exception thrown
                // by a handler is logged and not passed back to the converter that raised the
                // event.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->raiseEvent :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Each character from GetInvalidFileNameChars, which include the backslash and the
            // colon, becomes '_'. This method must therefore receive a bare name, not a path:
            // 'a\b:c?.txt' gives 'a_b_c_.txt'. With null input, Replace throws and the method
            // returns null.
            string filen = filename;
            try
            {
                char[] invalidchars = Path.GetInvalidFileNameChars();
                foreach (char x in invalidchars)
                {
                    filen = filen.Replace(x, '_');
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return filen;
        }
        /// <summary>
        /// checks if the destinationfilepath exceeds a path limit
        /// </summary>
        /// <param name="DestinationFilePath"> path of destination file</param>
        /// <returns></returns>
        internal bool IsLongFilePath(string DestinationFilePath)
        {
            // Strictly more than 254 characters counts as long: 254 gives false and 255 gives
            // true. Null or empty input is never long.
            bool isLongPath = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    if (DestinationFilePath.Length > 254)
                    {
                        isLongPath = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->IsLongFilePath :: ", ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return isLongPath;
        }
        /// <summary>
        /// gets a file name that does not yet exist in the folder of the file path
        /// </summary>
        /// <param name="FilePath"> child path of file </param>
        /// <returns></returns>
        internal string GetNewFileName(string FilePath)
        {
            // Returns only a file name, never a folder. It returns null for null or empty input
            // and for a path without a backslash.
            string FileName = null;
            int count = 0;
            string currentDir = null;
            try
            {
                // The lock serialises the existence checks only for calls on the same instance.
                lock (m_Lock)
                {
                    if (!string.IsNullOrEmpty(FilePath) && FilePath.Contains("\\"))
                    {
                        currentDir = FilePath.Substring(0, FilePath.LastIndexOf('\\'));
                        currentDir = currentDir.TrimEnd('\\');
                        // GetFileNameWithoutExtension and GetExtension split at the last dot, so
                        // 'C:\o\a.b.msg' is probed as 'a.b(1).msg', then 'a.b(2).msg', and so on.
                        string strObj = Path.GetFileNameWithoutExtension(FilePath);
                        string extn = Path.GetExtension(FilePath);
                        if (!string.IsNullOrEmpty(extn))
                        {
                            if (!extn.Contains("."))
                            {
                                extn = "." + extn;
                            }
                        }
                        string strNewObj = strObj;
                        FileName = strObj;
                        // Counters start at 1 and are always appended to the original base name.
                        // With 'a.msg' and 'a(1).msg' present, 'a(2).msg' is returned.
                        while (File.Exists(currentDir.TrimEnd('\\') + "\\" + strNewObj + extn))
                        {
                            count++;
                            strNewObj = strObj + "(" + count + ")";
                        }
                        FileName = strNewObj + extn;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
            return FileName;
        }
        internal bool ConvertMailToMSG(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, string EmlFilePath, Boolean p_DiskFullInfo)
        {
            // Saves one mail as an MSG. The path is built from DestinationFolderPath, the cleaned
            // file name and MessageClass.FileExtension, then resolved by
            // GetShortFilePathIfExceedsLongPath. Conversion first tries CheckEmbededAttachment,
            // which succeeds only for mails carrying .eml or .msg attachments, then
            // ConvertEmlToMSG. If both fail and a ShortFolderPath is set, the same two steps run
            // again with the file forced into the issue folder.
            bool success = false;
            string destFile = null;
            SavedFilePath = null;
            bool LongPath = false;
            try
            {
                // Invalid parameters end the call at once with false and SavedFilePath null; the
                // reasons are logged by ValidateParameters.
                bool isValid = ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                if (!isValid)
                {
                    return success;
                }
                //remove invalid chars in destination file name also
                ObjParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);
                LongPath = false;
                // The first attempt passes false, so the file stays in its intended folder
                // whenever the folder exists and the name can be shortened enough.
                destFile = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out LongPath);
                success = CheckEmbededAttachment(EmlFilePath, ObjParams.TempStorageFolderPath, ref destFile, p_DiskFullInfo);
                if (!success)
                {
                    success = ConvertEmlToMSG(EmlFilePath, ref destFile, p_DiskFullInfo);
                }
                if (!success)
                {
                    if (!string.IsNullOrEmpty(ObjParams.ShortFolderPath))
                    {
                        LongPath = false;
                        // The second attempt passes true, which routes the file through
                        // ProcessLongPath whatever its length.
                        destFile = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, true, out LongPath);
                        success = CheckEmbededAttachment(EmlFilePath, ObjParams.TempStorageFolderPath, ref destFile, p_DiskFullInfo);
                        if (!success)
                        {
                            success = ConvertEmlToMSG(EmlFilePath, ref destFile, p_DiskFullInfo);
                        }
                    }
                }
                // SavedFilePath receives the last path tried even when both attempts failed, so
                // callers must check the return value before using it.
                SavedFilePath = destFile;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->convertMailToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                destFile = null;
            }
            return success;
        }
        /// <summary>
        /// converts contacts to msg
        /// </summary>
        /// <param name="ObjParams"> prameter need to convert contact to msg</param>
        /// <param name="SavedFilePath"> output for msg</param>
        /// <param name="EmlFilePath"> eml file containing the contact data</param>
        /// <returns></returns>
        internal bool ConvertContactToMSG(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, string EmlFilePath, Boolean p_DiskFullInfo)
        {
            // Follows the same flow as ConvertMailToMSG but skips the embedded-attachment step, so
            // the contact's EML goes straight to ConvertEmlToMSG. The forced issue-folder retry
            // runs whenever the first attempt fails. With an empty ShortFolderPath, that retry
            // lands in the destination's own folder (see CreateIssueFileFolder).
            bool success = false;
            string destFile = null;
            SavedFilePath = null;
            bool LongPath = false;
            try
            {
                bool isValid = ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                if (!isValid)
                {
                    return success;
                }
                LongPath = false;
                destFile = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out LongPath);
                // ConvertEmlToMSG may switch to a '(n)' name and reports it back through destFile.
                success = ConvertEmlToMSG(EmlFilePath, ref destFile, p_DiskFullInfo);

                if (!success)
                {
                    LongPath = false;
                    destFile = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd('\\') + "\\" + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, true, out LongPath);
                    success = ConvertEmlToMSG(EmlFilePath, ref destFile, p_DiskFullInfo);
                }
                SavedFilePath = destFile;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->convertMailToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                destFile = null;
            }
            return success;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="TempStoragePath"></param>
        /// <param name="FolderCreated"></param>
        /// <returns></returns>
        internal string CreateFolderForTempStoringEmlFiles(string TempStoragePath, out bool FolderCreated)
        {
            string TemporaryEmlPath = null;
            FolderCreated = false;
            try
            {
                // Creates or reuses MessageClass.TempEmlFolderName under TempStoragePath.
                // FolderCreated is true when the folder exists afterwards, whether or not it is
                // new.
                TemporaryEmlPath = CreateFolder(TempStoragePath, MessageClass.TempEmlFolderName, out FolderCreated);

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolderForTempStoringEmlFiles :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                TempStoragePath = null;
            }
            return TemporaryEmlPath;
        }
        /// <summary>
        /// method is used to create a eml file and returns full file path of that file 
        /// </summary>
        /// <param name="HtmlString"> body of the email </param>
        /// <param name="Attachments"> attachments expected in email </param>
        /// <param name="TempStorageFolderPath"> where are all attachments </param>
        /// <param name="FileNameWithoutExtension"> fileneame of eml file </param>
        /// <returns></returns>
        internal string CreateTemporaryEmlFileWithHtmlBody(string HtmlString, ArrayList Attachments, string TempStorageFolderPath, string TemporaryEmlStorageFolderPath, string FileNameWithoutExtension, out bool FileCreated)
        {
            // Builds a Chilkat email with HtmlString as its HTML alternative body plus the given
            // attachments, and saves it as a GUID-named '.eml' in TemporaryEmlStorageFolderPath.
            // FileNameWithoutExtension does not affect the file name.
            string FullFilePath = null;
            Chilkat.Email chEmail = null;
            FileCreated = false;
            try
            {
                chEmail = new Chilkat.Email();
                chEmail.AddHtmlAlternativeBody(HtmlString);
                // Attachments are resolved against TempStorageFolderPath by the Chilkat overload
                // of AddAttachments, which may write and delete temporary files in that folder.
                AddAttachments(ref chEmail, Attachments, TempStorageFolderPath);
                // The path is assigned before the save, so if SaveEml throws, the path is still
                // returned with FileCreated false. FileCreated is the value to test for success.
                FullFilePath = TemporaryEmlStorageFolderPath.TrimEnd('\\') + "\\" + Guid.NewGuid().ToString() + ".eml";
                chEmail.SaveEml(FullFilePath);
                FileCreated = true;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateTemporaryEmlFileWithHtmlBody :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                if (chEmail != null)
                {
                    chEmail = null;
                }
                HtmlString = null;
                TemporaryEmlStorageFolderPath = null;
                FileNameWithoutExtension = null;
                Attachments = null;
            }
            return FullFilePath;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="objEmail"></param>
        /// <param name="Attachments"></param>
        /// <param name="TempStorageFolderPath"></param>
        internal void AddAttachments(ref MailMessage objEmail, ArrayList Attachments, string TempStorageFolderPath)
        {
            // Adds each non-null attachment to the MailBee message. Embedded items go through
            // AddEmbededAttachment; all others are added from GetAttachmentBytes with their
            // FileName and ContentID, Base64-encoded. A failure on one attachment is logged and
            // the loop continues with the next.
            try
            {
                if (Attachments != null && Attachments.Count > 0)
                {
                    for (int j = 0; j < Attachments.Count; j++)
                    {
                        try
                        {
                            if (Attachments[j] != null)
                            {
                                // The cast expects every non-null entry to be a messaging
                                // Attachment. Any other type throws InvalidCastException, which
                                // the per-item catch logs before moving on to the next entry.
                                TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)Attachments[j];//getting attachemnt at specified position
                                string FileName = objAttachment.FileName;

                                if (objAttachment != null && objAttachment.IsEmbeded)
                                {
                                    string arrExtn = Path.GetExtension(FileName);

                                    if (string.IsNullOrEmpty(arrExtn))
                                        FileName = FileName + ".msg";
                                    AddEmbededAttachment(ref objEmail, objAttachment, TempStorageFolderPath);
                                    arrExtn = null;
                                }
                                else
                                    objEmail.Attachments.Add(GetAttachmentBytes(objAttachment, TempStorageFolderPath), FileName, objAttachment.ContentID, null, null, NewAttachmentOptions.None, MailTransferEncoding.Base64);
                                FileName = null;
                                objAttachment = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->AddAttachments :: while adding attachement to chilkat", ex);
                            MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddAttachments :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                Attachments = null;
                TempStorageFolderPath = null;
            }
        }
        /// <summary>
        /// results all embedded items and adds them to emaile item 
        /// </summary>
        /// <param name="objEmail"></param>
        /// <param name="objAttachment"></param>
        /// <param name="TempStorageFolderPath"></param>
        private void AddEmbededAttachment(ref  MailMessage objEmail, TORTEZA.SysMessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Attaches an embedded message as an MSG file. The embedded Mail is written to EML by
            // MailManipulator, either at its own m_strEMLFilePath or at a GUID file in the temp
            // folder. It is then converted to '<subject>.msg' in the temp folder and attached from
            // there. When EmbeddedMessage is null, the attachment's raw bytes are added instead.
            byte[] arrByteData = new byte[255];
            object emailObj = null;
            Mail objMailItem = null;
            MailManipulator objMailManipulator = null;
            // The licence key is set on the static MsgConvert before the converter instance below
            // is created.
            MsgConvert.LicenseKey = MessageClass.RegKey;
            MsgConvert objMsgConvert = null;
            try
            {
                emailObj = objAttachment.EmbeddedMessage;
                objMsgConvert = new MsgConvert();
                if (emailObj != null)
                {

                    string EmlPath = null;
                    bool IsConverted = false;
                    // The type is compared by its lowercased full name, so only that exact Mail
                    // class qualifies. Any other item type is logged, and the method returns
                    // without adding an attachment.
                    if (emailObj.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                        objMailItem = (Mail)emailObj;
                    else
                    {
                        MessageClass.ObjLogger.Error("Attachment type different");
                        return;
                    }
                    objMailManipulator = new MailManipulator();
                    //store the eml file in the temp folder so that it can be deleted afterwards
                    if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                    {
                        // The GUID name keeps the temporary EML from clashing with other files and
                        // marks it for deletion at the end. An item that already has an EML path
                        // is converted at that path, and that file is kept.
                        string FileName = System.Guid.NewGuid().ToString();
                        EmlPath = TempStorageFolderPath.TrimEnd('\\') + "\\" + FileName + ".eml";
                        IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, EmlPath, TempStorageFolderPath, 0);
                    }
                    else
                        IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, objMailItem.m_strEMLFilePath, TempStorageFolderPath, 0);

                    if (IsConverted)
                    {
                        string emlPath = null;
                        if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                        {
                            arrByteData = File.ReadAllBytes(EmlPath);
                            emlPath = EmlPath;
                        }
                        else
                        {
                            arrByteData = File.ReadAllBytes(objMailItem.m_strEMLFilePath);
                            emlPath = objMailItem.m_strEMLFilePath;
                        }

                        string strFileName = null;
                        // The subject becomes the attached file name, or 'No Subject' when empty.
                        // Two embedded mails with the same subject reuse the same temporary MSG
                        // path one after the other; each file is deleted after it is attached.
                        if (string.IsNullOrEmpty(objMailItem.Subject))
                            strFileName = "No Subject";
                        else
                            strFileName = objMailItem.Subject;

                        strFileName = RemoveInvalidCharsFromFileName(strFileName);
                        string msgFilePath = TempStorageFolderPath.TrimEnd('\\') + "\\" + strFileName + ".msg";
                        objMsgConvert.EmlToMsg(emlPath, msgFilePath);
                        // The MSG is deleted right after Add, relying on Add having read the file.
                        // Failures to delete are ignored.
                        objEmail.Attachments.Add(msgFilePath);
                        try
                        {
                            if (!string.IsNullOrEmpty(msgFilePath))
                                if (File.Exists(msgFilePath))
                                    File.Delete(msgFilePath);

                        }
                        catch { }
                        emlPath = null;
                        msgFilePath = null;
                    }
                    try
                    {
                        // EmlPath is non-null only in the GUID case, so an item's own
                        // m_strEMLFilePath is never deleted here.
                        if (!string.IsNullOrEmpty(EmlPath))
                            if (File.Exists(EmlPath))
                                File.Delete(EmlPath);
                    }
                    catch { }

                }
                else
                    objEmail.Attachments.Add(objAttachment.AsArray, RemoveInvalidCharsFromFileName(GetFileNameWithoutExtension(objAttachment.FileName)) + RemoveInvalidCharsFromFileName(objAttachment.Extension), objAttachment.ContentID, null, null, NewAttachmentOptions.None, MailTransferEncoding.Base64);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddEmbededAttachment :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                emailObj = null;
                objMailItem = null;
                objMailManipulator = null;

            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="HtmlString"></param>
        /// <param name="Attachments"></param>
        /// <param name="TempStorageFolderPath"></param>
        /// <param name="TemporaryEmlStorageFolderPath"></param>
        /// <param name="FileNameWithoutExtension"></param>
        /// <param name="FileCreated"></param>
        /// <param name="p_blUsingChilkat"></param>
        /// <returns></returns>
        internal string CreateTemporaryEmlFileWithHtmlBody(string HtmlString, ArrayList Attachments, string TempStorageFolderPath, string TemporaryEmlStorageFolderPath, string FileNameWithoutExtension, out bool FileCreated, bool p_blUsingChilkat)
        {
            // With p_blUsingChilkat true, the call delegates to the Chilkat overload. With false,
            // the same GUID-named EML is built with MailBee: HtmlString goes into BodyHtmlText,
            // and attachments are added through the MailBee AddAttachments.
            if (p_blUsingChilkat)
                return CreateTemporaryEmlFileWithHtmlBody(HtmlString, Attachments, TempStorageFolderPath, TemporaryEmlStorageFolderPath, FileNameWithoutExtension, out FileCreated);
            else
            {
                string FullFilePath = null;
                FileCreated = false;
                try
                {
                    MailMessage objMail = null;
                    objMail = new MailMessage();
                    objMail.BodyHtmlText = HtmlString;
                    AddAttachments(ref objMail, Attachments, TempStorageFolderPath);
                    // The path is assigned before SaveMessage. If saving throws, this path is
                    // still returned with FileCreated false, so FileCreated is the value to check.
                    FullFilePath = TemporaryEmlStorageFolderPath.TrimEnd('\\') + "\\" + Guid.NewGuid().ToString() + ".eml";
                    objMail.SaveMessage(FullFilePath);
                    FileCreated = true;
                    if (objMail != null)
                    {
                        objMail = null;
                    }
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error("Methods->CreateTemporaryEmlFileWithHtmlBody :: ", ex);
                    MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                }
                finally
                {
                    HtmlString = null;
                    TemporaryEmlStorageFolderPath = null;
                    FileNameWithoutExtension = null;
                    Attachments = null;
                }
                return FullFilePath;
            }
        }
        internal void AddAttachments(ref Chilkat.Email objEmail, ArrayList Attachments, string TempStorageFolderPath)
        {
            try
            {
                // Works like the MailBee overload, except that non-embedded data goes in through
                // AddDataAttachment under FileName, with no ContentID.
                if (Attachments != null && Attachments.Count > 0)
                {
                    for (int j = 0; j < Attachments.Count; j++)
                    {
                        try
                        {
                            if (Attachments[j] != null)
                            {
                                TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)Attachments[j];//getting attachemnt at specified position
                                string FileName = objAttachment.FileName;

                                if (objAttachment != null && objAttachment.IsEmbeded)
                                {
                                    string arrExtn = Path.GetExtension(FileName);

                                    if (string.IsNullOrEmpty(arrExtn))
                                        FileName = FileName + ".msg";
                                    AddEmbededAttachment(ref objEmail, objAttachment, TempStorageFolderPath);
                                    arrExtn = null;
                                }
                                else
                                    objEmail.AddDataAttachment(FileName, GetAttachmentBytes(objAttachment, TempStorageFolderPath));
                                FileName = null;
                                objAttachment = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->AddAttachments :: while adding attachement to chilkat", ex);
                            MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddAttachments :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                Attachments = null;
                TempStorageFolderPath = null;
            }
        }

        private void AddEmbededAttachment(ref Chilkat.Email objEmail, TORTEZA.SysMessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Handles embedded messages in the same way as the MailBee overload but attaches by
            // file path with AddFileAttachment. An attachment without an embedded message is first
            // written to a cleaned '<name><extension>' file in the temp folder so it can be
            // attached from disk, and that file is deleted afterwards.
            byte[] arrByteData = new byte[255];
            object emailObj = null;
            Mail objMailItem = null;
            MailManipulator objMailManipulator = null;
            MsgConvert.LicenseKey = MessageClass.RegKey;
            MsgConvert objMsgConvert = null;
            try
            {
                emailObj = objAttachment.EmbeddedMessage;
                objMsgConvert = new MsgConvert();

                if (emailObj != null)
                {

                    string EmlPath = null;
                    string strFileName = null;
                    string msgFilePath = null;
                    bool IsConverted = false;
                    // Only the exact Mail type, compared by lowercased full name, is converted;
                    // any other embedded type is logged and nothing is attached.
                    if (emailObj.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                        objMailItem = (Mail)emailObj;
                    else
                    {
                        MessageClass.ObjLogger.Error("Attachment type different");
                        return;
                    }
                    objMailManipulator = new MailManipulator();
                    //store the eml file in the temp folder so that it can be deleted afterwards
                    if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                    {
                        string FileName = System.Guid.NewGuid().ToString();
                        EmlPath = TempStorageFolderPath.TrimEnd('\\') + "\\" + FileName + ".eml";
                        IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, EmlPath, TempStorageFolderPath, 0);
                    }
                    else
                        IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, objMailItem.m_strEMLFilePath, TempStorageFolderPath, 0);

                    if (IsConverted)
                    {
                        string emlPath = null;
                        if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                        {
                            arrByteData = File.ReadAllBytes(EmlPath);
                            emlPath = EmlPath;
                        }
                        else
                        {
                            arrByteData = File.ReadAllBytes(objMailItem.m_strEMLFilePath);
                            emlPath = objMailItem.m_strEMLFilePath;
                        }

                        if (string.IsNullOrEmpty(objMailItem.Subject))
                            strFileName = "No Subject";
                        else
                            strFileName = objMailItem.Subject;

                        strFileName = RemoveInvalidCharsFromFileName(strFileName);
                        msgFilePath = TempStorageFolderPath.TrimEnd('\\') + "\\" + strFileName + ".msg";
                        objMsgConvert.EmlToMsg(emlPath, msgFilePath);
                        // The MSG is deleted right after AddFileAttachment, which relies on
                        // Chilkat having read the file by then.
                        objEmail.AddFileAttachment(msgFilePath);
                        try
                        {
                            if (!string.IsNullOrEmpty(msgFilePath))
                                if (File.Exists(msgFilePath))
                                    File.Delete(msgFilePath);

                        }
                        catch { }
                        emlPath = null;
                        msgFilePath = null;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(EmlPath))
                            if (File.Exists(EmlPath))
                                File.Delete(EmlPath);
                    }
                    catch { }

                }
                else
                {
                    string Extn = RemoveInvalidCharsFromFileName(objAttachment.Extension);
                    string strFileName = null;
                    string filePath = null;
                    strFileName = GetFileNameWithoutExtension(objAttachment.FileName);
                    strFileName = RemoveInvalidCharsFromFileName(strFileName);
                    filePath = TempStorageFolderPath.TrimEnd('\\') + "\\" + strFileName + Extn;
                    // WriteAllBytes replaces any file of the same name already in the temp folder.
                    File.WriteAllBytes(filePath, objAttachment.AsArray);
                    objEmail.AddFileAttachment(filePath);
                    try
                    {
                        if (!string.IsNullOrEmpty(filePath))
                            if (File.Exists(filePath))
                                File.Delete(filePath);
                    }
                    catch { }

                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddEmbededAttachment :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                emailObj = null;
                objMailItem = null;
                objMailManipulator = null;

            }
        }

        internal byte[] GetAttachmentBytes(TORTEZA.SysMessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Starts as a 255-byte array. That array is returned unchanged when the embedded
            // message is null, when its EML conversion fails, or when an exception is caught. Only
            // a non-embedded attachment or a successfully converted embedded mail replaces it.
            byte[] arrByteData = new byte[255];
            object emailObj = null;
            Mail objMailItem = null;
            MailManipulator objMailManipulator = null;
            try
            {
                if (!objAttachment.IsEmbeded)
                {
                    arrByteData = objAttachment.AsArray;
                }
                else
                {
                    emailObj = objAttachment.EmbeddedMessage;
                    if (emailObj != null)
                    {

                        string EmlPath = null;
                        bool IsConverted = false;
                        // This method has no type check, unlike AddEmbededAttachment. A non-Mail
                        // embedded item throws InvalidCastException here, and the catch returns
                        // the initial array.
                        objMailItem = (Mail)emailObj;
                        objMailManipulator = new MailManipulator();
                        //store the eml file in the temp folder so that it can be deleted afterwards
                        if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                        {
                            string FileName = System.Guid.NewGuid().ToString();
                            EmlPath = TempStorageFolderPath.TrimEnd('\\') + "\\" + FileName + ".eml";
                            IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, EmlPath, TempStorageFolderPath, 0);
                        }
                        else
                            IsConverted = objMailManipulator.convertEmailItemToEml(ref objMailItem, objMailItem.m_strEMLFilePath, TempStorageFolderPath, 0);

                        if (IsConverted)
                        {
                            if (string.IsNullOrEmpty(objMailItem.m_strEMLFilePath))
                                arrByteData = File.ReadAllBytes(EmlPath);
                            else
                                arrByteData = File.ReadAllBytes(objMailItem.m_strEMLFilePath);
                        }
                        // Only the GUID temporary EML is deleted; an item's own m_strEMLFilePath
                        // is left on disk.
                        try
                        {
                            if (!string.IsNullOrEmpty(EmlPath))
                                if (File.Exists(EmlPath))
                                    File.Delete(EmlPath);
                        }
                        catch { }
                    }

                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAttachmentBytes :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);

            }
            finally
            {
                emailObj = null;
                objMailItem = null;
                objMailManipulator = null;
            }
            return arrByteData;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="ConversionFormat"></param>
        /// <param name="ShowSender"></param>
        /// <param name="ShowReceiver"></param>
        /// <param name="ShowCC"></param>
        /// <param name="ShowSubject"></param>
        /// <param name="ShowDate"></param>
        /// <param name="ShowAttach"></param>
        /// <param name="ShowImages"></param>
        /// <returns></returns>
        internal string GetOptionString(string ConversionFormat, bool ShowSender, bool ShowReceiver, bool ShowCC, bool ShowSubject, bool ShowDate, bool ShowAttach, bool ShowImages, bool ShowRfcHeaders, bool CreateSeperateFolderForAttachment)
        {
            // Builds a space-separated switch string: the format first, then one switch per flag,
            // with ':off' when disabled. ' -sattach' follows the attach switch when requested, and
            // ' -msg' precedes the optional '-rfcheaders'. With format F and every flag true, the
            // result is 'F -sender -rcpt -cc -date -attach -sattach -subject -images -msg
            // -rfcheaders'.
            string OptionStr = null;
            string strObjShowSender = null;
            string strObjShowReceiver = null;
            string strObjShowCC = null;
            string strObjShowDate = null;
            string strObjShowAttachment = null;
            string strObjShowSubject = null;
            string strObjShowImages = null;
            string strObjShowRfcHeaders = null;
            string separateAttachment = null;
            try
            {
                if (!ShowSender)
                {
                    strObjShowSender = "-sender:off";
                }
                else
                {
                    strObjShowSender = "-sender";
                }
                if (!ShowReceiver)
                {
                    strObjShowReceiver = "-rcpt:off";
                }
                else
                {
                    strObjShowReceiver = "-rcpt";
                }
                if (!ShowCC)
                {
                    strObjShowCC = "-cc:off";
                }
                else
                {
                    strObjShowCC = "-cc";
                }
                if (!ShowDate)
                {
                    strObjShowDate = "-date:off";
                }
                else
                {
                    strObjShowDate = "-date";
                }
                if (!ShowAttach)
                {
                    strObjShowAttachment = "-attach:off";
                }
                else
                {
                    strObjShowAttachment = "-attach";
                }
                if (CreateSeperateFolderForAttachment)
                {
                    separateAttachment = " -sattach";
                }
                else
                {
                    separateAttachment = "";
                }
                if (!ShowSubject)
                {
                    strObjShowSubject = "-subject:off";
                }
                else
                {
                    strObjShowSubject = "-subject";
                }
                if (!ShowImages)
                {
                    strObjShowImages = "-images:off";
                }
                else
                {
                    strObjShowImages = "-images";
                }
                if (!ShowRfcHeaders)
                {
                    // Unlike the other switches, RFC headers have no ':off' form; when disabled,
                    // the switch is simply left out.
                    strObjShowRfcHeaders = "";
                }
                else
                {
                    strObjShowRfcHeaders = "-rfcheaders";
                }
                OptionStr = ConversionFormat + " " + strObjShowSender + " " + strObjShowReceiver + " " + strObjShowCC + " " + strObjShowDate + " " + strObjShowAttachment + separateAttachment + " " + strObjShowSubject + " " + strObjShowImages + " -msg " + strObjShowRfcHeaders;
                OptionStr.Trim();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetOptionString :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                strObjShowSender = null;
                strObjShowReceiver = null;
                strObjShowCC = null;
                strObjShowDate = null;
                strObjShowAttachment = null;
                strObjShowSubject = null;
                strObjShowImages = null;
                strObjShowRfcHeaders = null;
            }
            return OptionStr;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="objAppointment"></param>
        /// <returns></returns>
        internal string GetAppointmentString(TORTEZA.SysMessagingItems.AppoinmentType objAppointment)
        {
            string AppointmentStr = null;
            try
            {
                // Values outside the five listed cases leave the result null.
                switch (objAppointment)
                {
                    case TORTEZA.SysMessagingItems.AppoinmentType.Appoinment:
                        AppointmentStr = "Appoinment";
                        break;
                    case TORTEZA.SysMessagingItems.AppoinmentType.Reminder:
                        AppointmentStr = "Reminder";
                        break;
                    case TORTEZA.SysMessagingItems.AppoinmentType.Anniversary:
                        AppointmentStr = "Anniversary";
                        break;
                    case TORTEZA.SysMessagingItems.AppoinmentType.AllDayEvent:
                        AppointmentStr = "All day event";
                        break;
                    case TORTEZA.SysMessagingItems.AppoinmentType.Meeting:
                        AppointmentStr = "Meeting";
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAppointmentString :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            return AppointmentStr;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Attachments"></param>
        /// <returns></returns>
        internal string GetAttachmentNames(ArrayList Attachments)
        {
            string strAttachment = null;
            try
            {
                if (Attachments != null && Attachments.Count > 0)
                {
                    foreach (TORTEZA.SysMessagingItems.Attachment objAttachment in Attachments)
                    {
                        if (objAttachment != null && !string.IsNullOrEmpty(objAttachment.FileName))
                        {
                            if (Path.GetExtension(objAttachment.FileName) != null && Path.GetExtension(objAttachment.FileName) != "")
                                strAttachment = strAttachment + ", " + objAttachment.FileName;
                            else if (objAttachment.Extension != null)
                                strAttachment = strAttachment + ", " + objAttachment.FileName + objAttachment.Extension;
                            else
                                strAttachment = strAttachment + ", " + objAttachment.FileName;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(strAttachment))
                {
                    strAttachment = strAttachment.Trim().Trim(',');
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAttachments :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                Attachments = null;
            }
            return strAttachment;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Busy"></param>
        /// <returns></returns>
        internal string GetBusyString(int Busy)
        {
            // Only 1 means busy; 0, negative numbers and every other value map to 'Free'.
            switch (Busy.ToString())
            {
                case "1":
                    return "Busy";
                default:
                    return "Free";

            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_Importance"></param>
        /// <returns></returns>
        internal string GetImportanceString(int p_Importance)
        {
            string ImportanceStr = null;
            try
            {
                // 0, 1 and 2 map to Low, Normal and High; any other value returns null.
                switch (p_Importance.ToString())
                {
                    case "0":
                        ImportanceStr = "Low";
                        break;
                    case "1":
                        ImportanceStr = "Normal";
                        break;
                    case "2":
                        ImportanceStr = "High";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetImportanceString :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return ImportanceStr;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        internal string GetIPMClassString(string Type)
        {
            // Matches lowercased full type names only, as produced by
            // GetType().ToString().ToLower(). A name in its original casing, or an unknown type,
            // returns null.
            switch (Type)
            {
                case "torteza.sysmessagingitems.appointmentitem":
                    return "AppointmentItem";
                case "torteza.sysmessagingitems.contactitem":
                    return "ContactItem";
                case "torteza.sysmessagingitems.journalitem":
                    return "JournalItem";
                case "torteza.sysmessagingitems.mail":
                    return "MailItem";
                case "torteza.sysmessagingitems.noteitem":
                    return "StickyNoteItem";
                case "torteza.sysmessagingitems.taskitem":
                    return "TaskItem";
                default:
                    return null;
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rec"></param>
        /// <param name="sb"></param>
        internal void AppendRecurrenceProperties(Recurrence rec, ref StringBuilder sb, Dictionary<string, PropertyDetails> dict_PropertyDetails)
        {
            // Appends one table row per populated value for every non-null pattern on rec; when
            // several patterns are set, RepeatDates appears once per pattern. Display names come
            // from dict_PropertyDetails. A missing key throws KeyNotFoundException, which ends the
            // method in the catch and keeps the rows already appended.
            TORTEZA.SysMessagingItems.Custom Custom = null;
            TORTEZA.SysMessagingItems.Daily Daily = null;
            TORTEZA.SysMessagingItems.Monthly Monthly = null;
            TORTEZA.SysMessagingItems.Weekly Weekly = null;
            TORTEZA.SysMessagingItems.Yearly Yearly = null;
            try
            {
                if (rec != null)
                {
                    if (rec.CustomRecurrence != null)
                    {
                        Custom = (rec.CustomRecurrence);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Duration"].DisplayName, Custom.Duration, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatEndDates"].DisplayName, Custom.RepeatEndDates, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatStartDates"].DisplayName, Custom.RepeatStartDates, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    if (rec.DailyRecurrence != null)
                    {
                        Daily = (rec.DailyRecurrence);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, Daily.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, Daily.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, Daily.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, Daily.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    if (rec.MonthlyRecurrence != null)
                    {
                        Monthly = (rec.MonthlyRecurrence);
                        AppendPropertyNameAndValue(dict_PropertyDetails["DayOfMonth"].DisplayName, Monthly.DayOfMonth, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, Monthly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, Monthly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, Monthly.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RecSubType"].DisplayName, Monthly.RecSubType.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, Monthly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Week_Day"].DisplayName, Monthly.Week_Day, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    if (rec.MoveRecurrence != null)
                    {
                        // MoveRecurrence is appended as its ToString text rather than split into
                        // separate fields.
                        AppendPropertyNameAndValue(dict_PropertyDetails["MoveRecurrence"].DisplayName, rec.MoveRecurrence.ToString(), ref sb);
                    }
                    if (rec.WeeklyRecurrence != null)
                    {
                        Weekly = (rec.WeeklyRecurrence);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, Weekly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, Weekly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, Weekly.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, Weekly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekDays"].DisplayName, Weekly.WeekDays, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    if (rec.YearlyRecurrence != null)
                    {
                        Yearly = (rec.YearlyRecurrence);
                        AppendPropertyNameAndValue(dict_PropertyDetails["DayOfMonth"].DisplayName, Yearly.DayOfMonth, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, Yearly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["MonthOfYearEnum"].DisplayName, Yearly.MonthOfYearEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, Yearly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, Yearly.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RecSubType"].DisplayName, Yearly.RecSubType.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, Yearly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekDaysEnum"].DisplayName, Yearly.WeekDaysEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekEnum"].DisplayName, Yearly.WeekEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendRecurrenceProperties :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Clearing rec and the dictionary only drops the local references; the caller's
                // objects and the text already in sb are kept.
                rec = null;
                Custom = null;
                Daily = null;
                Monthly = null;
                Weekly = null;
                Yearly = null;
                dict_PropertyDetails = null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="RecurrenceType"></param>
        /// <returns></returns>
        internal string GetRecurrenceTypeString(int RecurrenceType)
        {
            try
            {
                // 0 to 4 map to Daily, Weekly, Monthly, Yearly and Custom. Any other value falls
                // out of the switch and returns null.
                switch (RecurrenceType.ToString())
                {
                    case "0":
                        return "Daily";
                    case "1":
                        return "Weekly";
                    case "2":
                        return "Monthly";
                    case "3":
                        return "Yearly";
                    case "4":
                        return "Custom";
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetRecurrenceTypeString :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return null;
        }

        internal void AddHtmlHeaderDetails(string CSSFilePath, ref StringBuilder sb)
        {
            try
            {
                // Opens the document and writes the whole head, but no body or table tag.
                // AddHtmlFooterDetails later closes a table and the document, so the caller must
                // open the table and add its rows in between.
                sb.Append("<html>");
                sb.Append("<head>");
                if (!string.IsNullOrEmpty(CSSFilePath))
                {
                    if (File.Exists(CSSFilePath))
                    {
                        // The stylesheet is linked by its local file path, and only if that file
                        // exists when the HTML is built.
                        sb.Append("<link rel='stylesheet' type='text/css' href='" + CSSFilePath + "'>");
                    }
                }
                sb.Append("</head>");
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddHtmlHeaderDetails :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        internal void AddHtmlFooterDetails(ref StringBuilder sb)
        {
            try
            {
                // Must be appended last, after the rows written by AppendPropertyNameAndValue.
                sb.Append("</table>");
                sb.Append("</html>");
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddHtmlFooterDetails :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="PropertyName"></param>
        /// <param name="objPropertyValue"></param>
        /// <param name="objStringBuilder"></param>
        internal void AppendPropertyNameAndValue(string PropertyName, object objPropertyValue, ref StringBuilder objStringBuilder)
        {
            try
            {
                // Null values, and values whose text is empty, add nothing.
                if (objPropertyValue != null && !string.IsNullOrEmpty(objPropertyValue.ToString()))
                {
                    string strProperty = null;
                    if (objPropertyValue != null)
                    {
                        // DateTime values go through GetDateTimeValue. DateTime.MinValue becomes
                        // null and the row is skipped; any other date is formatted with
                        // Convert.ToString in the current culture.
                        if (objPropertyValue.GetType().Name.Equals("DateTime"))
                        {
                            objPropertyValue = GetDateTimeValue((DateTime)objPropertyValue);
                        }
                    }
                    if (objPropertyValue != null && !string.IsNullOrEmpty(objPropertyValue.ToString()))
                    {
                        strProperty = objPropertyValue.ToString();
                    }
                    if (!string.IsNullOrEmpty(strProperty))
                    {
                        objStringBuilder.Append("<tr>");
                        // For ('Subject', 'Hello') this appends <tr><td
                        // nowrap><B>Subject</B></td><td>Hello</td></tr>. The name and the value
                        // are inserted exactly as given.
                        strProperty = "<td nowrap><B>" + PropertyName + "</B></td><td>" + strProperty + "</td>";
                        objStringBuilder.Append(strProperty);
                        objStringBuilder.Append("</tr>");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendPropertyNameAndValue :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PropertyName = null;
                objPropertyValue = null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="objDateTime"></param>
        /// <returns></returns>
        internal string GetDateTimeValue(DateTime objDateTime)
        {
            string objReturnValue = null;
            try
            {
                // DateTime.MinValue is treated as no value and gives null, which makes
                // AppendPropertyNameAndValue drop the row.
                if (objDateTime == DateTime.MinValue)
                {
                    objReturnValue = null;
                }
                else
                {
                    objReturnValue = Convert.ToString(objDateTime);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetDateTimeValue :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return objReturnValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="objectToCheck"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>
        internal object GetFieldValue(object objectToCheck, string PropertyName)
        {
            // Returns null when the type has no public property of that name. A null objectToCheck
            // throws, is caught, and also gives null.
            object objValue = null;
            try
            {
                Type objTypeOfProperty = objectToCheck.GetType();
                if (objTypeOfProperty.GetProperty(PropertyName) != null)
                {
                    objValue = objTypeOfProperty.GetProperty(PropertyName).GetValue(objectToCheck, null);
                    // 'Duration' is read as whole minutes, so 90 becomes a TimeSpan of 01:30:00. A
                    // value that is not an integer makes int.Parse throw, and the raw property
                    // value already stored in objValue is returned.
                    if (PropertyName == "Duration" && objValue != null)
                    {
                        int duration = int.Parse(objValue.ToString());
                        TimeSpan span = TimeSpan.FromMinutes(duration);
                        objValue = span;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFieldValue :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return objValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="RtfScript"></param>
        /// <returns></returns>
        internal string GetPlainTextFromRtfScript(string RtfScript)
        {
            // Starts as the input, so RTF that the RichTextBox rejects comes back unchanged rather
            // than as null.
            string PlainText = RtfScript;
            RichTextBox txtBoxToUse = null;
            try
            {
                // A Windows Forms RichTextBox parses the RTF, and its Text property returns the
                // content without formatting codes.
                txtBoxToUse = new RichTextBox();
                txtBoxToUse.Rtf = RtfScript;
                PlainText = txtBoxToUse.Text;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetPlainTextFromRtfScript :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            finally
            {
                txtBoxToUse = null;
            }
            return PlainText;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="CustomProperties"></param>
        /// <param name="sb"></param>
        internal void AppendCustomProperties(Hashtable CustomProperties, ref StringBuilder sb)
        {
            string[] keys = null;
            object objCustomProp = null;
            try
            {
                if (CustomProperties != null && CustomProperties.Count > 0)
                {
                    // Keys are copied into a string array first. A Hashtable with a non-string key
                    // makes CopyTo throw, and the outer catch ends the method before any row is
                    // written. Row order follows the Hashtable's internal key order, not insertion
                    // order.
                    keys = new string[CustomProperties.Count];
                    CustomProperties.Keys.CopyTo(keys, 0);
                    for (int i = 0; i < keys.Length; i++)
                    {
                        try
                        {
                            objCustomProp = CustomProperties[keys[i]];
                            if (objCustomProp != null)
                            {
                                // A failure on one property is logged by the per-item catch, and
                                // the remaining keys are still appended.
                                AppendPropertyNameAndValue(keys[i], objCustomProp, ref sb);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->AppendCustomProperties :: while appending custom property", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendCustomProperties :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                CustomProperties = null;
                keys = null;
                objCustomProp = null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="RtfScript"></param>
        /// <returns></returns>
        internal string ConvertRtfToHtml(string RtfScript)
        {
            IRtfDocument ObjDoc = null;
            RtfHtmlConvertSettings ObjConvertSettings = null;
            RtfHtmlConverter objConverter = null;
            string HtmlText = null;
            try
            {
                if (!string.IsNullOrEmpty(RtfScript))
                {
                    // NUL characters are removed before the Itenso RTF interpreter builds the
                    // document. RtfHtmlConvertScope.All asks the converter to emit every part of
                    // the HTML output. Null or empty input returns null.
                    RtfScript = RtfScript.Replace("\0", "");
                    ObjDoc = RtfInterpreterTool.BuildDoc(RtfScript);
                    ObjConvertSettings = new RtfHtmlConvertSettings();
                    ObjConvertSettings.ConvertScope = RtfHtmlConvertScope.All;
                    objConverter = new RtfHtmlConverter(ObjDoc, ObjConvertSettings);
                    HtmlText = objConverter.Convert();
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->ConvertRtfToHtml :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                ObjDoc = null;
                ObjConvertSettings = null;
                objConverter = null;
                RtfScript = null;
            }
            return HtmlText;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, PropertyDetails> GetPropertyDetailsFromXMLFile(string XmlFilePath)
        {
            XmlDocument objXmlDoc = null;
            // Always returns a dictionary keyed by each entry's Name attribute. The dictionary is
            // empty when the file is missing, its text cannot be obtained, or it has no usable
            // entries.
            Dictionary<string, PropertyDetails> Dict = new Dictionary<string, PropertyDetails>();
            bool blnShowInPDF = true;
            try
            {
                string Path = XmlFilePath;
                if (File.Exists(Path))
                {
                    FileProtection filePro = new FileProtection();
                    // The file's text is obtained through FileProtection.DecryptXMLFile, and an
                    // empty result skips parsing altogether.
                    string strDecryptedXml = filePro.DecryptXMLFile(XmlFilePath);
                    if (!string.IsNullOrEmpty(strDecryptedXml))
                    {
                        objXmlDoc = new XmlDocument();
                        objXmlDoc.LoadXml(strDecryptedXml);
                        XmlNodeList childList = objXmlDoc.GetElementsByTagName("Property");
                        if (childList != null && childList.Count > 0)
                        {
                            foreach (XmlNode xn in childList)
                            {
                                try
                                {
                                    // A Property element is used only if it carries all three
                                    // attributes named in MessageClass; other elements are skipped
                                    // silently.
                                    if (xn.Attributes[MessageClass.Attribute_Name] != null && xn.Attributes[MessageClass.Attribute_DisplayName] != null && xn.Attributes[MessageClass.Attribute_ShowInPDF] != null)
                                    {
                                        PropertyDetails objProperty = new PropertyDetails();
                                        objProperty.Name = xn.Attributes[MessageClass.Attribute_Name].Value;
                                        objProperty.DisplayName = xn.Attributes[MessageClass.Attribute_DisplayName].Value;
                                        // A ShowInPDF value that bool.TryParse cannot read, such
                                        // as 'yes', yields false rather than the initial true. The
                                        // parsed value is stored as ShowInMSG.
                                        bool.TryParse(xn.Attributes[MessageClass.Attribute_ShowInPDF].Value, out blnShowInPDF);
                                        objProperty.ShowInMSG = blnShowInPDF;
                                        // When two elements share a Name, the first one wins and
                                        // later ones are dropped.
                                        if (!Dict.ContainsKey(xn.Attributes[MessageClass.Attribute_Name].Value))
                                        {
                                            Dict.Add(xn.Attributes[MessageClass.Attribute_Name].Value, objProperty);
                                        }
                                        objProperty = null;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A malformed element is logged without details, and parsing
                                    // continues with the next element.
                                    MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: while reading property from xml file");
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: " + MessageClass.ErrMsg_UnableToFindXMLFile + " at location " + Path);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return Dict;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="DestinationFolderPath"></param>
        /// <param name="DestinationFileName"></param>
        /// <param name="objGenericMsgItem"></param>
        /// <param name="TempStoragePath"></param>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, GenericMessageItem objGenericMsgItem, string TempStoragePath)
        {
            // Uses the same check-everything approach as the three-argument overload and adds
            // TempStoragePath. A null item is logged with
            // MessageClass.ErrMsg_AppointmentObj_Is_Null instead of the generic-item message.
            bool valid = true;
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestinationFolderPath_Is_Null);
                    valid = false;
                }
                if (string.IsNullOrEmpty(DestinationFileName))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestFileName_Is_Null);
                    valid = false;
                }
                if (objGenericMsgItem == null)
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_AppointmentObj_Is_Null);
                    valid = false;
                }
                if (string.IsNullOrEmpty(TempStoragePath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_TempStoragePath_Is_Null);
                    valid = false;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->ValidateParameters :: ", ex);
                MessageClass.ObjLogger.Error("Stack Trace :: " + ex.StackTrace);
            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
                TempStoragePath = null;
            }
            return valid;
        }
       /// <summary>
        /// 
        /// </summary>
        /// <param name="PathToCreateFolderIn"></param>
        /// <param name="FolderName"></param>
        /// <param name="FolderCreated"></param>
        /// <returns></returns>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            string FolderPath = null;
            FolderCreated = false;
            try
            {
                // Path.Combine inserts a separator when needed, and returns FolderName alone when
                // FolderName is an absolute path.
                string FullPath = Path.Combine(PathToCreateFolderIn, FolderName);
                if (!Directory.Exists(FullPath))
                {
                    Directory.CreateDirectory(FullPath);
                    FolderPath = FullPath;
                    FolderCreated = true;
                }
                else
                {
                    FolderPath = FullPath;
                    // FolderCreated is also true for a folder that already existed, so it means
                    // the folder is available, not that it is new. It stays false, with a null
                    // result, only when an exception occurs.
                    FolderCreated = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolder :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return FolderPath;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        internal string getApplicationPath()
        {
            // If the location lookup throws, the method returns this literal text instead of a
            // folder path.
            string appPath = "getApplicationPath";
            try
            {
                appPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->getApplicationPath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return appPath;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        internal bool DeleteFile(string FilePath)
        {
            // Returns true whenever no file remains at the path, including null or empty input and
            // a file that never existed. Only an exception from File.Delete gives false.
            bool Success = false;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                        Success = true;
                    }
                    else
                    {
                        Success = true;
                    }
                }
                else
                {
                    Success = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->DeleteFile :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            finally
            {
                FilePath = null;
            }
            return Success;
        }
        #endregion Methods
    }
}
