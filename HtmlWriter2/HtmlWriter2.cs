/*
 * Abstract base for writers used through IWriter. Subclasses supply the writer ID, release, and
 * folder and item export, while the base owns four export events and a disk-full continue flag.
 * Subclasses report outcomes through the Raise methods, each of which invokes its event only when
 * a handler is attached, so raising with no subscribers does nothing.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.MessagingHelper;


namespace HtmlWriter2
{
    public abstract class HtmlWriter2 : IWriter
    {
        /// <summary>
        /// Holds the DiskFullContinue value, false until set; being public, it can also be changed
        /// directly.
        /// </summary>
        public bool m_blDiskFullContinue = false;

        public abstract Guid GetWriterID();

        public abstract void Release();

        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, TORTEZA.Writer.CreateParams[] p_objParams);

        public abstract bool AddItem(Folder p_objFolder, TORTEZA.Writer.CreateParams p_objParams);

        public event ExportSuccess OnExportSuccess;

        public event ExportFailure OnExportFailure;

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFileNameChanged onExportFileNameChanged;

        #region PUBLIC_FUNCTIONS

        ////*********************************************************************************
        ///<description>
        ///    Function to raise the OnExportSuccess event
        /// </descrption>
        ///**********************************************************************************
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            // Handlers run synchronously on the caller's thread, and any exception they throw
            // reaches the caller, since nothing here catches it.
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }

        }

        ////*********************************************************************************
        ///<description>
        ///    Function to raise the OnExportFailure event
        /// </descrption>
        ///**********************************************************************************
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }

        }

        ////*********************************************************************************
        ///<description>
        ///    Function to raise the OnExportDriveFull event
        /// </descrption>
        ///**********************************************************************************
        public void RaiseOnExportDriveFull()
        {
            // Takes no item information; subscribers learn only that the drive filled during
            // export.
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }

        }

        /// <summary>
        /// Raises the onExportFileNameChanged event
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }


        #region PUBLIC_PROPERTIES
        /// <summary>
        /// Reads and writes m_blDiskFullContinue directly, so the property and the field are the
        /// same state.
        /// </summary>
        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }
        #endregion

        #endregion
    }
}
