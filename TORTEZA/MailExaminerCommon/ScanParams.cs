using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>What a reader scans.</summary>
    public enum ScanType
    {
        /// <summary>
        /// As the first value, this is the default of a new ScanParams.
        /// </summary>
        Mailbox
    }

    /// <summary>How a reader hands items on: while it reads (Live) or for an export (Export).</summary>
    public enum Mode
    {
        Live,
        Export
    }

    /// <summary>
    /// The item kinds a scan hands on.
    /// </summary>
    public class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhContact;
        public bool bCkhCalendar;
        public bool bCkhTask;
        public bool bCkhJournal;

        /// <summary>True to read the "All Documents" view as well.</summary>
        public bool bChkDoc;
    }

    /// <summary>
    /// Filters of a scan (all optional; a date filter applies when its flag is set).
    /// </summary>
    public class FilterOption
    {
        #region Date filters
        /// <summary>
        /// Each From/To pair applies only when its flag is set. Unset dates are DateTime.MinValue.
        /// </summary>
        public bool bIsEmailFilter;
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
        public bool bIsCalFilter;
        public DateTime ObjDateCalFrom;
        public DateTime ObjDateCalTo;
        public bool bIsJournalFilter;
        public DateTime ObjJournalFrom;
        public DateTime ObjJournalTo;
        public bool bIsTaskFilter;
        public DateTime ObjDateTaskFrom;
        public DateTime ObjDateTaskTo;
        #endregion

        #region Contacts
        /// <summary>True to leave out a contact whose <see cref="DupContactFields"/> equal an earlier one's.</summary>
        public bool bIsExcludeDupContacts;

        /// <summary>Names of the contact fields compared to find duplicates.</summary>
        public ArrayList DupContactFields;
        #endregion

        #region Content
        /// <summary>True to keep the HTML body; else plain text.</summary>
        public bool bIsHTML;

        /// <summary>True to hand on the mail's internet headers.</summary>
        public bool bInternetHeader;
        public bool bIsDockLink;

        /// <summary>True to read the "All Documents" view.</summary>
        public bool bAllDocument;

        /// <summary>True to remove the encryption of encrypted documents.</summary>
        public bool bIsEncryption;
        #endregion

        #region SMTP addresses
        /// <summary>True to build SMTP addresses from person names in <see cref="SMTPFormat"/> at <see cref="DomainName"/>.</summary>
        public bool bIsSetSMTP;
        public string SMTPFormat;
        public string DomainName;

        /// <summary>True to map Notes names to SMTP addresses through <see cref="CSVDictionary"/>.</summary>
        public bool bIsAddCSV;
        public string CSVFilePath;
        public Dictionary<string, string> CSVDictionary;
        #endregion
    }

    /// <summary>
    /// How a scan hands items on, and its filters.
    /// </summary>
    public class GetParams
    {
        /// <summary>
        /// The default is Live, the first value.
        /// </summary>
        public Mode EnumMode;
        /// <summary>
        /// A new filter has every flag false and every reference null.
        /// </summary>
        public FilterOption ObjectFilter = new FilterOption();
    }

    /// <summary>
    /// Everything a reader's Scan is given.
    /// </summary>
    public class ScanParams
    {
        #region Public Data
        public ScanType m_objScanType;
        /// <summary>
        /// Every item kind is off until it is set.
        /// </summary>
        public CheckItemType m_ObjScanObjectList = new CheckItemType();
        public GetParams m_objGetParams = new GetParams();
        #endregion

        #region Constructors
        /// <summary>
        /// The field initialisers already create the nested objects, so a default ScanParams has no
        /// null members.
        /// </summary>
        public ScanParams()
        {
        }

        /// <param name="p_objScanType">What to scan.</param>
        /// <param name="p_iScanLevel">Depth of the scan (1: the whole mailbox).</param>
        /// <param name="p_objMode">How items are handed on.</param>
        /// <param name="p_objScanObjectList">The item kinds to hand on.</param>
        public ScanParams(ScanType p_objScanType, int p_iScanLevel, Mode p_objMode, CheckItemType p_objScanObjectList)
        {
            m_objScanType = p_objScanType;
            m_objGetParams.EnumMode = p_objMode;
            // The caller's object is kept, not copied, so later changes to it show here. A null
            // argument replaces the default object with null.
            m_ObjScanObjectList = p_objScanObjectList;
        }
        #endregion
    }

    /// <summary>
    /// Sent by a reader when it has handed on every item of a folder.
    /// </summary>
    public class ClsFolderCompletion
    {
    }

    /// <summary>
    /// Which attachments a mail conversion leaves out.
    /// </summary>
    public class AttachFilterOptions
    {
        /// <summary>True to leave out every attachment.</summary>
        public bool ExcludeAll;

        /// <summary>True to leave out the attachments of chosen kinds.</summary>
        public bool ExcludeSpecific;
    }
}
