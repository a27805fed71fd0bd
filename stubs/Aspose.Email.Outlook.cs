// Stand-in for Aspose.Email for .NET, old namespace Aspose.Email.Outlook (MapiMessage, MapiAttachment, ...),
// which needs a paid licence and is not used here. Only the members the product calls: .msg reading through
// MsgReader, .msg writing through MsgKit, RTF to HTML through RtfPipe (see MimeSupport.cs).
// No licence file is read, checked or granted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using Stubs;
using MsgStorage = MsgReader.Outlook.Storage;

namespace Aspose.Email.Outlook
{
    /// <summary>The kind of a message body (numbered as Outlook numbers body formats: plain 1, HTML 2, RTF 3).</summary>
    public enum BodyContentType
    {
        PlainText = 1,
        Html = 2,
        Rtf = 3
    }

    [Flags]
    public enum MapiMessageFlags
    {
        /// <summary>The message has not been sent (a draft).</summary>
        MSGFLAG_UNSENT = 0x00000008
    }

    /// <summary>MAPI property tags (property id in the high word, type in the low word).</summary>
    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
        public const long PR_ATTACH_METHOD = 0x37050003;
    }

    /// <summary>Options for loading a message.</summary>
    public class LoadOptions
    {
    }

    /// <summary>An Outlook message: read from an .msg file, made from a MailMessage, or holding a body to convert.</summary>
    public class MapiMessage : IDisposable
    {
        #region Fields
        private MsgStorage.Message m_objMsg;
        private MimeMessage m_objMime;
        private string m_strBody;
        private string m_strBodyHtml;
        private string m_strBodyRtf;
        private BodyContentType m_enumBodyType = BodyContentType.PlainText;
        private MapiMessageFlags m_enumFlags;
        #endregion

        public MapiMessage()
        {
        }

        #region Create, save, dispose
        /// <summary>Reads an .msg file.</summary>
        public static MapiMessage FromFile(string p_strPath)
        {
            MapiMessage objMessage = new MapiMessage();
            objMessage.m_objMsg = new MsgStorage.Message(new MemoryStream(File.ReadAllBytes(p_strPath)), FileAccess.Read, false);
            return objMessage;
        }

        /// <summary>A new, still unsent Outlook message with the content of a MailMessage.</summary>
        public static MapiMessage FromMailMessage(Aspose.Email.Mail.MailMessage p_objMail)
        {
            MapiMessage objMessage = new MapiMessage();
            objMessage.m_objMime = p_objMail.Composed();
            objMessage.m_enumFlags = MapiMessageFlags.MSGFLAG_UNSENT;
            return objMessage;
        }

        public MapiMessageFlags Flags
        {
            get { return m_enumFlags; }
        }

        public void SetMessageFlags(MapiMessageFlags p_enumFlags)
        {
            m_enumFlags = p_enumFlags;
        }

        /// <summary>Saves the message as an .msg file; without MSGFLAG_UNSENT it is saved as a sent message.</summary>
        public void Save(string p_strPath)
        {
            if (m_objMsg != null)
            {
                m_objMsg.Save(p_strPath);
                return;
            }
            MimeMessage objMime = m_objMime;
            if (objMime == null)
            {
                objMime = new MimeMessage();
                MimeBody objBody = new MimeBody { m_strText = m_strBody, m_strHtml = m_strBodyHtml };
                objMime.Body = objBody.Join();
            }
            MimeHelper.WriteMsg(objMime, p_strPath, (m_enumFlags & MapiMessageFlags.MSGFLAG_UNSENT) != 0);
        }

        public void Dispose()
        {
            if (m_objMsg != null)
                m_objMsg.Dispose();
        }
        #endregion

        #region Bodies
        /// <summary>Sets the body; an RTF body is also turned into HTML.</summary>
        public void SetBodyContent(string p_strContent, BodyContentType p_enumType)
        {
            m_enumBodyType = p_enumType;
            if (p_enumType == BodyContentType.Rtf)
            {
                m_strBodyRtf = p_strContent;
                m_strBodyHtml = string.IsNullOrEmpty(p_strContent) ? p_strContent : MimeHelper.RtfToHtml(p_strContent);
            }
            else if (p_enumType == BodyContentType.Html)
                m_strBodyHtml = p_strContent;
            else
                m_strBody = p_strContent;
        }

        /// <summary>The body the message was written with (from PR_NATIVE_BODY_INFO, else the richest body present).</summary>
        public BodyContentType BodyType
        {
            get
            {
                if (m_objMsg == null)
                    return m_enumBodyType;
                object objNative = m_objMsg.GetMapiProperty("1016");
                int nNative = objNative is int ? (int)objNative : 0;
                if (nNative == 2) return BodyContentType.Rtf;
                if (nNative == 3) return BodyContentType.Html;
                if (nNative == 1) return BodyContentType.PlainText;
                if (!string.IsNullOrEmpty(m_objMsg.BodyHtml)) return BodyContentType.Html;
                if (!string.IsNullOrEmpty(m_objMsg.BodyRtf)) return BodyContentType.Rtf;
                return BodyContentType.PlainText;
            }
        }

        public string Body
        {
            get { return m_objMsg != null ? m_objMsg.BodyText : m_strBody; }
        }

        public string BodyHtml
        {
            get { return m_objMsg != null ? m_objMsg.BodyHtml : m_strBodyHtml; }
        }

        public string BodyRtf
        {
            get { return m_objMsg != null ? m_objMsg.BodyRtf : m_strBodyRtf; }
        }
        #endregion

        #region Properties read from an .msg file
        public string Subject
        {
            get { return m_objMsg != null ? m_objMsg.Subject : (m_objMime != null ? m_objMime.Subject : null); }
        }

        public string ConversationTopic
        {
            get { return m_objMsg != null ? m_objMsg.ConversationTopic : null; }
        }

        /// <summary>When the message was sent, in UTC (DateTime.MinValue when unknown).</summary>
        public DateTime ClientSubmitTime
        {
            get { return m_objMsg != null && m_objMsg.SentOn.HasValue ? m_objMsg.SentOn.Value.UtcDateTime : DateTime.MinValue; }
        }

        /// <summary>When the message was delivered, in UTC (DateTime.MinValue when unknown).</summary>
        public DateTime DeliveryTime
        {
            get { return m_objMsg != null && m_objMsg.ReceivedOn.HasValue ? m_objMsg.ReceivedOn.Value.UtcDateTime : DateTime.MinValue; }
        }

        public string DisplayTo { get { return Display("0E04", MsgReader.Outlook.RecipientType.To); } }
        public string DisplayCc { get { return Display("0E03", MsgReader.Outlook.RecipientType.Cc); } }
        public string DisplayBcc { get { return Display("0E02", MsgReader.Outlook.RecipientType.Bcc); } }

        public string SenderEmailAddress
        {
            get { return m_objMsg != null && m_objMsg.Sender != null ? m_objMsg.Sender.Email : null; }
        }

        public string SenderName
        {
            get { return m_objMsg != null && m_objMsg.Sender != null ? m_objMsg.Sender.DisplayName : null; }
        }

        /// <summary>PR_SENDER_ADDRTYPE ("SMTP", "EX", ...).</summary>
        public string SenderAddressType
        {
            get { return m_objMsg != null ? m_objMsg.GetMapiProperty("0C1E") as string : null; }
        }

        public string InternetMessageId
        {
            get { return m_objMsg != null ? m_objMsg.Id : null; }
        }

        public string TransportMessageHeaders
        {
            get { return m_objMsg != null ? m_objMsg.TransportMessageHeaders : null; }
        }

        /// <summary>The internet header fields of the message.</summary>
        public Aspose.Email.Mail.HeaderCollection Headers
        {
            get
            {
                MimeMessage objHeaders = m_objMime;
                if (objHeaders == null)
                {
                    string strText = (TransportMessageHeaders ?? string.Empty).TrimEnd('\r', '\n') + "\r\n\r\n";
                    objHeaders = MimeHelper.Load(System.Text.Encoding.UTF8.GetBytes(strText));
                }
                return new Aspose.Email.Mail.HeaderCollection(objHeaders);
            }
        }

        public MapiAttachmentCollection Attachments
        {
            get { return new MapiAttachmentCollection(m_objMsg != null ? m_objMsg.Attachments : new List<object>()); }
        }

        /// <summary>The display property (PR_DISPLAY_TO/CC/BCC), else the recipients' names joined by "; ".</summary>
        private string Display(string p_strPropertyId, MsgReader.Outlook.RecipientType p_enumType)
        {
            if (m_objMsg == null)
                return null;
            string strValue = m_objMsg.GetMapiProperty(p_strPropertyId) as string;
            if (strValue != null)
                return strValue;
            return string.Join("; ", m_objMsg.Recipients.Where(r => r.Type == p_enumType)
                                                  .Select(r => string.IsNullOrEmpty(r.DisplayName) ? r.Email : r.DisplayName));
        }
        #endregion
    }

    /// <summary>The attachments of an .msg file.</summary>
    public class MapiAttachmentCollection : IEnumerable<MapiAttachment>
    {
        private readonly List<MapiAttachment> m_lstItems;

        internal MapiAttachmentCollection(IEnumerable<object> p_lstAttachments)
        {
            m_lstItems = p_lstAttachments.Select(a => new MapiAttachment((MsgStorage)a)).ToList();
        }

        public int Count
        {
            get { return m_lstItems.Count; }
        }

        public IEnumerator<MapiAttachment> GetEnumerator()
        {
            return m_lstItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>One attachment of an .msg file: a file, or an attached Outlook message.</summary>
    public class MapiAttachment
    {
        private readonly MsgStorage m_objStorage;

        internal MapiAttachment(MsgStorage p_objStorage)
        {
            m_objStorage = p_objStorage;
        }

        private MsgStorage.Attachment File_ { get { return m_objStorage as MsgStorage.Attachment; } }
        private MsgStorage.Message Message_ { get { return m_objStorage as MsgStorage.Message; } }

        /// <summary>PR_ATTACH_LONG_FILENAME.</summary>
        public string LongFileName
        {
            get { return File_ != null ? File_.GetMapiProperty("3707") as string : Message_.FileName; }
        }

        /// <summary>PR_ATTACH_FILENAME (the short name), else the long name.</summary>
        public string FileName
        {
            get { return File_ != null ? (File_.GetMapiProperty("3704") as string ?? File_.FileName) : Message_.FileName; }
        }

        /// <summary>PR_DISPLAY_NAME.</summary>
        public string DisplayName
        {
            get { return File_ != null ? File_.GetMapiProperty("3001") as string : Message_.Subject; }
        }

        /// <summary>PR_ATTACH_EXTENSION (".msg" for an attached message).</summary>
        public string Extension
        {
            get { return File_ != null ? File_.GetMapiProperty("3703") as string : ".msg"; }
        }

        /// <summary>The data of the file (an attached message as an .msg file).</summary>
        public byte[] BinaryData
        {
            get
            {
                if (File_ != null)
                    return File_.Data;
                using (MemoryStream objStream = new MemoryStream())
                {
                    Message_.Save(objStream);
                    return objStream.ToArray();
                }
            }
        }

        public void Save(string p_strPath)
        {
            File.WriteAllBytes(p_strPath, BinaryData);
        }

        public MapiPropertyCollection Properties
        {
            get { return new MapiPropertyCollection(m_objStorage); }
        }

        public string GetPropertyString(long p_nTag)
        {
            object objValue = m_objStorage.GetMapiProperty(MapiPropertyCollection.Id(p_nTag));
            return objValue == null ? null : Convert.ToString(objValue);
        }

        /// <summary>The value of an integer property (null when it is missing or no integer).</summary>
        public long? GetPropertyLong(long p_nTag)
        {
            object objValue = m_objStorage.GetMapiProperty(MapiPropertyCollection.Id(p_nTag));
            if (objValue is int) return (int)objValue;
            if (objValue is long) return (long)objValue;
            if (objValue is short) return (short)objValue;
            if (objValue is bool) return (bool)objValue ? 1 : 0;
            return null;
        }
    }

    /// <summary>The MAPI properties of an attachment.</summary>
    public class MapiPropertyCollection
    {
        private readonly MsgStorage m_objStorage;

        internal MapiPropertyCollection(MsgStorage p_objStorage)
        {
            m_objStorage = p_objStorage;
        }

        public bool Contains(long p_nTag)
        {
            return m_objStorage.GetMapiProperty(Id(p_nTag)) != null;
        }

        /// <summary>The four hex digits of the property id in a tag.</summary>
        internal static string Id(long p_nTag)
        {
            return ((p_nTag >> 16) & 0xFFFF).ToString("X4");
        }
    }
}
