/*
 * Maps email files into the Mail model, from EML files through MailBee and from MSG files through
 * Aspose. For EML, MailHeaderPropertiesMapping loads the message and either hands it to
 * CreateSysMailUsingMailBee, which fills the instance field m_objMail, or returns the
 * Chilkat-based mapping when key headers are missing. For MSG, MailHeaderPropertyMapping_MSG loads
 * a MapiMessage and setMailProperty fills a caller-supplied Mail, calling back into
 * MailHeaderPropertyMapping_MSG for nested .msg attachments. Attachment and embedded message IDs
 * are built from m_objMail's ID chain, so that chain must be filled before parsing. Attachments
 * pass through files in the temp folder that are read or measured and then deleted. Errors are
 * written to m_objLogFile and not rethrown, so callers see failure only as a false return or as
 * fields left unset.
 */
namespace TORTEZA.MessagingHelper
{
    using Aspose.Email.Outlook;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.SysMessagingItems;
    using Chilkat;
    using log4net;
    using MailBee.Mime;
    using System;
    using System.Collections;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using Attachment = TORTEZA.SysMessagingItems.Attachment;

    public partial class MailManipulator
    {
        #region Mailbee Parsing

        /// <summary>
        /// Returns true once the MailBee mapping has run without throwing, and false for a null or
        /// empty path, a missing file (logged at Info) or a load error (logged at Error). When the
        /// Chilkat condition below holds, the Chilkat mapping's own result is returned instead.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertiesMapping(String p_strEMLFilePath, String p_strFolderPath, String p_strTempPath, AttachFilterOptions p_oAttachmentFilter)
        {
            MailMessage mMail = null;
            bool bSuccess = false;
            if (string.IsNullOrEmpty(p_strEMLFilePath))
                return false;

            if (File.Exists(p_strEMLFilePath))
            {
                try
                {
                    mMail = new MailMessage();
                    bool result_done = mMail.LoadMessage(p_strEMLFilePath);
                    // Stores the source path so that the charset fallback in
                    // CreateSysMailUsingMailBee can reread the raw file when the declared charset
                    // is unknown.
                    if (m_objMail != null)
                        m_objMail.m_strEMLFilePath = p_strEMLFilePath;
                    // Parsed as (no MessageID and no RawHeader) or (no To recipients and no From
                    // address). For example, a message that has a Message-ID but an empty To list
                    // and an empty From string goes to Chilkat. A message with no MessageID but
                    // with a raw header and recipients stays with MailBee.
                    if ((string.IsNullOrEmpty(mMail.MessageID)
                        && (string.IsNullOrEmpty(mMail.RawHeader))) || (mMail.To == null || mMail.To.Count == 0) && (mMail.From == null || string.IsNullOrEmpty(mMail.From.AsString)))
                    {
                        return MailHeaderPropertiesMappingUsingChilkat(p_strEMLFilePath, p_strFolderPath, p_strTempPath);
                    }
                    // CreateSysMailUsingMailBee catches and logs its own exceptions, so reaching
                    // the next line reports success even if some fields were left unset.
                    CreateSysMailUsingMailBee(p_strFolderPath, p_strTempPath, p_oAttachmentFilter, mMail);
                    bSuccess = true;
                }
                catch (Exception exp)
                {
                    // A load or mapping exception is only logged, and bSuccess stays false.
                    m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);

                }
                // Runs after either success or a caught exception, so the MailBee message is
                // released on both paths that reach it.
                if (mMail != null)
                    mMail.Dispose();
                mMail = null;
            }
            else
            {
                m_objLogFile.Info("File does not Exists.");
            }
            return bSuccess;
        }
        #endregion

        #region Aspose API
        /// <summary>
        /// Loads an Outlook MSG file with Aspose's MapiMessage and maps it into pMail, which
        /// setMailProperty creates when null. setMailProperty logs its own errors, so false here
        /// means the file could not be loaded. setMailProperty also calls this method for each
        /// embedded .msg attachment, so nesting recurses to any depth.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool MailHeaderPropertyMapping_MSG(string p_strMSGFilePath, string p_strFolderPath, String p_strTempPath, AttachFilterOptions p_oAttachmentFilter, ref Mail pMail)
        {
            bool bSuccess = false;
            MapiMessage asposeMailObj = null;
            try
            {
                asposeMailObj = MapiMessage.FromFile(p_strMSGFilePath);
                this.setMailProperty(asposeMailObj, p_strFolderPath, p_strTempPath, p_oAttachmentFilter, ref pMail);
                bSuccess = true;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
            }
            return bSuccess;
        }

