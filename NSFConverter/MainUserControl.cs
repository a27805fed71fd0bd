/*
 * Builds the list of NSF files for a conversion and hands it to the next step. A picked file or
 * folder goes through ListNSFFiles, which fills the grid with one ticked row per file and keeps
 * the pick in the static m_SourcePath; the Select All box ticks or unticks every row. Next copies
 * the ticked rows into FilterControl.arrFileList and into a new static m_NSFFileTable, which
 * Status_Report later reads. It raises Next only when at least one file is ticked.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;

namespace NSFConverter
{
    /// <summary>
    /// Step 1 of the wizard: the user picks one NSF file or a folder of them and goes Next.
    /// </summary>
    public class MainUserControl : UserControl
    {
        #region Variables Declaration
        public static ILog m_objLogFile = LogManager.GetLogger("MainUserControl");
        /// <summary>The NSF files chosen for conversion (Name, Path, Size).</summary>
        public static DataTable m_NSFFileTable = null;
        /// <summary>The file or folder the user picked.</summary>
        public static string m_SourcePath = null;

        /// <summary>
        /// Raised after a successful Next click, once FilterControl.arrFileList, m_NSFFileTable and
        /// FilterControl.SourcePath are set; nothing happens when no handler is attached.
        /// </summary>
        public delegate void OnNext();
        public event OnNext Next;

        private Label lblStep;
        private Label lblSelectFile;
        private Label lblForFolder;
        private Label lblNamesNSF;
        public TextBox txt_SelectFile;
        public TextBox txt_ForFolder;
        public TextBox txt_NamesNSF;
        private Button btnBrowseFile;
        private Button btnBrowseFolder;
        public DataGridView dtGridViewFiles;
        private DataGridViewCheckBoxColumn colSelect;
        private DataGridViewTextBoxColumn colFileName;
        private DataGridViewTextBoxColumn colFilePath;
        private DataGridViewTextBoxColumn colSize;
        public CheckBox m_Checkbox;
        private Button btnNext;
        #endregion Variables Declaration

        #region Constructor
        public MainUserControl()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Event Handlers
        private void btnBrowseFile_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog objDialog = new OpenFileDialog())
                {
                    objDialog.Filter = "Lotus Notes files (*.nsf)|*.nsf";
                    if (objDialog.ShowDialog() == DialogResult.OK)
                        ListNSFFiles(objDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainUserControl class : btnBrowseFile_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    if (objDialog.ShowDialog() == DialogResult.OK)
                        ListNSFFiles(objDialog.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainUserControl class : btnBrowseFolder_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void m_Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // Cell 0 is the Select column; every row follows the box, whether it was just ticked
            // or unticked.
            foreach (DataGridViewRow objRow in dtGridViewFiles.Rows)
                objRow.Cells[0].Value = m_Checkbox.Checked;
        }

        /// <summary>
        /// Hands the ticked files on (FilterControl.arrFileList, m_NSFFileTable) and goes to step 2.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a tick still being edited in the grid, so a box clicked just before Next
                // is counted.
                dtGridViewFiles.EndEdit();
                // The list and table are rebuilt on every click, so files from an earlier pick or
                // visit never carry over.
                FilterControl.arrFileList.Clear();
                m_NSFFileTable = new DataTable("NSFFiles");
                m_NSFFileTable.Columns.Add("Name");
                m_NSFFileTable.Columns.Add("Path");
                m_NSFFileTable.Columns.Add("Size");
                foreach (DataGridViewRow objRow in dtGridViewFiles.Rows)
                {
                    // Cells 1, 2 and 3 hold the name, full path and size text added by
                    // ListNSFFiles; only the path goes into the list.
                    if (Convert.ToBoolean(objRow.Cells[0].Value))
                    {
                        FilterControl.arrFileList.Add(objRow.Cells[2].Value.ToString());
                        m_NSFFileTable.Rows.Add(objRow.Cells[1].Value, objRow.Cells[2].Value, objRow.Cells[3].Value);
                    }
                }
                // With nothing ticked the user is warned and Next is not raised, though
                // m_NSFFileTable has already been replaced by this empty table.
                if (FilterControl.arrFileList.Count == 0)
                {
                    SysUtil.ShowAlert(MessageClass.ProductName, "Please select at least one NSF file.", Choice.OK, IconType.Warning);
                    return;
                }
                FilterControl.SourcePath = m_SourcePath;
                if (Next != null)
                    Next();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainUserControl class : btnNext_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion Event Handlers

        #region User Functions
        /// <summary>
        /// Lists the NSF file, or every NSF file of the folder, that the user picked.
        /// </summary>
        internal void ListNSFFiles(string p_strPath)
        {
            // A path that is an existing folder is treated as a folder; anything else is listed as
            // a single file.
            bool bIsFolder = Directory.Exists(p_strPath);
            // GetFiles with only a pattern searches the top folder alone, not its subfolders.
            string[] arrFiles = bIsFolder ? Directory.GetFiles(p_strPath, "*.nsf") : new string[] { p_strPath };
            m_SourcePath = p_strPath;
            txt_SelectFile.Text = bIsFolder ? "" : p_strPath;
            txt_ForFolder.Text = bIsFolder ? p_strPath : "";
            // Clears the previous pick's rows so the grid lists only the latest file or folder.
            dtGridViewFiles.Rows.Clear();
            foreach (string strFile in arrFiles)
                dtGridViewFiles.Rows.Add(true, Path.GetFileName(strFile), strFile, (new FileInfo(strFile).Length / 1024) + " KB");
            txt_NamesNSF.Text = arrFiles.Length + " NSF file(s)";
            // Rows are added already ticked, so the box is checked to match; an empty folder
            // leaves it unchecked.
            m_Checkbox.Checked = arrFiles.Length > 0;
        }
        #endregion User Functions

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lblStep = new Label();
            this.lblSelectFile = new Label();
            this.lblForFolder = new Label();
            this.lblNamesNSF = new Label();
            this.txt_SelectFile = new TextBox();
            this.txt_ForFolder = new TextBox();
            this.txt_NamesNSF = new TextBox();
            this.btnBrowseFile = new Button();
            this.btnBrowseFolder = new Button();
            this.dtGridViewFiles = new DataGridView();
            this.colSelect = new DataGridViewCheckBoxColumn();
            this.colFileName = new DataGridViewTextBoxColumn();
            this.colFilePath = new DataGridViewTextBoxColumn();
            this.colSize = new DataGridViewTextBoxColumn();
            this.m_Checkbox = new CheckBox();
            this.btnNext = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridViewFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStep
            // 
            this.lblStep.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblStep.Location = new Point(12, 10);
            this.lblStep.Size = new Size(600, 20);
            this.lblStep.Text = "Step 1: Select the NSF file(s) to convert";
            // 
            // lblSelectFile, txt_SelectFile, btnBrowseFile
            // 
            this.lblSelectFile.Location = new Point(12, 45);
            this.lblSelectFile.Size = new Size(150, 20);
            this.lblSelectFile.Text = "Single NSF file:";
            this.txt_SelectFile.Location = new Point(165, 42);
            this.txt_SelectFile.Name = "txt_SelectFile";
            this.txt_SelectFile.ReadOnly = true;
            this.txt_SelectFile.Size = new Size(600, 21);
            this.btnBrowseFile.Location = new Point(775, 40);
            this.btnBrowseFile.Name = "btnBrowseFile";
            this.btnBrowseFile.Size = new Size(100, 25);
            this.btnBrowseFile.Text = "Browse...";
            this.btnBrowseFile.Click += new EventHandler(this.btnBrowseFile_Click);
            // 
            // lblForFolder, txt_ForFolder, btnBrowseFolder
            // 
            this.lblForFolder.Location = new Point(12, 80);
            this.lblForFolder.Size = new Size(150, 20);
            this.lblForFolder.Text = "Folder of NSF files:";
            this.txt_ForFolder.Location = new Point(165, 77);
            this.txt_ForFolder.Name = "txt_ForFolder";
            this.txt_ForFolder.ReadOnly = true;
            this.txt_ForFolder.Size = new Size(600, 21);
            this.btnBrowseFolder.Location = new Point(775, 75);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new Size(100, 25);
            this.btnBrowseFolder.Text = "Browse...";
            this.btnBrowseFolder.Click += new EventHandler(this.btnBrowseFolder_Click);
            // 
            // colSelect
            // 
            this.colSelect.HeaderText = "Select";
            this.colSelect.FillWeight = 15;
            // 
            // colFileName
            // 
            this.colFileName.HeaderText = "File Name";
            this.colFileName.ReadOnly = true;
            this.colFileName.FillWeight = 40;
            // 
            // colFilePath
            // 
            this.colFilePath.HeaderText = "File Path";
            this.colFilePath.ReadOnly = true;
            this.colFilePath.FillWeight = 100;
            // 
            // colSize
            // 
            this.colSize.HeaderText = "Size";
            this.colSize.ReadOnly = true;
            this.colSize.FillWeight = 25;
            // 
            // dtGridViewFiles
            // 
            this.dtGridViewFiles.AllowUserToAddRows = false;
            this.dtGridViewFiles.AllowUserToDeleteRows = false;
            this.dtGridViewFiles.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dtGridViewFiles.Columns.Add(this.colSelect);
            this.dtGridViewFiles.Columns.Add(this.colFileName);
            this.dtGridViewFiles.Columns.Add(this.colFilePath);
            this.dtGridViewFiles.Columns.Add(this.colSize);
            this.dtGridViewFiles.ForeColor = SystemColors.ControlText;
            this.dtGridViewFiles.Location = new Point(12, 115);
            this.dtGridViewFiles.Name = "dtGridViewFiles";
            this.dtGridViewFiles.RowHeadersVisible = false;
            this.dtGridViewFiles.Size = new Size(863, 260);
            // 
            // m_Checkbox
            // 
            this.m_Checkbox.Location = new Point(12, 385);
            this.m_Checkbox.Name = "m_Checkbox";
            this.m_Checkbox.Size = new Size(150, 20);
            this.m_Checkbox.Text = "Select All";
            this.m_Checkbox.CheckedChanged += new EventHandler(this.m_Checkbox_CheckedChanged);
            // 
            // lblNamesNSF, txt_NamesNSF
            // 
            this.lblNamesNSF.Location = new Point(180, 388);
            this.lblNamesNSF.Size = new Size(70, 20);
            this.lblNamesNSF.Text = "Listed:";
            this.txt_NamesNSF.Location = new Point(255, 385);
            this.txt_NamesNSF.Name = "txt_NamesNSF";
            this.txt_NamesNSF.ReadOnly = true;
            this.txt_NamesNSF.Size = new Size(200, 21);
            // 
            // btnNext
            // 
            this.btnNext.Location = new Point(775, 420);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(100, 28);
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // MainUserControl
            // 
            this.Controls.AddRange(new Control[] { this.lblStep, this.lblSelectFile, this.txt_SelectFile, this.btnBrowseFile,
                this.lblForFolder, this.txt_ForFolder, this.btnBrowseFolder, this.dtGridViewFiles, this.m_Checkbox,
                this.lblNamesNSF, this.txt_NamesNSF, this.btnNext });
            this.ForeColor = SystemColors.ControlText;
            this.Name = "MainUserControl";
            this.Size = new Size(928, 474);
            ((System.ComponentModel.ISupportInitialize)(this.dtGridViewFiles)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
