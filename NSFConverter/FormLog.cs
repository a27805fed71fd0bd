/*
 * Fills a read-only, multiline text box with the whole log file when the form is built, and shows
 * a fixed message instead when no log file exists yet. Close is the accept button and carries
 * DialogResult.OK, so Enter or a click ends a modal showing with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace NSFConverter
{
    /// <summary>
    /// Shows the program's log file (MessageClass.LogsFile).
    /// </summary>
    public class FormLog : Form
    {
        #region Variables Declaration
        public static ILog m_objLogFile = LogManager.GetLogger("FormLog");
        internal TextBox txtLog;
        private Button btnClose;
        #endregion Variables Declaration

        #region Constructor
        public FormLog()
        {
            InitializeComponent();
            // A read failure is only logged; the box then stays empty and the form still opens.
            try
            {
                if (File.Exists(MessageClass.LogsFile))
                {
                    // log4net keeps the file open for writing
                    using (StreamReader objReader = new StreamReader(new FileStream(MessageClass.LogsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        txtLog.Text = objReader.ReadToEnd();
                }
                else
                {
                    txtLog.Text = "The log file is empty.";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("FormLog class : FormLog() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion Constructor

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.txtLog = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.Location = new Point(12, 12);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Both;
            this.txtLog.Size = new Size(660, 380);
            this.txtLog.WordWrap = false;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new Point(592, 402);
            this.btnClose.Size = new Size(80, 27);
            this.btnClose.Text = "Close";
            // 
            // FormLog
            // 
            this.AcceptButton = this.btnClose;
            this.ClientSize = new Size(684, 441);
            this.Controls.AddRange(new Control[] { this.txtLog, this.btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormLog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = MessageClass.ProductName + " - Log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
