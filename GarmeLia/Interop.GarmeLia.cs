/*
 * Declares the managed view of a COM component. ILotusNotesReader is the dual interface,
 * LotusNotesReader ties that same interface to a creatable class through CoClass, and
 * LotusNotesReaderClass forwards each extern call to the COM object. Because of the CoClass link,
 * new LotusNotesReader() in C# creates a LotusNotesReaderClass. Only GetUnReadStatus hands a value
 * back, through its ref short; every other member returns void.
 */
namespace GarmeLia {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// FDual lets callers use either the vtable or IDispatch with the DispIds. The declaration
    /// order sets the vtable slots, so reordering members breaks vtable calls.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [Guid("1BCB850E-9786-4A87-992A-045231B76180")]
    [ComImport()]
    public interface ILotusNotesReader {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void Initialize([MarshalAs(UnmanagedType.BStr)] [In()] string dominoServerName, [MarshalAs(UnmanagedType.BStr)] [In()] string nsfFileName, [MarshalAs(UnmanagedType.BStr)] [In()] string password);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Read();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void ReadView([MarshalAs(UnmanagedType.BStr)] [In()] string folderName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void CloseDBConnection();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void ReadOtherFolder();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void InitialiseOtherFolder();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void ReadOtherFolderView([MarshalAs(UnmanagedType.BStr)] [In()] string f_FolderName, [In()] short otherFolderIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        void ReadUsingNoteID([MarshalAs(UnmanagedType.BStr)] string NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        void ReadMailUsingNoteID(int NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        void AddBodyNAttachments(int NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        void GetUnReadStatus(int NoteID, ref short val);
    }
    
    /// <summary>
    /// This interface shares the Guid of ILotusNotesReader, so both names stand for the same COM
    /// interface; CoClass names the class that new should create.
    /// </summary>
    [Guid("1BCB850E-9786-4A87-992A-045231B76180")]
    [CoClass(typeof(LotusNotesReaderClass))]
    [ComImport()]
    public interface LotusNotesReader : ILotusNotesReader {
    }
    
    /// <summary>
    /// ClassInterface None stops the runtime from adding a class interface, so the object is
    /// reached only through ILotusNotesReader.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("FAE82028-04D3-4FC4-AC17-B1DE9B03579D")]
    [ComImport()]
    public class LotusNotesReaderClass : ILotusNotesReader, LotusNotesReader {
        /// <summary>
        /// extern with InternalCall leaves no managed body, so the runtime sends the call to the
        /// COM object; each DispId repeats the one on the interface member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Initialize([MarshalAs(UnmanagedType.BStr)] [In()] string dominoServerName, [MarshalAs(UnmanagedType.BStr)] [In()] string nsfFileName, [MarshalAs(UnmanagedType.BStr)] [In()] string password);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Read();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void ReadView([MarshalAs(UnmanagedType.BStr)] [In()] string folderName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void CloseDBConnection();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void ReadOtherFolder();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void InitialiseOtherFolder();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void ReadOtherFolderView([MarshalAs(UnmanagedType.BStr)] [In()] string f_FolderName, [In()] short otherFolderIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern void ReadUsingNoteID([MarshalAs(UnmanagedType.BStr)] string NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void ReadMailUsingNoteID(int NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern void AddBodyNAttachments(int NoteID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void GetUnReadStatus(int NoteID, ref short val);
    }
}
