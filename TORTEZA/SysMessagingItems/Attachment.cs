using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// An attachment of an item, with its bytes.
    /// </summary>
    public class Attachment
    {
        #region Properties
        /// <summary>
        /// Unlike the item classes, Attachment creates no id in a constructor, so Attachment_ID
        /// stays null until a reader sets it.
        /// </summary>
        public AttachmentID Attachment_ID { get; set; }
        /// <summary>
        /// A number, while the attachment's own id in AttachmentID is text.
        /// </summary>
        public int AttachmentNo { get; set; }
        public string FileName { get; set; }
        public string FileNameLong { get; set; }
        public string DisplayName { get; set; }

        /// <summary>Extension with its dot (".pdf").</summary>
        public string Extension { get; set; }
        public string ContentID { get; set; }

        /// <summary>Content of the attachment.</summary>
        public byte[] AsArray { get; set; }
        /// <summary>
        /// Set on its own; it is not taken from AsArray.Length here.
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>Path of a file the attachment was saved to.</summary>
        public string Attachment_Path { get; set; }

        /// <summary>Path of an already extracted copy of the attachment (contact photos).</summary>
        public string PathName { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }

        /// <summary>True for inline (body) attachments.</summary>
        public bool Hidden { get; set; }

        /// <summary>True when the attachment is a mail (.eml/.msg).</summary>
        public bool IsEmbeded { get; set; }

        /// <summary>The embedded mail (<see cref="Mail"/>), when <see cref="IsEmbeded"/>.</summary>
        public object EmbeddedMessage { get; set; }

        /// <summary>True when the attachment is the photo of a contact.</summary>
        public bool AttachmentContactPhoto { get; set; }
        #endregion
    }
}
