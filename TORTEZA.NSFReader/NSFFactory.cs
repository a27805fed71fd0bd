using System;
using log4net;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.NSFReader
{
    /// <summary>
    /// What the NSF reader is made with: the mailbox to read, where it may put temporary files, and the licence mode.
    /// </summary>
    public class NSFCreateParam : CreateParam
    {
        #region Public Data
        /// <summary>True in the demo version: the reader hands on only the first items of each folder.</summary>
        public bool m_IsDemoVersion;

        /// <summary>Folder for the reader's temporary files.</summary>
        public string m_strDestinationPath;

        /// <summary>Path of the mailbox (.nsf) to read.</summary>
        public string m_strSourcePath;
        #endregion
    }

    /// <summary>
    /// Makes the NSF reader.
    /// </summary>
    public class NSFFactory
    {
        #region Constants
        /// <summary>Class id of the NSF reader, as ReadingManager asks for it.</summary>
        public const string NSF_READER_CLSID = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        #endregion

        /// <summary>
        /// One logger, named "NSFFactory", is shared by every factory instance.
        /// </summary>
        private static readonly ILog m_objLogFile = LogManager.GetLogger("NSFFactory");

        /// <summary>
        /// Makes the reader of the mailbox that <paramref name="p_objCreateParam"/> names.
        /// </summary>
        /// <param name="p_objCreateParam">Mailbox, temporary folder and licence mode.</param>
        /// <param name="p_strCLSID">Class id of the reader; only <see cref="NSF_READER_CLSID"/> is known.</param>
        /// <returns>The reader, or null for an unknown class id.</returns>
        public IReader2 CreateInstance(NSFCreateParam p_objCreateParam, string p_strCLSID)
        {
            // If the reader's constructor throws, the error is logged and the caller gets null,
            // the same as for an unknown class id.
            try
            {
                // The class id is compared without regard to case, so the lower-case and
                // upper-case forms of the same id both match. A null parameter or a null class id
                // gives null without throwing.
                if (p_objCreateParam != null && string.Equals(p_strCLSID, NSF_READER_CLSID, StringComparison.OrdinalIgnoreCase))
                    return new NSFDatabaseReader(p_objCreateParam, NSF_READER_CLSID);
            }
            catch (Exception ex)
            {
                // Only the message and the stack trace are logged; the exception itself is not
                // passed to log4net.
                m_objLogFile.Error("NSFFactory class : CreateInstance() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return null;
        }
    }
}
