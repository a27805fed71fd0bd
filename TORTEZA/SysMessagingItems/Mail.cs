using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mail as the reader hands it on and the writers export it.
    /// </summary>
    public class Mail : GenericMessageItem
    {
        #region Public Data
        /// <summary>Id of the mail (reader, mailbox, folder, mail).</summary>
        public MailID m_objMail_ID = new MailID();

        /// <summary>Folder path of the mail inside its mailbox ("mailbox.nsf\Inbox").</summary>
        public string m_strFolderPath;

        /// <summary>EML file of the mail, when the reader or the EML conversion has made one.</summary>
        public string m_strEMLFilePath;

        /// <summary>Internet header fields of the mail: header name to its values.</summary>
        public Dictionary<string, ArrayList> m_dictInternetHeaderProps;
        #endregion

        #region Constructors
        /// <summary>
        /// Mail is the only item class that sets m_objIPMClassType itself; the value it sets is
        /// also the default.
        /// </summary>
        public Mail()
        {
            m_objIPMClassType = IPMClassType.Mail;
            // Starts at -1, so an unset code page is not taken for a real one.
            InternetCodepage = -1;
        }
        #endregion

        #region Properties
        /// <summary>The mail's id under the name the conversion code uses; the same object as <see cref="m_objMail_ID"/>.</summary>
        public MailID m_objMailID
        {
            // Both names reach the same field, so setting either one changes what the other
            // returns.
            get { return m_objMail_ID; }
            set { m_objMail_ID = value; }
        }

        /// <summary>Folder path of the mail; the same value as <see cref="m_strFolderPath"/>.</summary>
        public string FolderPath
        {
            // Both names reach m_strFolderPath, so setting either one changes what the other
            // returns.
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        /// <summary>Id of the mail as an attachment, when it is embedded in another mail.</summary>
        public AttachmentID Attachment_ID { get; set; }

        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string ReplyTo { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public string ConversationTopic { get; set; }
        public string HTMLBody { get; set; }
        /// <summary>
        /// The HTML body as bytes next to HTMLBody; nothing here keeps the two in step.
        /// </summary>
        public byte[] ByteArrHtmlBody { get; set; }
        public string BodyPrefix { get; set; }

        /// <summary>Body format: 0 unknown, 1 plain text, 2 HTML, 3 RTF.</summary>
        public int BodyFormat { get; set; }

        /// <summary>Code page of the body; -1 when not known.</summary>
        public int InternetCodepage { get; set; }

        public string InternetMessageID { get; set; }
        public string TransportMessageHeader { get; set; }
        public string XMailer { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public int Size { get; set; }
        /// <summary>
        /// Set on its own; it is not taken from Attachments.Count.
        /// </summary>
        public int AttachmentCount { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }

        /// <summary>File name of the mail when it is an embedded attachment.</summary>
        public string EmbededFileName { get; set; }

        /// <summary>Path of the file the embedded mail was saved to.</summary>
        public string Attachment_Path { get; set; }
        #endregion
    }
}
