/*
 * Holds process-wide settings in static fields, such as product strings, the SMTP format, domain,
 * CSV path and entries, mode flags, the log path and a logger. Any code in the assembly can read
 * and change them, so every form and thread sees the same values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SysFramework.Tools;
using log4net;
using log4net.Config;
using System.IO;
namespace NSFConverter
{
	public static class MessageClass
	{
		//Common Declaration
		internal static string ProductName = "PrinoVex NSF Converter";
		/// <summary>
		/// Define product version. This will be appended in title bar and messages
		/// </summary>
		internal static string ProductVersion = "v2.6";
		internal static string website = "http://www.nsfconverter.example/";
        internal static string DomainName = null;
        internal static string SMTPAddressForm = null;
        internal static string strCSVFilePath = null;
        /// <summary>
        /// Starts as an empty dictionary, not null, so entries can be added without first creating
        /// it.
        /// </summary>
        internal static Dictionary<string, string> CSVDictionary = new Dictionary<string, string>();
        internal static bool IsSetSMTPManually = false;
        internal static bool IsRelaunched = false;
        internal static bool IsDemoversion = false;

		#region Declarartion_Of_Methods
        /// <summary>
        /// Log file path and logger
        /// </summary>
        internal static string LogsFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");

        public static ILog m_objLogFile = LogManager.GetLogger("Log.txt class");
        #endregion

	}
}
