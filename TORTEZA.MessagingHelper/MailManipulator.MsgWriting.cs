/*
 * Builds an Outlook .msg file from an in-memory mail item by filling an Aspose MailMessage and
 * saving it through MapiMessage. convertEmailItemToMsg copies the date, internet headers, body,
 * attachments, recipients, sender and subject in that order. Headers pass through
 * addDictValuesToMsgHeader, which filters dictionary entries and appends them to the message.
 * Attachment bytes and nested mail items are first written as files in the folder of the output
 * path, with nested mails converted by recursive calls that pass a non-zero recursion flag. The
 * paths of these files go into the shared m_tempPathAttachment list, and the outermost call
 * deletes every listed file once it has finished.
 */
using System;
using System.Collections;
using System.IO;
using TORTEZA.SysMessagingItems;
//EmailHelper Libraries
using System.Collections.Generic;
//End of EmailHelper Libraries
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        /// <summary>
        /// Convert given EmailItem(msg) to Msg file
        /// </summary>
        /// <param name="p_emailItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool convertEmailItemToMsg(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string p_msgFilePath, string p_tempFolderPath, int isRecursive = 0)
        {
            // Stays false unless the MAPI message is built and saved without an exception, so any
            // failure that reaches the outer catch makes the method return false.
            bool blnRetVal = false;
            Hashtable htUniqueAttkNames = new Hashtable();
            string bodyText = null;
            string charSet = string.Empty;
            String strOriBodyText = "";
            // The library objects are declared outside the try so that the finally block can
            // dispose them whether the conversion succeeded or threw.
            Aspose.Email.Mail.MailMessage createMSG = null;
            Aspose.Email.Outlook.MapiMessage writeMsg = null;
            Aspose.Email.Mail.Attachment attchment = null;
            Aspose.Email.Mail.MailAddress fromAddress = null;
            try
            {
                createMSG = new Aspose.Email.Mail.MailMessage();

                #region Adding the date to MailMessage

                // Adding the date to MailMessage
                if (p_emailItem.SentOn != DateTime.MinValue)
                {
                    // SpecifyKind only tags the value as local time and does not shift it. SentOn
                    // is preferred, and ReceivedDateTime is used only when SentOn is unset. When
                    // both equal DateTime.MinValue, Date keeps the library's default.
                    createMSG.Date = DateTime.SpecifyKind(p_emailItem.SentOn, DateTimeKind.Local);
                }
                else
                {
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                    {
                        createMSG.Date = DateTime.SpecifyKind(p_emailItem.ReceivedDateTime, DateTimeKind.Local);
                    }
                }
                #endregion

                #region "Adding the Email Header"
                //Addding the Email Header
                if (!string.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                {
                    // Passing false keeps any Content-Type from the parsed transport header out of
                    // the .msg headers, since the flag exists only for EML output.
                    Boolean blnAddContentTypeToHeader = false;
                    // The out argument replaces the item's header dictionary with the one parsed
                    // from the raw transport header, so the caller's item sees the new dictionary
                    // after the call returns.
                    getInternetHeaderProps(p_emailItem.TransportMessageHeader, out p_emailItem.m_dictInternetHeaderProps, blnAddContentTypeToHeader);
                    addDictValuesToMsgHeader(p_emailItem.m_dictInternetHeaderProps, ref createMSG, blnAddContentTypeToHeader);
                }
                else if (p_emailItem.m_dictInternetHeaderProps != null && p_emailItem.m_dictInternetHeaderProps.Count > 0)
                {
                    // With no raw transport header, an already populated dictionary on the item
                    // supplies the headers instead.
                    addDictValuesToMsgHeader(p_emailItem.m_dictInternetHeaderProps, ref createMSG, false);
                }
                // This guarantees a dictionary exists so that the Message-ID check and insert
                // below cannot hit a null reference.
                if (p_emailItem.m_dictInternetHeaderProps == null)
                    p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();
                string msgID = "Message-ID";
                // When the headers carry no Message-ID, one is synthesised from InternetMessageID,
                // or from an empty string if that is blank. With an empty value,
                // addDictValuesToMsgHeader assigns MessageId directly instead of adding a header
                // line.
                if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(msgID))
                {
                    Dictionary<string, ArrayList> newDict = new Dictionary<string, ArrayList>();
                    ArrayList arr = new ArrayList();
                    if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
                        arr.Add(p_emailItem.InternetMessageID);
                    else
                    {
                        arr.Add("");
                    }
                    // A one-entry dictionary is used so that addDictValuesToMsgHeader handles only
                    // the Message-ID and does not re-add the other headers.
                    newDict.Add(msgID, arr);
                    addDictValuesToMsgHeader(newDict, ref createMSG, false);
                    // The same list is stored back on the item, so the item's dictionary now
                    // contains Message-ID too.
                    p_emailItem.m_dictInternetHeaderProps.Add(msgID, arr);
                }
                #endregion

                #region //Adding the HTML Body
                //Adding the HTML Body

                if (!string.IsNullOrEmpty(p_emailItem.HTMLBody))
                {
                    // An HTML string body wins over the byte, RTF and plain bodies. Its charset,
                    // taken from getCharSet, is applied as BodyEncoding near the end when it is
                    // not empty.
                    charSet = getCharSet(p_emailItem.HTMLBody);
                    bodyText = p_emailItem.HTMLBody;
                }
                else if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                {
                    var utf8 = new System.Text.UTF8Encoding();
                    // This UTF-8 decode serves only to let getCharSet inspect the markup for a
                    // declared charset. The real decode happens below with the chosen encoding.
                    String sTheResultOfTranslation = utf8.GetString(p_emailItem.ByteArrHtmlBody);
                    charSet = getCharSet(sTheResultOfTranslation);
                    System.Text.Encoding htmlEncoding = null;
                    // A known internet code page (anything but -1) takes precedence over the
                    // charset found in the markup. A charset containing "unicode", or a blank one,
                    // falls back to UTF-8. Example: code page 1252 decodes the bytes as
                    // Windows-1252 whatever the markup declares.
                    if (p_emailItem.InternetCodepage != -1)
                        htmlEncoding = System.Text.Encoding.GetEncoding(p_emailItem.InternetCodepage);
                    else if (charSet.Contains("unicode") || charSet.Trim() == "")
                        htmlEncoding = System.Text.Encoding.GetEncoding("utf-8");
                    else
                    {
                        // An unrecognised charset name makes GetEncoding throw. The outer catch
                        // then logs the error and the method returns false.
                        htmlEncoding = System.Text.Encoding.GetEncoding(charSet);
                        createMSG.BodyEncoding = htmlEncoding;
                    }
                    bodyText = htmlEncoding.GetString(p_emailItem.ByteArrHtmlBody);
                }
                else if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                {
                    // RTF Body
                    try
                    {
                        // ProgramSettings supplies the image file-name pattern and image format
                        // that the image adapter uses for pictures embedded in the RTF.
                        ProgramSettings settingsItems = new ProgramSettings();
                        Itenso.Rtf.Converter.Image.RtfVisualImageAdapter imageAdapter =
                            new Itenso.Rtf.Converter.Image.RtfVisualImageAdapter(
                            settingsItems.ImageFileNamePattern,
                            settingsItems.ImageFormat
                            );

                        // The RTF goes through three steps: ParseRtf produces a group tree,
                        // InterpretRtf turns it into a document, and ConvertHtml renders HTML.
                        Itenso.Rtf.IRtfGroup rtfGroup = null;
                        if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                            rtfGroup = ParseRtf(p_emailItem.RTFBody);
                        Itenso.Rtf.IRtfDocument rtfDocument = InterpretRtf(rtfGroup,
                                     imageAdapter);
                        strOriBodyText = ConvertHtml(rtfDocument,
                                     imageAdapter);
                    }
                    catch (Exception e)
                    {
                    }
                    // When the RTF-to-HTML path threw or produced nothing, a RichTextBox extracts
                    // plain text into strOriBodyText, which later becomes the plain Body.
                    // Otherwise the HTML result goes to bodyText and is used as the HTML body.
                    if (!string.IsNullOrEmpty(p_emailItem.RTFBody) && string.IsNullOrEmpty(strOriBodyText))
                    {
                        using (RichTextBox rtbTest = new RichTextBox())
                        {
                            rtbTest.Rtf = p_emailItem.RTFBody;
                            if (!string.IsNullOrEmpty(rtbTest.Text))
                                strOriBodyText = rtbTest.Text;
                        }
                    }
                    else
                        bodyText = strOriBodyText;
                }
                #endregion

                #region "Adding the Attachments:"
                //Adding the Attachments:
                try
                {
                    // These working names are shared across loop iterations. Extension and file
                    // name are reset from each attachment at the top of the loop.
                    string strExt, strFileName, extractedFilePath, strNewFileName, strTmpDumpFile;
                    bool isConversionSuccessful = false;
                    if (p_emailItem.Attachments != null && p_emailItem.Attachments.Count > 0)
                    {
                        strExt = strFileName = extractedFilePath = strNewFileName = strTmpDumpFile = string.Empty;
                        isConversionSuccessful = false;

                        foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_emailItem.Attachments)
                        {
                            // Null entries in the attachment list are skipped without logging.
                            if (attachment == null)
                                continue;
                            strExt = attachment.Extension;
                            strFileName = attachment.FileName;
                            // The outer try per attachment logs and moves to the next attachment,
                            // so one bad attachment does not stop the others or the save.
                            try
                            {
                                try
                                {
                                    string strUniqueName = string.Empty;
                                    if (string.IsNullOrEmpty(strExt) && !string.IsNullOrEmpty(attachment.Attachment_Path))
                                    {
                                        // This strExt fallback from Attachment_Path affects only
                                        // the file written to disk. The GUID name below is built
                                        // from Extension, FileName or DisplayName.
                                        strExt = Path.GetExtension(attachment.Attachment_Path);
                                    }
                                    if (!string.IsNullOrEmpty(attachment.Extension))
                                    {
                                        // The file name on disk is a fresh GUID plus the extension
                                        // found, so attachments that share a name do not collide.
                                        // Example: Extension ".pdf" gives "<guid>.pdf", and the
                                        // extension is then stripped to leave strFileName equal to
                                        // "<guid>".
                                        strUniqueName = Guid.NewGuid().ToString() + attachment.Extension;
                                    }
                                    else if (!string.IsNullOrEmpty(Path.GetExtension(attachment.FileName)))
                                    {
                                        strUniqueName = Guid.NewGuid().ToString() + Path.GetExtension(attachment.FileName);
                                    }
                                    // DisplayName is consulted only when neither Extension nor
                                    // FileName gave an extension. With no extension anywhere,
                                    // strUniqueName stays empty and strFileName later becomes
                                    // "Untitled".
                                    if (string.IsNullOrEmpty(strUniqueName))
                                    {
                                        if (!string.IsNullOrEmpty(attachment.Extension))
                                        {
                                            strUniqueName = Guid.NewGuid().ToString() + attachment.Extension;
                                        }
                                        else if (!string.IsNullOrEmpty(Path.GetExtension(attachment.DisplayName)))
                                        {
                                            strUniqueName = Guid.NewGuid().ToString() + Path.GetExtension(attachment.DisplayName);
                                        }
                                    }
                                    strUniqueName = removeInvalidChar(strUniqueName);
                                    if (strUniqueName.Contains("."))
                                        strFileName = strUniqueName.Substring(0, strUniqueName.LastIndexOf("."));
                                    else
                                        strFileName = strUniqueName;

                                }
                                catch (Exception exc)
                                {
                                    try
                                    {
                                        // If building the GUID name threw, the attachment's own
                                        // FileName without its last extension is used instead. A
                                        // failure here too leaves the value assigned from FileName
                                        // above.
                                        strFileName = attachment.FileName.Substring(0, attachment.FileName.LastIndexOf('.'));
                                    }
                                    catch (Exception ee)
                                    {
                                    }
                                }

                                if (attachment.IsEmbeded == true)
                                {
                                    // Only an embedded object whose runtime type name is
                                    // TORTEZA.SysMessagingItems.Mail, compared case-insensitively,
                                    // is converted as a mail. Any other embedded object is written
                                    // out as raw bytes in the else branch.
                                    if (attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                    {
                                        int fileNameIterator = 1;
                                        // Extracted files go into the same folder as the output
                                        // .msg, and an embedded mail with no extension defaults to
                                        // ".eml".
                                        strTmpDumpFile = Path.GetDirectoryName(p_msgFilePath);
                                        if (strExt == "")
                                        {
                                            strExt = ".eml";
                                        }
                                        if (string.IsNullOrEmpty(strFileName))
                                            strFileName = "Untitled";
                                        extractedFilePath = strTmpDumpFile + "\\" + strFileName + strExt;
                                        //This is mainly to check for file exists and if exists then append char(1..n) to the file name and then store.
                                        while (File.Exists(extractedFilePath))
                                        {
                                            extractedFilePath = strTmpDumpFile + "\\" + strFileName + fileNameIterator + strExt;
                                            fileNameIterator++;
                                        }
                                        TORTEZA.SysMessagingItems.Mail objEmbeddedMessage = ((TORTEZA.SysMessagingItems.Mail)(attachment.EmbeddedMessage));

                                        // Only a ".msg" extension gives a nested .msg file. Every
                                        // other extension goes through convertEmailItemToEml. Both
                                        // calls pass 1, so the nested call records its output for
                                        // deletion and leaves cleanup to this outermost call.
                                        if (strExt == ".msg")
                                        {
                                            isConversionSuccessful = convertEmailItemToMsg(ref objEmbeddedMessage, extractedFilePath, p_tempFolderPath, 1);
                                        }
                                        else
                                        {
                                            isConversionSuccessful = convertEmailItemToEml(ref objEmbeddedMessage, extractedFilePath, p_tempFolderPath, 1);
                                        }

                                        // A failed nested conversion means nothing is attached for
                                        // this item, and the loop continues.
                                        if (isConversionSuccessful)
                                        {
                                            // A hidden attachment with a Content-ID is attached
                                            // inline with that ContentId, so cid: references in
                                            // the HTML body can resolve to it. Every other
                                            // attachment is added as a regular, non-inline
                                            // attachment.
                                            if (attachment.Hidden && attachment.ContentID != "")
                                            {
                                                attchment = new Aspose.Email.Mail.Attachment(extractedFilePath);

                                                // The visible name comes from the original FileName,
                                                // with strExt appended only when FileName does not
                                                // already end with it. Example: "report" with ".msg"
                                                // gives "report.msg", while "report.msg" stays
                                                // unchanged. An empty FileName gives DisplayName
                                                // plus strExt.
                                                attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                if (string.IsNullOrEmpty(attachment.FileName))
                                                {
                                                    attchment.Name = attachment.DisplayName + strExt;
                                                }
                                                attchment.ContentId = attachment.ContentID;
                                                attchment.ContentDisposition.FileName = extractedFilePath;
                                                attchment.ContentDisposition.Inline = true;
                                                attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                attchment.ContentDisposition.Size = attachment.FileSize;

                                                createMSG.Attachments.Add(attchment);
                                                // The extracted file is recorded so that the
                                                // outermost call deletes it from the output folder
                                                // after the .msg has been saved.
                                                m_tempPathAttachment.Add(extractedFilePath);
                                            }
                                            else
                                            {
                                                attchment = new Aspose.Email.Mail.Attachment(extractedFilePath);
                                                attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                if (string.IsNullOrEmpty(attachment.FileName))
                                                {
                                                    attchment.Name = attachment.DisplayName + strExt;
                                                }
                                                attchment.ContentDisposition.FileName = extractedFilePath;
                                                attchment.ContentDisposition.Inline = false;
                                                attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                attchment.ContentDisposition.Size = attachment.FileSize;

                                                createMSG.Attachments.Add(attchment);
                                                m_tempPathAttachment.Add(extractedFilePath);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // An embedded attachment that is not a mail item is
                                            // attached only when it has raw bytes, which are
                                            // written to disk unchanged. With no bytes, nothing is
                                            // attached and nothing is logged.
                                            if (attachment.AsArray != null)
                                            {
                                                int fileNameIterator = 1;
                                                strTmpDumpFile = Path.GetDirectoryName(p_msgFilePath);
                                                if (strExt == "")
                                                {
                                                    strExt = ".eml";
                                                }
                                                // Unlike the mail branch, this name is passed
                                                // through removeInvalidChar again before it is used
                                                // as a path.
                                                strFileName = removeInvalidChar(strFileName);
                                                if (string.IsNullOrEmpty(strFileName))
                                                    strFileName = "Untitled";
                                                extractedFilePath = strTmpDumpFile + "\\" + strFileName + strExt;
                                                //This is mainly to check for file exists and if exists then append char(1..n) to the file name and then store.
                                                while (File.Exists(extractedFilePath))
                                                {
                                                    extractedFilePath = strTmpDumpFile + "\\" + strFileName + fileNameIterator + strExt;
                                                    fileNameIterator++;
                                                }

                                                strNewFileName = extractedFilePath;
                                                File.WriteAllBytes(strNewFileName, attachment.AsArray);
                                                if (attachment.Hidden && attachment.ContentID != "")
                                                {
                                                    attchment = new Aspose.Email.Mail.Attachment(strNewFileName);

                                                    attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                    if (string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        attchment.Name = attachment.DisplayName + strExt;
                                                    }
                                                    attchment.ContentId = attachment.ContentID;
                                                    attchment.ContentDisposition.FileName = strNewFileName;
                                                    attchment.ContentDisposition.Inline = true;
                                                    attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    attchment.ContentDisposition.Size = attachment.FileSize;
                                                    createMSG.Attachments.Add(attchment);
                                                    m_tempPathAttachment.Add(strNewFileName);
                                                }
                                                else
                                                {
                                                    attchment = new Aspose.Email.Mail.Attachment(strNewFileName);
                                                    attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                    if (string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        attchment.Name = attachment.DisplayName + strExt;
                                                    }
                                                    attchment.ContentDisposition.FileName = strNewFileName;
                                                    attchment.ContentDisposition.Inline = false;
                                                    attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                    attchment.ContentDisposition.Size = attachment.FileSize;
                                                    createMSG.Attachments.Add(attchment);
                                                    m_tempPathAttachment.Add(strNewFileName);
                                                }
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            // The failure is logged and this attachment is
                                            // dropped, while the other attachments and the message
                                            // itself are still processed.
                                            m_objLogFile.Error(exc.Message + "\n" + exc.StackTrace);
                                        }

                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // A plain attachment is attached only when it has bytes.
                                        // No default extension is supplied here, so a file with no
                                        // extension is written as just its name.
                                        if (attachment.AsArray != null)
                                        {
                                            int fileNameIterator = 1;
                                            strTmpDumpFile = Path.GetDirectoryName(p_msgFilePath);
                                            strFileName = removeInvalidChar(strFileName);
                                            if (string.IsNullOrEmpty(strFileName))
                                                strFileName = "Untitled";
                                            extractedFilePath = strTmpDumpFile + "\\" + strFileName + strExt;
                                            //This is mainly to check for file exists and if exists then append char(1..n) to the file name and then store.
                                            while (File.Exists(extractedFilePath))
                                            {
                                                extractedFilePath = strTmpDumpFile + "\\" + strFileName + fileNameIterator + strExt;
                                                fileNameIterator++;
                                            }

                                            strNewFileName = extractedFilePath;
                                            // WriteAllBytes creates the file, which the collision
                                            // loop above ensured was not already present, and the
                                            // Aspose attachment is then built from that path.
                                            File.WriteAllBytes(strNewFileName, attachment.AsArray);
                                            if (attachment.Hidden && attachment.ContentID != "")
                                            {
                                                attchment = new Aspose.Email.Mail.Attachment(strNewFileName);

                                                attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                if (string.IsNullOrEmpty(attachment.FileName))
                                                {
                                                    attchment.Name = attachment.DisplayName + strExt;
                                                }
                                                attchment.ContentId = attachment.ContentID;
                                                attchment.ContentDisposition.FileName = strNewFileName;
                                                attchment.ContentDisposition.Inline = true;
                                                attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                attchment.ContentDisposition.Size = attachment.FileSize;
                                                createMSG.Attachments.Add(attchment);
                                                m_tempPathAttachment.Add(strNewFileName);
                                            }
                                            else
                                            {
                                                attchment = new Aspose.Email.Mail.Attachment(strNewFileName);
                                                attchment.Name = attachment.FileName + (Path.GetExtension(attachment.FileName) == strExt ? "" : strExt);
                                                if (string.IsNullOrEmpty(attachment.FileName))
                                                {
                                                    attchment.Name = attachment.DisplayName + strExt;
                                                }
                                                attchment.ContentDisposition.FileName = strNewFileName;
                                                attchment.ContentDisposition.Inline = false;
                                                attchment.ContentDisposition.CreationDate = attachment.CreationTime;
                                                attchment.ContentDisposition.Size = attachment.FileSize;
                                                createMSG.Attachments.Add(attchment);
                                                m_tempPathAttachment.Add(strNewFileName);
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        // Errors here are logged, and only this attachment is
                                        // lost.
                                        m_objLogFile.Error(exc.Message + "\n" + exc.StackTrace);
                                    }

                                }
                            }
                            catch (Exception exAttachment)
                            {
                                m_objLogFile.Error(exAttachment.Message + "\n" + exAttachment.StackTrace);
                            }
                        }
                    }
                }
                catch (Exception exe)
                {
                    // This catch covers failures outside the per-attachment handlers, so the
                    // message is still built with whatever attachments were added before the
                    // error.
                    m_objLogFile.Error(exe.Message + "\n" + exe.StackTrace);
                }
                #endregion
                //Setting BCC [Support for Multiple BCC]
                Aspose.Email.Mail.MailAddress mailAdd = null;
                if (!string.IsNullOrEmpty(p_emailItem.BCC))
                {
                    if (p_emailItem.BCC.Contains(";"))
                    {
                        String[] recipientsBCCs = p_emailItem.BCC.Split(';');
                        foreach (string strRecipient in recipientsBCCs)
                        {
                            if (!string.IsNullOrEmpty(strRecipient))
                            {
                                if (strRecipient.Contains("@"))
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress(strRecipient, strRecipient, true);
                                }
                                else
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress("", strRecipient, true);
                                }
                                createMSG.Bcc.Add(mailAdd);
                            }
                        }
                    }
                    else
                        createMSG.Bcc.Add(p_emailItem.BCC);
                    mailAdd = null;
                }

                //Setting CC [Support for Multiple CC]
                if (!string.IsNullOrEmpty(p_emailItem.CC))
                {
                    // CC follows the same splitting rules as BCC.
                    if (p_emailItem.CC.Contains(";"))
                    {
                        String[] recipientsCCs = p_emailItem.CC.Split(';');
                        foreach (string strRecipient in recipientsCCs)
                        {
                            if (!string.IsNullOrEmpty(strRecipient))
                            {
                                if (strRecipient.Contains("@"))
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress(strRecipient, strRecipient, true);
                                }
                                else
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress("", strRecipient, true);
                                }
                                createMSG.CC.Add(mailAdd);
                            }
                        }
                    }
                    else
                        createMSG.CC.Add(p_emailItem.CC);
                    mailAdd = null;
                }

                //Setting TO [Support for Multiple TO]
                if (!string.IsNullOrEmpty(p_emailItem.To))
                {
                    // To follows the same splitting rules as BCC and CC.
                    if (p_emailItem.To.Contains(";"))
                    {
                        String[] recipientsTOs = p_emailItem.To.Split(';');
                        foreach (string strRecipient in recipientsTOs)
                        {
                            if (!string.IsNullOrEmpty(strRecipient))
                            {
                                if (strRecipient.Contains("@"))
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress(strRecipient, strRecipient, true);
                                }
                                else
                                {
                                    mailAdd = new Aspose.Email.Mail.MailAddress("", strRecipient, true);
                                }
                                createMSG.To.Add(mailAdd);
                            }
                        }
                    }
                    else
                        createMSG.To.Add(p_emailItem.To);
                    mailAdd = null;
                }

                #region //Setting Email FROM Address
                // A sender address containing "@" is used as the From address, paired with
                // SenderName when that is not empty. Without such an address, a non-null
                // SenderName alone is passed to the two-argument MailAddress constructor. When
                // neither applies, From is left unset.
                if (!string.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_emailItem.SenderEmailAddress.Contains("@"))
                {
                    if (p_emailItem.SenderName != "" && p_emailItem.SenderEmailAddress != "")
                    {
                        fromAddress = new Aspose.Email.Mail.MailAddress(p_emailItem.SenderEmailAddress, p_emailItem.SenderName);
                    }
                    else
                        fromAddress = new Aspose.Email.Mail.MailAddress(p_emailItem.SenderEmailAddress);
                }
                else
                {
                    if (p_emailItem.SenderName != null)
                    {
                        fromAddress = new Aspose.Email.Mail.MailAddress(p_emailItem.SenderName, true);
                    }
                }
                if (fromAddress != null)
                {
                    createMSG.From = fromAddress;
                }
                #endregion
                // Setting Subject
                if (!string.IsNullOrEmpty(p_emailItem.Subject))
                    createMSG.Subject = p_emailItem.Subject;
                #region "Text Body"
                // The body is chosen in priority order: the HTML from the string, bytes or RTF,
                // then the plain Body, then the text extracted by RichTextBox, then BodyPrefix.
                // Only the first of these that is not empty is used.
                if (!string.IsNullOrEmpty(bodyText))
                {
                    createMSG.HtmlBody = bodyText;
                    createMSG.IsBodyHtml = true;
                }
                else if (!string.IsNullOrEmpty(p_emailItem.Body))
                {
                    createMSG.Body = p_emailItem.Body;
                }
                else if (!string.IsNullOrEmpty(strOriBodyText))
                {
                    createMSG.Body = strOriBodyText;
                }
                else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                {
                    createMSG.Body = p_emailItem.BodyPrefix;
                }
                // A non-empty charset found in HTML always overrides any encoding set earlier. As
                // above, an unknown name throws, and the outer catch turns that into a false
                // return.
                if (charSet != "")
                {
                    createMSG.BodyEncoding = System.Text.Encoding.GetEncoding(charSet);
                }
                #endregion
                // The Aspose MailMessage is converted to MAPI form, which is what Save needs to
                // write the Outlook .msg format.
                writeMsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(createMSG);
                if (writeMsg != null)
                {
                    // Clearing the unsent flag stops the saved .msg from being treated as an
                    // unsent draft when it is opened.
                    writeMsg.SetMessageFlags(writeMsg.Flags & ~Aspose.Email.Outlook.MapiMessageFlags.MSGFLAG_UNSENT);
                    writeMsg.Save(p_msgFilePath);
                    // A nested call records its own output file, because that file is only an
                    // intermediate attachment for the parent message.
                    if (isRecursive != 0)
                        m_tempPathAttachment.Add(p_msgFilePath);
                    blnRetVal = true;
                }
                else
                    blnRetVal = false;


            }
            catch (Exception exe)
            {
                m_objLogFile.Error(exe.Message + "\n" + exe.StackTrace);
            }
            finally
            {
                // The finally block disposes the library objects whether the method succeeded or
                // threw. It holds only the attachment object created last.
                if (createMSG != null) { createMSG.Dispose(); createMSG = null; }
                if (writeMsg != null) { writeMsg.Dispose(); writeMsg = null; }
                if (attchment != null) { attchment.Dispose(); attchment = null; }
                // Only the outermost call deletes the temporary files, including those recorded by
                // nested calls. Nested calls therefore leave their files in place until the parent
                // has attached them and saved. A failed delete is ignored, so one locked file does
                // not stop the rest.
                if (isRecursive == 0)
                {
                    if (m_tempPathAttachment != null)
                    {
                        foreach (string strFilePath in m_tempPathAttachment)
                        {
                            try
                            {
                                File.Delete(strFilePath);
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// Add Dictionary values(InternetHeaderProps) to Email Message Header
        /// </summary>
        /// <param name="p_dictInternetHeadProps"></param>
        /// <param name="f_createMSG"></param>
        /// addContenTypeToHeader - only for EML saving 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addDictValuesToMsgHeader(Dictionary<String, ArrayList> p_dictInternetHeadProps, ref Aspose.Email.Mail.MailMessage f_createMSG, Boolean p_bAddContenTypeToHeader)
        {
            // The method returns false without adding anything when there is no message or when
            // its headers render as an empty string.
            if (f_createMSG == null || string.IsNullOrEmpty(f_createMSG.Headers.ToString()))
                return false;
            Boolean blnOk = false;
            // These visible fields are set elsewhere from the item's own properties, so copies
            // from the dictionary are skipped. The match is case-sensitive against exactly these
            // spellings.
            ArrayList objVisiableHeaderList = new ArrayList() { "To", "From", "Cc", "Subject", "BCc" };
            try
            {
                string strFinalMap = f_createMSG.Headers.ToString(); //strFinalMap; 
                if (p_dictInternetHeadProps != null && p_dictInternetHeadProps.Count > 0)
                {
                    foreach (KeyValuePair<string, ArrayList> ph in p_dictInternetHeadProps)
                    {
                        // Content-Type is copied only when the caller asks for it, which is the
                        // EML case. A key is also skipped when its value list is null or empty.
                        if ((!p_bAddContenTypeToHeader && ph.Key.CompareTo("Content-Type") == 0) || objVisiableHeaderList.Contains(ph.Key))
                            continue;
                        if (ph.Value == null || ph.Value.Count == 0)
                            continue;
                        // Every value in the list is added as a separate header line under the
                        // same key. Example: "Received" with ["r1","r2"] adds two Received
                        // headers.
                        if (!string.IsNullOrEmpty((string)ph.Value[0]))
                        {
                            f_createMSG.Headers.Add_(ph.Key, (string)ph.Value[0]);
                            if (ph.Value.Count > 1)
                            {
                                for (int index = 1; index < ph.Value.Count; index++)
                                    f_createMSG.Headers.Add_(ph.Key, (string)ph.Value[index]);
                            }
                        }
                        else
                        {
                            // An empty first value for Message-ID is assigned straight to
                            // MessageId, while empty values for any other key are dropped. Either
                            // way, the key still counts toward the result.
                            if (ph.Key == "Message-ID")
                            {
                                f_createMSG.MessageId = (string)ph.Value[0];
                            }
                        }
                        // The result becomes true once any key gets past the skips, even if it
                        // added no header line.
                        blnOk = true;
                    }
                }
            }
            catch (Exception e)
            {
            }
            // Exceptions are swallowed, so the caller receives whatever result was reached before
            // the failure.
            return blnOk;
        }
    }
}
