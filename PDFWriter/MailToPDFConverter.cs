/*
 * Builds the page content for a mail item. GetContent casts the item to Mail, sets the heading and
 * labelled lines as the Show flags ask, and adds internet headers when MIMEView is on. It then
 * runs the base class's attachment-and-body step and falls back to the HTML body only when that
 * step left the body empty. GetSender and GetInternetHeaders build the sender text and the header
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Writes a mail: subject, sender, receivers, CC, date and attachment names as its Show… flags say, its internet
    /// headers when the page settings' MIMEView is set, then its body.
    /// </summary>
    internal class MailToPDFConverter : ItemToPDFConverter
    {
        protected override void GetContent(CreateParams p_objParams, ItemContent p_objContent)
        {
            Mail objMail = (Mail)p_objParams.objGenericMsgItem;

            if (p_objParams.ShowSubject)
                p_objContent.Heading = objMail.Subject;
            if (p_objParams.ShowSender)
                AppendLine(p_objContent, "From", GetSender(objMail));
            if (p_objParams.ShowReceiver)
                AppendLine(p_objContent, "To", objMail.To);
            if (p_objParams.ShowCC)
                AppendLine(p_objContent, "CC", objMail.CC);
            if (p_objParams.ShowDate)
                AppendLine(p_objContent, "Date", FormatValue(objMail.SentOn != DateTime.MinValue ? objMail.SentOn : objMail.ReceivedDateTime));
            // The null check comes first so a missing page-details object skips the header block
            // rather than throwing.
            if (p_objParams.pdfPageDetails != null && p_objParams.pdfPageDetails.MIMEView)
                p_objContent.InternetHeaders = GetInternetHeaders(objMail);
            AppendAttachmentsAndBody(p_objParams, p_objContent);
            // Runs after AppendAttachmentsAndBody, so HTMLBody only fills a body that is still
            // null or empty.
            if (string.IsNullOrEmpty(p_objContent.Body))
                p_objContent.Body = objMail.HTMLBody;
        }

        /// <summary>"Name &lt;address&gt;", or whichever of the two the mail has.</summary>
        private static string GetSender(Mail p_objMail)
        {
            // An address that is empty or equal to the name gives the name alone. A missing name
            // gives the address alone. For example, name "Ann" with address "ann@x" gives "Ann
            // <ann@x>".
            if (string.IsNullOrEmpty(p_objMail.SenderEmailAddress) || p_objMail.SenderEmailAddress == p_objMail.SenderName)
                return p_objMail.SenderName;
            if (string.IsNullOrEmpty(p_objMail.SenderName))
                return p_objMail.SenderEmailAddress;
            return p_objMail.SenderName + " <" + p_objMail.SenderEmailAddress + ">";
        }

        /// <summary>The mail's transport header, else its header fields one "name: values" a line.</summary>
        private static string GetInternetHeaders(Mail p_objMail)
        {
            // A non-empty transport header is returned unchanged; the field dictionary is only
            // used without one.
            if (!string.IsNullOrEmpty(p_objMail.TransportMessageHeader))
                return p_objMail.TransportMessageHeader;
            // Returning null leaves InternetHeaders null when the mail has neither source.
            if (p_objMail.m_dictInternetHeaderProps == null)
                return null;

            StringBuilder sbHeaders = new StringBuilder();
            foreach (KeyValuePair<string, ArrayList> pair in p_objMail.m_dictInternetHeaderProps)
            {
                List<string> lstValues = new List<string>();
                // A null value list still writes "Name: " with nothing after the colon.
                if (pair.Value != null)
                {
                    foreach (object objValue in pair.Value)
                        lstValues.Add(Convert.ToString(objValue, CultureInfo.InvariantCulture));
                }
                // Values are joined with ", " in the invariant culture, and each line ends with a
                // bare '\n'. For example, Received with two values gives "Received: a, b".
                sbHeaders.Append(pair.Key).Append(": ").Append(string.Join(", ", lstValues)).Append('\n');
            }
            return sbHeaders.ToString();
        }
    }
}
