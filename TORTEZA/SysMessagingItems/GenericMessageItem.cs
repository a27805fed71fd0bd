using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of an item by its IPM message class.
    /// </summary>
    public enum IPMClassType
    {
        /// <summary>
        /// Mail is value 0 and so the default: every item keeps Mail here unless it is set.
        /// </summary>
        Mail,
        NOTE
    }

    /// <summary>
    /// Base of every item that a reader hands on and a writer exports (mail, contact, appointment, task,
    /// journal entry, sticky note). The writers switch on the runtime type name of the derived class and
    /// read item data by reflection from its public properties.
    /// </summary>
    public class GenericMessageItem
    {
        #region Public Data
        /// <summary>IPM class of the item.</summary>
        public IPMClassType m_objIPMClassType;

        /// <summary>Custom (user defined) properties of the item: name to value.</summary>
        public Hashtable m_objCustomPropertiesHash = new Hashtable();
        #endregion

        #region Constructors
        public GenericMessageItem()
        {
            // Attachments starts empty so callers can add without a null check; the public setter
            // can still put null back.
            Attachments = new ArrayList();
            // Starts at 1 (normal), so a reader that never sets importance hands on a normal item.
            Importance = (int)MailImportance.olImportanceNormal;
        }
        #endregion

        #region Properties
        /// <summary>Attachments of the item (<see cref="Attachment"/> objects).</summary>
        public ArrayList Attachments { get; set; }

        /// <summary>Subject (title) of the item.</summary>
        public string Subject { get; set; }

        /// <summary>Plain text body.</summary>
        public string Body { get; set; }

        /// <summary>RTF body, when the item has one.</summary>
        public string RTFBody { get; set; }

        /// <summary>Importance: 0 low, 1 normal, 2 high (see <see cref="MailImportance"/>).</summary>
        public int Importance { get; set; }

        /// <summary>
        /// Class name of the item as the writers compare it, e.g. "torteza.sysmessagingitems.appointmentitem".
        /// </summary>
        public string IPMClass
        {
            // Built from the runtime type name, so renaming or moving a derived class changes the
            // text the writers compare.
            get { return GetType().ToString().ToLower(); }
        }
        #endregion
    }

    /// <summary>
    /// Importance of an item; the int value is what <see cref="GenericMessageItem.Importance"/> holds.
    /// </summary>
    public enum MailImportance
    {
        /// <summary>
        /// Changing these values shifts the meaning of Importance numbers already set.
        /// </summary>
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    /// <summary>
    /// Raised with each attachment that a mail conversion finds.
    /// </summary>
    public delegate void AttachmentFound(Attachment p_objAttachment);
}
