/*
 * Runs an NSF export by pairing a ReadingManager with a WritingManager and relaying their events
 * to the UI. Readerdata captures the source, destination and temp paths into fields, has the
 * writer create the dated output folder, then starts a BackgroundWorker whose DoWork calls the
 * reader with the filter. Each reader event (mailbox, folder, mail, contact, calendar, task,
 * journal, folder completion) is handled by passing the item and the captured paths to the
 * matching writer method, so those fields must be set before reading starts. Progress and count
 * updates are re-raised through this class's own events. When the worker finishes, an outcome
 * alert is shown and the shared export state on FilterControl is reset.
 */
using System;
using System.Windows.Forms;
using TORTEZA.Writer;
using SysFramework.Tools;
using TORTEZA.Reader;
using TORTEZA.MailExaminerCommon;
using log4net;

namespace NSFConverter.Manager
{
    class NSFConverterManager
    {
        /// <summary>
        /// Carries a percentage from the reader's UIProgressBar event out to subscribers unchanged.
        /// </summary>
        public delegate void UpdateProgress(int p_iPercentatge);

        /// <summary>
        /// Same shape as the writer's UpdateCount, so writer counts can be forwarded one for one.
        /// </summary>
        internal delegate void UpdateCount(ItemInfo p_ObjInfo, int p_Count, string p_MailBoxName);

        public delegate void UpdateFileCount();

        public delegate void CompleteProgress();

        public delegate void EnableBtn();

        public delegate void CheckScanning();

        /// <summary>
        /// Raised only from m_WritingManager_eve_UpdateCount; with no subscriber the writer's
        /// counts are dropped.
        /// </summary>
        internal event UpdateCount eve_UpdateCount;
        public event UpdateProgress updateProgress;
        public event UpdateFileCount updateFileCount;
        public event CompleteProgress onCompleteProgress;
        public event EnableBtn AfterexportingEnableBtn;
        public event CheckScanning eveCheckingScan;
        /// <summary>
        /// Public flag set to false when CreateWriterobj_DoWork begins and true in its finally
        /// block, whether or not folder creation throws.
        /// </summary>
        public bool m_isdone = false;
        private string m_DestinationFolderPath = "";
        private string m_SourceFilePath = null;
        private string m_SelectedFolderPath = "";
        /// <summary>
        /// Static, so every instance writes through the same named logger.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("NSFConverterManager class");
        /// <summary>
        /// Both managers live as long as this object; the constructor subscribes to the reader's
        /// events once, and Readerdata adds the writer subscriptions.
        /// </summary>
        ReadingManager m_ReadingManager = new ReadingManager();
        WritingManager m_WritingManager = new WritingManager();
        /// <summary>
        /// Filled by Readerdata and then possibly replaced by CreateSysdateFolder through ref; the
        /// final value goes to the reader and to Mailboxfound.
        /// </summary>
        private string SaveEMLPath = "";
        private string m_NamingConv = "";
        private string m_FolderPath = null;
        private FilterUserControl f_filterUserControl = null;

        /// <summary>
        /// Subscribing here means reader events reach the handlers below for every later Readerdata
        /// call without subscribing again.
        /// </summary>
        public NSFConverterManager(FilterUserControl p_filterUserControl)
        {

            f_filterUserControl = p_filterUserControl;
            RegisterUserDefineEvents();
        }

        System.IO.DirectoryInfo m_DirectoryInfo = null;

