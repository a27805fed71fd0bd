/*
 * Turns a raw email, given as an EML file or as MIME bytes, into the program's Mail object, and
 * computes hashes of mails, appointments, document metadata, files and arbitrary objects. The
 * MIME-bytes path first tries MailBee. It falls back to Chilkat when the parsed message lacks both
 * an ID and a raw header, has no sender and no recipients, or has no dates. The Chilkat path
 * copies headers, recipients, bodies and priority into the shared m_objMail field. It then builds
 * an Attachment for each regular attachment, inline related item and attached message, raising
 * eGetAttachment for each one. Most public methods log failures through m_objLogFile and return an
 * empty, null, false or -1 result instead of throwing.
 */
#define TRACE
#define DEBUG

using System;
using MailBee.Mime;
using TORTEZA.SysMessagingItems;
using System.Text;
using System.IO;
using Chilkat;
using TORTEZA.MailExaminerCommon;
using System.Collections;
using System.Collections.Specialized;
using log4net;
using System.Configuration;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Itenso.Rtf;
using Itenso.Rtf.Converter.Image;
using Itenso.Rtf.Converter.Html;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Parser;
using System.Windows.Forms;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {


        #region VARIABLES
        /// <summary>
        /// Logger named "MailManipulator", created by both constructors; every catch block in this
        /// class that logs writes here.
        /// </summary>
        public ILog m_objLogFile;
        /// <summary>
        /// Prefix placed before a method name in error log entries, giving for example
        /// "MailManipulator -&gt; GetMD5Value".
        /// </summary>
        internal string CLASS_NAME = "MailManipulator -> ";
        /// <summary>
        /// Target of the Chilkat mapping. CreateSysMailUsingChilkat writes into this one instance,
        /// so mapping a second message with the same manipulator overwrites the first message's
        /// fields and replaces its Attachments list.
        /// </summary>
        public Mail m_objMail = null;
        #endregion VARIABLES


        #region EVENTS
        /// <summary>
        /// Raised once per attachment right after it is added to the mail's list, in the order
        /// regular attachments, inline related items, then attached messages. It is only invoked
        /// when a handler is attached.
        /// </summary>
        public event AttachmentFound eGetAttachment;
        #endregion EVENTS

        /// <summary>
        /// Property names that select which fields the hash calculator covers. When null or empty,
        /// every hash method uses the calculator's default overload instead. It is set by the list
        /// constructor or by GetMD5PropertyList, and the default constructor leaves it null. The
        /// SHA1 methods read this same list.
        /// </summary>
        private List<String> MD5PropertyList = null;
        private List<String> m_tempPathAttachment = new List<String>();
        bool IsValidated = false;
        #region FUNCTIONS

        #region CONSTRUCTOR

        /// <summary>
        /// The default constructor also runs the license check, which the list-taking constructor
        /// does not.
        /// </summary>
        public  MailManipulator()
        {
            
            m_objLogFile = log4net.LogManager.GetLogger("MailManipulator");
            m_objMail = new Mail();
            eGetAttachment = null;
            ValidatePSTAspose();
        }

        /// <summary>
        /// Asks FileProtection whether the license file in the application's startup folder is
        /// valid. Any exception is caught and ignored, so construction always completes.
        /// </summary>
        void ValidatePSTAspose()
        {
            FileProtection SecureFile = new FileProtection();
            try
            {
                // The path is built by joining Application.StartupPath and the file name with a
                // backslash.
                string licPath = Application.StartupPath + "\\unis000.dat";
                bool bIsValid = SecureFile.IsValidAsposeLicense(licPath);
            }
            catch (Exception ex)
            { 

            }
        }
        /// <summary>
        /// Contructor
        /// </summary>
        public MailManipulator(List<string> p_MD5PropertyList)
        {
           
            // The caller's list reference is stored as is, so later changes the caller makes to
            // that list change which properties get hashed.
            m_objLogFile = log4net.LogManager.GetLogger("MailManipulator");
            m_objMail = new Mail();
            eGetAttachment = null;
            MD5PropertyList = p_MD5PropertyList;
        }

        /// <summary>
        /// Rebuilds MD5PropertyList from the "customAppSettingsGroup/MD5genericAppSettings"
        /// configuration section, keeping only keys whose value is "true" in any letter case. For
        /// example, Subject=TRUE is kept and Subject=yes is dropped.
        /// </summary>
        private void GetMD5PropertyList()
        {
            String[] SectionKeys = null;
            try
            {
                NameValueCollection md5SettingsCollection = (NameValueCollection)System.Configuration.ConfigurationManager.GetSection("customAppSettingsGroup/MD5genericAppSettings");

                // When the section is absent, the existing list is left unchanged rather than
                // cleared.
                if (md5SettingsCollection == null)
                    return;

                SectionKeys = md5SettingsCollection.AllKeys;
                MD5PropertyList = new List<string>();
                foreach (string key in SectionKeys)
                {
                    if (!string.IsNullOrEmpty(md5SettingsCollection[key]) && md5SettingsCollection[key].ToLower().Equals("true"))
                    {
                        MD5PropertyList.Add(key);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure, including a section that cannot be cast to NameValueCollection, is
                // logged and the method returns normally.
                m_objLogFile.Error(CLASS_NAME + "GetMD5PropertyList",ex);
            }
        }

        /// <summary>
        /// Hashes the named properties of any object with MD5, using a fresh HashCodeCalculator.
        /// Returns an empty string if the calculator throws.
        /// </summary>
        public string GetMD5ValueOfGivenObject(object pObj, List<string> pMd5HashPropertiesList)
        {
            string strMD5Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                strMD5Hash = oHashCodeCalculator.getHash(pObj, pMd5HashPropertiesList, enum_hash.MD5);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "GetMD5ValueOfGivenObject",exp);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// Converts RTF text to HTML in three steps handled by other methods of this class. It
        /// parses the text into an RTF group tree, interprets that tree into a document, and
        /// renders HTML. Both later steps receive the same image adapter, built from
        /// ProgramSettings' image file name pattern and format. Any failure is logged and an empty
        /// string is returned.
        /// </summary>
        public string convertRTF_To_HTML(string pRtf_content)
        {
            string html = string.Empty;

            try
            {
               
                ProgramSettings progsettings = new ProgramSettings();
                RtfVisualImageAdapter imageAdapter = new RtfVisualImageAdapter(progsettings.ImageFileNamePattern, progsettings.ImageFormat);

                IRtfGroup rtfData = null;
                // For null or empty input the parse step is skipped, and InterpretRtf receives
                // null.
                if (!string.IsNullOrEmpty(pRtf_content))
                    rtfData = this.ParseRtf(pRtf_content);

                IRtfDocument rtfDocument = this.InterpretRtf(rtfData, imageAdapter);

                html = this.ConvertHtml(rtfDocument, imageAdapter);
                

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + "\n" + ex.Message);
            }
            return html;
        }

        /// <summary>
        /// Hashes a file at the given path with the chosen algorithm. Unlike the object and mail
        /// hash methods, it returns null rather than an empty string when the calculator throws.
        /// </summary>
        public string getHash(string pPath, enum_hash pHash)
        {
            string strMD5Hash = null;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                strMD5Hash = oHashCodeCalculator.getHash(pPath, pHash);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + "\n" + ex.Message);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// Returns the calculator's map from each algorithm it computes to the file's hash, or null
        /// on failure.
        /// </summary>
        public Dictionary<enum_hash, string> GetAllHashOfGivenFile(string pFileName)
        {
            Dictionary<enum_hash, string> dictHash = null;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                
                oHashCodeCalculator = new HashCodeCalculator();
                dictHash = oHashCodeCalculator.ComputeAllHashForFile(pFileName);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + "\n" + ex.Message);
            }

            return dictHash;
        }

        /// <summary>
        /// SHA1 counterpart of GetMD5ValueOfGivenObject; returns an empty string on failure.
        /// </summary>
        public string GetSHA1ValueOfGivenObject(object pObj, List<string> psha1HashPropertiesList)
        {
            string strMD5Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                strMD5Hash = oHashCodeCalculator.getHash(pObj, psha1HashPropertiesList, enum_hash.SHA1);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "GetSHA1ValueOfGivenObject",exp);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// SHA1 of a mail, covering only MD5PropertyList's properties when that list has entries,
        /// and the calculator's default property set otherwise.
        /// </summary>
        public string GetSHA1Value(Mail p_objMail)
        {
            string funcName = "GetSHA1Value()";
            string strSha1Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strSha1Hash = oHashCodeCalculator.getMailSHA1HashCode(p_objMail, this.MD5PropertyList);
                else
                    strSha1Hash = oHashCodeCalculator.getMailSHA1HashCode(p_objMail);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strSha1Hash;
        }

        /// <summary>
        /// MD5 of a mail, making the same list-or-default choice as GetSHA1Value(Mail), so both
        /// hashes are driven by the same property list.
        /// </summary>
        public string GetMD5Value(Mail p_objMail)
        {
            string funcName = "GetMD5Value";
            string strMD5Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strMD5Hash = oHashCodeCalculator.getMailHashCode(p_objMail, this.MD5PropertyList);
                else
                    strMD5Hash = oHashCodeCalculator.getMailHashCode(p_objMail);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// For appointments, the list branch calls the calendar hash while the fallback calls the
        /// appointment hash; these are two different calculator methods.
        /// </summary>
        public string GetMD5Value(AppointmentItem p_objAppointmentItem)
        {
            string funcName = "GetMD5Value : AppointmentItem";
            string strMD5Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strMD5Hash = oHashCodeCalculator.GetCalendarHashCode(p_objAppointmentItem, this.MD5PropertyList);
                else
                    strMD5Hash = oHashCodeCalculator.GetAppointmentHashCode(p_objAppointmentItem);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// SHA1 form of the appointment hash, with the same calendar/appointment split as the MD5
        /// version.
        /// </summary>
        public string GetSHA1Value(AppointmentItem p_objAppointmentItem)
        {
            string funcName = "GetSHA1Value : AppointmentItem";
            string strSha1Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strSha1Hash = oHashCodeCalculator.GetCalendarSHA1HashCode(p_objAppointmentItem, this.MD5PropertyList);
                else
                    strSha1Hash = oHashCodeCalculator.GetAppointmentSHA1HashCode(p_objAppointmentItem);

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strSha1Hash;
        }
       
        /// <summary>
        /// SHA1 of document metadata. Both branches call GetDocumentSHA1HashCode and differ only in
        /// whether the property list is passed.
        /// </summary>
        public string GetSHA1Value(MetaDataProperties p_objMetaDataProperties)
        {
            string funcName = "GetSHA1Value()";
            string strSha1Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strSha1Hash = oHashCodeCalculator.GetDocumentSHA1HashCode(p_objMetaDataProperties, this.MD5PropertyList);
                else
                    strSha1Hash = oHashCodeCalculator.GetDocumentSHA1HashCode(p_objMetaDataProperties);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strSha1Hash;
        }

        /// <summary>
        /// MD5 of document metadata, mirroring the SHA1 version; returns an empty string on
        /// failure.
        /// </summary>
        public string GetMD5Value(MetaDataProperties p_objMetaDataProperties)
        {
            string funcName = "GetMD5Value()";
            string strMD5Hash = string.Empty;
            HashCodeCalculator oHashCodeCalculator = null;

            try
            {
                oHashCodeCalculator = new HashCodeCalculator();
                if (this.MD5PropertyList != null && this.MD5PropertyList.Count > 0)
                    strMD5Hash = oHashCodeCalculator.GetDocumentHashCode(p_objMetaDataProperties, this.MD5PropertyList);
                else
                    strMD5Hash = oHashCodeCalculator.GetDocumentHashCode(p_objMetaDataProperties);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + funcName,exp);
            }

            return strMD5Hash;
        }

        /// <summary>
        /// Get the size of the given file.
        /// </summary>
        /// <param name="p_strSourceFilePath">the path of the file whose size is needed to be returned.</param>
        /// <returns>the size of the file in bytes</returns>
        public long GetFileSize(string p_strSourceFilePath)
        {
            // Callers get -1 for an empty path, a missing file or any error, so a result of 0
            // means an existing empty file.
            long lFileSize = 0;

            try
            {
                if (string.IsNullOrEmpty(p_strSourceFilePath))
                    return -1;

                if (File.Exists(p_strSourceFilePath))
                {
                    FileInfo oFileInfo = new FileInfo(p_strSourceFilePath);
                    lFileSize = oFileInfo.Length;

                    return lFileSize;
                }
                else
                    return -1;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Replaces each character the platform forbids in file names with an underscore, then
        /// keeps at most the first 250 characters. For example, on Windows "Re: Q?" becomes "Re_
        /// Q_". The input must not be null; the attached-message loop checks for null before
        /// calling this.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string sanitisedNameOfFile = filename;

            foreach (char invalidCharacter in System.IO.Path.GetInvalidFileNameChars())
            {
                sanitisedNameOfFile = sanitisedNameOfFile.Replace(invalidCharacter, '_');
            }
            if (sanitisedNameOfFile.Length > 250)
            {
                sanitisedNameOfFile = sanitisedNameOfFile.Substring(0, 250);
            }

            return sanitisedNameOfFile;
        }

        /// <summary>
        /// It saves the Embeded mails attachment on the given directory path.
        /// </summary>
        /// <param name="p_objAttach">Attachmentinfo</param>
        /// <param name="p_objEmbededMail">Embeded mail object</param>
        /// <param name="p_strDirectoryPath">Directory path in which the attachment content is to be saved</param>
        /// <returns>true if attachment content is saved successfully at given directory path</returns>
        private bool GetDataForEmbeded(Attachment p_objAttach, Email p_objEmbededMail, string p_strDirectoryPath)
        {
            // These guards return false before anything is written: for an empty directory path, a
            // directory that does not exist, or a null attachment.
            if (string.IsNullOrEmpty(p_strDirectoryPath))
                return false;
            else if (!Directory.Exists(p_strDirectoryPath))
                return false;
            else if (p_objAttach == null)
                return false;
            else
            {
                // A nameless attachment with a positive size is named after the embedded mail's
                // subject plus ".eml". For example, the subject "Hi/there" gives "Hi_there.eml".
                if (string.IsNullOrEmpty(p_objAttach.FileName) && p_objAttach.FileSize > 0)
                {
                    p_objAttach.FileName = this.RemoveInvalidCharsFromFileName(p_objEmbededMail.Subject) + ".eml";
                }

                if (string.IsNullOrEmpty(p_objAttach.FileName))
                    return false;
                else
                {
                    // Sanitising again also covers names that came from the attachment itself
                    // rather than from the subject.
                    p_objAttach.FileName = this.RemoveInvalidCharsFromFileName(p_objAttach.FileName);

                    if (p_objEmbededMail != null)
                    {
                        try
                        {
                            // Any existing file with the same name is deleted first, so SaveEml
                            // writes a fresh copy.
                            if (File.Exists(p_strDirectoryPath + "\\" + p_objAttach.FileName))
                                File.Delete(p_strDirectoryPath + "\\" + p_objAttach.FileName);

                            // The temporary file only carries the bytes. After SaveEml succeeds,
                            // its contents are read into AsArray and the file is deleted. If
                            // SaveEml returns false, AsArray is left untouched and the method
                            // returns false.
                            if (p_objEmbededMail.SaveEml(p_strDirectoryPath + "\\" + p_objAttach.FileName))
                            {
                                p_objAttach.AsArray = System.IO.File.ReadAllBytes(p_strDirectoryPath + "\\" + p_objAttach.FileName);
                                File.Delete(p_strDirectoryPath + "\\" + p_objAttach.FileName);
                                return true;
                            }
                        }
                        catch (Exception exp)
                        {
                            // An I/O or save exception is logged and the method falls through to
                            // return false.
                            m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                        }
                    }
                    return false;
                }
            }
        }
        #endregion CONSTRUCTOR

        #region CHILKAT Support

        /// <summary>
        /// Copies an embedded mail's ID, file name, size, path and times into a new attachment
        /// flagged IsEmbeded. The file name doubles as the display name and supplies the extension;
        /// the extension is empty when there is no name. NoInlining keeps this method as its own
        /// frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Attachment GetAttachmentInfoFromEmbededMail(ref Mail p_objEmbededMail)
        {
            Attachment oAttach = new Attachment();
            oAttach.IsEmbeded = true;
            oAttach.Attachment_ID = p_objEmbededMail.Attachment_ID;
            oAttach.FileName = p_objEmbededMail.EmbededFileName;
            oAttach.FileSize = p_objEmbededMail.Size;
            oAttach.Attachment_Path = p_objEmbededMail.Attachment_Path;
            oAttach.DisplayName = oAttach.FileName;
            oAttach.CreationTime = p_objEmbededMail.CreationTime;
            oAttach.LastModificationTime = p_objEmbededMail.LastModificationTime;
            if (!string.IsNullOrEmpty(oAttach.FileName))
                oAttach.Extension = Path.GetExtension(oAttach.FileName);
            else
                oAttach.Extension = string.Empty;

            return oAttach;
        }

        /// <summary>
        /// Joins the type and the index with a hyphen; for example, ("EmbededAttachment", "2")
        /// gives "EmbededAttachment-2".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string MakeAttachmentID(string p_strType, string p_strIndex)
        {
            return p_strType + '-' + p_strIndex;
        }

        /// <summary>
        /// Maps an EML file on disk into m_objMail through Chilkat. Returns false for an empty
        /// path, a missing file (logged at Info level), or a load or mapping error, and true
        /// otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMappingUsingChilkat(string p_strEMLFilePath, string p_strFolderPath, string p_strTempPath)
        {
            Chilkat.Email objMail = new Chilkat.Email();
            
            if (string.IsNullOrEmpty(p_strEMLFilePath))
                return false;
            else
            {
                if (File.Exists(p_strEMLFilePath))
                {
                    try
                    {
                        bool success = objMail.LoadEml(p_strEMLFilePath);
                        if (!success)
                        {
                            // Turning the load failure into an exception carries Chilkat's
                            // LastErrorText into the error log through the catch below.
                            throw new Exception(objMail.LastErrorText);
                        }

                        CreateSysMailUsingChilkat(p_strFolderPath, p_strTempPath, objMail);
                    }
                    catch (Exception exp)
                    {
                        m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                        return false;
                    }
                }
                else
                {
                    m_objLogFile.Info("File does not Exists.");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same mapping as the file overload, but from in-memory MIME bytes, which are decoded as
        /// UTF-8 text before Chilkat parses them. MailHeaderPropertiesMapping also calls this as
        /// its fallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMappingUsingChilkat(byte[] p_mimeContent, string p_strFolderPath, string p_strTempPath)
        {
            string strMimeContent = null;
            Chilkat.Email objMail = new Chilkat.Email();
            
            if (p_mimeContent == null)
                return false;
            else
            {
                try
                {
                    // Encoding.UTF8.GetString substitutes U+FFFD for byte sequences that are not
                    // valid UTF-8, so such content reaches Chilkat altered.
                    strMimeContent = Encoding.UTF8.GetString(p_mimeContent);
                    bool success = objMail.SetFromMimeText(strMimeContent);
                    if (!success)
                    {
                        throw new Exception(objMail.LastErrorText);
                    }

                    // CreateSysMailUsingChilkat disposes the Chilkat email and returns null, so
                    // objMail is null from here on.
                    objMail = CreateSysMailUsingChilkat(p_strFolderPath, p_strTempPath, objMail);
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error("MailHeaderPropertiesMappingUsingChilkat:: " + exp.Message + "\n" + exp.StackTrace);
                    return false;
                }
                finally
                {
                    strMimeContent = null;
                }

                return true;
            }
        }

        /// <summary>
        /// Copies a parsed Chilkat email into m_objMail, then disposes the Chilkat object. It fills
        /// folder path, size, dates, raw header, priority, recipients, bodies, sender, subject,
        /// reply-to and mailer, then the three kinds of attachments. Creation, sent, modification
        /// and received times all take the same LocalDate value. The returned value is the cleared
        /// parameter, which is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Chilkat.Email CreateSysMailUsingChilkat(string p_strFolderPath, string p_strTempPath, Chilkat.Email f_objMail)
        {
            string strTo = string.Empty;
            string strRecipient = string.Empty;
            System.Text.Encoding enc = null;

            this.m_objMail.m_strFolderPath = p_strFolderPath;
            this.m_objMail.Size = f_objMail.Size;
            this.m_objMail.CreationTime = f_objMail.LocalDate;
            this.m_objMail.SentOn = f_objMail.LocalDate;
            this.m_objMail.LastModificationTime = f_objMail.LocalDate;
            this.m_objMail.TransportMessageHeader = f_objMail.Header;

            // X-Priority is compared after lower-casing and removing spaces. For example, "1
            // (Highest)" becomes "1(highest)" and maps to High; values 1 and 2 map to High, 3 to
            // Normal, and 4 and 5 to Low. Any other form, such as a bare "1", falls to Normal.
            // Without the header, Importance keeps the value the Mail object already had.
            string strXPriority = f_objMail.GetHeaderField("X-Priority");

            if (!string.IsNullOrEmpty(strXPriority))
            {
                strXPriority = strXPriority.ToLower();
                strXPriority = strXPriority.ToLower().Replace(" ", "");
                switch (strXPriority.ToLower())
                {
                    case "1(highest)":
                        this.m_objMail.Importance = (int)MailImportance.olImportanceHigh;
                        break;

                    case "2(high)":
                        this.m_objMail.Importance = (int)MailImportance.olImportanceHigh;
                        break;

                    case "3(normal)":
                        this.m_objMail.Importance = (int)MailImportance.olImportanceNormal;
                        break;

                    case "4(low)":
                        this.m_objMail.Importance = (int)MailImportance.olImportanceLow;
                        break;

                    case "5(lowest)":
                        this.m_objMail.Importance = (int)MailImportance.olImportanceLow;
                        break;

                    default:
                        this.m_objMail.Importance = (int)MailImportance.olImportanceNormal;
                        break;
                }
            }
            // Each recipient list is joined with ", "; for example, To entries a, b and c give "a,
            // b, c". Empty entries contribute no text.
            strTo = strRecipient = string.Empty;

            for (int index = 0; index < f_objMail.NumTo; index++)
            {
                strRecipient = f_objMail.GetTo(index);

                if (!string.IsNullOrEmpty(strRecipient))
                {
                    strTo += strRecipient;

                    if (index + 1 < f_objMail.NumTo)
                        strTo += ", ";
                }
            }

            this.m_objMail.To = strTo;

            // The same pattern fills CC, reusing strTo as the buffer.
            strTo = strRecipient = string.Empty;

            for (int index = 0; index < f_objMail.NumCC; index++)
            {
                strRecipient = f_objMail.GetCC(index);

                if (!string.IsNullOrEmpty(strRecipient))
                {
                    strTo += strRecipient;

                    if (index + 1 < f_objMail.NumCC)
                        strTo += ", ";
                }
            }

            this.m_objMail.CC = strTo;

            // The same pattern fills BCC.
            strTo = strRecipient = string.Empty;

            for (int index = 0; index < f_objMail.NumBcc; index++)
            {
                strRecipient = f_objMail.GetBcc(index);

                if (!string.IsNullOrEmpty(strRecipient))
                {
                    strTo += strRecipient;

                    if (index + 1 < f_objMail.NumBcc)
                        strTo += ", ";
                }
            }

            this.m_objMail.BCC = strTo;
            // Body first takes Chilkat's Body. It is replaced by the plain-text part only inside
            // the charset block below.
            this.m_objMail.Body = f_objMail.Body;

            // The code page and the HTML and plain-text bodies are read only when the message
            // names a charset. Without a charset, HTMLBody is not set and InternetCodepage keeps
            // its earlier value.
            if (!string.IsNullOrEmpty(f_objMail.Charset))
            {
                try
                {
                    // An unknown charset name makes GetEncoding throw; the error is logged, and
                    // the bodies are still read in the next block.
                    enc = System.Text.Encoding.GetEncoding(f_objMail.Charset);
                    this.m_objMail.InternetCodepage = enc.CodePage;
                }
                catch (Exception exp)
                {
                    enc = null;
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                }

                try
                {
                    if (f_objMail.HasHtmlBody())
                        this.m_objMail.HTMLBody = f_objMail.GetHtmlBody();
                    if (f_objMail.HasPlainTextBody())
                        this.m_objMail.Body = f_objMail.GetPlainTextBody();
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                }
            }

            // FromName and FromAddress give the first values for the sender; the header scan below
            // may replace one of them.
            this.m_objMail.SenderName = f_objMail.FromName;
            this.m_objMail.SenderEmailAddress = f_objMail.FromAddress;


            try
            {
                // Scans for the first header named "from" in any case, stopping at the first one
                // with a non-empty value. A value without "@" overwrites SenderEmailAddress with
                // the raw text. A value containing "@" fills SenderName, but only when FromName
                // left it empty.
                int nNumFields = f_objMail.NumHeaderFields;

                for (int i = 0; i < nNumFields; i++)
                {
                    string strHeaderFieldName = f_objMail.GetHeaderFieldName(i);
                    if (strHeaderFieldName.ToLower().Equals("from"))
                    {
                        string strHeaderFieldValue = f_objMail.GetHeaderField(strHeaderFieldName);
                        if (!string.IsNullOrEmpty(strHeaderFieldValue))
                        {
                            if (!strHeaderFieldValue.Contains("@"))
                            {
                                this.m_objMail.SenderEmailAddress = f_objMail.GetHeaderField(strHeaderFieldName);                                
                            }
                            else if (string.IsNullOrEmpty(this.m_objMail.SenderName))
                            {
                                this.m_objMail.SenderName = f_objMail.GetHeaderField(strHeaderFieldName);
                            }
                            break;
                        }
                    }
                    strHeaderFieldName = null;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("[MailMapping:Set from address] " + exp.Message + "\n" + exp.StackTrace);
            }

            this.m_objMail.Subject = f_objMail.Subject;
            this.m_objMail.ReceivedDateTime = f_objMail.LocalDate;
            this.m_objMail.ReplyTo = f_objMail.ReplyTo;
            this.m_objMail.XMailer = f_objMail.Mailer;

            // All attachments are collected in one ArrayList that becomes m_objMail.Attachments at
            // the end, so a previous mail's list is replaced rather than appended to.
            Attachment oAttachment = null;
            ArrayList AttachmentArray = new ArrayList();

            // Regular attachments get the ID "Attachment-i", with size and data taken from
            // Chilkat.
            for (int i = 0; i < f_objMail.NumAttachments; i++)
            {
                try
                {
                    oAttachment = new Attachment();

                    // Each attachment ID points at the parent mail's ID, and the ID's generic
                    // field is set to the mail ID string. Errors here are ignored, and the
                    // attachment is still filled in.
                    oAttachment.Attachment_ID = new AttachmentID();
                    oAttachment.Attachment_ID.m_objItemID = this.m_objMail.m_objMailID;
                    oAttachment.Attachment_ID.m_objItemID.m_strGenericID = this.m_objMail.m_objMailID.m_strMailID;
                    oAttachment.Attachment_ID.m_strAttachmentID = "Attachment" + '-' + i.ToString();

                }
                catch (Exception exp)
                {

                }

                oAttachment.AttachmentNo = i;
                oAttachment.FileName = f_objMail.GetAttachmentFilename(i);
                oAttachment.ContentID = f_objMail.GetAttachmentContentID(i);
                oAttachment.FileSize = f_objMail.GetAttachmentSize(i);
                oAttachment.AsArray = f_objMail.GetAttachmentData(i);

                // A name without an extension is passed, together with the data, to
                // GetFileExtensionFromByteArray, and its result becomes the file name.
                if (string.IsNullOrEmpty(Path.GetExtension(oAttachment.FileName)))
                {
                    oAttachment.FileName = GetFileExtensionFromByteArray(oAttachment.AsArray, oAttachment.FileName);
                }

                oAttachment.DisplayName = oAttachment.FileName;
                oAttachment.IsEmbeded = false;

                try
                {

                    if (!string.IsNullOrEmpty(oAttachment.FileName))

                        oAttachment.Extension = Path.GetExtension(oAttachment.FileName);
                    else
                        oAttachment.Extension = string.Empty;
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                }

                // With no file name, the attachment path is just the folder; otherwise it is the
                // folder, a backslash and the name.
                if (string.IsNullOrEmpty(oAttachment.FileName))
                    oAttachment.Attachment_Path = p_strFolderPath;
                else
                    oAttachment.Attachment_Path = p_strFolderPath + "\\" + oAttachment.FileName;

                AttachmentArray.Add(oAttachment);

                if (this.eGetAttachment != null)
                {
                    this.eGetAttachment(oAttachment);
                }
            }


            // Related MIME parts get the ID "InlineAttachment-i", are marked Hidden, and take
            // their size from the length of their data. Numbering restarts at 0, so AttachmentNo
            // values repeat across the regular and inline lists; the ID prefixes keep them apart.
            for (int i = 0; i < f_objMail.NumRelatedItems; i++)
            {
                oAttachment = new Attachment();

                try
                {
                    oAttachment.Attachment_ID = new AttachmentID();
                    oAttachment.Attachment_ID.m_objItemID = this.m_objMail.m_objMailID;
                    oAttachment.Attachment_ID.m_objItemID.m_strGenericID = this.m_objMail.m_objMailID.m_strMailID;
                    oAttachment.Attachment_ID.m_strAttachmentID = "InlineAttachment" + '-' + i.ToString();
                }
                catch (Exception exp)
                {

                }

                oAttachment.AttachmentNo = i;
                oAttachment.FileName = f_objMail.GetRelatedFilename(i);
                oAttachment.ContentID = f_objMail.GetRelatedContentID(i);
                oAttachment.AsArray = f_objMail.GetRelatedData(i);
                oAttachment.Hidden = true;


                if (string.IsNullOrEmpty(Path.GetExtension(oAttachment.FileName)))
                {
                    oAttachment.FileName = GetFileExtensionFromByteArray(oAttachment.AsArray, oAttachment.FileName);
                }

                oAttachment.DisplayName = oAttachment.FileName;
                oAttachment.FileSize = oAttachment.AsArray.Length;
                oAttachment.IsEmbeded = false;

                try
                {

                    if (!string.IsNullOrEmpty(oAttachment.FileName))
                        oAttachment.Extension = Path.GetExtension(oAttachment.FileName);
                    else
                        oAttachment.Extension = string.Empty;
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                }

                if (string.IsNullOrEmpty(oAttachment.FileName))
                    oAttachment.Attachment_Path = p_strFolderPath;
                else
                    oAttachment.Attachment_Path = p_strFolderPath + "\\" + oAttachment.FileName;

                AttachmentArray.Add(oAttachment);

                if (this.eGetAttachment != null)
                {
                    this.eGetAttachment(oAttachment);
                }
            }

            string strAttachedMailFileName = null;

            // For each attached message, the file name from Chilkat is sanitised; if it is empty,
            // the embedded subject plus ".eml" is used. The message is mapped into its own Mail by
            // GetEmbededMailPropertiesUsingChilkat. Only when that returns true is an attachment
            // built, filled with the message's EML bytes through the temp path, and linked through
            // EmbeddedMessage.
            for (int nAttachment = 0; nAttachment < f_objMail.NumAttachedMessages; nAttachment++)
            {
                strAttachedMailFileName = f_objMail.GetAttachedMessageFilename(nAttachment);

                if (strAttachedMailFileName != null)
                    strAttachedMailFileName = RemoveInvalidCharsFromFileName(strAttachedMailFileName);


                    try
                    {
                        // An exception for one attached message is logged, and the loop continues
                        // with the next one.
                        Chilkat.Email objEmbededMail = f_objMail.GetAttachedMessage(nAttachment);
                        
                        if (string.IsNullOrEmpty(strAttachedMailFileName))
                        {
                            if (!string.IsNullOrEmpty(objEmbededMail.Subject))
                            {
                                strAttachedMailFileName = objEmbededMail.Subject + ".eml";
                                strAttachedMailFileName = RemoveInvalidCharsFromFileName(strAttachedMailFileName);
                            }
                        }


                        Mail objEmbededSysMail = null;
                        if (this.GetEmbededMailPropertiesUsingChilkat(objEmbededMail, out objEmbededSysMail, MakeAttachmentID("EmbededAttachment", nAttachment.ToString()), p_strFolderPath, p_strTempPath))
                        {
                            objEmbededSysMail.Size = objEmbededMail.Size;

                            try
                            {
                                objEmbededSysMail.Attachment_ID = new AttachmentID();
                                objEmbededSysMail.Attachment_ID.m_objItemID = this.m_objMail.m_objMailID;
                                objEmbededSysMail.Attachment_ID.m_objItemID.m_strGenericID = this.m_objMail.m_objMailID.m_strMailID;
                                objEmbededSysMail.Attachment_ID.m_strAttachmentID = "EmbededAttachment" + '-' + nAttachment.ToString();

                            }
                            catch (Exception exp)
                            {

                            }

                            // The chosen name is stored on the embedded mail so that
                            // GetAttachmentInfoFromEmbededMail copies it into the attachment.
                            objEmbededSysMail.EmbededFileName = strAttachedMailFileName;
                            oAttachment = GetAttachmentInfoFromEmbededMail(ref objEmbededSysMail);
                            // GetDataForEmbeded may rename the attachment, giving it a
                            // subject-based name or a sanitised name, but the path below still
                            // uses strAttachedMailFileName.
                            GetDataForEmbeded(oAttachment, objEmbededMail, p_strTempPath);
                            if (string.IsNullOrEmpty(oAttachment.FileName))
                                oAttachment.Attachment_Path = p_strFolderPath;
                            else
                                oAttachment.Attachment_Path = p_strFolderPath + "\\" + strAttachedMailFileName;
                            oAttachment.EmbeddedMessage = objEmbededSysMail;
                            AttachmentArray.Add(oAttachment);
                            if (this.eGetAttachment != null)
                            {
                                this.eGetAttachment(oAttachment);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        m_objLogFile.Error(exp.Message+"\n"+exp.StackTrace);
                    }
            }

            this.m_objMail.Attachments = AttachmentArray;

            // The Chilkat email is disposed only after every attachment's data has been copied out
            // of it.
            if (f_objMail != null)
            {
                f_objMail.Dispose();
                f_objMail = null;
            }
            // Tags the mapped item as a mail.
            this.m_objMail.m_objIPMClassType = IPMClassType.Mail;

            return f_objMail;
        }
        
        #endregion CHILKAT

        #region MAILBEE Mapping

        /// <summary>
        /// Maps MIME bytes into the program's Mail using MailBee, passing the attachment filter
        /// through to CreateSysMailUsingMailBee. A null input returns false, and a MailBee
        /// exception returns false without trying Chilkat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMapping(byte[] p_mimeContent, string p_strFolderPath, string p_strTempPath, AttachFilterOptions p_oAttachmentFilter)
        {
            MailMessage oMail = null;

            if (p_mimeContent == null)
                return false;
            else
            {
                try
                {
                    oMail = new MailMessage();
                    bool success = oMail.LoadMessage(p_mimeContent);
                    // Chilkat is used instead when MailBee's result has no Message-ID and no raw
                    // header, has no recipients and no From, or has neither a sent nor a received
                    // date; the Chilkat result is then returned. For example, a message with a
                    // From but both dates unset goes to Chilkat on the date test alone.
                    if ((string.IsNullOrEmpty(oMail.MessageID) && string.IsNullOrEmpty(oMail.RawHeader)) ||
                        ((oMail.To == null || oMail.To.Count == 0) && (oMail.From == null || string.IsNullOrEmpty(oMail.From.AsString))) ||
                        (oMail.DateSent == DateTime.MinValue && oMail.DateReceived == DateTime.MinValue))
                    {
                        return MailHeaderPropertiesMappingUsingChilkat(p_mimeContent, p_strFolderPath, p_strTempPath);
                    }

                    CreateSysMailUsingMailBee(p_strFolderPath, p_strTempPath, p_oAttachmentFilter, oMail);
                    
                    
                }
                catch (Exception exp)
                {
                    // The error is logged with its stack trace before false is returned.
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                    return false;
                }
                return true;
            }
        }

        #endregion MAILBEE
        #endregion FUNCTIONS
    }
}
