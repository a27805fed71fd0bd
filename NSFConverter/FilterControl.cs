/*
 * Holds static settings and state shared between forms; the class itself has no instance members,
 * and its empty constructor does nothing. The presenter reads MailBoxName and ScanComplete to
 * decide which status-grid rows become Completed. It uses m_objMainForm and M_UserControlObject to
 * put the main screen back after export. Any form can change these values at any time, so they
 * hold whatever was last assigned to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NSFConverter
{
    class FilterControl
    {
        #region................ Global Variables  .....................
        //user(main to filter)
        public static int NamingConventionIndex = 0;
        public static int CheckBoxCnt = 0;
        public static bool mails = false;
        public static bool Contacts = false;
        public static bool Calender = false;
        public static bool Journal = false;
        public static bool Task = false;
        public static bool Export_ToPDF = false;
        public static bool Export_ToEML = false;
        public static bool Export_ToMSG = false;
        public static string DestinationPath = null;
        public static string SourcePath = null;
        public static string m_DestTempPath = null;
        //status
        public static bool ScanComplete = false;
        public static bool AllMails = false;
        public static bool AllCalendars = false;
        public static bool AllTasks = false;
        public static bool AllJournals = false;
        public static bool ExcludDupContacts = false;
        public static bool RemoveEncryptionFlag = false;
        public static bool AllDocFlag = false;
        public static bool isBulkFile = false;
        public static string FailReportPath = null;
        public static string TmpLotusNotesPath = null;
        public static string SysDateFolderPath = null;
        public static bool CloseFlag = false;
        public static bool isSave = false;
        public static bool Stopflag = false;
        public static string TempEMLPathForHtml = null;
        /// <summary>
        /// Starts null, so code must assign the list before adding to it.
        /// </summary>
        public static ArrayList arrFileList = null;
        /// <summary>
        /// Together with m_objMainForm, this lets the presenter put the main user control back into
        /// the main body panel and clear its inputs.
        /// </summary>
        public static MainUserControl M_UserControlObject = null;
        public static MainForm m_objMainForm = null;
        /// <summary>
        /// Takes precedence over the name passed to the presenter's status update; it must contain
        /// a dot for that update to find the matching row.
        /// </summary>
        public static string MailBoxName = null;
        /// <summary>
        /// Starts null, so a list must be created before failures are recorded in it.
        /// </summary>
        public static List<KeyValuePair<string, string>> FailedMail = null;
        public static bool EmailDateFilter = false;
        public static bool JournalDateFilter = false;
        public static bool ContactDateFilter = false;
        public static bool CalendarDateFilter = false;
        public static bool TaskDateFilter = false;
        public static bool IsHTMLFormating = false;
        public static bool RemoveEncryption = false;
        public static bool DocLink = false;
        /// <summary>
        /// FolderHierarchy and b_SetSMTPManually are the only flags here that start true; every
        /// other flag starts false.
        /// </summary>
        public static bool FolderHierarchy = true;
        public static bool AllDoc = false;
        public static bool InternetHeader = false;
        public static bool MaintainHierarchy = false;

        public static bool b_SetSMTPManually = true;
        ////Customize field        
        public static bool FullName = false; 
        public static bool Location = false;
        public static bool MailAddress = false;
        public static bool Type = false;
        public static bool MobileNo = false;
        public static bool Company = false;
        public static bool JobTitle = false;
        public static bool Birthday = false;
        public static bool BusinessAddress = false;        
        public static bool BusinessFaxNo = false;
        public static bool HomePhoneNo = false;
        public static bool BusinessPhoneNo = false;

        #endregion ................ Global Variables  .....................
        public static int MailCount = 0;
        #region ............... Constructor....................
        public FilterControl()
        {

        }
        #endregion ............... Constructor....................
    }
}
