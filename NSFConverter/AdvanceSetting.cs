/*
 * Runs a settings dialog for migration options and exposes the choices through public fields that
 * the caller reads after the form closes. Apply calls InitialiseAdvanceFilters, which copies the
 * checkbox states and then validates either the SMTP address pattern and domain or a CSV mapping
 * file, and it closes the form only if validation passes. Reset clears the CSV path and the
 * mapping dictionary, then closes. Both buttons set IsApplyClick, so closing through the window
 * frame leaves it false. The Set SMTP checkbox enables the pattern inputs and disables and empties
 * the CSV input.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using System.Text.RegularExpressions;
using SysFramework.Tools;
namespace NSFConverter
{
    public class AdvanceSetting : Form
    {
        #region DECLARATION

        /// <summary>
        /// Copied from the Options checkboxes at the start of each Apply, even when a later
        /// validation step fails.
        /// </summary>
        public bool IsHTMLFormatting;
        public bool IsInternetHeader;
        public bool IsRemoveEncryption;
        public bool IsAllDocuments;
        public bool IsDockLink;
        public bool IsAddCsv;
        public bool IsSetSMTP;
        public bool IsFolderHierarchy;

        /// <summary>
        /// Both buttons set IsApplyClick; IsResetAdvSetting marks the Reset path, so the caller can
        /// tell the two closes apart.
        /// </summary>
        public bool IsApplyClick;
        public bool IsResetAdvSetting;


        /// <summary>
        /// strSMTPFormat is set once a format is selected; strDomainName is set only after the
        /// domain passes the pattern check. Otherwise both keep their previous values, which start
        /// as null.
        /// </summary>
        public string strSMTPFormat;
        public string strDomainName;

        public string strFoldName;
        public string strMappedFoldName;
        /// <summary>
        /// Created empty by the constructor and set to null by Reset, so code that reads it after a
        /// Reset must allow for null.
        /// </summary>
        public Dictionary<string, string> objMapFoldDictionary;
        /// <summary>
        /// Set only to a path that has passed checkCSVFile, either from Browse or from Apply; Reset
        /// clears it.
        /// </summary>
        public string strCSVFilePath;

        public static ILog m_objLogFile = LogManager.GetLogger("AdvanceSetting");

        private IContainer components = null;
        private TabControl tabControlAdvSetting;
        private TabPage tabPage1;
        private Panel optionPanel;
        private TabPage tabPage2;
        private Label label6;
        public CheckBox chkDocLink;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        public CheckBox chkAllDocuments;
        public CheckBox chkRemoveEncryption;
        public CheckBox chkInternetHeader;
        public CheckBox chkHTMLFormatting;
        private Label label1;
        public TabControl tabControl2;
        private TabPage tabPageSetSMTP;
        public CheckBox chkSetSMTP;
        private Label lblSMTPFormat;
        public ComboBox cmbSMTPFormatList;
        private Label lblDomainName;
        public TextBox txtDomainName;
        public TabPage tabPageAddCSV;
        private LinkLabel linkLabel1;
        private Label lblComment;
        private Button btnBrowse;
        public TextBox txtCSVFilePath;
        private Label lblSelCSVFile;
        private Panel panel2;
        private Button btnReset;
        public Button btnApply;
        internal CheckBox chk_FolderHierarchy;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// The defaults are set before InitializeComponent creates the controls, and the combo
        /// selection is set after it, because the combo exists only then.
        /// </summary>
        public AdvanceSetting()
        {
            IsSetSMTP = false;
            IsApplyClick = false;
            IsResetAdvSetting = false;

            strSMTPFormat = null;
            strDomainName = null;

            strFoldName = null;
            strMappedFoldName = null;
            objMapFoldDictionary = new Dictionary<string, string>();
            strCSVFilePath = null;
            
            InitializeComponent();

            // Index 0 selects the first of the eight patterns, and the list is DropDownList style,
            // so SelectedItem is normally non-null when Apply runs.
            cmbSMTPFormatList.SelectedIndex = 0;
        }

        #endregion

        #region METHODS

        #region FORM LOAD

        private void AdvanceSetting_Load(object sender, EventArgs e)
        {
          
        }


        #endregion

        #region BUTTON EVENTS

        /// <summary>
        /// Closes without reading any control. The flags and SMTP fields keep whatever an earlier
        /// Apply stored.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                strCSVFilePath = null;
                objMapFoldDictionary = null;

                IsApplyClick = true;
                IsResetAdvSetting = true;
                this.Close();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("AdvanceSetting class : btnReset_Click() : " + exp.Message);
                m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// On a validation failure the form stays open with the user's entries, and IsApplyClick is
        /// left unchanged.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                bool _IsSuccess = InitialiseAdvanceFilters();
                if (!_IsSuccess)
                {
                    return;
                }
                IsApplyClick = true;
                this.Close();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("AdvanceSetting class : btnApply_Click() : " + exp.Message);
                m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
            }
        }        
       
        /// <summary>
        /// Accepts a file only when its first line splits on commas into exactly two fields equal
        /// to CNVALUES and SMTPADDRESS, ignoring case. For example, "CNValues,SMTPAddress" passes,
        /// but "CNValues, SMTPAddress" fails because of the space, and a three-field header fails.
        /// Only the header is read. If the file cannot be opened, the method shows the already-open
        /// alert and returns false.
        /// </summary>
        private bool checkCSVFile(string p_strFilePath)
        {
            try
            {
                StreamReader objStreamReader = new StreamReader(p_strFilePath);
                string strLine = objStreamReader.ReadLine();
                // An empty file gives a null first line, which becomes one empty field, so the
                // length test rejects it instead of throwing.
                string[] sArr = (strLine ?? string.Empty).Split(',');
                try
                {
                    if (sArr.Length == 2)
                    {
                        if ((sArr[0].ToUpper() != "CNVALUES") || (sArr[1].ToUpper() != "SMTPADDRESS"))
                        {
                            return false;
                        }
                        return true;
                    }
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error("checkCSVFile :" + exp.Message);
                }
                finally
                {
                    // Closes the reader on every path out of the inner block, including the early
                    // returns.
                    objStreamReader.Close();
                }
            }
            catch (Exception)
            {
                SysUtil.ShowAlert(MessageClass.ProductName, " file is already open in another application", Choice.OK, IconType.Warning);
            }
            return false;
        }

        /// <summary>
        /// The chosen path is shown first and then blanked if the header check fails.
        /// strCSVFilePath changes only for an accepted file, so a rejected pick leaves the earlier
        /// accepted value in place.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "CSV Files (*.csv)|*.csv";
            openFileDialog1.FilterIndex = 1;

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                txtCSVFilePath.Text = openFileDialog1.FileName;
                if (!checkCSVFile(openFileDialog1.FileName))
                {
                    txtCSVFilePath.Text = "";
                }
                if (!string.IsNullOrEmpty(txtCSVFilePath.Text))
                {
                    strCSVFilePath = txtCSVFilePath.Text;
                }
            }
        }

      
     

        #endregion

        /// <summary>
        /// Returns false right after showing an alert for the first failed check. SMTP inputs are
        /// checked only when Set SMTP is on, and the CSV path only when it is non-empty after
        /// trimming.
        /// </summary>
        private bool InitialiseAdvanceFilters()
        {
            try
            {
                IsHTMLFormatting = chkHTMLFormatting.Checked;
                IsInternetHeader = chkInternetHeader.Checked;
                IsRemoveEncryption = chkRemoveEncryption.Checked;
                IsAllDocuments = chkAllDocuments.Checked;
                IsFolderHierarchy = chk_FolderHierarchy.Checked;
                IsDockLink = chkDocLink.Checked;
                IsSetSMTP = chkSetSMTP.Checked;

                if (chkSetSMTP.Checked)
                {
                    IsSetSMTP = true;
                    if (cmbSMTPFormatList.SelectedItem == null)
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, " Please Select SMTP format.",Choice.OK, IconType.Information);
                        return false;
                    }
                    strSMTPFormat = cmbSMTPFormatList.SelectedItem.ToString();
                    // The empty check runs before trimming, so "   " gets past it, trims to "" and
                    // is then rejected by the pattern.
                    if (String.IsNullOrEmpty(txtDomainName.Text))
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, " Please enter domain name.",Choice.OK, IconType.Information);
                        return false;
                    }
                    txtDomainName.Text = txtDomainName.Text.Trim();
                    // Needs one or more labels, each starting with a letter, ending with a letter
                    // or digit and followed by a dot, then a final suffix of 2 to 9 letters. For
                    // example, "mail.example.com" matches, while "example" (no dot) and "a.com"
                    // (one-character label) do not.
                    string strRegEx = @"^(([a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
                    if (!System.Text.RegularExpressions.Regex.IsMatch(txtDomainName.Text, strRegEx))
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, " Please enter valid domain name.", Choice.OK, IconType.Information);
                        return false;
                    }
                    strDomainName = txtDomainName.Text;
                }

                // Trimmed first so that a whitespace-only path counts as empty and leaves IsAddCsv
                // false.
                txtCSVFilePath.Text = txtCSVFilePath.Text.Trim();
                if (!string.IsNullOrEmpty(txtCSVFilePath.Text))
                {
                    if (!File.Exists(txtCSVFilePath.Text))
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, "\"" + txtCSVFilePath.Text + "\""+ " file does not exist.Please select valid file path.", Choice.OK, IconType.Information);
                        return false;
                    }

                    // Only the exact ".csv" or ".CSV" extension passes, so a mixed-case extension
                    // such as ".Csv" is rejected.
                    if ((Path.GetExtension(txtCSVFilePath.Text) != ".csv") &&
                        (Path.GetExtension(txtCSVFilePath.Text) != ".CSV"))
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, " Please select valid .csv file.", Choice.OK, IconType.Information);
                        return false;
                    }
                    if (!checkCSVFile(txtCSVFilePath.Text))
                    {
                        return false;
                    }
                    strCSVFilePath = txtCSVFilePath.Text;
                }
                // Checking Set SMTP empties this box, so in SMTP mode IsAddCsv ends up false.
                IsAddCsv = !string.IsNullOrEmpty(txtCSVFilePath.Text);
                
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("Advance Setting :" + exp.Message);
            }
            return true;
        }

        /// <summary>
        /// When checked, enables the pattern inputs and disables and empties the CSV box and
        /// Browse. When unchecked, re-enables the CSV input but leaves the domain text as typed.
        /// </summary>
        private void chkSetSMTP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkSetSMTP.Checked)
                {
                    cmbSMTPFormatList.Enabled = true;
                    txtDomainName.Enabled = true;
                    btnBrowse.Enabled = false;
                    txtCSVFilePath.Enabled = false;
                    txtCSVFilePath.Text = "";
                }
                else
                {
                    cmbSMTPFormatList.Enabled = false;
                    txtDomainName.Enabled = false;
                    btnBrowse.Enabled = true;
                    txtCSVFilePath.Enabled = true;
                    tabControl2.Enabled = true;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("Advance Setting -> chkSetSMTP_CheckedChanged : " + exp.Message);
                m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Opens sample.csv from the application folder with the shell's default handler. A missing
        /// file is only logged and no message is shown.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                linkLabel1.LinkVisited = true;

                if(!File.Exists(Application.StartupPath + "\\sample.csv"))
                {
                    m_objLogFile.Error("AdvanceSetting->linkLabel1_LinkClicked(): \"" + Application.StartupPath + "\\sample.csv\"" + " does not exist.");
                    return;
                }
                System.Diagnostics.Process.Start(Application.StartupPath + "\\sample.csv");
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("Advance Setting -> linkLabel1_LinkClicked : " + exp.Message);
                m_objLogFile.Error("Stack Strace :: " + exp.StackTrace);
            }
        }


        private void chk_FolderHierarchy_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer container if one exists, then lets the base Form release its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region P/INVOKE

        /// <summary>
        /// Validates a string consisting of name components separated by a backslash character  
        /// (for example, "CorpHQ\Users\MyName"). The function also validates each individual component 
        /// of the name.
        /// </summary>
        /// <param name="lpServer">The DNS or NetBIOS name of the remote server on which the function is to operate. 
        /// If this parameter is NULL, the local computer is used.</param>
        /// <param name="lpName">A pointer to a null-terminated Unicode character string that specifies the name to validate. 
        /// The string may consist of one or more name components separated by a backslash character (for example, "CorpHQ\Users\MyName"). 
        /// 
        /// The function also validates each individual component of the name. Components must be nonzero in length, cannot consist only of white space, 
        /// cannot contain only "." or "..", must not contain backslash characters or any characters in the following set: 
        /// " / \ [ ] : ; | = , + * ? &lt; &gt;</param>
        /// <param name="lpAccount">A pointer to a null-terminated Unicode character string that specifies name to validate. 
        /// The format of this string is determined by the value of the NameType parameter.</param>
        /// <param name="lpPassword">Reserved; must be NULL.</param>
        /// <param name="NameType">The type of name to validate. The NETSETUP_NAME_TYPE enumeration type is defined in header file Lmjoin.h 
        /// and contains values that include, but are not limited to, those show in the following table.</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"Netapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern uint NetValidateName(
            string lpServer,
            string lpName,
            string lpAccount,
            string lpPassword,
            int NameType
             );

        #endregion

        /// <summary>
        /// Builds two tabs: Options, with checkboxes and their descriptive labels, and an address
        /// translation tab that holds a nested tab control for the SMTP pattern and the CSV file.
        /// Apply and Reset are docked along the bottom. Layout is suspended while the children are
        /// added and resumed at the end. The combo and domain box start disabled to match the
        /// unchecked Set SMTP box, Maintain Folder Hierarchy starts checked, and the CSV box is
        /// read-only, so only Browse can fill it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdvanceSetting));
            this.tabControlAdvSetting = new TabControl();
            this.tabPage1 = new TabPage();
            this.optionPanel = new Panel();
            this.chk_FolderHierarchy = new CheckBox();
            this.label6 = new Label();
            this.chkDocLink = new CheckBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.chkAllDocuments = new CheckBox();
            this.chkRemoveEncryption = new CheckBox();
            this.chkInternetHeader = new CheckBox();
            this.chkHTMLFormatting = new CheckBox();
            this.label1 = new Label();
            this.tabPage2 = new TabPage();
            this.tabControl2 = new TabControl();
            this.tabPageSetSMTP = new TabPage();
            this.chkSetSMTP = new CheckBox();
            this.lblSMTPFormat = new Label();
            this.cmbSMTPFormatList = new ComboBox();
            this.lblDomainName = new Label();
            this.txtDomainName = new TextBox();
            this.tabPageAddCSV = new TabPage();
            this.linkLabel1 = new LinkLabel();
            this.lblComment = new Label();
            this.btnBrowse = new Button();
            this.txtCSVFilePath = new TextBox();
            this.lblSelCSVFile = new Label();
            this.panel2 = new Panel();
            this.btnReset = new Button();
            this.btnApply = new Button();
            this.tabControlAdvSetting.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.optionPanel.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPageSetSMTP.SuspendLayout();
            this.tabPageAddCSV.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControlAdvSetting
            //
            this.tabControlAdvSetting.Controls.Add(this.tabPage1);
            this.tabControlAdvSetting.Controls.Add(this.tabPage2);
            this.tabControlAdvSetting.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.tabControlAdvSetting.Location = new Point(3, 13);
            this.tabControlAdvSetting.Name = "tabControlAdvSetting";
            this.tabControlAdvSetting.SelectedIndex = 0;
            this.tabControlAdvSetting.Size = new Size(469, 392);
            this.tabControlAdvSetting.TabIndex = 0;
            //
            // tabPage1
            //
            this.tabPage1.Controls.Add(this.optionPanel);
            this.tabPage1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(461, 366);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Options";
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // optionPanel
            //
            this.optionPanel.Controls.Add(this.chk_FolderHierarchy);
            this.optionPanel.Controls.Add(this.label6);
            this.optionPanel.Controls.Add(this.chkDocLink);
            this.optionPanel.Controls.Add(this.label5);
            this.optionPanel.Controls.Add(this.label4);
            this.optionPanel.Controls.Add(this.label3);
            this.optionPanel.Controls.Add(this.label2);
            this.optionPanel.Controls.Add(this.chkAllDocuments);
            this.optionPanel.Controls.Add(this.chkRemoveEncryption);
            this.optionPanel.Controls.Add(this.chkInternetHeader);
            this.optionPanel.Controls.Add(this.chkHTMLFormatting);
            this.optionPanel.Controls.Add(this.label1);
            this.optionPanel.Dock = DockStyle.Fill;
            this.optionPanel.Location = new Point(3, 3);
            this.optionPanel.Name = "optionPanel";
            this.optionPanel.Size = new Size(455, 360);
            this.optionPanel.TabIndex = 0;
            //
            // chk_FolderHierarchy
            //
            this.chk_FolderHierarchy.AutoSize = true;
            this.chk_FolderHierarchy.Checked = true;
            this.chk_FolderHierarchy.CheckState = CheckState.Checked;
            this.chk_FolderHierarchy.Location =new Point(13, 221);
            this.chk_FolderHierarchy.Name = "chk_FolderHierarchy";
            this.chk_FolderHierarchy.Size = new Size(171, 17);
            this.chk_FolderHierarchy.TabIndex = 35;
            this.chk_FolderHierarchy.Text = "Maintain Folder Hierarchy";
            this.chk_FolderHierarchy.UseVisualStyleBackColor = true;
            this.chk_FolderHierarchy.CheckedChanged += new EventHandler(this.chk_FolderHierarchy_CheckedChanged);
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label6.Location = new Point(24, 200);
            this.label6.Name = "label6";
            this.label6.Size = new Size(174, 13);
            this.label6.TabIndex = 34;
            this.label6.Text = "Allow to maintain Doclink of mails.";
            //
            // chkDocLink
            //
            this.chkDocLink.AutoSize = true;
            this.chkDocLink.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.chkDocLink.ForeColor = Color.Black;
            this.chkDocLink.Location = new Point(13, 184);
            this.chkDocLink.Name = "chkDocLink";
            this.chkDocLink.Size = new Size(65, 17);
            this.chkDocLink.TabIndex = 33;
            this.chkDocLink.Text = "Doclink";
            this.chkDocLink.UseVisualStyleBackColor = true;
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label5.Location = new Point(24, 93);
            this.label5.Name = "label5";
            this.label5.Size = new Size(229, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "Allow to maintain header information of mails.";
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label4.Location = new Point(26, 60);
            this.label4.Name = "label4";
            this.label4.Size = new Size(220, 13);
            this.label4.TabIndex = 31;
            this.label4.Text = "Allow to maintain HTML formatting of mails.";
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label3.Location = new Point(22, 127);
            this.label3.Name = "label3";
            this.label3.Size = new Size(183, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Allow to removes encryption of mails.";
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(22, 166);
            this.label2.Name = "label2";
            this.label2.Size = new Size(368, 13);
            this.label2.TabIndex = 29;
            this.label2.Text = "Allow All Document View mail items to be migrated (result into redundancy)";
            //
            // chkAllDocuments
            //
            this.chkAllDocuments.AutoSize = true;
            this.chkAllDocuments.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.chkAllDocuments.ForeColor = Color.Black;
            this.chkAllDocuments.Location = new Point(13, 146);
            this.chkAllDocuments.Name = "chkAllDocuments";
            this.chkAllDocuments.Size = new Size(102, 17);
            this.chkAllDocuments.TabIndex = 28;
            this.chkAllDocuments.Text = "All Documents";
            this.chkAllDocuments.UseVisualStyleBackColor = true;
            //
            // chkRemoveEncryption
            //
            this.chkRemoveEncryption.AutoSize = true;
            this.chkRemoveEncryption.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.chkRemoveEncryption.ForeColor = Color.Red;
            this.chkRemoveEncryption.Location = new Point(13, 110);
            this.chkRemoveEncryption.Name = "chkRemoveEncryption";
            this.chkRemoveEncryption.Size = new Size(127, 17);
            this.chkRemoveEncryption.TabIndex = 27;
            this.chkRemoveEncryption.Text = "Remove Encryption";
            this.chkRemoveEncryption.UseVisualStyleBackColor = true;
            //
            // chkInternetHeader
            //
            this.chkInternetHeader.AutoSize = true;
            this.chkInternetHeader.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.chkInternetHeader.ForeColor = Color.Black;
            this.chkInternetHeader.Location = new Point(13, 78);
            this.chkInternetHeader.Name = "chkInternetHeader";
            this.chkInternetHeader.Size = new Size(107, 17);
            this.chkInternetHeader.TabIndex = 26;
            this.chkInternetHeader.Text = "Internet Header";
            this.chkInternetHeader.UseVisualStyleBackColor = true;
            //
            // chkHTMLFormatting
            //
            this.chkHTMLFormatting.AutoSize = true;
            this.chkHTMLFormatting.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.chkHTMLFormatting.ForeColor = Color.Black;
            this.chkHTMLFormatting.Location = new Point(13, 43);
            this.chkHTMLFormatting.Name = "chkHTMLFormatting";
            this.chkHTMLFormatting.Size = new Size(118, 17);
            this.chkHTMLFormatting.TabIndex = 25;
            this.chkHTMLFormatting.Text = "HTML Formatting";
            this.chkHTMLFormatting.UseVisualStyleBackColor = true;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(10, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(307, 13);
            this.label1.TabIndex = 24;
            this.label1.Text =  "This options may slow the overall migration performance.";
            //
            // tabPage2
            //
            this.tabPage2.Controls.Add(this.tabControl2);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(461, 366);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Email Address Translation";
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            // tabControl2
            //
            this.tabControl2.Controls.Add(this.tabPageSetSMTP);
            this.tabControl2.Controls.Add(this.tabPageAddCSV);
            this.tabControl2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabControl2.Location = new Point(2, 13);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new Size(458, 347);
            this.tabControl2.TabIndex = 22;
            //
            // tabPageSetSMTP
            //
           
            this.tabPageSetSMTP.BackColor = Color.WhiteSmoke;
            this.tabPageSetSMTP.Controls.Add(this.chkSetSMTP);
            this.tabPageSetSMTP.Controls.Add(this.lblSMTPFormat);
            this.tabPageSetSMTP.Controls.Add(this.cmbSMTPFormatList);
            this.tabPageSetSMTP.Controls.Add(this.lblDomainName);
            this.tabPageSetSMTP.Controls.Add(this.txtDomainName);
            this.tabPageSetSMTP.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabPageSetSMTP.Location = new Point(4, 22);
            this.tabPageSetSMTP.Name = "tabPageSetSMTP";
            this.tabPageSetSMTP.Padding = new Padding(3);
            this.tabPageSetSMTP.Size = new Size(450, 321);
            this.tabPageSetSMTP.TabIndex = 0;
            this.tabPageSetSMTP.Text = "Set SMTP Manually ";
            //
            // chkSetSMTP
            //
            this.chkSetSMTP.AutoSize = true;
            this.chkSetSMTP.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.chkSetSMTP.Location = new Point(6, 6);
            this.chkSetSMTP.Name = "chkSetSMTP";
            this.chkSetSMTP.Size = new Size(78, 17);
            this.chkSetSMTP.TabIndex = 6;
            this.chkSetSMTP.Text = "Set SMTP :";
            this.chkSetSMTP.UseVisualStyleBackColor = true;
            this.chkSetSMTP.CheckedChanged += new EventHandler(this.chkSetSMTP_CheckedChanged);
            //
            // lblSMTPFormat
            //
            this.lblSMTPFormat.AutoSize = true;
            this.lblSMTPFormat.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSMTPFormat.Location = new Point(29, 26);
            this.lblSMTPFormat.Name = "lblSMTPFormat";
            this.lblSMTPFormat.Size = new Size(80, 13);
            this.lblSMTPFormat.TabIndex = 7;
            this.lblSMTPFormat.Text = "SMTP Format  :";
            //
            // cmbSMTPFormatList
            //
            this.cmbSMTPFormatList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSMTPFormatList.Enabled = false;
            this.cmbSMTPFormatList.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cmbSMTPFormatList.FormattingEnabled = true;
            this.cmbSMTPFormatList.Items.AddRange(new object[] {
            "firstname@domainname",
            "lastname@domainname",
            "firstname.lastname@domainname",
            "lastname.firstname@domainname",
            "FI.lastname@domainname",
            "lastname.FI@domainname",
            "firstname.LI@domainname",
            "LI.firstname@domainname"});
            this.cmbSMTPFormatList.Location = new Point(159, 21);
            this.cmbSMTPFormatList.Name = "cmbSMTPFormatList";
            this.cmbSMTPFormatList.Size = new Size(174, 21);
            this.cmbSMTPFormatList.TabIndex = 8;
            //
            // lblDomainName
            //
            this.lblDomainName.AutoSize = true;
            this.lblDomainName.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblDomainName.Location = new Point(30, 51);
            this.lblDomainName.Name = "lblDomainName";
            this.lblDomainName.Size = new Size(79, 13);
            this.lblDomainName.TabIndex = 9;
            this.lblDomainName.Text = "Domain Name :";
            //
            // txtDomainName
            //
            this.txtDomainName.Enabled = false;
            this.txtDomainName.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtDomainName.Location = new Point(159, 48);
            this.txtDomainName.MaxLength=256;
            this.txtDomainName.Name = "txtDomainName";
            this.txtDomainName.Size = new Size(174, 21);
            this.txtDomainName.TabIndex = 10;
            //
            // tabPageAddCSV
            //
            this.tabPageAddCSV.BackColor = Color.WhiteSmoke;
            this.tabPageAddCSV.Controls.Add(this.linkLabel1);
            this.tabPageAddCSV.Controls.Add(this.lblComment);
            this.tabPageAddCSV.Controls.Add(this.btnBrowse);
            this.tabPageAddCSV.Controls.Add(this.txtCSVFilePath);
            this.tabPageAddCSV.Controls.Add(this.lblSelCSVFile);
            this.tabPageAddCSV.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabPageAddCSV.Location = new Point(4, 22);
            this.tabPageAddCSV.Name = "tabPageAddCSV";
            this.tabPageAddCSV.Padding = new Padding(3);
            this.tabPageAddCSV.Size = new Size(450, 321);
            this.tabPageAddCSV.TabIndex = 1;
            this.tabPageAddCSV.Text = "Add .CSV File";
            //
            // linkLabel1
            //
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new Font("Tahoma", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.linkLabel1.Location = new Point(221, 44);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(61, 13);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Sample.csv";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            //
            // lblComment
            //
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new Font("Tahoma", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.lblComment.Location = new Point(99, 44);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new Size(125, 13);
            this.lblComment.TabIndex = 3;
            this.lblComment.Text = "File format should be like";
            //
            // btnBrowse
            //
            this.btnBrowse.BackColor = Color.White;
            this.btnBrowse.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnBrowse.ForeColor = Color.MidnightBlue;
            this.btnBrowse.Location = new Point(366, 16);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            //
            // txtCSVFilePath
            //
            this.txtCSVFilePath.BackColor = Color.White;
            this.txtCSVFilePath.Location = new Point(98, 18);
            this.txtCSVFilePath.Name = "txtCSVFilePath";
            this.txtCSVFilePath.ReadOnly = true;
            this.txtCSVFilePath.Size = new Size(258, 21);
            this.txtCSVFilePath.TabIndex = 1;
            //
            // lblSelCSVFile
            //
            this.lblSelCSVFile.AutoSize = true;
            this.lblSelCSVFile.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSelCSVFile.Location = new Point(8, 21);
            this.lblSelCSVFile.Name = "lblSelCSVFile";
            this.lblSelCSVFile.Size = new Size(85, 13);
            this.lblSelCSVFile.TabIndex = 0;
            this.lblSelCSVFile.Text = "Select .csv File :";
            //
            // panel2
            //
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.btnReset);
            this.panel2.Controls.Add(this.btnApply);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 407);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(467, 45);
            this.panel2.TabIndex = 21;
            //
            // btnReset
            //
            this.btnReset.BackColor = Color.White;
            this.btnReset.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnReset.ForeColor = Color.MidnightBlue;
            this.btnReset.Location = new Point(233, 10);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(118, 29);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = false;
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            //
            // btnApply
            //
            this.btnApply.BackColor = Color.White;
            this.btnApply.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnApply.ForeColor = Color.MidnightBlue;
            this.btnApply.Location = new Point(109, 10);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(118, 29);
            this.btnApply.TabIndex = 0;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            //
            // AdvanceSetting
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(467, 452);
            this.Controls.Add(this.tabControlAdvSetting);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvanceSetting";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "AdvanceSetting";
            this.Load += new EventHandler(this.AdvanceSetting_Load);
            this.tabControlAdvSetting.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.optionPanel.ResumeLayout(false);
            this.optionPanel.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPageSetSMTP.ResumeLayout(false);
            this.tabPageSetSMTP.PerformLayout();
            this.tabPageAddCSV.ResumeLayout(false);
            this.tabPageAddCSV.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
