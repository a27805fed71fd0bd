using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    /// <summary>
    /// What a writer is to write for one item: the item, where to, under which name and what to show.
    /// </summary>
    public class CreateParams
    {
        #region Item and destination
        /// <summary>
        /// Public fields, not properties, so code that reads only properties by reflection will not
        /// see them.
        /// </summary>
        public GenericMessageItem objGenericMsgItem;
        public string DestinationFolderPath;
        /// <summary>
        /// Given without an extension; the writer's format decides the extension.
        /// </summary>
        public string DestinationFileNameWithoutExtension;

        /// <summary>Folder for temporary files of the writer.</summary>
        public string TempStorageFolderPath;

        /// <summary>Short folder to move a file to when its full path gets too long.</summary>
        public string ShortFolderPath;
        public string CssStyleSheetFilePath;

        /// <summary>Body of the item to write.</summary>
        public string HtmlContent;
        #endregion

        #region What to show
        /// <summary>
        /// Every Show flag defaults to false, so a caller has to turn on each part it wants shown.
        /// </summary>
        public bool ShowSubject;
        public bool ShowSender;
        public bool ShowReceiver;
        public bool ShowCC;
        public bool ShowDate;
        public bool ShowAttachment;
        public bool ShowImages;
        public bool ShowRfcHeaders;
        #endregion

        /// <summary>Page layout of PDF output.</summary>
        public PDFSettings pdfPageDetails;

        /// <summary>Trial limitation to apply, if any.</summary>
        public DemoLimitationDetails demoLimitationDetails;
    }

    /// <summary>
    /// Trial limitation of a writer: the text a demo version adds.
    /// </summary>
    public class DemoLimitationDetails
    {
        public string HTMLDEMOTEXT;
        /// <summary>
        /// False by default, so a caller has to set it for the demo text to apply.
        /// </summary>
        public bool IS_DEMO_VERSION;
    }

    /// <summary>
    /// What a writer reports about one item in its events.
    /// </summary>
    public class ItemInfo
    {
        /// <summary>
        /// Defaults to Mail (0) when not set.
        /// </summary>
        public ItemType Type;
        public string Subject;
        public string ReaderID;
        public string EmlPath;
        public string SavedFilePath;
        /// <summary>
        /// When true, OriginalFilePath holds the path that was asked for and SavedFilePath the one
        /// used.
        /// </summary>
        public bool FileNameChanged;
        public string OriginalFilePath;
        public string ErrorMsg;

        /// <summary>Unique id of the exported item.</summary>
        public string ExportedEntryID;
        public string MD5;
        public string SHA1;
    }

    /// <summary>
    /// A file name that a writer changed.
    /// </summary>
    public class ExportFileInfo
    {
        /// <summary>
        /// The name that was asked for, with ChangedFileName as the name actually used.
        /// </summary>
        public string OriginalFileName;
        public string ChangedFileName;
    }
}
