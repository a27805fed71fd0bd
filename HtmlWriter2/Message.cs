using System.Collections.Generic;
using log4net;

namespace HtmlWriter2
{
    /// <summary>
    /// This class contains messages of HTML Writer object.
    /// </summary>
    internal static class Message
    {
        /// <summary>
        /// File extension is .html...
        /// </summary>
        internal static string FileExtension=".html";
        /// <summary>
        /// Shared by all writer classes in this namespace; assigned once in the static constructor,
        /// before any member of Message is used.
        /// </summary>
        internal static log4net.ILog ObjLogger;
        /// <summary>
        /// Folder is null error message...
        /// </summary>
        internal static string ErrMsg_FolderObject_Is_Null = "Folder object is null.";
        /// <summary>
        /// Failure in folder creation error message...
        /// </summary>
        internal static string ErrMsg_FolderCreation_Failed = "Error while creating folder";
        /// <summary>
        /// Folder path is null error message...
        /// </summary>
        internal static string ErrMsg_FolderPath_Is_Null = "Folder path is null.";
        /// <summary>
        /// Issue file path...
        /// </summary>
        internal static string IssueFilePath=null;
        /// <summary>
        /// Issue file name...
        /// </summary>
        internal static string IssueFileFolderName="BRASATRO";
        static Message()
        {
            // Logging setup itself comes from the XmlConfigurator.Configure calls in the writer
            // constructors.
            ObjLogger = LogManager.GetLogger("");
        }
        /// <summary>
        /// List of MailTypes
        /// </summary>
        public enum MailType
        {
            /// <summary>
            /// Listed first, so it has the value 0 and is the default of an unset MailType.
            /// </summary>
            Invalid,
            Contact,
            Appointment,
            DistList,
            Note,
            StickyNote,
            Task,
            MessageManager,
            MicrosoftMigrationStatus,
            RuleOrganizer,
            RuleMessage,
            ExtendedRuleMessage,
            ConfigurationRssRule,
            Journal
        }
    }
}
