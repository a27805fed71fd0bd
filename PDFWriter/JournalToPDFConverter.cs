using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Writes a journal entry: its subject, who wrote it and when, then its body.
    /// </summary>
    internal class JournalToPDFConverter : ItemToPDFConverter
    {
        /// <summary>
        /// Property names handed to AppendProperties for every journal item; static, so one array
        /// serves all conversions.
        /// </summary>
        private static readonly string[] m_arrPropertyNames = { "SenderName", "ReceivedTime", "Priority" };

        protected override void GetContent(CreateParams p_objParams, ItemContent p_objContent)
        {
            // Throws for any other item type; PDFManager.Add routes only JournalItem instances to
            // this converter.
            JournalItem objJournal = (JournalItem)p_objParams.objGenericMsgItem;

            if (p_objParams.ShowSubject)
                p_objContent.Heading = objJournal.Subject;
            AppendProperties(objJournal, m_arrPropertyNames, p_objContent);
            AppendAttachmentsAndBody(p_objParams, p_objContent);
        }
    }
}