        /// <summary>
        /// Returns once the worker has started; results arrive later through the events and
        /// bg_RunWorkerCompleted. Any exception in setup is logged and swallowed, and in that case
        /// the worker is never started.
        /// </summary>
        public void Readerdata(string p_DestinationFolderPath , NSFFilterOption p_objFilter)
        {
            try
            {
                // A new worker is created on each call, so its handlers are bound only to this
                // run.
                System.ComponentModel.BackgroundWorker bg = new System.ComponentModel.BackgroundWorker();
               
                // GetTempPath ends with a directory separator, so plain concatenation yields a
                // subfolder of the user's temp directory.
                SaveEMLPath = System.IO.Path.GetTempPath() + "PrinoVex\\NSFConverter";

                // Static values on the UI controls are copied into fields here, so the handlers
                // keep using the paths from the moment the export started.
                m_SourceFilePath = FilterControl.SourcePath;
                m_FolderPath = MainUserControl.m_SourcePath;
                m_DestinationFolderPath = p_DestinationFolderPath;
                this.m_NamingConv = m_WritingManager.f_NamingConv;

                // Runs on the calling thread before the worker starts, so the dated folder and the
                // updated SaveEMLPath exist before any reader event needs them.
                m_WritingManager.CreateSysdateFolder(m_DestinationFolderPath, m_SourceFilePath
                                                                ,ref SaveEMLPath);

                // Removing before adding keeps at most one subscription when Readerdata is called
                // repeatedly on the same manager; removing a handler that is not attached does
                // nothing.
                m_WritingManager.eve_UpdateCount -= new WritingManager.UpdateCount(m_WritingManager_eve_UpdateCount);
                m_WritingManager.eve_UpdateCount+= new WritingManager.UpdateCount(m_WritingManager_eve_UpdateCount);

                m_WritingManager.eveStopReader -= new WritingManager.StopReader(m_WritingManager_eveStopReader);
                m_WritingManager.eveStopReader += new WritingManager.StopReader(m_WritingManager_eveStopReader);

                bg.DoWork -= new System.ComponentModel.DoWorkEventHandler(CreateReaderobj_DoWork);
                bg.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(bg_RunWorkerCompleted);
                bg.DoWork += new System.ComponentModel.DoWorkEventHandler(CreateReaderobj_DoWork);
                bg.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bg_RunWorkerCompleted);
                // The filter is passed as the worker argument and unpacked in
                // CreateReaderobj_DoWork. RunWorkerCompleted is raised on the synchronization
                // context where RunWorkerAsync was called, so a call from the UI thread brings the
                // completion alerts back to that thread.
                bg.RunWorkerAsync(p_objFilter);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: Readerdata() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }

        }

