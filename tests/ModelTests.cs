using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Tests
{
    public class ModelTests
    {
        [Fact]
        public void HashCodeCalculatorGivesTheMd5AndSha1OfAFile()
        {
            string strFile = Path.GetTempFileName();
            File.WriteAllText(strFile, "abc");
            Dictionary<enum_hash, string> dictHash = new HashCodeCalculator().ComputeAllHashForFile(strFile);
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", dictHash[enum_hash.MD5]);
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", dictHash[enum_hash.SHA1]);
        }

        [Fact]
        public void MailHashCodeDependsOnTheNamedPropertiesOnly()
        {
            HashCodeCalculator objCalculator = new HashCodeCalculator();
            Mail objMail1 = new Mail { Subject = "Report", To = "ann@acme.com", Body = "one" };
            Mail objMail2 = new Mail { Subject = "Report", To = "ann@acme.com", Body = "two" };
            List<string> lstNames = new List<string> { "Subject", "To" };

            Assert.Equal(objCalculator.getMailHashCode(objMail1, lstNames), objCalculator.getMailHashCode(objMail2, lstNames));
            Assert.NotEqual(objCalculator.getMailHashCode(objMail1), objCalculator.getMailHashCode(objMail2));
            objMail2.Subject = "Other";
            Assert.NotEqual(objCalculator.getMailSHA1HashCode(objMail1, lstNames), objCalculator.getMailSHA1HashCode(objMail2, lstNames));
        }

        [Fact]
        public void UniqueIdJoinsReaderMailboxFolderAndItem()
        {
            Assert.Equal("r1|mailbox|Inbox|42", new MailID("r1", "mailbox", "Inbox", "42").GetUniqueID());
            Assert.NotEqual(new MailID("r1", "mailbox", "Inbox", "42").GetUniqueID(), new MailID("r1", "mailbox", "Sent", "42").GetUniqueID());
            Assert.Equal("|||", new Mail().m_objMail_ID.GetUniqueID());
        }
    }
}
