// Stand-in for Chilkat's mail component (Chilkat .NET, class Chilkat.Email), which no registry serves.
// Only the members the product calls; the MIME work is done by MimeKit (see MimeSupport.cs). No licence is
// checked or granted. Addresses that are no RFC 5322 addresses (Lotus Notes names such as "CN=John Doe/O=Acme")
// are kept as they are, as display names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Utils;
using Stubs;

namespace Chilkat
{
    /// <summary>One e-mail message: read from an .eml file or MIME text, or built and saved as an .eml file.</summary>
    public class Email : IDisposable
    {
        #region Fields
        private MimeMessage m_objMessage;
        private MimeBody m_objBody = new MimeBody();
        private bool m_bBodyChanged = true;
        private string m_strLastError = string.Empty;
        #endregion

        #region Constructors
        public Email()
        {
            m_objMessage = new MimeMessage();
            m_objMessage.Headers.RemoveAll(HeaderId.Subject);
            m_objMessage.Headers.RemoveAll(HeaderId.From);
        }

        private Email(MimeMessage p_objMessage)
        {
            Take(p_objMessage);
        }
        #endregion

        #region Load and save
        /// <summary>Text of the last error of a call that returned false.</summary>
        public string LastErrorText
        {
            // Unlike Chilkat, whose LastErrorText also reports on calls that succeed, this stub
            // writes only the exception message, and only when a call fails; a later successful
            // call leaves the old text in place.
            get { return m_strLastError; }
        }

