/*
 * Converts a MailBee MIME message into the application's Mail item, copying addresses, bodies,
 * code page, sender and dates, then walking its attachments. Attachments that are themselves
 * messages are converted by a recursive call, and the resulting Mail is hung on an Attachment
 * entry of the outer item. The two converters differ in one step: GetEmbededMailProperties_ builds
 * the attachment list locally and stores it only after the loop, while GetEmbededMailProperties
 * stores the list on the item first and fills it in place. Every added attachment is also raised
 * through eGetAttachment, and failures are logged through m_objLogFile and reported as a false
 * return.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using MailBee;
using MailBee.Mime;
using TORTEZA.SysMessagingItems;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// This class handles the mail manipulation from communicator.
    /// </summary>
    public partial class MailManipulator
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the stack traces it writes to
        /// the log name it. It fills the Mail field by field and returns true only if every step up
        /// to storing the attachment list completes; an exception from any unguarded step is logged
        /// and gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetEmbededMailProperties_(MailBee.Mime.MailMessage p_objEmbededMail, out Mail p_objEmailItem, string p_strAttachmentID, string p_strFolderPath, ref ArrayList p_objAttachments, string p_strTempPath, MailID p_mailId, bool p_bReadData)
        {
            string strTemp = string.Empty;
            string strTemp1 = string.Empty;
            Encoding objEncoding = null;
            // Stays false unless the end of the try block is reached, so any unguarded exception
            // below turns into a false return.
            bool bReturn_ = false;
            // The out item is created before the try, so the caller always receives a non-null
            // Mail, possibly only partly filled when the method returns false.
            p_objEmailItem = new Mail();

            try
            {
                p_objEmailItem.Size = p_objEmbededMail.Size;
                p_objEmailItem.CreationTime = p_objEmbededMail.Date;
                p_objEmailItem.SentOn = p_objEmbededMail.Date;
                p_objEmailItem.LastModificationTime = p_objEmbededMail.Date;
                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.To != null)
                {
                    // Joins the non-empty addresses with ", ", adding the separator only when
                    // another entry follows: addresses "a@x" and "b@y" give "a@x, b@y". Entries
                    // with an empty Email are skipped.
                    for (int i = 0; i < p_objEmbededMail.To.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.To[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.To.Count)
                                strTemp += ", ";
                        }
                    }
                    // Assigned only when the collection exists; a null To leaves the Mail's
                    // default value in place. The same holds for Cc, Bcc and ReplyTo below.
                    p_objEmailItem.To = strTemp;
                }

                // The shared buffers are reset before each address list so the previous list's
                // text does not carry over.
                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.Cc != null)
                {
                    for (int i = 0; i < p_objEmbededMail.Cc.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.Cc[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.Cc.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.CC = strTemp;
                }

                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.Bcc != null)
                {
                    for (int i = 0; i < p_objEmbededMail.Bcc.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.Bcc[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.Bcc.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.BCC = strTemp;
                }

                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.ReplyTo != null)
                {
                    for (int i = 0; i < p_objEmbededMail.ReplyTo.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.ReplyTo[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.ReplyTo.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.ReplyTo = strTemp;
                }

                // Both body forms are copied as given, so either may be empty when the message has
                // only one of them.
                p_objEmailItem.Body = p_objEmbededMail.BodyPlainText;
                p_objEmailItem.HTMLBody = p_objEmbededMail.BodyHtmlText;

                // Resolves the charset name to a .NET encoding only to record its code page; for
                // example "utf-8" gives 65001.
                if (!string.IsNullOrEmpty(p_objEmbededMail.Charset))
                {
                    try
                    {
                        objEncoding = Encoding.GetEncoding(p_objEmbededMail.Charset);
                        p_objEmailItem.InternetCodepage = objEncoding.CodePage;
                    }
                    catch (Exception p_objException)
                    {
                        objEncoding = null;
                        m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                    }
                }
                // Sender fields are set only when a From address exists.
                if (p_objEmbededMail.From != null)
                {
                    p_objEmailItem.SenderName = p_objEmbededMail.From.DisplayName;
                    p_objEmailItem.SenderEmailAddress = p_objEmbededMail.From.Email;
                }

                p_objEmailItem.Subject = p_objEmbededMail.Subject;
                p_objEmailItem.ReceivedDateTime = p_objEmbededMail.DateReceived;

                Attachment objAttach = null;

                // Attachments collect here and are stored on the item only after the loop, so an
                // item whose conversion fails part way gets no attachment list at all.
                ArrayList objListOfAttachments = new ArrayList();

                // Each MIME attachment becomes one entry; its position i is used both in the
                // composed ID and as AttachmentNo.
                for (int i = 0; i < p_objEmbededMail.Attachments.Count; i++)
                {
                    try
                    {
                        // The ID nests the "Attachment" part with index i inside the caller's ID,
                        // so nested messages produce IDs that trace their path from the top-level
                        // mail. Errors while building it are swallowed.
                        objAttach = new Attachment();
                        objAttach.Attachment_ID = new AttachmentID();
                        objAttach.Attachment_ID.m_objItemID = p_mailId;
                        objAttach.Attachment_ID.m_objItemID.m_strGenericID = p_mailId.m_strMailID;
                        objAttach.Attachment_ID.m_strAttachmentID = MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("Attachment", i.ToString()));
                    }
                    
                    catch(Exception p_objException)
                    {
                    }

                    MailBee.Mime.Attachment objAttachment = p_objEmbededMail.Attachments[i];
                    if (objAttachment != null)
                    {
                        // Plain files are described directly here, while attachments that hold a
                        // whole message take the else branch and are converted recursively.
                        if (!objAttachment.IsMessageInside)
                        {
                            objAttach.AttachmentNo = i;
                            objAttach.FileName = objAttachment.Filename;
                            objAttach.ContentID = objAttachment.ContentID;
                            objAttach.FileSize = objAttachment.Size;

                            // The bytes are loaded only when p_bReadData is set; otherwise only
                            // the metadata is filled in.
                            if (p_bReadData)
                                objAttach.AsArray = objAttachment.GetData();

                            objAttach.DisplayName = objAttach.FileName;
                            objAttach.IsEmbeded = false;
                            objAttachment = null;

                            try
                            {
                                // Path.GetExtension can throw on characters a path may not
                                // contain, so the failure is logged and Extension is left unset
                                // instead of aborting the message.
                                objAttach.Extension = !string.IsNullOrEmpty(objAttach.FileName) ? Path.GetExtension(objAttach.FileName) : string.Empty;
                            }
                            catch (Exception p_objException)
                            {
                                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                            }
                            
                            // A file named "a.txt" under folder "C:\tmp" gets "C:\tmp\a.txt" after
                            // its name is cleaned, and an attachment with no name gets the folder
                            // path itself.
                            objAttach.Attachment_Path = string.IsNullOrEmpty(objAttach.FileName) ? p_strFolderPath : p_strFolderPath + "\\" + RemoveInvalidCharsFromFileName(objAttach.FileName);

                            objListOfAttachments.Add(objAttach);
                            // Subscribers hear of each attachment right after it is added to the
                            // list, so callbacks arrive in attachment order.
                            if(eGetAttachment != null)
                                eGetAttachment(objAttach);
                            objAttach = null;

                        }
                        else
                        {
                            // The inner message's file name comes from the attachment's own name,
                            // cleaned of characters a file name may not hold.
                            string strInnerFileName = objAttachment.Filename;

                            strInnerFileName = RemoveInvalidCharsFromFileName(strInnerFileName);
                            try
                            {
                                MailBee.Mime.MailMessage objEmail = objAttachment.GetEncapsulatedMessage();
                                // With no usable name, the inner message's subject plus ".eml" is
                                // used instead; when the subject is also empty, the name stays
                                // empty.
                                if (string.IsNullOrEmpty(strInnerFileName))
                                {
                                    //Strip the Subject
                                    if (string.IsNullOrEmpty(objEmail.Subject) == false)
                                    {
                                        strInnerFileName = objEmail.Subject + ".eml";
                                        strInnerFileName = RemoveInvalidCharsFromFileName(strInnerFileName);
                                    }
                                }
                                Mail objEmbeMessage = null;
                                // Converts the inner message with an ID nested under
                                // "EmbededAttachment" and index i. Its own attachments raise
                                // eGetAttachment inside this call, before the entry for the
                                // embedded message itself, and a false return drops the embedded
                                // message without any entry or callback.
                                if (GetEmbededMailProperties_(objEmail, out objEmbeMessage, MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("EmbededAttachment", i.ToString())), p_strFolderPath, ref objListOfAttachments, p_strTempPath,p_mailId,p_bReadData) == true)
                                {
                                    // The entry's size is set from the encapsulated message object
                                    // being converted.
                                    objEmbeMessage.Size = objEmail.Size;
                                    try
                                    {
                                        // The embedded Mail gets the same composed ID that the
                                        // recursive call used as its base, so its own attachments'
                                        // IDs extend this one.
                                        objEmbeMessage.Attachment_ID = new AttachmentID();
                                        objEmbeMessage.Attachment_ID.m_objItemID = p_mailId;
                                        objEmbeMessage.Attachment_ID.m_objItemID.m_strGenericID = p_mailId.m_strMailID;
                                        objEmbeMessage.Attachment_ID.m_strAttachmentID = MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("EmbededAttachment", i.ToString()));
                                    }
                                    catch (Exception p_objException)
                                    {

                                    }
                                    objEmbeMessage.EmbededFileName = strInnerFileName;
                                    // The entry for the embedded message is built from the
                                    // converted Mail, which carries EmbededFileName set just
                                    // above.
                                    objAttach = GetAttachmentInfoFromEmbededMail(ref objEmbeMessage);
                                    // The emptiness test reads the returned entry's FileName, but
                                    // the path appends the computed inner file name.
                                    objAttach.Attachment_Path = string.IsNullOrEmpty(objAttach.FileName) ? p_strFolderPath : p_strFolderPath + "\\" + strInnerFileName;
                                    objAttach.EmbeddedMessage = objEmbeMessage;

                                    // The entry keeps a reference to the converted Mail, so
                                    // callers reach the nested message and its attachments through
                                    // EmbeddedMessage.
                                    objListOfAttachments.Add(objAttach);
                                    if (eGetAttachment != null)
                                        eGetAttachment(objAttach);
                                }
                            }
                            catch (Exception p_objException)
                            {
                                // A failure while opening or converting one inner message is
                                // logged and skipped, and the loop goes on to the next attachment.
                                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                            }
                        }

                    }
                }

                // Reached only when every attachment has been handled, so the list is stored only
                // on a completed conversion.
                p_objEmailItem.Attachments = objListOfAttachments;
                bReturn_ = true;
            }
            catch (Exception p_objException)
            {
                // Any failure outside the guarded steps ends the conversion here, leaving the
                // fields set so far on the out item and returning false.
                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
            }
            return bReturn_;
        }
        /// <summary>Move the embeded mail properties into the actual mail item</summary>
        /// <param name="p_objEmbededMail">MailBee represntation of an embedded email</param>
        /// <param name="p_objEmailItem">Actual email representation</param>
        /// <param name="p_strAttachmentID">AttachmentID string representation</param>
        /// <param name="p_strFolderPath">Folder Path where the attachments will be stored</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetEmbededMailProperties(MailBee.Mime.MailMessage p_objEmbededMail, out Mail p_objEmailItem, string p_strAttachmentID, string p_strFolderPath, string p_strTempPath, MailID p_mailId, bool p_bReadData)
        {
            string strTemp = string.Empty;
            string strTemp1 = string.Empty;
            Encoding objEncoding = null;
            // As in the other converter, this becomes true only when the try block finishes.
            bool bReturn_ = false;

            // Created before the try so the out parameter is assigned on every path.
            p_objEmailItem = new Mail();
            try
            {
                p_objEmailItem.Size = p_objEmbededMail.Size;
                p_objEmailItem.CreationTime = p_objEmbededMail.Date;
                p_objEmailItem.SentOn = p_objEmbededMail.Date;
                p_objEmailItem.LastModificationTime = p_objEmbededMail.Date;
                strTemp = strTemp1 = string.Empty;
                // Same address joining as above: non-empty entries joined by ", ", with the field
                // left untouched when the collection is null.
                if (p_objEmbededMail.To != null)
                {
                    for (int i = 0; i < p_objEmbededMail.To.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.To[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.To.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.To = strTemp;
                }

                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.Cc != null)
                {
                    for (int i = 0; i < p_objEmbededMail.Cc.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.Cc[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.Cc.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.CC = strTemp;
                }

                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.Bcc != null)
                {
                    for (int i = 0; i < p_objEmbededMail.Bcc.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.Bcc[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.Bcc.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.BCC = strTemp;
                }

                strTemp = strTemp1 = string.Empty;
                if (p_objEmbededMail.ReplyTo != null)
                {
                    for (int i = 0; i < p_objEmbededMail.ReplyTo.Count; i++)
                    {
                        strTemp1 = p_objEmbededMail.ReplyTo[i].Email;
                        if (!string.IsNullOrEmpty(strTemp1))
                        {
                            strTemp += strTemp1;
                            if (i + 1 < p_objEmbededMail.ReplyTo.Count)
                                strTemp += ", ";
                        }
                    }
                    p_objEmailItem.ReplyTo = strTemp;
                }

                p_objEmailItem.Body = p_objEmbededMail.BodyPlainText;
                p_objEmailItem.HTMLBody = p_objEmbededMail.BodyHtmlText;

                // A charset that .NET cannot resolve is logged and leaves InternetCodepage at its
                // default.
                if (!string.IsNullOrEmpty(p_objEmbededMail.Charset))
                {
                    try
                    {
                        objEncoding = Encoding.GetEncoding(p_objEmbededMail.Charset);
                        p_objEmailItem.InternetCodepage = objEncoding.CodePage;
                    }
                    catch (Exception p_objException)
                    {
                        objEncoding = null;
                        m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                    }
                }
                if (p_objEmbededMail.From != null)
                {
                    p_objEmailItem.SenderName = p_objEmbededMail.From.DisplayName;
                    p_objEmailItem.SenderEmailAddress = p_objEmbededMail.From.Email;
                }

                p_objEmailItem.Subject = p_objEmbededMail.Subject;
                p_objEmailItem.ReceivedDateTime = p_objEmbededMail.DateReceived;

                Attachment objAttach = null;

                // Unlike the other converter, the list is placed on the item before the loop, so
                // attachments added before a failure remain on the returned item.
                p_objEmailItem.Attachments = new ArrayList();
                for (int i = 0; i < p_objEmbededMail.Attachments.Count; i++)
                {
                    try
                    {
                        // The ID nests "Attachment" and index i under the caller's ID; errors here
                        // are swallowed.
                        objAttach = new Attachment();
                        objAttach.Attachment_ID = new AttachmentID();
                        objAttach.Attachment_ID.m_objItemID = p_mailId;
                        objAttach.Attachment_ID.m_objItemID.m_strGenericID = p_mailId.m_strMailID;
                        objAttach.Attachment_ID.m_strAttachmentID = MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("Attachment", i.ToString()));
                    }

                    catch (Exception p_objException)
                    {
                    }


                    MailBee.Mime.Attachment objAttachment = p_objEmbededMail.Attachments[i];
                    if (objAttachment != null)
                    {
                        if (!objAttachment.IsMessageInside)
                        {
                            objAttach.AttachmentNo = i;
                            objAttach.FileName = objAttachment.Filename;
                            objAttach.ContentID = objAttachment.ContentID;
                            objAttach.FileSize = objAttachment.Size;

                            // Attachment bytes are read only when p_bReadData is set.
                            if (p_bReadData)
                                objAttach.AsArray = objAttachment.GetData();

                            objAttach.DisplayName = objAttach.FileName;
                            objAttach.IsEmbeded = false;
                            objAttachment = null;

                            try
                            {
                                objAttach.Extension = !string.IsNullOrEmpty(objAttach.FileName) ? Path.GetExtension(objAttach.FileName) : string.Empty;
                            }
                            catch (Exception p_objException)
                            {
                                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                            }

                            // The path is the folder alone for a nameless attachment, otherwise
                            // the folder plus the cleaned file name.
                            objAttach.Attachment_Path = string.IsNullOrEmpty(objAttach.FileName) ? p_strFolderPath : p_strFolderPath + "\\" + RemoveInvalidCharsFromFileName(objAttach.FileName);

                            // Added to the item's own list and then announced through
                            // eGetAttachment.
                            p_objEmailItem.Attachments.Add(objAttach);
                            if (eGetAttachment != null)
                                eGetAttachment(objAttach);
                            objAttach = null;

                        }
                        else
                        {
                            string strInnerFileName = objAttachment.Filename;

                            strInnerFileName = RemoveInvalidCharsFromFileName(strInnerFileName);
                            try
                            {
                                MailBee.Mime.MailMessage objEmail = objAttachment.GetEncapsulatedMessage();
                                // Falls back to the subject plus ".eml" when the attachment has no
                                // usable name.
                                if (string.IsNullOrEmpty(strInnerFileName))
                                {
                                    //Strip the Subject
                                    if (string.IsNullOrEmpty(objEmail.Subject) == false)
                                    {
                                        strInnerFileName = objEmail.Subject + ".eml";
                                        strInnerFileName = RemoveInvalidCharsFromFileName(strInnerFileName);
                                    }
                                }
                                Mail objEmbeMessage = null;
                                // This converter recurses into itself, so every nesting level
                                // stores its attachments on its own item before its loop.
                                if (GetEmbededMailProperties(objEmail, out objEmbeMessage, MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("EmbededAttachment", i.ToString())), p_strFolderPath, p_strTempPath, p_mailId, p_bReadData) == true)
                                {
                                    objEmbeMessage.Size = objEmail.Size;
                                    try
                                    {
                                        objEmbeMessage.Attachment_ID = new AttachmentID();
                                        objEmbeMessage.Attachment_ID.m_objItemID = p_mailId;
                                        objEmbeMessage.Attachment_ID.m_objItemID.m_strGenericID = p_mailId.m_strMailID;
                                        objEmbeMessage.Attachment_ID.m_strAttachmentID = MakeAttachmentID(p_strAttachmentID, MakeAttachmentID("EmbededAttachment", i.ToString()));
                                    }
                                    catch (Exception p_objException)
                                    {

                                    }
                                    objEmbeMessage.EmbededFileName = strInnerFileName;
                                    objAttach = GetAttachmentInfoFromEmbededMail(ref objEmbeMessage);
                                    // The path uses the computed inner name whenever the returned
                                    // entry has a FileName.
                                    objAttach.Attachment_Path = string.IsNullOrEmpty(objAttach.FileName) ? p_strFolderPath : p_strFolderPath + "\\" + strInnerFileName;
                                    objAttach.EmbeddedMessage = objEmbeMessage;

                                    // Inner attachments have already been announced during the
                                    // recursive call, so this entry's callback follows theirs.
                                    p_objEmailItem.Attachments.Add(objAttach);
                                    if (eGetAttachment != null)
                                        eGetAttachment(objAttach);
                                }
                            }
                            catch (Exception p_objException)
                            {
                                // One failing inner message is logged and skipped without ending
                                // the loop.
                                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
                            }
                        }

                    }
                }

                // Marks success only after all attachments were walked.
                bReturn_ = true;
            }
            catch (Exception p_objException)
            {
                // Logged failures return false, with the item holding whatever fields and
                // attachments were set before the exception.
                m_objLogFile.Error(p_objException.Message + "\n" + p_objException.StackTrace);
            }
            return bReturn_;
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports with a space, keeping
        /// the name's length. For example, on Windows "a/b?.txt" becomes "a b .txt".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string removeInvalidChar(string fileName)
        {
            try
            {
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                // A null or empty name returns null rather than an empty string.
                if (string.IsNullOrEmpty(fileName))
                    return null;
                foreach (char item in invalidFileNameChars)
                {
                    // Each pass replaces every occurrence of one invalid character, so the loop
                    // covers all of them regardless of position.
                    fileName = fileName.Replace(item, ' ');

                }
                return fileName;
            }
            catch (Exception p_objException)
            {
                // Any exception is logged at Fatal level, message then stack trace, and the caller
                // gets null as it would for an empty name.
                m_objLogFile.Fatal(p_objException.Message);
                m_objLogFile.Fatal(p_objException.StackTrace);
                return null;
            }
        }

    }
}