        /// <summary>
        /// Lets the writer halt reading through the same StopReader call that the UI uses via
        /// StopReaderCalled.
        /// </summary>
        void m_WritingManager_eveStopReader()
        {
            try
            {
                m_ReadingManager.StopReader();
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_WritingManager_eveStopReader() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Relays the writer's per-item count to this class's subscribers; an exception thrown by a
        /// subscriber is logged here and does not reach the writer.
        /// </summary>
        public void m_WritingManager_eve_UpdateCount(ItemInfo p_ObjInfo, int p_Count, string p_MailBoxName)
        {
            try
            {
                if (eve_UpdateCount != null)
                    eve_UpdateCount(p_ObjInfo, p_Count, p_MailBoxName);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("WritingManager class : m_WritingManager_eve_UpdateCount() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        void bg_Writer_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Repeats the dated-folder creation on a worker thread and brackets it with m_isdone, so a
        /// caller polling the flag knows when it has finished.
        /// </summary>
        void CreateWriterobj_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                m_isdone = false;
                m_WritingManager.CreateSysdateFolder(m_DestinationFolderPath, m_SourceFilePath
                                                ,ref SaveEMLPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: CreateWriterobj_DoWork() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
            finally
            {
                m_isdone = true;
            }
        }



        /// <summary>
        /// Public entry used to cancel a running export; the completion alert reports a stop only
        /// when FilterControl.Stopflag is set.
        /// </summary>
        public void StopReaderCalled()
        {
            try
            {
                m_ReadingManager.StopReader();
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: StopReaderCalled() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// DoWork catches its own exceptions, so e.Error is not examined here; the outcome comes
        /// from the shared stop flag and the reader's failure flag instead.
        /// </summary>
        void bg_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (onCompleteProgress != null)
                    onCompleteProgress();

                // The checks are in priority order: a user stop is reported even if some files had
                // already failed, and a read failure is reported in place of success.
                if (FilterControl.Stopflag)
                    SysUtil.ShowAlert(MessageClass.ProductName, " Export Stopped. ", Choice.OK, IconType.Warning);
                else if (m_ReadingManager.m_IsReadFailed)
                    SysUtil.ShowAlert(MessageClass.ProductName, " Export Failed: one or more NSF files could not be read. ", Choice.OK, IconType.Warning);
                else
                {
                    SysUtil.ShowAlert(MessageClass.ProductName, " Export Completed Successfully. ", Choice.OK, IconType.Information);

                    // Logged at error level, so success entries show up next to failures in the
                    // log.
                    m_objLogFile.Error("NSFConverterManager: Export Completed Successfully: ");
                }

                // Cleared after any outcome, so the next export starts from an empty file list; if
                // an alert throws, this line and the button event are skipped.
                FilterControl.arrFileList.Clear();

                if (AfterexportingEnableBtn != null)
                    AfterexportingEnableBtn();
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: bg_RunWorkerCompleted() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
            finally
            {
                try
                {
                    // Done in finally so the chosen output formats never carry over into the next
                    // export, even when the alert or the events above throw.
                    FilterControl.Export_ToEML = false;
                    FilterControl.Export_ToMSG = false;
                    FilterControl.Export_ToPDF = false;
                }
                catch (Exception p_EX)
                {
                    m_objLogFile.Error("NSFConverterManager: bg_RunWorkerCompleted() : " + p_EX.Message);
                    m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
                }
            }
        }

        /// <summary>
        /// Tells subscribers that scanning ended, then releases and clears the writer object. Each
        /// step has its own try, so a failing Release still leads to the null assignment, and the
        /// finally block clears it again if a subscriber to eveCheckingScan throws.
        /// </summary>
        void m_ReadingManager_ScanCompletion()
        {
            try
            {
                if (eveCheckingScan != null)
                    eveCheckingScan();

                try
                {
                    m_WritingManager.m_ObjWriter.Release();
                }
                catch (Exception)
                { }


                try
                {
                    m_WritingManager.m_ObjWriter = null;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: bg_RunWorkerCompleted() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
            finally
            {
                try
                {
                    m_WritingManager.m_ObjWriter = null;
                }
                catch (Exception p_EX)
                {
                    m_objLogFile.Error("NSFConverterManager: m_ReadingManager_ScanCompletion() : " + p_EX.Message);
                    m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and blocks until ReaderObject returns; any exception is
        /// logged, so the worker still completes normally and bg_RunWorkerCompleted runs.
        /// </summary>
        void CreateReaderobj_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                NSFFilterOption p_objFilter = (NSFFilterOption)e.Argument;

                m_ReadingManager.ReaderObject(p_objFilter, m_DestinationFolderPath,SaveEMLPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: CreateReaderobj_DoWork() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Public and written as remove-then-add for every event, so calling it again does not make
        /// any reader event fire a handler twice.
        /// </summary>
        public void RegisterUserDefineEvents()
        {
            try
            {


                m_ReadingManager.ScanCompletion -= new ReadingManager.Scanning(m_ReadingManager_ScanCompletion);
                m_ReadingManager.ScanCompletion += new ReadingManager.Scanning(m_ReadingManager_ScanCompletion);

                m_ReadingManager.EventForMail -= new ReadingManager.event_Mail(m_ReadingManager_EventForMail);
                m_ReadingManager.EventForMail += new ReadingManager.event_Mail(m_ReadingManager_EventForMail);

                m_ReadingManager.EventForContacts -= new ReadingManager.event_Contacts(m_ReadingManager_EventForContacts);
                m_ReadingManager.EventForContacts += new ReadingManager.event_Contacts(m_ReadingManager_EventForContacts);

                m_ReadingManager.EventForCalendars -= new ReadingManager.event_Calendars(m_ReadingManager_EventForCalendars);
                m_ReadingManager.EventForCalendars += new ReadingManager.event_Calendars(m_ReadingManager_EventForCalendars);

                m_ReadingManager.EventForTask -= new ReadingManager.event_Tasks(m_ReadingManager_EventForTask);
                m_ReadingManager.EventForTask += new ReadingManager.event_Tasks(m_ReadingManager_EventForTask);

                m_ReadingManager.EventForJournal -= new ReadingManager.event_Journal(m_ReadingManager_EventForJournal);
                m_ReadingManager.EventForJournal += new ReadingManager.event_Journal(m_ReadingManager_EventForJournal);

                m_ReadingManager.EventForFolder -= new ReadingManager.event_Folder(m_ReadingManager_EventForFolder);
                m_ReadingManager.EventForFolder += new ReadingManager.event_Folder(m_ReadingManager_EventForFolder);

                m_ReadingManager.EventForMailbox -= new ReadingManager.event_Mailbox(m_ReadingManager_EventForMailbox);
                m_ReadingManager.EventForMailbox += new ReadingManager.event_Mailbox(m_ReadingManager_EventForMailbox);

                m_ReadingManager.EventFolderCompletion -= new ReadingManager.event_FolderCompletion(m_ReadingManager_EventFolderCompletion);
                m_ReadingManager.EventFolderCompletion += new ReadingManager.event_FolderCompletion(m_ReadingManager_EventFolderCompletion);

                m_ReadingManager.UpdateUIProgressbar -= new ReadingManager.UIProgressBar(m_ReadingManager_UpdateUIProgressbar);
                m_ReadingManager.UpdateUIProgressbar += new ReadingManager.UIProgressBar(m_ReadingManager_UpdateUIProgressbar);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: RegisterUserDefineEvents() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Lets the writer finish the current folder, using the source folder path captured in
        /// Readerdata.
        /// </summary>
        void m_ReadingManager_EventFolderCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            try
            {
                m_WritingManager.FolderCompletion(m_DestinationFolderPath, m_SourceFilePath, p_ClsFolderCompletion, m_FolderPath);

            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventFolderCompletion() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the reader's percentage to updateProgress without scaling or clamping.
        /// </summary>
        void m_ReadingManager_UpdateUIProgressbar(int p_iPercentatge)
        {
            try
            {
                if (updateProgress != null)
                    updateProgress(p_iPercentatge);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_UpdateUIProgressbar() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// The count event is raised only after Mailboxfound returns; if the writer throws,
        /// updateFileCount is not raised for that mailbox.
        /// </summary>
        void m_ReadingManager_EventForMailbox(object p_obj)
        {
            try
            {
                m_WritingManager.Mailboxfound(m_DestinationFolderPath, m_SourceFilePath, p_obj,SaveEMLPath);

                if (updateFileCount != null)
                    updateFileCount();

            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForMailbox() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the journal, task, calendar and contact handlers, folders and mails are passed
        /// without m_FolderPath.
        /// </summary>
        void m_ReadingManager_EventForFolder(object p_obj)
        {
            try
            {
                m_WritingManager.FolderFound(m_DestinationFolderPath, m_SourceFilePath, p_obj);

            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForFolder() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Like the other item handlers, this catches and logs, so an item the writer rejects does
        /// not raise an exception back into the reader.
        /// </summary>
        void m_ReadingManager_EventForJournal(TORTEZA.SysMessagingItems.JournalItem p_objJournal)
        {
            try
            {
                m_WritingManager.JournalFound(m_DestinationFolderPath, m_SourceFilePath, p_objJournal, m_FolderPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForJournal() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        void m_ReadingManager_EventForTask(TORTEZA.SysMessagingItems.TaskItem p_objTask)
        {
            try
            {

                m_WritingManager.TaskFound(m_DestinationFolderPath, m_SourceFilePath, p_objTask, m_FolderPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForTask() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        void m_ReadingManager_EventForCalendars(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment)
        {
            try
            {

                m_WritingManager.CalendarFound(m_DestinationFolderPath, m_SourceFilePath, p_objAppointment, m_FolderPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForCalendars() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        void m_ReadingManager_EventForContacts(TORTEZA.SysMessagingItems.ContactItem p_objContact)
        {
            try
            {
                m_WritingManager.ContactFound(m_DestinationFolderPath, m_SourceFilePath, p_objContact, m_FolderPath);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForContacts() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

        /// <summary>
        /// Mail arrives as an untyped object and is passed to the writer unchanged, along with the
        /// two paths captured in Readerdata.
        /// </summary>
        void m_ReadingManager_EventForMail(object p_obj)
        {
            try
            {
                m_WritingManager.MailFound(m_DestinationFolderPath, m_SourceFilePath, p_obj);
            }
            catch (Exception p_EX)
            {
                m_objLogFile.Error("NSFConverterManager: m_ReadingManager_EventForMail() : " + p_EX.Message);
                m_objLogFile.Error("Stack Strace :: " + p_EX.StackTrace);
            }
        }

    }
}
