/*
 * Abstract IWriter base class for the PDF writer. It holds the four export events, their Raise
 * helpers and the DiskFullContinue flag. A subclass implements the abstract item and folder
 * methods and calls the Raise helpers to report each result.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace PDFWriter
{
    /// <summary>
    /// Base of the PDF writer: its four events and the disk-full setting; the manager writes the items.
    /// </summary>
    public abstract class PDFWriter : IWriter
    {
        /// <summary>
        /// The public field and the DiskFullContinue property share this value. The default false
        /// means a failed item is not retried.
        /// </summary>
        public bool m_blDiskFullContinue = false;

        #region Events
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Each Raise helper checks for subscribers first, so raising with none does nothing. An
        /// exception from a handler goes back to the caller.
        /// </summary>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        /// <summary>
        /// Takes no arguments; PDFManager attaches this helper to every converter's drive-full
        /// event.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }
        #endregion

        /// <summary>True to try an item once more after the drive was full.</summary>
        public bool DiskFullContinue
        {
            // The property reads and writes the public field directly, with no checks.
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }

        #region Virtual functions
        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        public abstract Guid GetWriterID();

        public abstract void Release();
        #endregion
    }
}
