/*
 * Writes the program's own mail item out as an EML file and adds a helper that turns an EML file
 * into a Unicode MSG file. The main conversion copies the date, internet headers, Message-ID,
 * body, attachments, recipients, sender, subject and priority onto a Chilkat email and saves it. A
 * second overload does the same work through MailBee when asked, or hands off to the Chilkat
 * version. Embedded mail items are converted recursively into sibling files, which are then
 * attached. The instance list m_tempPathAttachment collects those files, and only the outermost
 * Chilkat call deletes them once its own save is done.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Net.Mail;
using System.Text;
using System.Diagnostics;
using Chilkat;
using TORTEZA.SysMessagingItems;
using log4net;
using Itenso.Rtf;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Parser;
using Itenso.Rtf.Support;
using Itenso.Rtf.Converter;
using Encoding = System.Text.Encoding;
using Itenso.Rtf.Converter.Image;
using Itenso.Rtf.Converter.Html;
using System.Drawing;
using MailBee.Mime;
using Aspose.Email.Outlook;
using Aspose.Email.Mail;
using LoadOptions = Aspose.Email.Outlook.LoadOptions;
using System.Runtime.CompilerServices;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        /// <summary>
        /// To convert Email type to EML
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool convertEmailItemToEml(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath, int isRecursive = 0)
        {
            // Chilkat conversion: builds one Chilkat.Email from the item and saves it to
            // p_emlFilePath, returning true only when SaveEml succeeds; any exception is logged
            // and yields false. A nonzero isRecursive marks a nested call for an embedded message
            // and keeps the shared temporary files alive for the caller.
            bool p_bStatus = false;
            // Created before the try so that the finally block can always dispose it, whether the
            // conversion succeeds or fails.
            Chilkat.Email p_objCKEmail = new Chilkat.Email();
            Hashtable hTable = new Hashtable();

            String strHTMLBody = null;
            String strConvertedHTML = String.Empty;
            // Stays empty unless a charset is read from an HTML body; the Charset region near the
            // end only applies it when it is non-empty.
            String strCharset = "";
            // Header name used by the Priority region, which writes a text level such as "High"
            // under it.
            string strPriority = "X-Priority";

            try
            {
                // DateTime.MinValue means the item has no date. SentOn wins, and ReceivedDateTime
                // is used only when SentOn is unset; with neither set, no date is assigned here.
                if (p_emailItem.SentOn != DateTime.MinValue)
                {
                    p_objCKEmail.LocalDate = p_emailItem.SentOn;
                }
                else
                {
                    if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                        p_objCKEmail.LocalDate = p_emailItem.ReceivedDateTime;
                }

                #region - Internet Headers

                // A raw transport header string takes precedence: it is parsed into the item's
                // header dictionary and every entry is copied onto the email.
                if (!string.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                {
                    bool bFromAddinBtn = false;
                    // The out argument replaces the item's m_dictInternetHeaderProps, so any
                    // dictionary the caller had filled is discarded on this path.
                    getInternetHeaderProps(p_emailItem.TransportMessageHeader, out p_emailItem.m_dictInternetHeaderProps,bFromAddinBtn);
                    addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref p_objCKEmail,bFromAddinBtn);

                }
                else if (p_emailItem.m_dictInternetHeaderProps != null && p_emailItem.m_dictInternetHeaderProps.Count > 0)
                {
                    // With no raw header text, a header dictionary the item already carries is
                    // copied onto the email instead.
                    addDictValuesToEmlHeader(p_emailItem.m_dictInternetHeaderProps, ref p_objCKEmail, false);
                }
                #endregion

                #region - Message-Id

                // Both header branches can leave the dictionary null, and the ContainsKey test
                // below needs an instance.
                if (null == p_emailItem.m_dictInternetHeaderProps)
                    p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();

                string strMessageId = "Message-ID";
                // A Message-ID header is added only when the header dictionary lacks that exact
                // key; ContainsKey is case-sensitive with the default comparer.
                if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(strMessageId))
                {
                    Dictionary<string, ArrayList> dicAddExtraHeader = new Dictionary<string, ArrayList>();
                    ArrayList values = new ArrayList();
                    if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
                        values.Add(p_emailItem.InternetMessageID);
                    else
                    {
                        // Without an InternetMessageID, an empty string is still written as the
                        // Message-ID value, so the key is always present afterwards.
                        values.Add("");
                    }
                    dicAddExtraHeader.Add(strMessageId, values);
                    addDictValuesToEmlHeader(dicAddExtraHeader, ref p_objCKEmail, false);
                    // The same value list is recorded in the item's dictionary, so a later
                    // conversion of this item skips this block.
                    p_emailItem.m_dictInternetHeaderProps.Add(strMessageId, values);
                }
                #endregion

                #region - Html Body and Charset
                // Three body sources are tried in order: raw HTML bytes, the HTMLBody string, then
                // RTF converted to HTML or plain text.
                if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                {
                    // This first UTF-8 decode only gives getCharSet some text to search; the bytes
                    // are decoded again below with the chosen encoding.
                    strHTMLBody = (new System.Text.UTF8Encoding()).GetString(p_emailItem.ByteArrHtmlBody);

                    strCharset = getCharSet(strHTMLBody);
                    Encoding objEncoding = null;
                    // Encoding choice: an explicit InternetCodepage (anything but -1) wins; a
                    // charset naming unicode, or no charset at all, falls back to UTF-8; otherwise
                    // the named charset is used and also set on the email. For example, codepage
                    // -1 with charset "iso-8859-1" decodes with that charset.
                    if (p_emailItem.InternetCodepage != -1)
                        objEncoding = Encoding.GetEncoding(p_emailItem.InternetCodepage);
                    else if (strCharset.Contains("unicode") || strCharset.Trim() == "")
                        objEncoding = Encoding.GetEncoding("utf-8");
                    else
                    {
                        // Encoding.GetEncoding throws for a name it does not know, which ends the
                        // whole conversion in the outer catch with a false result.
                        objEncoding = Encoding.GetEncoding(strCharset);
                        p_objCKEmail.Charset = strCharset;
                    }

                    strHTMLBody = objEncoding.GetString(p_emailItem.ByteArrHtmlBody);
                }
                else if (!string.IsNullOrEmpty(p_emailItem.HTMLBody))
                {
                    // The HTMLBody string is used as it stands; its charset is only recorded for
                    // the Charset region further down.
                    strCharset = getCharSet(p_emailItem.HTMLBody);
                    strHTMLBody = p_emailItem.HTMLBody;
                }
                else if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                {
                    // RTF conversion: Itenso parses, interprets and converts the RTF to HTML. Any
                    // failure in these steps is swallowed, which leaves strConvertedHTML empty for
                    // the plain-text fallback below.
                    try
                    {
                        ProgramSettings settings = new ProgramSettings();
                        // The image adapter settings come from a fresh ProgramSettings and are
                        // handed both to interpretation and to HTML conversion.
                        var rtfVisualImageAdapter = new RtfVisualImageAdapter(settings.ImageFileNamePattern,
                                                                              settings.ImageFormat);

                        IRtfGroup rtfGroup = null;
                        if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                            rtfGroup = ParseRtf(p_emailItem.RTFBody);

                        IRtfDocument resultDocument = InterpretRtf(rtfGroup, rtfVisualImageAdapter);

                        strConvertedHTML = ConvertHtml(resultDocument, rtfVisualImageAdapter);

                        if (!string.IsNullOrEmpty(strConvertedHTML))
                        {
                            // The converted HTML is written back onto the item, so the caller's
                            // Mail (passed by ref) ends up with an HTMLBody.
                            p_emailItem.HTMLBody = strConvertedHTML;
                        }
                        else
                        {
                            // When Itenso yields nothing, Aspose loads the RTF into a MAPI message
                            // and reads back its HTML body.
                            Aspose.Email.Outlook.MapiMessage msg = new Aspose.Email.Outlook.MapiMessage();
                            msg.SetBodyContent(p_emailItem.RTFBody, Aspose.Email.Outlook.BodyContentType.Rtf);
                            strConvertedHTML = msg.BodyHtml;
                            p_emailItem.HTMLBody = strConvertedHTML;
                            // Dispose is skipped if an earlier line in this block throws; control
                            // then goes to the empty catch.
                            msg.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    // If both HTML conversions left nothing, a WinForms RichTextBox extracts the
                    // plain text of the RTF. That text goes into strConvertedHTML but not
                    // strHTMLBody, so it can only become a plain-text body.
                    if (!string.IsNullOrEmpty(p_emailItem.RTFBody) && string.IsNullOrEmpty(strConvertedHTML))
                    {
                        using (RichTextBox RTFBodyContent = new RichTextBox())
                        {
                            RTFBodyContent.Rtf = p_emailItem.RTFBody;
                            if (!string.IsNullOrEmpty(RTFBodyContent.Text))
                                strConvertedHTML = RTFBodyContent.Text;
                        }
                    }
                    else
                        strHTMLBody = strConvertedHTML;
                }
                #endregion

                #region - Attachment

                // The attachment loop runs before the body is added, so that content-ID
                // substitutions for inline images are already in the HTML when it is attached.
                if (p_emailItem.Attachments != null &&
                    p_emailItem.Attachments.Count > 0)
                {
                    string strExtn = string.Empty;
                    string strName = string.Empty;
                    string strFilePath = string.Empty;
                    string p_strContent = string.Empty;
                    // Holds the result of the nested conversion of the current embedded message.
                    bool p_bStatusEmbeddedMsg = false;
                    // The three counters feed only the debug log after the loop: inline images,
                    // attachments added, and attachments skipped.
                    int MessageCount = 0;
                    int TotalAttCount = 0;
                    int CountAttachmentNotAdded = 0;
                    // The list is shared instance state: nested calls add their generated files to
                    // it, and the outermost call deletes them in its finally block.
                    if (m_tempPathAttachment == null)
                        m_tempPathAttachment = new List<string>();

                    m_objLogFile.Debug("Total Attachment Count =>" + p_emailItem.Attachments.Count.ToString());

                    // Each attachment is handled in its own try, so one failure is logged and the
                    // loop moves on; null entries are skipped.
                    foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_emailItem.Attachments)
                    {
                        if (attachment != null)
                        {
                            try
                            {
                                // The extension property is read separately from the file name; it
                                // decides both the embedded-message format and the name of the
                                // generated file.
                                strExtn = attachment.Extension;
                                try
                                {
                                    // A base name is derived from FileName, falling back to
                                    // DisplayName, with invalid characters removed and the last
                                    // extension cut off. For example, "Q3.report.msg" becomes
                                    // "Q3.report".
                                    string strEmailName = attachment.FileName;
                                    if (string.IsNullOrEmpty(strEmailName))
                                    {
                                        strEmailName = attachment.DisplayName;
                                    }
                                    strEmailName = removeInvalidChar(strEmailName);
                                    if (strEmailName.Contains("."))
                                        strName = strEmailName.Substring(0, strEmailName.LastIndexOf("."));
                                    else
                                        strName = strEmailName;
                                }
                                catch (Exception ex)
                                {
                                    // Fallback when the first attempt throws: cut the raw FileName
                                    // at its last dot. If this also fails, strName keeps whatever
                                    // value it held before, since it is declared outside the loop.
                                    try
                                    {
                                        strName = attachment.FileName.Substring(0, attachment.FileName.LastIndexOf('.'));
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }

                                // Embedded attachments split two ways: a program Mail object is
                                // converted to its own file, and anything else is attached from
                                // its bytes or from a file on disk.
                                if (attachment.IsEmbeded)
                                {
                                    // The type is matched on its lower-cased full type name rather
                                    // than with a type check.
                                    if (attachment.EmbeddedMessage != null && attachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                    {
                                        int fileNameIterator = 1;
                                        // The generated file goes in the same folder as the output
                                        // EML.
                                        string filePath = Path.GetDirectoryName(p_emlFilePath);
                                        // With no extension the embedded message is written as
                                        // EML. Any extension other than ".msg" also goes through
                                        // EML conversion, but the file keeps that extension in its
                                        // name.
                                        if (strExtn == "")
                                        {
                                            strExtn = ".eml";
                                        }
                                        if (string.IsNullOrEmpty(strName))
                                            strName = "Untitled";
                                        strFilePath = filePath + "\\" + strName + strExtn;
                                        // Avoids overwriting existing files by adding a counter
                                        // before the extension. For example, if "Untitled.eml"
                                        // exists, "Untitled1.eml" is tried, then "Untitled2.eml",
                                        // and so on.
                                        while (File.Exists(strFilePath))
                                        {
                                            strFilePath = filePath + "\\" + strName + fileNameIterator++ + strExtn;
                                        }

                                        TORTEZA.SysMessagingItems.Mail objEmailFile = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;
                                        // The comparison is exact and case-sensitive, so ".MSG"
                                        // takes the EML route.
                                        if (strExtn == ".msg")
                                        {
                                            // The nested call passes 1, so it leaves the shared
                                            // temporary files in place; this file itself is
                                            // deleted only by the outermost call.
                                            p_bStatusEmbeddedMsg = convertEmailItemToMsg(ref objEmailFile, strFilePath, p_tempFolderPath, 1);
                                        }
                                        else
                                        {
                                            // Recursion through this same method with isRecursive
                                            // 1. Deeply nested messages each produce their own
                                            // file in the output folder.
                                            p_bStatusEmbeddedMsg = convertEmailItemToEml(ref objEmailFile, strFilePath, p_tempFolderPath, 1);
                                        }

                                        // The generated file is attached only if the nested
                                        // conversion reported success. It is then queued for
                                        // deletion, since it exists only to be embedded.
                                        if (p_bStatusEmbeddedMsg == true)
                                        {
                                            p_objCKEmail.AddFileAttachment(strFilePath);
                                            m_tempPathAttachment.Add(strFilePath);
                                            TotalAttCount++;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // For non-Mail embedded items, in-memory bytes are
                                            // preferred over a path on disk.
                                            if (attachment.AsArray != null)
                                            {
                                                string strAttExtension = GetFileExtension(removeInvalidChar(attachment.FileName));
                                                // A name without an extension gets ".eml". This
                                                // changes attachment.FileName on the caller's
                                                // object, not only the attached name.
                                                if (string.IsNullOrEmpty(strAttExtension))
                                                {
                                                    strAttExtension = ".eml";
                                                    attachment.FileName = attachment.FileName + strAttExtension;
                                                }

                                                p_objCKEmail.AddDataAttachment(removeInvalidChar(attachment.FileName), attachment.AsArray);
                                            }
                                            else
                                            {
                                                // Without bytes, the file at Attachment_Path is read
                                                // if it exists. If the cleaned name has no
                                                // extension, the attachment's Extension property is
                                                // added to it.
                                                if (File.Exists(attachment.Attachment_Path))
                                                {
                                                    string strFileExtension = Path.GetExtension(removeInvalidChar(attachment.FileName));
                                                    if (string.IsNullOrEmpty(strFileExtension))
                                                        p_objCKEmail.AddDataAttachment(removeInvalidChar(attachment.FileName) + attachment.Extension, File.ReadAllBytes(attachment.Attachment_Path));
                                                    else
                                                        p_objCKEmail.AddDataAttachment(removeInvalidChar(attachment.FileName), File.ReadAllBytes(attachment.Attachment_Path));
                                                    TotalAttCount++;
                                                }
                                                else
                                                {
                                                    // Neither bytes nor a readable file: the item is
                                                    // left out, its names and the type of any embedded
                                                    // object are logged, and it is counted as not added.
                                                    m_objLogFile.Debug("################### Attachment Object Got Skipped in EML");
                                                    if (!string.IsNullOrEmpty(attachment.FileName))
                                                    {
                                                        m_objLogFile.Debug("File Name =>" + attachment.FileName);
                                                    }
                                                    else
                                                        m_objLogFile.Debug("File Name Not Present !!!!!!!!!!!");


                                                    if (!string.IsNullOrEmpty(attachment.DisplayName))
                                                    {
                                                        m_objLogFile.Debug("Display Name =>" + attachment.DisplayName);
                                                    }
                                                    else
                                                        m_objLogFile.Debug("Display Name Not Present !!!!!!!!!!!");


                                                    if (attachment.EmbeddedMessage != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(attachment.EmbeddedMessage.GetType().ToString()))
                                                        {
                                                            m_objLogFile.Debug("This item is currently not supported for Export");
                                                            m_objLogFile.Debug("Item type =>" + attachment.EmbeddedMessage.GetType().ToString());
                                                        }
                                                    }
                                                    CountAttachmentNotAdded++;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
                                        }
                                    }
                                }
                                else if (attachment.Hidden)
                                {
                                    // Chilkat returns the content ID it gave the related part.
                                    // Replacing the item's original ContentID with it in the HTML
                                    // keeps cid references pointing at the image.
                                    string contentid = p_objCKEmail.AddRelatedData(removeInvalidChar(attachment.FileName), attachment.AsArray);
                                    // The replacement is plain text substitution over the whole
                                    // HTML string, so every occurrence of the old ID is changed.
                                    if (!string.IsNullOrEmpty(strHTMLBody) && !string.IsNullOrEmpty(attachment.ContentID))
                                        strHTMLBody = strHTMLBody.Replace(attachment.ContentID, contentid);
                                    MessageCount++;
                                }
                                else
                                {
                                    // Ordinary attachment: if the file name has no extension, the
                                    // separate Extension property is added to it, so "invoice"
                                    // with ".pdf" is attached as "invoice.pdf".
                                    string strFileExtension = Path.GetExtension(attachment.FileName);
                                    // Path.GetExtension is applied to the raw name here, while the
                                    // added name is cleaned with removeInvalidChar.
                                    if (string.IsNullOrEmpty(strFileExtension))
                                    {
                                        p_objCKEmail.AddDataAttachment(removeInvalidChar(attachment.FileName) + attachment.Extension, attachment.AsArray);
                                        TotalAttCount++;
                                    }
                                    else
                                    {
                                        p_objCKEmail.AddDataAttachment(removeInvalidChar(attachment.FileName), attachment.AsArray);
                                        TotalAttCount++;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
                            }
                        }
                    }
                    // Summary counts for this message only; each call has its own counters.
                    m_objLogFile.Debug("XXXXXX Attachment in Eml NOT added XXXXXXX  => " + CountAttachmentNotAdded);
                    m_objLogFile.Debug("!!!!!!!! Attachment in Eml ADDED !!!!!!!!!  =>  " + TotalAttCount);
                    m_objLogFile.Debug("###########Inline body Image attachment   =>  " + MessageCount.ToString());
                }

                #endregion

                #region - Body Content
                // Body precedence: HTML as an alternative body, then the plain Body, then the
                // plain text taken from RTF, then BodyPrefix. Only the first non-empty one is
                // used.
                if (!string.IsNullOrEmpty(strHTMLBody))
                {
                    p_objCKEmail.AddHtmlAlternativeBody(strHTMLBody);
                }
                else if (!string.IsNullOrEmpty(p_emailItem.Body))
                {
                    p_objCKEmail.Body = p_emailItem.Body;
                }
                else if (!string.IsNullOrEmpty(strConvertedHTML))
                {
                    p_objCKEmail.Body = strConvertedHTML;
                }
                else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                {
                    p_objCKEmail.Body = p_emailItem.BodyPrefix;
                }
                #endregion

                #region - Charset
                // Any charset found earlier is set on the message again here. This also covers the
                // HTMLBody branch, which does not set it itself.
                if (!string.IsNullOrEmpty(strCharset))
                    p_objCKEmail.Charset = strCharset;
                #endregion

                #region - BCC

                // BCC, CC and To are parsed the same way. "CN=" values split on commas if there
                // are any, otherwise on semicolons; each non-empty piece has its quotes removed
                // and ";" appended.
                if (!string.IsNullOrEmpty(p_emailItem.BCC))
                {
                    if (p_emailItem.BCC.Contains("CN="))
                    {
                        if (p_emailItem.BCC.Contains(","))
                        {
                            string[] arrBcc = p_emailItem.BCC.Split(',');
                            foreach (string emailid in arrBcc)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    // For example, "\"CN=Ann\",\"CN=Bob\"" yields the two entries
                                    // "CN=Ann;" and "CN=Bob;", each used as both name and address.
                                    string bccAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddBcc(bccAddress, bccAddress);
                                }
                            }
                        }
                        else
                        {
                            string[] arrBcc = p_emailItem.BCC.Split(';');
                            foreach (string emailid in arrBcc)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    string bccAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddBcc(bccAddress, bccAddress);
                                }
                            }
                        }
                    }
                    else if (p_emailItem.BCC.Contains(";") || p_emailItem.BCC.Contains(","))
                    {
                        string[] bccArray = null;
                        if (p_emailItem.BCC.Contains(";"))
                            bccArray = p_emailItem.BCC.Split(';');
                        else if (p_emailItem.BCC.Contains(","))
                            bccArray = p_emailItem.BCC.Split(',');

                        if (bccArray != null)
                        {
                            foreach (string emailid in bccArray)
                            {
                                p_objCKEmail.AddBcc(emailid, emailid);
                            }
                        }
                    }
                    else
                        p_objCKEmail.AddMultipleBcc(p_emailItem.BCC);
                }

                #endregion

                #region - CC

                // Same rules as BCC; see the BCC region above.
                if (!string.IsNullOrEmpty(p_emailItem.CC))
                {
                    if (p_emailItem.CC.Contains("CN="))
                    {
                        if (p_emailItem.CC.Contains(","))
                        {
                            string[] arrCc = p_emailItem.CC.Split(',');
                            foreach (string emailid in arrCc)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    string ccAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddCC(ccAddress, ccAddress);
                                }
                            }
                        }
                        else
                        {
                            string[] arrCc = p_emailItem.CC.Split(';');
                            foreach (string emailid in arrCc)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    string ccAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddCC(ccAddress, ccAddress);
                                }
                            }
                        }
                    }
                    else if (p_emailItem.CC.Contains(";") || p_emailItem.CC.Contains(","))
                    {
                        string[] ccArray = null;
                        if (p_emailItem.CC.Contains(";"))
                            ccArray = p_emailItem.CC.Split(';');
                        else if (p_emailItem.CC.Contains(","))
                            ccArray = p_emailItem.CC.Split(',');

                        if (ccArray != null)
                        {
                            foreach (string emailid in ccArray)
                            {
                                p_objCKEmail.AddCC(emailid, emailid);
                            }
                        }
                    }
                    else
                        p_objCKEmail.AddMultipleCC(p_emailItem.CC);
                }
                #endregion

                #region - To

                // Same rules as BCC; see the BCC region above.
                if (!string.IsNullOrEmpty(p_emailItem.To))
                {
                    if (p_emailItem.To.Contains("CN="))
                    {
                        if (p_emailItem.To.Contains(","))
                        {
                            string[] arrTo = p_emailItem.To.Split(',');
                            foreach (string emailid in arrTo)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    string toAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddTo(toAddress, toAddress);
                                }
                            }
                        }
                        else
                        {
                            string[] arrTo = p_emailItem.To.Split(';');
                            foreach (string emailid in arrTo)
                            {
                                if (!string.IsNullOrEmpty(emailid))
                                {
                                    string toAddress = emailid.Replace("\"", "") + ";";
                                    p_objCKEmail.AddTo(toAddress, toAddress);
                                }
                            }
                        }
                    }
                    else if (p_emailItem.To.Contains(";") || p_emailItem.To.Contains(","))
                    {
                        string[] toArray = null;
                        if (p_emailItem.To.Contains(";"))
                            toArray = p_emailItem.To.Split(';');
                        else if (p_emailItem.To.Contains(","))
                            toArray = p_emailItem.To.Split(',');

                        if (toArray != null)
                        {
                            foreach (string emailid in toArray)
                            {
                                p_objCKEmail.AddTo(emailid, emailid);
                            }
                        }
                    }
                    else
                    {
                        // A single To value without separators goes to AddMultipleTo, as with BCC
                        // and CC.
                        p_objCKEmail.AddMultipleTo(p_emailItem.To);
                    }
                }

                #endregion
                // With no sender address, the sender name fills both From and FromName, so the
                // From header carries a name only.
                if (!string.IsNullOrEmpty(p_emailItem.SenderEmailAddress))
                {
                    p_objCKEmail.From = p_emailItem.SenderEmailAddress;
                    p_objCKEmail.FromName = p_emailItem.SenderName;
                }
                else
                {
                    p_objCKEmail.From = p_emailItem.SenderName;
                    p_objCKEmail.FromName = p_emailItem.SenderName;
                }

                // An empty subject leaves the email's subject untouched.
                if (!string.IsNullOrEmpty(p_emailItem.Subject))
                    p_objCKEmail.Subject = p_emailItem.Subject;

                #region - Priority
                try
                {
                    // Importance is compared against the integer values of MailImportance. Any
                    // other value adds no X-Priority header, and an exception here is ignored.
                    switch (p_emailItem.Importance)
                    {
                        case (int)MailImportance.olImportanceLow:
                            p_objCKEmail.AddHeaderField(strPriority, "Low");
                            break;
                        case (int)MailImportance.olImportanceNormal:
                            p_objCKEmail.AddHeaderField(strPriority, "Normal");
                            break;
                        case (int)MailImportance.olImportanceHigh:
                            p_objCKEmail.AddHeaderField(strPriority, "High");
                            break;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion
                // The file is saved first, then edited on disk, so the Bcc line is added to
                // Chilkat's output rather than to the Chilkat object.
                if (p_objCKEmail.SaveEml(p_emlFilePath))
                {
                    //Adding BCC to file to avoid losing bcc
                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        // A "Bcc : " line with the raw BCC text is put before the first line of
                        // the saved file. A file with no lines would make the index throw, leaving
                        // the result false.
                        string[] fileLines = File.ReadAllLines(p_emlFilePath);
                        fileLines[0] = "Bcc : " + p_emailItem.BCC + Environment.NewLine + fileLines[0];
                        // WriteAllLines writes every line back with Environment.NewLine endings,
                        // whatever endings SaveEml used.
                        File.WriteAllLines(p_emlFilePath, fileLines);
                    }

                    p_bStatus = true;
                }
                else
                    p_bStatus = false;
            }


            catch (Exception ex)
            {

                // Every failure outside the inner catches ends here: it is logged, and the method
                // returns false.
                m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));

            }
            finally
            {
                // Runs on both success and failure, releasing the Chilkat object before temporary
                // files are removed.
                if (p_objCKEmail != null)
                {
                    p_objCKEmail.Dispose();
                    p_objCKEmail = null;
                }
                // Only the outermost call (isRecursive 0) deletes the generated embedded-message
                // files, after its own SaveEml has run. Each failed delete is ignored.
                if (isRecursive == 0)
                {
                    if (m_tempPathAttachment != null)
                    {
                        foreach (string strpath in m_tempPathAttachment)
                        {
                            try
                            {
                                File.Delete(strpath);
                            }
                            catch (Exception ex)
                            {

                            }

                        }
                    }
                }
            }

            // False unless SaveEml succeeded and the Bcc rewrite did not throw.
            return p_bStatus;
        }


        /// <summary>
        /// Converts an existing EML file to a Unicode MSG file with Aspose, validating the Aspose
        /// setup once per instance first. Errors are logged and not rethrown, so the caller gets no
        /// failure signal.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void convertMailToMSG_2(string MSGFileName, string EMLFileName)
        {
            Aspose.Email.Mail.MailMessage eml = null ;
            try
            {
                // IsValidated is set only after ValidatePSTAspose returns, so a call that throws
                // is retried on the next use.
                if (!IsValidated)
                {
                    ValidatePSTAspose();
                    IsValidated = true;
                }

                eml = Aspose.Email.Mail.MailMessage.Load(EMLFileName, new EmlLoadOptions());
                //convert to MSG file - unicode
                eml.Save(MSGFileName, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
            }
            finally
            {
                // The loaded message is disposed even when the save fails.
                if (eml != null)
                    eml.Dispose();
            }
        }

        /// <summary>
        /// Returns the extension of a file name, dot included, taken from its last dot after
        /// invalid characters are removed. For example, "report.v2.pdf" gives ".pdf"; null or empty
        /// input, or a name with no dot, gives null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string GetFileExtension(string pFile)
        {
            string strExtn = null;
            int nPos=0;
            try
            {
                // An early return inside the try still goes through the normal return of strExtn,
                // which is null here.
                if (string.IsNullOrEmpty(pFile))
                    return strExtn;
                pFile = removeInvalidChar(pFile);
                if (pFile.Contains("."))
                {
                    // LastIndexOf is used so that only the final segment counts as the extension;
                    // a trailing dot gives the one-character string ".".
                    nPos = pFile.LastIndexOf('.');
                    strExtn = pFile.Substring(nPos);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
            }

            return strExtn;
        }

        /// <summary>
        /// Method to convert Mail to Eml
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool convertEmailItemToEml(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string p_emlFilePath, string p_tempFolderPath,bool p_bUsingChilkat)
        {
            // Picks the library: true delegates to the Chilkat overload as a top-level call
            // (isRecursive 0); false builds the EML with MailBee below. Returns true only when the
            // file was saved.
            if (p_bUsingChilkat)
                return convertEmailItemToEml(ref p_emailItem, p_emlFilePath, p_tempFolderPath);
            else
            {
                bool p_bStatus = false;
                MailBee.Mime.MailMessage p_objMailBeeEmail = new MailBee.Mime.MailMessage();
                Hashtable hTable = new Hashtable();

                String strHTMLBody = null;
                String strConvertedHTML = String.Empty;
                String strCharset = "";
                string strPriority = "X-Priority";

                try
                {
                    // When no output path is given, a GUID-named file is built by plain
                    // concatenation with the temp folder, so that folder string needs its own
                    // trailing separator. The path is also stored on the item for the caller.
                    if (string.IsNullOrEmpty(p_emlFilePath))
                    {
                        p_emlFilePath = p_tempFolderPath + System.Guid.NewGuid() + ".eml";
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                    }

                    #region - Internet Headers

                    // Here the raw header is only parsed into the item's dictionary; none of those
                    // headers are copied onto the MailBee message.
                    if (!string.IsNullOrEmpty(p_emailItem.TransportMessageHeader))
                    {

                        bool bFromAddinBtn = false;
                        getInternetHeaderProps(p_emailItem.TransportMessageHeader, out p_emailItem.m_dictInternetHeaderProps,bFromAddinBtn);

                    }
                    #endregion

                    #region - Message-Id

                    if (null == p_emailItem.m_dictInternetHeaderProps)
                        p_emailItem.m_dictInternetHeaderProps = new Dictionary<string, ArrayList>();

                    string strMessageId = "Message-ID";
                    // Unlike the Chilkat path, a Message-ID entry is recorded only when
                    // InternetMessageID is non-empty, and only in the item's dictionary; no header
                    // is set on the message here.
                    if (!p_emailItem.m_dictInternetHeaderProps.ContainsKey(strMessageId))
                    {
                        if (!string.IsNullOrEmpty(p_emailItem.InternetMessageID))
                        {
                            Dictionary<string, ArrayList> dicAddExtraHeader = new Dictionary<string, ArrayList>();
                            ArrayList values = new ArrayList();
                            values.Add(p_emailItem.InternetMessageID);
                            dicAddExtraHeader.Add(strMessageId, values);
                            p_emailItem.m_dictInternetHeaderProps.Add(strMessageId, values);
                        }
                    }
                    #endregion

                    #region - Html Body and Charset
                    // Same body and charset selection as the Chilkat overload, except that
                    // converted RTF HTML is not copied into strHTMLBody or back onto the item.
                    if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length > 0)
                    {
                        strHTMLBody = (new System.Text.UTF8Encoding()).GetString(p_emailItem.ByteArrHtmlBody);
                        strCharset = getCharSet(strHTMLBody);

                        Encoding objEncoding = null;
                        if (p_emailItem.InternetCodepage != -1)
                            objEncoding = Encoding.GetEncoding(p_emailItem.InternetCodepage);
                        else if (strCharset.Contains("unicode") || strCharset.Trim() == "")
                            objEncoding = Encoding.GetEncoding("utf-8");
                        else
                        {
                            objEncoding = Encoding.GetEncoding(strCharset);
                            p_objMailBeeEmail.Charset = strCharset;
                        }

                        strHTMLBody = objEncoding.GetString(p_emailItem.ByteArrHtmlBody);
                    }
                    else if (!string.IsNullOrEmpty(p_emailItem.HTMLBody))
                    {
                        strCharset = getCharSet(p_emailItem.HTMLBody);
                        strHTMLBody = p_emailItem.HTMLBody;
                    }
                    else if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                    {
                        // Only Itenso is tried here. Failures are swallowed, and an empty result
                        // falls back to RichTextBox plain text.
                        try
                        {
                            ProgramSettings settings = new ProgramSettings();
                            var rtfVisualImageAdapter = new RtfVisualImageAdapter(settings.ImageFileNamePattern,
                                                                                  settings.ImageFormat);

                            IRtfGroup rtfGroup = null;
                            if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                                rtfGroup = ParseRtf(p_emailItem.RTFBody);

                            IRtfDocument resultDocument = InterpretRtf(rtfGroup, rtfVisualImageAdapter);

                            strConvertedHTML = ConvertHtml(resultDocument, rtfVisualImageAdapter);
                        }
                        catch (Exception ex)
                        {

                        }

                        // Without a converted HTML body, RTF content can only end up as plain text
                        // through strConvertedHTML in the precedence chain below.
                        if (!string.IsNullOrEmpty(p_emailItem.RTFBody) && string.IsNullOrEmpty(strConvertedHTML))
                        {
                            using (RichTextBox RTFBodyContent = new RichTextBox())
                            {
                                RTFBodyContent.Rtf = p_emailItem.RTFBody;
                                if (!string.IsNullOrEmpty(RTFBodyContent.Text))
                                    strConvertedHTML = RTFBodyContent.Text;
                            }
                        }
                    }

                    #endregion

                    // Here the body is set before the attachments, because inline parts are added
                    // by their content ID and the HTML is not rewritten.
                    if (!string.IsNullOrEmpty(strHTMLBody))
                    {
                        p_objMailBeeEmail.BodyHtmlText = strHTMLBody;
                    }
                    else if (!string.IsNullOrEmpty(p_emailItem.Body))
                    {
                        p_objMailBeeEmail.BodyPlainText = p_emailItem.Body;
                    }
                    else if (!string.IsNullOrEmpty(strConvertedHTML))
                    {
                        p_objMailBeeEmail.BodyPlainText = strConvertedHTML;
                    }
                    else if (!string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                    {
                        p_objMailBeeEmail.BodyPlainText = p_emailItem.BodyPrefix;
                    }

                    #region - Attachment

                    if (p_emailItem.Attachments != null &&
                        p_emailItem.Attachments.Count > 0)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_emailItem.Attachments)
                        {
                            if (attachment != null)
                            {
                                try
                                {
                                    // Only embedded program Mail objects are handled; other
                                    // embedded items are not attached on this path.
                                    if (attachment.IsEmbeded)
                                    {
                                        if (attachment.EmbeddedMessage != null)
                                        {
                                            if (attachment.EmbeddedMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                                            {
                                                int fileNameIterator = 1;
                                                string filePath = Path.GetDirectoryName(p_emlFilePath);
                                                // The generated name keeps the full cleaned FileName
                                                // and always adds ".eml". For example, "Report.msg"
                                                // becomes "Report.msg.eml", and an empty name
                                                // becomes "Untitled.eml".
                                                string strName = attachment.FileName;
                                                strName = removeInvalidChar(strName);
                                                if (string.IsNullOrEmpty(strName))
                                                    strName = "Untitled";

                                                string strFilePath = filePath + "\\" + strName + ".eml";
                                                // The same counter suffix as in the Chilkat path
                                                // avoids overwriting an existing file.
                                                while (File.Exists(strFilePath))
                                                {
                                                    strFilePath = filePath + "\\" + strName + fileNameIterator++ + ".eml";
                                                }

                                                TORTEZA.SysMessagingItems.Mail objEmailFile = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;

                                                // The literal 0 binds to the Chilkat overload's int
                                                // parameter, so this nested call runs as top-level:
                                                // its finally deletes every path currently listed in
                                                // m_tempPathAttachment.
                                                if (convertEmailItemToEml(ref objEmailFile, strFilePath, p_tempFolderPath, 0))
                                                    p_objMailBeeEmail.Attachments.Add(strFilePath);
                                                try
                                                {
                                                    // The generated file is deleted right after being
                                                    // added. A failed delete is logged and the loop
                                                    // continues.
                                                    File.Delete(strFilePath);
                                                }
                                                catch (Exception ex)
                                                {
                                                    m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
                                                }
                                            }
                                        }
                                    }
                                    else if (attachment.Hidden)
                                    {
                                        // Hidden and ordinary attachments are both added from
                                        // their bytes, with their file name and content ID.
                                        p_objMailBeeEmail.Attachments.Add(attachment.AsArray, attachment.FileName, attachment.ContentID);
                                    }
                                    else
                                    {
                                        p_objMailBeeEmail.Attachments.Add(attachment.AsArray, attachment.FileName, attachment.ContentID);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
                                }

                            }
                        }
                    }

                    #endregion

                    // Set after the body. A charset read from the HTML replaces any value set
                    // during body decoding.
                    if (!string.IsNullOrEmpty(strCharset))
                        p_objMailBeeEmail.Charset = strCharset;

                    #region - BCC

                    EmailAddressCollection arrBccCollection = null;

                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        string[] arrBcc = p_emailItem.BCC.Split(',');
                        arrBccCollection = new EmailAddressCollection();
                        for (int mailBcc = 0; mailBcc < arrBcc.Length; mailBcc++)
                        {
                            arrBccCollection.Add(arrBcc[mailBcc]);
                        }
                        p_objMailBeeEmail.Bcc = arrBccCollection;
                    }

                    #endregion

                    #region - CC

                    EmailAddressCollection arrCcCollection = null;

                    if (!string.IsNullOrEmpty(p_emailItem.CC))
                    {
                        string[] arrCc = p_emailItem.CC.Split(',');
                        arrCcCollection = new EmailAddressCollection();
                        for (int mailCc = 0; mailCc < arrCc.Length; mailCc++)
                        {
                            arrCcCollection.Add(arrCc[mailCc]);
                        }
                        p_objMailBeeEmail.Cc = arrCcCollection;
                    }

                    #endregion

                    #region - To

                    EmailAddressCollection arrMailToCollection = null;

                    if (!string.IsNullOrEmpty(p_emailItem.To))
                    {
                        string[] arrTo = p_emailItem.To.Split(';');
                        arrMailToCollection = new EmailAddressCollection();
                        for (int mailReceiver = 0; mailReceiver < arrTo.Length; mailReceiver++)
                        {
                            arrMailToCollection.Add(arrTo[mailReceiver]);
                        }
                        p_objMailBeeEmail.To = arrMailToCollection;
                    }

                    #endregion

                    // The sender is built as a MailBee address: with an address, both AsString and
                    // Email are set; without one, only the display name is.
                    EmailAddress objEmailAddress = null;
                    objEmailAddress = new EmailAddress();

                    if (!string.IsNullOrEmpty(p_emailItem.SenderEmailAddress))
                    {
                        objEmailAddress.AsString = p_emailItem.SenderEmailAddress;
                        objEmailAddress.Email = p_emailItem.SenderEmailAddress;
                        p_objMailBeeEmail.From = objEmailAddress;
                    }
                    else
                    {
                        objEmailAddress.DisplayName = p_emailItem.SenderName;
                        p_objMailBeeEmail.From = objEmailAddress;
                    }

                    // Same date rule as the Chilkat overload. It is applied last here, just before
                    // the subject.
                    if (p_emailItem.SentOn != DateTime.MinValue)
                        p_objMailBeeEmail.Date = p_emailItem.SentOn;
                    else if (p_emailItem.ReceivedDateTime != DateTime.MinValue)
                        p_objMailBeeEmail.Date = p_emailItem.ReceivedDateTime;                    
                    if (!string.IsNullOrEmpty(p_emailItem.Subject))
                        p_objMailBeeEmail.Subject = p_emailItem.Subject;

                    // After saving, the same "Bcc : " line is put at the top of the file as in the
                    // Chilkat overload.
                    if (p_objMailBeeEmail.SaveMessage(p_emlFilePath))
                    {
                        //Adding BCC to file to avoid losing bcc
                        if (!string.IsNullOrEmpty(p_emailItem.BCC))
                        {
                            string[] fileLines = File.ReadAllLines(p_emlFilePath);
                            fileLines[0] = "Bcc : " + p_emailItem.BCC + Environment.NewLine + fileLines[0];
                            File.WriteAllLines(p_emlFilePath, fileLines);
                        }

                        p_bStatus = true;
                    }
                    else
                        p_bStatus = false;
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the MailBee path is logged, and the method returns
                    // false.
                    m_objLogFile.Error(string.Concat(ex.Message, "\n", ex.StackTrace));
                }

                return p_bStatus;
            }
        }
    }
}
