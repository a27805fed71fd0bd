// Stand-in for MailBee.NET Objects (namespace MailBee.Mime: MailMessage, Attachment, EmailAddress, ...), which no
// registry serves. Only the members the product calls; the MIME work is done by MimeKit (see MimeSupport.cs).
// MailBee's MailMessage stays a type of its own, apart from Chilkat.Email. No licence is checked or granted.
// Addresses that are no RFC 5322 addresses (Lotus Notes names such as "CN=John Doe/O=Acme") are kept as they
// are, as display names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using Stubs;

namespace MailBee.Mime
{
    /// <summary>One e-mail message: loaded from MIME data or built and saved as an .eml file.</summary>
    public class MailMessage : IDisposable
    {
        #region Fields
        internal MimeMessage m_objMessage;
        internal MimeBody m_objBody = new MimeBody();
        internal bool m_bBodyChanged = true;
        private byte[] m_arrLoaded;
        #endregion

        public MailMessage()
        {
            m_objMessage = new MimeMessage();
            m_objMessage.Headers.RemoveAll(HeaderId.Subject);
            m_objMessage.Headers.RemoveAll(HeaderId.From);
        }

        internal MailMessage(MimeMessage p_objMessage)
        {
            Take(p_objMessage, null);
        }

        #region Load and save
        /// <summary>Loads the message from an .eml file.</summary>
        public bool LoadMessage(string p_strPath)
        {
            byte[] arrData = File.ReadAllBytes(p_strPath);
            Take(MimeHelper.Load(arrData), arrData);
            return true;
        }

        /// <summary>Loads the message from its MIME data.</summary>
        public bool LoadMessage(byte[] p_arrData)
        {
            Take(MimeHelper.Load(p_arrData), p_arrData);
            return true;
        }

        /// <summary>Saves the message as an .eml file.</summary>
        public bool SaveMessage(string p_strPath)
        {
            File.WriteAllBytes(p_strPath, MimeHelper.ToBytes(Composed()));
            return true;
        }

        public void Dispose()
        {
            if (m_objMessage != null)
                m_objMessage.Dispose();
        }

        private void Take(MimeMessage p_objMessage, byte[] p_arrData)
        {
            m_objMessage = p_objMessage;
            m_objBody = MimeBody.Split(p_objMessage);
            m_bBodyChanged = false;
            m_arrLoaded = p_arrData;
        }

        internal MimeMessage Composed()
        {
            if (m_bBodyChanged)
            {
                m_objMessage.Body = m_objBody.Join();
                m_bBodyChanged = false;
                m_arrLoaded = null;
            }
            return m_objMessage;
        }

        /// <summary>Size of the message's MIME data in bytes.</summary>
        public int Size
        {
            get { return m_arrLoaded != null ? m_arrLoaded.Length : MimeHelper.ToBytes(Composed()).Length; }
        }
        #endregion

        #region Header
        /// <summary>The Message-ID field (empty when there is none).</summary>
        public string MessageID
        {
            get { return (m_objMessage.Headers[HeaderId.MessageId] ?? string.Empty).Trim(); }
        }

        /// <summary>The header block of the message as text.</summary>
        public string RawHeader
        {
            get { return MimeHelper.HeaderText(Composed()); }
        }

        public HeaderCollection Headers
        {
            get { return new HeaderCollection(m_objMessage); }
        }

        public string Subject
        {
            get { return m_objMessage.Subject ?? string.Empty; }
            set { m_objMessage.Subject = value ?? string.Empty; }
        }

        /// <summary>The Date field in local time (DateTime.MinValue when there is none).</summary>
        public DateTime Date
        {
            get { return MimeHelper.GetDate(m_objMessage); }
            set { MimeHelper.SetDate(m_objMessage, value); }
        }

        /// <summary>When the message was sent: its Date field.</summary>
        public DateTime DateSent
        {
            get { return Date; }
            set { Date = value; }
        }

        /// <summary>When the message was received: the date of its newest Received field.</summary>
        public DateTime DateReceived
        {
            get { return MimeHelper.GetReceivedDate(m_objMessage); }
        }
        #endregion

        #region Addresses
        public EmailAddress From
        {
            get
            {
                MailboxAddress objFrom = MimeHelper.ReadAddresses(m_objMessage, HeaderId.From).FirstOrDefault();
                return objFrom == null ? null : new EmailAddress(objFrom);
            }
            set
            {
                m_objMessage.From.Clear();
                m_objMessage.Headers.RemoveAll(HeaderId.From);
                MailboxAddress objFrom = value == null ? null : value.ToMailbox();
                if (objFrom != null)
                    m_objMessage.From.Add(objFrom);
            }
        }

        public EmailAddressCollection To
        {
            get { return new EmailAddressCollection(m_objMessage, HeaderId.To); }
            set { SetList(HeaderId.To, value); }
        }

        public EmailAddressCollection Cc
        {
            get { return new EmailAddressCollection(m_objMessage, HeaderId.Cc); }
            set { SetList(HeaderId.Cc, value); }
        }

