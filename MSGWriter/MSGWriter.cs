/*
 * Defines an abstract export writer that implements IWriter and lets callers subscribe to four
 * notifications: an item exported, an item failed, a full drive, and a changed output file name.
 * Subclasses do the actual export through the abstract folder and item members. They report
 * outcomes by calling the public Raise methods, which invoke whatever handlers are subscribed at
 * that moment. DiskFullContinue is shared state that a subclass can read to decide whether to
 * retry a save that failed.
 */
namespace MSGWriter
{
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public abstract class MSGWriter : IWriter
    {
        /// <summary>
        /// Backing delegate fields for the four events. Each holds the combined invocation list, or
        /// null when nothing is subscribed, and is changed only through the event accessors below.
        /// </summary>
        private ExportSuccess OnExportSuccessEvent;
        private ExportFailure OnExportFailureEvent;
        private ExportDriveFull OnExportDriveFullEvent;
        private ExportFileNameChanged OnExportFileNameChangedEvent;
        /// <summary>
        /// Public, and also exposed through DiskFullContinue, so either can change it. It is false
        /// by default, and MSGManager retries a failed save only while it is true.
        /// </summary>
        public bool m_blDiskFullContinue = false;

        public event ExportSuccess OnExportSuccess
        {
            // Subscribes without locking: read the current list, build a combined delegate, and
            // publish it with CompareExchange only if the field still holds the value read. If
            // another thread swapped the field in between, CompareExchange returns that newer
            // value and the loop retries from it, so no concurrent subscription is lost.
            add
            {
                ExportSuccess success;
                ExportSuccess eptsuccess = this.OnExportSuccessEvent;
                do
                {
                    success = eptsuccess;
                    ExportSuccess newSuccess = (ExportSuccess)Delegate.Combine(success, value);
                    eptsuccess = Interlocked.CompareExchange<ExportSuccess>(ref this.OnExportSuccessEvent, newSuccess, success);
                }
                while (eptsuccess != success);
            }
            // Same compare-and-swap loop using Delegate.Remove. Removing a handler that is not
            // subscribed leaves the list unchanged, and removing the last one leaves the field
            // null.
            remove
            {
                ExportSuccess success;
                ExportSuccess eptsuccess = this.OnExportSuccessEvent;
                do
                {
                    success = eptsuccess;
                    ExportSuccess newSuccess = (ExportSuccess)Delegate.Remove(success, value);
                    eptsuccess = Interlocked.CompareExchange<ExportSuccess>(ref this.OnExportSuccessEvent, newSuccess, success);
                }
                while (eptsuccess != success);
            }
        }

        /// <summary>
        /// Same compare-and-swap add and remove pattern as OnExportSuccess, applied to the failure
        /// delegate.
        /// </summary>
        public event ExportFailure OnExportFailure
        {
            add
            {
                ExportFailure failure;
                ExportFailure eptFailure = this.OnExportFailureEvent;
                do
                {
                    failure = eptFailure;
                    ExportFailure newFailure = (ExportFailure)Delegate.Combine(failure, value);
                    eptFailure = Interlocked.CompareExchange<ExportFailure>(ref this.OnExportFailureEvent, newFailure, failure);
                }
                while (eptFailure != failure);
            }
            remove
            {
                ExportFailure failure;
                ExportFailure eptFailure = this.OnExportFailureEvent;
                do
                {
                    failure = eptFailure;
                    ExportFailure newFailure = (ExportFailure)Delegate.Remove(failure, value);
                    eptFailure = Interlocked.CompareExchange<ExportFailure>(ref this.OnExportFailureEvent, newFailure, failure);
                }
                while (eptFailure != failure);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern for the parameterless drive-full delegate.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull
        {
            add
            {
                ExportDriveFull full;
                ExportDriveFull eptDriveFull = this.OnExportDriveFullEvent;
                do
                {
                    full = eptDriveFull;
                    ExportDriveFull newDriveFull = (ExportDriveFull)Delegate.Combine(full, value);
                    eptDriveFull = Interlocked.CompareExchange<ExportDriveFull>(ref this.OnExportDriveFullEvent, newDriveFull, full);
                }
                while (eptDriveFull != full);
            }
            remove
            {
                ExportDriveFull full;
                ExportDriveFull eptDriveFull = this.OnExportDriveFullEvent;
                do
                {
                    full = eptDriveFull;
                    ExportDriveFull newDriveFull = (ExportDriveFull)Delegate.Remove(full, value);
                    eptDriveFull = Interlocked.CompareExchange<ExportDriveFull>(ref this.OnExportDriveFullEvent, newDriveFull, full);
                }
                while (eptDriveFull != full);
            }
        }

        /// <summary>
        /// The lower-case name is used as declared. This event is backed by
        /// OnExportFileNameChangedEvent and raised through RaiseOnFileNameChanged.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged
        {
            add
            {
                ExportFileNameChanged changed;
                ExportFileNameChanged eptonExportFileNameChanged = this.OnExportFileNameChangedEvent;
                do
                {
                    changed = eptonExportFileNameChanged;
                    ExportFileNameChanged newChanged = (ExportFileNameChanged)Delegate.Combine(changed, value);
                    eptonExportFileNameChanged = Interlocked.CompareExchange<ExportFileNameChanged>(ref this.OnExportFileNameChangedEvent, newChanged, changed);
                }
                while (eptonExportFileNameChanged != changed);
            }
            remove
            {
                ExportFileNameChanged changed;
                ExportFileNameChanged eptonExportFileNameChanged = this.OnExportFileNameChangedEvent;
                do
                {
                    changed = eptonExportFileNameChanged;
                    ExportFileNameChanged newChanged = (ExportFileNameChanged)Delegate.Remove(changed, value);
                    eptonExportFileNameChanged = Interlocked.CompareExchange<ExportFileNameChanged>(ref this.OnExportFileNameChangedEvent, newChanged, changed);
                }
                while (eptonExportFileNameChanged != changed);
            }
        }
        
        /// <summary>
        /// Invokes the subscribed handlers synchronously on the caller's thread, passing the item
        /// details. It does nothing when no handler is subscribed, and an exception thrown by a
        /// handler propagates to the caller.
        /// </summary>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (this.OnExportSuccessEvent != null)
            {
                this.OnExportSuccessEvent(p_Info);
            }
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (this.OnExportFailureEvent != null)
            {
                this.OnExportFailureEvent(p_Info);
            }
        }

        /// <summary>
        /// Parameterless notification. MSGManager forwards the drive-full events of its helper and
        /// of each of its converters here.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (this.OnExportDriveFullEvent != null)
            {
                this.OnExportDriveFullEvent();
            }
        }

        /// <summary>
        /// MSGManager forwards the mail converter's eOnLongPathToExport event through this method,
        /// passing the file info along unchanged.
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (this.OnExportFileNameChangedEvent != null)
            {
                this.OnExportFileNameChangedEvent(p_objEptFileInfo);
            }
        }
        /// <summary>
        /// Property view of m_blDiskFullContinue. Setting either one changes the same value.
        /// </summary>
        public bool DiskFullContinue
        {
            get
            {
                return this.m_blDiskFullContinue;
            }
            set
            {
                this.m_blDiskFullContinue = value;
            }
        }     

        #region Virtual functions

        /// <summary>
        /// Contract for concrete writers: build the folder hierarchy, write items given as message
        /// items or as create parameters, report a writer identity, and release the writer.
        /// </summary>
        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        public abstract Guid GetWriterID();
        
        public abstract void Release();

        #endregion
    }
}
