using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NSFConverter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Help menu, the toolbar and Exit of the started program.
    /// </summary>
    public class HelpTests
    {
        private static MainForm StartProgram()
        {
            MainForm objForm = new MainForm("DEMO", "x");
            objForm.Show();
            return objForm;
        }

        private static void Click(MainForm p_objForm, string p_strMenuItem)
        {
            // Menu items are looked up by their Name, not by the text shown.
            p_objForm.toolStripMenuItemHelp.DropDownItems[p_strMenuItem].PerformClick();
            // Runs work the click queued before the assertions look at the result.
            Application.DoEvents();
        }

        [Fact]
        public void AboutUsShowsProductVersionLinkAndYear()
        {
            using (DialogWatcher objWatcher = new DialogWatcher())
            using (MainForm objForm = StartProgram())
            {
                Click(objForm, "toolStripMenuItemAboutUs");
                // The last recorded text is that of the dialog the click opened.
                string strAbout = objWatcher.Texts[objWatcher.Texts.Count - 1];
                Assert.Contains("PrinoVex NSF Converter", strAbout);
                Assert.Contains("v2.6.0.0", strAbout);
                // The version is shown once, with no doubled "Version v".
                Assert.DoesNotContain("Version v", strAbout);
                Assert.Contains("http://www.vendor.example/nsf-converter.html", strAbout);
                Assert.Contains("2016", strAbout);
            }
        }

        [Fact]
        public void HelpHandsTheUrlToTheBrowserStandIn()
        {
            // a desktop opener of the test's own, found before the system's, writes down what it is given
            string strOpenerFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string strReceived = Path.Combine(strOpenerFolder, "received.txt");
            // A shell script, so this test needs a Unix-like system: /bin/sh, chmod and ":" as the
            // PATH separator.
            File.WriteAllText(Path.Combine(strOpenerFolder, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + strReceived + "\n");
            Process.Start("chmod", "+x " + Path.Combine(strOpenerFolder, "xdg-open")).WaitForExit();
            string strPath = Environment.GetEnvironmentVariable("PATH");
            // Prepended so both the recording opener and the stubs are found before the system's
            // programs.
            Environment.SetEnvironmentVariable("PATH", strOpenerFolder + ":" + StandIns.Folder + ":" + strPath);
            try
            {
                using (DialogWatcher objWatcher = new DialogWatcher())
                using (MainForm objForm = StartProgram())
                {
                    Assert.True(objForm.tSBBuyNow.Enabled);
                    objForm.tSBHelp.PerformClick();
                    // The opener runs in another process: poll up to 50 × 100 ms = 5 s for its
                    // file.
                    for (int i = 0; i < 50 && !File.Exists(strReceived); i++)
                        Thread.Sleep(100);
                    Assert.Equal("http://www.docs.vendor.example/nsf-converter/", File.ReadAllText(strReceived).Trim());
                }
            }
            finally
            {
                // PATH is process-wide and must be restored even when an assertion fails.
                Environment.SetEnvironmentVariable("PATH", strPath);
            }
        }

        [Fact]
        public void RegisterLotusComStoresTheFolderAndCancelLeavesIt()
        {
            string strLotusFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string strChosen = strLotusFolder;
            string strPath = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", StandIns.Folder + ":" + strPath);
            try
            {
                Action<Form> objSave = delegate (Form p_objDialog)
                {
                    LotusNotesPath objDialog = p_objDialog as LotusNotesPath;
                    // Any other dialog, such as a message box, is answered with OK.
                    if (objDialog == null) { p_objDialog.DialogResult = DialogResult.OK; return; }
                    objDialog.txtLotusNotesPath.Text = strChosen;
                    objDialog.btnSave.PerformClick();
                    // not saved: the dialog is still open
                    if (FilterControl.CloseFlag)
                        objDialog.btnCancel.PerformClick();
                };
                // the folder has no Lotus COM DLL to register
                using (DialogWatcher objWatcher = new DialogWatcher(DialogResult.OK, objSave))
                using (MainForm objForm = StartProgram())
                {
                    Click(objForm, "registerLotusCOMToolStripMenuItem");
                    Assert.True(objWatcher.Saw("Lotus COM could not be registered."));
                    Assert.False(objWatcher.Saw("Lotus COM registered successfully."));
                }
                // An empty file with this name is enough, with the stub regsvr32 on PATH, for
                // registration to succeed.
                File.WriteAllText(Path.Combine(strLotusFolder, "PrinoVexInternal.dll"), "");
                using (DialogWatcher objWatcher = new DialogWatcher(DialogResult.OK, objSave))
                using (MainForm objForm = StartProgram())
                {
                    Click(objForm, "registerLotusCOMToolStripMenuItem");
                    // The chosen folder is stored under LNPath in the program's own configuration
                    // file.
                    Assert.Equal(strLotusFolder, ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["LNPath"].Value);
                    Assert.True(objWatcher.Saw("Lotus COM registered successfully."));
                }
                // Closing the dialog without saving must set CloseFlag and leave the LNPath from
                // the previous run in place.
                using (DialogWatcher objWatcher = new DialogWatcher(DialogResult.Cancel, f => ((Form)f).Close()))
                using (MainForm objForm = StartProgram())
                {
                    Click(objForm, "registerLotusCOMToolStripMenuItem");
                    Assert.True(FilterControl.CloseFlag);
                    Assert.Equal(strLotusFolder, ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["LNPath"].Value);
                }
                // the settings file held open by another program cannot be written
                string strConfig = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                string strSettings = File.ReadAllText(strConfig);
                // objSave reads strChosen when it runs, so this run tries to save a different
                // folder.
                strChosen = Path.GetTempPath();
                try
                {
                    using (new FileStream(strConfig, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (DialogWatcher objWatcher = new DialogWatcher(DialogResult.OK, objSave))
                    using (MainForm objForm = StartProgram())
                    {
                        Click(objForm, "registerLotusCOMToolStripMenuItem");
                        Assert.True(objWatcher.Saw("The Lotus Notes folder could not be saved"));
                    }
                }
                finally
                {
                    // Puts back the settings as they were before this run tried to save.
                    File.WriteAllText(strConfig, strSettings);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", strPath);
            }
        }

        [Fact]
        public void ViewLogShowsTheLogFile()
        {
            using (DialogWatcher objWatcher = new DialogWatcher())
            using (MainForm objForm = StartProgram())
            {
                // A unique line, so an older entry in the same log cannot satisfy the check.
                string strLine = "log line " + Guid.NewGuid();
                MainForm.m_objLogFile.Error(strLine);
                Click(objForm, "toolStripMenuItemcheckLog");
                Assert.Contains(strLine, objWatcher.Texts[objWatcher.Texts.Count - 1]);
            }
        }

        [Fact]
        public void ExitAsksAndNoKeepsTheWindow()
        {
            // Answers the close question with No, so the window must stay open.
            using (DialogWatcher objWatcher = new DialogWatcher(DialogResult.No))
            using (MainForm objForm = StartProgram())
            {
                objForm.tSBExit.PerformClick();
                Application.DoEvents();
                Assert.True(objWatcher.Saw("Are you sure that you want to close the application ?"));
                Assert.True(objForm.Visible);
            }
        }
    }

    internal static class StandIns
    {
        /// <summary>stubs/path of the checkout, where IExplore.exe and regsvr32.exe stand in for the Windows programs.</summary>
        public static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "path"));
    }
}
