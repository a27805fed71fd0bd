using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    #region Delegates
    /// <summary>Raised when an item was exported.</summary>
    public delegate void ExportSuccess(ItemInfo p_objItemInfo);

    /// <summary>Raised when an item could not be exported.</summary>
    public delegate void ExportFailure(ItemInfo p_objItemInfo);

    /// <summary>Raised when the destination drive is full.</summary>
    public delegate void ExportDriveFull();

    /// <summary>Raised when a writer had to save a file under another name than the one asked for.</summary>
    public delegate void ExportFileNameChanged(ExportFileInfo p_objExportFileInfo);
    #endregion

    /// <summary>
    /// A writer plug-in: turns the items of a folder into files of its format.
    /// </summary>
    public interface IWriter
    {
        /// <summary>
        /// Handlers are raised per item, so one call can raise many of them.
        /// </summary>
        event ExportSuccess OnExportSuccess;
        event ExportFailure OnExportFailure;
        event ExportDriveFull OnExportDriveFull;
        /// <summary>
        /// Spelled with a lower-case "on", unlike the other events; implementers have to match that
        /// name.
        /// </summary>
        event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>True to go on writing (and retry once) when the drive was full.</summary>
        bool DiskFullContinue { get; set; }

        /// <summary>Creates the folder's path under the writer's destination.</summary>
        bool AddFolder(Folder p_objFolder);

        bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        /// <summary>
        /// Takes items that already have their settings, unlike the overload that takes raw items.
        /// </summary>
        bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);

        /// <summary>Writes one item as its <see cref="CreateParams"/> say; true when the file was written.</summary>
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        /// <summary>
        /// Identifies the writer plug-in.
        /// </summary>
        Guid GetWriterID();

        void Release();
    }

    /// <summary>
    /// Entry point of a writer plug-in assembly. The writer loader looks for the class whose base is this
    /// abstract class (by its name "IWriterFactory") and calls <see cref="CreateInstance"/>.
    /// </summary>
    public abstract class IWriterFactory
    {
        /// <summary>
        /// Creates one writer from the given parameters.
        /// </summary>
        public abstract IWriter CreateInstance(CreateWriterParams p_objCreateParam);
    }

    /// <summary>
    /// Kind of an exported item. Names that callers spell differently for the same kind have the same value.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Alias names give no new values, so a switch can't have cases for both Mail and Email.
        /// ToString of an aliased value may return either name.
        /// </summary>
        Mail = 0,
        Email = Mail,
        Appointment = 1,
        Calander = Appointment,
        Calender = Appointment,
        /// <summary>
        /// Contact (2) and Contacts (3) are different values, not aliases.
        /// </summary>
        Contact = 2,
        Contacts = 3,
        Journal = 4,
        Task = 5,
        Note = 6,
        StickyNote = Note
    }

    /// <summary>
    /// Mode of a writer: which items it is given.
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// The only mode there is.
        /// </summary>
        AllItem
    }
}