        /// <summary>
        /// Each group of properties is set inside its own try block, so a failure reading one
        /// group, such as the dates, is logged and the remaining groups are still mapped.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void setMailProperty(MapiMessage p_asposeMailObj, string p_strFolderPath, String p_strTempPath, AttachFilterOptions p_oAttachmentFilter, ref Mail pMail)
        {
            Mail objEmbededMail;
            Attachment objAttachment = null;
            try
            {
                // Set Subject,Conversation Topic
                if (pMail == null)
                    pMail = new Mail();
                pMail.FolderPath = p_strFolderPath;
                try
                {
                    pMail.Subject = p_asposeMailObj.Subject;
                    pMail.ConversationTopic = p_asposeMailObj.ConversationTopic;
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }
                try
                {
                    // A Year of 1 marks a date that was never set. Each date then falls back to
                    // the other one. For example, an unset DeliveryTime takes ReceivedDateTime
                    // from ClientSubmitTime. When both are unset, both fields keep the year-1
                    // value.
                    pMail.SentOn = p_asposeMailObj.ClientSubmitTime.ToLocalTime();
                    pMail.ReceivedDateTime = p_asposeMailObj.DeliveryTime.ToLocalTime();

                    if (pMail.ReceivedDateTime.Year == 1)
                    {
                        pMail.ReceivedDateTime = p_asposeMailObj.ClientSubmitTime.ToLocalTime();
                    }
                    if (pMail.SentOn.Year == 1)
                    {
                        pMail.SentOn = p_asposeMailObj.DeliveryTime.ToLocalTime();
                    }
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

                // Set Body Content
                try
                {
                    // BodyFormat keeps the enum's numeric value. Only the body field that matches
                    // the type is filled, and the other two are left as they were.
                    pMail.BodyFormat = Convert.ToInt32(p_asposeMailObj.BodyType);
                    if (p_asposeMailObj.BodyType == BodyContentType.PlainText)
                    {
                        pMail.Body = p_asposeMailObj.Body;
                    }
                    if (p_asposeMailObj.BodyType == BodyContentType.Html)
                    {
                        pMail.HTMLBody = p_asposeMailObj.BodyHtml;
                    }
                    if (p_asposeMailObj.BodyType == BodyContentType.Rtf)
                    {
                        pMail.RTFBody = p_asposeMailObj.BodyRtf;
                    }
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

                // Set Mail Recipients.
                try
                {
                    // These are Outlook's display strings, not lists of parsed addresses.
                    pMail.To = p_asposeMailObj.DisplayTo;
                    pMail.CC = p_asposeMailObj.DisplayCc;
                    pMail.BCC = p_asposeMailObj.DisplayBcc;
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

                // Set Sender Address,Name and Type
                try
                {
                    pMail.SenderEmailAddress = p_asposeMailObj.SenderEmailAddress;
                    pMail.SenderName = p_asposeMailObj.SenderName;
                    pMail.SenderEmailType = p_asposeMailObj.SenderAddressType;
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

                // AttachmentCount counts the message's whole collection. The Attachments list
                // receives only the items whose processing reaches the Add call below.
                pMail.AttachmentCount = p_asposeMailObj.Attachments.Count;

                // Setting all Attachment level Properties.
                if (p_asposeMailObj.Attachments != null)
                {
                    // intAttachmentNo is the position used in each AttachmentID. It advances only
                    // after an attachment is added, so an item that throws earlier does not use up
                    // a number.
                    int intAttachmentNo = 0;
                    int intIndex = -1;
                    pMail.Attachments = new ArrayList();

                    ArrayList arrChildAttachments = new ArrayList();
                    MapiAttachmentCollection arrAttachments = p_asposeMailObj.Attachments;
                    Chilkat.Email mimeMail;
                    Mail objAttachToConvert = null;

                    foreach (var att in arrAttachments)
                    {
                        try
                        {
                            objAttachment = new Attachment();
                            try
                            {
                                // LongFileName is preferred, and the short FileName is used only
                                // when the long one is empty. DisplayName is copied only when it
                                // is non-empty.
                                if (!string.IsNullOrEmpty(att.LongFileName))
                                {
                                    objAttachment.FileName = att.LongFileName;
                                }
                                else if (!String.IsNullOrEmpty(att.FileName))
                                {
                                    objAttachment.FileName = att.FileName;
                                }
                                if (!string.IsNullOrEmpty(att.DisplayName))
                                    objAttachment.DisplayName = att.DisplayName;

                            }
                            catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }
                            try
                            {
                                // Aspose's extension is used when present. Otherwise it is derived
                                // from the chosen name, so "notes.final.msg" gives ".msg".
                                if (string.IsNullOrEmpty(att.Extension))
                                {
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
                                    }
                                }
                                else
                                    objAttachment.Extension = att.Extension;
                            }
                            catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

                            // Embedded messages are recognised by extension alone, compared in
                            // lower case, so ".EML" and ".Msg" also take this branch.
                            if (!string.IsNullOrEmpty(objAttachment.Extension)
                                     && (objAttachment.Extension.ToLower().Equals(".eml") || objAttachment.Extension.ToLower().Equals(".msg")))
                            {
                                try
                                {
                                    objAttachment.Hidden = true;
                                    objAttachment.IsEmbeded = true;

                                    objAttachment.FileNameLong = att.LongFileName;
                                    // The ID chains the reader, mailbox, folder and mail IDs of
                                    // m_objMail with the attachment position. A missing link in
                                    // that chain throws and is logged by the surrounding catch.
                                    objAttachment.Attachment_ID = new AttachmentID(m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                                                       m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                                       m_objMail.m_objMail_ID.m_objFolderID.m_strFolderID,
                                                                                       m_objMail.m_objMail_ID.m_strMailID, intAttachmentNo.ToString());

                                    // GetLeafFileName strips any folder parts, so a name such as
                                    // "sub\\a.msg" is written directly into the temp folder as
                                    // "a.msg".
                                    objAttachment.Attachment_Path = Path.Combine(p_strTempPath, GetLeafFileName(objAttachment.FileName));

                                    // The attachment is saved so that its size can be read from
                                    // disk. The length is cast to int.
                                    att.Save(objAttachment.Attachment_Path);
                                    objAttachment.FileSize = (int)(new FileInfo(objAttachment.Attachment_Path)).Length;
                                    // With ExcludeAll set, the embedded message is not parsed, and
                                    // only the name, ID, size and flags are kept.
                                    if (p_oAttachmentFilter != null && p_oAttachmentFilter.ExcludeAll)
                                        objAttachment.EmbeddedMessage = null;
                                    else
                                    {
                                        if (objAttachment.Extension.ToLower().Equals(".eml"))
                                        {
                                            // Nested .eml files are parsed with Chilkat from the
                                            // saved temp file, not with MailBee.
                                            mimeMail = new Chilkat.Email();
                                            objEmbededMail = new Mail();
                                            mimeMail.LoadEml(objAttachment.Attachment_Path);
                                            objEmbededMail.m_objMailID = new MailID(m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                                                    m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                                    m_objMail.m_objMail_ID.m_objFolderID.m_strFolderID,
                                                                                   Guid.NewGuid().ToString());
                                            // The out parameter supplies the Mail that becomes the
                                            // attachment's EmbeddedMessage. The Chilkat object is
                                            // disposed right after.
                                            this.GetEmbededMailPropertiesUsingChilkat(mimeMail, out objEmbededMail, null, p_strFolderPath, p_strTempPath);
                                            objAttachment.EmbeddedMessage = objEmbededMail;
                                            mimeMail.Dispose();
                                            mimeMail = null;
                                            objEmbededMail = null;
                                        }
                                        else if (objAttachment.Extension.ToLower().Equals(".msg"))
                                        {
                                            objAttachToConvert = null;
                                            try
                                            {
                                                // Nested .msg files recurse through the same Aspose
                                                // path, using the same temp folder and filter
                                                // options as the outer message.
                                                objAttachToConvert = new Mail();
                                                this.MailHeaderPropertyMapping_MSG(objAttachment.Attachment_Path, p_strFolderPath, p_strTempPath, p_oAttachmentFilter, ref objAttachToConvert);
                                                objAttachment.EmbeddedMessage = objAttachToConvert;
                                            }
                                            catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }
                                        }
                                    }
                                }
                                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }
                            }
                            else
                            {
                                bool IsAttachmentFilterEnabled = true;
                                // Ordinary attachments keep their bytes in memory through AsArray.
                                // They are also saved to the temp folder so that the size can be
                                // measured.
                                objAttachment.AsArray = att.BinaryData;

                                {
                                    objAttachment.FileNameLong = att.LongFileName;
                                    objAttachment.Attachment_ID = new AttachmentID(m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                                                            m_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                                            m_objMail.m_objMail_ID.m_objFolderID.m_strFolderID,
                                                                                            m_objMail.m_objMail_ID.m_strMailID, intAttachmentNo.ToString());
                                    objAttachment.Attachment_Path = Path.Combine(p_strTempPath, GetLeafFileName(objAttachment.FileName));
                                    att.Save(objAttachment.Attachment_Path);

                                    // Inline attachments are hidden and keep their content ID so
                                    // that they can be matched to references in the body. An
                                    // unlisted body type makes IsInlineAttachment throw, and the
                                    // per-attachment catch then logs it, so that attachment is not
                                    // added.
                                    if (IsInlineAttachment(att, p_asposeMailObj.BodyType))
                                    {
                                        objAttachment.Hidden = true;
                                        objAttachment.ContentID = att.GetPropertyString(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W);
                                    }
                                    objAttachment.FileSize = (int)(new FileInfo(objAttachment.Attachment_Path)).Length;
                                }
                            }
                            pMail.Attachments.Add(objAttachment);
                            intAttachmentNo = intAttachmentNo + 1;
                            // The temp copy is removed after each attachment, so the temp folder
                            // holds the file only while that attachment is being processed.
                            if (File.Exists(objAttachment.Attachment_Path))
                                File.Delete(objAttachment.Attachment_Path);
                        }
                        catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }
                    }
                }

                // Set Mail Related Headers.
                try
                {
                    // The message ID comes from the MAPI property first, with the raw "Message-ID"
                    // header used only when that property is empty.
                    pMail.InternetMessageID = p_asposeMailObj.InternetMessageId;
                    // In this method the IPM class is set to NOTE whatever the source message
                    // class is.
                    pMail.m_objIPMClassType = IPMClassType.NOTE;
                    pMail.TransportMessageHeader = p_asposeMailObj.TransportMessageHeaders;
                    if (string.IsNullOrEmpty(pMail.InternetMessageID))
                    {
                        pMail.InternetMessageID = Convert.ToString(p_asposeMailObj.Headers["Message-ID"]);
                    }
                }
                catch (Exception exp) { m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace); }

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(" setMailProperty " + exp.Message + "\n" + exp.StackTrace);
            }
        }

        #region Find Inline Attachment From MapiAttachment

        /// <summary>
        /// Decides by body type. Plain-text bodies never report inline attachments. RTF bodies
        /// report inline only when the attachment-method property equals 0x06. HTML bodies test a
        /// numeric property read as bit flags together with content-ID and string properties. Any
        /// other body type throws.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool IsInlineAttachment(MapiAttachment att, BodyContentType messageBodyType)
        {
            switch (messageBodyType)
            {
                case BodyContentType.PlainText:
                    {
                        return false;
                    }

                case BodyContentType.Html:
                    {
                        // For example, flags 5 (bits 1 and 4) with a content ID return true. Flags
                        // 4 with none of the ID properties fall through to false without the
                        // "inline" string test. Flags 2 go to the "inline" string test.
                        if (att.Properties.Contains(0x37140003L))
                        {
                            var flags = att.GetPropertyLong(0x37140003L);

                            if (flags != null && (
                                  (flags & 4) == 4 || (flags & 1) == 1))
                            {
                                if (att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                 || att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    return true;

                                if (att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                  || att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    return true;

                                if (att.Properties.Contains(0x3713001EL)
                                   || att.Properties.Contains(0x3713001FL))
                                    return true;

                            }
                            else if (att.Properties.Contains(0x3716001FL)
                              && att.GetPropertyString(0x3716001FL) == "inline"
                              || att.Properties.Contains(0x3716001EL)
                              && att.GetPropertyString(0x3716001EL) == "inline")
                                return true;

                        }
                        else if (att.Properties.Contains(0x3716001FL)
                            && att.GetPropertyString(0x3716001FL) == "inline"
                            || att.Properties.Contains(0x3716001EL)
                            && att.GetPropertyString(0x3716001EL) == "inline")
                            return true;

                        return false;
                    }
                case BodyContentType.Rtf:
                    {
                        // A missing attachment-method property counts as not inline.
                        if (att.Properties.Contains(MapiPropertyTag.PR_ATTACH_METHOD))
                        {
                            var attachMethod = att.GetPropertyLong(MapiPropertyTag.PR_ATTACH_METHOD);
                            return attachMethod == 0x06;
                        }
                        else
                            return false;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
        #endregion

        #region MailBee CreateMailFromFile
        /// <summary>
        /// Converts a MailBee message into the Mail structure.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CreateSysMailUsingMailBee(string p_strFolderPath, string p_strTempPath, AttachFilterOptions p_oAttachmentFilter, MailMessage f_objMail)
        {
            // Writes every result into the instance field m_objMail, not into a returned object.
            // It also disposes f_objMail at the end, so the caller's MailMessage cannot be used
            // after this call.
            string strTo = string.Empty;
            string strMail = string.Empty;
            System.Text.Encoding CodepageEncoding = null;
            Attachment objAttachment;
            ArrayList objAttachments;
            string strDate = string.Empty;
            bool IsAttachmentFilterEnabled;
            string fileWriteInto = string.Empty;

            try
            {
                m_objMail.m_strFolderPath = p_strFolderPath;
                m_objMail.Size = f_objMail.Size;
                strDate = f_objMail.Date.ToString();
                // When the Date header is missing, SentOn is taken from DateSent, then from
                // DateReceived, and GetSenderDate is consulted only if SentOn is still MinValue.
                // Creation, modification and received times then all copy SentOn, just as they all
                // copy Date in the else branch.
                if (f_objMail.Date == DateTime.MinValue)
                {
                    if (f_objMail.DateSent != DateTime.MinValue)
                        m_objMail.SentOn = f_objMail.DateSent;
                    else if (f_objMail.DateReceived != DateTime.MinValue)
                    {
                        m_objMail.SentOn = f_objMail.DateReceived;
                    }
                    if (m_objMail.SentOn == DateTime.MinValue)
                        m_objMail.SentOn = GetSenderDate(f_objMail);
                    m_objMail.CreationTime = m_objMail.SentOn;
                    m_objMail.LastModificationTime = m_objMail.SentOn;
                    m_objMail.ReceivedDateTime = m_objMail.SentOn;
                }
                else
                {
                    m_objMail.CreationTime = f_objMail.Date;
                    m_objMail.SentOn = f_objMail.Date;
                    m_objMail.LastModificationTime = f_objMail.Date;
                    m_objMail.ReceivedDateTime = f_objMail.Date;
                }
                // A null header or ID leaves the earlier value on m_objMail in place.
                if (f_objMail.RawHeader != null)
                    m_objMail.TransportMessageHeader = f_objMail.RawHeader;
                if (f_objMail.MessageID != null)
                    m_objMail.InternetMessageID = f_objMail.MessageID;
                // Each recipient contributes Email, or DisplayName when Email is empty. A
                // separator is added only when the index is not the last. For example, [a@x,
                // blank, b@y] gives "a@x, b@y".
                strTo = strMail = string.Empty;
                if (f_objMail.To != null)
                {
                    for (int index = 0; index < f_objMail.To.Count; index++)
                    {
                        if (!string.IsNullOrEmpty(f_objMail.To[index].Email))
                        {
                            strMail = f_objMail.To[index].Email;
                        }
                        else
                            strMail = f_objMail.To[index].DisplayName;
                        if (!string.IsNullOrEmpty(strMail))
                        {
                            strTo += strMail;
                            if (index + 1 < f_objMail.To.Count)
                                strTo += ", ";
                        }
                    }
                    m_objMail.To = strTo;
                }
                // CC follows the same rule as To: Email, falling back to DisplayName.
                strTo = strMail = string.Empty;
                if (f_objMail.Cc != null)
                {
                    for (int intCounter = 0; intCounter < f_objMail.Cc.Count; intCounter++)
                    {
                        strMail = f_objMail.Cc[intCounter].Email;
                        if (string.IsNullOrEmpty(strMail))
                            strMail = f_objMail.Cc[intCounter].DisplayName;
                        if (!string.IsNullOrEmpty(strMail))
                        {
                            strTo += strMail;
                            if (intCounter + 1 < f_objMail.Cc.Count)
                            {
                                strTo += ", ";
                            }
                        }
                    }
                    m_objMail.CC = strTo;
                }
                // BCC uses only Email, with no DisplayName fallback. An empty collection falls
                // back to a raw header lookup.
                strTo = strMail = string.Empty;
                if (f_objMail.Bcc != null)
                {
                    for (int intCounter = 0; intCounter < f_objMail.Bcc.Count; intCounter++)
                    {
                        strMail = f_objMail.Bcc[intCounter].Email;
                        if (!string.IsNullOrEmpty(strMail))
                        {
                            strTo += strMail;
                            if (intCounter + 1 < f_objMail.Bcc.Count)
                            {
                                strTo += ", ";
                            }
                        }
                    }
                    m_objMail.BCC = strTo;
                    if (f_objMail.Bcc.Count == 0)
                        m_objMail.BCC = f_objMail.Headers["Bcc "];
                }
                // Reply-To also uses Email only, so entries that have only a display name are
                // skipped.
                strTo = strMail = string.Empty;
                if (f_objMail.ReplyTo != null)
                {
                    for (int intCounter = 0; intCounter < f_objMail.ReplyTo.Count; intCounter++)
                    {
                        strMail = f_objMail.ReplyTo[intCounter].Email;
                        if (!string.IsNullOrEmpty(strMail))
                        {
                            strTo += strMail;
                            if (intCounter + 1 < f_objMail.ReplyTo.Count)
                            {
                                strTo += ", ";
                            }
                        }
                    }
                    m_objMail.ReplyTo = strTo;
                }
                m_objMail.Body = f_objMail.BodyPlainText;
                m_objMail.HTMLBody = f_objMail.BodyHtmlText;
                // The codepage comes from the declared charset. If GetEncoding rejects the name,
                // the charset is looked for in the HTML body and then in the raw EML file. If none
                // is found, the second GetEncoding throws, which is only logged, and
                // InternetCodepage stays unset.
                if (!string.IsNullOrEmpty(f_objMail.Charset))
                {
                    try
                    {
                        CodepageEncoding = System.Text.Encoding.GetEncoding(f_objMail.Charset);
                        m_objMail.InternetCodepage = CodepageEncoding.CodePage;
                    }
                    catch (Exception exp)
                    {
                        CodepageEncoding = null;
                        try
                        {
                            string strCharSet = getCharSet(m_objMail.HTMLBody);
                            if (string.IsNullOrEmpty(strCharSet))
                            {
                                // This path was recorded by MailHeaderPropertiesMapping before
                                // this method ran.
                                if (System.IO.File.Exists(m_objMail.m_strEMLFilePath))
                                {
                                    string strRawContent = System.IO.File.ReadAllText(m_objMail.m_strEMLFilePath);
                                    strCharSet = getCharSet(strRawContent);
                                    strCharSet = removeInvalidChar(strCharSet);

                                }

                            }
                            CodepageEncoding = System.Text.Encoding.GetEncoding(strCharSet);
                            if (CodepageEncoding != null)
                            {
                                m_objMail.InternetCodepage = CodepageEncoding.CodePage;
                            }
                        }
                        catch (Exception exp1)
                        {
                            m_objLogFile.Error(exp1.Message + "\n" + exp1.StackTrace);
                        }
                    }
                }
                // Without a From address, the sender fields keep their earlier values.
                if (f_objMail.From != null)
                {
                    m_objMail.SenderName = f_objMail.From.DisplayName;
                    m_objMail.SenderEmailAddress = f_objMail.From.Email;
                }
                m_objMail.Subject = f_objMail.Subject;
                try
                {
                    // Only the exact values "Low", "High" and "Normal" are mapped. Any other
                    // value, or a failed lookup, leaves Importance unchanged.
                    switch (f_objMail.Headers["Importance"])
                    {
                        case "Low": m_objMail.Importance = (int)MailImportance.olImportanceLow; break;
                        case "High": m_objMail.Importance = (int)MailImportance.olImportanceHigh; break;
                        case "Normal": m_objMail.Importance = (int)MailImportance.olImportanceNormal; break;
                    }
                }
                catch (Exception exp) { }
                try
                {
                    m_objMail.XMailer = f_objMail.Headers["X-Mailer"];
                }
                catch (Exception exp) { }
                objAttachment = null;
                objAttachments = new ArrayList();
                IsAttachmentFilterEnabled = false;
                // IsReadAttachMentData sets the ref flag from the filter options. The flag then
                // decides whether attachment bytes are read into AsArray and is passed on to
                // embedded message parsing.
                IsReadAttachMentData(null, ref IsAttachmentFilterEnabled, p_oAttachmentFilter);
                for (int intCounter = 0; intCounter < f_objMail.Attachments.Count; intCounter++)
                {
                    try
                    {
                        // IDs use the attachment's index within the MailBee collection, tagged
                        // "Attachment". Any failure while building the ID is ignored.
                        fileWriteInto = string.Empty;
                        objAttachment = new Attachment();
                        objAttachment.Attachment_ID = new AttachmentID();
                        objAttachment.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                        objAttachment.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                        objAttachment.Attachment_ID.m_strAttachmentID = MakeAttachmentID("Attachment", intCounter.ToString());
                    }
                    catch (Exception exp)
                    { }
                    MailBee.Mime.Attachment Mailattachment = f_objMail.Attachments[intCounter];
                    if (Mailattachment != null)
                    {
                        if (!Mailattachment.IsMessageInside)
                        {
                            objAttachment.AttachmentNo = intCounter;
                            objAttachment.FileName = Mailattachment.Filename;
                            objAttachment.ContentID = Mailattachment.ContentID;
                            objAttachment.FileSize = Mailattachment.Size;
                            objAttachment.DisplayName = objAttachment.FileName;
                            objAttachment.IsEmbeded = false;

                            // Inline parts stay in the list but are marked hidden.
                            if (Mailattachment.IsInline)
                            {
                                objAttachment.Hidden = true;
                            }
                            try
                            {
                                if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
                                else
                                    objAttachment.Extension = string.Empty;
                            }
                            catch (Exception exp)
                            {
                                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                            }
                            // With ExcludeSpecific set, the flag is worked out again for each
                            // attachment, so one attachment's result does not carry over to the
                            // next.
                            if (p_oAttachmentFilter != null && p_oAttachmentFilter.ExcludeSpecific)
                                IsReadAttachMentData(null, ref IsAttachmentFilterEnabled, p_oAttachmentFilter);

                            if (IsAttachmentFilterEnabled)
                            {
                                // Bytes are obtained by saving to the temp folder, reading the
                                // file back and deleting it. For example, "C:\\tmp\\" with "a.pdf"
                                // gives "C:\\tmp\\a.pdf", because trailing backslashes are trimmed
                                // before one is added. A leaf name of "." or ".." comes back
                                // empty, so nothing is saved.
                                string strLeafName = GetLeafFileName(Mailattachment.Filename);
                                if (!string.IsNullOrEmpty(strLeafName))
                                {
                                    fileWriteInto = p_strTempPath.TrimEnd(new char[] { '\\' }) + "\\" + strLeafName;
                                    Mailattachment.Save(fileWriteInto, false);
                                    objAttachment.AsArray = System.IO.File.ReadAllBytes(fileWriteInto);
                                    try
                                    {
                                        System.IO.File.Delete(fileWriteInto);
                                    }
                                    catch (Exception) { }
                                }
                            }

                            // This path joins the folder path and the name for recording only. It
                            // is not where the temp copy was written. For example, "Inbox" with
                            // "a.pdf" gives "Inbox\\a.pdf", and an empty name gives the folder
                            // path itself.
                            if (string.IsNullOrEmpty(objAttachment.FileName))
                                objAttachment.Attachment_Path = p_strFolderPath;
                            else
                                objAttachment.Attachment_Path = p_strFolderPath + "\\" + objAttachment.FileName;
                            {
                                objAttachments.Add(objAttachment);

                                #region Attachment found Event Notification
                                // Subscribers are notified after the attachment is added to the
                                // list.
                                if (eGetAttachment != null)
                                    eGetAttachment(objAttachment);
                                #endregion
                                objAttachment = null;
                            }
                        }
                        else
                        {
                            // An attached message is first saved raw to the temp folder, when its
                            // leaf name is non-empty, and then parsed from MailBee's encapsulated
                            // copy.
                            string fileName = Mailattachment.Filename;
                            fileWriteInto = string.Empty;
                            fileName = RemoveInvalidCharsFromFileName(fileName);
                            string strEmbeddedLeafName = GetLeafFileName(Mailattachment.Filename);
                            if (!string.IsNullOrEmpty(strEmbeddedLeafName))
                            {
                                fileWriteInto = p_strTempPath.TrimEnd(new char[] { '\\' }) + "\\" + strEmbeddedLeafName;
                                Mailattachment.Save(fileWriteInto, false);
                            }

                            try
                            {
                                MailMessage mssg = Mailattachment.GetEncapsulatedMessage();
                                // With no attachment name, the name is built from the subject. For
                                // example, the subject "Q3 report" gives "Q3 report.eml" before
                                // invalid characters are removed.
                                if (string.IsNullOrEmpty(fileName))
                                {
                                    if (!string.IsNullOrEmpty(mssg.Subject))
                                    {
                                        fileName = mssg.Subject + ".eml";
                                        fileName = RemoveInvalidCharsFromFileName(fileName);
                                    }
                                }

                                Mail objEmbededMail = null;

                                // The filter is checked for the ".eml" extension before the
                                // embedded message is parsed.
                                if (p_oAttachmentFilter != null && p_oAttachmentFilter.ExcludeSpecific)
                                    IsReadAttachMentData(".eml", ref IsAttachmentFilterEnabled, p_oAttachmentFilter);

                                // The attachment is added and the event raised only when
                                // GetEmbededMailProperties returns true. Otherwise this embedded
                                // message is left out of the list.
                                if (GetEmbededMailProperties(mssg, out objEmbededMail,
                                                           MakeAttachmentID("EmbededAttachment", intCounter.ToString()),
                                                            p_strFolderPath, p_strTempPath, m_objMail.m_objMailID, IsAttachmentFilterEnabled))
                                {
                                    try
                                    {
                                        objEmbededMail.Size = mssg.Size;
                                        objEmbededMail.Attachment_ID = new AttachmentID();
                                        objEmbededMail.Attachment_ID.m_objItemID = m_objMail.m_objMailID;
                                        objEmbededMail.Attachment_ID.m_objItemID.m_strGenericID = m_objMail.m_objMailID.m_strMailID;
                                        objEmbededMail.Attachment_ID.m_strAttachmentID = MakeAttachmentID("EmbededAttachment", intCounter.ToString());
                                    }
                                    catch (Exception exp)
                                    { }
                                    objEmbededMail.EmbededFileName = fileName;
                                    // The attachment record is derived from the embedded Mail. The
                                    // raw bytes saved earlier are then attached and the temp file
                                    // deleted.
                                    objAttachment = GetAttachmentInfoFromEmbededMail(ref objEmbededMail);
                                    if (!string.IsNullOrEmpty(fileWriteInto))
                                    {
                                        if (System.IO.File.Exists(fileWriteInto))
                                        {
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(fileWriteInto);
                                            try
                                            {
                                                System.IO.File.Delete(fileWriteInto);
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    objAttachment.EmbeddedMessage = objEmbededMail;
                                    objAttachments.Add(objAttachment);

                                    #region Atachment Found Event Notification
                                    if (eGetAttachment != null)
                                        eGetAttachment(objAttachment);
                                    #endregion
                                }
                            }
                            catch (Exception exp)
                            {
                                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
                            }

                        }
                    }
                    Mailattachment = null;
                }
                // The MD5 value is computed after the attachments and every field above have been
                // assigned, so new field mappings belong before this call.
                m_objMail.Attachments = objAttachments;
                m_objMail.MD5 = GetMD5Value(m_objMail);

                m_objMail.m_objIPMClassType = IPMClassType.NOTE;
                if (f_objMail != null)
                {
                    f_objMail.Dispose();
                    f_objMail = null;
                    objAttachments = null;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns only the file name part of an attachment name, without any folder parts.
        /// </summary>
        private static string GetLeafFileName(string p_strFileName)
        {
            // Null stays null. "." and ".." become empty so that callers checking IsNullOrEmpty
            // skip the save. For example, "..\\x\\a.pdf" gives "a.pdf".
            if (p_strFileName == null)
                return null;
            string strName = Path.GetFileName(p_strFileName);
            if (strName == "." || strName == "..")
                return string.Empty;
            return strName;
        }

        /// <summary>
        /// gets character set from HMTL Content
        /// </summary>
        /// <param name="p_strHtmlBody">String Data Content</param>
        /// <returns>Locates Charset and returns the character set </returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected string getCharSet(string p_strHtmlBody)
        {
            // Finds the first "charset=" ignoring case, skips one opening quote, and takes the run
            // of letters, digits and "-_.:" that follows. For example, charset='utf-8' gives
            // "utf-8". If a space or nothing follows, the result is an empty string.
            string strResult = string.Empty;
            string strCharsetString = "charset=";
            try
            {
                if (p_strHtmlBody != null)
                {
                    int intIndexOfStart = p_strHtmlBody.IndexOf(strCharsetString, StringComparison.OrdinalIgnoreCase);
                    int intIndexOfEnd = -1;
                    int intLengthOfString = 0;
                    if (intIndexOfStart != -1)
                    {
                        intIndexOfStart += strCharsetString.Length;

                        string strMain = p_strHtmlBody.Substring(intIndexOfStart);
                        if (strMain.StartsWith("\"") || strMain.StartsWith("'"))
                            intIndexOfStart++;
                        intIndexOfEnd = intIndexOfStart;
                        while (intIndexOfEnd < p_strHtmlBody.Length && (char.IsLetterOrDigit(p_strHtmlBody[intIndexOfEnd]) || "-_.:".IndexOf(p_strHtmlBody[intIndexOfEnd]) != -1))
                            intIndexOfEnd++;
                        if (intIndexOfEnd != -1 && intIndexOfEnd > intIndexOfStart)
                            intLengthOfString = intIndexOfEnd - intIndexOfStart;

                        if (intLengthOfString > 0)
                            strResult = p_strHtmlBody.Substring(intIndexOfStart, intLengthOfString);
                    }

                }
            }
            catch (Exception exp)
            {
                // Any exception is logged at Fatal level, and the empty result is returned.
                m_objLogFile.Fatal(exp.Message); m_objLogFile.Fatal(exp.StackTrace);
            }
            return strResult;
        }
        #endregion
    }
}
