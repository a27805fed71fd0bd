// Stand-in for MailBee.NET Outlook Converter (MailBee.Outlook.MsgConvert), which no registry serves.
// Only the members the product calls: .eml and MailBee messages to Outlook .msg files through MsgKit,
// .msg files to MailBee messages through MsgReader (see MimeSupport.cs).
// No licence: LicenseKey is accepted and ignored; nothing is checked or granted.
using MimeKit;
using Stubs;

namespace MailBee.Outlook
{
    /// <summary>Converts between MIME messages and Outlook .msg files.</summary>
    public class MsgConvert
    {
        /// <summary>Accepted and ignored: the stand-in has no licence to check.</summary>
        public static string LicenseKey { get; set; }

        /// <summary>Kept for the callers; the .msg files written are always Unicode.</summary>
        public bool MsgAsUnicode { get; set; }

        /// <summary>Converts an .eml file into an .msg file (an existing .msg file is replaced).</summary>
        public void EmlToMsg(string p_strEmlPath, string p_strMsgPath)
        {
            using (MimeMessage objMessage = MimeMessage.Load(p_strEmlPath))
                MimeHelper.WriteMsg(objMessage, p_strMsgPath, false);
        }

        /// <summary>Writes a MailBee message as an .msg file.</summary>
        public void MailMessageToMsg(MailBee.Mime.MailMessage p_objMessage, string p_strMsgPath)
        {
            MimeHelper.WriteMsg(p_objMessage.Composed(), p_strMsgPath, false);
        }

        /// <summary>Reads an .msg file into a MailBee message.</summary>
        public MailBee.Mime.MailMessage MsgToMailMessage(string p_strMsgPath)
        {
            return new MailBee.Mime.MailMessage(MimeHelper.ReadMsg(p_strMsgPath));
        }
    }
}
