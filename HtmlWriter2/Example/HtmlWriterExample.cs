/*
 * Loads the HTML writer from the program's own folder through the writer manager and gives it the
 * output root. It then adds one sample item of each kind, each under its own folder path, and
 * releases the writer. The success and failure handlers print one line per item. The failure
 * handler also counts, and that count is the exit code, so 0 means no failure event was raised; 1
 * is also returned when the DLL cannot be loaded.
 */
using System;
using System.IO;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.WriterManager;

namespace HtmlWriter2.Example
{
    /// <summary>
    /// Does the host's part for HtmlWriter2.dll: loads it through the writer loader, as WritingManager loads its
    /// writers, and writes one mail, contact, appointment, task, journal entry and sticky note into the folder
    /// given as the argument (default: HtmlWriterExample under the current folder).
    /// </summary>
    internal static class HtmlWriterExample
    {
        private static int Main(string[] args)
        {
            // Made absolute so that every destination path built from it below is absolute too.
            string strOut = Path.GetFullPath(args.Length > 0 ? args[0] : "HtmlWriterExample");
            string strTemp = Path.Combine(strOut, "Temp");
            Directory.CreateDirectory(strTemp);

            // The DLL is looked up in the running program's folder, not the current folder. The
            // object array is the argument list for the writer's creation: here a single
            // CreateWriterParams that carries the output root and the all-items mode.
            IWriter objWriter = (IWriter)new WriterManager().CreateInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HtmlWriter2.dll"),
                new object[] { new CreateWriterParams { p_strPath = strOut, objMode = Mode.AllItem } });
            // A null result means the DLL could not be loaded; Main stops before any folder or
            // item is added.
            if (objWriter == null)
            {
                Console.WriteLine("HtmlWriter2.dll could not be loaded.");
                return 1;
            }
            // Set before the first item is added.
            objWriter.DiskFullContinue = true;
            int failures = 0;
            objWriter.OnExportSuccess += i => Console.WriteLine("written  " + i.Type + "  " + i.SavedFilePath);
            // The lambda increments the captured local, so the value Main returns counts every
            // failure event raised during the Write calls.
            objWriter.OnExportFailure += i => { failures++; Console.WriteLine("FAILED   " + i.Type + "  " + i.Subject + ": " + i.ErrorMsg); };

            Mail objMail = new Mail
            {
                Subject = "Quarterly report", SenderName = "John Roe", SenderEmailAddress = "john.roe@acme.com",
                To = "Jane Doe <jane.doe@acme.com>; bob@example.com", CC = "carol@acme.com", SentOn = new DateTime(2018, 1, 31, 10, 15, 0),
                HTMLBody = "<html><body><p>Hello Jane,</p><p>the <b>figures</b> are attached.</p></body></html>"
            };
            objMail.Attachments.Add(new Attachment { FileName = "report.txt", AsArray = Encoding.UTF8.GetBytes("Quarterly figures") });
            ContactItem objContact = new ContactItem
            {
                Subject = "Dan Ray", FullName = "Dan Ray", CompanyName = "Acme Ltd", Email1Address = "dan.ray@acme.com",
                BusinessTelephoneNumber = "+44 20 7946 0000", Body = "Met at the fair."
            };
            objContact.Attachments.Add(new Attachment { FileName = "business card.txt", AsArray = Encoding.UTF8.GetBytes("Dan Ray, Acme Ltd") });
            AppointmentItem objAppointment = new AppointmentItem
            {
                Subject = "Budget review", Location = "Room 4", Organizer = "Jane Doe",
                Start = new DateTime(2018, 2, 5, 14, 0, 0), End = new DateTime(2018, 2, 5, 15, 0, 0), Duration = 60
            };
            TaskItem objTask = new TaskItem { Subject = "Send the budget", SenderName = "Jane Doe", Priority = 2, Body = "Before Friday." };
            JournalItem objJournal = new JournalItem { Subject = "Call with Dan", SenderName = "Jane Doe", Body = "Talked about the fair." };
            NoteItem objNote = new NoteItem { Subject = "Buy milk", Color = 3, Body = "Buy milk on the way home." };

            // Each folder path is relative to the output root; Write joins it to the root with a
            // backslash, so each item lands in a nested folder under strOut.
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Inbox", objMail);
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Contacts", objContact);
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Calendar", objAppointment);
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Tasks", objTask);
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Journal", objJournal);
            Write(objWriter, strOut, strTemp, "Jane Doe.nsf\\Notes", objNote);
            // Called only after all six items have been added.
            objWriter.Release();
            // Directory.Delete without the recursive flag throws if anything is left in the temp
            // folder.
            Directory.Delete(strTemp);
            return failures;
        }

        /// <summary>Creates the item's folder under the destination and writes the item into it under its subject.</summary>
        private static void Write(IWriter p_objWriter, string p_strOut, string p_strTemp, string p_strFolderPath, GenericMessageItem p_objItem)
        {
            // The same Folder object is registered with AddFolder and then passed to AddItem, so
            // the item is written into the folder just added.
            Folder objFolder = new Folder { m_folderPath = p_strFolderPath };
            p_objWriter.AddFolder(objFolder);
            p_objWriter.AddItem(objFolder, new CreateParams
            {
                objGenericMsgItem = p_objItem, DestinationFolderPath = p_strOut + "\\" + p_strFolderPath,
                DestinationFileNameWithoutExtension = p_objItem.Subject, TempStorageFolderPath = p_strTemp, ShortFolderPath = p_strOut
            });
        }
    }
}
