/*
 * Fills the page content of a contact, listing every public property that ContactItem itself
 * declares except two, then its attachments and notes.
 */
using System.Collections.Generic;
using System.Reflection;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Writes a contact: its name as the heading, each of its fields that holds a value, then its notes (body).
    /// </summary>
    internal class ContactToPDFConverter : ItemToPDFConverter
    {
        private static readonly List<string> m_lstPropertyNames = new List<string>();

        /// <summary>
        /// Runs once per type before first use, so the reflected name list is built a single time
        /// and shared by every conversion; DeclaredOnly leaves inherited properties out.
        /// </summary>
        static ContactToPDFConverter()
        {
            foreach (PropertyInfo objProperty in typeof(ContactItem).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (objProperty.Name != "Contact_ID" && objProperty.Name != "FoldePath")
                    m_lstPropertyNames.Add(objProperty.Name);
            }
        }

        protected override void GetContent(CreateParams p_objParams, ItemContent p_objContent)
        {
            ContactItem objContact = (ContactItem)p_objParams.objGenericMsgItem;

            if (p_objParams.ShowSubject)
                p_objContent.Heading = string.IsNullOrEmpty(objContact.Subject) ? objContact.FullName : objContact.Subject;
            AppendProperties(objContact, m_lstPropertyNames, p_objContent);
            AppendAttachmentsAndBody(p_objParams, p_objContent);
        }
    }
}
