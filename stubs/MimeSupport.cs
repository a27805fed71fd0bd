// Shared, internal work of the mail stand-ins (Chilkat.Email, MailBee.Mime, MailBee.Outlook, Aspose.Email):
// MIME reading and writing through MimeKit, .msg writing through MsgKit, .msg reading through MsgReader.
// No public type: the stand-ins' namespaces carry only the names the product's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Utils;

namespace Stubs
{
    /// <summary>
    /// The body of a message taken apart: plain and HTML text, their charset, the attachments
    /// (files and attached messages, in order) and the related parts of the HTML (inline images).
    /// </summary>
    internal sealed class MimeBody
    {
        #region Fields
        public string m_strText;
        public string m_strHtml;
        public string m_strCharset;
        public List<MimeEntity> m_lstAttachments = new List<MimeEntity>();
        public List<MimeEntity> m_lstRelated = new List<MimeEntity>();
        #endregion

        #region Split
        /// <summary>Takes the body of a message apart.</summary>
        public static MimeBody Split(MimeMessage p_objMessage)
        {
            MimeBody objBody = new MimeBody();
            if (p_objMessage != null && p_objMessage.Body != null)
            {
                objBody.Walk(p_objMessage.Body);
                if (p_objMessage.Body is TextPart)
                {
                    // a body that is the whole message ends with the line end that closed the file
                    objBody.m_strText = TrimLineEnd(objBody.m_strText);
                    objBody.m_strHtml = TrimLineEnd(objBody.m_strHtml);
                }
            }
            return objBody;
        }

        private static string TrimLineEnd(string p_strText)
        {
            if (p_strText != null && p_strText.EndsWith("\r\n"))
                return p_strText.Substring(0, p_strText.Length - 2);
            if (p_strText != null && p_strText.EndsWith("\n"))
                return p_strText.Substring(0, p_strText.Length - 1);
            return p_strText;
        }

        private void Walk(MimeEntity p_objEntity)
        {
            MultipartRelated objRelated = p_objEntity as MultipartRelated;
            Multipart objMultipart = p_objEntity as Multipart;
            if (objRelated != null)
            {
                MimeEntity objRoot = objRelated.Root;
                foreach (MimeEntity objChild in objRelated)
                {
                    if (objChild == objRoot || objChild.IsAttachment || objChild is Multipart)
                        Walk(objChild);
                    else
                        m_lstRelated.Add(objChild);
                }
            }
            else if (objMultipart != null)
            {
                foreach (MimeEntity objChild in objMultipart)
                    Walk(objChild);
            }
            else if (p_objEntity is MessagePart)
            {
                m_lstAttachments.Add(p_objEntity);
            }
            else
            {
                TextPart objText = p_objEntity as TextPart;
                if (objText != null && !objText.IsAttachment && objText.IsPlain && m_strText == null)
                {
                    m_strText = objText.Text;
                    if (m_strCharset == null)
                        m_strCharset = objText.ContentType.Charset;
                }
                else if (objText != null && !objText.IsAttachment && objText.IsHtml && m_strHtml == null)
                {
                    m_strHtml = objText.Text;
                    m_strCharset = objText.ContentType.Charset ?? m_strCharset;
                }
                else if (!p_objEntity.IsAttachment && !string.IsNullOrEmpty(p_objEntity.ContentId)
                         && p_objEntity.ContentDisposition == null)
                {
                    m_lstRelated.Add(p_objEntity);
                }
                else
                {
                    m_lstAttachments.Add(p_objEntity);
                }
            }
        }
        #endregion

