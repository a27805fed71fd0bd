// Stand-in for Aspose.Email for .NET, old namespace Aspose.Email.Mail (MailMessage, Attachment, MailAddress, ...),
// which needs a paid licence and is not used here. Only the members the product calls: .eml reading through
// MimeKit, .msg writing through MsgKit (see MimeSupport.cs). No licence file is read, checked or granted.
// Addresses that are no RFC 5322 addresses (Lotus Notes names such as "CN=John Doe/O=Acme") are kept as they
// are, as display names, when the caller asks to skip the address check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using Stubs;

namespace Aspose.Email.Mail
{
    /// <summary>One e-mail message: loaded from an .eml file or built, and saved as an Outlook .msg file.</summary>
    public class MailMessage : IDisposable
    {
        #region Fields
        private MimeMessage m_objMessage;
        private MimeBody m_objBody = new MimeBody();
        private readonly AttachmentCollection m_objAttachments = new AttachmentCollection();
        #endregion

        public MailMessage()
        {
            m_objMessage = new MimeMessage();
            m_objMessage.Headers.RemoveAll(HeaderId.Subject);
            m_objMessage.Headers.RemoveAll(HeaderId.From);
        }

        private MailMessage(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
            m_objBody = MimeBody.Split(p_objMessage);
        }

        #region Load and save
        /// <summary>Loads an .eml file.</summary>
        public static MailMessage Load(string p_strPath)
        {
            return new MailMessage(MimeMessage.Load(p_strPath));
        }

        /// <summary>Loads an .eml file.</summary>
        public static MailMessage Load(string p_strPath, EmlLoadOptions p_objOptions)
        {
            return Load(p_strPath);
        }

        /// <summary>Saves the message in the given format (an existing file is replaced).</summary>
        public void Save(string p_strPath, SaveOptions p_objOptions)
        {
            MimeHelper.WriteMsg(Composed(), p_strPath, false);
        }

        public void Dispose()
        {
            if (m_objMessage != null)
                m_objMessage.Dispose();
        }

        /// <summary>The message with its body built from the bodies and attachments set so far.</summary>
        internal MimeMessage Composed()
        {
            MimeBody objBody = new MimeBody();
            objBody.m_strText = m_objBody.m_strText;
            objBody.m_strHtml = m_objBody.m_strHtml;
            if (IsBodyHtml && string.IsNullOrEmpty(objBody.m_strHtml) && !string.IsNullOrEmpty(objBody.m_strText))
            {
                objBody.m_strHtml = objBody.m_strText;
                objBody.m_strText = null;
            }
            objBody.m_strCharset = m_objBody.m_strCharset;
            objBody.m_lstAttachments.AddRange(m_objBody.m_lstAttachments);
            objBody.m_lstAttachments.AddRange(m_objAttachments.m_lstItems.Select(a => a.ToPart()));
            objBody.m_lstRelated.AddRange(m_objBody.m_lstRelated);
            m_objMessage.Body = objBody.Join();
            return m_objMessage;
        }
        #endregion

        #region Header
        public DateTime Date
        {
            get { return MimeHelper.GetDate(m_objMessage); }
            set { MimeHelper.SetDate(m_objMessage, value); }
        }

        public string Subject
        {
            get { return m_objMessage.Subject ?? string.Empty; }
            set { m_objMessage.Subject = value ?? string.Empty; }
        }

        /// <summary>The Message-ID; an empty value removes it.</summary>
        public string MessageId
        {
            get { return (m_objMessage.Headers[HeaderId.MessageId] ?? string.Empty).Trim(); }
            set
            {
                string strValue = (value ?? string.Empty).Trim();
                if (strValue.Length > 0 && !strValue.StartsWith("<"))
                    strValue = "<" + strValue + ">";
                MimeHelper.SetHeader(m_objMessage, "Message-ID", strValue);
            }
        }

