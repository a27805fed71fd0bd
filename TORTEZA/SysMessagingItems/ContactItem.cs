/*
 * Holds one contact as plain settable properties, grouped into name and organisation, e-mail and
 * web, phone and fax, and addresses. The constructor creates the Contact_ID object, so a new
 * contact starts with an id object rather than null. Every other property starts at its default:
 * null for each string and DateTime.MinValue for ReceivedTime. Nothing here checks, trims or
 * formats a value, so each one holds exactly what was assigned.
 */
namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A contact (person document) as the reader hands it on; the writers read its public properties.
    /// </summary>
    public class ContactItem : GenericMessageItem
    {
        #region Constructors
        /// <summary>
        /// Only Contact_ID is set here. Its setter is public, so a caller can still replace it, or
        /// set it to null, after construction.
        /// </summary>
        public ContactItem()
        {
            Contact_ID = new ContactID();
        }
        #endregion

        #region Properties
        public ContactID Contact_ID { get; set; }

        /// <summary>Folder path of the contact inside its mailbox (the name is as the callers spell it).</summary>
        public string FoldePath { get; set; }
        public string SenderName { get; set; }
        /// <summary>
        /// A contact that never gets this set keeps DateTime.MinValue, so a reader of this value
        /// cannot tell "unset" from a real time.
        /// </summary>
        public System.DateTime ReceivedTime { get; set; }

        #region Name and organisation
        /// <summary>
        /// FullName is stored apart from FirstName, MiddleName and LastName. Nothing here builds
        /// one from the others, so they can disagree.
        /// </summary>
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Suffix { get; set; }
        public string NickName { get; set; }
        public string Categories { get; set; }

        /// <summary>Gender as text; empty when not known.</summary>
        public string Gender { get; set; }

        /// <summary>Birthday as a date text; empty when not known.</summary>
        public string Birthday { get; set; }

        /// <summary>Anniversary as a date text; empty when not known.</summary>
        public string Anniversary { get; set; }
        public string Location { get; set; }
        public string Profession { get; set; }
        public string OfficeLocation { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Department { get; set; }
        public string Spouse { get; set; }
        public string AssistantName { get; set; }
        public string ManagerName { get; set; }
        public string Children { get; set; }
        #endregion

        #region E-mail, IM and web
        /// <summary>
        /// There are three fixed slots rather than a list, so a contact with a fourth address has
        /// no place for it here.
        /// </summary>
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string IMAddress { get; set; }
        public string PersonalHomePage { get; set; }
        public string BusinessHomePage { get; set; }
        public string WebPage { get; set; }
        #endregion

        #region Phone and fax numbers
        /// <summary>
        /// Numbers are kept as text, so any spacing, prefix or extension stays as given and is
        /// never parsed.
        /// </summary>
        public string BusinessTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string PagerNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string OtherFaxNumber { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string ISDNNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        #endregion

        #region Addresses
        /// <summary>
        /// Business and home addresses each have a whole-address text as well as separate parts.
        /// Nothing keeps the whole text and its parts in step.
        /// </summary>
        public string BusinessAddress { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostOfficeBox { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressPostOfficeBox { get; set; }
        /// <summary>
        /// Other addresses have only the separate parts; there is no whole-address property for
        /// them as there is for business and home.
        /// </summary>
        public string OtherAddressStreet { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressPostOfficeBox { get; set; }
        #endregion
        #endregion
    }
}
