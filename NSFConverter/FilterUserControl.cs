/*
 * Shows the wizard step where the user picks item types, an output format, a naming convention and
 * an existing destination folder. On Convert, the user's choices are copied into the static
 * FilterControl fields and an NSFFilterOption, which the reading and writing managers read. A
 * status report dialog is then built, a presenter starts the reader, and the dialog is shown
 * modally. The advanced-settings and task-filter dialogs are kept between clicks and read only at
 * Convert time. Stop and Cancel on the report both set the static stop flag and ask the manager to
 * stop.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using NSFConverter.Classes;
using SysFramework.Tools;

namespace NSFConverter
{
    /// <summary>
    /// Step 2 of the wizard: the items, the output format, the naming convention and the destination; Convert.
    /// </summary>
    public class FilterUserControl : UserControl
    {
        #region Variables Declaration
        /// <summary>
        /// Static, so every instance of the control logs through the same logger.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("FilterUserControl");

        public delegate void OnPrev();
        /// <summary>
        /// Raised by Back; the host decides which step to show.
        /// </summary>
        public event OnPrev prev;

        /// <summary>The file naming conventions, in the order of WritingManager.SelectNamingConvention's cases.</summary>
        internal static readonly string[] m_arrNamingConventions = {
            "Subject",
            "Subject + Date (DD-MM-YYYY)",
            "From + Subject + Date (YYYY-MM-DD)",
            "Date (DD-MM-YYYY) + From + Subject",
            "Date (YYYY-MM-DD) + From + Subject",
            "Date (MM-DD-YYYY) + Subject + From",
            "Date (YYYY-MM-DD) + Subject",
            "Auto Increment" };

        /// <summary>The live status report of the conversion.</summary>
        public Status_Report StatusReportObj = null;
        /// <summary>
        /// Created anew on each Convert; btnStop_Click reaches the manager through it.
        /// </summary>
        private MainFormPresenter m_objPresenter = null;
        /// <summary>
        /// Null when the dialog was never opened or was reset; SetAdvanceSettings then applies no
        /// advanced options.
        /// </summary>
        internal AdvanceSetting m_objAdvanceSetting = null;
        /// <summary>
        /// Kept across clicks so the dialog keeps its values; it is only used when its Apply flag
        /// is set.
        /// </summary>
        internal Task_Date_Filter m_objTaskDateFilter = null;

        private Label lblStep;
        private GroupBox grpItems;
        internal CheckBox chkMails;
        internal CheckBox chkContacts;
        internal CheckBox chkCalendar;
        internal CheckBox chkTask;
        internal CheckBox chkJournal;
        internal CheckBox chkAllDoc;
        private GroupBox grpFormat;
        internal RadioButton rdoEML;
        internal RadioButton rdoMSG;
        internal RadioButton rdoPDF;
        private Label lblNaming;
        internal ComboBox cmbNamingConvention;
        private Label lblDestination;
        public TextBox txt_DestinationPath;
        private Button btnBrowseDestination;
        private Button btnBack;
        internal Button btnAdvanceSetting;
        internal Button btnTaskFilter;
        internal Button btnConvert;
        #endregion Variables Declaration

        #region Constructor
        public FilterUserControl()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Event Handlers
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (prev != null)
                prev();
        }

        private void btnBrowseDestination_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the dialog; Cancel leaves the current path unchanged.
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    if (objDialog.ShowDialog() == DialogResult.OK)
                        txt_DestinationPath.Text = objDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUserControl class : btnBrowseDestination_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            try
            {
                // All Documents alone is enough to pass this check.
                if (!(chkMails.Checked || chkContacts.Checked || chkCalendar.Checked || chkTask.Checked || chkJournal.Checked || chkAllDoc.Checked))
                {
                    SysUtil.ShowAlert(MessageClass.ProductName, "Please select at least one item type to convert.", Choice.OK, IconType.Warning);
                    return;
                }
                // Directory.Exists is false for an empty or invalid path, so this also catches an
                // empty box.
                if (!Directory.Exists(txt_DestinationPath.Text))
                {
                    SysUtil.ShowAlert(MessageClass.ProductName, "Please select a destination folder that exists.", Choice.OK, IconType.Warning);
                    return;
                }
                // The statics and the filter option are filled before the presenter starts the
                // reader, and both report buttons are wired before the dialog can be shown.
                SetFilterControl();
                NSFFilterOption objFilterOption = new NSFFilterOption();
                SetAdvanceSettings(objFilterOption);
                StatusReportObj = new Status_Report();
                StatusReportObj.btnStop.Click += new EventHandler(btnStop_Click);
                StatusReportObj.btnCancel.Click += new EventHandler(btnStop_Click);
                m_objPresenter = new MainFormPresenter(this);
                m_objPresenter.InitializeReader(objFilterOption);
                // ShowDialog blocks until the report is closed; only then is it disposed.
                StatusReportObj.ShowDialog(this);
                StatusReportObj.Dispose();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUserControl class : btnConvert_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                // Any exception in starting the conversion, such as an unreadable CSV file, is
                // logged and shown to the user.
                SysUtil.ShowAlert(MessageClass.ProductName, "The conversion could not be started: " + ex.Message, Choice.OK, IconType.Warning);
            }
        }
        /// <summary>
        /// Advanced settings; Reset clears them.
        /// </summary>
        private void btnAdvanceSetting_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_objAdvanceSetting == null)
                    m_objAdvanceSetting = new AdvanceSetting();
                m_objAdvanceSetting.ShowDialog(this);
                // After a Reset, the dialog is dropped so the next click opens a fresh one and
                // Convert sees no advanced settings.
                if (m_objAdvanceSetting.IsResetAdvSetting)
                    m_objAdvanceSetting = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUserControl class : btnAdvanceSetting_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Task date filter; only a range that Apply accepted reaches the Convert.
        /// </summary>
        private void btnTaskFilter_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_objTaskDateFilter == null)
                    m_objTaskDateFilter = new Task_Date_Filter();
                // Cleared before each opening, so closing the dialog without Apply turns the date
                // filter off for the next Convert.
                m_objTaskDateFilter.IsApplyClick = false;
                m_objTaskDateFilter.ShowDialog(this);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUserControl class : btnTaskFilter_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stop (and Cancel) on the status report: the reader stops at its next document and no further NSF file is read.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            try
            {
                // The presenter was set before the report dialog was shown, so m_objPresenter is
                // not null when either button is clicked.
                FilterControl.Stopflag = true;
                m_objPresenter.m_ObjManager.StopReaderCalled();
                StatusReportObj.btnStop.Enabled = false;
                StatusReportObj.MarkStopped();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FilterUserControl class : btnStop_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion Event Handlers

        #region User Functions
        /// <summary>
        /// Writes the user's choices where the reading and writing managers read them.
        /// </summary>
        private void SetFilterControl()
        {
            FilterControl.mails = chkMails.Checked;
            FilterControl.Contacts = chkContacts.Checked;
            FilterControl.Calender = chkCalendar.Checked;
            FilterControl.Task = chkTask.Checked;
            FilterControl.Journal = chkJournal.Checked;
            // Both statics get the same value.
            FilterControl.AllDoc = FilterControl.AllDocFlag = chkAllDoc.Checked;
            FilterControl.Export_ToEML = rdoEML.Checked;
            FilterControl.Export_ToMSG = rdoMSG.Checked;
            FilterControl.Export_ToPDF = rdoPDF.Checked;
            // An index into m_arrNamingConventions; the list is a drop-down list preset to 0.
            FilterControl.NamingConventionIndex = cmbNamingConvention.SelectedIndex;
            FilterControl.DestinationPath = txt_DestinationPath.Text;
            // A relative folder name.
            FilterControl.FailReportPath = "Failure Report";
            FilterControl.RemoveEncryptionFlag = false;
        }
        /// <summary>
        /// Hands on what the advanced settings and the task date filter applied; the CSV file's rows map Notes names to addresses.
        /// </summary>
        private void SetAdvanceSettings(NSFFilterOption p_objFilterOption)
        {
            // The CSV path and mapping are cleared on every Convert, so a mapping from an earlier
            // run is not carried over.
            MessageClass.strCSVFilePath = null;
            MessageClass.CSVDictionary.Clear();
            if (m_objAdvanceSetting != null && m_objAdvanceSetting.IsApplyClick)
            {
                p_objFilterOption.IsHTMLFormatting = m_objAdvanceSetting.IsHTMLFormatting;
                p_objFilterOption.IsInternetHeader = m_objAdvanceSetting.IsInternetHeader;
                p_objFilterOption.IsRemoveEncryption = m_objAdvanceSetting.IsRemoveEncryption;
                p_objFilterOption.IsAllDocuments = m_objAdvanceSetting.IsAllDocuments;
                p_objFilterOption.IsDocLink = m_objAdvanceSetting.IsDockLink;
                p_objFilterOption.MaintainFolderHierarchy = m_objAdvanceSetting.IsFolderHierarchy;
                p_objFilterOption.IsSetSMTPManually = m_objAdvanceSetting.IsSetSMTP;
                p_objFilterOption.SMTPAddressForm = m_objAdvanceSetting.strSMTPFormat;
                p_objFilterOption.DomainName = m_objAdvanceSetting.strDomainName;
                p_objFilterOption.IsAddCSV = m_objAdvanceSetting.IsAddCsv;
                if (m_objAdvanceSetting.IsAddCsv)
                {
                    MessageClass.strCSVFilePath = m_objAdvanceSetting.strCSVFilePath;
                    foreach (string[] arrRow in File.ReadAllLines(MessageClass.strCSVFilePath).Skip(1).Select(l => l.Split(',')).Where(a => a.Length == 2))
                        MessageClass.CSVDictionary[arrRow[0].Trim()] = arrRow[1].Trim();
                }
            }
            // The date range is used only when the dialog was applied and both exclude flags are
            // set.
            if (m_objTaskDateFilter != null && m_objTaskDateFilter.IsApplyClick && m_objTaskDateFilter.IsExcludDt && m_objTaskDateFilter.chkExcludeDt.Checked)
            {
                p_objFilterOption.ToDoDateFilter = true;
                p_objFilterOption.ToDo_CreatedOn_From = m_objTaskDateFilter.TaskFrom;
                p_objFilterOption.ToDo_CreatedOn_To = m_objTaskDateFilter.TaskTo;
            }
        }
        #endregion User Functions

        #region Component Designer generated code
        /// <summary>
        /// The check boxes are laid out three to a row: column i % 3 and row i / 3, so Journals (i
        /// = 4) is placed at (155, 55).
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStep = new Label();
            this.grpItems = new GroupBox();
            this.chkMails = new CheckBox();
            this.chkContacts = new CheckBox();
            this.chkCalendar = new CheckBox();
            this.chkTask = new CheckBox();
            this.chkJournal = new CheckBox();
            this.chkAllDoc = new CheckBox();
            this.grpFormat = new GroupBox();
            this.rdoEML = new RadioButton();
            this.rdoMSG = new RadioButton();
            this.rdoPDF = new RadioButton();
            this.lblNaming = new Label();
            this.cmbNamingConvention = new ComboBox();
            this.lblDestination = new Label();
            this.txt_DestinationPath = new TextBox();
            this.btnBrowseDestination = new Button();
            this.btnBack = new Button();
            this.btnAdvanceSetting = new Button();
            this.btnTaskFilter = new Button();
            this.btnConvert = new Button();
            this.grpItems.SuspendLayout();
            this.grpFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblStep
            // 
            this.lblStep.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblStep.Location = new Point(12, 10);
            this.lblStep.Size = new Size(600, 20);
            this.lblStep.Text = "Step 2: Select the items, the output format and the destination";
            // 
            // grpItems
            // 
            this.chkMails.Text = "Mails";
            this.chkMails.Checked = true;
            this.chkContacts.Text = "Contacts";
            this.chkCalendar.Text = "Calendar";
            this.chkTask.Text = "Tasks";
            this.chkJournal.Text = "Journals";
            this.chkAllDoc.Text = "All Documents";
            CheckBox[] arrItems = { this.chkMails, this.chkContacts, this.chkCalendar, this.chkTask, this.chkJournal, this.chkAllDoc };
            for (int i = 0; i < arrItems.Length; i++)
            {
                arrItems[i].Location = new Point(15 + (i % 3) * 140, 25 + (i / 3) * 30);
                arrItems[i].Size = new Size(130, 22);
            }
            this.grpItems.Controls.AddRange(arrItems);
            this.grpItems.Location = new Point(12, 40);
            this.grpItems.Size = new Size(440, 95);
            this.grpItems.Text = "Items to convert";
            // 
            // grpFormat
            // 
            this.rdoEML.Text = "EML (ICS, VCF)";
            this.rdoEML.Checked = true;
            this.rdoMSG.Text = "MSG (ICS, VCF)";
            this.rdoPDF.Text = "PDF";
            RadioButton[] arrFormats = { this.rdoEML, this.rdoMSG, this.rdoPDF };
            for (int i = 0; i < arrFormats.Length; i++)
            {
                arrFormats[i].Location = new Point(15, 22 + i * 22);
                arrFormats[i].Size = new Size(180, 22);
            }
            this.grpFormat.Controls.AddRange(arrFormats);
            this.grpFormat.Location = new Point(470, 40);
            this.grpFormat.Size = new Size(405, 95);
            this.grpFormat.Text = "Output format";
            // 
            // lblNaming, cmbNamingConvention
            // 
            this.lblNaming.Location = new Point(12, 155);
            this.lblNaming.Size = new Size(150, 20);
            this.lblNaming.Text = "Naming convention:";
            this.cmbNamingConvention.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNamingConvention.Items.AddRange(m_arrNamingConventions);
            this.cmbNamingConvention.SelectedIndex = 0;
            this.cmbNamingConvention.Location = new Point(165, 152);
            this.cmbNamingConvention.Name = "cmbNamingConvention";
            this.cmbNamingConvention.Size = new Size(300, 21);
            // 
            // lblDestination, txt_DestinationPath, btnBrowseDestination
            // 
            this.lblDestination.Location = new Point(12, 195);
            this.lblDestination.Size = new Size(150, 20);
            this.lblDestination.Text = "Destination folder:";
            this.txt_DestinationPath.Location = new Point(165, 192);
            this.txt_DestinationPath.Name = "txt_DestinationPath";
            this.txt_DestinationPath.Size = new Size(600, 21);
            this.btnBrowseDestination.Location = new Point(775, 190);
            this.btnBrowseDestination.Size = new Size(100, 25);
            this.btnBrowseDestination.Text = "Browse...";
            this.btnBrowseDestination.Click += new EventHandler(this.btnBrowseDestination_Click);
            // 
            // btnBack, btnConvert
            // 
            this.btnBack.Location = new Point(12, 420);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(100, 28);
            this.btnBack.Text = "< Back";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnAdvanceSetting.Location = new Point(12, 240);
            this.btnAdvanceSetting.Name = "btnAdvanceSetting";
            this.btnAdvanceSetting.Size = new Size(150, 28);
            this.btnAdvanceSetting.Text = "Advanced Settings...";
            this.btnAdvanceSetting.Click += new EventHandler(this.btnAdvanceSetting_Click);
            this.btnTaskFilter.Location = new Point(172, 240);
            this.btnTaskFilter.Name = "btnTaskFilter";
            this.btnTaskFilter.Size = new Size(150, 28);
            this.btnTaskFilter.Text = "Task Date Filter...";
            this.btnTaskFilter.Click += new EventHandler(this.btnTaskFilter_Click);
            this.btnConvert.Location = new Point(775, 420);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new Size(100, 28);
            this.btnConvert.Text = "Convert";
            this.btnConvert.Click += new EventHandler(this.btnConvert_Click);
            // 
            // FilterUserControl
            // 
            this.Controls.AddRange(new Control[] { this.lblStep, this.grpItems, this.grpFormat, this.lblNaming, this.cmbNamingConvention,
                this.lblDestination, this.txt_DestinationPath, this.btnBrowseDestination, this.btnAdvanceSetting, this.btnTaskFilter, this.btnBack, this.btnConvert });
            this.ForeColor = SystemColors.ControlText;
            this.Name = "FilterUserControl";
            this.Size = new Size(928, 474);
            this.grpItems.ResumeLayout(false);
            this.grpFormat.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