        public MailPriority Priority
        {
            get
            {
                if (m_objMessage.Importance == MessageImportance.High) return MailPriority.High;
                if (m_objMessage.Importance == MessageImportance.Low) return MailPriority.Low;
                return MailPriority.Normal;
            }
            set
            {
                m_objMessage.Importance = value == MailPriority.High ? MessageImportance.High
                                        : value == MailPriority.Low ? MessageImportance.Low : MessageImportance.Normal;
                m_objMessage.XPriority = value == MailPriority.High ? XMessagePriority.High
                                       : value == MailPriority.Low ? XMessagePriority.Low : XMessagePriority.Normal;
            }
        }

        public HeaderCollection Headers
        {
            get { return new HeaderCollection(m_objMessage); }
        }

        public MailAddress From
        {
            get
            {
                MailboxAddress objFrom = MimeHelper.ReadAddresses(m_objMessage, HeaderId.From).FirstOrDefault();
                return objFrom == null ? null : new MailAddress(objFrom);
            }
            set
            {
                m_objMessage.From.Clear();
                m_objMessage.Headers.RemoveAll(HeaderId.From);
                if (value != null && value.m_objMailbox != null)
                    m_objMessage.From.Add(value.m_objMailbox);
            }
        }

        public MailAddressCollection To { get { return new MailAddressCollection(m_objMessage, HeaderId.To); } }
        public MailAddressCollection CC { get { return new MailAddressCollection(m_objMessage, HeaderId.Cc); } }
        public MailAddressCollection Bcc { get { return new MailAddressCollection(m_objMessage, HeaderId.Bcc); } }
        #endregion

        #region Bodies and attachments
        /// <summary>The text body (the HTML body when IsBodyHtml is set and no HtmlBody is given).</summary>
        public string Body
        {
            get { return m_objBody.m_strText ?? string.Empty; }
            set { m_objBody.m_strText = value; }
        }

        public string HtmlBody
        {
            get { return m_objBody.m_strHtml ?? string.Empty; }
            set { m_objBody.m_strHtml = value; }
        }

        public bool IsBodyHtml { get; set; }

        /// <summary>Encoding of the text bodies.</summary>
        public Encoding BodyEncoding
        {
            get { return MimeHelper.GetEncoding(m_objBody.m_strCharset); }
            set { m_objBody.m_strCharset = value == null ? null : value.WebName; }
        }

        /// <summary>Attachments added to the message (those it was loaded with are kept as they are).</summary>
        public AttachmentCollection Attachments
        {
            get { return m_objAttachments; }
        }
        #endregion
    }

    /// <summary>Options for loading an .eml file.</summary>
    public class EmlLoadOptions
    {
    }

    /// <summary>Formats a message can be saved in.</summary>
    public sealed class SaveOptions
    {
        private SaveOptions()
        {
        }

        /// <summary>Outlook .msg file, Unicode.</summary>
        public static SaveOptions DefaultMsgUnicode
        {
            get { return new SaveOptions(); }
        }
    }

    public enum MailPriority
    {
        Low,
        Normal,
        High
    }

    /// <summary>The header fields of a message.</summary>
    public class HeaderCollection
    {
        private readonly MimeMessage m_objMessage;

        internal HeaderCollection(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        /// <summary>Adds a field (a field a message holds once replaces the old one).</summary>
        public void Add_(string p_strName, string p_strValue)
        {
            MimeHelper.SetHeader(m_objMessage, p_strName, p_strValue);
        }

        /// <summary>Value of the first field with this name (null when there is none).</summary>
        public string this[string p_strName]
        {
            get { return m_objMessage.Headers[(p_strName ?? string.Empty).Trim()]; }
        }

        /// <summary>The fields as header text.</summary>
        public override string ToString()
        {
            return MimeHelper.HeaderText(m_objMessage.Headers).TrimEnd('\r', '\n');
        }
    }

    /// <summary>An address: e-mail address and display name.</summary>
    public class MailAddress
    {
        internal readonly MailboxAddress m_objMailbox;

        /// <summary>An RFC 5322 address (throws FormatException when it is none).</summary>
        public MailAddress(string p_strAddress) : this(p_strAddress, null, false)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName) : this(p_strAddress, p_strDisplayName, false)
        {
        }

        /// <summary>With <paramref name="p_bIgnoreSmtpCheck"/>, text that is no address is kept as the display name.</summary>
        public MailAddress(string p_strAddress, bool p_bIgnoreSmtpCheck) : this(p_strAddress, null, p_bIgnoreSmtpCheck)
        {
        }

