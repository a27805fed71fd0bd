/*
 * Shows one row per file of MainUserControl.m_NSFFileTable, built from the settings in
 * FilterControl and FilterUserControl at the moment the form is created, so that table must
 * already be filled. The rows start as Converting with zero counts; other code updates them, and
 * MarkStopped turns the ones still converting into Stopped. After the run, Save Report writes the
 * grid to a CSV file, Report opens the failure list if it exists, and OK raises EnablePanel and
 * closes the form, which has no control box of its own.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;

namespace NSFConverter
{
    /// <summary>
    /// The live status report of a conversion: one row per NSF file with its counts, the overall progress,
    /// Stop while it runs; Save Report, Report (the failure list) and OK after it.
    /// </summary>
    public class Status_Report : Form
    {
        #region Variables Declaration
        public static ILog m_objLogFile = LogManager.GetLogger("Status_Report");

        public delegate void EnableMainBodyPanel();
        /// <summary>Raised by OK: the main window goes back to step 1.</summary>
        public event EnableMainBodyPanel EnablePanel;

        /// <summary>Row contract (MainFormPresenter): file name in cell 8, "Status", counts in cells 10-14.</summary>
        public DataGridView grdvwCurrent;
        public ProgressBar prgBarFinalStatus;
        private StatusStrip statusStrip1;
        public ToolStripStatusLabel toolStripStatusLabel1;
        public Button btnStop;
        public Button btnCancel;
        public Button btnSaveReport;
        public Button btnReport;
        public Button btnOk;
        #endregion Variables Declaration

        #region Constructor
        public Status_Report()
        {
            InitializeComponent();
            // PDF takes precedence over MSG; with neither flag set the format shown is EML.
            string strFormat = FilterControl.Export_ToPDF ? "PDF" : (FilterControl.Export_ToMSG ? "MSG" : "EML");
            // Each chosen item type adds its word and a space, and Trim below removes the last
            // space. Mails and tasks give "Mails Tasks", and no type gives an empty cell.
            string strItems = (FilterControl.mails ? "Mails " : "") + (FilterControl.Contacts ? "Contacts " : "") + (FilterControl.Calender ? "Calendar " : "")
                + (FilterControl.Task ? "Tasks " : "") + (FilterControl.Journal ? "Journals " : "") + (FilterControl.AllDoc ? "All Documents" : "");
            int iRow = 1;
            foreach (DataRow objRow in MainUserControl.m_NSFFileTable.Rows)
            {
                // Values follow the column order of InitializeComponent: a number from 1, path,
                // size, format, items, naming convention, destination, start time, name without
                // extension, status and the five counts at 0.
                grdvwCurrent.Rows.Add(iRow++, objRow["Path"], objRow["Size"], strFormat, strItems.Trim(),
                    FilterUserControl.m_arrNamingConventions[FilterControl.NamingConventionIndex], FilterControl.DestinationPath,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Path.GetFileNameWithoutExtension(objRow["Name"].ToString()),
                    "Converting", 0, 0, 0, 0, 0);
            }
            toolStripStatusLabel1.Text = "Exporting...";
            // the conversion reports through Invoke from its first item on, before the report is shown
            this.CreateHandle();
        }
        #endregion Constructor

        #region Event Handlers
        /// <summary>
        /// Saves what the report shows as a CSV file.
        /// </summary>
        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog objDialog = new SaveFileDialog())
                {
                    objDialog.Filter = "CSV files (*.csv)|*.csv";
                    objDialog.FileName = "NSF Converter Report.csv";
                    if (objDialog.ShowDialog() == DialogResult.OK)
                        SaveReport(objDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Status_Report class : btnSaveReport_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                SysUtil.ShowAlert(MessageClass.ProductName, "The report could not be saved: " + ex.Message, Choice.OK, IconType.Warning);
            }
        }

        /// <summary>
        /// Opens the list of the items that failed, which WritingManager writes into the run's folder.
        /// </summary>
        private void btnReport_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the file name of FailReportPath is used, with its extension replaced by
                // .csv, inside FilterControl.SysDateFolderPath.
                string strFailReport = Path.Combine(FilterControl.SysDateFolderPath, Path.GetFileNameWithoutExtension(FilterControl.FailReportPath) + ".csv");
                if (File.Exists(strFailReport))
                    Process.Start(strFailReport);
                else
                    SysUtil.ShowAlert(MessageClass.ProductName, "No item failed to convert.", Choice.OK, IconType.Information);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Status_Report class : btnReport_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // EnablePanel is raised before Close, and only when a handler is attached.
            if (EnablePanel != null)
                EnablePanel();
            this.Close();
        }
        #endregion Event Handlers

        #region User Functions
        /// <summary>
        /// Stop: the rows of the files that did not complete show that they were stopped.
        /// </summary>
        internal void MarkStopped()
        {
            foreach (DataGridViewRow objRow in grdvwCurrent.Rows)
            {
                // Cells are looked up by column name, which equals the header text given in
                // InitializeComponent; rows already set to any other status keep it.
                if (Convert.ToString(objRow.Cells["Status"].Value) == "Converting")
                    objRow.Cells["Status"].Value = "Stopped";
            }
        }

        internal void SaveReport(string p_strFilePath)
        {
            StringBuilder strReport = new StringBuilder();
            // The header and each row use the column's underlying index, not its display position,
            // so the CSV keeps the column order of arrColumns rather than the on-screen order.
            foreach (DataGridViewColumn objColumn in grdvwCurrent.Columns)
                strReport.Append(objColumn.HeaderText).Append(objColumn.Index < grdvwCurrent.Columns.Count - 1 ? "," : Environment.NewLine);
            foreach (DataGridViewRow objRow in grdvwCurrent.Rows)
            {
                // Commas inside values become spaces so each value stays in one CSV field; an
                // empty cell is written as an empty string.
                foreach (DataGridViewCell objCell in objRow.Cells)
                    strReport.Append(Convert.ToString(objCell.Value).Replace(",", " ")).Append(objCell.ColumnIndex < objRow.Cells.Count - 1 ? "," : Environment.NewLine);
            }
            // WriteAllText replaces any file already at the chosen path.
            File.WriteAllText(p_strFilePath, strReport.ToString());
        }
        #endregion User Functions

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.grdvwCurrent = new DataGridView();
            this.prgBarFinalStatus = new ProgressBar();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.btnStop = new Button();
            this.btnCancel = new Button();
            this.btnSaveReport = new Button();
            this.btnReport = new Button();
            this.btnOk = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdvwCurrent)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdvwCurrent
            // 
            this.grdvwCurrent.AllowUserToAddRows = false;
            this.grdvwCurrent.AllowUserToDeleteRows = false;
            this.grdvwCurrent.ReadOnly = true;
            this.grdvwCurrent.RowHeadersVisible = false;
            string[] arrColumns = { "S.No.", "File Path", "Size", "Format", "Items", "Naming Convention", "Destination", "Start Time",
                "File Name", "Status", "Contacts", "Calendar", "Mails", "Journals", "Tasks" };
            foreach (string strColumn in arrColumns)
                this.grdvwCurrent.Columns.Add(strColumn, strColumn);
            // file name, status and counts first
            for (int i = 8; i < arrColumns.Length; i++)
                this.grdvwCurrent.Columns[i].DisplayIndex = i - 7;
            this.grdvwCurrent.Location = new Point(12, 12);
            this.grdvwCurrent.Name = "grdvwCurrent";
            this.grdvwCurrent.Size = new Size(760, 250);
            // 
            // prgBarFinalStatus
            // 
            this.prgBarFinalStatus.Location = new Point(12, 275);
            this.prgBarFinalStatus.Name = "prgBarFinalStatus";
            this.prgBarFinalStatus.Size = new Size(760, 22);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
            this.statusStrip1.Name = "statusStrip1";
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            // 
            // buttons
            // 
            this.btnStop.Text = "Stop";
            this.btnStop.Name = "btnStop";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Name = "btnCancel";
            this.btnSaveReport.Text = "Save Report";
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Visible = false;
            this.btnSaveReport.Click += new EventHandler(this.btnSaveReport_Click);
            this.btnReport.Text = "Report";
            this.btnReport.Name = "btnReport";
            this.btnReport.Enabled = false;
            this.btnReport.Click += new EventHandler(this.btnReport_Click);
            this.btnOk.Text = "OK";
            this.btnOk.Name = "btnOk";
            this.btnOk.Enabled = false;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            Button[] arrButtons = { this.btnStop, this.btnCancel, this.btnSaveReport, this.btnReport, this.btnOk };
            for (int i = 0; i < arrButtons.Length; i++)
            {
                arrButtons[i].Location = new Point(352 + i * 85, 310);
                arrButtons[i].Size = new Size(80, 27);
            }
            this.btnSaveReport.Location = this.btnStop.Location;
            // 
            // Status_Report
            // 
            this.ClientSize = new Size(784, 370);
            this.Controls.AddRange(new Control[] { this.grdvwCurrent, this.prgBarFinalStatus, this.btnStop, this.btnCancel,
                this.btnSaveReport, this.btnReport, this.btnOk, this.statusStrip1 });
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Status_Report";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = MessageClass.ProductName + " - Status Report";
            ((System.ComponentModel.ISupportInitialize)(this.grdvwCurrent)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