        #region Join
        /// <summary>
        /// Builds the MIME body: text and HTML as alternatives, the HTML with its related parts (those kept as
        /// related and the attachments whose Content-ID the HTML names), then the other attachments.
        /// </summary>
        public MimeEntity Join()
        {
            Encoding objEncoding = MimeHelper.GetEncoding(m_strCharset);
            TextPart objText = null;
            TextPart objHtml = null;
            if (m_strText != null)
            {
                objText = new TextPart("plain");
                objText.SetText(objEncoding, m_strText);
                objText.ContentTransferEncoding = objText.GetBestEncoding(EncodingConstraint.SevenBit);
            }
            if (m_strHtml != null)
            {
                objHtml = new TextPart("html");
                objHtml.SetText(objEncoding, m_strHtml);
                objHtml.ContentTransferEncoding = objHtml.GetBestEncoding(EncodingConstraint.SevenBit);
            }

            List<MimeEntity> lstRelated = new List<MimeEntity>();
            List<MimeEntity> lstMixed = new List<MimeEntity>();
            foreach (MimeEntity objPart in m_lstRelated)
                (objHtml != null ? lstRelated : lstMixed).Add(objPart);
            foreach (MimeEntity objPart in m_lstAttachments)
            {
                if (objHtml != null && !string.IsNullOrEmpty(objPart.ContentId) &&
                    m_strHtml.IndexOf("cid:" + objPart.ContentId, StringComparison.OrdinalIgnoreCase) >= 0)
                    lstRelated.Add(objPart);
                else
                    lstMixed.Add(objPart);
            }

            MimeEntity objHtmlEntity = objHtml;
            if (objHtml != null && lstRelated.Count > 0)
            {
                MultipartRelated objRelated = new MultipartRelated();
                objRelated.Add(objHtml);
                foreach (MimeEntity objPart in lstRelated)
                {
                    objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Inline)
                    { FileName = objPart.ContentDisposition != null ? objPart.ContentDisposition.FileName : null };
                    objRelated.Add(objPart);
                }
                objHtmlEntity = objRelated;
            }

            MimeEntity objBody;
            if (objText != null && objHtmlEntity != null)
                objBody = new MultipartAlternative { objText, objHtmlEntity };
            else
                objBody = (MimeEntity)objText ?? objHtmlEntity;

            if (lstMixed.Count == 0)
                return objBody ?? new TextPart("plain") { Text = string.Empty };

