using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NSFConverter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The advanced settings and the task date filter, applied in their forms from step 2, reach the conversion.
    /// </summary>
    public class OptionsTests
    {
        private const string JANE_MAIL = "<item name='From'><text>CN=Jane Doe/O=Acme</text></item><item name='SendTo'><text>bob@example.com</text></item>";

        [Fact]
        public void SmtpFormatAndDomainMakeTheSenderAddressAndHierarchyKeepsTheFolders()
        {
            string strMailbox = ReaderTests.WriteMailbox("<folder name='Inbox'>" + ReaderTests.Memo("Hi", "20180110T090000,00", JANE_MAIL) + "</folder>" +
                "<folder name='Planning'><document form='Appointment'><item name='Subject'><text>Budget review</text></item>" +
                "<item name='StartDateTime'><datetime>20180205T140000,00</datetime></item><item name='EndDateTime'><datetime>20180205T150000,00</datetime></item></document></folder>");
            string strDomain = "acme";
            ConvertTests.Run objRun = ConvertTests.RunConversion(Path.GetDirectoryName(strMailbox),
                p => { p.chkCalendar.Checked = true; p.btnAdvanceSetting.PerformClick(); },
                null,
                delegate (Form p_objDialog)
                {
                    AdvanceSetting objSettings = p_objDialog as AdvanceSetting;
                    if (objSettings == null)
                        return false;
                    objSettings.chkSetSMTP.Checked = true;
                    objSettings.cmbSMTPFormatList.SelectedItem = "firstname.lastname@domainname";
                    objSettings.txtDomainName.Text = strDomain;
                    objSettings.chk_FolderHierarchy.Checked = true;
                    strDomain = "acme.com";
                    objSettings.btnApply.PerformClick();
                    return true;
                });
            Assert.True(objRun.Dialogs.Saw("Please enter valid domain name."));

            string strOut = Path.Combine(objRun.Folder, "jdoe");
            MimeKit.MimeMessage objMessage = MimeKit.MimeMessage.Load(Directory.GetFiles(Path.Combine(strOut, "Inbox"), "*.EML").Single());
            Assert.Equal("jane.doe@acme.com", objMessage.From.Mailboxes.Single().Address);
            Assert.True(File.Exists(Path.Combine(strOut, "Planning", "Budget review.ics")));
        }

        [Fact]
        public void CsvMapGivesTheAddressAndTaskDatesLeaveOutTheTaskOutsideThem()
        {
            string strMailbox = ReaderTests.WriteMailbox("<folder name='Inbox'>" + ReaderTests.Memo("Hi", "20180110T090000,00", JANE_MAIL) + "</folder><folder name='Tasks'>" +
                "<document form='Task'><item name='Subject'><text>Old task</text></item><item name='DueDateTime'><datetime>20170107T120000,00</datetime></item></document>" +
                "<document form='Task'><item name='Subject'><text>New task</text></item><item name='DueDateTime'><datetime>20180207T120000,00</datetime></item></document></folder>");
            string strCsv = Path.Combine(Path.GetDirectoryName(strMailbox), "names.csv");
            File.WriteAllText(strCsv, "CNVALUES,SMTPADDRESS\nJane Doe,jane@corp.example\n");
            string strOut = Path.Combine(ConvertTests.RunConversion(Path.GetDirectoryName(strMailbox),
                delegate (FilterUserControl p_objStep2)
                {
                    p_objStep2.chkTask.Checked = true;
                    p_objStep2.rdoMSG.Checked = true;
                    p_objStep2.btnAdvanceSetting.PerformClick();
                    p_objStep2.btnTaskFilter.PerformClick();
                },
                null,
                delegate (Form p_objDialog)
                {
                    AdvanceSetting objSettings = p_objDialog as AdvanceSetting;
                    Task_Date_Filter objTaskFilter = p_objDialog as Task_Date_Filter;
                    if (objSettings != null)
                    {
                        objSettings.txtCSVFilePath.Text = strCsv;
                        objSettings.btnApply.PerformClick();
                    }
                    else if (objTaskFilter != null)
                    {
                        objTaskFilter.chkExcludeDt.Checked = true;
                        objTaskFilter.dtTodoFrom.Value = new DateTime(2018, 1, 1);
                        objTaskFilter.dtTodoTo.Value = new DateTime(2018, 12, 31);
                        ((Button)objTaskFilter.Controls.Find("btnApply", true).Single()).PerformClick();
                    }
                    return objSettings != null || objTaskFilter != null;
                }).Folder, "jdoe");

            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strOut, "Inbox", "Hi.msg")))
                Assert.Equal("jane@corp.example", objMsg.Sender.Email);
            Assert.True(File.Exists(Path.Combine(strOut, "Tasks", "New task.msg")));
            Assert.False(File.Exists(Path.Combine(strOut, "Tasks", "Old task.msg")));
        }

        [Fact]
        public void RefusedTaskDatesWriteEveryTask()
        {
            string strMailbox = ReaderTests.WriteMailbox("<folder name='Tasks'>" +
                "<document form='Task'><item name='Subject'><text>Old task</text></item><item name='DueDateTime'><datetime>20170107T120000,00</datetime></item></document>" +
                "<document form='Task'><item name='Subject'><text>New task</text></item><item name='DueDateTime'><datetime>20180207T120000,00</datetime></item></document></folder>");
            FilterUserControl objStep2 = null;
            ConvertTests.Run objRun = ConvertTests.RunConversion(Path.GetDirectoryName(strMailbox),
                p => { objStep2 = p; p.chkMails.Checked = false; p.chkTask.Checked = true; p.rdoMSG.Checked = true; p.btnTaskFilter.PerformClick(); },
                null,
                delegate (Form p_objDialog)
                {
                    Task_Date_Filter objTaskFilter = p_objDialog as Task_Date_Filter;
                    if (objTaskFilter == null)
                        return false;
                    // From after To: Apply refuses the range, and the dialog is closed
                    objTaskFilter.chkExcludeDt.Checked = true;
                    objTaskFilter.dtTodoFrom.Value = new DateTime(2018, 12, 31);
                    objTaskFilter.dtTodoTo.Value = new DateTime(2018, 1, 1);
                    ((Button)objTaskFilter.Controls.Find("btnApply", true).Single()).PerformClick();
                    objTaskFilter.Close();
                    return true;
                });
            // Mono's finalizer of the alert lays out its owner, the dialog: dispose the dialog while it can be laid out
            objStep2.m_objTaskDateFilter.Dispose();
            Assert.True(objRun.Dialogs.Saw("Task Filter is not applied. Please check the Filter Dates."));
            Assert.Equal(new[] { "New task.msg", "Old task.msg" }, Directory.GetFiles(Path.Combine(objRun.Folder, "jdoe"), "*.msg").Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
