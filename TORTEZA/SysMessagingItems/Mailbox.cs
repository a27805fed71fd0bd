namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mailbox (one .nsf file) as the reader announces it before its folders.
    /// </summary>
    public class Mailbox
    {
        /// <summary>
        /// The name of the .nsf file that folder paths start with.
        /// </summary>
        public string m_strMailboxName;
    }

    /// <summary>
    /// A folder of a mailbox as the reader announces it before its items.
    /// </summary>
    public class Folder
    {
        /// <summary>Path of the folder inside the mailbox, '\' separated ("mailbox.nsf\Inbox").</summary>
        public string m_folderPath;
        public string m_strFolderName;
        /// <summary>
        /// Matches Mailbox.m_strMailboxName of the mailbox the folder belongs to.
        /// </summary>
        public string m_strMailboxName;
    }
}
