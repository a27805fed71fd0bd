/*
 * Declares data types with no behaviour: a struct of boolean requisite flags and enums for file
 * types, message choices and message icons.
 */
using System.Windows.Forms;
using PrinoVex;
using System.Timers;

namespace PrinoVex.Gadgets 
{
    /// <summary>
    /// A default instance has every flag false.
    /// </summary>
    public struct Requisite
    {
        public bool LotusNotes;
        public bool Outlook;
        public bool Redemption;
        public bool Novell;
        public bool NLSXBE;
        public bool OutlookConfigured;
        public bool AccessToFileSystem;
        public bool FrameWork35;
        public bool Office;
        public bool OfficeUpgrade;
    }

    public enum FileType 
    { 
        PDF
    }

    // Choices available for message display purpose.
    public enum Choice 
    { 
        /// <summary>
        /// First member, so a default Choice is YESNO.
        /// </summary>
        YESNO
        ,        
        YES
        ,
        NO 
        ,        
        OK
    }

    public enum IconType
    {
        ERROR
        ,
        WARNING       
        ,
        INFORMATION        
        ,
        QUESTION                
    }
}
