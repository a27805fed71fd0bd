using System;
using System.IO;
using PdfSharp.Fonts;

namespace PDFWriter
{
    /// <summary>
    /// Gives PDFsharp its fonts: DejaVu Sans (regular and bold) from Debian's fonts-dejavu-core package, or the same
    /// files beside the program, whatever family a page asks for.
    /// </summary>
    internal class DejaVuFontResolver : IFontResolver
    {
        internal const string FamilyName = "DejaVu Sans";
        private const string m_strRegularFace = "DejaVuSans";
        private const string m_strBoldFace = "DejaVuSans-Bold";
        /// <summary>
        /// Folders are searched in this order, so a copy beside the program is read only when the
        /// system folder has no such file.
        /// </summary>
        private static readonly string[] m_arrFontFolders = { "/usr/share/fonts/truetype/dejavu", AppDomain.CurrentDomain.BaseDirectory };
        private static readonly object m_objLock = new object();

        /// <summary>Sets this resolver as PDFsharp's font resolver, unless one is set already.</summary>
        internal static void Register()
        {
            // Both the check and the set happen under the lock, so two converters starting at once
            // cannot both see null and both register.
            lock (m_objLock)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            // The family and italic are ignored. Every request maps to one of the two faces, so
            // italic text is drawn upright.
            return new FontResolverInfo(bold ? m_strBoldFace : m_strRegularFace);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (string strFolder in m_arrFontFolders)
            {
                string strFile = Path.Combine(strFolder, faceName + ".ttf");
                if (File.Exists(strFile))
                    return File.ReadAllBytes(strFile);
            }
            MessageClass.ObjLogger.Error("DejaVuFontResolver->GetFont :: font file not found: " + faceName + ".ttf");
            // This is reached only when neither folder holds the file.
            return null;
        }
    }
}
