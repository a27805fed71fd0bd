using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;
using UglyToad.PdfPig;
using Xunit;

namespace Tests
{
    public class PdfWriterTests
    {
        /// <summary>PDFWriter.dll loaded and set up as WritingManager.CreatePDFWriter does it.</summary>
        private static IWriter CreatePDFWriter(string p_strTemp, List<ItemInfo> p_lstExported)
        {
            IWriter objWriter = (IWriter)new WriterManager().CreateInstance(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "\\PDFWriter.dll",
                new object[] { new CreateWriterParams { p_strPath = p_strTemp, objMode = Mode.AllItem } });
            objWriter.DiskFullContinue = true;
            objWriter.OnExportSuccess += p_lstExported.Add;
            return objWriter;
        }

        /// <summary>CreateParams as WritingManager's PDF paths fill them (ShowSender as on all but the mail path).</summary>
        private static CreateParams PdfParams(GenericMessageItem p_objItem, string p_strFolder, string p_strName)
        {
            return new CreateParams
            {
                objGenericMsgItem = p_objItem, DestinationFolderPath = p_strFolder, DestinationFileNameWithoutExtension = p_strName,
                TempStorageFolderPath = p_strFolder, HtmlContent = p_objItem.Body,
                ShowAttachment = true, ShowCC = true, ShowDate = true, ShowImages = true, ShowReceiver = true, ShowRfcHeaders = true,
                ShowSender = true, ShowSubject = true,
                pdfPageDetails = new PDFSettings { Top_Margin = "2.0", Left_Margin = "2.0", Bottom_Margin = "2.0", Right_Margin = "2.0", Paper_Size = "A4", Paper_Orientation = "Landscape" }
            };
        }

        private static Mail NewMail()
        {
            Mail objMail = new Mail
            {
                Subject = "Quarterly report", SenderName = "Ann Lee", SenderEmailAddress = "ann@acme.com", To = "bob@acme.com",
                CC = "carol@acme.com", SentOn = new DateTime(2024, 3, 5, 14, 30, 0), Body = "<html><body><p>Figures are attached.</p></body></html>"
            };
            objMail.Attachments.Add(new Attachment { FileName = "figures.xlsx" });
            return objMail;
        }

        private static string TempFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "pdfwriter_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        [Fact]
        public void WritesAMailAndAContactAsPdfFilesThroughTheLoader()
        {
            string strTemp = TempFolder();
            List<ItemInfo> lstExported = new List<ItemInfo>();
            IWriter objWriter = CreatePDFWriter(strTemp, lstExported);
            ContactItem objContact = new ContactItem { FullName = "Dan Ray", CompanyName = "Acme Ltd", Email1Address = "dan@acme.com", Body = "Met at the fair." };

            Assert.True(objWriter.AddItem(new Folder(), PdfParams(NewMail(), strTemp + "\\Inbox", "Quarterly report")));
            Assert.True(objWriter.AddItem(new Folder(), PdfParams(objContact, strTemp + "\\Contacts", "Dan Ray")));

            Assert.Equal(new[] { ItemType.Mail, ItemType.Contact }, lstExported.Select(i => i.Type).ToArray());
            using (PdfDocument objMailPdf = PdfDocument.Open(Path.Combine(strTemp, "Inbox", "Quarterly report.pdf")))
            {
                string strText = string.Join(" ", objMailPdf.GetPages().Select(p => p.Text));
                foreach (string strPart in new[] { "Quarterly report", "Ann Lee <ann@acme.com>", "bob@acme.com", "CC: carol@acme.com", "05 Mar 2024 14:30", "Figures are attached.", "figures.xlsx" })
                    Assert.Contains(strPart, strText);
                Assert.DoesNotContain("<p>", strText);
                Assert.True(objMailPdf.GetPage(1).Width > objMailPdf.GetPage(1).Height);
                Assert.Equal(842, objMailPdf.GetPage(1).Width, 0);
            }
            using (PdfDocument objContactPdf = PdfDocument.Open(Path.Combine(strTemp, "Contacts", "Dan Ray.pdf")))
            {
                string strText = objContactPdf.GetPage(1).Text;
                foreach (string strPart in new[] { "Dan Ray", "Acme Ltd", "dan@acme.com", "Met at the fair." })
                    Assert.Contains(strPart, strText);
            }
        }

        [Fact]
        public void TheLoaderCreatesTheWriterWhenAParameterIsNull()
        {
            Assert.IsAssignableFrom<IWriter>(new WriterManager().CreateInstance(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "\\PDFWriter.dll", new object[] { null }));
        }

        [Fact]
        public void LaysOutPaperSizeAndMarginsAndLeavesOutWhatAShowFlagTurnsOff()
        {
            string strTemp = TempFolder();
            IWriter objWriter = CreatePDFWriter(strTemp, new List<ItemInfo>());
            CreateParams objParams = PdfParams(NewMail(), strTemp, "Quarterly report");
            objParams.ShowCC = false;
            objParams.pdfPageDetails.Paper_Size = "Letter";
            objParams.pdfPageDetails.Paper_Orientation = "Portrait";
            objParams.pdfPageDetails.Left_Margin = "3.0";

            Assert.True(objWriter.AddItem(new Folder(), objParams));

            using (PdfDocument objPdf = PdfDocument.Open(Path.Combine(strTemp, "Quarterly report.pdf")))
            {
                UglyToad.PdfPig.Content.Page objPage = objPdf.GetPage(1);
                Assert.Equal(612, objPage.Width, 0);
                Assert.Equal(792, objPage.Height, 0);
                Assert.Equal(3.0 / 2.54 * 72, objPage.Letters.Min(l => l.StartBaseLine.X), 0);
                Assert.Contains("bob@acme.com", objPage.Text);
                Assert.DoesNotContain("carol@acme.com", objPage.Text);
            }
        }
    }
}
