/*
 * Runs the application's main window. The constructor reads the license type, sets up log4net and
 * may show a splash screen. On a first run, flagged by the IsFirstRun appSetting, it registers COM
 * components through regsvr32, runs the prerequisite check and only then builds the controls. On
 * load, a MainUserControl fills MainBodyPanel and is swapped with a new FilterUserControl as the
 * two raise their Next and prev events. Other code shares state through static members of
 * FilterControl and MessageClass, such as this form, the Notes path and the demo flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Configuration;
using log4net;
using log4net.Config;
using System.IO;
using GarmeLia;
using Microsoft.Win32;
using SysFramework.Tools;
using Requisite = PrinoVex.Gadgets.Requisite;


namespace NSFConverter
{
    public class MainForm : Form
    {

        /// <summary>
        /// Container for components that need disposal; InitializeComponent fills it and Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStripTop;
        private System.Windows.Forms.ToolStrip toolStripBottom;
        private System.Windows.Forms.ToolStripSeparator tSSeparator2;
        private System.Windows.Forms.ToolStripSeparator tSSeparator3;

        private System.Windows.Forms.ToolStripSeparator tSSeparator4;

        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAction;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelpcontent;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPrerequisite;
        private System.Windows.Forms.ToolStripMenuItem registerLotusCOMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemcheckLog;

        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemConfigure;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemImportMail;

        internal System.Windows.Forms.ToolStripButton tSBSupport;
        internal System.Windows.Forms.ToolStripButton tSBHelp;
        /// <summary>
        /// Four-row table that hosts, top to bottom, the menu strip, the banner panel, the bottom
        /// button strip and MainBodyPanel.
        /// </summary>
        public System.Windows.Forms.TableLayoutPanel PanelMainBody;
        internal System.Windows.Forms.ToolStripButton tSBExit;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRegisterComp;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        public System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAboutUs;
        private System.Windows.Forms.OpenFileDialog FileBrowser;
        private System.ComponentModel.BackgroundWorker loadNSF;
        /// <summary>
        /// Static so it exists before any instance; the constructor fetches it again after
        /// XmlConfigurator.Configure has loaded the logging configuration.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("MainForm");
        /// <summary>
        /// Swap area for the wizard-like pages; after MainForm_Load it holds exactly one of
        /// m_UserControl or filterobj at a time.
        /// </summary>
        public Panel MainBodyPanel;
        private Panel panel1;
        /// <summary>
        /// Created once in MainForm_Load and reused whenever the filter page raises prev, so its
        /// state survives a round trip.
        /// </summary>
        internal MainUserControl m_UserControl;
        /// <summary>
        /// Null until the first Next; every Next replaces it with a fresh instance, so filter
        /// settings are not carried over between visits.
        /// </summary>
        private FilterUserControl filterobj;
      
        #region Added For Browser changes

        /// <summary>
        /// Stored exactly as passed to the constructor; the license decisions there use the
        /// parameters, not these fields.
        /// </summary>
        public string m_LiscType = null;
        public string m_LiscCode = null;

        #endregion

        /// <summary>
        /// Enabled only when the license type is DEMO, as set at the end of the constructor.
        /// </summary>
        public ToolStripButton tSBBuyNow;
        public PictureBox pictureBoxNsfImage;

     

        /// <summary>
        /// Probes each COM component by creating an instance and registers it only if creation
        /// throws. For Notes it takes the install path from HKLM and calls RegisterLNCOM. For
        /// Chilkat it registers ChilkatMail.dll from the executable's folder. Every exception is
        /// logged rather than rethrown.
        /// </summary>
        private void registerDll()
        {

            try
            {
                // Both start as null, so a failed constructor leaves null behind, and the null
                // checks below read that as "not registered".
                GarmeLia.LotusNotesReader objLNReader = null;
                CHILKATMAILLib2.ChilkatEmail2 MailObj = null;


                try
                {
                    // The numbered progress markers are logged at Error level, so they show under
                    // any threshold up to Error.
                    m_objLogFile.Error("MainForm->registerDll() ============= log1 ");

                    // Creating the object succeeds only if its COM class is registered; an
                    // exception here leads to the registration block below.
                    objLNReader = new GarmeLia.LotusNotesReader();

                    m_objLogFile.Error("MainForm->registerDll() ============= log2 ");

                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("MainForm->registerDll() ============= log4 ");

                    m_objLogFile.Error("MainForm->registerDll(): " + ex.Message);
                    m_objLogFile.Error("MainForm->registerDll(): " + ex.StackTrace);
                }

                #region "Register LN Com dll"

                if (objLNReader == null)
                {
                    // With a null default, GetValue yields null both when the key is absent and
                    // when the Path value is missing.
                    object objRegValue = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Lotus\\Notes\\", "Path", null);
                    FilterControl.TmpLotusNotesPath = objRegValue.ToString();
                    if (objRegValue != null)
                    {
                        // RegisterLNCOM copies the support files into the Notes folder and
                        // registers the COM dll from there.
                        bool bSuccessLNCOM = RegisterLNCOM(objRegValue.ToString());
                    }
                }

                #endregion

                #region "Register Chilkat dll"

                try
                {
                    m_objLogFile.Error("MainForm->registerDll() ============= log5 ");

                    // Same probe as above, this time for the Chilkat mail COM class.
                    MailObj = new CHILKATMAILLib2.ChilkatEmail2();

                    m_objLogFile.Error("MainForm->registerDll() ============= log6 ");


                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("MainForm->registerDll() ============= log7 ");

                    m_objLogFile.Error("MainForm class : registerDll() : " + ex.Message);
                    m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                }

                if (MailObj == null)
                {
                    m_objLogFile.Error("MainForm->registerDll() ============= log8 ");

                    // The folder holding the running executable, where ChilkatMail.dll is
                    // expected; GetDirectoryName returns null only for a root path, which the next
                    // check guards.
                    string strDllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                    m_objLogFile.Error("MainForm->registerDll() ============= log9 ");

                    if (strDllPath != null)
                    {
                        m_objLogFile.Error("MainForm->registerDll() ============= log10 ");

                        bool bSuccessChilkat = RegisterChilkat(strDllPath);

                        m_objLogFile.Error("MainForm->registerDll() ============= log11 ");
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {

                m_objLogFile.Error("MainForm->registerDll() ============= log12 ");

                m_objLogFile.Error("MainForm->registerDll()", ex);
            }
        }

        /// <summary>
        /// Runs regsvr32 silently on ChilkatMail.dll in the given folder and waits for it. It
        /// returns true whenever the process starts and exits, whatever its exit code, and false
        /// only if an exception is thrown. For example, "C:\App" gives the argument /s
        /// "C:\App\ChilkatMail.dll".
        /// </summary>
        private bool RegisterChilkat(string p_chilkatPath)
        {
            string output = "";
            bool success = false;

            try
            {
                string dllpth = Path.Combine(p_chilkatPath, "ChilkatMail.dll");
                // The quotes keep a path with spaces as one argument, and /s suppresses regsvr32's
                // result message box.
                string arg = "/s \"" + dllpth + "\"";

                System.Diagnostics.Process process = new System.Diagnostics.Process();

                m_objLogFile.Error("MainForm->RegisterChilkat() ============= log5 ");

                process.StartInfo.FileName = "regsvr32.exe";
                process.StartInfo.Arguments = arg;
                // UseShellExecute must be false for RedirectStandardOutput to be allowed;
                // CreateNoWindow keeps a console window from flashing.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;

                //Start here
                process.Start();

                m_objLogFile.Error("MainForm->RegisterChilkat() ============= log6 ");

                // Blocks the calling UI thread until regsvr32 finishes.
                process.WaitForExit();

                m_objLogFile.Error("MainForm->RegisterChilkat() ============= log7 ");

                process.Close();
                success = true;

                m_objLogFile.Error("MainForm->RegisterChilkat(): \"ChilkatMail.dll\" registered successfully.");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm->RegisterChilkat()", ex);
            }

            return success;
        }

        /// <summary>
        /// Shows the splash form, blocks the calling thread for 5000 ms and closes it. It is called
        /// from the constructor before InitializeComponent, so the main window is not yet visible
        /// during the wait.
        /// </summary>
        private void DisplaySplashScreen()
        {
            try
            {
                Splash_Screen splShow = new Splash_Screen();
                splShow.Show();
                // Pumps pending messages so the splash paints before the thread sleeps; without
                // this the splash could show blank for the whole wait.
                Application.DoEvents();


                #region "Thread Sleep on splash screen"

                System.Threading.Thread.Sleep(5000);

                #endregion

                splShow.Close();
            }
            catch(Exception ex)
            {
                m_objLogFile.Error("MainForm->DisplaySplashScreen(): " + ex.Message);
                m_objLogFile.Error("MainForm->DisplaySplashScreen(): " + ex.StackTrace);
            }
        }

      

        /// <summary>
        /// Order matters here: logging is configured first, then the license type is read, then
        /// registration runs, and only then does InitializeComponent create the controls. tSBBuyNow
        /// is set after that because it exists only once InitializeComponent has run. Any exception
        /// is logged, and the constructor still publishes itself through
        /// FilterControl.m_objMainForm.
        /// </summary>
        public MainForm(string p_LiscType, string p_LiscCode)
        {
            filterobj = null;

            m_LiscType = p_LiscType;
            m_LiscCode = p_LiscCode;
            this.components = null;

            try
            {

                #region "Code for log4net"

                //Information and Error log using log4net
                XmlConfigurator.Configure();
                m_objLogFile = LogManager.GetLogger("MainForm");

                #endregion "Code for log4net"

                #region "Check For License. If License is not Demo or Full then exit from the application"

                // Comparing upper-cased text makes "demo", "Demo" and "DEMO" all match.
                if (p_LiscType.ToUpper() == "DEMO")
                {
                    MessageClass.IsDemoversion = true;
                }
                else if (p_LiscType.ToUpper() == "FULL")
                {
                    MessageClass.IsDemoversion = false;
                    // Among FULL licenses, only the code "101" shows the alert; other codes
                    // continue silently.
                    if (p_LiscType.ToUpper() == "FULL" && Convert.ToString(p_LiscCode) == "101")
                        SysUtil.ShowAlert(MessageClass.ProductName, "  License registered successfully. ", Choice.Message, IconType.Information);
                }
                else
                {
                    // Any type other than DEMO or FULL returns here. That skips registration,
                    // InitializeComponent and the assignment of FilterControl.m_objMainForm at the
                    // end.
                    SysUtil.ShowAlert(MessageClass.ProductName, "  License registered successfully. ", Choice.Message, IconType.Information);
                    return;
                }

                #endregion "Check For License. If License is not Demo or Full then exit from the application"

                #region "register dll" 

                try
                {
                    // The splash is skipped when MessageClass.IsRelaunched is true, so a relaunch
                    // starts without the five-second wait.
                    if (!MessageClass.IsRelaunched)
                    {
                        MessageClass.IsRelaunched = false;
                        DisplaySplashScreen();


                    }
                    object objRegValue = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Lotus\\Notes\\", "Path", null);

                    // With no Notes install path, nothing is registered; the prerequisite check
                    // runs so the missing requirements are reported.
                    if (objRegValue == null)
                    {
                        checkRequisition(false);
                    }
                    else
                    {

                        // Publishes the Notes install path to other code through a static member
                        // of FilterControl.
                        FilterControl.TmpLotusNotesPath = objRegValue.ToString();


                        #region "Register the dlls on the first run of application after installation or idf user want to configure the application for another version/path fo Lotus installation"

                        // A missing IsFirstRun key makes ToUpper throw; the catch below logs it
                        // and the constructor goes on to build the form.
                        string IsFirstRun = ConfigurationManager.AppSettings["IsFirstRun"].ToUpper();
                        m_objLogFile.Error("MainForm->MainForm() ============= log1 ");

                        if (IsFirstRun.ToUpper() == "TRUE".ToUpper())
                        {
                            m_objLogFile.Error("MainForm->MainForm() ============= log2 ");


                            // registerDll catches its own exceptions, so the flag below is cleared
                            // even when a registration step failed.
                            registerDll();
                            // Opens the executable's configuration file for writing;
                            // ConfigurationManager.AppSettings itself cannot be saved.
                            System.Configuration.Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                            checkRequisition(false);

                            // Once this is saved, later launches skip the block; setting
                            // IsFirstRun back to true in the config file makes the next launch
                            // register again.
                            cfg.AppSettings.Settings["IsFirstRun"].Value = "false";

                            m_objLogFile.Error("MainForm->MainForm() ============= log3 ");

                            cfg.Save(ConfigurationSaveMode.Modified);
                            // Without this refresh, later reads through
                            // ConfigurationManager.AppSettings would still return the cached
                            // "true".
                            ConfigurationManager.RefreshSection("appSettings");


                            m_objLogFile.Error("MainForm->MainForm() ============= log4 ");

                        }

                        #endregion
                    }


                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Lotus Notes COM dll registration::" + ex.StackTrace + ex.Message);
                }

                #endregion

                XmlConfigurator.Configure();
                InitializeComponent();

                // This must follow InitializeComponent, because tSBBuyNow is null before it runs.
                if (p_LiscType.ToUpper() == "DEMO")
                {
                    tSBBuyNow.Enabled = true;
                }
                else
                {
                    tSBBuyNow.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Lotus Notes COM dll registration::" + ex.StackTrace + ex.Message);
            }
            // Runs outside the try, so it executes even after a caught exception, but not after
            // the early return for an unknown license type.
            FilterControl.m_objMainForm = this;
        }
        
        /// <summary>
        /// Sets the title from the demo flag and resets the shared file list to an empty ArrayList.
        /// It then replaces the body with a new MainUserControl, publishes that control through
        /// FilterControl.M_UserControlObject and subscribes to its Next event.
        /// </summary>
        public void MainForm_Load(object sender, EventArgs e)
        {
          
             try
            {
            if (MessageClass.IsDemoversion)
            {
                this.Text = MessageClass.ProductName + " " + MessageClass.ProductVersion + " - Demo Version";
            }
            else
            {
                this.Text = MessageClass.ProductName + " " + MessageClass.ProductVersion + " - Full Version";
            }
            FilterControl.arrFileList = new System.Collections.ArrayList();
            MainBodyPanel.Controls.Clear();
            m_UserControl = new MainUserControl();
            FilterControl.M_UserControlObject = m_UserControl;
            m_UserControl.Dock = DockStyle.Fill;

                
                MainBodyPanel.Controls.Add(m_UserControl);

                // Removing before adding keeps the handler attached exactly once; on a freshly
                // created control the removal does nothing.
                m_UserControl.Next -=new MainUserControl.OnNext(M_UserControl_Next);
                m_UserControl.Next +=new MainUserControl.OnNext(M_UserControl_Next);
            }
             catch (Exception ex)
             {
                 m_objLogFile.Error("MainForm->MainForm_Load(): " + ex.Message);
                 m_objLogFile.Error("MainForm->MainForm_Load(): " + ex.StackTrace);
             }

        }

        /// <summary>
        /// Moves forward to a new FilterUserControl, hooking its prev event the same
        /// remove-then-add way, and replaces the body panel's content with it.
        /// </summary>
        private void M_UserControl_Next()
        {

            filterobj = new FilterUserControl();
            filterobj.prev -= new FilterUserControl.OnPrev(filterobj_prev);
            filterobj.prev += new FilterUserControl.OnPrev(filterobj_prev);
            try
            {

                // Controls.Clear detaches the current page without disposing it, which is why
                // m_UserControl can be shown again later.
                MainBodyPanel.Controls.Clear();
                MainBodyPanel.Controls.Add((filterobj));
                // Processes pending messages so the swapped page paints right away.
                Application.DoEvents();
            
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm->M_UserControl_Next(): " + ex.Message);
                m_objLogFile.Error("MainForm->M_UserControl_Next(): " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the retained m_UserControl back in the body; filterobj stays referenced until the
        /// next Next replaces it.
        /// </summary>
        void filterobj_prev()
        {

            try
            {
                MainBodyPanel.Controls.Clear();
                MainBodyPanel.Controls.Add((m_UserControl));
                Application.DoEvents();

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm->filterobj_prev(): " + ex.Message);
                m_objLogFile.Error("MainForm->filterobj_prev(): " + ex.StackTrace);
            }
          
        }

        private void ckBox_CheckedChanged(object sender, EventArgs e)
        {

        }
        #region Event Handler

        /// <summary>
        /// Builds a Requisite that asks for file-system access, Notes and NLSXBE checks and hands
        /// it to SysUtil.CheckPrerequisite along with checkOnce. Every caller in this form passes
        /// false. Exceptions are logged with a timestamp.
        /// </summary>
        private void checkRequisition(bool checkOnce)
        {
            Requisite requisite;
            try
            {
                requisite = new Requisite();
                requisite.AccessToFileSystem = true;
                requisite.LotusNotes = true;
                requisite.NLSXBE = true;
                SysUtil.CheckPrerequisite(requisite, checkOnce);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + "MainForm    ->  checkRequisition    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Opens the help page by starting Internet Explorer; if IExplore.exe cannot be started,
        /// Process.Start throws and the error is logged.
        /// </summary>
        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("IExplore.exe", "http://www.docs.vendor.example/nsf-converter/");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm class : contentsToolStripMenuItem_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The version shown is ProductVersion with ".0.0" appended, so a ProductVersion of "2"
        /// displays as "2.0.0".
        /// </summary>
        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SysUtil.ShowAboutUs("PrinoVex NSF Converter", MessageClass.ProductVersion + ".0.0", "http://www.vendor.example/nsf-converter.html", 2016);
            }
            catch (Exception ex)
            {

                m_objLogFile.Error("MainForm class : aboutUsToolStripMenuItem_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the log viewer modally, so the main form is blocked until it closes.
        /// </summary>
        private void checkLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                FormLog objLog = new FormLog();

                objLog.ShowDialog();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm class : checkLogFileToolStripMenuItem_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Registers Redemption.dll from the startup folder and confirms on success. Its menu entry
        /// is created with Visible set to false.
        /// </summary>
        private void registerComponentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                bool ifSuccess = false;

                ifSuccess = RegisterCOMdll("Redemption.dll");
                if (ifSuccess)
                    PrinoVex.Gadgets.Util.ShowAlert(MessageClass.ProductName, "Redemption registered successfully.", PrinoVex.Gadgets.Choice.OK);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm class : registerComponentToolStripMenuItem_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same regsvr32 approach as RegisterChilkat, with the dll name resolved against
        /// Application.StartupPath. It returns true whenever the process ran, whatever the exit
        /// code, and false only if an exception was thrown, for example when regsvr32 cannot be
        /// started.
        /// </summary>
        private bool RegisterCOMdll(string dllName)
        {
            try
            {
                string dllpth = Path.Combine(Application.StartupPath, dllName);
                m_objLogFile.Info("dllName" + dllName);
                string arg = "/s \"" + dllpth + "\"";
                Process process = new Process();

                process.StartInfo.FileName = "regsvr32.exe";
                process.StartInfo.Arguments = arg;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;

                //Start here
                process.Start();
                process.WaitForExit();

                process.Close();
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> RegisterCOMdll() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
                return false;
            }
        }
        #endregion

        public void changeControl()
        {

        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void button3_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Close raises FormClosing, so the exit button also goes through the confirmation in
        /// MainFormClosingActivity.
        /// </summary>
        private void tSBExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Conversion Tab's Change Events

        private void pictureBoxNsfImage_Click(object sender, EventArgs e)
        {

        }

        private void TabControlForFiles_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void rdo_SelectFloder_CheckedChanged(object sender, EventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Same as the toolbar exit: closing triggers the confirmation prompt.
        /// </summary>
        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void toolStripMenuItemPrerequisite_Click(object sender, EventArgs e)
        {
            try
            {
                checkRequisition(false);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> toolStripMenuItemPrerequisite_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Delegates to the About handler so both entry points behave the same.
        /// </summary>
        private void toolStripMenuItemAboutUs_Click(object sender, EventArgs e)
        {
            try
            {
                aboutUsToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> toolStripMenuItemAboutUs_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void toolStripMenuItemHelpcontent_Click(object sender, EventArgs e)
        {

            try
            {
                contentsToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> toolStripMenuItemHelpcontent_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }

        }

        private void tSBHelp_Click(object sender, EventArgs e)
        {

            try
            {
                contentsToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> tSBHelp_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }

        }

        private void MinFormClosingActivity(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Asks for confirmation; answering No cancels the close. Otherwise it kills every process
        /// whose name starts with this assembly's name. That list includes the current process, so
        /// the loop can end this process itself.
        /// </summary>
        private void MainFormClosingActivity(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                if (SysUtil.ShowAlert(MessageClass.ProductName, "Are you sure that you want to close the application ?", Choice.YesNo, IconType.Question) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }

                #region "Code to remove the relaunch process"

                // Both the assembly name and ProcessName lack the ".exe" extension, so an assembly
                // named "NSFConverter" matches both "NSFConverter" and "NSFConverterX".
                String name = Assembly.GetExecutingAssembly().GetName().Name;
                Process[] procs = Process.GetProcesses();
                foreach (Process proc in procs)
                {
                    if (proc.ProcessName.StartsWith(name))
                    {
                        proc.Kill();
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> MainFormClosingActivity() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void tSBSupport_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("IExplore.exe", "http://www.vendor.example/live-support/");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> tSBSupport_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void tSBBuyNow_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("IExplore.exe", "http://www.vendor.example/nsf-converter/order-now.html");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> tSBBuyNow_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void toolStripMenuItemRegisterComp_Click(object sender, EventArgs e)
        {
            try
            {
                registerComponentToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> toolStripMenuItemRegisterComp_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        private void toolStripMenuItemcheckLog_Click(object sender, EventArgs e)
        {

            try
            {
                checkLogFileToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm Class -> toolStripMenuItemcheckLog_Click() :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the path dialog modally. Unless FilterControl.CloseFlag is true afterwards, it
        /// resets FilterControl.isSave, reads LNPath from the config file and registers the Notes
        /// COM dll from that folder, reporting the outcome in an alert.
        /// </summary>
        private void registerLotusCOMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                LotusNotesPath objLotusNotesForm = new LotusNotesPath();
                objLotusNotesForm.ShowDialog();

                if (FilterControl.CloseFlag != true)
                {

                    FilterControl.isSave = false;
                    // OpenExeConfiguration reads the file from disk, so a value the dialog has
                    // just saved is seen even if the cached AppSettings are stale. A missing key
                    // throws here and is logged by the catch below.
                    string strLNPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["LNPath"].Value;

                    if (!string.IsNullOrEmpty(strLNPath))
                    {

                        bool bSuccessLNCOM = RegisterLNCOM(strLNPath);
                        if (bSuccessLNCOM)
                        {
                            SysUtil.ShowAlert(MessageClass.ProductName, "Lotus COM registered successfully.", Choice.Message, IconType.Information);
                            Application.DoEvents();
                        }
                        else
                            SysUtil.ShowAlert(MessageClass.ProductName, "Lotus COM could not be registered.", Choice.OK, IconType.Warning);
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Main Form->registerLotusCOMToolStripMenuItem_Click()" + ex.Message);
                m_objLogFile.Error("Main Form->registerLotusCOMToolStripMenuItem_Click()" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies four support files from the startup folder into the given Notes folder, then runs
        /// regsvr32 silently on the internal dll copied there. Each copy has its own try, so a
        /// failed copy is logged without stopping the rest. The result is true only when regsvr32
        /// exits with code 0.
        /// </summary>
        private bool RegisterLNCOM(string p_strLotusNotesPath)
        {
            bool bSuccessLNCOM = false;
            string strStartupPath = "";

            try
            {
                strStartupPath = Application.StartupPath;

                #region "Code to Register Chilkat Dlls"

                #region "Copy "ChilkatRelDll.lib" in Lotus Installed Path"

                try
                {
                    // Files missing from the startup folder are skipped; existing copies in the
                    // Notes folder are overwritten because of the true argument.
                    if (System.IO.File.Exists(Path.Combine(strStartupPath, "ChilkatRelDll.lib")))
                        System.IO.File.Copy(Path.Combine(strStartupPath, "ChilkatRelDll.lib"), Path.Combine(p_strLotusNotesPath, "ChilkatRelDll.lib"), true);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->ChilkatRelDll can not be register" + ex.Message);
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->ChilkatRelDll can not be register" + ex.StackTrace);
                }

                #endregion

                #region "Copy "CkBaseRelDll.lib" in Lotus Installed Path"

                try
                {
                    if (System.IO.File.Exists(Path.Combine(strStartupPath, "CkBaseRelDll.lib")))
                        System.IO.File.Copy(Path.Combine(strStartupPath, "CkBaseRelDll.lib"), Path.Combine(p_strLotusNotesPath, "CkBaseRelDll.lib"), true);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->CkBaseRelDll can not be register" + ex.Message);
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->CkBaseRelDll can not be register" + ex.StackTrace);
                }

                #endregion

                #region "Copy "lcppn.dll" in Lotus Installed Path"

                try
                {
                    if (System.IO.File.Exists(Path.Combine(strStartupPath, "lcppn.dll")))
                        System.IO.File.Copy(Path.Combine(strStartupPath, "lcppn.dll"), Path.Combine(p_strLotusNotesPath, "lcppn.dll"), true);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->lcppn.dll can not be register" + ex.Message);
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->lcppn.dll can not be register" + ex.StackTrace);
                }

                #endregion

                #endregion

                #region "Copy "PrinoVexInternal.dll" in Lotus Installed Path"

                try
                {
                    if (System.IO.File.Exists(Path.Combine(strStartupPath, "PrinoVexInternal.dll")))
                    {
                        System.IO.File.Copy(Path.Combine(strStartupPath, "PrinoVexInternal.dll"), Path.Combine(p_strLotusNotesPath, "PrinoVexInternal.dll"), true);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->PrinoVexInternal.dll can not be register" + ex.Message);
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->PrinoVexInternal.dll can not be register" + ex.StackTrace);
                }

                #endregion

                #region "Code to Register LN Com dlls in Lotus Installed Path by process"

                try
                {
                    // The registered path is the copy inside the Notes folder, not the one in the
                    // startup folder.
                    string strDllPath = Path.Combine(p_strLotusNotesPath, "PrinoVexInternal.dll");
                    string arg = "/s \"" + strDllPath + "\"";

                    System.Diagnostics.Process process = new System.Diagnostics.Process();

                    process.StartInfo.FileName = "regsvr32.exe";
                    process.StartInfo.Arguments = arg;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;

                    //Start here
                    process.Start();
                    process.WaitForExit();
                    // regsvr32 returns 0 on success, so any other exit code leaves the result
                    // false.
                    bSuccessLNCOM = (process.ExitCode == 0);

                    process.Close();

                    if (bSuccessLNCOM)
                        m_objLogFile.Error("MainForm ->RegisterLNCOM(): \"PrinoVexInternal.dll\" registered successfully.");
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->" + ex.Message);
                    m_objLogFile.Error("Main Form->RegisterLNCOM()->" + ex.StackTrace);
                }      

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("MainForm  ->RegisterLNCOM()", ex);
            }


            return bSuccessLNCOM;
        }

        /// <summary>
        /// Adds extended window styles before the window handle is created, so they take effect
        /// from the first paint.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams handleparam = base.CreateParams;
                // With the composited style, Windows paints the form and all its children
                // double-buffered, which cuts flicker when pages are swapped in the body panel.
                handleparam.ExStyle |= 0x02000000;  // WS_EX_COMPOSITED       
                handleparam.ExStyle |= 0x00080000; // WS_EX_LAYERED

                return handleparam;
            }
        }
        private void toolStripMenuItemHelp_Click(object sender, EventArgs e)
        {

        }

        private void gBPrerequisites_Enter(object sender, EventArgs e)
        {

        }

        #region Panel Events Added For Browser

        private void pnl_ListDetails_Paint(object sender, PaintEventArgs e)
        {

        }


        #endregion
        private void tableLayoutPanel1_Paint_1(object sender, PaintEventArgs e)
        {

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void toolStripBottom_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// components holds contextMenuStrip1 and is disposed here; child controls are released by
        /// base.Dispose through the Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Rows 2 and 3 of PanelMainBody are fixed at 39 and 479 px, and
        /// rows 0 and 1 share the rest in a 19.45 to 80.55 percent split: 641 − 39 − 479 = 123 px,
        /// giving about 24 and 99. The Load and FormClosing handlers are hooked here, so
        /// MainForm_Load runs only if this method did.
        /// </summary>
        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.PanelMainBody = new System.Windows.Forms.TableLayoutPanel();
            this.toolStripTop = new System.Windows.Forms.ToolStrip();
            this.toolStripMenuItemAction = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAboutUs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelpcontent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRegisterComp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPrerequisite = new System.Windows.Forms.ToolStripMenuItem();
            this.registerLotusCOMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemcheckLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemImportMail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBottom = new System.Windows.Forms.ToolStrip();
            this.tSBSupport = new System.Windows.Forms.ToolStripButton();
            this.tSSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tSBHelp = new System.Windows.Forms.ToolStripButton();
            this.tSSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tSBBuyNow = new System.Windows.Forms.ToolStripButton();
            this.tSSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tSBExit = new System.Windows.Forms.ToolStripButton();
            this.MainBodyPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBoxNsfImage = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.FileBrowser = new System.Windows.Forms.OpenFileDialog();
            this.loadNSF = new System.ComponentModel.BackgroundWorker();
            this.PanelMainBody.SuspendLayout();
            this.toolStripTop.SuspendLayout();
            this.toolStripBottom.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNsfImage)).BeginInit();
            this.SuspendLayout();
            // 
            // PanelMainBody
            // 
            this.PanelMainBody.BackColor = System.Drawing.SystemColors.Control;
            this.PanelMainBody.ColumnCount = 1;
            this.PanelMainBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PanelMainBody.Controls.Add(this.toolStripTop, 0, 0);
            this.PanelMainBody.Controls.Add(this.toolStripBottom, 0, 2);
            this.PanelMainBody.Controls.Add(this.MainBodyPanel, 0, 3);
            this.PanelMainBody.Controls.Add(this.panel1, 0, 1);
            this.PanelMainBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelMainBody.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.PanelMainBody.Location = new System.Drawing.Point(0, 0);
            this.PanelMainBody.Margin = new System.Windows.Forms.Padding(0);
            this.PanelMainBody.Name = "PanelMainBody";
            this.PanelMainBody.RowCount = 4;
            this.PanelMainBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.45107F));
            this.PanelMainBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80.54893F));
            this.PanelMainBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.PanelMainBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 479F));
            this.PanelMainBody.Size = new System.Drawing.Size(934, 641);
            this.PanelMainBody.TabIndex = 28;
            // 
            // toolStripTop
            // 
            this.toolStripTop.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripTop.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAction,
            this.toolStripLabel1,
            this.toolStripMenuItemHelp,
            this.toolStripMenuItem1});
            this.toolStripTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripTop.Name = "toolStripTop";
            this.toolStripTop.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripTop.Size = new System.Drawing.Size(934, 23);
            this.toolStripTop.TabIndex = 0;
            this.toolStripTop.Text = "toolStrip1";
            // 
            // toolStripMenuItemAction
            // 
            this.toolStripMenuItemAction.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripMenuItemAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemExit});
            this.toolStripMenuItemAction.Font = new System.Drawing.Font("Verdana", 9F);
            this.toolStripMenuItemAction.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripMenuItemAction.Name = "toolStripMenuItemAction";
            this.toolStripMenuItemAction.Size = new System.Drawing.Size(64, 23);
            this.toolStripMenuItemAction.Text = "Actions";
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Image = global::NSFConverter.Properties.Resources.m_exit;
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(97, 22);
            this.toolStripMenuItemExit.Text = "Exit";
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(0, 20);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAboutUs,
            this.toolStripMenuItemHelpcontent,
            this.toolStripMenuItemRegisterComp,
            this.toolStripMenuItemPrerequisite,
            this.registerLotusCOMToolStripMenuItem,
            this.toolStripMenuItemcheckLog});
            this.toolStripMenuItemHelp.Font = new System.Drawing.Font("Verdana", 9F);
            this.toolStripMenuItemHelp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(47, 23);
            this.toolStripMenuItemHelp.Text = "Help";
            this.toolStripMenuItemHelp.Click += new System.EventHandler(this.toolStripMenuItemHelp_Click);
            // 
            // toolStripMenuItemAboutUs
            // 
            this.toolStripMenuItemAboutUs.AutoToolTip = true;
            this.toolStripMenuItemAboutUs.Image = global::NSFConverter.Properties.Resources.About_us;
            this.toolStripMenuItemAboutUs.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripMenuItemAboutUs.Name = "toolStripMenuItemAboutUs";
            this.toolStripMenuItemAboutUs.Size = new System.Drawing.Size(203, 22);
            this.toolStripMenuItemAboutUs.Text = "About Us";
            this.toolStripMenuItemAboutUs.Click += new System.EventHandler(this.toolStripMenuItemAboutUs_Click);
            // 
            // toolStripMenuItemHelpcontent
            // 
            this.toolStripMenuItemHelpcontent.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItemHelpcontent.Image")));
            this.toolStripMenuItemHelpcontent.Name = "toolStripMenuItemHelpcontent";
            this.toolStripMenuItemHelpcontent.Size = new System.Drawing.Size(203, 22);
            this.toolStripMenuItemHelpcontent.Text = "Help Contents";
            this.toolStripMenuItemHelpcontent.Click += new System.EventHandler(this.toolStripMenuItemHelpcontent_Click);
            // 
            // toolStripMenuItemRegisterComp
            // 
            this.toolStripMenuItemRegisterComp.Name = "toolStripMenuItemRegisterComp";
            this.toolStripMenuItemRegisterComp.Size = new System.Drawing.Size(203, 22);
            this.toolStripMenuItemRegisterComp.Text = "Register Component";
            this.toolStripMenuItemRegisterComp.Visible = false;
            this.toolStripMenuItemRegisterComp.Click += new System.EventHandler(this.toolStripMenuItemRegisterComp_Click);
            // 
            // toolStripMenuItemPrerequisite
            // 
            this.toolStripMenuItemPrerequisite.Image = global::NSFConverter.Properties.Resources.alert32;
            this.toolStripMenuItemPrerequisite.Name = "toolStripMenuItemPrerequisite";
            this.toolStripMenuItemPrerequisite.Size = new System.Drawing.Size(203, 22);
            this.toolStripMenuItemPrerequisite.Text = "Prerequisites";
            this.toolStripMenuItemPrerequisite.Click += new System.EventHandler(this.toolStripMenuItemPrerequisite_Click);
            // 
            // registerLotusCOMToolStripMenuItem
            // 
            this.registerLotusCOMToolStripMenuItem.Image = global::NSFConverter.Properties.Resources.tick;
            this.registerLotusCOMToolStripMenuItem.Name = "registerLotusCOMToolStripMenuItem";
            this.registerLotusCOMToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.registerLotusCOMToolStripMenuItem.Text = "Register Lotus COM";
            this.registerLotusCOMToolStripMenuItem.Click += new System.EventHandler(this.registerLotusCOMToolStripMenuItem_Click);
            // 
            // toolStripMenuItemcheckLog
            // 
            this.toolStripMenuItemcheckLog.Name = "toolStripMenuItemcheckLog";
            this.toolStripMenuItemcheckLog.Size = new System.Drawing.Size(203, 22);
            this.toolStripMenuItemcheckLog.Text = "View Log";
            this.toolStripMenuItemcheckLog.Click += new System.EventHandler(this.toolStripMenuItemcheckLog_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemConfigure,
            this.toolStripMenuItemImportMail});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(56, 23);
            this.toolStripMenuItem1.Text = "Options";
            this.toolStripMenuItem1.Visible = false;
            // 
            // toolStripMenuItemConfigure
            // 
            this.toolStripMenuItemConfigure.Name = "toolStripMenuItemConfigure";
            this.toolStripMenuItemConfigure.Size = new System.Drawing.Size(141, 22);
            this.toolStripMenuItemConfigure.Text = "Configure";
            // 
            // toolStripMenuItemImportMail
            // 
            this.toolStripMenuItemImportMail.Name = "toolStripMenuItemImportMail";
            this.toolStripMenuItemImportMail.Size = new System.Drawing.Size(141, 22);
            this.toolStripMenuItemImportMail.Text = "Import Mails";
            // 
            // toolStripBottom
            // 
            this.toolStripBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tSBSupport,
            this.tSSeparator2,
            this.tSBHelp,
            this.tSSeparator3,
            this.tSBBuyNow,
            this.tSSeparator4,
            this.tSBExit});
            this.toolStripBottom.Location = new System.Drawing.Point(0, 122);
            this.toolStripBottom.Name = "toolStripBottom";
            this.toolStripBottom.Size = new System.Drawing.Size(934, 39);
            this.toolStripBottom.TabIndex = 2;
            this.toolStripBottom.Text = "toolStrip2";
            this.toolStripBottom.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripBottom_ItemClicked);
            // 
            // tSBSupport
            // 
            this.tSBSupport.BackColor = System.Drawing.Color.Transparent;
            this.tSBSupport.Font = new System.Drawing.Font("Verdana", 9F);
            this.tSBSupport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tSBSupport.Image = ((System.Drawing.Image)(resources.GetObject("tSBSupport.Image")));
            this.tSBSupport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tSBSupport.Name = "tSBSupport";
            this.tSBSupport.Size = new System.Drawing.Size(61, 36);
            this.tSBSupport.Text = "Support";
            this.tSBSupport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tSBSupport.Click += new System.EventHandler(this.tSBSupport_Click);
            // 
            // tSSeparator2
            // 
            this.tSSeparator2.Name = "tSSeparator2";
            this.tSSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // tSBHelp
            // 
            this.tSBHelp.BackColor = System.Drawing.Color.Transparent;
            this.tSBHelp.Font = new System.Drawing.Font("Verdana", 9F);
            this.tSBHelp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tSBHelp.Image = ((System.Drawing.Image)(resources.GetObject("tSBHelp.Image")));
            this.tSBHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tSBHelp.Name = "tSBHelp";
            this.tSBHelp.Size = new System.Drawing.Size(39, 36);
            this.tSBHelp.Text = "Help";
            this.tSBHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tSBHelp.Click += new System.EventHandler(this.tSBHelp_Click);
            // 
            // tSSeparator3
            // 
            this.tSSeparator3.Name = "tSSeparator3";
            this.tSSeparator3.Size = new System.Drawing.Size(6, 39);
            // 
            // tSBBuyNow
            // 
            this.tSBBuyNow.BackColor = System.Drawing.Color.Transparent;
            this.tSBBuyNow.Font = new System.Drawing.Font("Verdana", 9F);
            this.tSBBuyNow.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tSBBuyNow.Image = ((System.Drawing.Image)(resources.GetObject("tSBBuyNow.Image")));
            this.tSBBuyNow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tSBBuyNow.Name = "tSBBuyNow";
            this.tSBBuyNow.Size = new System.Drawing.Size(66, 36);
            this.tSBBuyNow.Text = "Buy Now";
            this.tSBBuyNow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tSBBuyNow.ToolTipText = "Buy Now";
            this.tSBBuyNow.Click += new System.EventHandler(this.tSBBuyNow_Click);
            // 
            // tSSeparator4
            // 
            this.tSSeparator4.Name = "tSSeparator4";
            this.tSSeparator4.Size = new System.Drawing.Size(6, 39);
            // 
            // tSBExit
            // 
            this.tSBExit.BackColor = System.Drawing.Color.Transparent;
            this.tSBExit.Font = new System.Drawing.Font("Verdana", 9F);
            this.tSBExit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tSBExit.Image = ((System.Drawing.Image)(resources.GetObject("tSBExit.Image")));
            this.tSBExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tSBExit.Name = "tSBExit";
            this.tSBExit.Size = new System.Drawing.Size(34, 36);
            this.tSBExit.Text = "Exit";
            this.tSBExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tSBExit.Click += new System.EventHandler(this.tSBExit_Click);
            // 
            // MainBodyPanel
            // 
            this.MainBodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainBodyPanel.Location = new System.Drawing.Point(3, 164);
            this.MainBodyPanel.Name = "MainBodyPanel";
            this.MainBodyPanel.Size = new System.Drawing.Size(928, 474);
            this.MainBodyPanel.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.pictureBoxNsfImage);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(934, 99);
            this.panel1.TabIndex = 4;
            // 
            // pictureBoxNsfImage
            // 
            this.pictureBoxNsfImage.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBoxNsfImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxNsfImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxNsfImage.Image = global::NSFConverter.Properties.Resources.HImage;
            this.pictureBoxNsfImage.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxNsfImage.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxNsfImage.Name = "pictureBoxNsfImage";
            this.pictureBoxNsfImage.Size = new System.Drawing.Size(934, 99);
            this.pictureBoxNsfImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxNsfImage.TabIndex = 1;
            this.pictureBoxNsfImage.TabStop = false;
            this.pictureBoxNsfImage.Click += new System.EventHandler(this.pictureBoxNsfImage_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // FileBrowser
            // 
            this.FileBrowser.FileName = "openFileDialog1";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(934, 641);
            this.Controls.Add(this.PanelMainBody);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 110);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrinoVex NSF Converter v2.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormClosingActivity);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.PanelMainBody.ResumeLayout(false);
            this.PanelMainBody.PerformLayout();
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNsfImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
