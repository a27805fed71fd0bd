using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Writes a task: its subject, who gave it and when, its state, then its body.
    /// </summary>
    internal class TaskToPDFConverter : ItemToPDFConverter
    {
        /// <summary>
        /// The journal's three names plus the task's state and work, handed to AppendProperties.
        /// </summary>
        private static readonly string[] m_arrPropertyNames = { "SenderName", "ReceivedTime", "Priority", "TaskState", "ActualWork" };

        protected override void GetContent(CreateParams p_objParams, ItemContent p_objContent)
        {
            // Throws for any other item type; PDFManager.Add routes only TaskItem instances here.
            TaskItem objTask = (TaskItem)p_objParams.objGenericMsgItem;

            if (p_objParams.ShowSubject)
                p_objContent.Heading = objTask.Subject;
            AppendProperties(objTask, m_arrPropertyNames, p_objContent);
            AppendAttachmentsAndBody(p_objParams, p_objContent);
        }
    }
}
