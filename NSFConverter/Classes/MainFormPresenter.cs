/*
 * Relays an NSFConverterManager's export events to the Status_Report form: it fills per-mailbox
 * item counts and status cells in the status grid, drives the overall progress bar, and switches
 * the form's buttons when exporting ends. The FilterUserControl constructor creates the manager
 * and subscribes every handler, and InitializeReader then starts reading with the destination path
 * typed on that control. Handlers move work onto the status form's thread with InvokeRequired and
 * Invoke before touching controls. They share m_ObjStatus, the file counter, and the last mailbox
 * name and status seen by the count handler, and they read static state from FilterControl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;
using TORTEZA.Writer;
using System.Data;
using NSFConverter.Manager;

namespace NSFConverter.Classes
{
    class MainFormPresenter
    {
        #region .............. Class Level Variables ...................
        /// <summary>
        /// Status form whose grid and progress bar the handlers update; InitializeReader and each
        /// count event reassign it from m_FilterUserControl.StatusReportObj, so handlers that run
        /// before either of those find it null.
        /// </summary>
        private   Status_Report m_ObjStatus = null;
        /// <summary>
        /// Incremented once per updateFileCount event; updateProgress treats (counter - 1) as files
        /// already finished, so the counter includes the file in progress.
        /// </summary>
        private   int m_iFileCounter = 0;
        private FilterUserControl m_FilterUserControl = null;
        public MainUserControl m_MainUserContrl = null;
        DataTable m_datatable = null;
        long m_FileSize = 0;
        long m_MailSize = 0;
        public static long addedMailSize = 0;
        public NSFConverterManager m_ObjManager = null;
        public string m_DestTempFilePath = null;
        private Status_Report m_ObjStatusReport = null;
        /// <summary>
        /// Snapshot taken by the count handler and replayed by m_ObjManager_ChkScan when the
        /// manager signals a scan check.
        /// </summary>
        private string m_MailboxName = null;
        /// <summary>
        /// Status cell text of the grid row last matched in the count handler.
        /// </summary>
        private string m_Status = null;
        #endregion .............. Class Level Variables ...................

        #region ................ LOG ..................................
        public static ILog m_objLogFile = LogManager.GetLogger("MainFormPresenter class");
        #endregion ................ LOG ..................................

        #region ................ Delegates ............................

        public delegate void ProgressCompleted();
        public delegate void EnableButtons();
        public event EnableButtons Enablebtn;

        public delegate void EnableBodyPanel();
        public event EnableBodyPanel EnableMainPanel;
        public delegate void UpdateFinalProgressbar();
        public delegate void CheckProgress(int p_iPercentatge);
        #endregion ................ Delegates ............................

        #region .............. Constructor  ...................
      
        /// <summary>
        /// Each -= runs before its += so a handler is attached only once, even if the same method
        /// were already subscribed on the manager.
        /// </summary>
        internal MainFormPresenter(FilterUserControl p_UiControl)
        {
            m_FilterUserControl = p_UiControl;
            m_ObjManager = new NSFConverterManager(m_FilterUserControl);
            m_ObjManager.eve_UpdateCount -= new NSFConverterManager.UpdateCount(m_ObjManager_eve_UpdateCount);
            m_ObjManager.eve_UpdateCount += new NSFConverterManager.UpdateCount(m_ObjManager_eve_UpdateCount);
            m_ObjManager.updateFileCount -= new NSFConverterManager.UpdateFileCount(m_ObjManager_updateFileCount);
            m_ObjManager.updateFileCount += new NSFConverterManager.UpdateFileCount(m_ObjManager_updateFileCount);
            m_ObjManager.onCompleteProgress -= new NSFConverterManager.CompleteProgress(m_ObjManager_onCompleteProgress);
            m_ObjManager.onCompleteProgress += new NSFConverterManager.CompleteProgress(m_ObjManager_onCompleteProgress);
            m_ObjManager.updateProgress -= new NSFConverterManager.UpdateProgress(m_ObjManager_updateProgress);
            m_ObjManager.updateProgress += new NSFConverterManager.UpdateProgress(m_ObjManager_updateProgress);
            m_ObjManager.AfterexportingEnableBtn -= new NSFConverterManager.EnableBtn(m_ObjManager_AfterexportingEnableBtn);
            m_ObjManager.AfterexportingEnableBtn += new NSFConverterManager.EnableBtn(m_ObjManager_AfterexportingEnableBtn);
            m_ObjManager.eveCheckingScan -= new NSFConverterManager.CheckScanning(m_ObjManager_ChkScan);
            m_ObjManager.eveCheckingScan += new NSFConverterManager.CheckScanning(m_ObjManager_ChkScan);
        }

        /// <summary>
        /// Re-enters itself on the status form's thread, then updates the status column from the
        /// mailbox name and status stored by the last count event.
        /// </summary>
        private void m_ObjManager_ChkScan()
        {
            if (m_ObjStatus.InvokeRequired)
                m_ObjStatus.Invoke(new NSFConverterManager.CheckScanning(m_ObjManager_ChkScan));
            else
                m_ObjManager_eve_UpdateStatus(m_MailboxName, m_Status);
        }

        /// <summary>
        /// Hooked to the status form's EnablePanel event after export; puts the main user control
        /// back into the main body panel and empties its file inputs, grid and checkbox.
        /// Application.DoEvents lets the panel redraw with the swapped control before the fields
        /// are cleared.
        /// </summary>
        private void m_ObjStatus_EnablePanel()
        {
            try
            {
                if (MessageClass.IsDemoversion)
                {
                   int NSFFilecount = 0;
                   MainForm form = FilterControl.m_objMainForm;
                   MainUserControl usercontrol = FilterControl.M_UserControlObject;
                    form.MainBodyPanel.Controls.Clear();
                    form.MainBodyPanel.Controls.Add(usercontrol);
                    Application.DoEvents();
                    usercontrol.txt_SelectFile.Clear();
                    usercontrol.txt_NamesNSF.Clear();
                    usercontrol.txt_ForFolder.Clear();
                    usercontrol.dtGridViewFiles.Rows.Clear();
                    usercontrol.m_Checkbox.Checked = false;
                }
                else
                {
                    MainForm form = FilterControl.m_objMainForm;
                    MainUserControl usercontrol = FilterControl.M_UserControlObject;
                    form.MainBodyPanel.Controls.Clear();
                    form.MainBodyPanel.Controls.Add(usercontrol);
                    Application.DoEvents();
                    usercontrol.txt_SelectFile.Clear();
                    usercontrol.txt_NamesNSF.Clear();
                    usercontrol.txt_ForFolder.Clear();
                    usercontrol.dtGridViewFiles.Rows.Clear();
                    usercontrol.m_Checkbox.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> m_ObjStatus_EnablePanel() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }

        /// <summary>
        /// Marks the status strip as finished, runs the button switch on the form's thread, and
        /// then subscribes the panel reset to the form's EnablePanel event.
        /// </summary>
        private void m_ObjManager_AfterexportingEnableBtn()
        {
            m_ObjStatus.toolStripStatusLabel1.Text = "Exporting Completed";
                m_ObjStatus.Invoke(new EnableButtons(MainFormPresenter_Enablebtn));
            m_ObjStatus.EnablePanel += new Status_Report.EnableMainBodyPanel(m_ObjStatus_EnablePanel);
        }
        /// <summary>
        /// Moves the status form to its finished layout: Stop and Cancel are hidden, Save Report is
        /// shown, and Report and OK become clickable.
        /// </summary>
        private void MainFormPresenter_Enablebtn()
        {
            try
            {
                m_ObjStatus.btnStop.Visible = false;
                m_ObjStatus.btnSaveReport.Visible = true;
                m_ObjStatus.btnCancel.Visible = false;
                m_ObjStatus.btnReport.Enabled = true;
                m_ObjStatus.btnOk.Enabled = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> MainFormPresenter_Enablebtn() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }

        }

        /// <summary>
        /// Ignores the passed mailbox name and uses FilterControl.MailBoxName instead. Rows change
        /// only while FilterControl.ScanComplete is true.
        /// </summary>
        internal void m_ObjManager_eve_UpdateStatus(string p_MailBoxName, string p_Status)
        {
            try
            {
                p_MailBoxName = FilterControl.MailBoxName;
                if (!string.IsNullOrEmpty(p_MailBoxName) && !string.IsNullOrEmpty(p_Status))
                {
                    foreach (DataGridViewRow dr in m_ObjStatus.grdvwCurrent.Rows)
                    {
                        // Drops everything from the last dot, e.g. "box.nsf" becomes "box", to
                        // match the file name held in column 8. A name with no dot makes Substring
                        // throw, and the catch below logs it.
                        string strFileName = p_MailBoxName.Substring(0, p_MailBoxName.LastIndexOf("."));
                        if ((dr.Cells[8].Value).ToString() == strFileName)
                        {
                            if (FilterControl.ScanComplete)
                            {
                                dr.Cells["Status"].Value = "Completed";
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With a mailbox name but no status, every row is marked Completed rather than
                    // only the matching one; with no mailbox name, nothing changes.
                    foreach (DataGridViewRow dr in m_ObjStatus.grdvwCurrent.Rows)
                    {
                        if (!string.IsNullOrEmpty(p_MailBoxName))
                        {
                            if (FilterControl.ScanComplete)
                            {
                                dr.Cells["Status"].Value = "Completed";
                            }
                        }
                    }
                }

                float fPercentage = 0;
                int percentage = 0;
                m_datatable = MainUserControl.m_NSFFileTable;
                fPercentage = m_iFileCounter / (float)m_datatable.Rows.Count * 100;
                percentage = (int)fPercentage;
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> m_ObjManager_eve_UpdateStatus() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }

        }

        /// <summary>
        /// Refreshes the status form reference on every call, so it follows whatever form the
        /// filter control holds at that moment.
        /// </summary>
        internal void m_ObjManager_eve_UpdateCount(ItemInfo p_ObjINfo, int p_Count, string p_MailBoxName)
        {
            try
            {
            m_MailboxName = FilterControl.MailBoxName;
            m_ObjStatus = m_FilterUserControl.StatusReportObj;
            if (m_ObjStatus.InvokeRequired)
            {
                // Re-raises the same call with the same arguments on the form's thread and
                // returns, so the grid is touched only there.
                m_ObjStatus.Invoke(new NSFConverterManager.UpdateCount(m_ObjManager_eve_UpdateCount), p_ObjINfo, p_Count, p_MailBoxName);
                return;
            }
            // Removes the last dot and the three characters after it, e.g. "user.nsf" becomes
            // "user". A shorter extension makes Remove throw, which the catch logs.
            int i = p_MailBoxName.LastIndexOf('.');
            if (i != -1)
                p_MailBoxName = p_MailBoxName.Remove(i, 4);
            DataGridViewRow drow = null;
            if (!m_ObjStatus.InvokeRequired)
            {
                foreach (DataGridViewRow dr in m_ObjStatus.grdvwCurrent.Rows)
                {
                    // Column 8 holds the mailbox file name without extension; only the first
                    // matching row is updated.
                    if ((dr.Cells[8].Value).ToString() == p_MailBoxName)
                    {
                        m_Status = dr.Cells["Status"].Value.ToString();
                        drow = dr;
                        // The count column depends on item type: mail goes to 12, calendar to 11,
                        // journal to 13, task to 14, and any other type to 10.
                        switch (p_ObjINfo.Type)
                        {
                            case ItemType.Mail:
                                dr.Cells[12].Value = p_Count;
                                break;
                            case ItemType.Calander:
                                dr.Cells[11].Value = p_Count;
                                break;
                            case ItemType.Journal:
                                dr.Cells[13].Value = p_Count;
                                break;
                            case ItemType.Task:
                                dr.Cells[14].Value = p_Count;
                                break;
                            default:
                                dr.Cells[10].Value = p_Count;
                                break;
                        }
                        break;
                    }
                }
            }

            Application.DoEvents();

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> m_ObjManager_eve_UpdateCount() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads the file total from the shared NSF file table; an empty table makes the division
        /// below throw, and the catch logs it.
        /// </summary>
        private void m_ObjManager_updateProgress(int p_iPercentatge)
        {
            int percentage = 0;
            int icount = 0;
            m_datatable = MainUserControl.m_NSFFileTable;
            int datafiles = m_datatable.Rows.Count;
            try
            {
                // The manager sends -100 when drive space runs out; the alert is shown and the
                // method returns once it is confirmed with OK.
                if (p_iPercentatge == -100)
                {
                    if (SysUtil.ShowAlert(MessageClass.ProductName, "  Please free up some drive space.  ", Choice.OK, IconType.Warn) == DialogResult.OK)
                    {
                        return;
                    }
                }
                if (p_iPercentatge > 100)
                {
                }
                // Overall progress is finished files as a share of all files plus this file's
                // percentage scaled by the file count, both in integer division. With 4 files,
                // counter 2 and 50 percent: 1 * 100 / 4 = 25, plus 50 / 4 = 12, giving 37.
                int iprogress = (m_iFileCounter - 1) * 100 / datafiles;
                iprogress += p_iPercentatge / datafiles;
                m_ObjStatus.Invoke(new CheckProgress(checkProgressBar), iprogress);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> m_ObjManager_updateProgress() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }

        private void m_ObjManager_updateFileCount()
        {
            m_iFileCounter++;
        }

        /// <summary>
        /// Runs on the form's thread; values above 100 are shown as 100 so the bar stays within its
        /// range.
        /// </summary>
        void checkProgressBar(int percentage)
        {
            try
            {
                if (percentage <= 100)
                    m_ObjStatus.prgBarFinalStatus.Value = percentage;
                if (percentage > 100)
                {
                    m_ObjStatus.prgBarFinalStatus.Value = 100;
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> checkProgressBar() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }

        #region................ Final ProgressBar Update .............
        /// <summary>
        /// Fired when the manager finishes; fills the bar on the form's thread whether or not the
        /// caller is already on it.
        /// </summary>
        private void m_ObjManager_onCompleteProgress()
        {
            try
            {
                if (m_ObjStatus.InvokeRequired)
                {
                    m_ObjStatus.Invoke(new ProgressCompleted(ProgressIncreased));
                }
                else
                {
                    ProgressIncreased();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> m_ObjManager_onCompleteProgress() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }

        /// <summary>
        /// Disables Stop because nothing is left to stop, and sets the bar to 100 regardless of the
        /// computed progress.
        /// </summary>
        private void ProgressIncreased()
        {
            try
            {
                m_ObjStatus.btnStop.Enabled = false;
                m_ObjStatus.prgBarFinalStatus.Value = 100;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> ProgressIncreased() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }

        /// <summary>
        /// Progress from whole files only: 3 counted files out of 4 rows gives 3 / 4 * 100 = 75.
        /// Values above 100 are clamped.
        /// </summary>
        private void updateFinalProgressbar()
        {
            float fPercentage = 0;
            int percentage = 0;
            m_datatable = MainUserControl.m_NSFFileTable;
            try
            {
                fPercentage = m_iFileCounter / (float)m_datatable.Rows.Count * 100;
                percentage = (int)fPercentage;
                if (percentage <= 100)
                {
                    m_ObjStatus.prgBarFinalStatus.Value = percentage;
                }
                else if (percentage > 100)
                {
                    m_ObjStatus.prgBarFinalStatus.Value = 100;
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUsrCntrl class -> updateFinalProgressbar() : " + ex.Message);
            }
        }
        #endregion................ Final ProgressBar Update .............
        #endregion ................ Constructor  ...................


        #region................ User Functions .........................
        /// <summary>
        /// Clears every field, then keeps only the main user control. No manager is created and no
        /// events are subscribed, so InitializeReader needs an instance built from a
        /// FilterUserControl.
        /// </summary>
        internal MainFormPresenter(MainUserControl p_UiControl)
        {
            m_ObjStatus = null;
            m_iFileCounter = 0;
            m_FilterUserControl = null;
            m_MainUserContrl = null;
            m_datatable = null;
            m_FileSize = 0;
            m_MailSize = 0;
            m_ObjManager = null;
            m_DestTempFilePath = null;
            m_ObjStatusReport = null;
            m_MailboxName = null;
            m_Status = null;
            try
            {
                m_MainUserContrl = p_UiControl;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> MainFormPresenter() : " + Ex.Message);
                m_objLogFile.Error("Stack Strace :: " + Ex.Message);
            }

        }
        /// <summary>
        /// Captures the status form before reading starts so the event handlers have a target, then
        /// hands the destination path text and filter options to the manager.
        /// </summary>
        internal void InitializeReader(NSFFilterOption p_objFilter)
        {
            try
            {
                m_ObjStatus = m_FilterUserControl.StatusReportObj;
                string sDestPath = m_FilterUserControl.txt_DestinationPath.Text;

                m_ObjManager.Readerdata(sDestPath, p_objFilter);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainFormPresenter class -> InitializeReader() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.Message);
            }
        }
        #endregion................ User Functions .........................
    }
}
