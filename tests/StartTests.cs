using System;
using System.IO;
using System.Windows.Forms;
using NSFConverter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsStepOneAndTheWizardGoesNextAndBack()
        {
            string strFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Path.Combine(strFolder, "mailbox.nsf"), "");
            using (DialogWatcher objWatcher = new DialogWatcher())
            using (MainForm objForm = new MainForm("DEMO", "x"))
            {
                objForm.Show();
                Assert.Equal("PrinoVex NSF Converter v2.6 - Demo Version", objForm.Text);
                Assert.Contains("Lotus Notes : Not found", string.Join("\n", objWatcher.Texts));
                MainUserControl objStep1 = Assert.IsType<MainUserControl>(objForm.MainBodyPanel.Controls[0]);

                ((Button)objStep1.Controls["btnNext"]).PerformClick();
                Application.DoEvents();
                Assert.Contains("Please select at least one NSF file.", objWatcher.Texts[objWatcher.Texts.Count - 1]);
                Assert.Same(objStep1, objForm.MainBodyPanel.Controls[0]);

                objStep1.ListNSFFiles(strFolder);
                Assert.Equal("mailbox.nsf", objStep1.dtGridViewFiles.Rows[0].Cells[1].Value);
                ((Button)objStep1.Controls["btnNext"]).PerformClick();
                FilterUserControl objStep2 = Assert.IsType<FilterUserControl>(objForm.MainBodyPanel.Controls[0]);
                Assert.Equal(new object[] { Path.Combine(strFolder, "mailbox.nsf") }, FilterControl.arrFileList.ToArray());

                ((Button)objStep2.Controls["btnBack"]).PerformClick();
                Assert.Same(objStep1, objForm.MainBodyPanel.Controls[0]);
            }
        }
    }
}
