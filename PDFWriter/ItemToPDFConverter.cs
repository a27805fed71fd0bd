/*
 * Turns one messaging item into one PDF file. SaveItem asks the subclass's GetContent to fill an
 * ItemContent, picks a free file name under a shared lock, and calls WritePages, which feeds the
 * heading, the property lines, the optional internet headers and the body (through HtmlToText) to
 * a PageWriter that wraps text and adds pages as they fill. The static helpers let subclasses turn
 * properties into "label: value" lines, dropping empty or default values. A failure is logged, the
 * partly written file is removed and SaveItem returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PDFWriter
{
    /// <summary>
    /// Base of the converters: writes an item's heading, its "label: value" lines, the internet headers and the body
    /// to a new PDF file laid out as the item's <see cref="PDFSettings"/> say.
    /// </summary>
    internal abstract class ItemToPDFConverter
    {
        #region Content of a page
        /// <summary>What a converter puts on the pages of one item.</summary>
        internal class ItemContent
        {
            public string Heading;
            public List<KeyValuePair<string, string>> Properties = new List<KeyValuePair<string, string>>();
            public string InternetHeaders;
            public string Body;
        }
        #endregion

        #region Private Data
        /// <summary>
        /// Day, short month name, four-digit year and 24-hour time, formatted with the invariant
        /// culture so month names do not follow the machine's language.
        /// </summary>
        internal const string DateFormat = "dd MMM yyyy HH:mm";
        /// <summary>
        /// Used for any margin that is missing, unparsable or negative; 2 cm is about 56.69 points.
        /// </summary>
        private const double m_dblDefaultMarginCm = 2.0;
        /// <summary>
        /// Static in the base class, so all converters share it: choosing a free name and creating
        /// the file happen as one step, and two threads cannot both pick "name(1)".
        /// </summary>
        private static readonly object m_objLockExport = new object();
        private static readonly char[] m_arrInvalidFileNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
        #endregion

        #region Events
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised from SaveItem only, when an IOException carries a drive-full error code; nothing
        /// is raised when no handler is attached.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        #endregion

        static ItemToPDFConverter()
        {
            DejaVuFontResolver.Register();
        }

        /// <summary>Fills what the item shows, as the Show… flags of <paramref name="p_objParams"/> say.</summary>
        protected abstract void GetContent(CreateParams p_objParams, ItemContent p_objContent);

        /// <summary>
        /// Writes the item to &lt;DestinationFolderPath&gt;\&lt;name&gt;.pdf, creating the folder and numbering a name that
        /// exists ("name(1).pdf"); true when the file was written.
        /// </summary>
        internal bool SaveItem(CreateParams p_objParams, out string SavedFilePath, out string OriginalFilePath)
        {
            SavedFilePath = null;
            OriginalFilePath = null;
            string strFilePath = null;
            string strPartFilePath = null;
            bool blnResult = false;

            try
            {
                if (string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                {
                    MessageClass.ObjLogger.Error(GetType().Name + "->SaveItem :: " + MessageClass.ErrMsg_DestinationFolderPath_Is_Null);
                    return false;
                }

                ItemContent objContent = new ItemContent();
                // Content is gathered before any file exists, so a subclass failing here, such as
                // a cast to the wrong item type, leaves nothing on disk to delete.
                GetContent(p_objParams, objContent);

                // A trailing backslash is dropped so the joined path holds only one, e.g.
                // "C:\out\" and "C:\out" both give "C:\out\name" plus the extension.
                string strFolder = p_objParams.DestinationFolderPath.TrimEnd('\\');
                string strName = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                OriginalFilePath = strFolder + "\\" + strName + MessageClass.FileExtension;

                lock (m_objLockExport)
                {
                    Directory.CreateDirectory(strFolder);
                    strFilePath = OriginalFilePath;
                    // If "name" exists the loop tries "name(1)", then "name(2)" and so on, each
                    // with the extension, until a name is free.
                    for (int count = 1; File.Exists(strFilePath); count++)
                        strFilePath = strFolder + "\\" + strName + "(" + count + ")" + MessageClass.FileExtension;

                    using (PdfDocument objDocument = new PdfDocument())
                    {
                        objDocument.Info.Title = objContent.Heading ?? string.Empty;
                        // Missing page settings fall back to a new PDFSettings; PageWriter's own
                        // fallbacks then cover any size, orientation or margin it leaves unset.
                        WritePages(objDocument, p_objParams.pdfPageDetails ?? new PDFSettings(), objContent);
                        // CreateNew throws an IOException rather than overwrite a file that
                        // appeared after the free-name check.
                        using (FileStream objStream = new FileStream(strFilePath, FileMode.CreateNew))
                        {
                            // Set only once the stream is open, so a file that made CreateNew fail
                            // is never the one DeletePartFile removes.
                            strPartFilePath = strFilePath;
                            objDocument.Save(objStream);
                        }
                    }
                }
                SavedFilePath = strFilePath;
                blnResult = true;
            }
            catch (IOException ex)
            {
                // The low 16 bits of the HRESULT hold the Windows error code that the test below
                // compares.
                int res = Marshal.GetHRForException(ex) & 0xFFFF;
                // Destination drive is full
                if ((res == 39 || res == 112) && eDriveFullInfo != null)
                    eDriveFullInfo();
                MessageClass.ObjLogger.Error(GetType().Name + "->SaveItem :: " + ex.Message);
                DeletePartFile(strPartFilePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(GetType().Name + "->SaveItem :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                DeletePartFile(strPartFilePath);
            }
            return blnResult;
        }

        #region Content helpers
        /// <summary>"label: value" lines of the named simple properties of an item that hold a value, in the given order.</summary>
        protected static void AppendProperties(object p_objItem, IEnumerable<string> p_lstNames, ItemContent p_objContent)
        {
            foreach (string strName in p_lstNames)
            {
                PropertyInfo objProperty = p_objItem.GetType().GetProperty(strName);
                if (objProperty == null)
                    continue;
                // The label splits the name where a lower-case letter meets a capital:
                // "NetShowURL" becomes "Net Show URL", since the capitals of URL follow no
                // lower-case letter.
                AppendLine(p_objContent, Regex.Replace(strName, "(?<=[a-z])(?=[A-Z])", " "), FormatValue(objProperty.GetValue(p_objItem, null)));
            }
        }

        /// <summary>Adds a "label: value" line when the value is not empty.</summary>
        protected static void AppendLine(ItemContent p_objContent, string p_strLabel, string p_strValue)
        {
            if (!string.IsNullOrWhiteSpace(p_strValue))
                p_objContent.Properties.Add(new KeyValuePair<string, string>(p_strLabel, p_strValue.Trim()));
        }

        /// <summary>The attachment names (when ShowAttachment is set) and the body: HtmlContent, else the item's body.</summary>
        protected static void AppendAttachmentsAndBody(CreateParams p_objParams, ItemContent p_objContent)
        {
            if (p_objParams.ShowAttachment)
                AppendLine(p_objContent, "Attachments", GetAttachmentNames(p_objParams.objGenericMsgItem));
            // A non-empty HtmlContent wins over the item's own Body; either may hold HTML, which
            // WritePages reduces to text.
            p_objContent.Body = string.IsNullOrEmpty(p_objParams.HtmlContent) ? p_objParams.objGenericMsgItem.Body : p_objParams.HtmlContent;
        }

        /// <summary>Names of the item's attachments, "; " separated.</summary>
        private static string GetAttachmentNames(GenericMessageItem p_objItem)
        {
            List<string> lstNames = new List<string>();
            if (p_objItem.Attachments != null)
            {
                foreach (object objAttachment in p_objItem.Attachments)
                {
                    Attachment objAttach = objAttachment as Attachment;
                    string strName = objAttach == null ? null : objAttach.FileNameLong ?? objAttach.FileName ?? objAttach.DisplayName;
                    if (!string.IsNullOrEmpty(strName))
                        lstNames.Add(strName);
                }
            }
            // No names gives an empty string, which AppendLine drops, so no Attachments line
            // appears.
            return string.Join("; ", lstNames);
        }

        /// <summary>Text of a value as a page shows it; null for a value that is not set.</summary>
        protected static string FormatValue(object p_objValue)
        {
            if (p_objValue == null)
                return null;
            if (p_objValue is DateTime)
                return (DateTime)p_objValue == DateTime.MinValue ? null : ((DateTime)p_objValue).ToString(DateFormat, CultureInfo.InvariantCulture);
            // False gives null, so a false flag adds no line and a true one shows "Yes".
            if (p_objValue is bool)
                return (bool)p_objValue ? "Yes" : null;
            // Any other value type equal to its default, such as 0, 0.0 or an enum's zero member,
            // counts as not set; an int of 0 therefore adds no line.
            if (p_objValue.GetType().IsValueType && p_objValue.Equals(Activator.CreateInstance(p_objValue.GetType())))
                return null;
            return p_objValue.ToString();
        }

        /// <summary>
        /// Text of a body: HTML is reduced to its text, with line breaks where its lines and blocks end; plain text stays.
        /// </summary>
        internal static string HtmlToText(string p_strBody)
        {
            // Text with nothing that looks like an opening or closing tag is returned as it came,
            // null and empty included.
            if (string.IsNullOrEmpty(p_strBody) || !Regex.IsMatch(p_strBody, @"<\s*/?\s*[a-zA-Z][a-zA-Z0-9]*(\s[^<>]*)?/?\s*>"))
                return p_strBody;

            // Removes whole head, style and script elements with their content, and all comments;
            // \1 makes the closing tag match the opening one and Singleline lets a match span
            // lines.
            string strText = Regex.Replace(p_strBody, @"<(head|style|script)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Every run of whitespace, line breaks included, becomes one space, so only tags
            // decide where lines break.
            strText = Regex.Replace(strText, @"\s+", " ");
            // br tags and the closing tags of block elements become line breaks, e.g.
            // "<p>a</p><p>b</p>" ends as "a" and "b" on two lines.
            strText = Regex.Replace(strText, @"<\s*br\s*/?\s*>|<\s*/\s*(p|div|tr|li|h[1-6]|table|blockquote)\s*>", "\n", RegexOptions.IgnoreCase);
            // An opening table cell becomes a space so the text of neighbouring cells does not run
            // together.
            strText = Regex.Replace(strText, @"<\s*(td|th)\b[^>]*>", " ", RegexOptions.IgnoreCase);
            // Tags are stripped before entities are decoded, so a decoded "&lt;b&gt;" stays as
            // text instead of being taken for a tag.
            strText = WebUtility.HtmlDecode(Regex.Replace(strText, @"<[^>]*>", ""));
            strText = Regex.Replace(strText, @"[ \t]*\n[ \t]*", "\n");
            return Regex.Replace(strText, @"\n{3,}", "\n\n").Trim();
        }
        #endregion

        #region Pages
        /// <summary>Lays the content out on as many pages as it needs.</summary>
        private static void WritePages(PdfDocument p_objDocument, PDFSettings p_objSettings, ItemContent p_objContent)
        {
            XFont objFont = new XFont(DejaVuFontResolver.FamilyName, 10, XFontStyleEx.Regular);
            XFont objBold = new XFont(DejaVuFontResolver.FamilyName, 10, XFontStyleEx.Bold);
            XFont objHeadingFont = new XFont(DejaVuFontResolver.FamilyName, 14, XFontStyleEx.Bold);
            PageWriter objWriter = new PageWriter(p_objDocument, p_objSettings);
            try
            {
                if (!string.IsNullOrEmpty(p_objContent.Heading))
                {
                    objWriter.WriteText(p_objContent.Heading, objHeadingFont, 0);
                    objWriter.Space(6);
                }
                foreach (KeyValuePair<string, string> pair in p_objContent.Properties)
                {
                    objWriter.WriteProperty(pair.Key + ": ", pair.Value, objBold, objFont);
                }
                if (!string.IsNullOrEmpty(p_objContent.InternetHeaders))
                {
                    objWriter.Rule();
                    objWriter.WriteText("Internet Headers", objBold, 0);
                    objWriter.WriteText(p_objContent.InternetHeaders, objFont, 0);
                }
                objWriter.Rule();
                objWriter.WriteText(HtmlToText(p_objContent.Body) ?? string.Empty, objFont, 0);
            }
            finally
            {
                objWriter.Close();
            }
        }

        /// <summary>Writes wrapped lines top down, starting a new page where one is full.</summary>
        private class PageWriter
        {
            private readonly PdfDocument m_objDocument;
            private readonly PageSize m_objPageSize = PageSize.A4;
            private readonly bool m_blnLandscape;
            private readonly double m_dblTop, m_dblLeft, m_dblBottom, m_dblRight;
            private XGraphics m_objGraphics;
            private XRect m_objArea;
            /// <summary>
            /// Top of the next line on the current page, in points; moved down by each line and by
            /// Space, and reset by NewPage.
            /// </summary>
            private double m_dblY;

            internal PageWriter(PdfDocument p_objDocument, PDFSettings p_objSettings)
            {
                m_objDocument = p_objDocument;
                PageSize objSize;
                // Enum.TryParse also accepts numbers, so IsDefined rejects one that names no page
                // size; Undefined and anything unparsed keep A4, and "letter" gives Letter because
                // case is ignored.
                if (Enum.TryParse(p_objSettings.Paper_Size ?? string.Empty, true, out objSize) && Enum.IsDefined(typeof(PageSize), objSize) && objSize != PageSize.Undefined)
                    m_objPageSize = objSize;
                m_blnLandscape = string.Equals(p_objSettings.Paper_Orientation, "Landscape", StringComparison.OrdinalIgnoreCase);
                m_dblTop = Margin(p_objSettings.Top_Margin);
                m_dblLeft = Margin(p_objSettings.Left_Margin);
                m_dblBottom = Margin(p_objSettings.Bottom_Margin);
                m_dblRight = Margin(p_objSettings.Right_Margin);
                NewPage();
            }

            /// <summary>A margin in points from its text in centimetres ("2.0").</summary>
            private static double Margin(string p_strCentimetres)
            {
                double dblCm;
                // Parsed with the invariant culture, so "1.5" gives 1.5 cm, about 42.52 points,
                // while a comma decimal such as "1,5" fails and takes the default.
                if (!double.TryParse(p_strCentimetres, NumberStyles.Float, CultureInfo.InvariantCulture, out dblCm) || dblCm < 0)
                    dblCm = m_dblDefaultMarginCm;
                return XUnit.FromCentimeter(dblCm).Point;
            }

            private void NewPage()
            {
                if (m_objGraphics != null)
                    m_objGraphics.Dispose();
                PdfPage objPage = m_objDocument.AddPage();
                objPage.Size = m_objPageSize;
                if (m_blnLandscape)
                    objPage.Orientation = PageOrientation.Landscape;
                m_objGraphics = XGraphics.FromPdfPage(objPage);
                // Width and height are kept at least 72 points, so margins wider than the page
                // still leave an area to write in; with A4 and 2 cm margins the width is about
                // 481.9 points.
                m_objArea = new XRect(m_dblLeft, m_dblTop, Math.Max(objPage.Width.Point - m_dblLeft - m_dblRight, 72),
                                      Math.Max(objPage.Height.Point - m_dblTop - m_dblBottom, 72));
                m_dblY = m_objArea.Top;
            }

            private void NextLine(double p_dblHeight)
            {
                // A new page starts only when the line would pass the bottom and something is
                // already on this page; a line taller than the whole area is drawn on a fresh page
                // anyway, so pages are never added in a loop.
                if (m_dblY + p_dblHeight > m_objArea.Bottom && m_dblY > m_objArea.Top)
                    NewPage();
            }

            /// <summary>Wrapped text, indented by <paramref name="p_dblIndent"/> points.</summary>
            internal void WriteText(string p_strText, XFont p_objFont, double p_dblIndent)
            {
                double dblHeight = p_objFont.GetHeight();
                foreach (string strLine in Wrap(p_strText, p_objFont, m_objArea.Width - p_dblIndent))
                {
                    NextLine(dblHeight);
                    m_objGraphics.DrawString(strLine, p_objFont, XBrushes.Black, m_objArea.Left + p_dblIndent, m_dblY, XStringFormats.TopLeft);
                    m_dblY += dblHeight;
                }
            }

            /// <summary>A bold label with its value beside it; the value's further lines are indented under it.</summary>
            internal void WriteProperty(string p_strLabel, string p_strValue, XFont p_objLabelFont, XFont p_objFont)
            {
                // The value's indent is the label's width, capped at a third of the area, about
                // 160.6 points on A4 with 2 cm margins.
                double dblIndent = Math.Min(m_objGraphics.MeasureString(p_strLabel, p_objLabelFont).Width, m_objArea.Width / 3);
                // The room check comes before the label is drawn, so the label and the first line
                // of its value land on the same page and line.
                NextLine(p_objFont.GetHeight());
                m_objGraphics.DrawString(p_strLabel, p_objLabelFont, XBrushes.Black, m_objArea.Left, m_dblY, XStringFormats.TopLeft);
                WriteText(p_strValue, p_objFont, dblIndent);
            }

            /// <summary>A line across the page between two parts.</summary>
            internal void Rule()
            {
                Space(4);
                NextLine(8);
                m_objGraphics.DrawLine(XPens.Gray, m_objArea.Left, m_dblY, m_objArea.Right, m_dblY);
                Space(6);
            }

            internal void Space(double p_dblPoints)
            {
                m_dblY += p_dblPoints;
            }

            internal void Close()
            {
                if (m_objGraphics != null)
                    m_objGraphics.Dispose();
                m_objGraphics = null;
            }

            /// <summary>Lines of a text that fit the width: broken at spaces, a word too long broken where it must be.</summary>
            private List<string> Wrap(string p_strText, XFont p_objFont, double p_dblWidth)
            {
                List<string> lstLines = new List<string>();
                // Line endings are unified to \n, tabs become four spaces and other control
                // characters are dropped; \n lies outside the removed range, so paragraphs
                // survive.
                string strText = Regex.Replace((p_strText ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Replace("\t", "    "), @"[\x00-\x09\x0B-\x1F]", "");
                foreach (string strParagraph in strText.Split('\n'))
                {
                    string strLine = string.Empty;
                    // Splitting on single spaces leaves empty words for runs of spaces, so those
                    // spaces are kept inside a line.
                    foreach (string strWord in strParagraph.Split(' '))
                    {
                        string strCandidate = strLine.Length == 0 ? strWord : strLine + " " + strWord;
                        if (Width(strCandidate, p_objFont) <= p_dblWidth)
                        {
                            strLine = strCandidate;
                            continue;
                        }
                        if (strLine.Length > 0)
                            lstLines.Add(strLine);
                        strLine = strWord;
                        // A word wider than the line is cut into the longest prefixes that fit,
                        // one per line; the tail stays in strLine for the next words.
                        while (strLine.Length > 1 && Width(strLine, p_objFont) > p_dblWidth)
                        {
                            int n = strLine.Length - 1;
                            // n never goes below 1, so at least one character is taken each round
                            // and the loop ends; a single character too wide is left unbroken.
                            while (n > 1 && Width(strLine.Substring(0, n), p_objFont) > p_dblWidth)
                                n--;
                            lstLines.Add(strLine.Substring(0, n));
                            strLine = strLine.Substring(n);
                        }
                    }
                    lstLines.Add(strLine);
                }
                return lstLines;
            }

            private double Width(string p_strText, XFont p_objFont)
            {
                return m_objGraphics.MeasureString(p_strText, p_objFont).Width;
            }
        }
        #endregion

        #region File helpers
        /// <summary>Replaces the characters a file name must not hold with '_'; an empty name becomes "No Subject".</summary>
        private static string RemoveInvalidCharsFromFileName(string p_strName)
        {
            if (string.IsNullOrWhiteSpace(p_strName))
                return "No Subject";
            // The name is trimmed first; e.g. " Re: a/b " becomes "Re_ a_b".
            StringBuilder sbName = new StringBuilder(p_strName.Trim());
            for (int i = 0; i < sbName.Length; i++)
            {
                if (sbName[i] < ' ' || Array.IndexOf(m_arrInvalidFileNameChars, sbName[i]) >= 0)
                    sbName[i] = '_';
            }
            return sbName.ToString();
        }

        /// <summary>Removes the file that a failed write had begun.</summary>
        private static void DeletePartFile(string p_strFilePath)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_strFilePath) && File.Exists(p_strFilePath))
                    File.Delete(p_strFilePath);
            }
            catch (Exception ex)
            {
                // A failed delete is only logged, so SaveItem's catch still finishes and returns
                // false.
                MessageClass.ObjLogger.Error("ItemToPDFConverter->DeletePartFile :: " + ex.Message);
            }
        }
        #endregion
    }
}
