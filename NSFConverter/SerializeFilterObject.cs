/*
 * Carries the export settings as public fields so they can be saved and restored: selected item
 * types, per-type date ranges, advanced mail options, folder lists and mappings, PST splitting,
 * destination, counter and server details. GetObjectData writes each instance field into a
 * SerializationInfo under a fixed string key, and the two-argument constructor reads the same keys
 * back into the fields. The two methods are linked only by those keys, not by field names or call
 * order, so renaming a key in one method but not the other breaks reading. Both methods log any
 * exception instead of passing it on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using log4net;
using System.Collections;

namespace NSFConverter
{
    /// <summary>
    /// Holds the export filter settings to be saved and restored.
    /// </summary>
    [Serializable]
    class SerializeFilterObject
    {
        #region LogFile
        /// <summary>
        /// Shared by all instances. Each failure in the two serialization methods is logged as two
        /// entries: the message, then the stack trace.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("SerializeFilterObject");
        #endregion
        /// <summary>
        /// Objects to be serialized
        /// </summary>
        public bool b_isDemoVer = false;
        public bool b_RemoveEncryption;
        /// <summary>
        /// Stored under the key "DockLink" rather than a name matching the field, so that spelling
        /// must be kept in both methods.
        /// </summary>
        public bool b_DocLink;
        public string strMigrationOptionSel;
        public string strDestinationPath;
        /// <summary>
        /// Left at 0 when deserialization fails before the "FileCounter" key, which the constructor
        /// reads after the Domino fields.
        /// </summary>
        public int i_FileCounter;

        /// <summary>
        /// Filter
        /// </summary>
        public bool b_MailSelected;
        public bool b_ContactSelected;
        public bool b_CalendarSelected;
        public bool b_ToDoSelected;
        public bool b_JournalSelected;
         public bool b_ExpAllMails;
        public bool b_ExpAllCalendars;
        public bool b_ExpAllTasks;
        public bool b_ExpAllJournals;
        public bool b_ExcludDupContacts;
        /// <summary>
        /// Written after JournalSelected but read right after DestinationPath. The different order
        /// does no harm because each lookup is by key.
        /// </summary>
        public bool b_MigrateContIntoSinglePst;

        public bool b_EmailDateFilter;
        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue, and neither method checks that a From
        /// value comes before its To value.
        /// </summary>
        public DateTime Email_From;
        public DateTime Email_To;

        public bool b_ExportAllFolders;
        /// <summary>
        /// Both folder lists stay null unless assigned. A null list is saved as null and comes back
        /// as null.
        /// </summary>
        public System.Collections.ArrayList arrFolderList;
        public System.Collections.ArrayList arrNamesFolderList;

        // For Splitting PST
        public bool b_SplitPST;
        /// <summary>
        /// The split settings are read last, so a failure at any earlier key leaves them at false,
        /// 0 and null.
        /// </summary>
        public long lSplitLimit;
        public string strSplitType;

        public bool b_ToDoDateFilter;
        public DateTime ToDo_From;
        public DateTime ToDo_To;

        public bool b_ApplyAdvSetting;

        /// <summary>
        /// Kept under the key "HTMLFormatting", not a name matching the field.
        /// </summary>
        public bool b_InlineImages;
        public bool b_InetHeader;
        public bool b_AllDoc;
        public bool b_SetSMTPManually;
        public string strSMTPFormat;
        public string strDomainName;
        // Add Internet CSV
        public string strCSVFilePath;

        // Folder Mapping
        public bool b_FoldMapping;
        /// <summary>
        /// Starts null here and in both constructors. It holds a dictionary only once it is
        /// assigned or restored.
        /// </summary>
        public  Dictionary<string, string> FoldMappedDictionary = null;
        // CSV Data
        public Dictionary<string, string> CSVDictionary = null;
       public System.Collections.ArrayList DupContactFields = null;
        public bool b_JournalDateFilter;
        public DateTime Journal_From;
        public DateTime Journal_To;
        public bool b_CalendarDateFilter;
        public DateTime Calendar_From;
        public DateTime Calendar_To;

        public string strDominoServerName;
        public string strDominoPassword;
        
        #region Deserialization constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializeFilterObject()
        {
            // These assignments repeat the null initializers. Configure loads log4net settings
            // from the application configuration each time an instance is made this way; the
            // deserializing constructor does not call it.
            FoldMappedDictionary = null;
            CSVDictionary = null;
            DupContactFields = null;
            log4net.Config.XmlConfigurator.Configure();
        
        }
        /// <summary>
        /// AddValue throws SerializationException when a name is added twice, so every key here
        /// must be distinct. If any call throws, the catch logs it and returns normally, and info
        /// keeps only the entries added before the failure.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext cntxt)
        {
            try
            {
                // The demo flag is the first entry added and also the first one the deserializing
                // constructor reads back.
                info.AddValue("IsDemoVersion", b_isDemoVer);
                
                //Export Mata Features
                info.AddValue("MigrationOptionSelected", strMigrationOptionSel);
                info.AddValue("DestinationPath", strDestinationPath);
                info.AddValue("MailSelected", b_MailSelected);
                info.AddValue("ContactSelected", b_ContactSelected);
                info.AddValue("CalendarSelected", b_CalendarSelected);
                info.AddValue("ToDoSelected", b_ToDoSelected);
                info.AddValue("JournalSelected", b_JournalSelected);
                info.AddValue("MigrateContIntoSinglePst", b_MigrateContIntoSinglePst);
                
                //Date Range
                info.AddValue("EmailDateFilter", b_EmailDateFilter);
                info.AddValue("Email_From", Email_From);
                info.AddValue("Email_To", Email_To);

                info.AddValue("CalendarDateFilter", b_CalendarDateFilter);
                info.AddValue("Calendar_From", Calendar_From);
                info.AddValue("Calendar_To", Calendar_To);

                info.AddValue("ToDoDateFilter", b_ToDoDateFilter);
                info.AddValue("ToDo_From", ToDo_From);
                info.AddValue("ToDo_To", ToDo_To);

                info.AddValue("JournalDateFilter", b_JournalDateFilter);
                info.AddValue("Journal_From", Journal_From);
                info.AddValue("Journal_To", Journal_To);

                info.AddValue("ExpAllMails", b_ExpAllMails);
                info.AddValue("ExpAllCalendars", b_ExpAllCalendars);
                info.AddValue("ExpAllTasks", b_ExpAllTasks);
                info.AddValue("ExpAllJournals", b_ExpAllJournals);
                info.AddValue("ExcludeDuplicateContacts", b_ExcludDupContacts);
                // Added even when null, and the constructor then restores a null list.
                info.AddValue("DuplicateContactFields", DupContactFields);
                
                //Advance Option
                info.AddValue("ApplyAdvSetting", b_ApplyAdvSetting);
                info.AddValue("HTMLFormatting", b_InlineImages);
                info.AddValue("InternetHeader", b_InetHeader);
                info.AddValue("DockLink", b_DocLink);
                info.AddValue("RemoveEncryption", b_RemoveEncryption);
                info.AddValue("AllDocuments", b_AllDoc);
                info.AddValue("SetSMTPManually", b_SetSMTPManually);
                info.AddValue("SMTPFormat", strSMTPFormat);
                info.AddValue("DomainName", strDomainName);
                info.AddValue("FolderMapping", b_FoldMapping);
                info.AddValue("FoldMappingDictionary", FoldMappedDictionary);

                info.AddValue("CSVFilePath", strCSVFilePath);
                // The CSV entries go under "CNValuesDictionary", a key unrelated to the field
                // name, and the constructor reads that same key.
                info.AddValue("CNValuesDictionary", CSVDictionary);

                info.AddValue("ExportAllFolders", b_ExportAllFolders);
                info.AddValue("FolderList", arrFolderList);
                info.AddValue("NamesFolderList", arrNamesFolderList);

                // For Split PST
                info.AddValue("SplitPST", b_SplitPST);
                info.AddValue("SplitLimit", lSplitLimit);
                info.AddValue("SplitType", strSplitType);

                info.AddValue("DominoServerName", strDominoServerName);
                info.AddValue("DominoPassword", strDominoPassword);
                // Written last, but the constructor reads it before the folder and split entries.
                info.AddValue("FileCounter", i_FileCounter);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("SerializeBulkMigrationClass -> GetObjectData() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="cntxt">serialization context</param>
        public SerializeFilterObject(SerializationInfo info, StreamingContext cntxt)
        {
            // These nulls give the reference fields a known state before any key is read, and the
            // fields keep it if reading fails early.
            FoldMappedDictionary = null;
            CSVDictionary = null;
            DupContactFields = null;

            try
            {
                // GetValue throws SerializationException for an absent key. Since this is the
                // first read, a store without this key leaves every field at its default.
                b_isDemoVer = (bool)info.GetValue("IsDemoVersion", typeof(bool));

                //Export Mata Features
                strMigrationOptionSel = (string)info.GetValue("MigrationOptionSelected", typeof(string));
                strDestinationPath = (string)info.GetValue("DestinationPath", typeof(string));
                b_MigrateContIntoSinglePst = (bool)info.GetValue("MigrateContIntoSinglePst", typeof(bool));
                b_MailSelected = (bool)info.GetValue("MailSelected", typeof(bool));
                b_ContactSelected = (bool)info.GetValue("ContactSelected", typeof(bool));
                b_CalendarSelected = (bool)info.GetValue("CalendarSelected", typeof(bool));
                b_ToDoSelected = (bool)info.GetValue("ToDoSelected", typeof(bool));
                b_JournalSelected = (bool)info.GetValue("JournalSelected", typeof(bool));

                b_ExpAllMails = (bool)info.GetValue("ExpAllMails", typeof(bool));
                b_ExpAllTasks = (bool)info.GetValue("ExpAllTasks", typeof(bool));
                b_ExpAllCalendars = (bool)info.GetValue("ExpAllCalendars", typeof(bool));
                b_ExpAllJournals = (bool)info.GetValue("ExpAllJournals", typeof(bool));

                //Date Range
                b_EmailDateFilter = (bool)info.GetValue("EmailDateFilter", typeof(bool));
                Email_From = (DateTime)info.GetValue("Email_From", typeof(DateTime));
                Email_To = (DateTime)info.GetValue("Email_To", typeof(DateTime));

                b_CalendarDateFilter = (bool)info.GetValue("CalendarDateFilter", typeof(bool));
                Calendar_From = (DateTime)info.GetValue("Calendar_From", typeof(DateTime));
                Calendar_To = (DateTime)info.GetValue("Calendar_To", typeof(DateTime));

                b_ToDoDateFilter = (bool)info.GetValue("ToDoDateFilter", typeof(bool));
                ToDo_From = (DateTime)info.GetValue("ToDo_From", typeof(DateTime));
                ToDo_To = (DateTime)info.GetValue("ToDo_To", typeof(DateTime));

                b_JournalDateFilter = (bool)info.GetValue("JournalDateFilter", typeof(bool));
                Journal_From = (DateTime)info.GetValue("Journal_From", typeof(DateTime));
                Journal_To = (DateTime)info.GetValue("Journal_To", typeof(DateTime));

                b_ExcludDupContacts = (bool)info.GetValue("ExcludeDuplicateContacts", typeof(bool));
                // A stored null casts to a null ArrayList without error, so callers still need a
                // null check.
                DupContactFields = (System.Collections.ArrayList)info.GetValue("DuplicateContactFields", typeof(System.Collections.ArrayList)); 

                //Advance Option
                b_ApplyAdvSetting = (bool)info.GetValue("ApplyAdvSetting", typeof(bool));
                b_InlineImages = (bool)info.GetValue("HTMLFormatting", typeof(bool));
                b_InetHeader = (bool)info.GetValue("InternetHeader", typeof(bool));
                b_RemoveEncryption = (bool)info.GetValue("RemoveEncryption", typeof(bool));
                b_AllDoc = (bool)info.GetValue("AllDocuments", typeof(bool));
                b_DocLink = (bool)info.GetValue("DockLink", typeof(bool));
                b_SetSMTPManually = (bool)info.GetValue("SetSMTPManually", typeof(bool));
                strSMTPFormat = (string)info.GetValue("SMTPFormat", typeof(string));
                strDomainName = (string)info.GetValue("DomainName", typeof(string));
                b_FoldMapping = (bool)info.GetValue("FolderMapping", typeof(bool));
                // If the stored value is not a Dictionary<string, string>, an exception is thrown
                // here and every later read is skipped.
                FoldMappedDictionary = (Dictionary<string, string>)info.GetValue("FoldMappingDictionary", typeof(Dictionary<string, string>));

                strCSVFilePath = (string)info.GetValue("CSVFilePath", typeof(string));
                CSVDictionary = (Dictionary<string, string>)info.GetValue("CNValuesDictionary", typeof(Dictionary<string, string>));
               
                // Example: settings saved without "DominoServerName" make GetValue throw here. The
                // catch logs it, so strDominoPassword stays null, FileCounter 0, ExportAllFolders
                // false, both folder lists null, and the split settings false, 0 and null, while
                // every field read above keeps its restored value.
                strDominoServerName = (string)info.GetValue("DominoServerName", typeof(string));
                strDominoPassword = (string)info.GetValue("DominoPassword", typeof(string));

                i_FileCounter = (int)info.GetValue("FileCounter", typeof(int));

                b_ExportAllFolders = (bool)info.GetValue("ExportAllFolders", typeof(bool));
                arrFolderList = (System.Collections.ArrayList)info.GetValue("FolderList", typeof(System.Collections.ArrayList));
                arrNamesFolderList = (System.Collections.ArrayList)info.GetValue("NamesFolderList", typeof(System.Collections.ArrayList));
               
                // For Split PST
                b_SplitPST = (bool)info.GetValue("SplitPST", typeof(bool));
                lSplitLimit = (long)info.GetValue("SplitLimit", typeof(long));
                strSplitType = (string)info.GetValue("SplitType", typeof(string));

            }
            catch (Exception ex)
            {
                // The object is still constructed after this log. The failing field and every
                // field read after it keep their defaults.
                m_objLogFile.Error("SerializeFilterObject -> SerializeFilterObject() [Deserialization]: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion
    }
}
