using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;
using Xunit;

namespace Tests
{
    public class HtmlWriterTests
    {
        /// <summary>HtmlWriter2.dll loaded through the writer loader and set up as WritingManager sets up its writers.</summary>
        private static IWriter CreateHtmlWriter(string p_strOut, List<ItemInfo> p_lstExported)
        {
            IWriter objWriter = (IWriter)new WriterManager().CreateInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HtmlWriter2.dll"),
                new object[] { new CreateWriterParams { p_strPath = p_strOut, objMode = Mode.AllItem } });
            objWriter.DiskFullContinue = true;
            objWriter.OnExportSuccess += p_lstExported.Add;
            return objWriter;
        }

        /// <summary>Creates the folder "Box.nsf\Inbox" through the writer and writes the item into it under its subject.</summary>
        private static bool Write(IWriter p_objWriter, string p_strOut, GenericMessageItem p_objItem)
        {
            Folder objFolder = new Folder { m_folderPath = "Box.nsf\\Inbox" };
            p_objWriter.AddFolder(objFolder);
            return p_objWriter.AddItem(objFolder, new CreateParams
            {
                objGenericMsgItem = p_objItem, DestinationFolderPath = p_strOut + "\\Box.nsf\\Inbox", DestinationFileNameWithoutExtension = p_objItem.Subject,
                TempStorageFolderPath = p_strOut, ShortFolderPath = p_strOut
            });
        }

        private static string TempFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "htmlwriter_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>A mail, contact, appointment, task, journal entry and note named "subject kind", each with the attachment if one is named.</summary>
        private static GenericMessageItem[] OneOfEachKind(string p_strSubject, string p_strAttachment)
        {
            GenericMessageItem[] arrItems = { new Mail(), new ContactItem(), new AppointmentItem(), new TaskItem(), new JournalItem(), new NoteItem() };
            foreach (GenericMessageItem objItem in arrItems)
            {
                objItem.Subject = p_strSubject + " " + objItem.GetType().Name;
                if (p_strAttachment != null)
                    objItem.Attachments.Add(new Attachment { FileName = p_strAttachment, AsArray = Encoding.UTF8.GetBytes("x") });
            }
            return arrItems;
        }

        [Fact]
        public void WritesOneItemOfEachKindAsHtmlFilesThroughTheLoader()
        {
            string strOut = TempFolder();
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateHtmlWriter(strOut, lstExported);
            ContactItem objContact = new ContactItem { Subject = "Dan Ray", CompanyName = "Acme Ltd" };
            objContact.Attachments.Add(new Attachment { FileName = "card.txt", AsArray = Encoding.UTF8.GetBytes("Dan Ray") });
            GenericMessageItem[] arrItems =
            {
                new Mail { Subject = "Quarterly report", HTMLBody = "<html><body><p>Figures attached.</p></body></html>" }, objContact,
                new AppointmentItem { Subject = "Budget review", Location = "Room 4" }, new TaskItem { Subject = "Send the budget", Priority = 2 },
                new JournalItem { Subject = "Call with Dan", SenderName = "Jane Doe" }, new NoteItem { Subject = "Buy milk", Color = 3 }
            };

            foreach (GenericMessageItem objItem in arrItems)
                Assert.True(Write(objWriter, strOut, objItem));

            Assert.Equal(new[] { ItemType.Mail, ItemType.Contact, ItemType.Appointment, ItemType.Task, ItemType.Journal, ItemType.Note },
                lstExported.Select(i => i.Type).ToArray());
            string strFolder = Path.Combine(strOut, "Box.nsf", "Inbox");
            Func<string, string> Page = s => File.ReadAllText(Path.Combine(strFolder, s + ".html"));
            Assert.Contains("<h1 align='center'>Quarterly report</h1>", Page("Quarterly report"));
            Assert.Contains("<hr/><p>Figures attached.</p></font></body>", Page("Quarterly report"));
            Assert.Contains("<b>CompanyName:</b> </td><td><span style='word-wrap;'>Acme Ltd</span>", Page("Dan Ray"));
            Assert.Contains("<b>Location:</b> </td><td><span style='word-wrap;'>Room 4</span>", Page("Budget review"));
            Assert.Contains("<b>Priority:</b> </td><td><span style='word-wrap;'>2</span>", Page("Send the budget"));
            Assert.Contains("<b>SenderName:</b> </td><td><span style='word-wrap;'>Jane Doe</span>", Page("Call with Dan"));
            Assert.Contains("<b>Color:</b> </td><td><span style='word-wrap;'>3</span>", Page("Buy milk"));
            Assert.Equal("Dan Ray", File.ReadAllText(Path.Combine(strFolder, "Dan Ray", "card.txt")));
        }

