using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MsgReader.Outlook;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;
using Xunit;

namespace Tests
{
    public class MsgWriterTests
    {
        /// <summary>MSGWriter.dll loaded and set up as WritingManager.CreateMSGWriter does it.</summary>
        private static IWriter CreateMSGWriter(string p_strTemp, List<ItemInfo> p_lstExported, List<ItemInfo> p_lstFailed,
            WriterSubTypes p_objSubType = WriterSubTypes.Default)
        {
            IWriter objWriter = (IWriter)new WriterManager().CreateInstance(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "\\MSGWriter.dll",
                new object[] { new CreateWriterParams { p_strPath = p_strTemp, objMode = Mode.AllItem, objWriterSubTypes = p_objSubType } });
            objWriter.DiskFullContinue = true;
            objWriter.OnExportSuccess += p_lstExported.Add;
            objWriter.OnExportFailure += p_lstFailed.Add;
            return objWriter;
        }

        /// <summary>CreateParams as WritingManager's MSG paths (ConvertTOMSG, TaskFound, JournalFound) fill them.</summary>
        private static CreateParams MsgParams(GenericMessageItem p_objItem, string p_strFolder, string p_strName, string p_strTemp)
        {
            return new CreateParams
            {
                objGenericMsgItem = p_objItem, DestinationFolderPath = p_strFolder, DestinationFileNameWithoutExtension = p_strName,
                TempStorageFolderPath = p_strTemp, HtmlContent = p_objItem.Body,
                ShowAttachment = true, ShowCC = true, ShowDate = true, ShowImages = true, ShowReceiver = true, ShowRfcHeaders = true, ShowSubject = true
            };
        }

        /// <summary>A mail with its EML (sent to "old@acme.com"; the item's own recipients differ).</summary>
        private static Mail NewMail(string p_strTemp)
        {
            string strEml = Path.Combine(p_strTemp, "mail.eml");
            File.WriteAllText(strEml, "From: Ann Lee <ann@acme.com>\r\nTo: old@acme.com\r\nSubject: Quarterly report\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nFigures are attached.\r\n" +
                "--b1\r\nContent-Type: text/csv\r\nContent-Disposition: attachment; filename=\"figures.csv\"\r\n\r\n1,2,3\r\n--b1--\r\n");
            return new Mail
            {
                Subject = "Quarterly report", To = "bob@acme.com;dan@acme.com", CC = "carol@acme.com", BCC = "eve@acme.com",
                Importance = (int)MailImportance.olImportanceHigh, m_strEMLFilePath = strEml
            };
        }

        private static string TempFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "msgwriter_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strFolder, "Out"));
            return strFolder;
        }

        private static string BodyOf(string p_strMsgPath)
        {
            using (Storage.Message objMsg = new Storage.Message(p_strMsgPath))
                return objMsg.BodyHtml;
        }

        [Fact]
        public void WritesOneItemOfEachKindAsMsgFilesThroughTheLoader()
        {
            string strTemp = TempFolder(), strOut = strTemp + "\\Out";
            List<ItemInfo> lstExported = new List<ItemInfo>(), lstFailed = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, lstFailed);
            ContactItem objContact = new ContactItem { Subject = "Dan Ray", FullName = "Dan Ray", CompanyName = "Acme Ltd", Email1Address = "dan@acme.com" };
            objContact.Attachments.Add(new Attachment { FileName = "card.txt", Extension = ".txt", AsArray = new byte[] { 65, 66 } });
            GenericMessageItem[] arrItems =
            {
                NewMail(strTemp), objContact,
                new AppointmentItem { Subject = "Review", Location = "Room 4", Start = new DateTime(2024, 3, 5, 10, 0, 0), End = new DateTime(2024, 3, 5, 11, 0, 0),
                                      BusyStatus = 1, RecurrenceType = 1, RecurrenceObject = new Recurrence { WeeklyRecurrence = new Weekly { Interval = 1 } } },
                new TaskItem { Subject = "Send figures", SenderName = "Ann Lee", Body = "By Friday" },
                new JournalItem { Subject = "Call with Bob", SenderName = "Ann Lee", Body = "Talked about Q2" },
                new NoteItem { Subject = "Buy milk", Body = "Two litres" }
            };

