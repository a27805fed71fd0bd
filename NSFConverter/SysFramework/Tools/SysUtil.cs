/*
 * Shows the program's dialogs: ShowAlert maps the two option enums onto a standard message box,
 * while CheckPrerequisite and ShowAboutUs build their text and pass it to ShowInformation, a
 * hand-built modal form with a label, an optional link and an OK button. CheckPrerequisite runs
 * each requested check through AddFinding, which writes one line per item and hands the result
 * back to be folded into a single flag. Errors from the checks and from the link are logged, not
 * shown.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using log4net;
using Requisite = PrinoVex.Gadgets.Requisite;

namespace SysFramework.Tools
{
    /// <summary>
    /// Buttons of a message box: Ok and OK show OK, Message shows OK for an information, YesNo shows Yes and No.
    /// </summary>
    public enum Choice
    {
        Ok,
        OK,
        Message,
        YesNo
    }

    /// <summary>
    /// Icon of a message box.
    /// </summary>
    public enum IconType
    {
        Warn,
        Warning,
        Information,
        Question
    }

    /// <summary>
    /// Message boxes, the prerequisite check and the About box of the program.
    /// </summary>
    public static class SysUtil
    {
        public static ILog m_objLogFile = LogManager.GetLogger("SysUtil");

        #region ShowAlert
        /// <summary>
        /// Shows a message box and returns the button the user pressed.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strText, Choice p_objChoice, IconType p_objIconType)
        {
            // Only YesNo gives two buttons; Ok, OK and Message all give a single OK button, so the
            // result for them is DialogResult.OK.
            MessageBoxButtons objButtons = (p_objChoice == Choice.YesNo) ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon objIcon = MessageBoxIcon.Information;
            if (p_objIconType == IconType.Warn || p_objIconType == IconType.Warning)
                objIcon = MessageBoxIcon.Warning;
            else if (p_objIconType == IconType.Question)
                objIcon = MessageBoxIcon.Question;
            // MessageBox.Show takes the text before the caption, hence the order of the arguments
            // differs from this method's own.
            return MessageBox.Show(p_strText, p_strTitle, objButtons, objIcon);
        }
        #endregion

        #region CheckPrerequisite
        /// <summary>
        /// Finds whether each required item is present on this machine and shows the findings.
        /// With p_bCheckOnce the findings are shown only when an item is missing.
        /// </summary>
        public static void CheckPrerequisite(Requisite p_objRequisite, bool p_bCheckOnce)
        {
            StringBuilder strFindings = new StringBuilder();
            bool bAllPresent = true;
            try
            {
                // The & in &= does not short-circuit, so every requested check runs and gets its
                // line even after one fails; with no check requested the flag stays true.
                if (p_objRequisite.AccessToFileSystem)
                    bAllPresent &= AddFinding(strFindings, "Access to file system", HasFileSystemAccess());
                // Present when the Path value under that machine registry key can be read; a
                // missing key or value yields null and is reported as Not found.
                if (p_objRequisite.LotusNotes)
                    bAllPresent &= AddFinding(strFindings, "Lotus Notes", Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Lotus\\Notes\\", "Path", null) != null);
                if (p_objRequisite.NLSXBE)
                    bAllPresent &= AddFinding(strFindings, "Lotus Notes COM classes (Notes.NotesSession)", HasComClass("Notes.NotesSession"));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("SysUtil -> CheckPrerequisite() : ", ex);
                // A check that throws counts as a missing prerequisite, so the dialog appears even
                // in check-once mode, holding only the lines written before the failure.
                bAllPresent = false;
            }
            // Check-once mode stays silent when everything is present; otherwise the findings are
            // always shown.
            if (p_bCheckOnce && bAllPresent)
                return;
            strFindings.AppendLine();
            strFindings.Append(bAllPresent ? "All prerequisites are present." : "Install the missing prerequisites before converting NSF files.");
            ShowInformation("Prerequisites", strFindings.ToString(), null);
        }

        /// <summary>
        /// Appends one line such as "Access to file system : Present" and returns the flag
        /// unchanged.
        /// </summary>
        private static bool AddFinding(StringBuilder p_strFindings, string p_strItem, bool p_bPresent)
        {
            p_strFindings.AppendLine(p_strItem + " : " + (p_bPresent ? "Present" : "Not found"));
            return p_bPresent;
        }

        private static bool HasComClass(string p_strProgID)
        {
            try
            {
                return Type.GetTypeFromProgID(p_strProgID) != null;
            }
            catch (Exception)
            {
                return false;   // no COM on this runtime
            }
        }

        /// <summary>
        /// Proves write access by creating and deleting an empty file with a random GUID name in
        /// the program's startup folder; any failure, a failed delete included, reports no access.
        /// </summary>
        private static bool HasFileSystemAccess()
        {
            try
            {
                string strProbe = Path.Combine(Application.StartupPath, Guid.NewGuid().ToString() + ".tmp");
                File.WriteAllText(strProbe, "");
                File.Delete(strProbe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region ShowAboutUs
        /// <summary>
        /// Shows the About box: product, version, web site and copyright year.
        /// </summary>
        public static void ShowAboutUs(string p_strProduct, string p_strVersion, string p_strUrl, int p_iYear)
        {
            ShowInformation("About " + p_strProduct, p_strProduct + Environment.NewLine + p_strVersion + Environment.NewLine
                + "Copyright © " + p_iYear + " PrinoVex Software. All rights reserved.", p_strUrl);
        }

        /// <summary>
        /// Builds the form by hand at fixed pixel sizes, with the link row only when a URL is
        /// given; the using block disposes the form and its controls after ShowDialog returns.
        /// </summary>
        private static void ShowInformation(string p_strTitle, string p_strText, string p_strUrl)
        {
            using (Form objForm = new Form())
            {
                objForm.Text = p_strTitle;
                objForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                objForm.StartPosition = FormStartPosition.CenterParent;
                objForm.MaximizeBox = objForm.MinimizeBox = objForm.ShowInTaskbar = false;
                objForm.ClientSize = new Size(440, 170);
                Label lblText = new Label();
                lblText.Name = "lblText";
                lblText.Text = p_strText;
                lblText.Location = new Point(15, 15);
                lblText.Size = new Size(410, 90);
                objForm.Controls.Add(lblText);
                if (!string.IsNullOrEmpty(p_strUrl))
                {
                    LinkLabel lnkUrl = new LinkLabel();
                    lnkUrl.Name = "lnkUrl";
                    lnkUrl.Text = p_strUrl;
                    lnkUrl.Location = new Point(15, 108);
                    lnkUrl.Size = new Size(410, 20);
                    // The handler captures p_strUrl and starts a browser process with it; a
                    // failure to start is logged and the dialog stays open.
                    lnkUrl.LinkClicked += delegate
                    {
                        try { Process.Start("IExplore.exe", p_strUrl); }
                        catch (Exception ex) { m_objLogFile.Error("SysUtil -> ShowInformation() : ", ex); }
                    };
                    objForm.Controls.Add(lnkUrl);
                }
                Button btnOk = new Button();
                btnOk.Text = "OK";
                // A button with DialogResult set closes the modal form when clicked, and
                // AcceptButton lets Enter press it too.
                btnOk.DialogResult = DialogResult.OK;
                btnOk.Location = new Point(350, 135);
                objForm.Controls.Add(btnOk);
                objForm.AcceptButton = btnOk;
                objForm.ShowDialog();
            }
        }
        #endregion
    }
}
