/*
 * Edits the LNPath setting of the executable's own configuration file. The box starts with the
 * stored value, or with FilterControl.TmpLotusNotesPath when that value is empty, and Browse
 * replaces it with a picked folder. Save writes the value only if the folder exists. It then sets
 * FilterControl.isSave, clears FilterControl.CloseFlag and closes, so a caller reading CloseFlag
 * after the dialog sees false only after a successful save.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;

namespace NSFConverter
{
    /// <summary>
    /// Asks for the Lotus Notes folder and stores it as LNPath in the program's settings file.
    /// FilterControl.CloseFlag tells the caller whether the user cancelled.
    /// </summary>
    public class LotusNotesPath : Form
    {
        #region Variables Declaration
        public static ILog m_objLogFile = LogManager.GetLogger("LotusNotesPath");
        private Label lblPath;
        internal TextBox txtLotusNotesPath;
        private Button btnBrowse;
        internal Button btnSave;
        internal Button btnCancel;
        #endregion Variables Declaration

        #region Constructor
        public LotusNotesPath()
        {
            InitializeComponent();
            // Set before anything else so that closing the window by any route other than Save,
            // including the title-bar box, leaves the flag meaning cancelled.
            FilterControl.CloseFlag = true;
            string strLNPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["LNPath"].Value;
            txtLotusNotesPath.Text = string.IsNullOrEmpty(strLNPath) ? FilterControl.TmpLotusNotesPath : strLNPath;
        }
        #endregion Constructor

        #region Event Handlers
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    // A cancelled folder dialog leaves the box unchanged.
                    if (objDialog.ShowDialog() == DialogResult.OK)
                        txtLotusNotesPath.Text = objDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("LotusNotesPath class : btnBrowse_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Directory.Exists is false for an empty box as well as for a missing folder, so
                // both stop here without touching the settings.
                if (!Directory.Exists(txtLotusNotesPath.Text))
                {
                    SysUtil.ShowAlert(MessageClass.ProductName, "Please select the folder where Lotus Notes is installed.", Choice.OK, IconType.Warning);
                    return;
                }
                Configuration objConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                objConfig.AppSettings.Settings["LNPath"].Value = txtLotusNotesPath.Text;
                // Modified mode writes back only the changed setting. RefreshSection then drops
                // the cached appSettings, so later reads in this process see the new path rather
                // than the value loaded at start.
                objConfig.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                FilterControl.isSave = true;
                FilterControl.CloseFlag = false;
                this.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("LotusNotesPath class : btnSave_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                SysUtil.ShowAlert(MessageClass.ProductName, "The Lotus Notes folder could not be saved: " + ex.Message, Choice.OK, IconType.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            FilterControl.CloseFlag = true;
            this.Close();
        }
        #endregion Event Handlers

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblPath = new Label();
            this.txtLotusNotesPath = new TextBox();
            this.btnBrowse = new Button();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPath
            // 
            this.lblPath.Location = new Point(12, 15);
            this.lblPath.Size = new Size(400, 20);
            this.lblPath.Text = "Lotus Notes installation folder:";
            // 
            // txtLotusNotesPath
            // 
            this.txtLotusNotesPath.Location = new Point(12, 40);
            this.txtLotusNotesPath.Name = "txtLotusNotesPath";
            this.txtLotusNotesPath.Size = new Size(360, 21);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new Point(380, 38);
            this.btnBrowse.Size = new Size(80, 25);
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(295, 80);
            this.btnSave.Size = new Size(80, 27);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(380, 80);
            this.btnCancel.Size = new Size(80, 27);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // LotusNotesPath
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(474, 120);
            this.Controls.AddRange(new Control[] { this.lblPath, this.txtLotusNotesPath, this.btnBrowse, this.btnSave, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LotusNotesPath";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Register Lotus COM";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