        [Fact]
        public void MailPageShowsSenderRecipientsAndBodyAndSavesTheAttachments()
        {
            string strOut = TempFolder();
            IWriter objWriter = CreateHtmlWriter(strOut, new List<ItemInfo>());
            Mail objMail = new Mail
            {
                Subject = "Re: a < b", SenderName = "John Roe", SenderEmailAddress = "john@acme.com", To = "Jane Doe <jane@acme.com>",
                CC = "carol@acme.com", Body = "Hello Jane,\r\nsee the file & call me."
            };
            objMail.Attachments.Add(new Attachment { FileName = "report.txt", AsArray = Encoding.UTF8.GetBytes("figures") });

            Assert.True(Write(objWriter, strOut, objMail));

            string strFolder = Path.Combine(strOut, "Box.nsf", "Inbox");
            string strPage = File.ReadAllText(Path.Combine(strFolder, "Re_ a _ b.html"));
            foreach (string strPart in new[] { "<title>Re: a &lt; b</title>", "<b>From:</b> </td><td><span style='word-wrap:break-word;'>John Roe &lt;john@acme.com&gt;</span>",
                                                "<b>To:</b> </td><td><span style='word-wrap:break-word;'>Jane Doe &lt;jane@acme.com&gt;</span>",
                                                "<b>CC:</b> </td><td><span style='word-wrap:break-word;'>carol@acme.com</span>",
                                                "<b>Attachments:</b> </td><td><span style='word-wrap:break-word;'>report.txt</span>",
                                                "<div>Hello Jane,<br/>see the file &amp; call me.</div>" })
                Assert.Contains(strPart, strPage);
            Assert.Equal("figures", File.ReadAllText(Path.Combine(strFolder, "Re_ a _ b", "report.txt")));
        }

        [Fact]
        public void PagesEncodeOutsideTextAndKeepAttachmentsInTheirFolder()
        {
            string strOut = TempFolder();
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateHtmlWriter(strOut, lstExported);
            foreach (GenericMessageItem objItem in OneOfEachKind("Q1 <script> plan", "..\\..\\x.txt"))
                Assert.True(Write(objWriter, strOut, objItem));

            Assert.Equal(6, lstExported.Count);
            foreach (ItemInfo objInfo in lstExported)
            {
                Assert.Contains("Q1 &lt;script&gt; plan", File.ReadAllText(objInfo.SavedFilePath));
                Assert.DoesNotContain("<script>", File.ReadAllText(objInfo.SavedFilePath));
            }
            Assert.All(Directory.GetFiles(strOut, "*", SearchOption.AllDirectories), f => Assert.StartsWith(Path.Combine(strOut, "Box.nsf", "Inbox"), f));
        }

        [Fact]
        public void RenamedPagesAndFailedAttachmentSavesAreReported()
        {
            string strOut = TempFolder();
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreateHtmlWriter(strOut, lstExported);
            foreach (GenericMessageItem objItem in OneOfEachKind("Minutes", null))
                Assert.True(Write(objWriter, strOut, objItem) && Write(objWriter, strOut, objItem));

            Assert.Equal(Enumerable.Range(0, 12).Select(i => i % 2 == 1), lstExported.Select(i => i.FileNameChanged));
            Assert.All(lstExported.Where(i => i.FileNameChanged), i => Assert.EndsWith("(1).html", i.SavedFilePath));

            // a folder where an attachment is to be written makes its save fail, and so the item's
            foreach (GenericMessageItem objItem in OneOfEachKind("Agenda", "a.txt"))
            {
                Directory.CreateDirectory(Path.Combine(strOut, "Box.nsf", "Inbox", objItem.Subject, "a.txt"));
                Assert.False(Write(objWriter, strOut, objItem));
            }
        }
    }
}
