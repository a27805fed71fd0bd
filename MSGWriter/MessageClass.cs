/*
 * Holds process-wide static settings shared by the MSG writer: which library writes messages,
 * demo-mode values, the license key, file and folder names, the shared log4net logger and fixed
 * error texts. MailToMSGConverter reads the license key, file extension and logger, and overwrites
 * the demo fields on each export that carries demo details. CompressFileNameLength is a standalone
 * helper that shortens an over-long file path while keeping its extension.
 */
using System;
using log4net;
using System.Diagnostics;

namespace MSGWriter
{
    class MessageClass
    {
       

        /// <summary>
        /// Names the two writing routes, plus NONE for no choice.
        /// </summary>
        internal enum WRITE_MSG_FROM
        {
            NONE,
            WRITE_FROM_ASPOSE,
            WRITE_FROM_MAILB
        }

        /// <summary>
        /// Defaults to the Aspose route; because the field is static, a change affects every
        /// converter in the process.
        /// </summary>
        internal static WRITE_MSG_FROM m_objWrite_Msg_As = WRITE_MSG_FROM.WRITE_FROM_ASPOSE;

        //For providing demo version feature
        internal static string DEMO_HTML_TEXT = "";
        /// <summary>
        /// Both demo fields start off, with empty text and not demo, and are replaced whenever a
        /// conversion request carries demo limitation details.
        /// </summary>
        internal static  bool IsDemoVersion = false;

        //Software Registration Key
        internal static string RegKey = "YOUR-MAILBEE-LICENSE-KEY";

        internal static string IssueFilePath = null; 
        internal static string IssueFileFolderName = @"BRASATRO";
        /// <summary>
        /// Appended to each cleaned name when the converter builds a destination path; for example,
        /// Report becomes Report.msg.
        /// </summary>
        internal static string FileExtension = ".msg";

        internal static string TempEmlFolderName = "PrinoVexEmlFiles";

        /// <summary>
        /// Only file names are held here; this class does not read the XML files themselves.
        /// </summary>
        internal static string CalendarPropertiesXmlFileName = "CalendarProperties.xml";
        internal static string ContactPropertiesXmlFileName = "ContactProperties.xml";
        internal static string TaskPropertiesXmlFileName = "TaskProperties.xml";
        internal static string JournalPropertiesXmlFileName = "JournalProperties.xml";
        internal static string StickyNotePropertiesXmlFileName = "StickyNoteProperties.xml";
        internal static string Attribute_Name = "Name";
        internal static string Attribute_DisplayName = "DisplayName";
        internal static string Attribute_ShowInPDF = "ShowInPDF";

        /// <summary>
        /// Single shared logger that the converter's catch blocks write to, usually one entry for
        /// the exception and one for its stack trace.
        /// </summary>
        internal static ILog ObjLogger = LogManager.GetLogger("");
        
        //error_messages
        internal static string ErrMsg_HtmlFormat_Is_Null = "Html format is null.";
        /// <summary>
        /// Fixed message texts; none of them is formatted with values.
        /// </summary>
        internal static string ErrMsg_DestinationFolderPath_Is_Null = "DestinationFolderPath is null.";
        internal static string ErrMsg_DestFileName_Is_Null = "DestinationFileName is null.";
        internal static string ErrMsg_AppointmentObj_Is_Null = "AppointmentItem object is null.";
        internal static string ErrMsg_TempStoragePath_Is_Null = "Tempstorage path is null.";
        internal static string ErrMsg_ContactItemObj_Is_Null = "ContactItem object is null.";
        internal static string ErrMsg_GenericMsgClassObj_Is_Null = "Generic msg class object is null.";
        internal static string ErrMsg_UnableToSaveHtmlFormat_To_File = "Unable to save html format to file";
        internal static string ErrMsg_UnableToCreateEmlFolder = "Unable to create eml folder.";
        internal static string ErrMsg_UnableToCreateEmlFile = "Unable to create eml file.";
        internal static string ErrMsg_UnableToExportFile = "Unable to export file";
        internal static string ErrMsg_SourceFileDoesNotExists = "Source file does not exists";
        internal static string ErrMsg_CalendarToPDFObject_Is_Null = "Calendar to odf object is null.";
        internal static string ErrMsg_ContactToPDFObject_Is_Null = "Contact to pdf object is null.";
        internal static string ErrMsg_TaskToPDFObject_Is_Null = "Task to pdf object is null.";
        internal static string ErrMSG_JournalToPDFObject_Is_Null = "Journal to pdf object is null.";
        internal static string ErrMSG_StickyNoteToPDFObject_Is_Null = "Sticky note to pdf object is null.";
        internal static string ErrMsg_UnableToFindXMLFile = "Unable to find xml file";
        internal static string ErrMsg_FilePath_Is_Long = "FilePath is long. ShortFolderPath not specified.";
        internal static string ErrMsg_MailToPDFObject_Is_Null = "Mail to pdf object is null";
        internal static string ErrMsg_FoderObject_Is_Null = "Folder object is null.";
        internal static string ErrMsg_FolderPath_Is_Null = "Folder path is null.";
        internal static string ErrMsg_FolderCreation_Failed = "Error while creating folder";
        internal static string ErrMsg_Invalid_GenericItem = "Invalid generic Item.";
        internal static string ErrMsg_GenericItemObj_Is_Null = "Generic item object is null.";


        /* Used to check whether the path of file exceeds maximum length
         * provided by OS (260 as of now).  
         * 
         * p_strFilePath  - path of folder with global/unc marker appended with file name
         * p_strFileName  - name of file which needs to be modified
         * 
         * Returns input path if it is within the maximum length limit 
         * or truncated input path
         */
        public static string CompressFileNameLength ( string p_strFilePath, string p_strFileName )
        {
            string strFullPath = null;
            string strExtension = null;

            try
            {
                // The joined path is built first, so it is the value returned unchanged when no
                // truncation is needed or when truncation throws.
                strFullPath = p_strFilePath + "\\" + p_strFileName;
                // Over 255 characters, the path is cut to its first 250 and the extension is added
                // back; for example, a 300-character path ending in .msg becomes 254 characters.
                // The cut applies to the whole path, so a long folder part can remove the file
                // name entirely before the extension is appended.
                if (strFullPath.Length > 255)
                {
                    // Takes everything from the last dot in the file name; with no dot,
                    // LastIndexOf returns -1, Substring throws, and the catch lets the untruncated
                    // path be returned.
                    strExtension = p_strFileName.Substring(p_strFileName.LastIndexOf("."));
                    strFullPath = strFullPath.Substring(0, 250);
                    strFullPath += strExtension;
                }
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged; the exception is not rethrown.
                MessageClass.ObjLogger.Error("MessageClass-> CompressFileNameLength():: Message: " + ex.Message);
                MessageClass.ObjLogger.Error("MessageClass-> CompressFileNameLength():: StackTrace: " + ex.StackTrace);
            }
            return strFullPath;
        }

    }
}
