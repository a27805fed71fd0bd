using System.Data;


namespace NSFConverter
{
    /// <summary>
    /// Represents the WriteContactEntry class.
    /// </summary>
    internal class WriteContactentry
    {
        #region Variables Declaration
        internal string m_strDestPath;
        internal DataTable m_ObjDTContact;
        #endregion Variables Declaration
        /// <summary>
        /// Represnts the WriteContactEntry method.
        /// </summary>
        /// <param name="p_strDestPath">represents the p_strDestPath</param>
        /// <param name="p_ObjDTContact">represents DataTable p_ObjDTContact</param>
        internal WriteContactentry(string p_strDestPath, DataTable p_ObjDTContact)
        {
            // Neither argument is checked; null values are stored as given.
            m_strDestPath = p_strDestPath;
            // The table is kept by reference, so the caller and this object see the same rows.
            m_ObjDTContact = p_ObjDTContact;
        }
    }
   

}
