using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NSFConverter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Convert from the program: step 1 picks the mailbox files, step 2 the items, the format and the destination, Convert.
    /// </summary>
    public class ConvertTests
    {
        /// <summary>A mailbox with mails (one with an attachment), an appointment, a contact, a task and a journal entry.</summary>
        internal static string WriteFullMailbox()
        {
            return ReaderTests.WriteMailbox(
                "<folder name='Inbox'>" +
                ReaderTests.Memo("Quarterly report", "20180131T101500,00",
                     "<item name='From'><text>CN=John Roe/O=Acme</text></item><item name='INetFrom'><text>john.roe@acme.example</text></item>" +
                     "<item name='SendTo'><textlist><text>CN=Alice Smith/O=Acme</text><text>bob@example.com</text></textlist></item>" +
                     "<item name='Body'><richtext><par>See the attached file.</par></richtext></item>" +
                     "<item name='$FILE'><file name='report.txt'>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Quarterly figures")) + "</file></item>") +
                ReaderTests.Memo("Lunch", "20180201T080000,00", "<item name='From'><text>ann@example.com</text></item><item name='Body'><richtext><par>At noon.</par></richtext></item>") +
                "</folder><folder name='Planning'>" +
                "<document form='Person'><item name='FirstName'><text>Ann</text></item><item name='LastName'><text>Lee</text></item>" +
                "<item name='FullName'><text>Ann Lee</text></item><item name='InternetAddress'><text>ann.lee@acme.com</text></item>" +
                "<item name='CompanyName'><text>Acme</text></item><item name='JobTitle'><text>Engineer</text></item><item name='Department'><text>Sales</text></item></document>" +
                "<document form='Appointment'><item name='Subject'><text>Budget review</text></item>" +
                "<item name='StartDateTime'><datetime>20180205T140000,00</datetime></item><item name='EndDateTime'><datetime>20180205T150000,00</datetime></item></document>" +
                "<document form='Task'><item name='Subject'><text>Send figures</text></item><item name='DueDateTime'><datetime>20180207T120000,00</datetime></item></document>" +
                "<document form='Journal Entry'><item name='Subject'><text>Day one</text></item><item name='JournalDate'><datetime>20180101T000000,00</datetime></item></document>" +
                "</folder>");
        }

        /// <summary>
        /// Starts the program, converts the folder's NSF files with step 2's choices and presses the report's OK at the end.
        /// p_objWhileRunning acts on the running report, p_objAtEnd on the finished one; p_objInDialog in other dialogs (false: answered OK).
        /// </summary>
        internal static Run RunConversion(string p_strMailboxFolder, Action<FilterUserControl> p_objChoose, Action<Status_Report> p_objWhileRunning = null,
                                          Func<Form, bool> p_objInDialog = null, Action<Status_Report> p_objAtEnd = null)
        {
            Run objRun = new Run();
            string strDestination = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Action<Form> objAnswer = delegate (Form p_objDialog)
            {
                Status_Report objReport = p_objDialog as Status_Report;
                if (objReport == null)
                {
                    if (p_objInDialog == null || !p_objInDialog(p_objDialog))
                        p_objDialog.DialogResult = DialogResult.OK;
                }
                else if (!objReport.btnOk.Enabled)
                    p_objWhileRunning?.Invoke(objReport);
                else
                {
                    objRun.ReportRows = objReport.grdvwCurrent.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToList();
                    p_objAtEnd?.Invoke(objReport);
                    objReport.btnOk.PerformClick();
                }
            };
            using (objRun.Dialogs = new DialogWatcher(DialogResult.OK, objAnswer))
            using (MainForm objForm = new MainForm("DEMO", "x"))
            {
                objForm.Show();
                MainUserControl objStep1 = (MainUserControl)objForm.MainBodyPanel.Controls[0];
                objStep1.ListNSFFiles(p_strMailboxFolder);
                ((Button)objStep1.Controls["btnNext"]).PerformClick();
                FilterUserControl objStep2 = (FilterUserControl)objForm.MainBodyPanel.Controls[0];
                objStep2.txt_DestinationPath.Text = strDestination;
                p_objChoose(objStep2);
                objStep2.btnConvert.PerformClick();
                Assert.Same(objStep1, objForm.MainBodyPanel.Controls[0]);
            }
            objRun.Folder = Directory.GetDirectories(strDestination).Single();
            return objRun;
        }

        internal class Run
        {
            public string Folder;
            public List<string[]> ReportRows;
            public DialogWatcher Dialogs;
        }

        private static void AllItems(FilterUserControl p_objStep2)
        {
            p_objStep2.chkMails.Checked = p_objStep2.chkContacts.Checked = p_objStep2.chkCalendar.Checked = p_objStep2.chkTask.Checked = p_objStep2.chkJournal.Checked = true;
        }

        [Fact]
        public void EmlWritesMailsAsEmlCalendarAsIcsAndContactsAsVcf()
        {
            string strMailbox = WriteFullMailbox();
            Run objRun = RunConversion(Path.GetDirectoryName(strMailbox), delegate (FilterUserControl p_objStep2)
            {
                p_objStep2.chkMails.Checked = false;
                p_objStep2.btnConvert.PerformClick();
                AllItems(p_objStep2);
            });
            Assert.True(objRun.Dialogs.Saw("Please select at least one item type to convert."));

            string strOut = Path.Combine(objRun.Folder, "jdoe");
            // the hierarchy is not chosen: the mails stand flat in the mailbox's folder
            MimeKit.MimeMessage objMessage = MimeKit.MimeMessage.Load(Path.Combine(strOut, "Quarterly report.EML"));
            Assert.Equal("Quarterly report", objMessage.Subject);
            Assert.Equal("john.roe@acme.example", objMessage.From.Mailboxes.Single().Address);
            // a Notes name and an internet address in one list: the name stays a name, the address an address
            Assert.Equal("CN=Alice Smith/O=Acme <>, bob@example.com", objMessage.Headers["To"]);
            Assert.Equal("bob@example.com", objMessage.To.Mailboxes.Last().Address);
            Assert.Equal("report.txt", objMessage.Attachments.Single().ContentDisposition.FileName);
            Assert.True(File.Exists(Path.Combine(strOut, "Lunch.EML")));
            string strCalendar = File.ReadAllText(Path.Combine(strOut, "Budget review.ics"));
            Assert.Contains("BEGIN:VEVENT", strCalendar);
            Assert.Contains("SUMMARY:Budget review", strCalendar);
            Assert.Contains("DTSTART:20180205T140000", strCalendar);
            string strCard = File.ReadAllText(Path.Combine(strOut, "Ann Lee.vcf"));
            Assert.Contains("FN;ENCODING=QUOTED-PRINTABLE:Ann Lee", strCard);
            Assert.Contains("ann.lee@acme.com", strCard);
            Assert.Contains("ORG;ENCODING=QUOTED-PRINTABLE:Acme;Sales", strCard);
        }

        [Fact]
        public void ContactWithoutFullNameGetsItsVcard()
        {
            // a reader may hand on a contact with no full name: its card is named by the first name
            string strFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            TORTEZA.SysMessagingItems.ContactItem objContact = new TORTEZA.SysMessagingItems.ContactItem();
            objContact.FirstName = "Ann";
            new NSFConverter.Manager.WritingManager().SaveSingleVCard(strFolder, "BEGIN:VCARD", "Ann", objContact);
            Assert.True(File.Exists(Path.Combine(strFolder, "Ann.vcf")));
        }

        [Fact]
        public void MsgWritesMailsTasksAndJournalsAsMsg()
        {
            string strMailbox = WriteFullMailbox();
            string strOut = Path.Combine(RunConversion(Path.GetDirectoryName(strMailbox), p => { AllItems(p); p.rdoMSG.Checked = true; }).Folder, "jdoe");

            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strOut, "Quarterly report.msg")))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Equal("john.roe@acme.example", objMsg.Sender.Email);
                Assert.Equal("report.txt", ((MsgReader.Outlook.Storage.Attachment)objMsg.Attachments.Single()).FileName);
            }
            Assert.True(File.Exists(Path.Combine(strOut, "Send figures.msg")));
            Assert.True(File.Exists(Path.Combine(strOut, "Day one.msg")));
            Assert.True(File.Exists(Path.Combine(strOut, "Budget review.ics")));
            Assert.True(File.Exists(Path.Combine(strOut, "Ann Lee.vcf")));
        }

        [Fact]
        public void PdfWritesEveryItemAsPdfNamedByTheChosenConvention()
        {
            string strMailbox = WriteFullMailbox();
            string strOut = Path.Combine(RunConversion(Path.GetDirectoryName(strMailbox),
                p => { AllItems(p); p.rdoPDF.Checked = true; p.cmbNamingConvention.SelectedIndex = 1; }).Folder, "jdoe");

            using (UglyToad.PdfPig.PdfDocument objPdf = UglyToad.PdfPig.PdfDocument.Open(Path.Combine(strOut, "Quarterly report31_1_2018.pdf")))
            {
                string strText = string.Join(" ", objPdf.GetPages().Select(p => p.Text));
                Assert.Contains("Quarterly report", strText);
                Assert.Contains("john.roe@acme.example", strText);
                Assert.Contains("See the attached file.", strText);
                Assert.Contains("report.txt", strText);
            }
            Assert.Equal(6, Directory.GetFiles(strOut, "*.pdf").Length);
        }

        [Fact]
        public void ReportCountsTheItemsOfEachFile()
        {
            string strFolder = Path.GetDirectoryName(WriteFullMailbox());
            File.WriteAllText(Path.Combine(strFolder, "asmith.nsf"), "<database title='A Smith'><folder name='Inbox'>" + ReaderTests.Memo("Hello", "20180110T090000,00") + "</folder></database>");
            File.WriteAllText(Path.Combine(strFolder, "broken.nsf"), "not a mailbox");

            // Save Report to a folder without write rights
            Run objRun = RunConversion(strFolder, AllItems, null, SaveReportTo("/proc/report.csv"), p => p.btnSaveReport.PerformClick());
            // file name, status, contacts, calendar, mails, journals, tasks
            Assert.Equal(new[] { "asmith", "Completed", "0", "0", "1", "0", "0" }, objRun.ReportRows.Single(r => r[8] == "asmith").Skip(8));
            Assert.Equal(new[] { "jdoe", "Completed", "1", "1", "2", "0", "0" }, objRun.ReportRows.Single(r => r[8] == "jdoe").Skip(8));
            Assert.True(objRun.Dialogs.Saw("Export Failed: one or more NSF files could not be read."));
            Assert.False(objRun.Dialogs.Saw("Export Completed Successfully."));
            Assert.True(objRun.Dialogs.Saw("The report could not be saved"));
        }

        /// <summary>Answers Save Report's file dialog with the path.</summary>
        private static Func<Form, bool> SaveReportTo(string p_strPath)
        {
            return delegate (Form p_objDialog)
            {
                List<Control> lstControls = AllControls(p_objDialog).ToList();
                ComboBox objName = lstControls.OfType<ComboBox>().FirstOrDefault(c => c.Text == "NSF Converter Report.csv");
                if (objName == null)
                    return false;
                objName.Text = p_strPath;
                lstControls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                return true;
            };
        }

        private static IEnumerable<Control> AllControls(Control p_objParent)
        {
            return p_objParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        [Fact]
        public void StopEndsTheRunEarly()
        {
            string strMailbox = ReaderTests.WriteMailbox(string.Concat(Enumerable.Range(1, 20).Select(f => "<folder name='Folder " + f + "'>" +
                string.Concat(Enumerable.Range(1, 25).Select(m => ReaderTests.Memo("Mail " + m, "20180110T090000,00"))) + "</folder>")));
            Run objRun = RunConversion(Path.GetDirectoryName(strMailbox), p => { }, delegate (Status_Report p_objReport)
            {
                if (p_objReport.btnStop.Enabled && Convert.ToInt32(p_objReport.grdvwCurrent.Rows[0].Cells[12].Value) > 0)
                    p_objReport.btnStop.PerformClick();
            });
            int iWritten = Directory.GetFiles(objRun.Folder, "*.EML", SearchOption.AllDirectories).Length;
            Assert.InRange(iWritten, 1, 499);
            Assert.Equal(new[] { "Stopped", iWritten.ToString() }, new[] { objRun.ReportRows.Single()[9], objRun.ReportRows.Single()[12] });
            Assert.True(objRun.Dialogs.Saw("Export Stopped."));
            Assert.False(objRun.Dialogs.Saw("Export Completed Successfully."));
        }
    }
}
