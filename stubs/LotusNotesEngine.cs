// Stand-in for the Lotus Notes engine (Notes client/Domino and its COM classes), which the NSF reader goes through
// to open a mailbox (.nsf) and which cannot be had here. No Notes engine reads a real .nsf file here, so this
// stand-in reads the database from a Domino-XML-like text file saved under the .nsf name:
//   <database title="..." replicaid="..."> holds <folder name="..."> elements (a nested folder is named "A\B"),
//   folders hold <document form="Memo" unid="..." created="..." modified="...">; a <document> outside every folder
//   is only in the database's All Documents; a document holds <item name="..." [seal="true"]> elements whose
//   value is <text>, <textlist><text/>...</textlist>, <number>, <datetime> (20180131T101500,00[+01]),
//   <richtext> (<par> paragraphs, <doclink description= database= document=/>), <mime> (<mimepart type="text/plain"
//   or "text/html">) or <file name="...">base64 content</file>. A sealed item is encrypted: it reads as absent until
//   the document is decrypted.
// Only the calls the NSF reader makes are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace LotusNotes
{
    /// <summary>
    /// A Notes database (.nsf), opened by path.
    /// </summary>
    public class NotesDatabase
    {
        #region Properties
        public string Title { get; private set; }
        public string ReplicaID { get; private set; }

        /// <summary>Folders of the database in their order.</summary>
        public IList<NotesFolder> Folders { get; private set; }

        /// <summary>Every document of the database (the All Documents view).</summary>
        public IList<NotesDocument> AllDocuments { get; private set; }
        #endregion

        /// <summary>
        /// Opens the database file; throws when it is missing or is not a database.
        /// </summary>
        public static NotesDatabase Open(string p_strFilePath)
        {
            XElement objRoot = XDocument.Load(p_strFilePath).Root;
            if (objRoot == null || objRoot.Name.LocalName != "database")
                throw new InvalidDataException("Not a Notes database: " + p_strFilePath);

            Dictionary<XElement, NotesDocument> dictDocuments = objRoot.Descendants("document").ToDictionary(e => e, e => new NotesDocument(e));
            NotesDatabase objDatabase = new NotesDatabase();
            objDatabase.Title = (string)objRoot.Attribute("title") ?? string.Empty;
            objDatabase.ReplicaID = (string)objRoot.Attribute("replicaid") ?? string.Empty;
            objDatabase.AllDocuments = dictDocuments.Values.ToList();
            objDatabase.Folders = objRoot.Elements("folder")
                .Select(f => new NotesFolder((string)f.Attribute("name") ?? string.Empty, f.Elements("document").Select(e => dictDocuments[e]).ToList()))
                .ToList();
            return objDatabase;
        }
    }

    /// <summary>
    /// A folder of a database and its documents.
    /// </summary>
    public class NotesFolder
    {
        public NotesFolder(string p_strName, IList<NotesDocument> p_lstDocuments)
        {
            Name = p_strName;
            Documents = p_lstDocuments;
        }

        /// <summary>Name of the folder; '\' separates the names of nested folders.</summary>
        public string Name { get; private set; }
        public IList<NotesDocument> Documents { get; private set; }
    }

    /// <summary>
    /// A document: its form and its named items.
    /// </summary>
    public class NotesDocument
    {
        #region Private Data
        private readonly List<XElement> m_lstItems;
        private bool m_bDecrypted;
        #endregion

        internal NotesDocument(XElement p_objElement)
        {
            m_lstItems = p_objElement.Elements("item").ToList();
            UniversalID = (string)p_objElement.Attribute("unid") ?? string.Empty;
            Form = (string)p_objElement.Attribute("form") ?? GetItemText("Form");
            string strCreated = (string)p_objElement.Attribute("created");
            string strModified = (string)p_objElement.Attribute("modified");
            Created = string.IsNullOrEmpty(strCreated) ? DateTime.MinValue : ParseDateTime(strCreated);
            LastModified = string.IsNullOrEmpty(strModified) ? Created : ParseDateTime(strModified);
        }

        #region Properties
        public string UniversalID { get; private set; }

        /// <summary>Name of the form the document was made with (Memo, Reply, Person, Appointment, Task, ...).</summary>
        public string Form { get; private set; }
        public DateTime Created { get; private set; }
        public DateTime LastModified { get; private set; }

        /// <summary>True when the document has encrypted (sealed) items.</summary>
        public bool IsEncrypted
        {
            get { return m_lstItems.Any(IsSealed); }
        }

        /// <summary>Names of the items that can be read.</summary>
        public IList<string> ItemNames
        {
            get { return ReadableItems().Select(i => (string)i.Attribute("name")).Distinct().ToList(); }
        }

        /// <summary>Files attached to the document, from the items that can be read.</summary>
        public IList<NotesAttachment> Attachments
        {
            get
            {
                return ReadableItems().SelectMany(i => i.Descendants("file"))
                    .Select(f => new NotesAttachment((string)f.Attribute("name") ?? string.Empty, Convert.FromBase64String(f.Value.Trim())))
                    .ToList();
            }
        }
        #endregion

        #region Methods
        /// <summary>Decrypts the document with the user's ID: its sealed items can be read from now on.</summary>
        public void Decrypt()
        {
            m_bDecrypted = true;
        }

        public bool HasItem(string p_strName)
        {
            return GetItems(p_strName).Any();
        }

        /// <summary>The first value of the item as text; empty when the item is absent.</summary>
        public string GetItemText(string p_strName)
        {
            return GetItemTextList(p_strName).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>Every value of the item(s) of that name as text (text lists give one entry per value).</summary>
        public string[] GetItemTextList(string p_strName)
        {
            return GetItems(p_strName).SelectMany(i => i.Descendants())
                .Where(e => e.Name.LocalName == "text" || e.Name.LocalName == "number" || e.Name.LocalName == "datetime")
                .Select(e => e.Value).ToArray();
        }

        /// <summary>The first date of the item; DateTime.MinValue when the item is absent.</summary>
        public DateTime GetItemDate(string p_strName)
        {
            XElement objDate = GetItems(p_strName).SelectMany(i => i.Descendants("datetime")).FirstOrDefault();
            return objDate == null ? DateTime.MinValue : ParseDateTime(objDate.Value);
        }

        /// <summary>The rich text (or MIME, or plain text) item of that name; null when absent.</summary>
        public NotesRichText GetRichText(string p_strName)
        {
            XElement objItem = GetItems(p_strName).FirstOrDefault();
            if (objItem == null)
                return null;
            NotesRichText objRichText = new NotesRichText();
            XElement objMime = objItem.Element("mime");
            XElement objRich = objItem.Element("richtext");
            if (objMime != null)
            {
                objRichText.Text = objMime.Elements("mimepart").Where(p => (string)p.Attribute("type") == "text/plain").Select(p => p.Value).FirstOrDefault();
                objRichText.Html = objMime.Elements("mimepart").Where(p => (string)p.Attribute("type") == "text/html").Select(p => p.Value).FirstOrDefault();
            }
            else if (objRich != null)
            {
                objRichText.Text = string.Join("\r\n", objRich.Elements("par").Select(p => p.Value));
                foreach (XElement objLink in objRich.Elements("doclink"))
                {
                    objRichText.DocLinks.Add(new NotesDocLink((string)objLink.Attribute("description") ?? string.Empty,
                        (string)objLink.Attribute("database") ?? string.Empty, (string)objLink.Attribute("document") ?? string.Empty));
                }
            }
            else
            {
                objRichText.Text = string.Join("\r\n", GetItemTextList(p_strName));
            }
            return objRichText;
        }
        #endregion

        #region Private Methods
        private static bool IsSealed(XElement p_objItem)
        {
            return (string)p_objItem.Attribute("seal") == "true";
        }

        private IEnumerable<XElement> ReadableItems()
        {
            return m_lstItems.Where(i => m_bDecrypted || !IsSealed(i));
        }

        private IEnumerable<XElement> GetItems(string p_strName)
        {
            return ReadableItems().Where(i => string.Equals((string)i.Attribute("name"), p_strName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Reads "20180131T101500,00" with an optional zone ("+01", "-0530"), or any invariant date text.</summary>
        internal static DateTime ParseDateTime(string p_strValue)
        {
            string strValue = p_strValue.Trim();
            Match objMatch = Regex.Match(strValue, @"^(\d{8})(?:T(\d{6})(?:,(\d{2}))?)?(?:([+-])(\d{2})(\d{2})?)?$");
            if (!objMatch.Success)
                return DateTime.Parse(strValue, CultureInfo.InvariantCulture);

            DateTime dtValue = DateTime.ParseExact(objMatch.Groups[1].Value + (objMatch.Groups[2].Success ? objMatch.Groups[2].Value : "000000"),
                                                   "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            if (objMatch.Groups[3].Success)
                dtValue = dtValue.AddMilliseconds(int.Parse(objMatch.Groups[3].Value) * 10);
            if (objMatch.Groups[4].Success)
            {
                TimeSpan tsOffset = new TimeSpan(int.Parse(objMatch.Groups[5].Value), objMatch.Groups[6].Success ? int.Parse(objMatch.Groups[6].Value) : 0, 0);
                dtValue = new DateTimeOffset(dtValue, objMatch.Groups[4].Value == "-" ? tsOffset.Negate() : tsOffset).LocalDateTime;
            }
            return dtValue;
        }
        #endregion
    }

    /// <summary>
    /// Content of a rich text item: its plain text, its HTML (MIME items only) and its doc links.
    /// </summary>
    public class NotesRichText
    {
        public string Text { get; set; }
        public string Html { get; set; }
        public IList<NotesDocLink> DocLinks { get; private set; } = new List<NotesDocLink>();
    }

    /// <summary>
    /// A link to a document of a database.
    /// </summary>
    public class NotesDocLink
    {
        public NotesDocLink(string p_strDescription, string p_strReplicaID, string p_strUniversalID)
        {
            Description = p_strDescription;
            DatabaseReplicaID = p_strReplicaID;
            DocumentUniversalID = p_strUniversalID;
        }

        public string Description { get; private set; }
        public string DatabaseReplicaID { get; private set; }
        public string DocumentUniversalID { get; private set; }

        /// <summary>The Notes URL of the document ("notes:///replica/0/unid").</summary>
        public string NotesURL
        {
            get { return "notes:///" + DatabaseReplicaID + "/0/" + DocumentUniversalID; }
        }
    }

    /// <summary>
    /// A file attached to a document.
    /// </summary>
    public class NotesAttachment
    {
        public NotesAttachment(string p_strName, byte[] p_arrContent)
        {
            Name = p_strName;
            Content = p_arrContent;
        }

        public string Name { get; private set; }
        public byte[] Content { get; private set; }
    }
}
