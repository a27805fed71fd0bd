using System.Collections.Specialized;

namespace NSFConverter
{
    /// <summary>
    /// Class that holds NSF file list and Export related filters
    /// </summary>
    public class ExportThreadData
    {
        /// <summary>
        /// Carries the NSF file list and its filter set together as one object.
        /// </summary>
        public ListDictionary NSFList;
        public NSFFilterOption FilterOptions;
    }
}