            foreach (GenericMessageItem objItem in arrItems)
                Assert.True(objWriter.AddItem(new Folder(), MsgParams(objItem, strOut, objItem.Subject, strTemp)));
            objWriter.Release();

            Assert.Empty(lstFailed);
            Assert.Equal(new[] { ItemType.Mail, ItemType.Contact, ItemType.Appointment, ItemType.Task, ItemType.Journal, ItemType.Note }, lstExported.Select(i => i.Type).ToArray());
            Assert.All(lstExported, i => Assert.True(File.Exists(i.SavedFilePath)));
            Assert.Equal(6, Directory.GetFiles(Path.Combine(strTemp, "Out"), "*.msg").Length);
            using (Storage.Message objMsg = new Storage.Message(Path.Combine(strTemp, "Out", "Quarterly report.msg")))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Equal("ann@acme.com", objMsg.Sender.Email);
                Assert.Equal(new[] { "bob@acme.com", "dan@acme.com", "carol@acme.com", "eve@acme.com" }, objMsg.Recipients.Select(r => r.Email).ToArray());
                Assert.Contains("Figures are attached.", objMsg.BodyText);
                Assert.Equal("figures.csv", ((Storage.Attachment)objMsg.Attachments.Single()).FileName);
                Assert.Equal(MsgReader.Outlook.MessageImportance.High, objMsg.Importance);
            }
            string strContact = BodyOf(Path.Combine(strTemp, "Out", "Dan Ray.msg"));
            foreach (string strPart in new[] { "<h1 align=center>Dan Ray</h1>", "<B>Company</B></td><td>Acme Ltd</td>", "dan@acme.com", "card.txt" })
                Assert.Contains(strPart, strContact);
            string strReview = BodyOf(Path.Combine(strTemp, "Out", "Review.msg"));
            foreach (string strPart in new[] { "<B>Location</B></td><td>Room 4</td>", "<B>Show time as</B></td><td>Busy</td>", "<B>Recurrence</B></td><td>Weekly</td>" })
                Assert.Contains(strPart, strReview);
            Assert.Contains("<B>Owner</B></td><td>Ann Lee</td>", BodyOf(Path.Combine(strTemp, "Out", "Send figures.msg")));
            Assert.Contains("Talked about Q2", BodyOf(Path.Combine(strTemp, "Out", "Call with Bob.msg")));
            Assert.Contains("<B>Note</B></td><td>Two litres</td>", BodyOf(Path.Combine(strTemp, "Out", "Buy milk.msg")));
        }

        [Fact]
        public void AnItemWithoutDestinationFolderRaisesOnExportFailure()
        {
            string strTemp = TempFolder();
            List<ItemInfo> lstExported = new List<ItemInfo>(), lstFailed = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, lstFailed);

            Assert.False(objWriter.AddItem(new Folder(), MsgParams(new TaskItem { Subject = "Send figures" }, "", "Send figures", strTemp)));

            Assert.Empty(lstExported);
            Assert.Equal("Send figures", lstFailed.Single().Subject);
            Assert.Equal(ItemType.Task, lstFailed.Single().Type);
        }

        [Fact]
        public void ANameThatExistsIsNumbered()
        {
            string strTemp = TempFolder(), strOut = strTemp + "\\Out";
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, new List<ItemInfo>());

            objWriter.AddItem(new Folder(), MsgParams(NewMail(strTemp), strOut, "Quarterly report", strTemp));
            objWriter.AddItem(new Folder(), MsgParams(NewMail(strTemp), strOut, "Quarterly report", strTemp));

            Assert.Equal(new[] { "Quarterly report.msg", "Quarterly report(1).msg" }, lstExported.Select(i => Path.GetFileName(i.SavedFilePath.Replace('\\', '/'))).ToArray());
            Assert.True(File.Exists(Path.Combine(strTemp, "Out", "Quarterly report(1).msg")));
        }

        [Fact]
        public void AddFolderCreatesTheFolderTreeUnderTheWriterPath()
        {
            string strTemp = TempFolder();
            IWriter objWriter = CreateMSGWriter(strTemp, new List<ItemInfo>(), new List<ItemInfo>());

            Assert.True(objWriter.AddFolder(new Folder { m_folderPath = "\\mailbox\\Inbox\\Projects\\" }));

            Assert.True(Directory.Exists(Path.Combine(strTemp, "mailbox", "Inbox", "Projects")));
        }

        [Theory]
        [InlineData(WriterSubTypes.Default)]
        [InlineData((WriterSubTypes)2)]
        public void AddFolderItemsWritesEachItemAndReportsALaterEmptyOneAsFailed(WriterSubTypes p_objSubType)
        {
            string strTemp = TempFolder(), strOut = strTemp + "\\Out";
            List<ItemInfo> lstExported = new List<ItemInfo>(), lstFailed = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, lstFailed, p_objSubType);
            CreateParams objEmpty = MsgParams(new NoteItem(), strOut, "Empty", strTemp);
            objEmpty.objGenericMsgItem = null;

            Assert.True(objWriter.AddFolderItems(new Folder(), new[]
            {
                MsgParams(new NoteItem { Subject = "Buy milk" }, strOut, "Buy milk", strTemp),
                MsgParams(new JournalItem { Subject = "Call with Bob" }, strOut, "Call with Bob", strTemp), objEmpty
            }));

            Assert.Equal(new[] { "Buy milk", "Call with Bob" }, lstExported.Select(i => i.Subject).ToArray());
            Assert.Single(lstFailed);
            Assert.True(File.Exists(Path.Combine(strTemp, "Out", "Call with Bob.msg")));
        }

        [Fact]
        public void AnEmlAttachmentKeepsTheOtherAttachmentsAndTheNumberedNameIsReported()
        {
            string strTemp = TempFolder(), strOut = strTemp + "\\Out";
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, new List<ItemInfo>());
            File.WriteAllText(Path.Combine(strTemp, "Out", "Send figures.msg"), "taken");
            TaskItem objTask = new TaskItem { Subject = "Send figures" };
            foreach (string strName in new[] { "fwd.eml", "a.txt", "b.csv" })
                objTask.Attachments.Add(new Attachment { FileName = strName, Extension = Path.GetExtension(strName),
                    AsArray = System.Text.Encoding.ASCII.GetBytes("From: ann@acme.com\r\nSubject: Inner\r\n\r\nText\r\n") });

            Assert.True(objWriter.AddItem(new Folder(), MsgParams(objTask, strOut, "Send figures", strTemp)));

            Assert.Equal("Send figures(1).msg", Path.GetFileName(lstExported.Single().SavedFilePath.Replace('\\', '/')));
            using (Storage.Message objMsg = new Storage.Message(Path.Combine(strTemp, "Out", "Send figures(1).msg")))
                Assert.Equal(new[] { "a.txt", "b.csv", "fwd.eml" }, objMsg.Attachments.Cast<Storage.Attachment>().Select(a => a.FileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void AnotherSubTypeWritesTheMailFromItsEmlAsItIs()
        {
            string strTemp = TempFolder(), strOut = strTemp + "\\Out";
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateMSGWriter(strTemp, lstExported, new List<ItemInfo>(), (WriterSubTypes)2);

            Assert.True(objWriter.AddItem(new Folder(), MsgParams(NewMail(strTemp), strOut, "Quarterly report", strTemp)));

            using (Storage.Message objMsg = new Storage.Message(Path.Combine(strTemp, "Out", "Quarterly report.msg")))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Equal("old@acme.com", objMsg.Recipients.Single().Email);
                Assert.Equal("figures.csv", ((Storage.Attachment)objMsg.Attachments.Single()).FileName);
            }
        }
    }
}
