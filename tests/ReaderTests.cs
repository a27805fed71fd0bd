using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.NSFReader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Tests
{
    public class ReaderTests
    {
        private const string READER_CLSID = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        /// <summary>Writes a mailbox file (the Notes engine stand-in's format) named jdoe.nsf.</summary>
        internal static string WriteMailbox(string p_strFolders)
        {
            string strDir = Path.Combine(Path.GetTempPath(), "ReaderTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            string strPath = Path.Combine(strDir, "jdoe.nsf");
            File.WriteAllText(strPath, "<database title='Jane Doe' replicaid='85257F2A0034D1C2'>" + p_strFolders + "</database>");
            return strPath;
        }

        internal static string Memo(string p_strSubject, string p_strPosted, string p_strItems = "")
        {
            return "<document form='Memo' unid='" + Guid.NewGuid().ToString("N") + "'><item name='Subject'><text>" + p_strSubject + "</text></item>" +
                   "<item name='PostedDate'><datetime>" + p_strPosted + "</datetime></item>" + p_strItems + "</document>";
        }

        private static string Inbox(int p_iMails)
        {
            return "<folder name='Inbox'>" + string.Concat(Enumerable.Range(1, p_iMails).Select(i => Memo("Mail " + i, "20180110T090000,00"))) + "</folder>";
        }

        /// <summary>
        /// Scans as ReadingManager.ReaderObject does when the program is started as DEMO (NSFFactory, its nine events, Scan)
        /// and returns the events in order.
        /// </summary>
        private static List<object> Scan(string p_strPath, FilterOption p_objFilter, out bool p_bCompleted, Action<IReader2, object> p_objOnEvent = null)
        {
            NSFCreateParam objParam = new NSFCreateParam { m_IsDemoVersion = true, m_strDestinationPath = Path.GetTempPath(), m_strSourcePath = p_strPath };
            IReader2 objReader = new NSFFactory().CreateInstance(objParam, READER_CLSID);
            List<object> lstEvents = new List<object>();
            Action<object> objAdd = o => { lstEvents.Add(o); p_objOnEvent?.Invoke(objReader, o); };
            objReader.eGetMailbox += o => objAdd(o);
            objReader.eGetFolder += o => objAdd(o);
            objReader.eGetMail += o => objAdd(o);
            objReader.eventContactFound += o => objAdd(o);
            objReader.eventCalendarFound += o => objAdd(o);
            objReader.eventTaskFound += o => objAdd(o);
            objReader.eventJournalFound += o => objAdd(o);
            objReader.eFolderItemsCompletion += o => objAdd(o);
            objReader.eGetPercentage += i => objAdd(i);

            CheckItemType objTypes = new CheckItemType { bCkhMail = true, bCkhContact = true, bCkhCalendar = true, bCkhTask = true, bCkhJournal = true };
            ScanParams objScanParams = new ScanParams(ScanType.Mailbox, 1, Mode.Live, objTypes);
            objScanParams.m_objGetParams = new GetParams { ObjectFilter = p_objFilter ?? new FilterOption(), EnumMode = Mode.Export };
            p_bCompleted = objReader.Scan(objScanParams);
            return lstEvents;
        }

        [Fact]
        public void ScanHandsOnMailboxFoldersAndEveryKindOfItemWithTheirValues()
        {
            string strHtml = "<html><body><p>Hello <b>world</b></p></body></html>";
            string strPath = WriteMailbox(
                "<folder name='Inbox'>" +
                Memo("Quarterly report", "20180131T101500,00",
                     "<item name='From'><text>CN=John Roe/O=Acme</text></item>" +
                     "<item name='SendTo'><textlist><text>CN=Jane Doe/O=Acme</text><text>bob@example.com</text></textlist></item>" +
                     "<item name='Body'><richtext><par>See the attached file.</par></richtext></item>" +
                     "<item name='$FILE'><file name='report.txt'>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Quarterly figures")) + "</file></item>") +
                Memo("Newsletter", "20180201T080000,00", "<item name='Body'><mime><mimepart type='text/html'><![CDATA[" + strHtml + "]]></mimepart></mime></item>") +
                "</folder><folder name='Planning'>" +
                "<document form='Person' unid='P1'><item name='FirstName'><text>Ann</text></item><item name='LastName'><text>Lee</text></item>" +
                "<item name='FullName'><textlist><text>CN=Ann Lee/O=Acme</text><text>Ann Lee</text></textlist></item>" +
                "<item name='InternetAddress'><text>ann.lee@acme.com</text></item><item name='OfficePhoneNumber'><text>555-0100</text></item></document>" +
                "<document form='Appointment' unid='A1'><item name='Subject'><text>Budget review</text></item>" +
                "<item name='StartDateTime'><datetime>20180205T140000,00</datetime></item><item name='EndDateTime'><datetime>20180205T150000,00</datetime></item>" +
                "<item name='Location'><text>Room 4</text></item><item name='Chair'><text>CN=Jane Doe/O=Acme</text></item></document>" +
                "<document form='Task' unid='T1'><item name='Subject'><text>Send figures</text></item><item name='DueDateTime'><datetime>20180207T120000,00</datetime></item></document>" +
                "<document form='Journal Entry' unid='J1'><item name='Subject'><text>Day one</text></item>" +
                "<item name='Body'><richtext><par>Started.</par></richtext></item><item name='JournalDate'><datetime>20180101T000000,00</datetime></item></document>" +
                "</folder>");

            bool bCompleted;
            List<object> lstEvents = Scan(strPath, new FilterOption { bIsHTML = true }, out bCompleted);

            Assert.True(bCompleted);
            Assert.Equal(new[] { "Mailbox", "Folder", "Mail", "Mail", "ClsFolderCompletion", "Folder", "ContactItem", "AppointmentItem", "TaskItem", "JournalItem", "ClsFolderCompletion" },
                         lstEvents.Where(o => !(o is int)).Select(o => o.GetType().Name));
            Assert.Equal(100, lstEvents.OfType<int>().Last());
            Assert.Equal("jdoe.nsf", lstEvents.OfType<Mailbox>().Single().m_strMailboxName);
            Folder objFolder = lstEvents.OfType<Folder>().First();
            Assert.Equal(new[] { "jdoe.nsf\\Inbox", "Inbox", "jdoe" }, new[] { objFolder.m_folderPath, objFolder.m_strFolderName, objFolder.m_strMailboxName });

            Mail objMail = lstEvents.OfType<Mail>().First();
            Assert.Equal("Quarterly report", objMail.Subject);
            Assert.Equal("John Roe", objMail.SenderName);
            Assert.Equal("CN=Jane Doe/O=Acme;bob@example.com", objMail.To);
            Assert.Equal(new DateTime(2018, 1, 31, 10, 15, 0), objMail.SentOn);
            Assert.Equal("See the attached file.", objMail.Body);
            Assert.Equal("jdoe.nsf\\Inbox\\", objMail.m_strFolderPath);
            Assert.Null(objMail.m_strEMLFilePath);
            Attachment objAttachment = (Attachment)objMail.Attachments.Cast<object>().Single();
            Assert.Equal("report.txt", objAttachment.FileName);
            Assert.Equal("Quarterly figures", Encoding.UTF8.GetString(objAttachment.AsArray));
            Mail objHtmlMail = lstEvents.OfType<Mail>().Last();
            Assert.Equal(strHtml, objHtmlMail.HTMLBody);
            Assert.Equal("Hello world", objHtmlMail.Body);

            ContactItem objContact = lstEvents.OfType<ContactItem>().Single();
            Assert.Equal(new[] { "Ann Lee", "Ann", "Lee", "ann.lee@acme.com", "555-0100", "jdoe.nsf\\Planning" },
                         new[] { objContact.FullName, objContact.FirstName, objContact.LastName, objContact.Email1Address, objContact.BusinessTelephoneNumber, objContact.FoldePath });
            AppointmentItem objAppointment = lstEvents.OfType<AppointmentItem>().Single();
            Assert.Equal(new DateTime(2018, 2, 5, 14, 0, 0), objAppointment.Start);
            Assert.Equal(60, objAppointment.Duration);
            Assert.Equal("Room 4", objAppointment.Location);
            Assert.Equal("Budget review", objAppointment.Subject);
            TaskItem objTask = lstEvents.OfType<TaskItem>().Single();
            Assert.Equal("Send figures", objTask.Subject);
            Assert.Equal(new DateTime(2018, 2, 7, 12, 0, 0), objTask.ReceivedTime);
            JournalItem objJournal = lstEvents.OfType<JournalItem>().Single();
            Assert.Equal(new[] { "Day one", "Started.", "jdoe.nsf\\Planning" }, new[] { objJournal.Subject, objJournal.Body, objJournal.FolderPath });
        }

        [Fact]
        public void MailDateRangeLeavesOutTheMailOutsideIt()
        {
            string strPath = WriteMailbox("<folder name='Inbox'>" + Memo("January", "20180110T090000,00") + Memo("March", "20180310T090000,00") + "</folder>");
            FilterOption objFilter = new FilterOption { bIsEmailFilter = true, ObjDateMailFrom = new DateTime(2018, 1, 1), ObjDateMailTo = new DateTime(2018, 1, 31) };

            bool bCompleted;
            Assert.Equal(new[] { "January" }, Scan(strPath, objFilter, out bCompleted).OfType<Mail>().Select(m => m.Subject));
        }

        [Fact]
        public void DuplicateContactIsLeftOutWhenAsked()
        {
            Func<string, string, string> objPerson = (strName, strAddress) =>
                "<document form='Person'><item name='FullName'><text>" + strName + "</text></item><item name='InternetAddress'><text>" + strAddress + "</text></item></document>";
            string strPath = WriteMailbox("<folder name='Contacts'>" + objPerson("Ann Lee", "ann@acme.com") + objPerson("Ann Lee", "ann@acme.com") +
                                          objPerson("Ann Lee", "ann.lee@home.net") + "</folder>");
            FilterOption objFilter = new FilterOption { bIsExcludeDupContacts = true, DupContactFields = new ArrayList { "FullName", "Email1Address" } };

            bool bCompleted;
            Assert.Equal(2, Scan(strPath, objFilter, out bCompleted).OfType<ContactItem>().Count());
            Assert.Equal(3, Scan(strPath, new FilterOption(), out bCompleted).OfType<ContactItem>().Count());
        }

        [Theory]
        [InlineData("firstname@domainname", "jane@acme.com")]
        [InlineData("lastname@domainname", "doe@acme.com")]
        [InlineData("firstname.lastname@domainname", "jane.doe@acme.com")]
        [InlineData("lastname.firstname@domainname", "doe.jane@acme.com")]
        [InlineData("FI.lastname@domainname", "j.doe@acme.com")]
        [InlineData("lastname.FI@domainname", "doe.j@acme.com")]
        [InlineData("firstname.LI@domainname", "jane.d@acme.com")]
        [InlineData("LI.firstname@domainname", "d.jane@acme.com")]
        public void NotesNameBecomesTheAddressOfTheChosenSmtpForm(string p_strFormat, string p_strAddress)
        {
            string strPath = WriteMailbox("<folder name='Inbox'>" + Memo("Hi", "20180110T090000,00", "<item name='From'><text>CN=Jane Doe/O=Acme</text></item>" +
                                          "<item name='SendTo'><text>bob@example.com</text></item>") + "</folder>");
            FilterOption objFilter = new FilterOption { bIsSetSMTP = true, SMTPFormat = p_strFormat, DomainName = "acme.com" };

            bool bCompleted;
            Mail objMail = Scan(strPath, objFilter, out bCompleted).OfType<Mail>().Single();
            Assert.Equal(p_strAddress, objMail.SenderEmailAddress);
            Assert.Equal("bob@example.com", objMail.To);
        }

        [Fact]
        public void CsvMapGivesTheAddressOfACommonNameElseTheHeldAddressIsKept()
        {
            string strPath = WriteMailbox("<folder name='Inbox'>" + Memo("Hi", "20180110T090000,00",
                "<item name='SendTo'><textlist><text>CN=Jane Doe/O=Acme</text><text>CN=John Roe/O=Acme</text></textlist></item>" +
                "<item name='INetSendTo'><textlist><text>.</text><text>jroe@acme.example</text></textlist></item>") + "</folder>");
            FilterOption objFilter = new FilterOption { bIsAddCSV = true, CSVDictionary = new Dictionary<string, string> { { "Jane Doe", "jane@corp.example" } } };

            bool bCompleted;
            Assert.Equal("jane@corp.example;jroe@acme.example", Scan(strPath, objFilter, out bCompleted).OfType<Mail>().Single().To);
        }

        [Fact]
        public void DemoVersionHandsOnOnlyTheFirst25ItemsOfAFolder()
        {
            string strPath = WriteMailbox(Inbox(30));

            bool bCompleted;
            List<Mail> lstMails = Scan(strPath, null, out bCompleted).OfType<Mail>().ToList();
            Assert.Equal(25, lstMails.Count);
            Assert.Equal("Mail 25", lstMails.Last().Subject);
            Assert.True(bCompleted);
        }

        [Fact]
        public void StopProcessDuringAScanEndsItEarly()
        {
            string strPath = WriteMailbox(Inbox(10));

            bool bCompleted;
            List<object> lstEvents = Scan(strPath, null, out bCompleted, (objReader, o) =>
            {
                if (o is Mail && ((Mail)o).Subject == "Mail 3")
                    objReader.StopProcess();
            });
            Assert.False(bCompleted);
            Assert.Equal(3, lstEvents.OfType<Mail>().Count());
            Assert.Empty(lstEvents.OfType<ClsFolderCompletion>());
        }
    }
}