        /// <summary>Loads an .eml file.</summary>
        public bool LoadEml(string p_strPath)
        {
            try
            {
                Take(MimeMessage.Load(p_strPath));
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        /// <summary>Loads a message from its MIME text.</summary>
        public bool SetFromMimeText(string p_strMimeText)
        {
            try
            {
                Take(MimeHelper.Load(System.Text.Encoding.UTF8.GetBytes(p_strMimeText ?? string.Empty)));
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        /// <summary>Saves the message as an .eml file.</summary>
        public bool SaveEml(string p_strPath)
        {
            try
            {
                using (FileStream objFile = File.Create(p_strPath))
                    Composed().WriteTo(MimeHelper.MimeFormat, objFile);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        public void Dispose()
        {
            if (m_objMessage != null)
                m_objMessage.Dispose();
        }

        /// <summary>Size of the message's MIME text in bytes.</summary>
        public int Size
        {
            get { return MimeHelper.ToBytes(Composed()).Length; }
        }

        private void Take(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
            m_objBody = MimeBody.Split(p_objMessage);
            m_bBodyChanged = false;
        }

        private MimeMessage Composed()
        {
            if (m_bBodyChanged)
            {
                m_objMessage.Body = m_objBody.Join();
                m_bBodyChanged = false;
            }
            return m_objMessage;
        }
        #endregion

        #region Header fields
        /// <summary>Date of the message, in local time (DateTime.MinValue when it has none).</summary>
        public DateTime LocalDate
        {
            get { return MimeHelper.GetDate(m_objMessage); }
            set { MimeHelper.SetDate(m_objMessage, value); }
        }

        /// <summary>The whole header block of the message as text.</summary>
        public string Header
        {
            get { return MimeHelper.HeaderText(Composed()); }
        }

        public int NumHeaderFields
        {
            get { return m_objMessage.Headers.Count; }
        }

        public string GetHeaderFieldName(int p_nIndex)
        {
            return m_objMessage.Headers[p_nIndex].Field;
        }

        /// <summary>Value of the first header field with this name, or an empty string.</summary>
        public string GetHeaderField(string p_strName)
        {
            string strValue = m_objMessage.Headers[p_strName];
            if (strValue == null && m_objMessage.Body != null)
                strValue = m_objMessage.Body.Headers[p_strName];
            return strValue ?? string.Empty;
        }

        public void AddHeaderField(string p_strName, string p_strValue)
        {
            MimeHelper.SetHeader(m_objMessage, p_strName, p_strValue);
        }

        public string Subject
        {
            get { return m_objMessage.Subject ?? string.Empty; }
            set { m_objMessage.Subject = value ?? string.Empty; }
        }

        public string ReplyTo
        {
            get { return string.Join(", ", MimeHelper.ReadAddresses(m_objMessage, HeaderId.ReplyTo).Select(MimeHelper.Display)); }
        }

        /// <summary>The X-Mailer field.</summary>
        public string Mailer
        {
            get { return m_objMessage.Headers[HeaderId.XMailer] ?? string.Empty; }
        }
        #endregion

        #region Sender and recipients
        /// <summary>The sender: set to an address (or "Name &lt;address&gt;", or a name that is no address).</summary>
        public string From
        {
            get { MailboxAddress objFrom = FirstFrom(); return objFrom == null ? string.Empty : MimeHelper.Display(objFrom); }
            set
            {
                MailboxAddress objOld = FirstFrom();
                MailboxAddress objNew = MimeHelper.ToMailbox(null, value, true);
                if (objNew != null && string.IsNullOrEmpty(objNew.Name) && objOld != null && !string.IsNullOrEmpty(objOld.Name))
                    objNew.Name = objOld.Name;
                SetFrom(objNew);
            }
        }

        public string FromName
        {
            get { MailboxAddress objFrom = FirstFrom(); return objFrom == null ? string.Empty : objFrom.Name ?? string.Empty; }
            set
            {
                MailboxAddress objFrom = FirstFrom() ?? new MailboxAddress(string.Empty, string.Empty);
                objFrom.Name = value;
                SetFrom(objFrom);
            }
        }

        public string FromAddress
        {
            get { MailboxAddress objFrom = FirstFrom(); return objFrom == null ? string.Empty : objFrom.Address ?? string.Empty; }
        }

        public int NumTo { get { return Addresses(HeaderId.To).Count; } }
        public int NumCC { get { return Addresses(HeaderId.Cc).Count; } }
        public int NumBcc { get { return Addresses(HeaderId.Bcc).Count; } }

        public string GetTo(int p_nIndex) { return MimeHelper.Display(Addresses(HeaderId.To)[p_nIndex]); }
        public string GetCC(int p_nIndex) { return MimeHelper.Display(Addresses(HeaderId.Cc)[p_nIndex]); }
        public string GetBcc(int p_nIndex) { return MimeHelper.Display(Addresses(HeaderId.Bcc)[p_nIndex]); }

        public bool AddTo(string p_strName, string p_strAddress) { return AddOne(HeaderId.To, p_strName, p_strAddress); }
        public bool AddCC(string p_strName, string p_strAddress) { return AddOne(HeaderId.Cc, p_strName, p_strAddress); }
        public bool AddBcc(string p_strName, string p_strAddress) { return AddOne(HeaderId.Bcc, p_strName, p_strAddress); }

        /// <summary>Adds a list of recipients separated by ',' or ';'.</summary>
        public bool AddMultipleTo(string p_strList) { return AddList(HeaderId.To, p_strList); }
        public bool AddMultipleCC(string p_strList) { return AddList(HeaderId.Cc, p_strList); }
        public bool AddMultipleBcc(string p_strList) { return AddList(HeaderId.Bcc, p_strList); }

        private List<MailboxAddress> Addresses(HeaderId p_enumId)
        {
            return MimeHelper.ReadAddresses(m_objMessage, p_enumId);
        }

        private MailboxAddress FirstFrom()
        {
            return Addresses(HeaderId.From).FirstOrDefault();
        }

        private void SetFrom(MailboxAddress p_objFrom)
        {
            m_objMessage.From.Clear();
            m_objMessage.Headers.RemoveAll(HeaderId.From);
            if (p_objFrom != null)
                m_objMessage.From.Add(p_objFrom);
        }

        /// <summary>Adds one recipient; a list separator (';' or ',') and spaces at the end of the name or address are not part of it.</summary>
        private bool AddOne(HeaderId p_enumId, string p_strName, string p_strAddress)
        {
            char[] arrSeparators = { ';', ',', ' ' };
            MailboxAddress objMailbox = MimeHelper.ToMailbox(p_strName == null ? null : p_strName.TrimEnd(arrSeparators),
                p_strAddress == null ? null : p_strAddress.TrimEnd(arrSeparators), true);
            if (objMailbox == null)
                return false;
            MimeHelper.AddAddresses(m_objMessage, p_enumId, new[] { objMailbox });
            return true;
        }

        private bool AddList(HeaderId p_enumId, string p_strList)
        {
            List<MailboxAddress> lstNew = MimeHelper.ParseList(p_strList);
            MimeHelper.AddAddresses(m_objMessage, p_enumId, lstNew);
            return lstNew.Count > 0;
        }
        #endregion

        #region Bodies
        /// <summary>The plain-text body (the HTML body when there is no plain one).</summary>
        public string Body
        {
            get { return m_objBody.m_strText ?? m_objBody.m_strHtml ?? string.Empty; }
            set { m_objBody.m_strText = value; m_bBodyChanged = true; }
        }

        /// <summary>Charset of the text bodies.</summary>
        public string Charset
        {
            get { return m_objBody.m_strCharset ?? string.Empty; }
            set { m_objBody.m_strCharset = value; m_bBodyChanged = true; }
        }

        public bool HasHtmlBody() { return !string.IsNullOrEmpty(m_objBody.m_strHtml); }
        public string GetHtmlBody() { return m_objBody.m_strHtml ?? string.Empty; }
        public bool HasPlainTextBody() { return !string.IsNullOrEmpty(m_objBody.m_strText); }
        public string GetPlainTextBody() { return m_objBody.m_strText ?? string.Empty; }

        public void SetHtmlBody(string p_strHtml)
        {
            m_objBody.m_strHtml = p_strHtml;
            m_bBodyChanged = true;
        }

        /// <summary>Adds (or replaces) the HTML alternative of the body.</summary>
        public bool AddHtmlAlternativeBody(string p_strHtml)
        {
            SetHtmlBody(p_strHtml);
            return true;
        }
        #endregion

        #region Attachments, related items, attached messages
        public int NumAttachments { get { return Files().Count; } }
        public string GetAttachmentFilename(int p_nIndex) { return MimeHelper.GetFileName(Files()[p_nIndex]); }
        public string GetAttachmentContentID(int p_nIndex) { return Files()[p_nIndex].ContentId ?? string.Empty; }
        public int GetAttachmentSize(int p_nIndex) { return MimeHelper.GetData(Files()[p_nIndex]).Length; }
        public byte[] GetAttachmentData(int p_nIndex) { return MimeHelper.GetData(Files()[p_nIndex]); }

        public int NumRelatedItems { get { return m_objBody.m_lstRelated.Count; } }
        public string GetRelatedFilename(int p_nIndex) { return MimeHelper.GetFileName(m_objBody.m_lstRelated[p_nIndex]); }
        public string GetRelatedContentID(int p_nIndex) { return m_objBody.m_lstRelated[p_nIndex].ContentId ?? string.Empty; }
        public byte[] GetRelatedData(int p_nIndex) { return MimeHelper.GetData(m_objBody.m_lstRelated[p_nIndex]); }

        public int NumAttachedMessages { get { return Messages().Count; } }

        /// <summary>File name given to an attached message (null when it has none).</summary>
        public string GetAttachedMessageFilename(int p_nIndex)
        {
            MessagePart objPart = Messages()[p_nIndex];
            return objPart.ContentType.Name ?? (objPart.ContentDisposition != null ? objPart.ContentDisposition.FileName : null);
        }

        public Email GetAttachedMessage(int p_nIndex)
        {
            return new Email(Messages()[p_nIndex].Message);
        }

        /// <summary>Attaches a file (its content is read now).</summary>
        public bool AddFileAttachment(string p_strPath)
        {
            try
            {
                AddAttachment(MimeHelper.CreatePart(Path.GetFileName(p_strPath), File.ReadAllBytes(p_strPath), null, null, false, ContentEncoding.Base64));
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        public bool AddDataAttachment(string p_strFileName, byte[] p_arrData)
        {
            AddAttachment(MimeHelper.CreatePart(p_strFileName, p_arrData, null, null, false, ContentEncoding.Base64));
            return true;
        }

        /// <summary>Adds an item the HTML body refers to (an inline image); returns its new Content-ID.</summary>
        public string AddRelatedData(string p_strFileName, byte[] p_arrData)
        {
            string strContentId = MimeUtils.GenerateMessageId();
            m_objBody.m_lstRelated.Add(MimeHelper.CreatePart(p_strFileName, p_arrData, null, strContentId, true, ContentEncoding.Base64));
            m_bBodyChanged = true;
            return strContentId;
        }

        private void AddAttachment(MimeEntity p_objPart)
        {
            m_objBody.m_lstAttachments.Add(p_objPart);
            m_bBodyChanged = true;
        }

        private List<MimeEntity> Files()
        {
            return m_objBody.m_lstAttachments.Where(e => !(e is MessagePart)).ToList();
        }

        private List<MessagePart> Messages()
        {
            return m_objBody.m_lstAttachments.OfType<MessagePart>().ToList();
        }
        #endregion
    }
}
