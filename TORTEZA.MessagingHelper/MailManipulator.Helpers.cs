using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Itenso.Rtf;
using Itenso.Rtf.Converter.Html;
using Itenso.Rtf.Converter.Image;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Parser;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Helpers of MailManipulator: the RTF to HTML steps, internet header fields, and the attachment and embedded-mail helpers.
    /// </summary>
    public partial class MailManipulator
    {
        #region RTF Conversion
        /// <summary>
        /// Parses an RTF text into its group structure (throws on text that is no RTF).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IRtfGroup ParseRtf(string p_strRtf)
        {
            return RtfParserTool.Parse(p_strRtf);
        }

        /// <summary>
        /// Interprets parsed RTF into a document. The converter embeds images in the HTML, so the image
        /// adapter is not needed to write them out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IRtfDocument InterpretRtf(IRtfGroup p_objRtfGroup, RtfVisualImageAdapter p_objImageAdapter)
        {
            return RtfInterpreterTool.BuildDoc(p_objRtfGroup);
        }

        /// <summary>
        /// Converts an interpreted RTF document to a whole HTML document.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertHtml(IRtfDocument p_objRtfDocument, RtfVisualImageAdapter p_objImageAdapter)
        {
            return new RtfHtmlConverter(p_objRtfDocument).Convert();
        }
        #endregion

        #region Internet Headers
        /// <summary>
        /// Splits internet header text into its fields: field name (any case) to its values, in order; folded
        /// lines are joined. Content-Type is kept only when p_bAddContenTypeToHeader is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool getInternetHeaderProps(string p_strHeader, out Dictionary<String, ArrayList> p_dictInternetHeadProps, Boolean p_bAddContenTypeToHeader)
        {
            // Field names match in any case, so "received" and "Received" share one list; the
            // values keep their header order.
            p_dictInternetHeadProps = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);
            ArrayList objValues = null;
            try
            {
                // A null header gives an empty dictionary and false. CRLF and bare LF both end a
                // line.
                foreach (string strLine in (p_strHeader ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
                {
                    // Blank lines before the first field are skipped. The first blank line after a
                    // field ends the header, so any body after it is never read.
                    if (strLine.Trim().Length == 0)
                    {
                        if (p_dictInternetHeadProps.Count > 0)
                            break;
                        continue;
                    }
                    // A line starting with space or tab continues the last kept field: "Subject:
                    // Hi" followed by "  there" gives the value "Hi there".
                    if ((strLine[0] == ' ' || strLine[0] == '\t') && objValues != null)
                    {
                        objValues[objValues.Count - 1] = ((string)objValues[objValues.Count - 1] + " " + strLine.Trim()).Trim();
                        continue;
                    }
                    // This is cleared before the skip checks, so continuation lines of a skipped
                    // field, or of a line without a name, are never joined to an earlier field.
                    objValues = null;
                    int nColon = strLine.IndexOf(':');
                    // A line with no colon, or one starting with a colon, has no name and is
                    // dropped.
                    string strName = nColon > 0 ? strLine.Substring(0, nColon).Trim() : string.Empty;
                    if (strName.Length == 0 || (!p_bAddContenTypeToHeader && strName.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                        continue;
                    // A repeated field adds another value to the same list instead of replacing
                    // the first.
                    if (!p_dictInternetHeadProps.TryGetValue(strName, out objValues))
                        p_dictInternetHeadProps.Add(strName, objValues = new ArrayList());
                    objValues.Add(strLine.Substring(nColon + 1).Trim());
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("getInternetHeaderProps " + exp.Message + "\n" + exp.StackTrace);
            }
            // Fields read before an exception are kept. The result is true when at least one field
            // was kept.
            return p_dictInternetHeadProps.Count > 0;
        }

        /// <summary>
        /// Add Dictionary values(InternetHeaderProps) to the EML's header: the twin of addDictValuesToMsgHeader.
        /// An empty Message-ID leaves the mail without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addDictValuesToEmlHeader(Dictionary<String, ArrayList> p_dictInternetHeadProps, ref Chilkat.Email f_createEML, Boolean p_bAddContenTypeToHeader)
        {
            if (f_createEML == null)
                return false;
            Boolean blnOk = false;
            // Keys are lowered before this check, so these five fields are never copied here, in
            // any case.
            ArrayList objVisiableHeaderList = new ArrayList() { "to", "from", "cc", "bcc", "subject" };
            try
            {
                if (p_dictInternetHeadProps != null && p_dictInternetHeadProps.Count > 0)
                {
                    foreach (KeyValuePair<string, ArrayList> ph in p_dictInternetHeadProps)
                    {
                        if ((!p_bAddContenTypeToHeader && ph.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) || objVisiableHeaderList.Contains(ph.Key.ToLower()))
                            continue;
                        if (ph.Value == null || ph.Value.Count == 0)
                            continue;
                        // Only the first value decides. When it is empty, none of the values is
                        // added, and only Message-ID still gets an empty field.
                        if (!string.IsNullOrEmpty((string)ph.Value[0]))
                        {
                            for (int index = 0; index < ph.Value.Count; index++)
                                f_createEML.AddHeaderField(ph.Key, (string)ph.Value[index]);
                        }
                        else if (ph.Key.Equals("Message-ID", StringComparison.OrdinalIgnoreCase))
                        {
                            f_createEML.AddHeaderField(ph.Key, string.Empty);
                        }
                        // This is set for every field that reaches this point, also for one whose
                        // values were all skipped.
                        blnOk = true;
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("addDictValuesToEmlHeader " + exp.Message + "\n" + exp.StackTrace);
            }
            return blnOk;
        }

        /// <summary>
        /// Date the sender's side gave the mail, for a mail without a Date field: the date of its oldest
        /// Received field (the first hop). DateTime.MinValue when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime GetSenderDate(MailBee.Mime.MailMessage p_objMail)
        {
            DateTime dtSenderDate = DateTime.MinValue;
            try
            {
                Dictionary<string, ArrayList> dictHeader;
                getInternetHeaderProps(p_objMail.RawHeader, out dictHeader, false);
                if (dictHeader.ContainsKey("Received"))
                {
                    // The last Received value is the lowest one in the header. Each hop puts its
                    // Received field on top, so this one is from the first hop.
                    string strReceived = (string)dictHeader["Received"][dictHeader["Received"].Count - 1];
                    // The date follows the last ';'. Parenthesised comments, such as a zone name,
                    // are removed before parsing.
                    string strDate = Regex.Replace(strReceived.Substring(strReceived.LastIndexOf(';') + 1), @"\(.*?\)", string.Empty).Trim();
                    DateTimeOffset dtValue;
                    // A trailing offset like "+0200" is rewritten to "+02:00" for parsing. A date
                    // that cannot be parsed leaves DateTime.MinValue.
                    if (DateTimeOffset.TryParse(Regex.Replace(strDate, @"([+-]\d\d)(\d\d)$", "$1:$2"), CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
                        dtSenderDate = dtValue.LocalDateTime;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("GetSenderDate " + exp.Message + "\n" + exp.StackTrace);
            }
            return dtSenderDate;
        }
        #endregion

        #region Attachments
        /// <summary>
        /// File signatures (first bytes, as hex) and the extension of their kind of file.
        /// </summary>
        private static readonly string[,] m_arrFileSignatures =
        {
            { "25504446", ".pdf" }, { "89504E47", ".png" }, { "47494638", ".gif" }, { "FFD8FF", ".jpg" },
            { "424D", ".bmp" }, { "504B0304", ".zip" }, { "7B5C727466", ".rtf" }
        };

        /// <summary>
        /// The file name of an attachment with the extension its content shows (the name unchanged when the
        /// kind of content is not known).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFileExtensionFromByteArray(byte[] p_arrData, string p_strFileName)
        {
            if (p_arrData == null || p_arrData.Length == 0 || string.IsNullOrEmpty(p_strFileName))
                return p_strFileName;
            // Only the first 8 bytes are read, as hex without dashes: bytes 0x01 0xAB give "01AB".
            // A signature longer than 16 hex digits could therefore never match.
            string strStart = BitConverter.ToString(p_arrData, 0, Math.Min(p_arrData.Length, 8)).Replace("-", string.Empty);
            // The first matching row wins. Its extension is appended, not put in place of one the
            // name already has.
            for (int index = 0; index < m_arrFileSignatures.GetLength(0); index++)
            {
                if (strStart.StartsWith(m_arrFileSignatures[index, 0]))
                    return p_strFileName + m_arrFileSignatures[index, 1];
            }
            return p_strFileName;
        }

        /// <summary>
        /// Tells whether the data of attachments is read, by the attachment filter: not when every attachment
        /// is left out. The filter names no kinds for ExcludeSpecific, so every kind is read then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReadAttachMentData(string p_strExtension, ref bool p_bReadData, AttachFilterOptions p_oAttachmentFilter)
        {
            // The extension is not consulted, and a null filter reads everything.
            p_bReadData = p_oAttachmentFilter == null || !p_oAttachmentFilter.ExcludeAll;
            return p_bReadData;
        }

        /// <summary>
        /// Turns an embedded Chilkat mail into a new Mail, the way the outer mail is mapped (CreateSysMailUsingChilkat):
        /// that mapping fills m_objMail and disposes the mail it is given, so it is given a copy and a new Mail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetEmbededMailPropertiesUsingChilkat(Chilkat.Email p_objEmbededMail, out Mail p_objEmailItem, string p_strAttachmentID, string p_strFolderPath, string p_strTempPath)
        {
            bool bReturn_ = false;
            // This is kept so it can be restored in finally, since CreateSysMailUsingChilkat fills
            // m_objMail.
            Mail objOuterMail = this.m_objMail;
            // A GUID name gives each call its own copy file. A temp folder that does not exist
            // falls back to the system temp path.
            string strCopyPath = Path.Combine(Directory.Exists(p_strTempPath) ? p_strTempPath : Path.GetTempPath(), Guid.NewGuid().ToString() + ".eml");
            // This is set before the try, so the out value is a new, empty Mail even when false is
            // returned.
            p_objEmailItem = new Mail();
            try
            {
                Chilkat.Email objCopy = new Chilkat.Email();
                // Saving and reloading gives a separate Chilkat.Email, so disposing it leaves the
                // caller's embedded mail usable.
                if (p_objEmbededMail.SaveEml(strCopyPath) && objCopy.LoadEml(strCopyPath))
                {
                    this.m_objMail = p_objEmailItem;
                    CreateSysMailUsingChilkat(p_strFolderPath, p_strTempPath, objCopy);
                    bReturn_ = true;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(exp.Message + "\n" + exp.StackTrace);
            }
            finally
            {
                // This is restored even after an exception, so m_objMail never stays pointing at
                // the embedded mail.
                this.m_objMail = objOuterMail;
                if (File.Exists(strCopyPath))
                    File.Delete(strCopyPath);
            }
            return bReturn_;
        }
        #endregion
    }
}