        public MailAddress(string p_strAddress, string p_strDisplayName, bool p_bIgnoreSmtpCheck)
        {
            m_objMailbox = MimeHelper.ToMailbox(p_strDisplayName, p_strAddress, p_bIgnoreSmtpCheck);
            if (m_objMailbox == null && !p_bIgnoreSmtpCheck)
                throw new FormatException("An e-mail address is required.");
        }

        internal MailAddress(MailboxAddress p_objMailbox)
        {
            m_objMailbox = p_objMailbox;
        }
    }

    /// <summary>The addresses of one header field of a message (To, CC, Bcc).</summary>
    public class MailAddressCollection
    {
        private readonly MimeMessage m_objMessage;
        private readonly HeaderId m_enumId;

        internal MailAddressCollection(MimeMessage p_objMessage, HeaderId p_enumId)
        {
            m_objMessage = p_objMessage;
            m_enumId = p_enumId;
        }

        public void Add(MailAddress p_objAddress)
        {
            if (p_objAddress != null && p_objAddress.m_objMailbox != null)
                MimeHelper.AddAddresses(m_objMessage, m_enumId, new[] { p_objAddress.m_objMailbox });
        }

        /// <summary>Adds one or more addresses given as text (separated by ',' or ';'); blank text adds none.</summary>
        public void Add(string p_strAddresses)
        {
            MimeHelper.AddAddresses(m_objMessage, m_enumId, MimeHelper.ParseList(p_strAddresses));
        }

        public void Clear()
        {
            MimeHelper.ListOf(m_objMessage, m_enumId).Clear();
            m_objMessage.Headers.RemoveAll(m_enumId);
        }
    }

    /// <summary>The attachments added to a message.</summary>
    public class AttachmentCollection
    {
        internal readonly List<Attachment> m_lstItems = new List<Attachment>();

        public void Add(Attachment p_objAttachment)
        {
            m_lstItems.Add(p_objAttachment);
        }
    }

    /// <summary>What attachments have in common.</summary>
    public abstract class AttachmentBase
    {
        /// <summary>Content-ID by which the HTML body can show the attachment inline.</summary>
        public string ContentId { get; set; }
    }

    /// <summary>A file attached to a message (its content is read when it is created).</summary>
    public class Attachment : AttachmentBase, IDisposable
    {
        private readonly byte[] m_arrData;
        private readonly ContentDisposition m_objDisposition = new ContentDisposition();

        public Attachment(string p_strPath)
        {
            m_arrData = File.ReadAllBytes(p_strPath);
            Name = Path.GetFileName(p_strPath);
        }

        /// <summary>Name of the attachment as the reader sees it.</summary>
        public string Name { get; set; }

        public ContentDisposition ContentDisposition
        {
            get { return m_objDisposition; }
        }

        public void Dispose()
        {
        }

        internal MimeEntity ToPart()
        {
            MimeEntity objPart = MimeHelper.CreatePart(Name, m_arrData, null, ContentId, m_objDisposition.Inline, ContentEncoding.Base64);
            if (!string.IsNullOrEmpty(m_objDisposition.FileName))
                objPart.ContentDisposition.FileName = Path.GetFileName(m_objDisposition.FileName.Replace('\\', '/'));
            if (m_objDisposition.CreationDate != DateTime.MinValue)
                objPart.ContentDisposition.CreationDate = new DateTimeOffset(m_objDisposition.CreationDate.Kind == DateTimeKind.Unspecified
                    ? DateTime.SpecifyKind(m_objDisposition.CreationDate, DateTimeKind.Local) : m_objDisposition.CreationDate);
            if (m_objDisposition.Size > 0)
                objPart.ContentDisposition.Size = m_objDisposition.Size;
            return objPart;
        }
    }

    /// <summary>How an attachment is shown: inline or as a file, with its file name, date and size.</summary>
    public class ContentDisposition
    {
        public string FileName { get; set; }
        public bool Inline { get; set; }
        public DateTime CreationDate { get; set; }
        public long Size { get; set; }
    }
}
