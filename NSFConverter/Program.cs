/*
 * Starts the main window only when exactly two command-line arguments are given, and passes both
 * to MainForm. It refuses to start if another process with the same name is running. Exceptions
 * that reach Main are logged rather than shown.
 */
using System;
using System.Windows.Forms;
using SysFramework.Tools;
using System.Diagnostics;
using log4net;


namespace NSFConverter
{
    static class Program
    {
        public static ILog m_objLogFile = LogManager.GetLogger("Program");
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                 // With any other argument count, including none, Main returns at once and the
                 // application exits without a window.
                 if (args.Length == 2 )
                 {
                    ProcessStartInfo start = new ProcessStartInfo(Application.ExecutablePath);
                    start.WindowStyle = ProcessWindowStyle.Normal;
                    start.FileName = Application.ExecutablePath;
                    start.CreateNoWindow = false;
                    start.UseShellExecute = true;
                    start.Verb = "runas";
                    String strOption = args[0];
                    String strRelaunched = args[1];
                    if (CheckIfAppRunning())
                    {
                        SysUtil.ShowAlert(MessageClass.ProductName, "Another instance of application is already running.", Choice.Ok, IconType.Warn);
                        return;
                    }

                    // These must run before any window is created, because
                    // SetCompatibleTextRenderingDefault throws InvalidOperationException once a
                    // window exists.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    
                   // Blocks running the message loop until MainForm closes.
                   Application.Run(new MainForm(strOption,strRelaunched));
                   
                }
                    
            }
            catch (Exception ex) { m_objLogFile.Error("NSF Converter.Program: ",ex); }
        }

        #region Cheking For Duplicate Instances

        /// <summary>
        /// For Cheking For Duplicate Instances
        /// </summary>
        /// <returns>if already running or not</returns>
        private static bool CheckIfAppRunning()
        {
            bool IsRunning=false;

            try
            {
                string ProcessName = Process.GetCurrentProcess().ProcessName;
                Process[] processes = Process.GetProcessesByName(ProcessName);
                // The current process is always in this list, so a count above one means another
                // process with the same name exists. For example, two running copies give a count
                // of 2 and a result of true.
                if (processes.Length > 1)
                    IsRunning = true;
            }
            catch (Exception ex) { m_objLogFile.Error("NSF Converter.Program->CheckIfAppRunning(): ",ex); }
            // If the lookup throws, the error is logged and false is returned, so the application
            // still starts.
            return IsRunning;
            
        }
        #endregion
    }
}