        public EmailAddressCollection Bcc
        {
            get { return new EmailAddressCollection(m_objMessage, HeaderId.Bcc); }
            set { SetList(HeaderId.Bcc, value); }
        }

        public EmailAddressCollection ReplyTo
        {
            get { return new EmailAddressCollection(m_objMessage, HeaderId.ReplyTo); }
            set { SetList(HeaderId.ReplyTo, value); }
        }

        private void SetList(HeaderId p_enumId, EmailAddressCollection p_objList)
        {
            MimeHelper.ListOf(m_objMessage, p_enumId).Clear();
            m_objMessage.Headers.RemoveAll(p_enumId);
            if (p_objList != null)
                MimeHelper.AddAddresses(m_objMessage, p_enumId, p_objList.Mailboxes());
        }
        #endregion

        #region Bodies and attachments
        public string BodyPlainText
        {
            get { return m_objBody.m_strText ?? string.Empty; }
            set { m_objBody.m_strText = value; m_bBodyChanged = true; }
        }

        public string BodyHtmlText
        {
            get { return m_objBody.m_strHtml ?? string.Empty; }
            set { m_objBody.m_strHtml = value; m_bBodyChanged = true; }
        }

        /// <summary>Charset of the text bodies.</summary>
        public string Charset
        {
            get { return m_objBody.m_strCharset ?? string.Empty; }
            set { m_objBody.m_strCharset = value; m_bBodyChanged = true; }
        }

        /// <summary>The attachments: files, attached messages and the inline items of the HTML body.</summary>
        public AttachmentCollection Attachments
        {
            get { return new AttachmentCollection(this); }
        }
        #endregion
    }

    /// <summary>The header fields of a message, by name.</summary>
    public class HeaderCollection
    {
        private readonly MimeMessage m_objMessage;

        internal HeaderCollection(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        /// <summary>Value of the first field with this name (null when there is none); setting replaces it.</summary>
        public string this[string p_strName]
        {
            get { return m_objMessage.Headers[(p_strName ?? string.Empty).Trim()]; }
            set { MimeHelper.SetHeader(m_objMessage, p_strName, value); }
        }

        internal IEnumerable<Header> Fields()
        {
            return m_objMessage.Headers;
        }
    }

    /// <summary>
    /// Holds only None here; MailBee's NewAttachmentOptions has more members.
    /// </summary>
    public enum NewAttachmentOptions
    {
        None
    }

    /// <summary>
    /// Holds only Base64 here; MailBee's MailTransferEncoding also offers other transfer encodings.
    /// </summary>
    public enum MailTransferEncoding
    {
        Base64
    }

    /// <summary>The attachments of a message (files and attached messages first, then inline items).</summary>
    public class AttachmentCollection
    {
        private readonly MailMessage m_objOwner;

        internal AttachmentCollection(MailMessage p_objOwner)
        {
            m_objOwner = p_objOwner;
        }

        public int Count
        {
            get { return m_objOwner.m_objBody.m_lstAttachments.Count + m_objOwner.m_objBody.m_lstRelated.Count; }
        }

        public Attachment this[int p_nIndex]
        {
            get
            {
                MimeBody objBody = m_objOwner.m_objBody;
                if (p_nIndex < objBody.m_lstAttachments.Count)
                    return new Attachment(objBody.m_lstAttachments[p_nIndex], false);
                return new Attachment(objBody.m_lstRelated[p_nIndex - objBody.m_lstAttachments.Count], true);
            }
        }

        public void RemoveAt(int p_nIndex)
        {
            MimeBody objBody = m_objOwner.m_objBody;
            if (p_nIndex < objBody.m_lstAttachments.Count)
                objBody.m_lstAttachments.RemoveAt(p_nIndex);
            else
                objBody.m_lstRelated.RemoveAt(p_nIndex - objBody.m_lstAttachments.Count);
            m_objOwner.m_bBodyChanged = true;
        }

        /// <summary>Attaches a file (its content is read now).</summary>
        public bool Add(string p_strPath)
        {
            return Add(File.ReadAllBytes(p_strPath), Path.GetFileName(p_strPath), null);
        }

        /// <summary>Attaches data; an item with a Content-ID that the HTML body names goes with the HTML.</summary>
        public bool Add(byte[] p_arrData, string p_strFileName, string p_strContentId)
        {
            return Add(p_arrData, p_strFileName, p_strContentId, null, null, NewAttachmentOptions.None, MailTransferEncoding.Base64);
        }

        /// <summary>
        /// In this stub, p_enumOptions and p_enumEncoding are ignored. The part is always Base64
        /// and always a plain attachment. MailBee applies both arguments.
        /// </summary>
        public bool Add(byte[] p_arrData, string p_strFileName, string p_strContentId, string p_strContentType,
                        HeaderCollection p_objCustomHeaders, NewAttachmentOptions p_enumOptions, MailTransferEncoding p_enumEncoding)
        {
            MimeEntity objPart = MimeHelper.CreatePart(p_strFileName, p_arrData, p_strContentType, p_strContentId, false, ContentEncoding.Base64);
            if (p_objCustomHeaders != null)
                foreach (Header objHeader in p_objCustomHeaders.Fields())
                    objPart.Headers.Add(objHeader.Field, objHeader.Value);
            m_objOwner.m_objBody.m_lstAttachments.Add(objPart);
            m_objOwner.m_bBodyChanged = true;
            return true;
        }
    }