            Multipart objMixed = new Multipart("mixed");
            if (objBody != null)
                objMixed.Add(objBody);
            foreach (MimeEntity objPart in lstMixed)
                objMixed.Add(objPart);
            return objMixed;
        }
        #endregion
    }

    /// <summary>Helpers over MimeKit, MsgKit and MsgReader that the stand-ins share.</summary>
    internal static class MimeHelper
    {
        #region Loading and saving MIME
        public static MimeMessage Load(byte[] p_arrData)
        {
            using (MemoryStream objStream = new MemoryStream(p_arrData))
                return MimeMessage.Load(objStream);
        }

        public static byte[] ToBytes(MimeMessage p_objMessage)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                p_objMessage.WriteTo(MimeFormat, objStream);
                return objStream.ToArray();
            }
        }

        /// <summary>CRLF line ends, as mail files have them on every system.</summary>
        public static FormatOptions MimeFormat
        {
            get
            {
                FormatOptions objOptions = FormatOptions.Default.Clone();
                objOptions.NewLineFormat = NewLineFormat.Dos;
                return objOptions;
            }
        }

        /// <summary>The header block as text (one field a line, ending in an empty line).</summary>
        public static string HeaderText(HeaderList p_objHeaders)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                p_objHeaders.WriteTo(MimeFormat, objStream);
                return Encoding.UTF8.GetString(objStream.ToArray());
            }
        }

        /// <summary>The header block of the message and of its top body part as text.</summary>
        public static string HeaderText(MimeMessage p_objMessage)
        {
            string strHeader = HeaderText(p_objMessage.Headers);
            if (p_objMessage.Body != null)
                strHeader = strHeader.TrimEnd('\r', '\n') + "\r\n" + HeaderText(p_objMessage.Body.Headers);
            return strHeader;
        }

        public static Encoding GetEncoding(string p_strCharset)
        {
            if (!string.IsNullOrEmpty(p_strCharset))
            {
                try { return Encoding.GetEncoding(p_strCharset.Trim().Trim('"')); }
                catch (ArgumentException) { }
            }
            return Encoding.UTF8;
        }

        /// <summary>Sets a header field on a message (a folded value is unfolded). Fields that a message holds once
        /// replace the old value, others are added; an empty value removes a single field. Content-* fields
        /// describe the body, which the stand-ins build themselves, so they are left out.</summary>
        public static void SetHeader(MimeMessage p_objMessage, string p_strName, string p_strValue)
        {
            if (string.IsNullOrEmpty(p_strName))
                return;
            string strName = p_strName.Trim();
            if (strName.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                return;
            bool bSingle = s_arrSingleFields.Contains(strName, StringComparer.OrdinalIgnoreCase);
            if (bSingle)
            {
                p_objMessage.Headers.RemoveAll(strName);
                if (string.IsNullOrEmpty(p_strValue))
                    return;
            }
            try
            {
                p_objMessage.Headers.Add(strName, Regex.Replace(p_strValue ?? string.Empty, @"\r?\n[ \t]*", " "));
            }
            catch (ArgumentException)
            {
                // a field name MIME cannot carry (spaces, control characters) is left out
            }
        }

        private static readonly string[] s_arrSingleFields =
        {
            "Message-ID", "Date", "From", "Sender", "Reply-To", "To", "Cc", "Bcc", "Subject", "In-Reply-To",
            "References", "MIME-Version", "X-Priority", "Importance", "Priority", "X-Mailer"
        };

        public static DateTime GetDate(MimeMessage p_objMessage)
        {
            if (p_objMessage.Headers[HeaderId.Date] == null || p_objMessage.Date == DateTimeOffset.MinValue)
                return DateTime.MinValue;
            return p_objMessage.Date.LocalDateTime;
        }

        public static void SetDate(MimeMessage p_objMessage, DateTime p_dtValue)
        {
            if (p_dtValue == DateTime.MinValue || p_dtValue == DateTime.MaxValue)
                p_objMessage.Headers.RemoveAll(HeaderId.Date);
            else
                p_objMessage.Date = new DateTimeOffset(p_dtValue.Kind == DateTimeKind.Unspecified
                    ? DateTime.SpecifyKind(p_dtValue, DateTimeKind.Local) : p_dtValue);
        }

        /// <summary>The date of the newest Received field (the text after its last ';').</summary>
        public static DateTime GetReceivedDate(MimeMessage p_objMessage)
        {
            string strReceived = p_objMessage.Headers[HeaderId.Received];
            DateTimeOffset dtValue;
            if (!string.IsNullOrEmpty(strReceived) && strReceived.LastIndexOf(';') >= 0 &&
                DateUtils.TryParse(strReceived.Substring(strReceived.LastIndexOf(';') + 1).Trim(), out dtValue))
                return dtValue.LocalDateTime;
            return DateTime.MinValue;
        }
        #endregion

        #region Addresses
        /// <summary>
        /// A mailbox from a name and an address. An address that is no RFC 5322 address (a Lotus Notes name such
        /// as "CN=John Doe/O=Acme") throws when <paramref name="p_bLenient"/> is false; otherwise it is kept as it
        /// is, as the display name of a mailbox with no address.
        /// </summary>
        public static MailboxAddress ToMailbox(string p_strName, string p_strAddress, bool p_bLenient)
        {
            string strAddress = (p_strAddress ?? string.Empty).Trim();
            string strName = string.IsNullOrEmpty(p_strName) || p_strName.Trim() == strAddress ? null : p_strName.Trim();
            if (strAddress.Length == 0)
                return strName == null ? null : new MailboxAddress(strName, string.Empty);
            MailboxAddress objParsed;
            if (MailboxAddress.TryParse(strAddress, out objParsed) && objParsed.Address.Contains("@"))
            {
                if (strName != null)
                    objParsed.Name = strName;
                return objParsed;
            }
            if (!p_bLenient)
                throw new FormatException("The specified string is not in the form required for an e-mail address: " + strAddress);
            return new MailboxAddress(strName ?? strAddress, string.Empty);
        }

        /// <summary>Reads a list of addresses as typed by a person or a mail program, or as raw header text:
        /// separated by ',' or ';', each either an RFC 5322 address or a name that is kept as it is.</summary>
        public static List<MailboxAddress> ParseList(string p_strText)
        {
            List<MailboxAddress> lstResult = new List<MailboxAddress>();
            if (string.IsNullOrEmpty(p_strText) || p_strText.Trim().Length == 0)
                return lstResult;
            List<string> lstItems = SplitAddresses(p_strText);
            InternetAddressList objList;
            if (InternetAddressList.TryParse(p_strText, out objList) && objList.Count >= lstItems.Count)
            {
                lstResult.AddRange(objList.Mailboxes.Select(Named));
                return lstResult;
            }
            foreach (string strItem in lstItems)
            {
                InternetAddress objAddress;
                if (InternetAddress.TryParse(strItem, out objAddress))
                {
                    if (objAddress is MailboxAddress)
                        lstResult.Add(Named((MailboxAddress)objAddress));
                    else
                        lstResult.AddRange(((GroupAddress)objAddress).Members.Mailboxes.Select(Named));
                    continue;
                }
                string strName = strItem.Trim();
                if (strName.EndsWith("<>"))
                    strName = strName.Substring(0, strName.Length - 2).Trim();
                if (strName.Length > 1 && strName.StartsWith("\"") && strName.EndsWith("\""))
                    strName = strName.Substring(1, strName.Length - 2).Replace("\\\"", "\"");
                if (strName.Length > 0)
                    lstResult.Add(new MailboxAddress(Rfc2047.DecodePhrase(Encoding.UTF8.GetBytes(strName)), string.Empty));
            }
            return lstResult;
        }

        /// <summary>A mailbox whose "address" has no '@' (a bare name such as "CN=John/O=Acme") becomes a name.</summary>
        private static MailboxAddress Named(MailboxAddress p_objMailbox)
        {
            if (string.IsNullOrEmpty(p_objMailbox.Address) || p_objMailbox.Address.Contains("@"))
                return p_objMailbox;
            return new MailboxAddress(string.IsNullOrEmpty(p_objMailbox.Name) ? p_objMailbox.Address : p_objMailbox.Name, string.Empty);
        }

        /// <summary>All addresses of the header fields with this id, each once (names without an address included).</summary>
        public static List<MailboxAddress> ReadAddresses(MimeMessage p_objMessage, HeaderId p_enumId)
        {
            List<MailboxAddress> lstResult = new List<MailboxAddress>();
            foreach (Header objHeader in p_objMessage.Headers.Where(h => h.Id == p_enumId))
                foreach (MailboxAddress objMailbox in ParseList(Encoding.UTF8.GetString(objHeader.RawValue)))
                    if (!lstResult.Any(m => Key(m) == Key(objMailbox)))
                        lstResult.Add(objMailbox);
            return lstResult;
        }

        /// <summary>What makes two mailboxes the same: address and name (without a trailing ';').</summary>
        private static string Key(MailboxAddress p_objMailbox)
        {
            return (p_objMailbox.Address ?? string.Empty).ToLowerInvariant() + "|" + (p_objMailbox.Name ?? string.Empty).Trim().TrimEnd(';').Trim();
        }

        /// <summary>The address list of a message for a header id (To, Cc, Bcc, Reply-To, From).</summary>
        public static InternetAddressList ListOf(MimeMessage p_objMessage, HeaderId p_enumId)
        {
            switch (p_enumId)
            {
                case HeaderId.To: return p_objMessage.To;
                case HeaderId.Cc: return p_objMessage.Cc;
                case HeaderId.Bcc: return p_objMessage.Bcc;
                case HeaderId.ReplyTo: return p_objMessage.ReplyTo;
                default: return p_objMessage.From;
            }
        }

        /// <summary>Adds mailboxes to a header, keeping those already there (names without address included).</summary>
        public static void AddAddresses(MimeMessage p_objMessage, HeaderId p_enumId, IEnumerable<MailboxAddress> p_lstNew)
        {
            List<MailboxAddress> lstAll = ReadAddresses(p_objMessage, p_enumId);
            lstAll.AddRange(p_lstNew.Where(m => m != null));
            InternetAddressList objList = ListOf(p_objMessage, p_enumId);
            objList.Clear();
            p_objMessage.Headers.RemoveAll(p_enumId);
            objList.AddRange(lstAll);
        }

        /// <summary>"Name &lt;address&gt;", the address alone, or the name alone when there is no address.</summary>
        public static string Display(MailboxAddress p_objMailbox)
        {
            if (string.IsNullOrEmpty(p_objMailbox.Address))
                return p_objMailbox.Name ?? string.Empty;
            if (string.IsNullOrEmpty(p_objMailbox.Name))
                return p_objMailbox.Address;
            return p_objMailbox.ToString();
        }

        private static List<string> SplitAddresses(string p_strText)
        {
            List<string> lstItems = new List<string>();
            StringBuilder sbItem = new StringBuilder();
            bool bQuoted = false;
            int nAngle = 0;
            for (int i = 0; i < p_strText.Length; i++)
            {
                char c = p_strText[i];
                if (c == '\\' && bQuoted && i + 1 < p_strText.Length)
                {
                    sbItem.Append(c).Append(p_strText[++i]);
                    continue;
                }
                if (c == '"')
                    bQuoted = !bQuoted;
                else if (!bQuoted && c == '<')
                    nAngle++;
                else if (!bQuoted && c == '>' && nAngle > 0)
                    nAngle--;
                if (!bQuoted && nAngle == 0 && (c == ',' || c == ';'))
                {
                    if (sbItem.ToString().Trim().Length > 0)
                        lstItems.Add(sbItem.ToString().Trim());
                    sbItem.Length = 0;
                    continue;
                }
                sbItem.Append(c);
            }
            if (sbItem.ToString().Trim().Length > 0)
                lstItems.Add(sbItem.ToString().Trim());
            return lstItems;
        }
        #endregion

        #region Parts
        /// <summary>A file part (or, for message/rfc822 data, an attached message) for an attachment.</summary>
        public static MimeEntity CreatePart(string p_strFileName, byte[] p_arrData, string p_strContentType,
                                            string p_strContentId, bool p_bInline, ContentEncoding p_enumEncoding)
        {
            ContentType objType = ContentType.Parse(string.IsNullOrEmpty(p_strContentType)
                ? MimeTypes.GetMimeType(p_strFileName ?? string.Empty) : p_strContentType);
            ContentDisposition objDisposition = new ContentDisposition(p_bInline ? ContentDisposition.Inline : ContentDisposition.Attachment);
            if (!string.IsNullOrEmpty(p_strFileName))
                objDisposition.FileName = p_strFileName;
            MimeEntity objEntity = null;
            if (objType.IsMimeType("message", "rfc822"))
            {
                try
                {
                    objEntity = new MessagePart { Message = Load(p_arrData ?? new byte[0]) };
                }
                catch (FormatException)
                {
                    objType = new ContentType("application", "octet-stream");
                }
            }
            if (objEntity == null)
            {
                objEntity = new MimePart(objType)
                {
                    Content = new MimeContent(new MemoryStream(p_arrData ?? new byte[0])),
                    ContentTransferEncoding = p_enumEncoding
                };
            }
            objEntity.ContentDisposition = objDisposition;
            if (!string.IsNullOrEmpty(p_strFileName))
                objEntity.ContentType.Name = p_strFileName;
            if (!string.IsNullOrEmpty(p_strContentId))
                objEntity.ContentId = p_strContentId.Trim().TrimStart('<').TrimEnd('>');
            return objEntity;
        }

        /// <summary>The decoded data of a part; an attached message as its MIME text.</summary>
        public static byte[] GetData(MimeEntity p_objEntity)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                MessagePart objMessage = p_objEntity as MessagePart;
                MimePart objPart = p_objEntity as MimePart;
                if (objMessage != null && objMessage.Message != null)
                    objMessage.Message.WriteTo(MimeFormat, objStream);
                else if (objPart != null && objPart.Content != null)
                    objPart.Content.DecodeTo(objStream);
                return objStream.ToArray();
            }
        }

        /// <summary>The file name of a part: its name, else (for an attached message) the subject plus ".eml".</summary>
        public static string GetFileName(MimeEntity p_objEntity)
        {
            string strName = p_objEntity.ContentType.Name;
            if (string.IsNullOrEmpty(strName) && p_objEntity.ContentDisposition != null)
                strName = p_objEntity.ContentDisposition.FileName;
            MessagePart objMessage = p_objEntity as MessagePart;
            if (string.IsNullOrEmpty(strName) && objMessage != null && objMessage.Message != null &&
                !string.IsNullOrEmpty(objMessage.Message.Subject))
                strName = objMessage.Message.Subject + ".eml";
            return strName;
        }
        #endregion

        #region Outlook .msg files
        /// <summary>Writes a message as an Outlook .msg file (Unicode) through MsgKit. A draft keeps the
        /// "unsent" flag; attached messages go in as .eml files.</summary>
        public static void WriteMsg(MimeMessage p_objMessage, string p_strPath, bool p_bDraft)
        {
            MimeBody objBody = MimeBody.Split(p_objMessage);
            MailboxAddress objFrom = ReadAddresses(p_objMessage, HeaderId.From).FirstOrDefault();
            MsgKit.Sender objSender = new MsgKit.Sender(objFrom != null ? objFrom.Address : string.Empty,
                                                        objFrom != null ? NameOf(objFrom) : string.Empty);
            List<Stream> lstStreams = new List<Stream>();
            try
            {
                using (MsgKit.Email objEmail = new MsgKit.Email(objSender, p_objMessage.Subject ?? string.Empty, p_bDraft))
                {
                    foreach (MailboxAddress objTo in ReadAddresses(p_objMessage, HeaderId.To))
                        objEmail.Recipients.AddTo(objTo.Address, NameOf(objTo));
                    foreach (MailboxAddress objCc in ReadAddresses(p_objMessage, HeaderId.Cc))
                        objEmail.Recipients.AddCc(objCc.Address, NameOf(objCc));
                    foreach (MailboxAddress objBcc in ReadAddresses(p_objMessage, HeaderId.Bcc))
                        objEmail.Recipients.AddBcc(objBcc.Address, NameOf(objBcc));
                    DateTime dtSent = GetDate(p_objMessage);
                    if (dtSent != DateTime.MinValue)
                        objEmail.SentOn = dtSent.ToUniversalTime();
                    if (!string.IsNullOrEmpty(p_objMessage.MessageId))
                        objEmail.InternetMessageId = "<" + p_objMessage.MessageId + ">";
                    if (p_objMessage.Importance == MessageImportance.High || p_objMessage.XPriority < XMessagePriority.Normal)
                        objEmail.Importance = MsgKit.Enums.MessageImportance.IMPORTANCE_HIGH;
                    else if (p_objMessage.Importance == MessageImportance.Low || p_objMessage.XPriority > XMessagePriority.Normal)
                        objEmail.Importance = MsgKit.Enums.MessageImportance.IMPORTANCE_LOW;
                    if (!p_bDraft)
                        objEmail.TransportMessageHeadersText = HeaderText(p_objMessage.Headers);
                    if (objBody.m_strText != null)
                        objEmail.BodyText = objBody.m_strText;
                    if (objBody.m_strHtml != null)
                        objEmail.BodyHtml = objBody.m_strHtml;
                    foreach (MimeEntity objPart in objBody.m_lstAttachments)
                        AddMsgAttachment(objEmail, objPart, false, lstStreams);
                    foreach (MimeEntity objPart in objBody.m_lstRelated)
                        AddMsgAttachment(objEmail, objPart, true, lstStreams);
                    using (FileStream objFile = new FileStream(p_strPath, FileMode.Create, FileAccess.Write))
                        objEmail.Save(objFile);
                }
            }
            finally
            {
                foreach (Stream objStream in lstStreams)
                    objStream.Dispose();
            }
        }

        /// <summary>The display name of a mailbox, else its address.</summary>
        private static string NameOf(MailboxAddress p_objMailbox)
        {
            return string.IsNullOrEmpty(p_objMailbox.Name) ? p_objMailbox.Address : p_objMailbox.Name;
        }

        private static void AddMsgAttachment(MsgKit.Email p_objEmail, MimeEntity p_objPart, bool p_bInline, List<Stream> p_lstStreams)
        {
            string strName = GetFileName(p_objPart);
            string strExtension;
            if (string.IsNullOrEmpty(strName))
                strName = p_objPart is MessagePart ? "message.eml"
                        : "attachment" + (MimeTypes.TryGetExtension(p_objPart.ContentType.MimeType, out strExtension) ? strExtension : ".dat");
            MemoryStream objStream = new MemoryStream(GetData(p_objPart));
            p_lstStreams.Add(objStream);
            p_objEmail.Attachments.Add(objStream, strName, -1, p_bInline, p_objPart.ContentId ?? string.Empty);
        }

        /// <summary>Reads an Outlook .msg file through MsgReader into a MIME message.</summary>
        public static MimeMessage ReadMsg(string p_strPath)
        {
            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(p_strPath, FileAccess.Read))
                return FromMsg(objMsg);
        }

        private static MimeMessage FromMsg(MsgReader.Outlook.Storage.Message p_objMsg)
        {
            MimeMessage objMessage = new MimeMessage();
            if (p_objMsg.Sender != null)
                objMessage.From.Add(ToMailbox(p_objMsg.Sender.DisplayName, p_objMsg.Sender.Email, true) ?? new MailboxAddress("", ""));
            foreach (MsgReader.Outlook.Storage.Recipient objRecipient in p_objMsg.Recipients)
            {
                MailboxAddress objMailbox = ToMailbox(objRecipient.DisplayName, objRecipient.Email, true);
                if (objMailbox == null)
                    continue;
                if (objRecipient.Type == MsgReader.Outlook.RecipientType.Cc)
                    objMessage.Cc.Add(objMailbox);
                else if (objRecipient.Type == MsgReader.Outlook.RecipientType.Bcc)
                    objMessage.Bcc.Add(objMailbox);
                else
                    objMessage.To.Add(objMailbox);
            }
            objMessage.Subject = p_objMsg.Subject ?? string.Empty;
            if (p_objMsg.SentOn.HasValue)
                objMessage.Date = p_objMsg.SentOn.Value;
            if (!string.IsNullOrEmpty(p_objMsg.Id))
                SetHeader(objMessage, "Message-ID", p_objMsg.Id);
            MimeBody objBody = new MimeBody();
            objBody.m_strText = p_objMsg.BodyText;
            objBody.m_strHtml = p_objMsg.BodyHtml;
            foreach (object objAttachment in p_objMsg.Attachments)
            {
                MsgReader.Outlook.Storage.Attachment objFile = objAttachment as MsgReader.Outlook.Storage.Attachment;
                MsgReader.Outlook.Storage.Message objInner = objAttachment as MsgReader.Outlook.Storage.Message;
                if (objFile != null)
                    (objFile.IsInline ? objBody.m_lstRelated : objBody.m_lstAttachments).Add(
                        CreatePart(objFile.FileName, objFile.Data, null, objFile.ContentId, objFile.IsInline, ContentEncoding.Base64));
                else if (objInner != null)
                    objBody.m_lstAttachments.Add(new MessagePart { Message = FromMsg(objInner),
                        ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = (objInner.Subject ?? "message") + ".eml" } });
            }
            objMessage.Body = objBody.Join();
            return objMessage;
        }
        #endregion

        /// <summary>RTF to HTML through RtfPipe.</summary>
        public static string RtfToHtml(string p_strRtf)
        {
            return RtfPipe.Rtf.ToHtml(p_strRtf.Replace("\0", string.Empty));
        }
    }
}
