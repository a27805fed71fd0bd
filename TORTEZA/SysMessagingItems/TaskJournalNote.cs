using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A task (to do) as the reader hands it on; the writers read its public properties.
    /// </summary>
    public class TaskItem : GenericMessageItem
    {
        #region Constructors
        /// <summary>
        /// The id is created here, so a new task never has a null Task_ID.
        /// </summary>
        public TaskItem()
        {
            Task_ID = new TaskID();
        }
        #endregion

        #region Properties
        public TaskID Task_ID { get; set; }
        public string FolderPath { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public int ActualWork { get; set; }
        public int BodyFormat { get; set; }
        public int DelegationState { get; set; }
        public int FlagIcon { get; set; }
        public int Flags { get; set; }
        public int FlagStatus { get; set; }
        public int Ownership { get; set; }
        public int Priority { get; set; }
        public int Sensitivity { get; set; }
        public int TaskHistory { get; set; }
        public int TaskMode { get; set; }
        public int TaskState { get; set; }
        /// <summary>
        /// Named ObjectRecurrence here but RecurrenceObject on AppointmentItem; a writer that reads
        /// by property name needs both names.
        /// </summary>
        public Recurrence ObjectRecurrence { get; set; }
        #endregion
    }

    /// <summary>
    /// A journal entry as the reader hands it on; the writers read its public properties.
    /// </summary>
    public class JournalItem : GenericMessageItem
    {
        #region Constructors
        /// <summary>
        /// The id is created here, so a new journal entry never has a null Journal_ID.
        /// </summary>
        public JournalItem()
        {
            Journal_ID = new JournalID();
        }
        #endregion

        #region Properties
        public JournalID Journal_ID { get; set; }
        public string FolderPath { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
        public int Priority { get; set; }
        public int BodyFormat { get; set; }
        public int LogFlags { get; set; }
        public int TaskMode { get; set; }
        #endregion
    }

    /// <summary>
    /// A sticky note; the writers read its public properties.
    /// </summary>
    public class NoteItem : GenericMessageItem
    {
        #region Constructors
        /// <summary>
        /// Nothing here sets m_objIPMClassType to NOTE, so a note keeps the default Mail.
        /// </summary>
        public NoteItem()
        {
            Note_ID = new NoteID();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Unlike the other items, a note has no FolderPath, SenderName or ReceivedTime.
        /// </summary>
        public NoteID Note_ID { get; set; }
        /// <summary>
        /// Position of the note, held as plain ints.
        /// </summary>
        public int Top { get; set; }
        public int Left { get; set; }
        public int Color { get; set; }
        public int Priority { get; set; }
        public int TaskMode { get; set; }
        #endregion
    }
}
