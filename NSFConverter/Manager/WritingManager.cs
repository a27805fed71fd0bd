/*
 * Writes the items of an .nsf store into a timestamped output folder as EML, MSG, PDF, ICS or VCF
 * files, steered by the switches in FilterControl. CreateSysdateFolder runs first and sets the run
 * folder; Mailboxfound resets per-mailbox counts and loads a writer plug-in; FolderFound registers
 * each folder in m_FolderList for later lookup by its cleaned path. Each item handler calls
 * SelectNamingConvention, which leaves the file name in the shared f_NamingConv, then either
 * writes the file itself or passes a CreateParams to m_ObjWriter.AddItem. Successes raise
 * eve_UpdateCount, failures go to a CSV through FailureReport, and most methods log and swallow
 * their own exceptions.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;
using log4net;
using CreateParams = TORTEZA.Writer.CreateParams;
using System.Collections.Generic;
using System.IO;
using System;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using DDay.iCal;
using System.Collections;
using SysFramework.Tools;
using System.Text;

namespace NSFConverter.Manager
{
    /// <summary>
    /// Keeps its working state in fields that the handlers overwrite in turn, so each handler
    /// relies on earlier ones having run: m_DestinationFolderPath is set by CreateSysdateFolder to
    /// &lt;DestinationPath&gt;\&lt;ProductName&gt;_&lt;timestamp&gt;, every output path is built
    /// under it, and ContactFound, CreatePDFForContact, TaskFound and JournalFound rewrite that
    /// field in place when they replace invalid path characters. The current folder, file name and
    /// counters are likewise shared fields, so one item has to be finished before the next starts.
    /// </summary>
    class WritingManager
    {
        #region Variables
        /// <summary>
        /// Variable to store the poased folder path
        /// </summary>
        string m_DestinationFolderPath = string.Empty;
        /// <summary>
        /// Datatable which stores the parsed nsf file data.
        /// </summary>
        DataTable NSFDatatable = MainUserControl.m_NSFFileTable;
        /// <summary>
        /// Logger instance.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("WritingManager class");

        /// <summary>
        /// temp destination path
        /// </summary>
        string f_EmlPath = string.Empty;
    
        /// <summary>
        /// Writer plug-in created by CreatePDFWriter or CreateMSGWriter during Mailboxfound. When
        /// PDF and MSG export are both on, the MSG writer is created second and is the one kept.
        /// Every AddItem call here tests it for null first; when it is null the result flag stays
        /// false and the item is written to the failure report.
        /// </summary>
        internal TORTEZA.Writer.IWriter m_ObjWriter = null;

        /// <summary>
        /// Reset to zero by CreateSysdateFolder at the start of each run.
        /// </summary>
        long fileSize = 0L;
        /// <summary>
        /// contact vcf saving Destination path
        /// </summary>
        string m_ContactDestinationPath = string.Empty;

        /// <summary>
        /// Folder for .ics files, computed by CalendarFound for each appointment. CreateICSFile
        /// builds its collision names ('name(1).ics', 'name(2).ics', ...) inside this folder, so
        /// CalendarFound must set it before CreateICSFile runs.
        /// </summary>
        string m_calDestinationPath = null;

        /// <summary>
        /// Static, so a single dictionary is shared by every WritingManager instance for the life
        /// of the process.
        /// </summary>
        public static Dictionary<string, string> FolderList = new Dictionary<string, string>();

        /// <summary>
        /// variable to store the folder list
        /// </summary>
        Dictionary<string, TORTEZA.SysMessagingItems.Folder> m_FolderList = null;
        /// <summary>
        /// variable to store FileNamingConvention
        /// </summary>
        public string f_NamingConv = " ";

        /// <summary>
        /// variable to store mailsize
        /// </summary>
        long f_MailSize =0;

        /// <summary>
        /// variable to keep Mail Count
        /// </summary>
        int m_MailCnt = 0;

        /// <summary>
        /// variable to keep Calendar Count
        /// </summary>
        int m_CalCount = 0;

        /// <summary>
        /// variable to keep Contact Count
        /// </summary>
        int m_ContactCnt = 0;

        /// <summary>
        /// variable to keep Task Count
        /// </summary>
        int m_TaskCnt = 0;

        /// <summary>
        /// variable to keep Journal Count
        /// </summary>
        int m_JournalCnt = 0;

        /// <summary>
        /// variable to store Mailbox name
        /// </summary>
        string m_MailBoxName=string.Empty;

        /// <summary>
        /// File name of the failure report last written by FailureReport; a report whose name
        /// differs from this value gets a 'Folder Path, Subject' header line before its first row.
        /// </summary>
        private string f_CurfileName = null;

        /// <summary>
        /// Contact table rebuilt by CreateDataTable for each contact handled in ContactFound;
        /// CreateVcard fills one row and WriteContactentry turns that row into vCard text. It is
        /// null until CreateDataTable first runs, so CreateVcard throws, and logs, if it is called
        /// before then.
        /// </summary>
        private DataTable objContactsTable = null;
        /// <summary>
        /// ArrayList which stores the source file path.
        /// </summary>
        System.Collections.ArrayList m_Attachmentlist = new System.Collections.ArrayList();
        /// <summary>
        /// 'string' which stores the VCard related data.
        /// </summary>
        String strVCardData = null;
        /// <summary>
        /// For storing the string format of data.
        /// </summary>
        String strData = "";
        #endregion
        /// <summary>
        /// Set to 100 by WriteContactentry when its row loop finishes without returning, which
        /// happens only for a table with no rows.
        /// </summary>
        private int percentage = 0;

        public int Count = 0;

        /// <summary>
        /// Suffix counter for vCard name collisions; SaveSingleVCard resets it to 0 for every
        /// contact and pre-increments it, so the first clash gives 'Name(1).vcf'.
        /// </summary>
        private int CntFile = 0;

        /// <summary>
        /// Counts appointments whose .ics write ran out of memory in CreateICSFile.
        /// </summary>
        int m_Failcnt = 0;

        /// <summary>
        /// Static count of mails handed to the writer by ConvertTOMSG, shared by all instances; no
        /// method in this class resets it.
        /// </summary>
        public static int Cnt = 0;

        /// <summary>
        /// Per-folder sequence for naming convention 7. SelectNamingConvention post-increments it,
        /// so the first item of a folder is named '1', and FolderCompletion sets it back to 1 when
        /// a folder ends.
        /// </summary>
        int m_AutoIncrementcnt = 1;

        /// <summary>
        /// Copy of FilterControl.NamingConventionIndex taken for each mail in
        /// SelectNamingConvention; the other item types read the index into a local instead.
        /// </summary>
        int f_selectedIndex = 0;
        #region Private Data

        /// <summary>
        /// Run-wide sequence for naming convention 7 when the folder hierarchy is not kept, so flat
        /// output gets numbers that do not repeat across folders; it starts at 1 and no method here
        /// resets it.
        /// </summary>
        private int CommonCounterForAll = 1;

        /// <summary>
        /// Folder path of the item being handled; each item handler copies it here and then into
        /// m_FinalFolderPath.
        /// </summary>
        private string m_TempFolderPath = null;

        /// <summary>
        /// After every item handler's opening checks this equals that item's folder path: the null
        /// check and the inequality check both end by copying m_TempFolderPath.
        /// </summary>
        private string m_FinalFolderPath = null;
        
        /// <summary>
        /// Last folder reported to FolderFound. The calendar, contact, task and journal PDF exports
        /// pass it to AddItem as the item's folder, so they depend on FolderFound having run for
        /// the folder the item belongs to.
        /// </summary>
        private TORTEZA.SysMessagingItems.Folder m_objFolder = null;

        /// <summary>
        /// Set by Mailboxfound to the cleaned mailbox name and overwritten by FolderFound with the
        /// folder's output directory.
        /// </summary>
        private string f_tempPath = null;

        /// <summary>
        /// Cleaned mailbox file name set by Mailboxfound.
        /// </summary>
        private string f_FName = null;

        /// <summary>
        /// Task folder path after trimming and '.nsf' removal but before the RemoveEncryptionFlag
        /// rewrite; TaskFound writes failure rows under this path.
        /// </summary>
        private string f_FolderPath = null;

        /// <summary>
        /// Mail folder path whose first segment was replaced by the mailbox file name, stored by
        /// MailFound when FilterControl.RemoveEncryptionFlag is set. ConvertTOMSG and
        /// ConvertEMLTOPDF use it, with 'Sent Items' renamed to 'Sent', as their m_FolderList key.
        /// </summary>
        private string m_EncryptionFolderPath =null;

        /// <summary>
        /// Mailbox name without folder part or extension, e.g. 'user.nsf' gives 'user'. With
        /// RemoveEncryptionFlag set, the item handlers put it in place of the first segment of each
        /// folder path.
        /// </summary>
        private string f_MailboxFileName = null;

        /// <summary>
        /// Cleaned mailbox file name set in Mailboxfound and named in MailFound's fallback branch
        /// for the file name.
        /// </summary>
        private string m_RemoveEncryptionfilename = null;

        /// <summary>
        /// Holds the last shortened EML path that ConvertTOEML checked for an existing file.
        /// </summary>
        private string f_ChkPathExist = null;

        /// <summary>
        /// Parameter objects passed to m_ObjWriter.AddItem. Each export method creates a fresh
        /// CreateParams, stores it in its field and then fills the local, so field and local name
        /// the same object and the writer sees every value set afterwards.
        /// </summary>
        CreateParams m_ObjWriterCreateParam=new CreateParams();

        /// <summary>
        /// Set by JournalFound for each journal.
        /// </summary>
        CreateParams m_ObjWriterCreateParamJrnal = new CreateParams();

        CreateParams m_ObjWriterCreateParamPdf = new CreateParams();

        /// <summary>
        /// Set by CreatePDFForContact for each contact.
        /// </summary>
        CreateParams m_ObjWriterCreateParamContact = new CreateParams();

        /// <summary>
        /// Set by CreatePDFForCalender for each appointment.
        /// </summary>
        CreateParams m_ObjWriterCreateParamCalender = new CreateParams();

        #endregion

        #region Events
        public delegate void DriveFull();
        public event DriveFull evedrivefull;

        public delegate void StopReader();
        /// <summary>
        /// Raised after the drive-full alert, from m_ObjWriter_OnExportDriveFull and from
        /// CopyFiles, so the subscriber can stop reading; FilterControl.Stopflag is set to true in
        /// the same handlers.
        /// </summary>
        public event StopReader eveStopReader;

        public delegate void UpdateCount(TORTEZA.Writer.ItemInfo p_ObjInfo, int p_Count,string p_MailboxName);
        /// <summary>
        /// Raised with the item's type, the new running count for that type in the current mailbox,
        /// and m_MailBoxName; the counts start again from 1 after each Mailboxfound call.
        /// </summary>
        public event UpdateCount eve_UpdateCount;
        #endregion

        /// <summary>
        /// No setup is done here; CreateSysdateFolder and then Mailboxfound establish the state the
        /// item handlers need and must run before any item arrives.
        /// </summary>
        public WritingManager()
        {

        }
        #region Public Methods
        /// <summary>
        /// *To Create Folder with reference to Created Date
        /// *Create Eml Folder with reference to Created Date
        /// </summary>
        /// <param name="DestinationPath"></param>
        public void CreateSysdateFolder(string DestinationPath, string FilePath,ref string EmlPath)
        {
            // Creates the run's root folder and the EML working folder. EmlPath is passed by ref
            // so the caller receives it with invalid path characters replaced by '_'. Any error is
            // logged and leaves the fields as far as they had been set.
            try
            {
                string EmailOutputPath = m_DestinationFolderPath;

                // f_EmlPath keeps the value exactly as passed, before the character replacement
                // further down is applied to EmlPath.
                f_EmlPath=EmlPath;

                fileSize = 0;

                // The time part uses hyphens because ':' is not allowed in Windows file names. The
                // result has the form <DestinationPath>\<ProductName>_yyyy-MM-dd HH-mm-ss, so
                // every run started in a different second gets its own folder.
                m_DestinationFolderPath = Path.Combine(DestinationPath, "" + MessageClass.ProductName + "_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                DestinationPath = m_DestinationFolderPath;
                char[] InvalidPathcharlist = Path.GetInvalidPathChars();
                foreach (char c in InvalidPathcharlist)
                {
                      DestinationPath = DestinationPath.Replace(c, '_');
                }

                // Cuts the first '.nsf' (four characters) from the path, e.g. a destination of
                // 'D:\Out\box.nsf' yields 'D:\Out\box\<ProductName>_...'.
                if  (m_DestinationFolderPath.Contains (".nsf"))
                {
                    int postn = m_DestinationFolderPath.IndexOf(".nsf");
                    m_DestinationFolderPath = m_DestinationFolderPath.Remove(postn, 4);
                }
                
                // Directory.CreateDirectory also creates any parent folders that do not exist yet.
                if (!Directory.Exists(m_DestinationFolderPath))
                    Directory.CreateDirectory(m_DestinationFolderPath);
                
                // Published for FailureReport, which writes its CSV file into this folder.
                FilterControl.SysDateFolderPath = m_DestinationFolderPath;

                char[] InvalCharlist = Path.GetInvalidPathChars();
                foreach (char c in InvalCharlist)
                {
                    EmlPath = EmlPath.Replace(c, '_');
                }

                // Created here so that the writers' temp storage and ClearEmlFolder find an
                // existing folder.
                if (!Directory.Exists(EmlPath))
                    Directory.CreateDirectory(EmlPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ConvertNSF() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #region ValidatePath
        /// <summary>
        /// Returns p_Path limited to 248 characters. A null argument throws on Length; the
        /// exception is caught and logged, and null is returned because l_ValidStr still holds the
        /// null input.
        /// </summary>
        private string ValidatePath(string p_Path)
        {
            string l_ValidStr = null;
      
            try
            {
                l_ValidStr = p_Path;

                #region To validate path length
                // For example, a 300-character path comes back as its first 248 characters; a
                // 247-character path is returned unchanged.
                if (p_Path.Length >= 248)
                {
                    l_ValidStr = p_Path.Substring(0, 248);
                }
                #endregion

                #region Replace Invalid character
                char[] NotAllowedNameChars = Path.GetInvalidFileNameChars();

                foreach (char l_Char in NotAllowedNameChars)
                {
                    string l_Path = p_Path;

                    for (int l_ListPointer = 0; l_ListPointer < l_Path.Length; l_ListPointer++)
                    {

                        char l_ReplaceChar = l_Path[l_ListPointer];
                        try
                        {
                            l_ValidStr = l_ValidStr.Replace(l_Char, l_ReplaceChar);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error("WritingManager class : ValidatePath() : " + ex.Message);
                            m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ValidatePath() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return l_ValidStr;
        }
        #endregion
        /// <summary>
        /// *Reset the auto increment counter on folder completion
        /// </summary>
        public void FolderCompletion(string p_DestinationFolderPath, string p_SourceFilePath, TORTEZA.MailExaminerCommon.ClsFolderCompletion p_ClsFolderCompletion, string TmpPdfPath)
        {
            try
            {
                 // Restarts naming convention 7's per-folder numbering, so with the hierarchy kept
                 // the next folder's first item is named '1' again.
                 m_AutoIncrementcnt = 1;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : FolderCompletion() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #region Writer
        /// <summary>
        /// *Create Destination Folder with reference to mailbox
        /// *Create writer object
        /// </summary>
        /// <param name="p_DestinationFolderPath"></param>
        /// <param name="p_SourceFilePath"></param>
        /// <param name="p_obj"></param>
        public void Mailboxfound(string p_DestinationFolderPath, string p_SourceFilePath, object p_obj,string TmpPdfPath)
        {
            string l_EmlFolderPath = null;
            string l_MailboxFolderPath = null;
            try
            {
                #region For Reset Count
                // Per-mailbox counters restart, so the counts passed through eve_UpdateCount, both
                // here and in m_ObjWriter_OnExportSuccess, begin again at 1 for each mailbox.
                m_CalCount = 0;
                m_ContactCnt = 0;
                m_TaskCnt = 0;
                m_MailCnt = 0;
                m_JournalCnt = 0;
                #endregion

                // A new dictionary per mailbox keeps folder keys of an earlier mailbox from
                // resolving; FolderFound must refill it before any mail of this mailbox is
                // exported as MSG or PDF.
                if (m_FolderList != null)
                    m_FolderList = null;

                m_FolderList = new Dictionary<string,TORTEZA.SysMessagingItems.Folder>();

                l_EmlFolderPath = m_DestinationFolderPath;
                // p_obj must be a Mailbox; any other type throws InvalidCastException, which is
                // logged, and the rest of the setup, including writer creation, is skipped.
                m_MailBoxName = ((TORTEZA.SysMessagingItems.Mailbox)p_obj).m_strMailboxName;

                // Names of 248 characters or more are cut to their first 248.
                if(m_MailBoxName.Length>=248)
                {
                    m_MailBoxName = m_MailBoxName.Substring(0, 248);
                }
                // Drops any folder part and the extension: 'user.nsf' gives 'user'.
                f_MailboxFileName = Path.GetFileNameWithoutExtension(m_MailBoxName);
                FilterControl.MailBoxName = m_MailBoxName;

                // RemoveSpecialChars turns slash, asterisk, double quote, colon, bar, question
                // mark and angle brackets into '_'. The result names the mailbox folder and is
                // kept in f_FName, f_tempPath and m_RemoveEncryptionfilename.
                f_FName = f_tempPath = RemoveSpecialChars(f_MailboxFileName);
                m_RemoveEncryptionfilename=f_FName;
                // Gives <run folder>\<cleaned mailbox name>; it is built from
                // m_DestinationFolderPath, so CreateSysdateFolder must already have run.
                l_MailboxFolderPath = (l_EmlFolderPath + "\\" + f_FName);
                if (!Directory.Exists(l_MailboxFolderPath))
                    Directory.CreateDirectory(l_MailboxFolderPath);
                 
                // Both writer factories assign m_ObjWriter, so with PDF and MSG both enabled the
                // MSG writer, created second, receives every item.
                if (FilterControl.Export_ToPDF)
                {
                    //Created for PDF
                    CreatePDFWriter(TmpPdfPath);
                }
                if (FilterControl.Export_ToMSG)
                {
                    CreateMSGWriter(TmpPdfPath);
                
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : Mailboxfound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// To load PDF dll using reflection
        /// </summary>
        /// <param name="p_TmpPdfPath"></param>
        private void CreatePDFWriter(string p_TmpPdfPath)
        {
            // Loads PDFWriter.dll from the application folder through
            // WriterManager.CreateInstance, passing one CreateWriterParams that points the writer
            // at the temp folder and selects Mode.AllItem, then hooks the writer's export events
            // to the handlers in this class.
            try
            {
                object[] obj = null;
                string strWriterDllpath = Application.StartupPath + "\\PDFWriter.dll";

                string strWriterReflectionClassName = "PDFWriterFactory";
                // Invalid path characters in the temp folder name become '_' before the folder is
                // created.
                char[] InvalCharlist = Path.GetInvalidPathChars();
                foreach (char c in InvalCharlist)
                {
                    p_TmpPdfPath = p_TmpPdfPath.Replace(c, '_');
                }
                if (!Directory.Exists(p_TmpPdfPath))
                {
                    Directory.CreateDirectory(p_TmpPdfPath);
                }

                obj = new object[1];

                CreateWriterParams objCreateWriterParam = new CreateWriterParams();

                objCreateWriterParam.p_strPath = p_TmpPdfPath;
         
                objCreateWriterParam.objMode = Mode.AllItem;


                // The plug-in factory receives this one-element array as its argument list.
                obj[0] = objCreateWriterParam;

                WriterManager objWriterManager = new WriterManager();

                // The result is cast to IWriter; an object of another type throws
                // InvalidCastException here, which is logged.
                m_ObjWriter = (IWriter)objWriterManager.CreateInstance(strWriterDllpath, obj);
                m_ObjWriter.DiskFullContinue = true;

                if (m_ObjWriter != null)
                {
                    // Each handler is removed before it is added, so calling this again for the
                    // same writer object never attaches a handler twice; removing a handler that
                    // is not attached does nothing.
                    m_ObjWriter.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(m_ObjWriter_OnExportDriveFull);
                    m_ObjWriter.OnExportFailure -= new TORTEZA.Writer.ExportFailure(m_ObjWriter_OnExportFailure);
                    m_ObjWriter.onExportFileNameChanged -= new TORTEZA.Writer.ExportFileNameChanged(m_ObjWriter_onExportFileNameChanged);
                    m_ObjWriter.OnExportSuccess -= new TORTEZA.Writer.ExportSuccess(m_ObjWriter_OnExportSuccess);

                    m_ObjWriter.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(m_ObjWriter_OnExportDriveFull);

                    m_ObjWriter.OnExportFailure += new TORTEZA.Writer.ExportFailure(m_ObjWriter_OnExportFailure);

                    m_ObjWriter.onExportFileNameChanged += new TORTEZA.Writer.ExportFileNameChanged(m_ObjWriter_onExportFileNameChanged);

                    m_ObjWriter.OnExportSuccess += new TORTEZA.Writer.ExportSuccess(m_ObjWriter_OnExportSuccess);

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CreatePDFWriter() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// To Load MSG dll using reflection
        /// </summary>
        /// <param name="p_TmpPdfPath"></param>
        private void CreateMSGWriter(string p_TmpPdfPath)
        {
            // Same steps as CreatePDFWriter but loads MSGWriter.dll; because Mailboxfound calls it
            // after CreatePDFWriter, its writer replaces the PDF one in m_ObjWriter.
            try
            {
                object[] obj = null;
                string strWriterDllpath = Application.StartupPath + "\\MSGWriter.dll";

                string strWriterReflectionClassName = "MSGWriterFactory";
                char[] InvalCharlist = Path.GetInvalidPathChars();
                        foreach (char c in InvalCharlist)
                        {
                            p_TmpPdfPath = p_TmpPdfPath.Replace(c, '_');
                        }
                if (!Directory.Exists(p_TmpPdfPath))
                {
                    Directory.CreateDirectory(p_TmpPdfPath);
                }
                obj = new object[1];
           
                CreateWriterParams objCreateWriterParam = new CreateWriterParams();

                objCreateWriterParam.p_strPath = p_TmpPdfPath;
            
                objCreateWriterParam.objMode = Mode.AllItem;


                obj[0] = objCreateWriterParam;

                WriterManager objWriterManager = new WriterManager();

                m_ObjWriter = (IWriter)objWriterManager.CreateInstance(strWriterDllpath, obj);

                m_ObjWriter.DiskFullContinue = true;

                if (m_ObjWriter != null)
                {
                    // Detach then attach, as in CreatePDFWriter, keeps each handler attached at
                    // most once.
                    m_ObjWriter.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(m_ObjWriter_OnExportDriveFull);
                    m_ObjWriter.OnExportFailure -= new TORTEZA.Writer.ExportFailure(m_ObjWriter_OnExportFailure);
                    m_ObjWriter.onExportFileNameChanged -= new TORTEZA.Writer.ExportFileNameChanged(m_ObjWriter_onExportFileNameChanged);
                    m_ObjWriter.OnExportSuccess -= new TORTEZA.Writer.ExportSuccess(m_ObjWriter_OnExportSuccess);

                    m_ObjWriter.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(m_ObjWriter_OnExportDriveFull);

                    m_ObjWriter.OnExportFailure += new TORTEZA.Writer.ExportFailure(m_ObjWriter_OnExportFailure);

                    m_ObjWriter.onExportFileNameChanged += new TORTEZA.Writer.ExportFileNameChanged(m_ObjWriter_onExportFileNameChanged);

                    m_ObjWriter.OnExportSuccess += new TORTEZA.Writer.ExportSuccess(m_ObjWriter_OnExportSuccess);

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CreateMSGWriter() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// void which rises On Export success count via event.
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        void m_ObjWriter_OnExportSuccess(TORTEZA.Writer.ItemInfo p_objItemInfo)
        {
            // Called by the writer plug-in after each successful write. It picks the counter for
            // the item's type, pre-increments it so the first success reports 1, and forwards the
            // new count with the mailbox name.
            try
            {
                // With no subscriber nothing is counted, because the counters are incremented only
                // inside the event calls.
                if (eve_UpdateCount != null)
                {
                    // Appointment, Contact, Contacts, Journal, Mail and Task are handled; any
                    // other item type raises no event.
                    switch (p_objItemInfo.Type)
                    {
                        case TORTEZA.Writer.ItemType.Appointment:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_CalCount, m_MailBoxName);
                                break;
                            }
                        case TORTEZA.Writer.ItemType.Contact:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_ContactCnt, m_MailBoxName);
                                break;
                            }
                        // Contact and Contacts share m_ContactCnt, so both feed a single contact
                        // total.
                        case TORTEZA.Writer.ItemType.Contacts:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_ContactCnt, m_MailBoxName);
                                break;
                            }
                        case TORTEZA.Writer.ItemType.Journal:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_JournalCnt, m_MailBoxName);
                                break;
                            }
                        case TORTEZA.Writer.ItemType.Mail:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_MailCnt, m_MailBoxName);
                                break;
                            }
                        case TORTEZA.Writer.ItemType.Task:
                            {
                                eve_UpdateCount(p_objItemInfo, ++m_TaskCnt, m_MailBoxName);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : m_ObjWriter_OnExportSuccess() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// void which handles file name changed
        /// </summary>
        /// <param name="p_objEptFileInfo"></param>
        void m_ObjWriter_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
        {

        }

        /// <summary>
        /// void which handles export failure.
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        void m_ObjWriter_OnExportFailure(TORTEZA.Writer.ItemInfo p_objItemInfo)
        {

        }

        /// <summary>
        /// Called by the writer when the disk fills. The modal alert blocks until it is dismissed;
        /// only then is the reader told to stop through eveStopReader and FilterControl.Stopflag
        /// set to true.
        /// </summary>
        void m_ObjWriter_OnExportDriveFull()
        {
            try
            {
                SysFramework.Tools.SysUtil.ShowAlert(MessageClass.ProductName, "Drive Full. Please free some space ", SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Warning);

                if (eveStopReader != null)
                    eveStopReader();

                FilterControl.Stopflag = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : m_ObjWriter_OnExportDriveFull() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Loads an assembly from a file path and creates, through process, an instance from the
        /// first concrete class that derives from a type named IWriterFactory and whose direct base
        /// class is abstract. Types are checked in the order GetTypes returns them.
        /// </summary>
        private object LoadDllFromPathUsingReflection(string p_strDLLFullPathToLoad, object[] p_objParams)
        {
            Assembly assm = null;
            string p_strReflectionClassName = string.Empty;
            object objresult = null;
            try
            {
                if (!File.Exists(p_strDLLFullPathToLoad))
                {
                    return false;
                }
                assm = Assembly.LoadFrom(p_strDLLFullPathToLoad);


                // GetTypes throws ReflectionTypeLoadException when some type cannot be loaded; the
                // catch below logs it and null is returned.
                Type[] lstType = assm.GetTypes();

                foreach (Type type in lstType)
                {
                    if (!type.IsInterface && type.IsClass)
                    {

                        if (checkBaseType(type))
                        {

                            if (type != null)
                            {
                                if (null != type.BaseType && type.BaseType.IsAbstract)
                                {

                                    // process calls the matched type's CreateInstance with
                                    // p_objParams, and the first match's result is returned at
                                    // once.
                                    objresult = process(type, "CreateInstance", p_objParams);
                                    return objresult;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : LoadDllFromPathUsingReflection() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return objresult;
        }

        /// <summary>
        /// Creates an instance of p_Type through its public parameterless constructor and calls the
        /// public method p_MethodName on it, picking the overload whose parameter types equal the
        /// runtime types of p_ParameterForMethod. Any failure is logged and null is returned.
        /// </summary>
        private object process(Type p_Type, string p_MethodName, object[] p_ParameterForMethod)
        {
            Type[] Types = null;
            System.Reflection.MethodInfo Method = null;
            System.Reflection.ConstructorInfo ci = null;
            Type T = null;
            object objReturnVal = null;
            object objclass = null;
            int iCnt = 0;
            try
            {
                T = p_Type;
                // GetUpperBound(0) + 1 equals the array length; one CreateWriterParams argument
                // gives a one-slot array holding typeof(CreateWriterParams).
                Types = new Type[p_ParameterForMethod.GetUpperBound(0) + 1];
                foreach (object item in p_ParameterForMethod)
                {
                    try
                    {
                        // A null argument leaves its slot null; GetMethod then throws
                        // ArgumentNullException, which is logged, and null is returned.
                        if (null != item)
                            Types[iCnt] = item.GetType();
                        iCnt++;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error("WritingManager class :process() : " + ex.Message);
                        m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                    }
                }
                // If no overload matches, GetMethod returns null and the later Invoke throws
                // NullReferenceException; if there is no parameterless constructor, ci is null and
                // its Invoke throws first. Both are caught below.
                Method = T.GetMethod(p_MethodName, Types);
                ci = T.GetConstructor(System.Type.EmptyTypes);
                objclass = ci.Invoke(null);
                objReturnVal = Method.Invoke(objclass, p_ParameterForMethod);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class :process() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                Method = null;
                ci = null;
                objclass = null;
                T = null;
                Types = null;
            }
            return objReturnVal;
        }

        /// <summary>
        /// Walks up p_type's base classes and returns true once one is named exactly
        /// IWriterFactory, matched by simple name only, so a class of that name in any namespace
        /// qualifies; p_type's own name is not checked. For class C : B where B : IWriterFactory,
        /// the call for C sees base B, recurses, and the call for B sees IWriterFactory. Reaching a
        /// base named 'object' in any case, or a null base, gives false.
        /// </summary>
        private bool checkBaseType(Type p_type)
        {
            try
            {
                if (p_type != null)
                {
                    if (p_type.BaseType != null)
                    {
                        if (p_type.BaseType.Name.ToLower().CompareTo("object") != 0)
                        {
                            if (p_type.BaseType.Name.CompareTo("IWriterFactory") == 0)
                                return true;
                            else
                                return checkBaseType(p_type.BaseType);
                        }
                        return false;
                    }
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class :checkBaseType() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return false;
        }
        #endregion
        #region VCard

        /// <summary>
        /// *To Create Folder directory
        /// </summary>
        /// <param name="p_DestinationFolderPath"></param>
        /// <param name="p_SourceFilePath"></param>
        /// <param name="p_obj"></param>
        public void FolderFound(string p_DestinationFolderPath, string p_SourceFilePath, object p_obj)
        {
            // Cleans a folder's path in place on the caller's Folder object, creates its output
            // directory and registers it in m_FolderList under the cleaned path. ConvertTOMSG and
            // ConvertEMLTOPDF rebuild that key from each mail's FolderPath to find the folder, so
            // the cleaning steps here and there have to stay in step. m_FolderList is null until
            // Mailboxfound runs, in which case the insert throws and is logged.
            try
            {
                int postn = 0;
                string FolderPath = null;
                // p_obj must be a Folder; any other type throws, and the folder is neither created
                // nor registered.
                TORTEZA.SysMessagingItems.Folder l_objFolder = (TORTEZA.SysMessagingItems.Folder)p_obj;
                // Trims backslashes at both ends, e.g. '\box.nsf\Inbox\' becomes 'box.nsf\Inbox'.
                l_objFolder.m_folderPath = l_objFolder.m_folderPath.Trim(new char[] { '\\' });
                // The last '.nsf' is found here and removed below, so 'box.nsf\Inbox' becomes
                // 'box\Inbox'.
                postn = l_objFolder.m_folderPath.LastIndexOf(".nsf");
                // 'Sent Items' is renamed to 'Sent', so that folder's output directory ends in
                // '\Sent'.
                if (l_objFolder.m_folderPath.Contains("Sent Items"))
                {
                    l_objFolder.m_folderPath = l_objFolder.m_folderPath.Replace("Sent Items", "Sent");
                }

                if (!(postn == -1))
                    l_objFolder.m_folderPath = l_objFolder.m_folderPath.Remove(postn, 4);

                // Path and name lose slash, asterisk, double quote, colon, bar, question mark and
                // angle brackets; backslashes remain, so nested folders stay nested.
                l_objFolder.m_folderPath = RemoveSpecialChars(l_objFolder.m_folderPath);

                l_objFolder.m_strFolderName = RemoveSpecialChars(l_objFolder.m_strFolderName);

                // With the hierarchy kept the output directory mirrors the folder path, e.g. <run
                // folder>\box\Inbox; otherwise every folder maps to <run folder>\<mailbox name>.
                f_tempPath = Path.Combine(m_DestinationFolderPath, l_objFolder.m_folderPath);

                if (!FilterControl.MaintainHierarchy)
                {
                    f_tempPath = m_DestinationFolderPath + "\\" + l_objFolder.m_strMailboxName;
                }

                // On Windows, where '/' is not the directory separator, a slash still present,
                // such as one in the mailbox name, becomes '_'.
                if (Path.DirectorySeparatorChar != '/' && f_tempPath.Contains("/"))
                {
                    f_tempPath = f_tempPath.Replace('/', '_');
                }

                if (!Directory.Exists(f_tempPath))
                    Directory.CreateDirectory(f_tempPath);

                // m_objFolder is updated before the dictionary insert, so a duplicate key, whose
                // ArgumentException is caught and logged, still leaves this folder current for the
                // PDF exports that follow.
                m_objFolder  = l_objFolder;
                m_FolderList.Add(l_objFolder.m_folderPath, l_objFolder);
            }
            catch (Exception ex)
            {

                m_objLogFile.Error("WritingManager class : Conversion() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);

            }
        }
        #region CalendarFound
        /// <summary>
        /// To Upate Calenders to PDF
        /// </summary>
        /// <param name="p_DestFolderPath"></param>
        /// <param name="p_SourcePath"></param>
        /// <param name="p_objAppointment"></param>
        public void CalendarFound(string p_DestFolderPath, string p_SourcePath, TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment, string p_FolderPath)
        {
            // Handles one appointment: SelectNamingConvention sets the file name, then the item
            // goes either to the PDF writer or, after a free .ics path is worked out, to
            // CreateICSFile. Path cleaning follows the other handlers: trim backslashes, drop
            // '.nsf', optionally replace the first segment with the mailbox file name, strip '($'
            // and ')', then choose the hierarchical or flat layout.
            try
            {
                string tempPath = null;
                string FinalCalPath = null;
                string tempContactPath = null;
                int TempCalCount = 0;
                // Both checks below end with m_FinalFolderPath equal to this appointment's folder
                // path.
                m_TempFolderPath = p_objAppointment.FolderPath;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                // Must run first: it sets f_NamingConv, which both branches use as the file name.
                SelectNamingConvention(p_objAppointment,"Calendar");
                if (FilterControl.Export_ToPDF)
                {
                    CreatePDFForCalender(p_objAppointment);
                }
                else
                {
                //newly added folders should be created
                string folderpath = null;

                string oupath = m_DestinationFolderPath;
                
                string TrimFolderPath = p_objAppointment.FolderPath.Trim(new char[] { '\\' });
                
                // IndexOf finds the first '.nsf', so 'box.nsf\Calendar' becomes 'box\Calendar'.
                int postn = TrimFolderPath.IndexOf(".nsf");
                
                if (!(postn == -1))
                    TrimFolderPath = TrimFolderPath.Remove(postn, 4);
                
                // folderpath is the first segment, 'box' in the example. A path without a
                // backslash makes IndexOf return -1, Substring throws, and the appointment is only
                // logged.
                folderpath = TrimFolderPath.Substring(0, TrimFolderPath.IndexOf("\\"));

                // With RemoveEncryptionFlag the first segment is swapped for the mailbox file
                // name: 'box\Calendar' with f_MailboxFileName 'user' becomes 'user\Calendar', and
                // folderpath becomes 'user'.
                if (FilterControl.RemoveEncryptionFlag)
                {
                    int remove_n = f_MailboxFileName.Length;
                    TrimFolderPath = TrimFolderPath.Substring(TrimFolderPath.IndexOf("\\"));
                    TrimFolderPath = f_MailboxFileName + TrimFolderPath;
                    folderpath =  f_MailboxFileName;
                }
                string validFolderPath = RemoveSpecialChars(TrimFolderPath);
                // When both markers occur, '($' and every ')' are removed, so 'box\($Calendar)'
                // becomes 'box\Calendar'.
                if (validFolderPath.Contains("($") && validFolderPath.Contains(")"))
                {
                    validFolderPath = validFolderPath.Replace("($", "");
                    validFolderPath = validFolderPath.Replace(")", "");
                }
                // Hierarchical layout gives <run folder>\box\Calendar; the flat layout below uses
                // only <run folder>\box.
                m_calDestinationPath = m_DestinationFolderPath + "\\" + validFolderPath;

                if (!FilterControl.MaintainHierarchy)
                {
                    m_calDestinationPath = m_DestinationFolderPath + "\\" + folderpath;
                }
                // Invalid file name characters in f_NamingConv, such as the '/' the date-based
                // conventions insert, become '_'.
                char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    f_NamingConv = f_NamingConv.Replace(c, '_');
                }
                        // File names and folder paths of 248 characters or more are cut to 248.
                        if (!(f_NamingConv.Length < 248))

                        {
                            f_NamingConv = f_NamingConv.Substring(0, 248);
                        }

                      if (!(m_calDestinationPath.Length < 248))

                        {
                        m_calDestinationPath = m_calDestinationPath.Substring(0, 248);
                        }

                string tempFinalPath = null;
                // A single space, the no-subject value from SelectNamingConvention, gives 'No
                // Subject.ics'; any other non-empty name gives '<name>.ics'; null or empty also
                // gives 'No Subject.ics', but without a collision check.
                if (!string.IsNullOrEmpty(f_NamingConv))
                {
                    tempFinalPath =m_calDestinationPath  + "\\" + f_NamingConv + ".ics";
                    if (f_NamingConv == " ")
                    {
                        tempFinalPath = m_calDestinationPath + "\\No Subject" + ".ics";
                        if (File.Exists(tempFinalPath))
                        {
                            string filename = Path.GetFileNameWithoutExtension(tempFinalPath);
                            string givefilename;
                            // If 'No Subject.ics' exists, 'No Subject(1).ics', 'No
                            // Subject(2).ics', ... are tried until one is free; TempCalCount keeps
                            // the last number used.
                            do
                            {
                                givefilename = string.Format("{0}({1})", filename, ++TempCalCount);
                                tempFinalPath = m_calDestinationPath + "\\" + givefilename + ".ics";
                            } while (File.Exists(tempFinalPath));                            
                        }
                    }

                    else if (File.Exists(tempFinalPath))
                    {
                        string filename = Path.GetFileNameWithoutExtension(tempFinalPath);
                        string givefilename;
                        do
                        {
                            givefilename = string.Format("{0}({1})", filename, ++TempCalCount);
                            tempFinalPath = m_calDestinationPath + "\\" + givefilename + ".ics";
                        } while (File.Exists(tempFinalPath));                        
                    }
                }
                else
                {
                    tempFinalPath = m_calDestinationPath + "\\No Subject" + ".ics";
                }
                // TempCalCount is passed on so CreateICSFile, which checks for a clash once more
                // just before writing, continues the numbering instead of starting again at 1.
                CreateICSFile(p_objAppointment, tempFinalPath, TempCalCount, TrimFolderPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CalendarFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// To Create ICS File
        /// </summary>
        /// <param name="p_objAppointment"></param>
        /// <param name="FinalCalPath"></param>
        /// <returns></returns>
        public void CreateICSFile(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment, string FinalCalPath, int p_TempCalCount, string p_FolderPath)
        {
            // Builds a one-event DDay.iCal calendar from the appointment, serialises it to
            // FinalCalPath, renamed with '(n)' if that file exists, and counts it through
            // eve_UpdateCount. Apart from an out-of-memory failure, any error is only logged.
            try
            {
            iCalendar iCal = new iCalendar();
            TORTEZA.Writer.ItemInfo l_objItemInfo;
            Event evt = iCal.Create<Event>();
            DDay.iCal.Serialization.iCalendar.iCalendarSerializer serializer;

            // Start and End are set here and set again from their date parts further down.
            evt.Start = new DDay.iCal.iCalDateTime(p_objAppointment.Start);
            evt.End = new DDay.iCal.iCalDateTime(p_objAppointment.End);
            evt.Location = p_objAppointment.Location;
            evt.IsAllDay = p_objAppointment.AllDayEvent;
            evt.Description = p_objAppointment.Body;
            // Created, DTEnd and LastModified are set only when the source date is neither
            // DateTime.MinValue nor DateTime.MaxValue, the two values treated here as not set.
            if (DateTime.MinValue != p_objAppointment.CreationTime && DateTime.MaxValue != p_objAppointment.CreationTime)
                evt.Created = new DDay.iCal.iCalDateTime(p_objAppointment.CreationTime);
            // Duration is read as minutes, e.g. 90 gives one hour thirty minutes.
            evt.Duration = System.TimeSpan.FromMinutes(p_objAppointment.Duration);
            if (DateTime.MinValue != p_objAppointment.End && DateTime.MaxValue != p_objAppointment.End)
                evt.DTEnd = new DDay.iCal.iCalDateTime(p_objAppointment.End);


            if (DateTime.MinValue != p_objAppointment.LastModificationTime && DateTime.MaxValue != p_objAppointment.LastModificationTime)
                evt.LastModified = new DDay.iCal.iCalDateTime(p_objAppointment.LastModificationTime);
            evt.Sequence = p_objAppointment.AppointmentSequenceNumber;
            // UID prefers m_strUniqueGenericID and falls back to strCalendarID when it is null.
            if (null != p_objAppointment.Appointment_ID.m_strUniqueGenericID)
                evt.UID = p_objAppointment.Appointment_ID.m_strUniqueGenericID;
            else
                evt.UID = p_objAppointment.Appointment_ID.strCalendarID;
            // When both URLs are present MeetingWorkspaceURL wins because it is assigned last. A
            // string that is not an absolute URI makes new Uri throw UriFormatException, which the
            // outer catch logs, and no file is written.
            if (null != p_objAppointment.NetShowURL)
                evt.Url = new Uri(p_objAppointment.NetShowURL);
            if (null != p_objAppointment.MeetingWorkspaceURL)
                evt.Url = new Uri(p_objAppointment.MeetingWorkspaceURL);

            // Each attachment is embedded as inline binary data, with its file name in an
            // X-FILENAME parameter.
            List<DDay.iCal.IAttachment> l_objLstmailAttachment = new List<DDay.iCal.IAttachment>();
            if (null != p_objAppointment.Attachments)
            {
                foreach (TORTEZA.SysMessagingItems.Attachment l_objAttachment in p_objAppointment.Attachments)
                {
                    DDay.iCal.Attachment l_objmailattachment = new DDay.iCal.Attachment();
                    l_objmailattachment.Data = l_objAttachment.AsArray;
                    l_objmailattachment.Parameters.Add("X-FILENAME", l_objAttachment.FileName);
                    l_objLstmailAttachment.Add(l_objmailattachment);
                }
            }

            evt.Attachments = l_objLstmailAttachment;
            if (null != p_objAppointment.Subject)
            {
                evt.Summary = p_objAppointment.Subject;
            }
            if (null != p_objAppointment.Organizer)
            {
                evt.Organizer = new DDay.iCal.Organizer();
                evt.Organizer.CommonName = p_objAppointment.Organizer;
            }
            // An alarm is added only when ReminderTime is set. Its Duration comes from
            // ReminderMinutesBeforeStart, its Trigger is first created from a fixed 15-minute span
            // and then given ReminderTime as an absolute date-time, and its action is Display.
            if (DateTime.MinValue != p_objAppointment.ReminderTime && DateTime.MaxValue != p_objAppointment.ReminderTime)
            {
                DDay.iCal.IDateTime dt = new iCalDateTime();
            

                Alarm l_objAlarm = new Alarm();
           
                System.TimeSpan l_TimeSpan = TimeSpan.FromMinutes(p_objAppointment.ReminderMinutesBeforeStart);
                l_objAlarm.Duration = l_TimeSpan;

                l_objAlarm.Trigger = new DDay.iCal.Trigger(new TimeSpan(0 ,15, 0));
                l_objAlarm.Trigger.DateTime = (DDay.iCal.iCalDateTime)p_objAppointment.ReminderTime;

                l_objAlarm.Action = AlarmAction.Display;

                evt.Alarms.Add(l_objAlarm);
            }

            List<IAttendee> l_lstAttendees = new List<IAttendee>();
            string[] AttendeeList = null;
            string strRAttendees = null;
            string strRAttendees2 = null;
            string strRA2 = null;
            // Required attendees arrive as one ';'-separated string; every space is removed and
            // 'MAILTO:' is put in front, so 'Room 1;Desk 2' yields 'MAILTO:Room1' and
            // 'MAILTO:Desk2'. An entry that throws is skipped without logging.
            if (!string.IsNullOrEmpty(p_objAppointment.RequiredAttendees))
            {
                AttendeeList = p_objAppointment.RequiredAttendees.Split(';');
                foreach (string strRA in AttendeeList)
                {
                    strRAttendees = strRA;
                    strRAttendees2 = strRAttendees;
                    try
                    {
                        if (strRAttendees2.Contains(" "))
                        {
                            int post = strRAttendees2.IndexOf(" ");
                            if (!(post == -1))
                            {
                                strRA2 = strRAttendees2.Replace(" ", "");
                                strRAttendees2 = strRA2;
                            }
                        }
                        IAttendee l_Attendees = new Attendee("MAILTO:" + strRAttendees2);
                        l_lstAttendees.Add(l_Attendees);
                    }
                    catch (Exception)
                    {
                    }
                       
                }
            }
            // The attendee list is attached only when at least one required attendee was added.
            if (l_lstAttendees != null && l_lstAttendees.Count > 0)
            {
                evt.Attendees = l_lstAttendees;
            }

            // Optional attendees get the same cleanup and are appended to l_lstAttendees; an entry
            // that throws here is logged.
            if (!string.IsNullOrEmpty(p_objAppointment.OptionalAttendees))
            {
                AttendeeList = p_objAppointment.OptionalAttendees.Split(';');

                foreach (string strOA in AttendeeList)
                {
                    strRAttendees = strOA;
                    strRAttendees2 = strRAttendees;
                    try
                    {
                        if (strRAttendees2.Contains(" "))
                        {
                            int post = strRAttendees2.IndexOf(" ");
                            if (!(post == -1))
                            {
                                strRA2 = strRAttendees2.Replace(" ", "");
                                strRAttendees2 = strRA2;
                            }
                        }
                        IAttendee l_Attendees = new Attendee("MAILTO:" + strRAttendees2);
                        l_lstAttendees.Add(l_Attendees);

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error("WritingManager class : CreateICSFile : " + ex.Message);
                        m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                    }
                }
            }

            // Direct cast: relies on MeetingStatus sharing the numeric values of EventStatus.
            evt.Status = (DDay.iCal.EventStatus)p_objAppointment.MeetingStatus;

            // Adds a time-zone component whose TZID is the appointment's TimeZone string.
            iCalTimeZone iCalCalendarTimeZone = iCal.Create<iCalTimeZone>();

            iCalCalendarTimeZone.TZID = p_objAppointment.TimeZone;

            evt.Created = new DDay.iCal.iCalDateTime(p_objAppointment.CreationTime);

            // Start and End are rebuilt from year, month, day, hour, minute and second, so any
            // fraction of a second in the source is dropped.
            DateTime l_dtStart = p_objAppointment.Start;
            
            int iYear = 0; int iMonth = 0; int iDay = 0; int iHour = 0, iMinute = 0, iSecond = 0;
            iYear = l_dtStart.Date.Year;
            iMonth = l_dtStart.Date.Month;
            iDay = l_dtStart.Date.Day;
            iHour = l_dtStart.Hour;
            iMinute = l_dtStart.Minute;
            iSecond = l_dtStart.Second;

            evt.Start = new DDay.iCal.iCalDateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);

            DateTime l_dtEnd = p_objAppointment.End;

            iYear = 0; iMonth = 0; iDay = 0; iHour = 0; iMinute = 0;
            iSecond = 0;
            iYear = l_dtEnd.Date.Year;
            iMonth = l_dtEnd.Date.Month;
            iDay = l_dtEnd.Date.Day;
            iHour = l_dtEnd.Hour;
            iMinute = l_dtEnd.Minute;
            iSecond = l_dtEnd.Second;

            evt.End = new DDay.iCal.iCalDateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);

            try
            {
                serializer = new DDay.iCal.Serialization.iCalendar.iCalendarSerializer();
               
                        // A path of 248 characters or more is cut to 248 and '.ics' is appended,
                        // so a 260-character path ends up 252 characters long.
                        if (!(FinalCalPath.Length < 248))

                        {
                            
                            FinalCalPath = FinalCalPath.Substring(0, 248);
                            FinalCalPath += ".ics";
                        }

                // Final clash check before writing: numbering resumes from p_TempCalCount, so
                // after CalendarFound reached '(2)' the next try here is '(3)', and the new name
                // is placed in m_calDestinationPath.
                if (File.Exists(FinalCalPath))
                {
                    string filename = Path.GetFileNameWithoutExtension(FinalCalPath);
                    string givefilename;
                    do
                    {
                        givefilename = string.Format("{0}({1})", filename, ++p_TempCalCount);
                        FinalCalPath = m_calDestinationPath + "\\" + givefilename + ".ics";
                    } while (File.Exists(FinalCalPath));                    
                }
                
                // Writes the calendar file, then reads it back from disk before the count is
                // raised.
                serializer.Serialize(iCal, FinalCalPath);
                IICalendarCollection iCalendarCollection = DDay.iCal.iCalendar.LoadFromFile(FinalCalPath, Encoding.UTF32);
                // m_CalCount is incremented directly here; appointments exported as PDF are
                // counted through m_ObjWriter_OnExportSuccess instead.
                m_CalCount++;
                l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                l_objItemInfo.Type = TORTEZA.Writer.ItemType.Appointment;
                if (eve_UpdateCount != null)
                    eve_UpdateCount(l_objItemInfo, (m_CalCount), m_MailBoxName);
            }
            catch (OutOfMemoryException)
            {
                m_Failcnt++;
                m_CalCount++;
                l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                l_objItemInfo.Type = TORTEZA.Writer.ItemType.Appointment;
                if (eve_UpdateCount != null)
                    eve_UpdateCount(l_objItemInfo, (m_CalCount), m_MailBoxName);
                FailureReport(p_FolderPath, p_objAppointment.Subject, FinalCalPath);   
            }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CalendarFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends an appointment to m_ObjWriter as an A4 landscape PDF job. The destination folder
        /// is cleaned as in CalendarFound, the file name comes from f_NamingConv, and a false
        /// result or a null writer adds a failure row.
        /// </summary>
        public void CreatePDFForCalender(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment)
        {
            try
            {
                bool dskflwchk = false;
                string folderpath = null;
                CreateParams p_objwriterPDFStructure = new CreateParams();
             
                string trimpath = p_objAppointment.FolderPath.Trim(new char[] { '\\' });
                
                // LastIndexOf is used here, where CalendarFound uses IndexOf; the two differ only
                // for a path holding '.nsf' more than once.
                int postn = trimpath.LastIndexOf(".nsf");
                if (!(postn == -1))
                    trimpath = trimpath.Remove(postn, 4);
                
                // First segment, e.g. 'box' from 'box\Calendar'; a path without a backslash throws
                // and the item is only logged.
                folderpath = trimpath.Substring(0, trimpath.IndexOf("\\"));
                
                if (FilterControl.RemoveEncryptionFlag)
                {
                    int remove_n = f_MailboxFileName.Length;
                    trimpath = trimpath.Substring(trimpath.IndexOf("\\"));
                    trimpath = f_MailboxFileName + trimpath;
                    folderpath = f_MailboxFileName;
                }

                string validFolderPath = RemoveSpecialChars(trimpath);
                if (validFolderPath.Contains("($") && validFolderPath.Contains(")"))
                {
                    validFolderPath = validFolderPath.Replace("($", "");
                    validFolderPath = validFolderPath.Replace(")", "");
                }
                      
                string l_Dest = m_DestinationFolderPath + "\\" + validFolderPath;
                if(!FilterControl.MaintainHierarchy)
                {
                l_Dest = m_DestinationFolderPath +"\\" + folderpath;
                }
                
                // The writer stages its work in f_EmlPath, the EML working folder prepared by
                // CreateSysdateFolder.
                p_objwriterPDFStructure.TempStorageFolderPath = f_EmlPath;

                // Field and local refer to the same object, so the values set below are the ones
                // AddItem receives.
                m_ObjWriterCreateParamCalender = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = p_objAppointment;
                p_objwriterPDFStructure.DestinationFolderPath = l_Dest;
                // The subject is cleaned first but replaced by the naming-convention result below;
                // a null Subject makes Replace throw, and the item is only logged.
                p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objAppointment.Subject;
                
                char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objwriterPDFStructure.DestinationFileNameWithoutExtension.Replace(c, '_');
                }

                // A null, empty or single-space f_NamingConv gives 'No Subject'; any other value
                // becomes the file name.
                if (!string.IsNullOrEmpty(f_NamingConv))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = f_NamingConv;
                        if (!string.IsNullOrEmpty(f_NamingConv))
                        {
                            if (f_NamingConv == " ")
                            {
                                p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                            }
                        }
                        else
                        {
                            p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                        }
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                }
               
                // The body becomes the HTML content, and every header section of the PDF is
                // switched on.
                p_objwriterPDFStructure.HtmlContent = p_objAppointment.Body;
                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.ShowSender = true;
                p_objwriterPDFStructure.ShowSubject = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;

                // Page settings are strings: 2.0 margins on every side, A4 paper, landscape;
                // MIMEView is switched on only when FilterControl.InternetHeader is set.
                TORTEZA.Writer.SysWriterCommon.PDFSettings objPageSettings = new PDFSettings();

                objPageSettings.Top_Margin = "2.0";
                objPageSettings.Left_Margin = "2.0";
                objPageSettings.Bottom_Margin = "2.0";
                objPageSettings.Right_Margin = "2.0";
                objPageSettings.Paper_Size = "A4";
                objPageSettings.Paper_Orientation = "Landscape";
                if (FilterControl.InternetHeader)
                {
                    objPageSettings.MIMEView = true;
                }
                 p_objwriterPDFStructure.pdfPageDetails = objPageSettings;
                 
                // dskflwchk starts false, so a null m_ObjWriter makes the appointment count as
                // failed; otherwise the writer's boolean result decides.
                if (m_ObjWriter != null)
                {
                    dskflwchk = m_ObjWriter.AddItem(m_objFolder, m_ObjWriterCreateParamCalender);
                }
                if (!dskflwchk)
                {
                    FailureReport(trimpath, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, l_Dest);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CreatePDFForCalender() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
     
        public void CreateDailyRecurrence(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment, Event objevent)
        {
            List<DDay.iCal.IWeekDay> l_lstMDay = new List<DDay.iCal.IWeekDay>();
            RecurrencePattern l_objRecurrence = new RecurrencePattern();
            l_objRecurrence.Frequency = FrequencyType.Daily;
            l_objRecurrence.Frequency = (FrequencyType)p_objAppointment.RecurrenceObject.DailyRecurrence.Occurrence;
            l_objRecurrence.Interval = p_objAppointment.RecurrenceObject.DailyRecurrence.Interval;
        }
        #endregion
        /// <summary>
        /// Handles one contact: with PDF export it goes to CreatePDFForContact, otherwise its
        /// folder path is cleaned and CreateVcard writes a .vcf file.
        /// </summary>
        public void ContactFound(string p_DestFolderPath, string p_SourcePath, TORTEZA.SysMessagingItems.ContactItem p_objContact, string p_FolderPath)
        {
            try
            {
                // As in the other handlers, m_FinalFolderPath ends equal to this contact's folder
                // path.
                m_TempFolderPath = p_objContact.FoldePath;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                // Sets f_NamingConv; the .vcf file name itself is chosen later in SaveSingleVCard
                // from the contact's names.
                SelectNamingConvention(p_objContact,"Contact");
                if (FilterControl.Export_ToPDF)
                {
                    CreatePDFForContact(p_objContact);
                }
                else
                {
                    string foldrname = null;
                    string consubFolderPath = null;
                    // m_ContactDestinationPath captures the run folder before the
                    // invalid-character replacement, which rewrites the shared
                    // m_DestinationFolderPath and so affects every later item.
                    m_ContactDestinationPath = m_DestinationFolderPath;
                        
                        char[] InvCharlist = Path.GetInvalidPathChars();
                        foreach (char c in InvCharlist)
                        {
                            m_DestinationFolderPath = m_DestinationFolderPath.Replace(c, '_');
                        }

                    // Example: '\box.nsf\Contacts' becomes 'box\Contacts' after trimming and
                    // removing the first '.nsf'.
                    string valdtfoldrname = p_objContact.FoldePath.Trim(new char[] { '\\' });
                    
                    int postn = valdtfoldrname.IndexOf(".nsf");
                   
                    if (!(postn == -1))
                    valdtfoldrname = valdtfoldrname.Remove(postn, 4);
                    
                    // foldrname is the first segment, 'box', with invalid file name characters
                    // replaced; consubFolderPath is the rest with its leading backslash,
                    // '\Contacts'. A path without a backslash throws and the contact is only
                    // logged.
                    foldrname = valdtfoldrname.Substring(0, valdtfoldrname.IndexOf("\\"));

                    char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                    foreach (char c in InvalidPathcharlist)
                    {
                        foldrname = foldrname.Replace(c, '_');
                    }
                    consubFolderPath = valdtfoldrname.Substring(valdtfoldrname.IndexOf("\\"));
                    // With RemoveEncryptionFlag the first segment becomes the mailbox file name,
                    // e.g. 'user'.
                    if (FilterControl.RemoveEncryptionFlag)
                    {
                        int remove_n = f_MailboxFileName.Length;
                        consubFolderPath = valdtfoldrname.Substring(valdtfoldrname.IndexOf("\\"));
                        foldrname = f_MailboxFileName;
                        valdtfoldrname = f_MailboxFileName + consubFolderPath;
                    }

                    string subfolPath = consubFolderPath.Trim(new char[] { '\\' });

                    // Hierarchical layout gives <run folder>\box\Contacts; flat layout gives <run
                    // folder>\box.
                    string contactFolderPath = m_ContactDestinationPath + "\\" + foldrname + "\\" + subfolPath;
                    if (!FilterControl.MaintainHierarchy)
                    {
                        contactFolderPath = m_ContactDestinationPath + "\\" + foldrname;
                    }

                    // CreateDataTable must run first: it builds the fresh objContactsTable that
                    // CreateVcard fills, one table per contact.
                    CreateDataTable();
                    CreateVcard(p_objContact, contactFolderPath, p_objContact);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ContactFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// *To create PDF of Contact
        /// </summary>
        /// <param name="p_objContact"></param>
        public void CreatePDFForContact(TORTEZA.SysMessagingItems.ContactItem p_objContact)
        {
            // Derives the destination folder as the vCard branch of ContactFound does, but queues
            // the contact to m_ObjWriter as an A4 landscape PDF; the file name comes from the
            // contact's own names, not from f_NamingConv.
            try
            {
                bool dskflwchk = false;
                string valdtfoldrname = null;
                string fname = null;
                string ComplefoldrPath = p_objContact.FoldePath;
                CreateParams p_objwriterPDFStructure = new CreateParams();
              
                
                        // Trimming and removal of the first '.nsf' turn '\box.nsf\Contacts' into
                        // 'box\Contacts'.
                        valdtfoldrname = p_objContact.FoldePath.Trim(new char[] { '\\' });
                        // Rewrites the shared m_DestinationFolderPath itself, not a copy.
                        char[] InvCharlist = Path.GetInvalidPathChars();
                        foreach (char c in InvCharlist)
                        {
                            m_DestinationFolderPath = m_DestinationFolderPath.Replace(c, '_');
                        }
                        int postn = valdtfoldrname.IndexOf(".nsf");
                        if (!(postn == -1))
                            valdtfoldrname = valdtfoldrname.Remove(postn, 4);

                        // In the example fname is 'box' and ComplefoldrPath '\Contacts'; without a
                        // backslash Substring throws and the contact is only logged.
                        fname = valdtfoldrname.Substring(0, valdtfoldrname.IndexOf("\\"));
                        
                        char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                        foreach (char c in InvalidPathcharlist)
                        {
                            fname = fname.Replace(c, '_');
                        }

                        ComplefoldrPath = valdtfoldrname.Substring(valdtfoldrname.IndexOf("\\"));
                        if (FilterControl.RemoveEncryptionFlag)
                        {

                            int remove_n = f_MailboxFileName.Length;
                            ComplefoldrPath = valdtfoldrname.Substring(valdtfoldrname.IndexOf("\\"));
                            fname = f_MailboxFileName;
                            valdtfoldrname = f_MailboxFileName + ComplefoldrPath;
                        }
                     
                string subfolPath = ComplefoldrPath.Trim(new char[] { '\\' });
                // Hierarchical layout gives <run folder>\box\Contacts; flat layout gives <run
                // folder>\box.
                string l_Destination = m_DestinationFolderPath + "\\" + fname + "\\" + subfolPath;
                if (!FilterControl.MaintainHierarchy)
                {
                    l_Destination = m_DestinationFolderPath + "\\" + fname;
                }

                p_objwriterPDFStructure.TempStorageFolderPath = f_EmlPath;
                
                m_ObjWriterCreateParamContact = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = p_objContact;
                p_objwriterPDFStructure.DestinationFolderPath = l_Destination;

                // File name: FullName when non-empty, otherwise FirstName, and 'No Subject' when
                // FirstName is the empty string.
                if (!string.IsNullOrEmpty(p_objContact.FullName))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objContact.FullName;
                    if (p_objwriterPDFStructure.DestinationFileNameWithoutExtension == "")
                    {
                        p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objContact.FirstName;
                    }
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objContact.FirstName;
                    if (p_objwriterPDFStructure.DestinationFileNameWithoutExtension == "")
                    {
                        p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                    }
                }

                // Same header flags and page settings as the other PDF exports.
                p_objwriterPDFStructure.HtmlContent = p_objContact.Body;
                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.ShowSender = true;
                p_objwriterPDFStructure.ShowSubject = true;


                TORTEZA.Writer.SysWriterCommon.PDFSettings objPageSettings = new PDFSettings();

                objPageSettings.Top_Margin = "2.0";
                objPageSettings.Left_Margin = "2.0";
                objPageSettings.Bottom_Margin = "2.0";
                objPageSettings.Right_Margin = "2.0";
                objPageSettings.Paper_Size = "A4";
                objPageSettings.Paper_Orientation = "Landscape";
                if (FilterControl.InternetHeader)
                {
                    objPageSettings.MIMEView = true;
                }
                p_objwriterPDFStructure.pdfPageDetails = objPageSettings;

                    
                    // A null writer or a false AddItem result writes a failure row with the
                    // cleaned folder path and the chosen file name.
                    if (m_ObjWriter != null)
                    {
                        dskflwchk = m_ObjWriter.AddItem(m_objFolder, m_ObjWriterCreateParamContact);
                    }
                    if (!dskflwchk)
                    {
                        FailureReport(valdtfoldrname, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, l_Destination);
                    }
                    
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CreatePDFForContact() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// *To fill the contact datatable and write the vcf file
        /// </summary>
        /// <param name="p_objContact"></param>
        /// <param name="p_fullPath"></param>
        /// <param name="p_objectContact"></param>
        public void CreateVcard(TORTEZA.SysMessagingItems.ContactItem p_objContact, string p_fullPath, TORTEZA.SysMessagingItems.ContactItem p_objectContact)
        {
            // Copies the contact's non-empty fields into a single row of objContactsTable, under
            // the column names WriteContactentry reads, then writes it through WriteContactentry
            // and clears the table. Fields left unset stay DBNull, whose ToString() is the empty
            // string WriteContactentry treats as absent.
            string l_sVCardName = "UnknownName";
            string l_sNamewithDot = null;
            try
            {
                #region Clear Datatable
                // Clears any row left from an earlier call; objContactsTable must already exist,
                // which ContactFound ensures by calling CreateDataTable first.
                if (objContactsTable.Rows != null && objContactsTable.Rows.Count > 0)
                    objContactsTable.Rows.Clear();
                #endregion

                // Every column made by CreateDataTable is a string column, so the values stored
                // below are held as text.
                DataRow dRow = objContactsTable.NewRow();

                #region set values to Datarow

                if (!String.IsNullOrEmpty(p_objContact.FullName))
                {
                    dRow["Name"] = p_objContact.FullName;
                }
                if (!String.IsNullOrEmpty(p_objContact.FirstName))
                {
                    dRow["First Name"] = p_objContact.FirstName;
                }
                if (!String.IsNullOrEmpty(p_objContact.MiddleName))
                {
                    dRow["Middle Name"] = p_objContact.MiddleName;
                }
                if (!String.IsNullOrEmpty(p_objContact.LastName))
                {
                    dRow["Last Name"] = p_objContact.LastName;
                }
            
                if (!String.IsNullOrEmpty(p_objContact.Categories))
                {
                    dRow["Categories"] = p_objContact.Categories;
                }

                #region Gender

                // Gender, Anniversary and Birthday are assigned without an emptiness check.
                dRow["Gender"] = p_objContact.Gender;

                #endregion


                if (!String.IsNullOrEmpty(p_objContact.Title))
                {
                    if (String.IsNullOrEmpty(dRow["Title"].ToString()))
                    {
                        dRow["Title"] = p_objContact.Title;
                    }
                    else
                    {
                        dRow["Title"] = dRow["Title"] + ";" + p_objContact.Title;
                    }
                }
                if (!String.IsNullOrEmpty(p_objContact.Suffix))
                {
                    dRow["Suffix"] = p_objContact.Suffix;
                }
                if (!String.IsNullOrEmpty(p_objContact.Location))
                {
                    dRow["Location"] = p_objContact.Location;
                }
                if (!String.IsNullOrEmpty(p_objContact.Profession))
                {
                    dRow["Profession"] = p_objContact.Profession;
                }
                if (!string.IsNullOrEmpty(p_objContact.OfficeLocation))
                {
                    dRow["Office"] = p_objContact.OfficeLocation;
                }
                if (!String.IsNullOrEmpty(p_objContact.CompanyName))
                {
                    dRow["Company"] = p_objContact.CompanyName;
                }
                if (!String.IsNullOrEmpty(p_objContact.JobTitle))
                {
                    dRow["Job Title"] = p_objContact.JobTitle;
                }
                if (!String.IsNullOrEmpty(p_objContact.Department))
                {
                    dRow["Department"] = p_objContact.Department;
                }
                // Email1 goes to 'Mail Address', Email2 to 'Email Address1' and Email3 to 'Email
                // Address2'; WriteContactentry writes all three as EMAIL lines.
                if (!String.IsNullOrEmpty(p_objContact.Email1Address))
                {
                    dRow["Mail Address"] = p_objContact.Email1Address;
                }
                if (!String.IsNullOrEmpty(p_objContact.IMAddress))
                {
                    dRow["IM Address"] = p_objContact.IMAddress;
                }
                if (!string.IsNullOrEmpty(p_objContact.Email2Address))
                {
                    dRow["Email Address1"] = p_objContact.Email2Address;
                }
                if ((!string.IsNullOrEmpty(p_objContact.Email3Address)))
                {
                    dRow["Email Address2"] = p_objContact.Email3Address;
                }
                if (!string.IsNullOrEmpty(p_objContact.BusinessTelephoneNumber))
                {
                    dRow["Business Phone"] = p_objContact.BusinessTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.HomeTelephoneNumber))
                {
                    dRow["Home Phone"] = p_objContact.HomeTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.MobileTelephoneNumber))
                {
                    dRow["Mobile Phone"] = p_objContact.MobileTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.BusinessFaxNumber))
                {
                    dRow["Business Fax"] = p_objContact.BusinessFaxNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.HomeFaxNumber))
                {
                    dRow["Home Fax"] = p_objContact.HomeFaxNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.PagerNumber))
                {
                    dRow["Pager"] = p_objContact.PagerNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.OtherTelephoneNumber))
                {
                    dRow["Other Phone"] = p_objContact.OtherTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.OtherFaxNumber))
                {
                    dRow["Other Fax"] = p_objContact.OtherFaxNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.BusinessAddress))
                {
                    dRow["Business Address"] = p_objContact.BusinessAddress;
                }
                if (!string.IsNullOrEmpty(p_objContact.AssistantTelephoneNumber))
                { 
                    dRow["Assistant Phone"] = p_objContact.AssistantTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.CallbackTelephoneNumber))
                { 
                    dRow["Callback Phone"] = p_objContact.CallbackTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.CarTelephoneNumber))
                { 
                    dRow["Car Phone"] = p_objContact.CarTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.CompanyMainTelephoneNumber))
                { 
                    dRow["Company Phone"] = p_objContact.CompanyMainTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.ISDNNumber))
                {
                    dRow["ISDN Phone"] = p_objContact.ISDNNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.PrimaryTelephoneNumber))
                {
                    dRow["Primary Phone"] = p_objContact.PrimaryTelephoneNumber;
                }

                if (!string.IsNullOrEmpty(p_objContact.RadioTelephoneNumber))
                { 
                    dRow["Radio Phone"] = p_objContact.RadioTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.TTYTDDTelephoneNumber))
                { 
                    dRow["TTY_TDD Phone"] = p_objContact.TTYTDDTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(p_objContact.TelexNumber))
                {
                    dRow["Telex Phone"] = p_objContact.TelexNumber;
                }
                #region Anniversary

                dRow["Anniversary"] = p_objContact.Anniversary;

                #endregion
                if (!String.IsNullOrEmpty(p_objContact.NickName))
                {
                    dRow["Nickname"] = p_objContact.NickName;
                }

                if (!String.IsNullOrEmpty(p_objContact.Body))
                {
                    dRow["Notes"] = p_objContact.Body;
                }

                #region Birthday

                dRow["Birthday"] = p_objContact.Birthday;

                #endregion
                if (!String.IsNullOrEmpty(p_objContact.PersonalHomePage))
                {
                    dRow["Personal Web Page"] = p_objContact.PersonalHomePage;
                }
                // When both are present, WebPage overwrites BusinessHomePage in 'Business Web
                // Page'.
                if (!String.IsNullOrEmpty(p_objContact.BusinessHomePage))
                {
                    dRow["Business Web Page"] = p_objContact.BusinessHomePage;
                }
                if (!string.IsNullOrEmpty(p_objContact.WebPage))
                {
                    dRow["Business Web Page"] = p_objContact.WebPage;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddress))
                {
                    dRow["Business Address"] = p_objContact.BusinessAddress;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressStreet))
                {
                    dRow["Business Street"] = p_objContact.BusinessAddressStreet;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressState))
                {
                    dRow["Business State"] = p_objContact.BusinessAddressState;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressCity))
                {
                    dRow["Business City"] = p_objContact.BusinessAddressCity;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressCountry))
                {
                    dRow["Business Country/Region"] = p_objContact.BusinessAddressCountry;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressPostalCode))
                {
                    dRow["Business Postal Code"] = p_objContact.BusinessAddressPostalCode;
                }
                if (!String.IsNullOrEmpty(p_objContact.BusinessAddressPostOfficeBox))
                {
                    dRow["Business POBox"] = p_objContact.BusinessAddressPostOfficeBox;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddress))
                {
                    dRow["Home Address"] = p_objContact.HomeAddress;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressStreet))
                {
                    dRow["Home Street"] = p_objContact.HomeAddressStreet;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressState))
                {
                    dRow["Home State"] = p_objContact.HomeAddressState;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressCity))
                {
                    dRow["Home City"] = p_objContact.HomeAddressCity;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressCountry))
                {
                    dRow["Home Country/Region"] = p_objContact.HomeAddressCountry;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressPostalCode))
                {
                    dRow["Home Postal Code"] = p_objContact.HomeAddressPostalCode;
                }
                if (!String.IsNullOrEmpty(p_objContact.HomeAddressPostOfficeBox))
                {
                    dRow["Home POBox"] = p_objContact.HomeAddressPostOfficeBox;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressStreet))
                {
                    dRow["Other Street"] = p_objContact.OtherAddressStreet;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressState))
                {
                    dRow["Other State"]= p_objContact.OtherAddressState;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressCity))
                {
                    dRow["Other City"] = p_objContact.OtherAddressCity;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressCountry))
                {
                    dRow["Other Country/Region"] = p_objContact.OtherAddressCountry;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressPostalCode))
                {
                    dRow["Other Postal Code"] = p_objContact.OtherAddressPostalCode;
                }
                if (!String.IsNullOrEmpty(p_objContact.OtherAddressPostOfficeBox))
                {
                    dRow["Other POBox"] = p_objContact.OtherAddressPostOfficeBox;
                }

                #region image

                // An attachment flagged AttachmentContactPhoto is read from its PathName and
                // stored Base64-encoded; with several flagged attachments the last one read wins.
                // A read error is logged and the contact is written without that photo.
                try
                {
                    if (p_objContact.Attachments != null)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment item in p_objContact.Attachments)
                        {
                            try
                            {
                                if (item.AttachmentContactPhoto == true)
                                {
                                    FileStream l_objfileStrem = new FileStream(item.PathName, FileMode.Open, FileAccess.Read);
                                    Byte[] bytes = new Byte[l_objfileStrem.Length];

                                    // Reads the file in one call into a buffer sized to the stream
                                    // length.
                                    Int64 l_Count = l_objfileStrem.Read(bytes, 0, (Int32)l_objfileStrem.Length);

                                    String converted = Convert.ToBase64String(bytes, 0, bytes.Length);
                                    dRow["ImageByteArray"] = converted;

                                    l_objfileStrem.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error("WritingManager class : CreataVcardimage() : " + ex.Message);
                                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("WritingManager class : CreataVcardimage() : " + ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                }
                #endregion
                try
                {
                    // Relationship fields have their own try block, so a failure here still lets
                    // the contact be written.
                    if (!string.IsNullOrEmpty(p_objContact.Spouse))
                    {
                        dRow["Spouse"] = p_objContact.Spouse;
                    }

                    if (!string.IsNullOrEmpty(p_objContact.AssistantName))
                    {
                        dRow["Assistant"] = p_objContact.AssistantName;
                    }


                    if (!string.IsNullOrEmpty(p_objContact.ManagerName))
                    {
                        dRow["Manager"] = p_objContact.ManagerName;
                    }

                    if (!string.IsNullOrEmpty(p_objContact.Children))
                    {
                        dRow["Children"] = p_objContact.Children;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("WritingManager class : WriteContactentry() : " + ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                }
                #endregion
                // The row is added, wrapped with the destination folder in a WriteContactentry
                // object, written as one .vcf file, and removed again so the table is empty for
                // the next contact.
                objContactsTable.Rows.Add(dRow);
                WriteContactentry objOnWriteContactEntry = new WriteContactentry(p_fullPath, objContactsTable);
                WriteContactentry(objOnWriteContactEntry, p_objectContact);
                objContactsTable.Rows.Clear();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : CreataVcard() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// *To write single vcf file
        /// </summary>
        /// <param name="p_objOnWriteContactEntry"></param>
        /// <param name="p_objectContact"></param>
        /// <returns></returns>
        public bool WriteContactentry(WriteContactentry p_objOnWriteContactEntry, TORTEZA.SysMessagingItems.ContactItem p_objectContact)
        {
            // Turns the table's rows into vCard 2.1 text and saves each through SaveSingleVCard;
            // it returns true after the first row, and CreateVcard supplies exactly one. The
            // destination directory is created before the try block, so an error there reaches
            // CreateVcard's catch.
            DataTable objMessageContactTable = p_objOnWriteContactEntry.m_ObjDTContact;
            string l_destPath = p_objOnWriteContactEntry.m_strDestPath;
            if (!Directory.Exists(l_destPath))
                Directory.CreateDirectory(l_destPath);
            string l_sVCardName = null;
            UnicodeEncoding objencode;
    
            try
            {
                #region Getting rows from contact datatable
                foreach (DataRow dRow in objMessageContactTable.Rows)
                {
                    l_sVCardName = "";
                    try
                    {
                        #region Begin Contact entry
                        // strVCardData is a field, so it is reset here before a new card is built.
                        if (!string.IsNullOrEmpty(strVCardData))
                        {
                            strVCardData = null;
                        }
                        strVCardData += "BEGIN:VCARD";
                        #endregion
                        // Every property is appended on a line of its own, preceded by
                        // Environment.NewLine.
                        strVCardData += Environment.NewLine + "VERSION:2.1";
                        #region N
                        // N is written when last, first or middle name is present, in the order
                        // Last;First;Middle;Title, e.g. 'LN;FN;;Dr' when the middle name is empty.
                        // Trailing NUL characters are trimmed from each part.
                        if (dRow["Last Name"].ToString() != "" || dRow["First Name"].ToString() != "" || dRow["Middle Name"].ToString() != "")
                        {   
                            strData = dRow["Last Name"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["First Name"].ToString().TrimEnd(new char[] { '\0' }) + ";"
                        + dRow["Middle Name"].ToString().TrimEnd(new char[] { '\0' });
                    
                            strData += ";" + dRow["Title"].ToString().TrimEnd(new char[] { '\0' });

                            // '=' becomes '_' because the line declares QUOTED-PRINTABLE encoding,
                            // in which '=' starts an escape sequence; the value itself is written
                            // as plain text.
                            if (strData.Contains("="))
                            {
                                strData = strData.Replace('=', '_');
                            }
                            #region To write first name,last name,middle name prefix titile
                            strVCardData += Environment.NewLine + "N;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region FN
                        // FN is the full name; it also becomes the name candidate l_sVCardName,
                        // which any e-mail address further down replaces.
                        if (dRow["Name"].ToString() != "")
                        {
                            objencode = new UnicodeEncoding();
                            strData = dRow["Name"].ToString().TrimEnd(new char[] { '\0' });
                            l_sVCardName = strData;
                            if (strData.Contains("="))
                            {
                                strData = strData.Replace('=', '_');
                                l_sVCardName = strData;
                            }
                            #region To write full name
                            strVCardData += Environment.NewLine + "FN;ENCODING=QUOTED-PRINTABLE:" + objencode.GetString(objencode.GetBytes(strData));
                            #endregion
                        }
                        #endregion
                        #region ADR
                        // Office is written as a plain ADR value.
                        if (dRow["Office"].ToString() != "")
                        {
                            strData = dRow["Office"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Office/Other source
                            strVCardData += Environment.NewLine + "ADR:" + strData;
                            #endregion
                        }
                        #endregion

                        #region GENDER
                        if (dRow["Gender"].ToString() != "")
                        {
                            strData = dRow["Gender"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Gender
                            strVCardData += Environment.NewLine + "X-WAB-GENDER:" + strData;
                            #endregion
                        }
                        #endregion

                        #region ROLE
                        if (dRow["Profession"].ToString() != "")
                        {
                            strData = dRow["Profession"].ToString().TrimEnd(new char[] { '\0' });
                            #region To Write Profession
                            strVCardData += Environment.NewLine + "ROLE:" + strData;
                            #endregion
                        }
                        #endregion
                        #region ORG
                        if (dRow["Company"].ToString() != "")
                        {
                            strData = dRow["Company"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Organization
                            strVCardData += Environment.NewLine + "ORG:" + strData;
                            #endregion
                        }
                        #endregion
                        #region TITLE
                        // Title, Suffix and Job Title each produce their own TITLE line, so a card
                        // can carry up to three.
                        if (dRow["Title"].ToString() != "")
                        {
                            strData = dRow["Title"].ToString().TrimEnd(new char[] { '\0' });
                            #region to write Title
                            strVCardData += Environment.NewLine + "TITLE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion
                        
                        #region SUFFIX
                        if (dRow["Suffix"].ToString() != "")
                        {
                            strData = dRow["Suffix"].ToString().TrimEnd(new char[] { '\0' });
                            #region to write Suffix
                            strVCardData += Environment.NewLine + "TITLE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region JOBTITLE
                        if (dRow["Job Title"].ToString() != "")
                        {
                            strData = dRow["Job Title"].ToString().TrimEnd(new char[] { '\0' });
                            #region to write Job Title
                            strVCardData += Environment.NewLine + "TITLE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region DEPARTMENT
                        // With a department present a second ORG line is written as
                        // 'Company;Department', e.g. 'Org;Sales', or ';Sales' when the company is
                        // empty.
                        if (dRow["Department"].ToString() != "")
                        {
                            strData = dRow["Company"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Department"].ToString().TrimEnd(new char[] { '\0' });
                            #region to write department
                            strVCardData += Environment.NewLine + "ORG;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL
                        // Phone and fax columns map one to one onto TEL or X-MS-TEL lines whose
                        // parameters name the kind of number.
                        if (dRow["Business Phone"].ToString() != "")
                        {
                            strData = dRow["Business Phone"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write worktelephone number
                            strVCardData += Environment.NewLine + "TEL;WORK;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;HOME;VOICE
                        if (dRow["Home Phone"].ToString() != "")
                        {
                            strData = dRow["Home Phone"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Home telephone number
                            strVCardData += Environment.NewLine + "TEL;HOME;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;HOME;FAX
                        if (dRow["Home Fax"].ToString() != "")
                        {

                            strData = dRow["Home Fax"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Home Fax
                            strVCardData += Environment.NewLine + "TEL;HOME;FAX;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;CELL;VOICE
                        if (dRow["Mobile Phone"].ToString() != "")
                        {
                            strData = dRow["Mobile Phone"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Mobile numeber
                            strVCardData += Environment.NewLine + "TEL;CELL;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;WORK;FAX
                        if (dRow["Business Fax"].ToString() != "")
                        {
                            strData = dRow["Business Fax"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Work Fax
                            strVCardData += Environment.NewLine + "TEL;WORK;FAX;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region PAGER
                        if (dRow["Pager"].ToString() != "")
                        {
                            strData = dRow["Pager"].ToString().TrimEnd(new char[] { '\0' });


                            #region To write Pager
                            strVCardData += Environment.NewLine + "TEL;PAGER;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;VOICE
                        if (dRow["Other Phone"].ToString() != "")
                        {
                            strData = dRow["Other Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write phone
                            strVCardData += Environment.NewLine + "TEL;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;FAX

                        if (dRow["Other Fax"].ToString() != "")
                        {
                            strData = dRow["Other Fax"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Fax number
                            strVCardData += Environment.NewLine + "TEL;FAX;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-TEL;VOICE;ASSISTANT
                        if (dRow["Assistant Phone"].ToString() != "")
                        {
                            strData = dRow["Assistant Phone"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Assistant Phone
                            strVCardData += Environment.NewLine + "X-MS-TEL;VOICE;ASSISTANT;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-TEL;VOICE;CALLBACK
                        if (dRow["Callback Phone"].ToString() != "")
                        {
                            strData = dRow["Callback Phone"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Callback Phone
                            strVCardData += Environment.NewLine + "X-MS-TEL;VOICE;CALLBACK;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;CAR;VOICE
                        if (dRow["Car Phone"].ToString() != "")
                        {
                            strData = dRow["Car Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Car number
                            strVCardData += Environment.NewLine + "TEL;CAR;VOICE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;ISDN
                        if (dRow["ISDN Phone"].ToString() != "")
                        {
                            strData = dRow["ISDN Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write ISDN Phone
                            strVCardData += Environment.NewLine + "TEL;ISDN;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region TEL;PREF
                        if (dRow["Primary Phone"].ToString() != "")
                        {
                            strData = dRow["Primary Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Primary phone
                            strVCardData += Environment.NewLine + "TEL;PREF;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-TEL;VOICE;RADIO
                        if (dRow["Radio Phone"].ToString() != "")
                        {
                            strData = dRow["Radio Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Radio Phone
                            strVCardData += Environment.NewLine + "X-MS-TEL;VOICE;RADIO;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-TEL;TTYTDD
                        if (dRow["TTY_TDD Phone"].ToString() != "")
                        {
                            strData = dRow["TTY_TDD Phone"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write TTY/TDD Phone
                            strVCardData += Environment.NewLine + "X-MS-TEL;TTYTDD;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region ADR;HOME

                        // Home address in vCard ADR order: PO box; extended part (left empty,
                        // hence ';;'); street; city; state; postal code; country. It is written
                        // when any part except the country is present.
                        if (dRow["Home POBox"].ToString() != "" || dRow["Home Street"].ToString() != "" || dRow["Home City"].ToString() != "" || dRow["Home State"].ToString() != "" || dRow["Home Postal Code"].ToString() != "")
                        {
                            strData = dRow["Home POBox"].ToString().TrimEnd(new char[] { '\0' }) + ";;" + dRow["Home Street"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                                            dRow["Home City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Home State"].ToString().TrimEnd(new char[] { '\0' })
                                           + ";" + dRow["Home Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Home Country/Region"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Home Address
                            strVCardData += Environment.NewLine + "ADR;HOME;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region ADR;WORK;PREF
                        // Business address, same layout; its own try block logs a failure and lets
                        // the rest of the card be built.
                        if (dRow["Business POBox"].ToString() != "" || dRow["Business Street"].ToString() != "" || dRow["Business City"].ToString() != "" || dRow["Business State"].ToString() != "" || dRow["Business Postal Code"].ToString() != "")
                        {
                            try
                            {
                                strData = dRow["Business POBox"].ToString().TrimEnd(new char[] { '\0' })+ ";;" +dRow["Business Street"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                                dRow["Business City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Business State"].ToString().TrimEnd(new char[] { '\0' })
                                + ";" + dRow["Business Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Business Country/Region"].ToString().TrimEnd(new char[] { '\0' });

                                #region To write Work Address
                                strVCardData += Environment.NewLine + "ADR;WORK;PREF;ENCODING=QUOTED-PRINTABLE:" + strData;
                                #endregion
                            }
                            catch(Exception ex)
                            { 
                                m_objLogFile.Error("WritingManager class : WriteContactentry() : " + ex.Message); 
                                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace); 
                            }
                        }
                        #endregion

                        #region ADR;POSTAL
                        // Other address, written as ADR;POSTAL; it is triggered by PO box, street,
                        // city, country or postal code, while the state alone does not trigger it.
                        if (dRow["Other POBox"].ToString() != "" || dRow["Other Street"].ToString() != "" || dRow["Other City"].ToString() != "" || dRow["Other Country/Region"].ToString() != "" || dRow["Other Postal Code"].ToString() != "")
                        {
                            strData = dRow["Other POBox"].ToString().TrimEnd(new char[] { '\0' })+ ";;"+ dRow["Other Street"].ToString().TrimEnd(new char[] { '\0' }) + ";"
                                                    + dRow["Other City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Other State"].ToString().TrimEnd(new char[] { '\0' })
                                                    + ";" + dRow["Other Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dRow["Other Country/Region"].ToString().TrimEnd(new char[] { '\0' });
                            #region To write Postal
                            strVCardData += Environment.NewLine + "ADR;POSTAL;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region URL;HOME
                        if (dRow["Personal Web Page"].ToString() != "")
                        {
                            strData = dRow["Personal Web Page"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write URL Home
                            strVCardData += Environment.NewLine + "URL;HOME;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region URL;WORK
                        if (dRow["Business Web Page"].ToString() != "")
                        {
                            strData = dRow["Business Web Page"].ToString().TrimEnd(new char[] { '\0' });

                            #region to write URL:WORK
                            strVCardData += Environment.NewLine + "URL;WORK;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region URL;WORK
                        if (dRow["Web Page"].ToString() != "")
                        {
                            strData = dRow["Web Page"].ToString().TrimEnd(new char[] { '\0' });

                            #region to write URL:WORK
                            strVCardData += Environment.NewLine + "URL;WORK;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region EMAIL;PREF;INTERNET
                        // Each non-empty e-mail address also replaces l_sVCardName, so the last
                        // address present becomes the name passed to SaveSingleVCard.
                        if (dRow["Mail Address"].ToString() != "")
                        {
                            strData = dRow["Mail Address"].ToString().TrimEnd(new char[] { '\0' });

                                l_sVCardName = dRow["Mail Address"].ToString();
                                if (strData.Contains("="))
                                {
                                    strData = strData.Replace('=', '_');
                                    l_sVCardName = strData;
                                }

                            #region EMAIL
                            strVCardData += Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region EMAIL;Address1
                        if (dRow["Email Address1"].ToString() != "")
                        {
                            strData = dRow["Email Address1"].ToString().TrimEnd(new char[] { '\0' });

                            l_sVCardName = dRow["Email Address1"].ToString();
                            if (strData.Contains("="))
                            {
                                strData = strData.Replace('=', '_');
                                l_sVCardName = strData;
                            }

                            #region EMAIL
                            strVCardData += Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region EMAIL;Address2
                        if (dRow["Email Address2"].ToString() != "")
                        {
                            strData = dRow["Email Address2"].ToString().TrimEnd(new char[] { '\0' });

                            l_sVCardName = dRow["Email Address2"].ToString();
                            if (strData.Contains("="))
                            {
                                strData = strData.Replace('=', '_');
                                l_sVCardName = strData;
                            }
                            #region EMAIL
                            strVCardData += Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-IMADDRESS
                        if (dRow["IM Address"].ToString() != "")
                        {
                            strData = dRow["IM Address"].ToString().TrimEnd(new char[] { '\0' });

                            #region To Write IM Address
                            strVCardData += Environment.NewLine + "X-MS-IMADDRESS:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-SPOUSE
                        if (dRow["Spouse"].ToString() != "")
                        {
                            strData = dRow["Spouse"].ToString().TrimEnd(new char[] { '\0' });


                            #region To write Spouse Name
                            strVCardData += Environment.NewLine + "X-MS-SPOUSE;N:" + strData;
                            #endregion
                        }
                        #endregion


                        #region X-MS-ASSISTANT
                        if (dRow["Assistant"].ToString() != "")
                        {
                            strData = dRow["Assistant"].ToString().TrimEnd(new char[] { '\0' });

                            #region To Write Assistant
                            strVCardData += Environment.NewLine + "X-MS-ASSISTANT;N:" + strData;
                            #endregion
                        }
                        #endregion

                        #region X-MS-MANAGER
                        if (dRow["Manager"].ToString() != "")
                        {
                            strData = dRow["Manager"].ToString().TrimEnd(new char[] { '\0' });

                            #region To Write Manager Name
                            strVCardData += Environment.NewLine + "X-MS-MANAGER;N:" + strData;
                            #endregion
                        }
                        #endregion

                        #region BDAY
                        // BDAY is written year-month-day with the month padded to two digits and
                        // the day unpadded, so month 3 and day 7 end in '-03-7'; a value that does
                        // not convert to a date is logged and the line left out.
                        if (dRow["Birthday"].ToString() != "")
                        {
                            try
                            {
                                DateTime dt = Convert.ToDateTime(dRow["Birthday"]);

                                strVCardData += Environment.NewLine + "BDAY:" + dt.Year + "-"
                                                                                   + (dt.Month.ToString().Length == 2 ? dt.Month + "" : "0" + dt.Month)
                                                    + "-" + dt.Day;
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error("WritingManager class : WriteContactentry() : " + ex.Message);
                                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                            }
                        }
                        #endregion
                        #region X-MS-ANNIVERSARY
                        // Anniversary uses the same format and rules as BDAY.
                        if (dRow["Anniversary"].ToString() != "")
                        {
                            try
                            {
                                DateTime dt = Convert.ToDateTime(dRow["Anniversary"]);

                                strVCardData += Environment.NewLine + "X-MS-ANNIVERSARY:" + dt.Year + "-"
                                                                                   + (dt.Month.ToString().Length == 2 ? dt.Month + "" : "0" + dt.Month)
                                                    + "-" + dt.Day;
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error("WritingManager class : WriteContactentry() : " + ex.Message);
                                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                            }
                        }
                        #endregion

                        #region NOTE
                        // Line breaks in notes become spaces so the NOTE property stays on a
                        // single line.
                        if (dRow["Notes"].ToString() != "")
                        {
                            strData = dRow["Notes"].ToString().TrimEnd(new char[] { '\0' });
                            strData = strData.Replace(Environment.NewLine, " ");
                            strData = strData.Replace("\n", " ");
                            #region to write notes
                            strVCardData += Environment.NewLine + "NOTE;ENCODING=QUOTED-PRINTABLE:" + strData;
                            #endregion
                        }
                        #endregion

                        #region NickName

                        if (dRow["Nickname"].ToString() != "")
                        {
                            strData = dRow["Nickname"].ToString().TrimEnd(new char[] { '\0' });

                            #region To write Nickname
                            strVCardData += Environment.NewLine + "NICKNAME:" + strData;
                            #endregion

                        }
                        #endregion

                        #region photo
                        // The photo is the Base64 text stored by CreateVcard, labelled JPEG
                        // whatever the source format.
                        if (dRow["ImageByteArray"].ToString() != "")
                        {
                            strData = dRow["ImageByteArray"].ToString();
                            strVCardData += Environment.NewLine + "PHOTO;ENCODING=BASE64;TYPE=JPEG:" + strData;
                        }
                        #endregion


                        // Two empty lines and then END:VCARD close the card, followed by a final
                        // line break.
                        strVCardData += Environment.NewLine;
                        strVCardData += Environment.NewLine;

                        #region End Contact entry
                        strVCardData += Environment.NewLine + "END:VCARD";
                        #endregion

                        strVCardData += Environment.NewLine;
                    }
                    catch (Exception ex)
                    {
                        string sfname = "";
                        string email = "";
                        try
                        {
                            if (dRow["Name"] != null)
                                sfname = dRow["Name"].ToString();
                            if (dRow["Mail Address"] != null)
                                email = dRow["Mail Address"].ToString();
                        }
                        catch (Exception e)
                        {
                            m_objLogFile.Error("WritingManager class : WriteContactentry() : " + e.Message);
                            m_objLogFile.Error("Stack Strace :: " + e.StackTrace);
                        }
                    }
                    // Also reached after a failure part-way through the card, in which case the
                    // partial text in strVCardData is saved. With no name or address found the
                    // name passed on is 'UnknownName'.
                    if (string.IsNullOrEmpty(l_sVCardName))
                    {
                        l_sVCardName = "UnknownName";
                    }
                    SaveSingleVCard(l_destPath, strVCardData, l_sVCardName,p_objectContact);
                    return true;
                }
                #endregion

            }
            catch (System.Exception Excp)
            {
                m_objLogFile.Error("WritingManager class : CreateDataTable() : " + Excp.Message);
                m_objLogFile.Error("Stack Strace :: " + Excp.StackTrace);
            }
            // Reached only when the table has no rows.
            percentage = 100;
            return true;
        }


        /// <summary>
        /// *To write single vcf file
        /// </summary>
        /// <param name="p_DestPath"></param>
        /// <param name="p_strVCardData"></param>
        /// <param name="p_sVCardName"></param>
        /// <param name="p_objectContact"></param>
        public void SaveSingleVCard(string p_DestPath, string p_strVCardData, string p_sVCardName, TORTEZA.SysMessagingItems.ContactItem p_objectContact)
        {
            try
            {
                #region To get Destination vcf file path
                string tempPath = null;
                string invalidvcFileName = p_sVCardName;
                // The path comes from the contact: FullName with invalid file name characters
                // replaced by '_'; if that is empty, FirstName, where an empty FirstName is
                // replaced by 'No Subject' on the contact object itself.
                string fName = p_objectContact.FullName ?? string.Empty;
                char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    fName = fName.Replace(c, '_');
                }

                if (!string.IsNullOrEmpty(fName))
                {
                    tempPath = p_DestPath + "\\" + fName + ".vcf";
                }
                else
                {
                    if (p_objectContact.FirstName == "")
                    {
                        p_objectContact.FirstName = "No Subject";
                    }
                        tempPath = p_DestPath + "\\" + p_objectContact.FirstName + ".vcf";
                }

               string getFileName = Path.GetFileName(tempPath);

                // Clashes get a numbered suffix built from the first name tried: 'Name.vcf', then
                // 'Name(1).vcf', 'Name(2).vcf', ... until a free one is found; CntFile restarts at
                // 0 for each contact.
                CntFile = 0;
                while (File.Exists(tempPath))
                {
                    string filename = Path.GetFileNameWithoutExtension(getFileName);
                    string giveFileName = string.Format("{0}({1})", filename, ++CntFile);
                    tempPath = p_DestPath + "\\" + giveFileName + ".vcf";
                }
                #endregion
                try
                {
                    #region writting stream into file
                    // The bytes come from Encoding.Default, the system's default code page;
                    // BinaryWriter.Write(byte[]) writes them unchanged, so the ASCII encoding
                    // given to the writer has no effect on them.
                    System.IO.FileStream fs = System.IO.File.Create(tempPath);
                    System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs, System.Text.Encoding.ASCII);
                    w.Write(System.Text.Encoding.Default.GetBytes(p_strVCardData));
                    #endregion
                    if (!(File.Exists(tempPath)))
                    {
                        string strtempPath=Path.GetFileNameWithoutExtension(tempPath);
                        FailureReport(p_objectContact.FoldePath, strtempPath, tempPath);
                    }
                    // The contact count and event are raised before the writer and stream are
                    // closed.
                    m_ContactCnt++;
                    TORTEZA.Writer.ItemInfo l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                    l_objItemInfo.Type = TORTEZA.Writer.ItemType.Contact;
                    if (eve_UpdateCount != null)
                        eve_UpdateCount(l_objItemInfo, (m_ContactCnt),m_MailBoxName);

                    w.Close(); fs.Close();
                }
                catch (System.Exception Ex)
                {
                    m_objLogFile.Error("WritingManager class : SaveSingleVCard() : " + Ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + Ex.StackTrace);
                }
            }
            catch (Exception ex)
            {

                m_objLogFile.Error("WritingManager class : SaveSingleVCard() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// *To Create Datatable for vcf
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDataTable()
        {
            // Builds a new table on every call and replaces objContactsTable. The column names are
            // the keys CreateVcard and WriteContactentry use, and indexing a row with a name not
            // added here throws ArgumentException; Columns.Add(name) creates string columns.
            objContactsTable = new DataTable();
            try
            {
                objContactsTable.Columns.Add("Last Name");
                objContactsTable.Columns.Add("Middle Name");
                objContactsTable.Columns.Add("First Name");
                objContactsTable.Columns.Add("Name");
                objContactsTable.Columns.Add("Gender");
                objContactsTable.Columns.Add("Company");
                objContactsTable.Columns.Add("Department");
                objContactsTable.Columns.Add("Job Title");
                objContactsTable.Columns.Add("Web Page");
                objContactsTable.Columns.Add("Business Address");
                objContactsTable.Columns.Add("Home Address");
                objContactsTable.Columns.Add("Location");
                objContactsTable.Columns.Add("Business Phone");
                objContactsTable.Columns.Add("Home Phone");
                objContactsTable.Columns.Add("Home Fax");
                objContactsTable.Columns.Add("Mobile Phone");
                objContactsTable.Columns.Add("Office");
                objContactsTable.Columns.Add("Profession");
                objContactsTable.Columns.Add("Business Fax");
                objContactsTable.Columns.Add("Home POBox");
                objContactsTable.Columns.Add("Business POBox");
                objContactsTable.Columns.Add("Home Street");
                objContactsTable.Columns.Add("Home City");
                objContactsTable.Columns.Add("Home State");
                objContactsTable.Columns.Add("Title");

                objContactsTable.Columns.Add("Suffix");
                objContactsTable.Columns.Add("Spouse");
                objContactsTable.Columns.Add("Assistant");
                objContactsTable.Columns.Add("Manager");
                objContactsTable.Columns.Add("Children");

                objContactsTable.Columns.Add("Email Address1");
                objContactsTable.Columns.Add("Email Address2");
                objContactsTable.Columns.Add("Home Country/Region");
                objContactsTable.Columns.Add("Home Postal Code");
                objContactsTable.Columns.Add("Business Street");
                objContactsTable.Columns.Add("Business City");
                objContactsTable.Columns.Add("Business State");
                objContactsTable.Columns.Add("Business Postal Code");
                objContactsTable.Columns.Add("Office Location");
                objContactsTable.Columns.Add("Business Country/Region");
                objContactsTable.Columns.Add("Personal Web Page");
                objContactsTable.Columns.Add("Business Web Page");
                objContactsTable.Columns.Add("Mail Address");
                objContactsTable.Columns.Add("Alternate Emails");
                objContactsTable.Columns.Add("Other POBox");
                objContactsTable.Columns.Add("Other Street");
                objContactsTable.Columns.Add("Other City");
                objContactsTable.Columns.Add("Other State");
                objContactsTable.Columns.Add("Other Country/Region");
                objContactsTable.Columns.Add("Other Postal Code");
                objContactsTable.Columns.Add("Birthday");
                objContactsTable.Columns.Add("Notes");
                objContactsTable.Columns.Add("Nickname");
                objContactsTable.Columns.Add("Pager");
                objContactsTable.Columns.Add("IM Address");

                objContactsTable.Columns.Add("Groups");

                objContactsTable.Columns.Add("RelationType");
                objContactsTable.Columns.Add("RelationWith");

                objContactsTable.Columns.Add("Categories");
                objContactsTable.Columns.Add("Other Phone");
                objContactsTable.Columns.Add("Other Fax");

                objContactsTable.Columns.Add("Assistant Phone");
                objContactsTable.Columns.Add("Callback Phone");
                objContactsTable.Columns.Add("Car Phone");
                objContactsTable.Columns.Add("Company Phone");
                objContactsTable.Columns.Add("ISDN Phone");
                objContactsTable.Columns.Add("Primary Phone");
                objContactsTable.Columns.Add("Radio Phone");
                objContactsTable.Columns.Add("TTY_TDD Phone");
                objContactsTable.Columns.Add("Telex Phone");
                objContactsTable.Columns.Add("Anniversary");

                
                objContactsTable.Columns.Add("ImageByteArray");
            }
            catch (System.Exception e)
            {
                m_objLogFile.Error("WritingManager class : CreateDataTable() : " + e.Message);
                m_objLogFile.Error("Stack Strace :: " + e.StackTrace);
            }
            return objContactsTable;
        }

        /// <summary>
        /// *To create Task directory
        /// </summary>
        /// <param name="p_DestFolderPath"></param>
        /// <param name="p_SourcePath"></param>
        /// <param name="p_objTask"></param>
        public void TaskFound(string p_DestFolderPath, string p_SourcePath, TORTEZA.SysMessagingItems.TaskItem p_objTask, string p_FolderPath)
        {
            // Tasks always go to m_ObjWriter as A4 landscape PDF jobs, whatever export format is
            // chosen. The destination is <run folder>\<first segment>\<rest of path> with the
            // hierarchy kept, otherwise <run folder>\<first segment>.
            try
            {
                string TempValue = null;
                // Sets f_NamingConv, which becomes the PDF file name below.
                SelectNamingConvention(p_objTask,"Task");
                m_TempFolderPath = p_objTask.FolderPath;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                string consubFolderPath = null;
                bool dskflwchk = false;

                CreateParams p_objwriterPDFStructure = new CreateParams();
                string trimpath = p_objTask.FolderPath.Trim(new char[] { '\\' });
                // Rewrites the shared m_DestinationFolderPath in place.
                char[] InvCharlist = Path.GetInvalidPathChars();
                foreach (char c in InvCharlist)
                {
                    m_DestinationFolderPath = m_DestinationFolderPath.Replace(c, '_');
                }
                int postn = trimpath.IndexOf(".nsf");
                if (!(postn == -1))
                    trimpath = trimpath.Remove(postn, 4);
                TempValue = trimpath.Substring(0, trimpath.IndexOf("\\"));

                char[] InvalidPathcharlist = Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    TempValue = TempValue.Replace(c, '_');
                }
                consubFolderPath = trimpath.Substring(trimpath.IndexOf("\\"));
                // f_FolderPath keeps the path from before the RemoveEncryptionFlag rewrite;
                // failure rows use it.
                f_FolderPath = trimpath;

                if (FilterControl.RemoveEncryptionFlag)
                {
                    int remove_n = f_MailboxFileName.Length;
                    consubFolderPath = trimpath.Substring(trimpath.IndexOf("\\"));
                    trimpath = f_MailboxFileName + consubFolderPath;
                    TempValue = f_MailboxFileName;
                }
                string tempPath1 = consubFolderPath;
                tempPath1 = tempPath1.Trim(new char[] { '\\' });
                string validFolderPath = RemoveSpecialChars(tempPath1);
                if (validFolderPath.Contains("($") && validFolderPath.Contains(")"))
                {
                    validFolderPath = validFolderPath.Replace("($", "");
                    validFolderPath = validFolderPath.Replace(")", "");
                }          
                
                string l_Dest = m_DestinationFolderPath + "\\" + TempValue + "\\" + validFolderPath;

                if(!FilterControl.MaintainHierarchy)
                {
                l_Dest = m_DestinationFolderPath + "\\" + TempValue;
                }
                p_objwriterPDFStructure.TempStorageFolderPath = f_EmlPath;

                m_ObjWriterCreateParam = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = p_objTask;                   
                p_objwriterPDFStructure.DestinationFolderPath = l_Dest;

                // A null, empty or single-space f_NamingConv becomes 'No Subject'; invalid file
                // name characters in the chosen name are then replaced by '_'.
                if (!string.IsNullOrEmpty(f_NamingConv))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = f_NamingConv;
                    if (f_NamingConv == " ")
                    {
                        p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                    }
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                }
                InvalidPathcharlist = Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objwriterPDFStructure.DestinationFileNameWithoutExtension.Replace(c, '_');
                }
                        
                p_objwriterPDFStructure.HtmlContent = p_objTask.Body;

                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.ShowSender = true;
                p_objwriterPDFStructure.ShowSubject = true;


                TORTEZA.Writer.SysWriterCommon.PDFSettings objPageSettings = new PDFSettings();

                objPageSettings.Top_Margin = "2.0";
                objPageSettings.Left_Margin = "2.0";
                objPageSettings.Bottom_Margin = "2.0";
                objPageSettings.Right_Margin = "2.0";
                objPageSettings.Paper_Size = "A4";
                objPageSettings.Paper_Orientation = "Landscape";
                if (FilterControl.InternetHeader)
                {
                    objPageSettings.MIMEView = true;
                }
                p_objwriterPDFStructure.pdfPageDetails = objPageSettings;

                    // A null writer or a false result writes a failure row.
                    if (m_ObjWriter != null)
                    {
                        dskflwchk = m_ObjWriter.AddItem(m_objFolder, m_ObjWriterCreateParam);
                    }
                    if (!dskflwchk)
                    {

                        FailureReport(f_FolderPath, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, l_Dest);
                    }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : TaskFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// *To Relplace InvalidCharacter
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string RemoveSpecialChars(string str)
        {
            // Replaces slash, asterisk, double quote, colon, bar, question mark and angle brackets
            // with '_' and keeps backslashes so path structure survives, e.g. 'Re: A/B?' becomes
            // 'Re_ A_B_'. A null argument throws on Contains, which is logged, and null is
            // returned.
            try
            {
                // Create  a string array and add the special characters you want to remove
                string[] chars = new string[] { "/", "*", "\"", ":", "|", "?", "<", ">" };
                //Iterate the number of times based on the String array length.
                for (int i = 0; i < chars.Length; i++)
                {
                    if (str.Contains(chars[i]))
                    {
                        str = str.Replace(chars[i], "_");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : RemoveSpecialChars() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return str;
        }

        /// <summary>
        /// *To create Journal directory
        /// </summary>
        /// <param name="p_DestFolderPath"></param>
        /// <param name="p_SourcePath"></param>
        /// <param name="p_objJournal"></param>
        public void JournalFound(string p_DestFolderPath, string p_SourcePath, TORTEZA.SysMessagingItems.JournalItem p_objJournal, string p_FolderPath)
        {
            // Journals, like tasks, always go to m_ObjWriter as PDF jobs; path and name rules
            // match TaskFound except for the 'All Documents' and 'All Entries' shortening below.
            try
            {
                string TempPath = null;
                string TempMailFolderpath = null;
                string foldervalue = null;
                
                m_TempFolderPath = p_objJournal.FolderPath;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                SelectNamingConvention(p_objJournal,"Journal");

                bool dskflwchk = false;

                CreateParams p_objwriterPDFStructure = new CreateParams();
                string trimpath = p_objJournal.FolderPath.Trim(new char[] { '\\' });
                // Rewrites the shared m_DestinationFolderPath in place.
                char[] InvCharlist = Path.GetInvalidPathChars();
                foreach (char c in InvCharlist)
                {
                      m_DestinationFolderPath = m_DestinationFolderPath.Replace(c, '_');
                }
                // The first '.nsf' is removed; foldervalue is the first segment and
                // TempMailFolderpath the rest with its leading backslash. A path without a
                // backslash makes Substring throw and the journal is only logged.
                int postn = trimpath.IndexOf(".nsf");
                if (!(postn == -1))
                    trimpath = trimpath.Remove(postn, 4);
                foldervalue = trimpath.Substring(0, trimpath.IndexOf("\\"));

                char[] InvalidPathcharlist = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    foldervalue = foldervalue.Replace(c, '_');
                }
                TempMailFolderpath = trimpath.Substring(trimpath.IndexOf("\\"));

                if (FilterControl.RemoveEncryptionFlag)
                {
                    int remove_n = f_MailboxFileName.Length;
                    TempMailFolderpath = trimpath.Substring(trimpath.IndexOf("\\"));
                    foldervalue = f_MailboxFileName;
                    trimpath = f_MailboxFileName + TempMailFolderpath;
                }
                TempPath = TempMailFolderpath.Trim(new char[] { '\\' });
                string fname = null;
                // When the sub-path contains 'All Documents' or 'All Entries' only its first three
                // characters are kept, so 'All Entries' becomes 'All' and 'Work\All Documents'
                // becomes 'Wor'; other sub-paths are used as they are, without RemoveSpecialChars.
                if (TempPath.Contains("All Documents") || TempPath.Contains("All Entries"))
                {
                    string newtemppath = TempPath.Remove(3, TempPath.Length - 3);
                    fname = RemoveSpecialChars(newtemppath);
                }
                else
                {
                    fname = TempPath;
                }

                // Hierarchical layout gives <run folder>\<first segment>\<sub-path>; flat layout
                // gives <run folder>\<first segment>.
                string l_Dest = m_DestinationFolderPath + "\\" + foldervalue + "\\" + fname;
                if (!FilterControl.MaintainHierarchy)
                {
                    l_Dest = m_DestinationFolderPath + "\\" + foldervalue;
                }

                p_objwriterPDFStructure.TempStorageFolderPath = f_EmlPath;
                
                m_ObjWriterCreateParamJrnal = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = p_objJournal;
                p_objwriterPDFStructure.DestinationFolderPath = l_Dest;

                // Null, empty or single-space names become 'No Subject', and invalid file name
                // characters are replaced afterwards.
                if (!string.IsNullOrEmpty(f_NamingConv))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = f_NamingConv;

                    if (f_NamingConv == " ")
                    {
                        p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                    }
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                }
                InvalidPathcharlist = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in InvalidPathcharlist)
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objwriterPDFStructure.DestinationFileNameWithoutExtension.Replace(c, '_');
                }
                       
                p_objwriterPDFStructure.HtmlContent = p_objJournal.Body;
                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.ShowSender = true;
                p_objwriterPDFStructure.ShowSubject = true;

                TORTEZA.Writer.SysWriterCommon.PDFSettings objPageSettings = new PDFSettings();

                objPageSettings.Top_Margin = "2.0";
                objPageSettings.Left_Margin = "2.0";
                objPageSettings.Bottom_Margin = "2.0";
                objPageSettings.Right_Margin = "2.0";
                objPageSettings.Paper_Size = "A4";
                objPageSettings.Paper_Orientation = "Landscape";
                if (FilterControl.InternetHeader)
                {
                    objPageSettings.MIMEView = true;
                }
                p_objwriterPDFStructure.pdfPageDetails = objPageSettings;

                
                // A null writer or a false AddItem result writes a failure row under trimpath,
                // which may hold the RemoveEncryptionFlag rewrite.
                if (m_ObjWriter != null)
                {
                    dskflwchk = m_ObjWriter.AddItem(m_objFolder, m_ObjWriterCreateParamJrnal);
                }
                if (!dskflwchk)
                {
                    FailureReport(trimpath, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, l_Dest);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : JournalFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets f_NamingConv from the item and FilterControl.NamingConventionIndex, with
        /// p_strItemType choosing the cast. The runtime type must equal the expected class exactly,
        /// so a subclass does not match; in that case, or for an unknown p_strItemType,
        /// f_NamingConv keeps the previous item's value. A null Subject gives 'No Subject' in every
        /// branch.
        /// </summary>
        public void SelectNamingConvention(object p_object, string p_strItemType)
        {
            try
            {
                string d;
                string m;
                string y;
                string h;
                string mt;
                string s;
               

                // Index meanings, with d, m and y as unpadded numbers: 0 Subject; 1 Subject+d/m/y;
                // 2 Sender+Subject+y/m/d; 3 d/m/y_Sender+Subject; 4 y/m/d_Sender+Subject; 5
                // m/d/y_Subject+Sender; 6 y/m/d_Subject; 7 sequence number; anything else 'No
                // Subject'. Non-mail items add a trailing '_' in cases 1 and 2.
                switch (p_strItemType)
                {
                #region Mail
                   case "Mail":
                        {
                            #region Switch Case
                        // Mail dates come from ReceivedDateTime; the other item types use
                        // ReceivedTime.
                        if (p_object.GetType() == typeof(TORTEZA.SysMessagingItems.Mail))
                        {
                            f_selectedIndex = FilterControl.NamingConventionIndex;
                            if (((TORTEZA.SysMessagingItems.Mail)p_object).Subject != null)
                            {
                                d = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Day.ToString();
                                m = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Month.ToString();
                                y = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Year.ToString();
                                h = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Hour.ToString();
                                mt = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Minute.ToString();
                                s = ((TORTEZA.SysMessagingItems.Mail)p_object).ReceivedDateTime.Second.ToString();
                                switch (f_selectedIndex)
                                {

                                    case 0:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_object).Subject;
                                            break;
                                        }
                                    case 1:
                                        {
                                            // The '/' separators are replaced with '_' later by
                                            // the invalid-file-name replacement in the mail
                                            // writing methods, so day 4 and month 11 appear as
                                            // '4_11_' followed by the year.
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_object).Subject + d + '/' + m + '/' + y;
                                            break;
                                        }
                                    case 2:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_object).SenderName + ((TORTEZA.SysMessagingItems.Mail)p_object).Subject + y + '/' + m + '/' + d;
                                            break;
                                        }
                                    case 3:
                                        {
                                            f_NamingConv = d + '/' + m + '/' + y + '_' + ((TORTEZA.SysMessagingItems.Mail)p_object).SenderName + ((TORTEZA.SysMessagingItems.Mail)p_object).Subject;
                                            break;
                                        }
                                    case 4:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.Mail)p_object).SenderName + ((TORTEZA.SysMessagingItems.Mail)p_object).Subject;
                                            break;
                                        }
                                    case 5:
                                        {
                                            f_NamingConv = m + '/' + d + '/' + y + '_' + ((TORTEZA.SysMessagingItems.Mail)p_object).Subject + ((TORTEZA.SysMessagingItems.Mail)p_object).SenderName;
                                            break;
                                        }
                                    case 6:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.Mail)p_object).Subject;
                                            break;
                                        }
                                    case 7:
                                        {
                                            // Mail with the hierarchy kept takes the per-folder
                                            // m_AutoIncrementcnt, post-incremented, so names run
                                            // '1', '2', ... and start again after
                                            // FolderCompletion; in the flat layout the run-wide
                                            // CommonCounterForAll supplies the number.
                                            if (FilterControl.MaintainHierarchy)
                                            {
                                                f_NamingConv = "" + m_AutoIncrementcnt++;
                                            }
                                            else
                                            {
                                                f_NamingConv = "" + CommonCounterForAll++;
                                            }
                                            f_selectedIndex++;
                                            break;
                                        }
                                    default:
                                        {
                                            f_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                f_NamingConv = "No Subject";
                            }
                        }
                            #endregion
                        break;
                    }
                #endregion
                #region Contact
                    case "Contact":
                        {
                            #region Switch Case
                        if (p_object.GetType() == typeof(TORTEZA.SysMessagingItems.ContactItem))
                        {
                            int selecteditem = FilterControl.NamingConventionIndex;
                            if (((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject != null)
                            {
                                d = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Day.ToString();
                                m = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Month.ToString();
                                y = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Year.ToString();
                                h = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Hour.ToString();
                                mt = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Minute.ToString();
                                s = ((TORTEZA.SysMessagingItems.ContactItem)p_object).ReceivedTime.Second.ToString();
                                switch (selecteditem)
                                {

                                    case 0:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject;
                                            break;
                                        }
                                    case 1:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject + d + '/' + m + '/' + y + '_';
                                            break;
                                        }
                                    case 2:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject + y + '/' + m + '/' + d + '_';
                                            break;
                                        }
                                    case 3:
                                        {
                                            f_NamingConv = d + '/' + m + '/' + y + '_' + ((TORTEZA.SysMessagingItems.ContactItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject;
                                            break;
                                        }
                                    case 4:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.ContactItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject;
                                            break;
                                        }
                                    case 5:
                                        {
                                            f_NamingConv = m + '/' + d + '/' + y + '_' + ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject + ((TORTEZA.SysMessagingItems.ContactItem)p_object).SenderName;
                                            break;
                                        }
                                    case 6:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.ContactItem)p_object).Subject;
                                            break;
                                        }
                                    case 7:
                                        {
                                            // For contacts m_AutoIncrementcnt advances in both
                                            // layouts, and in the flat layout its number is then
                                            // replaced by CommonCounterForAll's, so a flat run
                                            // still moves the per-folder counter, unlike the mail
                                            // case.
                                            f_NamingConv = "" + m_AutoIncrementcnt++;
                                            if (!FilterControl.MaintainHierarchy)
                                            {
                                                f_NamingConv = "" + CommonCounterForAll++;
                                            }
                                            selecteditem++;
                                            break;
                                        }
                                    default:
                                        {
                                            f_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                f_NamingConv = "No Subject";
                            }
                        }
                        break;
                            #endregion
                    }
                #endregion
                #region Calendar
                   case "Calendar":
                        {
                            #region Switch Case
                        if (p_object.GetType() == typeof(TORTEZA.SysMessagingItems.AppointmentItem))
                        {
                            int iselect = FilterControl.NamingConventionIndex;
                            if (((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject != null)
                            {
                                d = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Day.ToString();
                                m = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Month.ToString();
                                y = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Year.ToString();
                                h = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Hour.ToString();
                                mt = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Minute.ToString();
                                s = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).ReceivedTime.Second.ToString();
                                switch (iselect)
                                {

                                    case 0:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject;
                                            break;
                                        }
                                    case 1:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject + d + '/' + m + '/' + y + '_';
                                            break;
                                        }
                                    case 2:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject + y + '/' + m + '/' + d + '_';
                                            break;
                                        }
                                    case 3:
                                        {
                                            f_NamingConv = d + '/' + m + '/' + y + '_' + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject;
                                            break;
                                        }
                                    case 4:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject;
                                            break;
                                        }
                                    case 5:
                                        {
                                            f_NamingConv = m + '/' + d + '/' + y + '_' + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).SenderName;
                                            break;
                                        }
                                    case 6:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.AppointmentItem)p_object).Subject;
                                            break;
                                        }
                                    case 7:
                                        {
                                            // Appointments number the same way as contacts.
                                            f_NamingConv = "" + m_AutoIncrementcnt++;
                                            if (!FilterControl.MaintainHierarchy)
                                            {
                                                f_NamingConv = "" + CommonCounterForAll++;
                                            }
                                            iselect++;
                                            break;
                                        }
                                    default:
                                        {
                                            f_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                f_NamingConv = "No Subject";
                            }
                        }
                        break;
                            #endregion
                    }
                #endregion
                #region Task
                   case "Task":
                    {
                        #region Switch Case
                        if (p_object.GetType() == typeof(TORTEZA.SysMessagingItems.TaskItem))
                        {
                            int iselect = FilterControl.NamingConventionIndex;
                            if (((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject != null)
                            {
                                d = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Day.ToString();
                                m = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Month.ToString();
                                y = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Year.ToString();
                                h = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Hour.ToString();
                                mt = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Minute.ToString();
                                s = ((TORTEZA.SysMessagingItems.TaskItem)p_object).ReceivedTime.Second.ToString();
                                switch (iselect)
                                {

                                    case 0:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject;
                                            break;
                                        }
                                    case 1:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject + d + '/' + m + '/' + y + '_';
                                            break;
                                        }
                                    case 2:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject + y + '/' + m + '/' + d + '_';
                                            break;
                                        }
                                    case 3:
                                        {
                                            f_NamingConv = d + '/' + m + '/' + y + '_' + ((TORTEZA.SysMessagingItems.TaskItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject;
                                            break;
                                        }
                                    case 4:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.TaskItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject;
                                            break;
                                        }
                                    case 5:
                                        {
                                            f_NamingConv = m + '/' + d + '/' + y + '_' + ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject + ((TORTEZA.SysMessagingItems.TaskItem)p_object).SenderName;
                                            break;
                                        }
                                    case 6:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.TaskItem)p_object).Subject;
                                            break;
                                        }
                                    case 7:
                                        {
                                            // Tasks number the same way as contacts.
                                            f_NamingConv = "" + m_AutoIncrementcnt++;
                                            if (!FilterControl.MaintainHierarchy)
                                            {
                                                f_NamingConv = "" + CommonCounterForAll++;
                                            }
                                            iselect++;
                                            break;
                                        }
                                    default:
                                        {
                                            f_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                f_NamingConv = "No Subject";
                            }
                        }
                        break;
                        #endregion
                    }
                #endregion
                #region Journal
                   case "Journal":
                    {
                        #region Switch Case
                        if (p_object.GetType() == typeof(TORTEZA.SysMessagingItems.JournalItem))
                        {
                            int iselect = FilterControl.NamingConventionIndex;
                            if (((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject != null)
                            {
                                d = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Day.ToString();
                                m = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Month.ToString();
                                y = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Year.ToString();
                                h = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Hour.ToString();
                                mt = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Minute.ToString();
                                s = ((TORTEZA.SysMessagingItems.JournalItem)p_object).ReceivedTime.Second.ToString();
                                switch (iselect)
                                {

                                    case 0:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject;
                                            break;
                                        }
                                    case 1:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject + d + '/' + m + '/' + y + '_';
                                            break;
                                        }
                                    case 2:
                                        {
                                            f_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject + y + '/' + m + '/' + d + '_';
                                            break;
                                        }
                                    case 3:
                                        {
                                            f_NamingConv = d + '/' + m + '/' + y + '_' + ((TORTEZA.SysMessagingItems.JournalItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject;
                                            break;
                                        }
                                    case 4:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.JournalItem)p_object).SenderName + ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject;
                                            break;
                                        }
                                    case 5:
                                        {
                                            f_NamingConv = m + '/' + d + '/' + y + '_' + ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject + ((TORTEZA.SysMessagingItems.JournalItem)p_object).SenderName;
                                            break;
                                        }
                                    case 6:
                                        {
                                            f_NamingConv = y + '/' + m + '/' + d + '_' + ((TORTEZA.SysMessagingItems.JournalItem)p_object).Subject;
                                            break;
                                        }
                                    case 7:
                                        {
                                            // Journals number the same way as contacts.
                                            f_NamingConv = "" + m_AutoIncrementcnt++;
                                            if (!FilterControl.MaintainHierarchy)
                                            {
                                                f_NamingConv = "" + CommonCounterForAll++;
                                            }
                                            iselect++;
                                            break;
                                        }
                                    default:
                                        {
                                            f_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                f_NamingConv = "No Subject";
                            }
                        }
                        break;
                            #endregion
                    }
                #endregion
                    // Any other item type leaves f_NamingConv unchanged.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : SelectNamingConvention() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// To get Short File Path If Exceeds Long Path
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        internal string GetShortFilePathIfExceedsLongPath(string ShortFolderPath, string DestinationFilePath)
        {
            // Returns DestinationFilePath unchanged when it is 242 characters or shorter. A longer
            // path is rebuilt in ShortFolderPath, or in its own folder when that is empty,
            // shortening the file name one character at a time until the path without extension is
            // at most 242 characters or one character of name is left; the extension is then added
            // back and getNewFileSequence picks a free name.
            bool isBreaking = false;
            string destinationFilePath = DestinationFilePath;
            string FileName = null;
            string fileExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(destinationFilePath))
                {
                    // FileName is the last segment without its extension; a name with no '.' makes
                    // Substring throw, which is logged, and the input path is returned unchanged.
                    FileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                    FileName = FileName.Substring(0, FileName.LastIndexOf('.'));

                    fileExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));

                    if (DestinationFilePath.Length > 242)
                    {
                        isBreaking = true;
                    }

                    if (isBreaking)
                    {
                        TORTEZA.Writer.ExportFileInfo objExportFileInfo = new ExportFileInfo();
                        objExportFileInfo.OriginalFileName = DestinationFilePath;

                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                        }

                        destinationFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + FileName;
                        int tempcnt = FileName.Length;
                        if (destinationFilePath.Length > 242)
                        {
                            // Example: a 240-character folder plus '\Report' is 247 characters;
                            // the name shrinks through 'Repor', 'Repo', 'Rep', 'Re' to 'R',
                            // stopping at 242, and '.pdf' then makes the result 246 characters.
                            while (destinationFilePath.Length > 242)
                            {
                                if (tempcnt == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    destinationFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + FileName.Substring(0, tempcnt - 1);
                                    tempcnt = tempcnt - 1;
                                }

                            }
                        }
                        destinationFilePath = destinationFilePath + fileExtension;
                        destinationFilePath = getNewFileSequence(destinationFilePath);
                        objExportFileInfo.ChangedFileName = destinationFilePath;
                    }
                    else
                    {
                        destinationFilePath = DestinationFilePath;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : GetShortFilePathIfExceedsLongPath() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return destinationFilePath;
        }
        /// <summary>
        /// To get new file path with sequence number if file/folder name already exists.
        /// </summary>
        /// <param name="f_strSrcFilepath"></param>
        /// <returns></returns>
        private string getNewFileSequence(string f_strSrcFilepath)
        {
            // Returns f_strSrcFilepath if neither a file nor a directory has that path; otherwise
            // tries 'name(1).ext', 'name(2).ext', ... in the same folder, always built from the
            // original name, and returns the first one that is free.
            int intDestSeqFileCount = 1;
            string strFolder = System.IO.Path.GetDirectoryName(f_strSrcFilepath);
            string strDestNoSeqFilePath = f_strSrcFilepath;
            string strFileName = System.IO.Path.GetFileName(f_strSrcFilepath);
            string _strExtn = System.IO.Path.GetExtension(f_strSrcFilepath);

            try
            {
                // Directory.Exists is tested too, so a folder with the candidate name also counts
                // as taken.
                while (System.IO.Directory.Exists(strDestNoSeqFilePath) ||
                       System.IO.File.Exists(strDestNoSeqFilePath))
                {
                    strDestNoSeqFilePath = System.IO.Path.GetFileNameWithoutExtension(f_strSrcFilepath);
                    strDestNoSeqFilePath = strDestNoSeqFilePath + "(" + intDestSeqFileCount + ")";

                    strDestNoSeqFilePath = strFolder + "\\" + strDestNoSeqFilePath + _strExtn;

                    intDestSeqFileCount++;
                }
            }
            catch (Exception Excp)
            {
                m_objLogFile.Error("WritingManager class : getNewFileSequence() : " + Excp.Message);
                m_objLogFile.Error("Stack Strace :: " + Excp.StackTrace);
            }
            finally
            {
                f_strSrcFilepath = null;
                _strExtn = null;
                strFileName = null;
            }
            return strDestNoSeqFilePath;
        }

      /// <summary>
        /// To Remove Invalid Char
        /// </summary>
        /// <param name="strString"></param>
        /// <returns></returns>
        public static string RemoveInvalidChar(string strString)
        {
            // Splits on '\', drops empty segments, replaces invalid file name characters in each
            // segment with '_' and rejoins with '\', e.g. '\A?B\\C' becomes 'A_B\C'. Since ':' is
            // invalid in a file name, a drive prefix changes as well: 'C:\Out' becomes 'C_\Out'. A
            // null argument is logged and returns the empty string.
            string functionname = "RemoveInvalidChar";
            string res = "";
            try
            {
                string[] tempvalue = strString.Split(new char[] { '\\' });
                for (int itemp = 0; itemp < tempvalue.Length; itemp++)
                {
                    if (!string.IsNullOrEmpty(tempvalue[itemp]))
                    {
                        char[] l_Invalidchr = System.IO.Path.GetInvalidFileNameChars();
                        foreach (char c in l_Invalidchr)
                        {
                            tempvalue[itemp] = tempvalue[itemp].Replace(c, '_');
                        }
                        res = res + "\\" + tempvalue[itemp];
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : RemoveInvalidChar() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return res.TrimStart(new char[] { '\\' });
        }
        #region ConvertNSF


        /// <summary>
        /// *Create Msg Temp folder
        /// *Convert Eml into Msg
        /// *Do Export to Eml/Pdf/Msg
        /// </summary>
        /// <param name="p_obj"></param>

        public void MailFound(string p_FolderPathobject, string p_FileName, object p_obj)
        {
            // Handles one mail: sets f_NamingConv, cleans the mail's folder path in place, then
            // exports it. With no EML yet (m_strEMLFilePath null) it first writes one to a
            // temporary folder through ConvertNSFTOEML and then runs every enabled export; when an
            // EML path is already set, MSG and PDF are alternatives, MSG taking precedence.
            TORTEZA.SysMessagingItems.Mail l_objMail = null;
            try
            {
                l_objMail = (TORTEZA.SysMessagingItems.Mail)p_obj;

                m_TempFolderPath = l_objMail.FolderPath;
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }

                SelectNamingConvention(l_objMail,"Mail");
                if (l_objMail.m_strEMLFilePath == null)
                {
                    
                    string FileNameWithoutExtension = null;

                    // Example: '\box.nsf\Inbox' becomes 'box.nsf\Inbox'; its first segment
                    // 'box.nsf' gives FileNameWithoutExtension 'box', which names the folder of
                    // the flat layout. A path without a backslash throws and the mail is only
                    // logged.
                    l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.TrimStart(new char[] { '\\' });
                    string valtempemailfolderpath = l_objMail.m_strFolderPath.Substring(0, l_objMail.m_strFolderPath.IndexOf("\\"));
                    if (valtempemailfolderpath != null)
                    {
                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(valtempemailfolderpath);
                    }
                    else
                    {
                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(m_RemoveEncryptionfilename);
                    }

                    // The last '.nsf' is removed and special characters replaced, giving
                    // 'box\Inbox'; this cleaned form has to match the key FolderFound stored in
                    // m_FolderList.
                    int postn = l_objMail.m_strFolderPath.LastIndexOf(".nsf");
                    if (!(postn == -1))
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Remove(postn, 4);

                    l_objMail.m_strFolderPath = RemoveSpecialChars(l_objMail.m_strFolderPath);

                    // With RemoveEncryptionFlag the first segment becomes the mailbox file name,
                    // giving 'user\Inbox', and this form is saved in m_EncryptionFolderPath for
                    // ConvertTOMSG and ConvertEMLTOPDF.
                    if (FilterControl.RemoveEncryptionFlag)
                    {

                        int remove_n = f_MailboxFileName.Length;
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Substring(l_objMail.m_strFolderPath.IndexOf("\\"));
                        l_objMail.m_strFolderPath = f_MailboxFileName + l_objMail.m_strFolderPath;
                        l_objMail.m_strFolderPath = RemoveSpecialChars(l_objMail.m_strFolderPath);
                        m_EncryptionFolderPath =  l_objMail.m_strFolderPath;
                    }
                    // 'Sent Items' becomes 'Sent', matching the directory FolderFound created.
                    if (l_objMail.m_strFolderPath.Contains("Sent Items"))
                    {
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Replace("Sent Items", "Sent");
                    }

                    string l_FolderPath = m_DestinationFolderPath + '\\' + l_objMail.m_strFolderPath;

                    // Working folder for the generated EML: a fixed subfolder of the system temp
                    // folder.
                    string l_Temppath = System.IO.Path.GetTempPath() + "PrinoVex\\NSFConverter";
                    if (!Directory.Exists(l_FolderPath))
                        Directory.CreateDirectory(l_FolderPath);
                    // ConvertNSFTOEML must run first because it sets m_strEMLFilePath, the file
                    // ConvertTOEML moves; ConvertTOMSG and ConvertEMLTOPDF clear l_Temppath after
                    // handing the mail to the writer.
                    ConvertNSFTOEML(l_objMail, l_FolderPath, l_Temppath);
                  
                    if (FilterControl.Export_ToEML)
                    {
                        ConvertTOEML(l_objMail, f_EmlPath, l_FolderPath, FileNameWithoutExtension);
                    }
                    if (FilterControl.Export_ToMSG)
                    {
                        ConvertTOMSG(l_objMail, l_Temppath, l_FolderPath, FileNameWithoutExtension);
                    }
                    if (FilterControl.Export_ToPDF)
                    {
                       ConvertEMLTOPDF(l_objMail, l_Temppath, l_FolderPath, FileNameWithoutExtension);
                    }
                   
                }

                else
                {
                    string FileNameWithoutExtension = null;

                    l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.TrimStart(new char[] { '\\' });
                    string tempemailfolderpath = null;
                    string valtempemailfolderpath = l_objMail.m_strFolderPath.Substring(0, l_objMail.m_strFolderPath.IndexOf("\\"));
                    if (valtempemailfolderpath != null)
                    {
                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(valtempemailfolderpath);
                    }
                    else
                    {
                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(m_RemoveEncryptionfilename);
                    }

                    int postn = l_objMail.m_strFolderPath.LastIndexOf(".nsf");
                    if (!(postn == -1))
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Remove(postn, 4);


                    l_objMail.m_strFolderPath = RemoveSpecialChars(l_objMail.m_strFolderPath);

                    if (FilterControl.RemoveEncryptionFlag)
                    {

                        int remove_n = f_MailboxFileName.Length;
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Substring(l_objMail.m_strFolderPath.IndexOf("\\"));
                        l_objMail.m_strFolderPath = f_MailboxFileName + l_objMail.m_strFolderPath;
                        l_objMail.m_strFolderPath = RemoveSpecialChars(l_objMail.m_strFolderPath);
                        m_EncryptionFolderPath = l_objMail.m_strFolderPath;
                    }
                    tempemailfolderpath = null;
                    if (l_objMail.m_strFolderPath.Contains("Sent Items"))
                    {
                        l_objMail.m_strFolderPath = l_objMail.m_strFolderPath.Replace("Sent Items", "Sent");
                    }
                    // This branch chooses the folder here, hierarchical (<run folder>\box\Inbox)
                    // or flat (<run folder>\box), and does not create it.
                    if (FilterControl.MaintainHierarchy)
                    {
                        tempemailfolderpath = m_DestinationFolderPath + '\\' + l_objMail.m_strFolderPath;
                    }
                    else
                    {
                        tempemailfolderpath = m_DestinationFolderPath + "\\" + FileNameWithoutExtension;
                    }

                    if (FilterControl.Export_ToEML)
                    {
                        ConvertTOEML(l_objMail, f_EmlPath, tempemailfolderpath, FileNameWithoutExtension);
                    }
                    // Unlike the branch above, MSG and PDF are exclusive here: with both enabled
                    // only the MSG export runs.
                    if (FilterControl.Export_ToMSG)
                    {
                        ConvertTOMSG(l_objMail, f_EmlPath, tempemailfolderpath, FileNameWithoutExtension);
                    }
                    else if (FilterControl.Export_ToPDF)
                    {
                        ConvertEMLTOPDF(l_objMail, f_EmlPath, tempemailfolderpath, FileNameWithoutExtension);
                    }
                   
                }
                
            }

            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : MailFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                #region Release
                try
                {

                    l_objMail = null;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("WritingManager class : MailFound() (Finally block): " + ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                }
                #endregion
            }
        }
        /// <summary>
        /// *To Convert mail item to EML
        /// </summary>
        /// <param name="objMail"></param>
        /// <param name="FolderPath"></param>
        /// <param name="p_temppath"></param>
        public void ConvertNSFTOEML(TORTEZA.SysMessagingItems.Mail objMail, string FolderPath, string p_temppath)
        {
            // Writes the mail as '<p_temppath>\<f_NamingConv>.EML' through MailManipulator and
            // records that path in objMail.m_strEMLFilePath before converting. f_NamingConv is
            // cleaned of invalid file name characters in place, so every later use of it sees the
            // cleaned name.
            string l_FolderPath = FolderPath;
            MailManipulator objMailmanipulator = null;
            string l_strEmlFilePath;
            try
            {
                objMailmanipulator = new MailManipulator();

                char[] l_Invalidchr = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in l_Invalidchr)
                {
                    f_NamingConv = f_NamingConv.Replace(c, '_');
                }
                string valtempcheck = null;

                l_strEmlFilePath = p_temppath + '\\' + f_NamingConv + ".EML";
                objMail.m_strEMLFilePath = l_strEmlFilePath;
                // ConvertTOEML acts only when a file exists at this path, so a conversion that
                // writes nothing leads to no EML output and no count.
                if (objMailmanipulator.convertEmailItemToEml(ref objMail, l_strEmlFilePath, l_strEmlFilePath, 0)) { }
                    
            }
            catch (Exception ex)
            {

                m_objLogFile.Error("WritingManager class : ConvertNSFTOEML()(Innerloop) : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                #region Release
                try
                {
                    objMailmanipulator = null;
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("WritingManager class : ConvertNSFTOEML() : " + ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                }
                #endregion
            }
        }

        /// <summary>
        /// Cleans the subject, the temp path, f_NamingConv and the stored EML path of invalid
        /// characters, then calls CopyFiles and counts one mail. A null Subject makes Replace throw
        /// and nothing is counted.
        /// </summary>
        public void ConvertEMLTOMSG(TORTEZA.SysMessagingItems.Mail objMail, string tempMsgPath, string DestinationMsgPath)
        {
            try
            {
                char[] l_Invalidchr = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in l_Invalidchr)
                {
                    objMail.Subject = objMail.Subject.Replace(c, '_');
                }

                char[] l_Invalidchr1 = System.IO.Path.GetInvalidPathChars();
                foreach (char c in l_Invalidchr1)
                {
                    tempMsgPath = tempMsgPath.Replace(c, '_');
                }

                
                
                string p_ConvertMsgPath = tempMsgPath;

                char[] l_Invalidchr2 = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in l_Invalidchr2)
                {
                    f_NamingConv = f_NamingConv.Replace(c, '_');
                }
                string valtempcheck = null;

                char[] l_chrInvalidFldrNameChars = System.IO.Path.GetInvalidPathChars();
                foreach (char c in l_chrInvalidFldrNameChars)
                {
                    objMail.m_strEMLFilePath = objMail.m_strEMLFilePath.Replace(c, '_');
                }

                CopyFiles(objMail, DestinationMsgPath,DestinationMsgPath);
                // The mail is counted whatever CopyFiles did; CopyFiles writes its own failure
                // rows.
                m_MailCnt++;
                TORTEZA.Writer.ItemInfo l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                l_objItemInfo.Type = TORTEZA.Writer.ItemType.Mail;
                if(eve_UpdateCount!=null)
                eve_UpdateCount(l_objItemInfo, (m_MailCnt),m_MailBoxName);
                
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ConvertEMLTOMSG() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// *To export mail to MSG
        /// </summary>
        /// <param name="objMail"></param>
        /// <param name="TempMsgPath"></param>
        /// <param name="DestinationMsgPath"></param>
        /// <param name="FileNameWithoutExtension"></param>
        public void ConvertTOMSG(TORTEZA.SysMessagingItems.Mail objMail, string TempMsgPath, string DestinationMsgPath, string FileNameWithoutExtension)
        {
            // Queues the mail to m_ObjWriter with a fresh CreateParams named after f_NamingConv,
            // then empties the temp folder. The folder passed to AddItem is looked up in
            // m_FolderList by the mail's cleaned folder path; a key that is not there throws
            // KeyNotFoundException, which is logged, and the mail gets no failure row.
            try
            {
                bool dskflwchk = false;

                CreateParams p_objwriterPDFStructure = new CreateParams();
                m_ObjWriterCreateParam = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = objMail;
                p_objwriterPDFStructure.DestinationFolderPath = DestinationMsgPath;
                // Flat layout sends every mail of the mailbox to <run folder>\<mailbox file name>.
                if(!FilterControl.MaintainHierarchy)
                {
                p_objwriterPDFStructure.DestinationFolderPath = m_DestinationFolderPath + "\\" + FileNameWithoutExtension;
                }
                // Null or empty f_NamingConv becomes 'No Subject'; invalid file name characters
                // are replaced in the chosen name.
                if (string.IsNullOrEmpty(f_NamingConv))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = f_NamingConv;
                }
                char[] l_chrInvalidFldrNameChars = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in l_chrInvalidFldrNameChars)
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objwriterPDFStructure.DestinationFileNameWithoutExtension.Replace(c, '_');
                }

                string tempPath = TempMsgPath;

                p_objwriterPDFStructure.TempStorageFolderPath = TempMsgPath;

                p_objwriterPDFStructure.ShowSubject = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.HtmlContent = objMail.Body;

                // Rebuilds the m_FolderList key as FolderFound did: trim backslashes, drop the
                // last '.nsf', replace special characters, so '\box.nsf\Inbox' gives 'box\Inbox'.
                string temppath = objMail.FolderPath;

                temppath = temppath.Trim(new char[] { '\\' });
                int postn = temppath.LastIndexOf(".nsf");
                if (!(postn == -1))
                    temppath = temppath.Remove(postn, 4);

                temppath = RemoveSpecialChars(temppath);

                // With RemoveEncryptionFlag the key is the path MailFound saved, with 'Sent Items'
                // renamed to 'Sent' and trailing backslashes removed.
                if (FilterControl.RemoveEncryptionFlag)
                {
                    temppath = m_EncryptionFolderPath;

                    if (temppath.Contains("Sent Items"))
                    {
                        temppath = temppath.Replace("Sent Items", "Sent");
                    }
                    temppath = temppath.TrimEnd(new char[] { '\\' });
                }
                TORTEZA.SysMessagingItems.Folder Mailfoldr = m_FolderList[temppath];
                if (m_ObjWriter != null)
                {
                    // Cnt counts every mail handed to the writer, whatever the result.
                    Cnt++;
                        dskflwchk = m_ObjWriter.AddItem(Mailfoldr, p_objwriterPDFStructure);
                }
                if (!dskflwchk)
                {
                    FailureReport(Mailfoldr.m_folderPath, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, DestinationMsgPath);
                }
                // Deletes the files in TempMsgPath and in its immediate subfolders after the
                // writer call.
                ClearEmlFolder(TempMsgPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ConvertTOMSG() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// *To move the converted EML file to the destination folder
        /// </summary>
        /// <param name="objMail"></param>
        /// <param name="p_EmlPath"></param>
        /// <param name="finalpath"></param>
        /// <param name="p_FileName"></param>
        public void ConvertTOEML(TORTEZA.SysMessagingItems.Mail objMail, string p_EmlPath, string finalpath, string p_FileName)
        {
            // Moves the temporary EML to its final name. The flat layout places it at <run
            // folder>\<mailbox file name>\<name>.EML; in the hierarchical layout the name is
            // appended straight to finalpath with no separator added.
            try
            {
                if (!FilterControl.MaintainHierarchy)
                {
                    finalpath = m_DestinationFolderPath + "\\" + p_FileName;
                }
                int renamecnt = 0;
                bool renamedfilecheck = false;
                // Only when the temporary EML exists is anything moved, cleared or counted.
                if (File.Exists(objMail.m_strEMLFilePath))
                {
                    string destFile = null;
                    // The name is cleaned of invalid file name characters and cut to 248
                    // characters.
                    char[] l_chrInvalidFldrNameChars = System.IO.Path.GetInvalidFileNameChars();
                    foreach (char c in l_chrInvalidFldrNameChars)
                    {
                        f_NamingConv = f_NamingConv.Replace(c, '_');
                    }

                    if (!(f_NamingConv.Length < 248))
                    {
                        f_NamingConv = f_NamingConv.Substring(0, 248);
                    }
                    if (!string.IsNullOrEmpty(f_NamingConv))
                    {
                        if (FilterControl.MaintainHierarchy) destFile = finalpath + f_NamingConv + ".EML";
                        else
                        {
                            destFile = finalpath + "\\" + f_NamingConv + ".EML";
                        }
                        // A single-space name, the no-subject value, is written as 'No
                        // Subject.EML'.
                        if (f_NamingConv == " ")
                        {
                            destFile = finalpath + "No Subject" + ".EML";
                            if (!FilterControl.MaintainHierarchy) { destFile = finalpath + "\\No Subject" + ".EML"; }
                            // If the target exists, the loop builds '<name>(n).EML', shortening it
                            // to 248 characters when needed, moves the EML there through CopyFiles
                            // and sets renamedfilecheck; on the next pass the EML is gone, so the
                            // inner check fails and the loop ends.
                            while (File.Exists(destFile))
                            {
                                
                                if (File.Exists(objMail.m_strEMLFilePath))
                                {
                                    string filename = Path.GetFileNameWithoutExtension(destFile);
                                    string renamedfilename;
                                    renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                    string renamedfilepath = (finalpath + renamedfilename + ".EML");
                                    if (!FilterControl.MaintainHierarchy)
                                    { renamedfilepath = (finalpath + "\\" + renamedfilename + ".EML"); }
                                    renamedfilecheck = true;
                                    if (!(renamedfilepath.Length < 248))
                                    {
                                        renamedfilepath = renamedfilepath.Substring(0, 248);
                                        if(!renamedfilepath.Contains(".EML"))
                                            renamedfilepath += ".EML";
                                        f_ChkPathExist = renamedfilepath;
                                        if (File.Exists(f_ChkPathExist))
                                        {
                                            filename = Path.GetFileNameWithoutExtension(renamedfilepath);
                                            renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                            renamedfilepath = (finalpath + renamedfilename + ".EML");
                                            if (!FilterControl.MaintainHierarchy)
                                            { renamedfilepath = finalpath + "\\" + renamedfilename + ".EML"; }
                                        }
                                    }
                                    CopyFiles(objMail, objMail.m_strEMLFilePath, renamedfilepath);
                                }

                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Same rename-and-move loop for ordinary names.
                            while (File.Exists(destFile))
                            {
                                if (File.Exists(objMail.m_strEMLFilePath))
                                {
                                    string filename = Path.GetFileNameWithoutExtension(destFile);
                                    string renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                    string renamedfilepath = null;
                                    if (FilterControl.MaintainHierarchy) renamedfilepath = finalpath + renamedfilename + ".EML";
                                    else
                                    {
                                        renamedfilepath = finalpath + "\\" + renamedfilename + ".EML";
                                    }
                                    renamedfilecheck = true;
                                    
                                    if (!(renamedfilepath.Length < 248))
                                    {
                                        renamedfilepath = renamedfilepath.Substring(0, 248);
                                        if(!renamedfilepath.Contains(".EML"))
                                        renamedfilepath += ".EML";
                                        f_ChkPathExist = renamedfilepath;
                                        if (File.Exists(f_ChkPathExist))
                                        {
                                            filename = Path.GetFileNameWithoutExtension(renamedfilepath);
                                            renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                            renamedfilepath = finalpath + renamedfilename + ".EML";
                                            if (!FilterControl.MaintainHierarchy)
                                            { renamedfilepath = finalpath + "\\" + renamedfilename + ".EML"; }
                                        }
                                    }
                                    CopyFiles(objMail, objMail.m_strEMLFilePath, renamedfilepath);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null or empty name also ends up as 'No Subject.EML', with the same
                        // loop.
                        destFile = finalpath + "No Subject" + ".EML";
                        if (!FilterControl.MaintainHierarchy) { destFile = finalpath + "\\No Subject" + ".EML"; }
                        while (File.Exists(destFile))
                        {
                            if (File.Exists(objMail.m_strEMLFilePath))
                            {
                                string filename = Path.GetFileNameWithoutExtension(destFile);
                                string renamedfilename;
                                renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                string renamedfilepath = (finalpath + renamedfilename + ".EML");
                                if (!FilterControl.MaintainHierarchy)
                                { renamedfilepath = (finalpath + "\\" + renamedfilename + ".EML"); }
                                renamedfilecheck = true;
                                if (!(renamedfilepath.Length < 248))
                                {
                                    renamedfilepath = renamedfilepath.Substring(0, 248);
                                    if(!renamedfilepath.Contains(".EML"))
                                        renamedfilepath +=".EML";
                                    f_ChkPathExist = renamedfilepath;
                                    if (File.Exists(f_ChkPathExist))
                                    {
                                        filename = Path.GetFileNameWithoutExtension(renamedfilepath);
                                        renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                        renamedfilepath = finalpath + renamedfilename + ".EML";
                                        if (!FilterControl.MaintainHierarchy)
                                        { renamedfilepath = finalpath + "\\" + renamedfilename + ".EML"; }
                                    }
                                }
                                CopyFiles(objMail, objMail.m_strEMLFilePath, renamedfilepath);
                            }

                            else
                            {
                                break;
                            }
                        }
                    }
                   
                        // A target of 248 characters or more is cut, '.EML' is added back if the
                        // cut removed it, and if that file exists a '(n)' name is used instead.
                        if (!(destFile.Length < 248))
                        {
                            destFile = destFile.Substring(0, 248);
                            if(!destFile.Contains(".EML"))
                                destFile+=".EML";
                            f_ChkPathExist = destFile;
                            if (File.Exists(f_ChkPathExist))
                            {
                                string filename = Path.GetFileNameWithoutExtension(destFile);
                                string renamedfilename = string.Format("{0}({1})", filename, ++renamecnt);
                                string renamedfilepath = finalpath + renamedfilename + ".EML";
                                if (!FilterControl.MaintainHierarchy)
                                { renamedfilepath = finalpath + "\\" + renamedfilename + ".EML"; }
                                destFile = renamedfilepath;
                            }
                        }
                 
                    // renamedfilecheck means one of the loops already moved the EML, so it is
                    // moved here only when no clash occurred.
                    if (!renamedfilecheck)
                    {
                        CopyFiles(objMail, objMail.m_strEMLFilePath, destFile);
                    }
                    
                    // Clears the p_EmlPath working folder: the files in it and in its immediate
                    // subfolders.
                    ClearEmlFolder(p_EmlPath);

                    #region Add in count
                    // The mail is counted once the move has been attempted, whether or not
                    // CopyFiles succeeded.
                    m_MailCnt++;
                    TORTEZA.Writer.ItemInfo l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                    l_objItemInfo.Type = TORTEZA.Writer.ItemType.Mail;
                    if (eve_UpdateCount != null)
                        eve_UpdateCount(l_objItemInfo, (m_MailCnt), m_MailBoxName);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : MailFound() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// *To export mail to Pdf
        /// </summary>
        /// <param name="objMail"></param>
        /// <param name="TempPdfPath"></param>
        /// <param name="DestinationPdfPath"></param>
        public void ConvertEMLTOPDF(TORTEZA.SysMessagingItems.Mail objMail, string TempPdfPath, string DestinationPdfPath,string FileNameWithoutExtension)
        {
            // Queues the mail to m_ObjWriter as a PDF with the same folder and name rules as
            // ConvertTOMSG, plus the A4 landscape page settings used for the other items, then
            // clears the temp folder.
            try
            {
                bool dskflwchk = false;
                CreateParams p_objwriterPDFStructure = new CreateParams();
                m_ObjWriterCreateParam = p_objwriterPDFStructure;
                p_objwriterPDFStructure.objGenericMsgItem = objMail;

                p_objwriterPDFStructure.DestinationFolderPath = DestinationPdfPath;
                if(!FilterControl.MaintainHierarchy)
                {
                p_objwriterPDFStructure.DestinationFolderPath = m_DestinationFolderPath  + "\\" + FileNameWithoutExtension;
                }
                // A null, empty or single-space name becomes 'No Subject'.
                if (!string.IsNullOrEmpty(f_NamingConv))
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = f_NamingConv;
                    if (f_NamingConv == " ")
                    {
                        p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                    }
                }
                else
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = "No Subject";
                }
                char[] l_chrInvalidFldrNameChars = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in l_chrInvalidFldrNameChars)
                {
                    p_objwriterPDFStructure.DestinationFileNameWithoutExtension = p_objwriterPDFStructure.DestinationFileNameWithoutExtension.Replace(c, '_');
                }
               
                string tempPath = TempPdfPath;

                p_objwriterPDFStructure.TempStorageFolderPath = TempPdfPath;

               
                p_objwriterPDFStructure.ShowSubject = true;
                p_objwriterPDFStructure.ShowSender = true;
                p_objwriterPDFStructure.ShowCC = true;
                p_objwriterPDFStructure.ShowDate = true;
                p_objwriterPDFStructure.ShowImages = true;
                p_objwriterPDFStructure.ShowReceiver = true;
                p_objwriterPDFStructure.ShowAttachment = true;
                p_objwriterPDFStructure.ShowRfcHeaders = true;
                p_objwriterPDFStructure.HtmlContent = objMail.Body;
             

                TORTEZA.Writer.SysWriterCommon.PDFSettings objPageSettings = new PDFSettings();

                objPageSettings.Top_Margin = "2.0";
                objPageSettings.Left_Margin = "2.0";
                objPageSettings.Bottom_Margin = "2.0";
                objPageSettings.Right_Margin = "2.0";
                objPageSettings.Paper_Size = "A4";
                objPageSettings.Paper_Orientation = "Landscape";
                if (FilterControl.InternetHeader)
                {
                    objPageSettings.MIMEView = true;
                }
                p_objwriterPDFStructure.pdfPageDetails = objPageSettings;

                // Same m_FolderList key as in ConvertTOMSG; a mail whose folder was never
                // registered throws KeyNotFoundException, is logged, and gets no failure row.
                string temppath = objMail.FolderPath;

                temppath = temppath.Trim(new char[] { '\\' });
                int postn = temppath.LastIndexOf(".nsf");
                if (!(postn == -1))
                    temppath = temppath.Remove(postn, 4);

                temppath = RemoveSpecialChars(temppath);

                if (FilterControl.RemoveEncryptionFlag)
                {
                    temppath = m_EncryptionFolderPath;

                    if (temppath.Contains("Sent Items"))
                    {
                        temppath = temppath.Replace("Sent Items", "Sent");
                    }
                    temppath = temppath.TrimEnd(new char[] { '\\' });
                }


                TORTEZA.SysMessagingItems.Folder Mailfoldr = m_FolderList[temppath];
                if (m_ObjWriter != null)
                {
                    dskflwchk = m_ObjWriter.AddItem(Mailfoldr, p_objwriterPDFStructure);
                }
                // Failure rows here use the mail's raw FolderPath, not the cleaned key.
                if (!dskflwchk)
                {
                    FailureReport(objMail.FolderPath, p_objwriterPDFStructure.DestinationFileNameWithoutExtension, DestinationPdfPath);
                }
                ClearEmlFolder(TempPdfPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ConvertEMLTOPDF() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// *To Copy Files
        /// </summary>
        /// <param name="objMail"></param>
        /// <param name="p_EMLPath"></param>
        /// <param name="p_DestMsgPath"></param>
        public void CopyFiles(TORTEZA.SysMessagingItems.Mail objMail, string p_EMLPath, string p_DestMsgPath)
        {
            
            // Uses File.Move, so the source file is gone afterwards. The move happens only when
            // objMail.m_strEMLFilePath exists; otherwise a failure row is written.
            string destFileName = Path.GetFileNameWithoutExtension(p_DestMsgPath);
            try
            {
                    if (File.Exists(objMail.m_strEMLFilePath))
                    {
                        File.Move(p_EMLPath, p_DestMsgPath);
                    }
                    else
                    {
                       
                        FailureReport(objMail.FolderPath, destFileName, p_DestMsgPath);
                    }               
            }
            catch (Exception Excep)
            {
                // The mask 65535 keeps the low 16 bits of the exception's HRESULT; 39 or 112 is
                // handled as a full drive: alert, Stopflag set, eveStopReader raised. Any other
                // error adds a failure row only when the destination file does not exist
                // afterwards.
                int l_ErrorCode = Marshal.GetHRForException(Excep) & 65535;
                if (l_ErrorCode == 39 || l_ErrorCode == 112)
                {
                    SysFramework.Tools.SysUtil.ShowAlert(MessageClass.ProductName, "Drive Full. Please free some space ", SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Warning);
                    FilterControl.Stopflag = true;
                    if (eveStopReader != null)
                        eveStopReader();
                }
                else if (!File.Exists(p_DestMsgPath))
                    FailureReport(objMail.FolderPath, destFileName, p_DestMsgPath);
            }
         }
 
        /// <summary>
        /// *To Clear Eml folder
        /// </summary>
        /// <param name="tempemlpath"></param>
        public void ClearEmlFolder(string tempemlpath)
        {
            // Deletes the files directly in tempemlpath and in each of its immediate subfolders;
            // deeper levels and the folders themselves remain. A folder that does not exist or a
            // locked file throws, is logged, and stops the clean-up at that point.
            try
            {
            string[] files = System.IO.Directory.GetFiles(tempemlpath);
            foreach (string file in files)
            {              
                File.Delete(file);
            }
            string[] directories = System.IO.Directory.GetDirectories(tempemlpath);
            foreach (string directory in directories)
            {
                string[] Direfiles = System.IO.Directory.GetFiles(directory);
                foreach (string Direfile in Direfiles)
                {
                    File.Delete(Direfile);
                }
            }
            }
            catch( Exception ex)
            {
                m_objLogFile.Error("WritingManager class : ClearEmlFolder() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion

        #region FailureReport
        /// <summary>
        /// To Create Failure Report
        /// </summary>
        /// <param name="p_FolderPath"></param>
        /// <param name="p_CalSubject"></param>
        /// <param name="p_FileName"></param>
        public void FailureReport(string p_FolderPath, string p_CalSubject, string p_FileName)
        {
            // Appends one 'folder,subject' row to a CSV named after FilterControl.FailReportPath's
            // file name with a .csv extension, inside FilterControl.SysDateFolderPath, so
            // CreateSysdateFolder must already have set that folder.
            try
            {
            string tempPath = null;
            System.IO.TextWriter textwriter = null;

            //removing beginning '\' character
            string strfolderpath = p_FolderPath.TrimStart(new char[] { '\\' });
            // For example, a FailReportPath ending in 'Failed.txt' gives '<run
            // folder>\Failed.csv'.
            string l_FileerrPath = FilterControl.FailReportPath;
            string l_CurfileName = Path.GetFileName(l_FileerrPath);
            l_FileerrPath = System.IO.Path.GetFileNameWithoutExtension(l_FileerrPath) + ".csv";

            if (!(l_FileerrPath.Length < 248))
            {
                l_FileerrPath = l_FileerrPath.Substring(0, 248);
            }

                // Commas in the folder path become '_' because ',' separates the two CSV columns.
                if (strfolderpath.Contains(","))
                {
                    strfolderpath = strfolderpath.Replace(",", "_");
                }
                // Folder paths of 248 characters or more are cut to 248.
                if (!(strfolderpath.Length < 248))
                {
                    strfolderpath = strfolderpath.Substring(0, 248);
                }
            string LastpartFileName = FilterControl.SysDateFolderPath + "\\" + l_FileerrPath;

            #region Get FileName
            //if subject is not there file name is used
            if (!string.IsNullOrEmpty(p_CalSubject))
            {
                // The subject goes through GetFileNameWithoutExtension, which drops everything
                // from the last '.', so 'Budget v2.1' is written as 'Budget v2'; with no subject
                // the file name from p_FileName is used instead.
                tempPath = System.IO.Path.GetFileNameWithoutExtension(p_CalSubject);
            }
            else
            {
                TORTEZA.Writer.ItemInfo l_objItemInfo = new TORTEZA.Writer.ItemInfo();
                l_objItemInfo.Type = TORTEZA.Writer.ItemType.Appointment;
                if (l_objItemInfo.Type == TORTEZA.Writer.ItemType.Appointment)
                {
                    tempPath = System.IO.Path.GetFileNameWithoutExtension(p_FileName);
                }

            }

            #endregion
            OpenFileDialog choofdlog = new OpenFileDialog();
            choofdlog.Filter = "files .csv|*.csv";
            // Opened in append mode, so rows from earlier failures and earlier runs stay in the
            // file.
            textwriter = new StreamWriter(LastpartFileName, true);
            // The header is written the first time this instance reports into a given file name,
            // even when the file already holds rows from another instance.
            if (l_CurfileName == f_CurfileName)
            {
                l_CurfileName = f_CurfileName;
            }
            else {

                textwriter.WriteLine("Folder Path, Subject ");
            }
            f_CurfileName = l_CurfileName;

            // A null tempPath, with no subject and no file name, throws here; the row is lost and
            // the error logged.
            textwriter.WriteLine((strfolderpath) + "," + tempPath.ToString());
            textwriter.Close();
            }
            catch(Exception ex)
            {
                m_objLogFile.Error("WritingManager class : FailureReport() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }   
        #endregion
        #endregion
    }
}
