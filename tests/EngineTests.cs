/*
 * Checks the mail conversion engine by building a mail item in memory and writing it as EML or
 * MSG. Each written file is then read back, either through MimeKit and MsgReader or through the
 * engine's own readers, and the test checks which headers, addresses, bodies and attachments
 * survive. MakeMail is the shared fixture: a Notes-style recipient name, a Latin-1 HTML body, a
 * plain file, a hidden inline image and an embedded mail. Further tests cover hashing, charset
 * parsing from HTML or header text, and RTF to HTML conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test writes into a fresh temporary folder from NewFolder, so tests share no files on
    /// disk. No test deletes its folder afterwards.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// A minimal RTF document: one bold group, then plain text. Tests expect the bold group to
        /// come out as a b or strong element.
        /// </summary>
        private const string Rtf = @"{\rtf1 {\b bold} text}";
        /// <summary>
        /// Used as attachment content and compared byte for byte after every round trip, so the
        /// data must come back unchanged.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 report");
        /// <summary>
        /// Has no DateTimeKind, so new DateTimeOffset(SentOn) in the assertions takes the local
        /// offset of the machine running the tests.
        /// </summary>
        private static readonly DateTime SentOn = new DateTime(2020, 3, 4, 5, 6, 7);

        private static string NewFolder()
        {
            // The GUID name makes every call's folder unique. CreateDirectory returns a
            // DirectoryInfo, and its FullName gives the absolute path.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>A mail as the NSF reader hands it on: Notes names, an HTML body as Latin-1 bytes, a file,
        /// an inline image and an embedded mail with an RTF body.</summary>
        private static Mail MakeMail()
        {
            // The inner mail carries only an RTF body and no HTML, so the bold markup later
            // asserted in its HTML body can only come from converting Rtf.
            Mail objInner = new Mail { Subject = "Inner", SenderEmailAddress = "inner@example.com", RTFBody = Rtf, SentOn = SentOn };
            // To is a hierarchical Notes name, not an address, so it is checked as raw header
            // text. CC is joined with a semicolon, which the EML readers give back comma-separated
            // and the MSG reader keeps. Importance 2 is expected as X-Priority High. The HTML is
            // stored as Latin-1 bytes with a matching meta charset, so é reads back correctly only
            // if that charset is honoured.
            Mail objMail = new Mail
            {
                SentOn = SentOn, SenderName = "Alice Sender", SenderEmailAddress = "alice@example.com", Subject = "Quarterly report",
                To = "CN=John Doe/OU=Sales/O=Acme", CC = "carol@example.com;dave@example.com", BCC = "erin@example.com",
                Importance = 2, InternetMessageID = "<m1@example.com>", TransportMessageHeader = "X-Notes-Folder: Inbox\r\n",
                ByteArrHtmlBody = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"></head>" +
                    "<body><p>Caf\u00e9 <img src=\"cid:img001@notes\"></p></body></html>")
            };
            // A plain file attachment; its bytes are checked after each round trip.
            objMail.Attachments.Add(new TORTEZA.SysMessagingItems.Attachment { FileName = "report.pdf", Extension = ".pdf", AsArray = Pdf });
            // Hidden, and its ContentID matches the cid reference in the HTML body, so writers
            // must emit it as an inline body part.
            objMail.Attachments.Add(new TORTEZA.SysMessagingItems.Attachment { FileName = "logo.png", Extension = ".png", Hidden = true, ContentID = "img001@notes", AsArray = new byte[] { 0x89, 0x50, 0x4E, 0x47 } });
            // Index 2 of Attachments. AttachmentsOfAnEmbeddedMailGetIdsOfTheirOwn reaches the
            // inner mail through this position.
            objMail.Attachments.Add(new TORTEZA.SysMessagingItems.Attachment { FileName = "Forwarded", Extension = ".eml", IsEmbeded = true, EmbeddedMessage = objInner });
            return objMail;
        }

        private static string WriteEml()
        {
            Mail objMail = MakeMail();
            string strEml = Path.Combine(NewFolder(), "mail.eml");
            // The int 0 selects a different convertEmailItemToEml overload from the bool false
            // used in the plain-text test.
            Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, strEml, 0));
            return strEml;
        }

        [Fact]
        public void MailItemToEmlHoldsHeadersAddressesBodiesAndAttachments()
        {
            MimeMessage objEml = MimeMessage.Load(WriteEml());

            Assert.Equal("Quarterly report", objEml.Subject);
            Assert.Equal(new DateTimeOffset(SentOn), objEml.Date);
            Assert.Equal("\"Alice Sender\" <alice@example.com>", objEml.From.ToString());
            // The Notes name is not a valid mailbox, so only the raw To header text is checked,
            // not a parsed address list.
            Assert.Contains("CN=John Doe/OU=Sales/O=Acme", objEml.Headers[HeaderId.To]);
            Assert.Equal(new[] { "carol@example.com", "dave@example.com" }, objEml.Cc.Mailboxes.Select(m => m.Address));
            Assert.Equal("erin@example.com", objEml.Bcc.Mailboxes.First().Address);
            // MimeKit's MessageId drops the angle brackets; the MSG reader's Id keeps them.
            Assert.Equal("m1@example.com", objEml.MessageId);
            // The transport header text from the mail item must be copied into the EML as a header
            // of its own.
            Assert.Equal("Inbox", objEml.Headers["X-Notes-Folder"]);
            Assert.Equal("High", objEml.Headers["X-Priority"]);
            Assert.Contains("Caf\u00e9", objEml.HtmlBody);
            // Found among the body parts, not among the attachments, which shows the image was
            // written inline.
            MimePart objImage = objEml.BodyParts.OfType<MimePart>().Single(p => p.FileName == "logo.png");
            // The HTML must point at the image through the Content-Id it was given.
            Assert.Contains("cid:" + objImage.ContentId, objEml.HtmlBody);
            MimePart objPdf = objEml.Attachments.OfType<MimePart>().Single(p => p.FileName == "report.pdf");
            MemoryStream objData = new MemoryStream();
            // DecodeTo undoes the transfer encoding, so the bytes compare directly with Pdf.
            objPdf.Content.DecodeTo(objData);
            Assert.Equal(Pdf, objData.ToArray());
            // The embedded mail must become a message part carrying a full MIME message, not a
            // plain file.
            MimeMessage objInner = objEml.Attachments.OfType<MessagePart>().Single().Message;
            Assert.Equal("Inner", objInner.Subject);
            Assert.Matches("<(b|strong)>bold</(b|strong)>", objInner.HtmlBody);
        }

        [Fact]
        public void MailItemToEmlThroughMailBeeHoldsAddressesBodyAndAttachment()
        {
            // Only a plain-text body and an attachment without Extension. The Notes name here sits
            // in CC.
            Mail objMail = new Mail { Subject = "Plain", SenderEmailAddress = "alice@example.com", To = "bob@example.com", CC = "CN=John Doe/O=Acme", Body = "Plain text" };
            objMail.Attachments.Add(new TORTEZA.SysMessagingItems.Attachment { FileName = "report.pdf", AsArray = Pdf });
            string strEml = Path.Combine(NewFolder(), "mail.eml");

            Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, strEml, false));
            MimeMessage objEml = MimeMessage.Load(strEml);
            Assert.Equal("Plain", objEml.Subject);
            Assert.Equal("alice@example.com", objEml.From.Mailboxes.Single().Address);
            Assert.Equal("bob@example.com", objEml.To.Mailboxes.Single().Address);
            Assert.Contains("CN=John Doe/O=Acme", objEml.Headers[HeaderId.Cc]);
            // TrimEnd drops the line break that may follow the body text.
            Assert.Equal("Plain text", objEml.TextBody.TrimEnd());
            Assert.Equal("report.pdf", objEml.Attachments.Single().ContentDisposition.FileName);
        }

        [Fact]
        public void EmlToMailItemReadsBackWhatTheEmlWriterWrote()
        {
            string strEml = WriteEml();
            string strFolder = NewFolder();
            // Both engine readers run through the same assertions, each with a fresh
            // MailManipulator.
            List<Func<MailManipulator, bool>> lstReaders = new List<Func<MailManipulator, bool>>
            {
                m => m.MailHeaderPropertiesMapping(strEml, strFolder, strFolder, new AttachFilterOptions()),
                m => m.MailHeaderPropertiesMappingUsingChilkat(strEml, strFolder, strFolder)
            };
            foreach (Func<MailManipulator, bool> fnRead in lstReaders)
            {
                MailManipulator objManipulator = new MailManipulator();
                List<TORTEZA.SysMessagingItems.Attachment> lstFound = new List<TORTEZA.SysMessagingItems.Attachment>();
                // eGetAttachment is raised once per attachment read. The check further down
                // expects the same items, in the same order, as the read mail's Attachments.
                objManipulator.eGetAttachment += lstFound.Add;
                Assert.True(fnRead(objManipulator));

                Mail objMail = objManipulator.m_objMail;
                Assert.Equal("Quarterly report", objMail.Subject);
                Assert.Equal(SentOn, objMail.SentOn);
                Assert.Equal("alice@example.com", objMail.SenderEmailAddress);
                Assert.Equal("Alice Sender", objMail.SenderName);
                Assert.StartsWith("CN=John Doe/OU=Sales/O=Acme", objMail.To);
                // The EML readers rejoin the CC list with a comma and a space, not the semicolon
                // the mail was written with.
                Assert.Equal("carol@example.com, dave@example.com", objMail.CC);
                Assert.Equal("erin@example.com", objMail.BCC);
                Assert.Contains("Caf\u00e9", objMail.HTMLBody);
                // The embedded mail counts as one attachment here; its own content is reached
                // through EmbeddedMessage.
                Assert.Equal(3, objMail.Attachments.Count);
                Assert.Equal(objMail.Attachments.Cast<object>(), lstFound);
                Assert.Equal(Pdf, lstFound.Single(a => a.FileName == "report.pdf").AsArray);
                Assert.True(lstFound.Single(a => a.FileName == "logo.png").Hidden);
                Mail objInner = (Mail)lstFound.Single(a => a.IsEmbeded).EmbeddedMessage;
                Assert.Equal("Inner", objInner.Subject);
                Assert.Contains("bold", objInner.HTMLBody);
            }
        }

        [Fact]
        public void EmlReadersKeep8BitTextAndReadTheMailer()
        {
            // Hand-written MIME with raw UTF-8 bytes in both the Subject header and a body marked
            // 8bit. Decoding is correct only if neither is read as Latin-1.
            byte[] arrMime = Encoding.UTF8.GetBytes("From: Alice <alice@example.com>\r\nTo: bob@example.com\r\nSubject: Caf\u00e9\r\nMessage-ID: <m2@example.com>\r\n" +
                "Date: Wed, 04 Mar 2020 05:06:07 +0000\r\nX-Mailer: Lotus Notes\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\nCaf\u00e9 au lait\r\n");
            string strFolder = NewFolder(), strEml = Path.Combine(strFolder, "mail.eml");
            File.WriteAllBytes(strEml, arrMime);
            // The same checks run three times: a path to the file, the same bytes as an array, and
            // the array given to the second reader.
            foreach (Func<MailManipulator, bool> fnRead in new Func<MailManipulator, bool>[] {
                m => m.MailHeaderPropertiesMapping(strEml, strFolder, strFolder, new AttachFilterOptions()),
                m => m.MailHeaderPropertiesMapping(arrMime, strFolder, strFolder, new AttachFilterOptions()),
                m => m.MailHeaderPropertiesMappingUsingChilkat(arrMime, strFolder, strFolder) })
            {
                MailManipulator objManipulator = new MailManipulator();
                Assert.True(fnRead(objManipulator));
                Assert.Equal("Caf\u00e9", objManipulator.m_objMail.Subject);
                Assert.Equal("Caf\u00e9 au lait", objManipulator.m_objMail.Body.TrimEnd());
                Assert.Equal("Lotus Notes", objManipulator.m_objMail.XMailer);
            }
        }

        [Fact]
        public void AttachmentsOfAnEmbeddedMailGetIdsOfTheirOwn()
        {
            // Adds a file to the inner mail (index 2), giving four attachments in total: three
            // outer and one inner.
            Mail objMail = MakeMail();
            ((Mail)((TORTEZA.SysMessagingItems.Attachment)objMail.Attachments[2]).EmbeddedMessage).Attachments.Add(
                new TORTEZA.SysMessagingItems.Attachment { FileName = "inner.pdf", Extension = ".pdf", AsArray = Pdf });
            string strFolder = NewFolder(), strEml = Path.Combine(strFolder, "mail.eml");
            Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, strEml, 0));

            MailManipulator objManipulator = new MailManipulator();
            List<string> lstIds = new List<string>();
            objManipulator.eGetAttachment += a => lstIds.Add(a.Attachment_ID.m_strAttachmentID);
            Assert.True(objManipulator.MailHeaderPropertiesMapping(strEml, strFolder, strFolder, new AttachFilterOptions()));
            // Four IDs means the event is also raised for the inner mail's attachment, not only
            // for the three outer ones.
            Assert.Equal(4, lstIds.Count);
            // Distinct matches the list only if no two attachments, at either level, got the same
            // ID.
            Assert.Equal(lstIds.Distinct(), lstIds);
        }

        [Fact]
        public void FailedLoadsReturnFalse()
        {
            string strFolder = NewFolder(), strEmpty = Path.Combine(strFolder, "empty.eml");
            File.WriteAllBytes(strEmpty, new byte[0]);
            MailManipulator objManipulator = new MailManipulator();
            // A missing file, an empty file and empty byte arrays must each give false. If a
            // reader threw instead, the test would fail.
            Assert.False(objManipulator.MailHeaderPropertiesMappingUsingChilkat(Path.Combine(strFolder, "missing.eml"), strFolder, strFolder));
            Assert.False(objManipulator.MailHeaderPropertiesMappingUsingChilkat(strEmpty, strFolder, strFolder));
            Assert.False(objManipulator.MailHeaderPropertiesMappingUsingChilkat(new byte[0], strFolder, strFolder));
            Assert.False(objManipulator.MailHeaderPropertiesMapping(new byte[0], strFolder, strFolder, new AttachFilterOptions()));
        }

        private static string WriteMsg()
        {
            Mail objMail = MakeMail();
            string strMsg = Path.Combine(NewFolder(), "mail.msg");
            // Unlike the EML writer, the third argument here is the folder and not the file path
            // again.
            Assert.True(new MailManipulator().convertEmailItemToMsg(ref objMail, strMsg, Path.GetDirectoryName(strMsg), 0));
            return strMsg;
        }

        [Fact]
        public void MailItemToMsgHoldsHeadersAddressesBodyAndAttachments()
        {
            // The using block disposes the MsgReader message, which keeps the file open while in
            // use.
            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(WriteMsg()))
            {
                Assert.Equal("Quarterly report", objMsg.Subject);
                Assert.Equal(new DateTimeOffset(SentOn), objMsg.SentOn);
                Assert.Equal("alice@example.com", objMsg.Sender.Email);
                // Recipients with no email, such as the Notes name, are compared by display name.
                // Ordinal order puts "CN=" first because 'C' (67) sorts before 'c' (99), then
                // carol, dave and erin.
                Assert.Equal(new[] { "CN=John Doe/OU=Sales/O=Acme", "carol@example.com", "dave@example.com", "erin@example.com" },
                             objMsg.Recipients.Select(r => string.IsNullOrEmpty(r.Email) ? r.DisplayName : r.Email).OrderBy(s => s, StringComparer.Ordinal));
                Assert.Equal("<m1@example.com>", objMsg.Id);
                Assert.Contains("X-Notes-Folder: Inbox", objMsg.TransportMessageHeaders);
                Assert.Contains("Caf\u00e9", objMsg.BodyHtml);
                MsgReader.Outlook.Storage.Attachment[] arrFiles = objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().ToArray();
                Assert.Equal(Pdf, arrFiles.Single(a => a.FileName == "report.pdf").Data);
                Assert.True(arrFiles.Single(a => a.FileName == "logo.png").IsInline);
                // The embedded mail is stored under FileName plus Extension, and its data is MIME
                // text holding the inner subject header.
                Assert.Contains("Subject: Inner", Encoding.ASCII.GetString(arrFiles.Single(a => a.FileName == "Forwarded.eml").Data));
            }
        }

        [Fact]
        public void MsgToMailItemReadsBackWhatTheMsgWriterWrote()
        {
            string strMsg = WriteMsg();
            Mail objRead = null;
            // objRead starts as null and is filled by the method through ref.
            Assert.True(new MailManipulator().MailHeaderPropertyMapping_MSG(strMsg, Path.GetDirectoryName(strMsg), Path.GetDirectoryName(strMsg), new AttachFilterOptions(), ref objRead));
            Assert.Equal("Quarterly report", objRead.Subject);
            Assert.Equal(SentOn, objRead.SentOn);
            Assert.Equal("alice@example.com", objRead.SenderEmailAddress);
            Assert.Equal("Alice Sender", objRead.SenderName);
            Assert.Equal("CN=John Doe/OU=Sales/O=Acme", objRead.To);
            // Unlike the EML readers, the MSG path keeps the semicolon separator from the written
            // mail.
            Assert.Equal("carol@example.com;dave@example.com", objRead.CC);
            Assert.Equal("erin@example.com", objRead.BCC);
            Assert.Contains("Caf\u00e9", objRead.HTMLBody);
            Assert.Equal("<m1@example.com>", objRead.InternetMessageID);
            TORTEZA.SysMessagingItems.Attachment[] arrAttachments = objRead.Attachments.Cast<TORTEZA.SysMessagingItems.Attachment>().ToArray();
            Assert.Equal(Pdf, arrAttachments.Single(a => a.FileName == "report.pdf").AsArray);
            Assert.True(arrAttachments.Single(a => a.FileName == "logo.png").Hidden);
            Assert.Equal("Inner", ((Mail)arrAttachments.Single(a => a.IsEmbeded).EmbeddedMessage).Subject);
        }

        [Fact]
        public void MsgAttachmentsWithOnlyALongFileNameAreRead()
        {
            string strMsg = WriteMsg();
            // Opens the written MSG compound file and, in every attachment storage, empties the
            // short file-name property stream, leaving only the long name for the reader. ToList
            // takes the entry names before any stream is changed.
            using (OpenMcdf.RootStorage objRoot = OpenMcdf.RootStorage.Open(strMsg, FileMode.Open, OpenMcdf.StorageModeFlags.None))
                foreach (OpenMcdf.EntryInfo objEntry in objRoot.EnumerateEntries().Where(e => e.Name.StartsWith("__attach")).ToList())
                    using (OpenMcdf.CfbStream objShortName = objRoot.OpenStorage(objEntry.Name).OpenStream("__substg1.0_3704001F"))
                        objShortName.SetLength(0);
            Mail objRead = null;
            Assert.True(new MailManipulator().MailHeaderPropertyMapping_MSG(strMsg, Path.GetDirectoryName(strMsg), Path.GetDirectoryName(strMsg), new AttachFilterOptions(), ref objRead));
            TORTEZA.SysMessagingItems.Attachment[] arrAttachments = objRead.Attachments.Cast<TORTEZA.SysMessagingItems.Attachment>().ToArray();
            Assert.Equal(Pdf, arrAttachments.Single(a => a.FileName == "report.pdf").AsArray);
            Assert.Equal("Inner", ((Mail)arrAttachments.Single(a => a.IsEmbeded).EmbeddedMessage).Subject);
        }

        [Fact]
        public void RtfOnlyMailToMsgKeepsTheTextTheConverterCannotRead()
        {
            // The RTF lacks its closing brace, yet the MSG's plain-text body is still expected to
            // hold its words.
            Mail objMail = new Mail { Subject = "Rtf", SenderEmailAddress = "alice@example.com", To = "bob@example.com", RTFBody = @"{\rtf1 Plain words" };
            string strMsg = Path.Combine(NewFolder(), "mail.msg");
            Assert.True(new MailManipulator().convertEmailItemToMsg(ref objMail, strMsg, Path.GetDirectoryName(strMsg), 0));
            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(strMsg))
                Assert.Equal("Plain words", objMsg.BodyText.Trim());
        }

        [Fact]
        public void HashesAreTheSameForTheSameItemAndDifferForAChangedMail()
        {
            MailManipulator objManipulator = new MailManipulator();
            Mail objMail = MakeMail();
            string strMd5 = objManipulator.GetMD5Value(objMail), strSha1 = objManipulator.GetSHA1Value(objMail);
            // A second MakeMail gives a separate object with equal content, and it must hash the
            // same, so the hashes follow field values rather than the instance.
            Assert.Equal(strMd5, objManipulator.GetMD5Value(MakeMail()));
            Assert.Equal(strSha1, objManipulator.GetSHA1Value(MakeMail()));
            objMail.Subject = "Changed";
            Assert.NotEqual(strMd5, objManipulator.GetMD5Value(objMail));
            Assert.NotEqual(strSha1, objManipulator.GetSHA1Value(objMail));

            AppointmentItem objAppointment = new AppointmentItem { Subject = "Meeting", Start = SentOn };
            Assert.Equal(objManipulator.GetMD5Value(objAppointment), objManipulator.GetMD5Value(new AppointmentItem { Subject = "Meeting", Start = SentOn }));
            // Hex digests: SHA-1's 160 bits give 40 characters and MD5's 128 bits give 32, even
            // for an empty MetaDataProperties.
            Assert.Equal(40, objManipulator.GetSHA1Value(objAppointment).Length);
            Assert.Equal(32, objManipulator.GetMD5Value(new MetaDataProperties()).Length);
            Assert.Equal(40, objManipulator.GetSHA1Value(new MetaDataProperties()).Length);
            List<string> lstNames = new List<string> { "Subject" };
            // Only Subject is hashed here. objMail's subject is now "Changed", so it matches a new
            // Mail with that subject and differs from a fresh MakeMail.
            Assert.Equal(objManipulator.GetMD5ValueOfGivenObject(objMail, lstNames), objManipulator.GetMD5ValueOfGivenObject(new Mail { Subject = "Changed" }, lstNames));
            Assert.NotEqual(objManipulator.GetSHA1ValueOfGivenObject(objMail, lstNames), objManipulator.GetSHA1ValueOfGivenObject(MakeMail(), lstNames));

            string strFile = Path.Combine(NewFolder(), "abc.txt");
            File.WriteAllText(strFile, "abc");
            // The file holds the three ASCII bytes abc. Both digests are expected as uppercase
            // hex.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", objManipulator.getHash(strFile, enum_hash.MD5));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", objManipulator.GetAllHashOfGivenFile(strFile)[enum_hash.SHA1]);
        }

        /// <summary>
        /// A subclass whose only purpose is to reach getCharSet, which the tests cannot call
        /// directly on MailManipulator.
        /// </summary>
        private class CharSetReader : MailManipulator
        {
            public string Read(string p_strText) { return getCharSet(p_strText); }
        }

        [Fact]
        public void CharSetIsReadWithoutQuotesOrTheRestOfTheTag()
        {
            CharSetReader objReader = new CharSetReader();
            // Double quotes are stripped and the rest of the tag is cut off. Single quotes inside
            // a content attribute are handled the same way, a header value stops at the line
            // break, and text with no charset gives an empty string.
            Assert.Equal("utf-8", objReader.Read("<meta charset=\"utf-8\"><title>x</title>"));
            Assert.Equal("windows-1252", objReader.Read("<meta content='text/html; charset=windows-1252'/>"));
            Assert.Equal("utf-8", objReader.Read("Content-Type: text/plain; charset=utf-8\r\n"));
            Assert.Equal("", objReader.Read("<p>no charset</p>"));
        }

        [Fact]
        public void RtfToHtmlHasABoldRun()
        {
            // \s* allows any whitespace between the bold element and the following plain text.
            Assert.Matches("<(b|strong)>bold</(b|strong)>\\s*text", new MailManipulator().convertRTF_To_HTML(Rtf));
        }
    }
}
