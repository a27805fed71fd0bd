using System.IO;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Licence checks of the mail libraries and reading of the writers' property files.
    /// </summary>
    public class FileProtection
    {
        /// <summary>
        /// Checks the Aspose.Email licence file. No licence ships with the product, so the check fails.
        /// </summary>
        public bool IsValidAsposeLicense(string p_strLicensePath)
        {
            // The result is false whatever path is given.
            return false;
        }

        /// <summary>
        /// Checks the MailBee licence key. No licence key ships with the product, so the check fails.
        /// </summary>
        public bool IsValidMailBeeLicense(string p_strLicenseKey)
        {
            // The result is false whatever key is given.
            return false;
        }

        /// <summary>
        /// Returns the text of a property XML file; the files ship as plain XML.
        /// </summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            // The text is returned unchanged. A missing file throws FileNotFoundException to the
            // caller.
            return File.ReadAllText(p_strFilePath);
        }
    }
}
