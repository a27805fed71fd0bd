/*
 * Carries one set of export choices as public fields: which item types to export, per-type date
 * filters, advanced mail options, folder selection and mapping, duplicate-contact fields and PST
 * splitting. The class has no logic beyond its constructor, so any checking of these values has to
 * happen where they are set or read.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace NSFConverter
{
    public class NSFFilterOption
    {
        #region Members
        public bool MailSelected;
        public bool ContactSelected;
        public bool CalendarSelected;
        public bool ToDoSelected;
        public bool JournalSelected;
        public bool ExcludeFoldersSelected;
        public string ExcludeFolders;
        public bool Email_DeletedItems;
        public bool Email_SentItems;
        public bool IsDemoVersion;
        public bool MaintainFolderHierarchy;
        public bool IsApplyAdvSetting;

        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue, and nothing here checks that a From value
        /// comes before its To value.
        /// </summary>
        public DateTime Email_CreatedOn_From;
        public DateTime Email_CreatedOn_To;
        public DateTime Calendar_CreatedOn_From;
        public DateTime Calendar_CreatedOn_To;
        public DateTime ToDo_CreatedOn_From;
        public DateTime ToDo_CreatedOn_To;
        public DateTime Journal_CreatedOn_From;
        public DateTime Journal_CreatedOn_To;
        //Enable\Disable Date Filter Option (for Mails)
        public bool EmailDateFilter;
        //Enable\Disable Date Filter Option (for Calendar)
        public bool CalendarDateFilter;
        //Enable\Disable Date Filter Option (for ToDo)
        public bool ToDoDateFilter;
        //Enable\Disable Date Filter Option (for Journal)
        public bool JournalDateFilter;
        //Enable\Disable Date Filter Option (for Contacts)
        public bool ContactDateFilter;
        public bool IsSetSMTPManually;
        public string SMTPAddressForm;
        public string DomainName;
        public bool IsAddCSV;
        public bool IsFolderMapped;
        public string FolderName;
        public string MappedFoldName; 
        public bool IsHTMLFormatting;
        public bool IsRemoveEncryption;
        public bool IsAllDocuments;
        public bool IsInternetHeader;
        public bool IsDocLink;
        public bool IsExcludDupContacts;
        public bool IsExportAllFolders;
        public ArrayList arrFolderList = null;
        public ArrayList arrNamesFolderList = null;
        public ArrayList arrIncludedFoldersList = null;
        public bool IsSplitPst;
        /// <summary>
        /// Defaults to 0 and is not range-checked here.
        /// </summary>
        public long SplitLimit;
        public string SplitType;
        public Dictionary<string, string> objMapFoldDictionary = null;
        public System.Collections.ArrayList DupContactFields = null;
        
        #endregion

        /// <summary>
        /// Assigns null to reference fields that already hold null by default, so lists,
        /// dictionaries and strings stay null until set and readers must check for null; value
        /// fields stay false, 0 or DateTime.MinValue.
        /// </summary>
        public NSFFilterOption()
        {
            SMTPAddressForm = null;
            DomainName = null;
            FolderName = null;
            MappedFoldName = null;
            arrFolderList = null;
            arrNamesFolderList = null;
            arrIncludedFoldersList = null;
            objMapFoldDictionary = null;
            DupContactFields = null;
        }
    }
}
