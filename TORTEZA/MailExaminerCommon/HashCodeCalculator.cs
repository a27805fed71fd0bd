using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Hash algorithms of <see cref="HashCodeCalculator"/>.</summary>
    public enum enum_hash
    {
        MD5,
        SHA1
    }

    /// <summary>
    /// MD5 and SHA1 hash codes of files and of items. An item's hash is computed from the text of the
    /// named public properties (or fields) of the item, in the order given, so two items with the same
    /// values get the same hash. Hash codes are upper-case hex strings.
    /// </summary>
    public class HashCodeCalculator
    {
        #region Private Data
        /// <summary>Properties a mail's hash is computed from when no list is given.</summary>
        private static readonly string[] m_strMailProperties = { "SenderEmailAddress", "To", "CC", "BCC", "Subject", "SentOn", "Body" };

        /// <summary>Properties an appointment's hash is computed from when no list is given.</summary>
        private static readonly string[] m_strAppointmentProperties = { "Organizer", "Subject", "Start", "End", "Location", "Body" };
        #endregion

        #region Objects
        /// <summary>
        /// Hash of the values of the named properties of an object; with no names, of all its public properties.
        /// </summary>
        public string getHash(object p_obj, List<string> p_lstProperties, enum_hash p_enumHash)
        {
            // The text is hashed as UTF-8. For example, with the names {"Subject", "Body"},
            // Subject "Hi" and Body null, the bytes hashed are those of "Hi\n\n".
            return ComputeHash(Encoding.UTF8.GetBytes(GetPropertiesText(p_obj, p_lstProperties)), p_enumHash);
        }

        /// <summary>
        /// Changing the default property list, or its order, changes every mail hash, so hashes
        /// stored earlier no longer match.
        /// </summary>
        public string getMailHashCode(Mail p_objMail)
        {
            return getHash(p_objMail, m_strMailProperties.ToList(), enum_hash.MD5);
        }

        public string getMailHashCode(Mail p_objMail, List<string> p_lstProperties)
        {
            return getHash(p_objMail, p_lstProperties, enum_hash.MD5);
        }

        public string getMailSHA1HashCode(Mail p_objMail)
        {
            return getHash(p_objMail, m_strMailProperties.ToList(), enum_hash.SHA1);
        }

        public string getMailSHA1HashCode(Mail p_objMail, List<string> p_lstProperties)
        {
            return getHash(p_objMail, p_lstProperties, enum_hash.SHA1);
        }

        public string GetAppointmentHashCode(AppointmentItem p_objAppointment)
        {
            return getHash(p_objAppointment, m_strAppointmentProperties.ToList(), enum_hash.MD5);
        }

        public string GetCalendarHashCode(AppointmentItem p_objAppointment, List<string> p_lstProperties)
        {
            return getHash(p_objAppointment, p_lstProperties, enum_hash.MD5);
        }

        public string GetAppointmentSHA1HashCode(AppointmentItem p_objAppointment)
        {
            return getHash(p_objAppointment, m_strAppointmentProperties.ToList(), enum_hash.SHA1);
        }

        public string GetCalendarSHA1HashCode(AppointmentItem p_objAppointment, List<string> p_lstProperties)
        {
            return getHash(p_objAppointment, p_lstProperties, enum_hash.SHA1);
        }

        /// <summary>
        /// With no list, the hash covers every public property of the metadata, in ordinal name
        /// order.
        /// </summary>
        public string GetDocumentHashCode(MetaDataProperties p_objMetaData)
        {
            return getHash(p_objMetaData, null, enum_hash.MD5);
        }

        public string GetDocumentHashCode(MetaDataProperties p_objMetaData, List<string> p_lstProperties)
        {
            return getHash(p_objMetaData, p_lstProperties, enum_hash.MD5);
        }

        public string GetDocumentSHA1HashCode(MetaDataProperties p_objMetaData)
        {
            return getHash(p_objMetaData, null, enum_hash.SHA1);
        }

        public string GetDocumentSHA1HashCode(MetaDataProperties p_objMetaData, List<string> p_lstProperties)
        {
            return getHash(p_objMetaData, p_lstProperties, enum_hash.SHA1);
        }
        #endregion

        #region Files
        /// <summary>
        /// Hash of the content of a file.
        /// </summary>
        public string getHash(string p_strFilePath, enum_hash p_enumHash)
        {
            // The file is read as a stream, so it is never loaded into memory whole. A missing
            // file throws.
            using (FileStream l_objStream = File.OpenRead(p_strFilePath))
            using (HashAlgorithm l_objAlgorithm = CreateAlgorithm(p_enumHash))
            {
                return ToHex(l_objAlgorithm.ComputeHash(l_objStream));
            }
        }

        /// <summary>
        /// MD5 and SHA1 of the content of a file.
        /// </summary>
        public Dictionary<enum_hash, string> ComputeAllHashForFile(string p_strFilePath)
        {
            Dictionary<enum_hash, string> l_dictHash = new Dictionary<enum_hash, string>();
            // The file is read twice, once for each algorithm.
            l_dictHash[enum_hash.MD5] = getHash(p_strFilePath, enum_hash.MD5);
            l_dictHash[enum_hash.SHA1] = getHash(p_strFilePath, enum_hash.SHA1);
            return l_dictHash;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Text of the values of the named public properties or fields, one per line; a name the object
        /// does not have gives an empty line. With no names: every public property, in name order.
        /// </summary>
        private static string GetPropertiesText(object p_obj, List<string> p_lstProperties)
        {
            // The object must not be null.
            Type l_objType = p_obj.GetType();
            IEnumerable<string> l_strNames = p_lstProperties;
            // An ordinal sort fixes the order, so the text, and therefore the hash, does not
            // depend on the order reflection returns.
            if (p_lstProperties == null || p_lstProperties.Count == 0)
                l_strNames = l_objType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal);

            StringBuilder l_sbText = new StringBuilder();
            foreach (string l_strName in l_strNames)
            {
                object l_objValue = null;
                // Names match case-sensitively. A property is looked for first; a field is used
                // only when no property has that name.
                PropertyInfo l_objProperty = l_objType.GetProperty(l_strName, BindingFlags.Public | BindingFlags.Instance);
                if (l_objProperty != null)
                {
                    l_objValue = l_objProperty.GetValue(p_obj, null);
                }
                else
                {
                    FieldInfo l_objField = l_objType.GetField(l_strName, BindingFlags.Public | BindingFlags.Instance);
                    if (l_objField != null)
                        l_objValue = l_objField.GetValue(p_obj);
                }
                // Convert.ToString gives "" for null, so a null value and an empty value hash
                // alike. The invariant culture makes dates and numbers produce the same text on
                // every machine.
                l_sbText.Append(Convert.ToString(l_objValue, CultureInfo.InvariantCulture)).Append('\n');
            }
            return l_sbText.ToString();
        }

        private static string ComputeHash(byte[] p_bytData, enum_hash p_enumHash)
        {
            using (HashAlgorithm l_objAlgorithm = CreateAlgorithm(p_enumHash))
            {
                return ToHex(l_objAlgorithm.ComputeHash(p_bytData));
            }
        }

        private static HashAlgorithm CreateAlgorithm(enum_hash p_enumHash)
        {
            // Any value other than SHA1 gives MD5.
            if (p_enumHash == enum_hash.SHA1)
                return System.Security.Cryptography.SHA1.Create();
            return System.Security.Cryptography.MD5.Create();
        }

        private static string ToHex(byte[] p_bytHash)
        {
            // For example, bytes 0A 1B become "0A-1B" and then "0A1B". An MD5 hash gives 32
            // characters, and SHA1 gives 40.
            return BitConverter.ToString(p_bytHash).Replace("-", string.Empty);
        }
        #endregion
    }
}