    /// <summary>One attachment of a message: a file, an inline item or an attached message.</summary>
    public class Attachment
    {
        private readonly MimeEntity m_objPart;
        private readonly bool m_bInline;

        internal Attachment(MimeEntity p_objPart, bool p_bInline)
        {
            m_objPart = p_objPart;
            m_bInline = p_bInline;
        }

        /// <summary>True when the attachment is an attached message (message/rfc822).</summary>
        public bool IsMessageInside
        {
            get { return m_objPart is MessagePart; }
        }

        /// <summary>True for an item shown inside the body (an inline image of the HTML).</summary>
        public bool IsInline
        {
            get
            {
                return m_bInline || (m_objPart.ContentDisposition != null &&
                                     m_objPart.ContentDisposition.Disposition == ContentDisposition.Inline);
            }
        }

        public string Filename
        {
            get { return MimeHelper.GetFileName(m_objPart); }
        }

        public string ContentID
        {
            get { return m_objPart.ContentId ?? string.Empty; }
        }

        /// <summary>Size of the decoded data in bytes.</summary>
        public int Size
        {
            get { return GetData().Length; }
        }

        public byte[] GetData()
        {
            return MimeHelper.GetData(m_objPart);
        }

        /// <summary>Saves the decoded data to a file; false when the file exists and may not be overwritten.</summary>
        public bool Save(string p_strPath, bool p_bOverwrite)
        {
            if (File.Exists(p_strPath) && !p_bOverwrite)
                return false;
            File.WriteAllBytes(p_strPath, GetData());
            return true;
        }

        /// <summary>The attached message (null when the attachment is no message).</summary>
        public MailMessage GetEncapsulatedMessage()
        {
            MessagePart objPart = m_objPart as MessagePart;
            return objPart == null || objPart.Message == null ? null : new MailMessage(objPart.Message);
        }
    }

    /// <summary>The addresses of one header field (To, Cc, Bcc, Reply-To), or a list built on its own.</summary>
    public class EmailAddressCollection
    {
        private readonly MimeMessage m_objMessage;
        private readonly HeaderId m_enumId;
        private readonly List<MailboxAddress> m_lstOwn;

        public EmailAddressCollection()
        {
            m_lstOwn = new List<MailboxAddress>();
        }

        internal EmailAddressCollection(MimeMessage p_objMessage, HeaderId p_enumId)
        {
            m_objMessage = p_objMessage;
            m_enumId = p_enumId;
        }

        public int Count
        {
            get { return Mailboxes().Count; }
        }

        public EmailAddress this[int p_nIndex]
        {
            get { return new EmailAddress(Mailboxes()[p_nIndex]); }
        }

        /// <summary>Adds one or more addresses given as text (separated by ',' or ';').</summary>
        public void Add(string p_strAddresses)
        {
            List<MailboxAddress> lstNew = MimeHelper.ParseList(p_strAddresses);
            if (m_lstOwn != null)
                m_lstOwn.AddRange(lstNew);
            else
                MimeHelper.AddAddresses(m_objMessage, m_enumId, lstNew);
        }

        internal List<MailboxAddress> Mailboxes()
        {
            return m_lstOwn != null ? m_lstOwn.ToList() : MimeHelper.ReadAddresses(m_objMessage, m_enumId);
        }
    }

    /// <summary>One address: e-mail address and display name.</summary>
    public class EmailAddress
    {
        private string m_strEmail = string.Empty;
        private string m_strDisplayName = string.Empty;

        public EmailAddress()
        {
        }

        internal EmailAddress(MailboxAddress p_objMailbox)
        {
            m_strEmail = p_objMailbox.Address ?? string.Empty;
            m_strDisplayName = p_objMailbox.Name ?? string.Empty;
        }

        public string Email
        {
            get { return m_strEmail; }
            set { m_strEmail = value ?? string.Empty; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value ?? string.Empty; }
        }

        /// <summary>The address as text ("Name &lt;address&gt;"); setting it parses the text.</summary>
        public string AsString
        {
            get { MailboxAddress objMailbox = ToMailbox(); return objMailbox == null ? string.Empty : MimeHelper.Display(objMailbox); }
            set
            {
                MailboxAddress objMailbox = MimeHelper.ParseList(value).FirstOrDefault();
                m_strEmail = objMailbox == null ? string.Empty : objMailbox.Address;
                m_strDisplayName = objMailbox == null ? string.Empty : objMailbox.Name ?? string.Empty;
            }
        }

        internal MailboxAddress ToMailbox()
        {
            return MimeHelper.ToMailbox(m_strDisplayName, m_strEmail, true);
        }
    }
}
