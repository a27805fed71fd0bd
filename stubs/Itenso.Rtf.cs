// Stand-in for Itenso's RTF library (Itenso.Rtf, .Parser, .Interpreter, .Support, .Converter.Html,
// .Converter.Image), which no registry serves. The product parses RTF, interprets it into a document and
// converts that to HTML; the stand-in keeps those three steps and has RtfPipe do the conversion.
using System;
using System.Drawing.Imaging;
using Itenso.Rtf;
using Itenso.Rtf.Support;

namespace Itenso.Rtf
{
    /// <summary>The parsed structure of an RTF text (its outermost group).</summary>
    public interface IRtfGroup
    {
    }

    /// <summary>An interpreted RTF document, ready to be converted.</summary>
    public interface IRtfDocument
    {
    }

}

namespace Itenso.Rtf.Parser
{
    /// <summary>Parses RTF text.</summary>
    public static class RtfParserTool
    {
        /// <summary>Parses an RTF text; throws FormatException when it is not one RTF group ("{\rtf ... }").</summary>
        public static IRtfGroup Parse(string p_strRtf)
        {
            string strRtf = (p_strRtf ?? string.Empty).Replace("\0", string.Empty).Trim();
            if (!strRtf.StartsWith(@"{\rtf"))
                throw new FormatException("The text is not RTF: it does not start with {\\rtf.");
            int nDepth = 0;
            for (int i = 0; i < strRtf.Length; i++)
            {
                if (strRtf[i] == '\\')
                    i++;
                else if (strRtf[i] == '{')
                    nDepth++;
                else if (strRtf[i] == '}' && --nDepth == 0 && strRtf.Substring(i + 1).Trim().Length > 0)
                    return new RtfText(strRtf.Substring(0, i + 1));
            }
            if (nDepth != 0)
                throw new FormatException("The RTF text has unbalanced groups.");
            return new RtfText(strRtf);
        }
    }
}

namespace Itenso.Rtf.Interpreter
{
    /// <summary>Builds RTF documents.</summary>
    public static class RtfInterpreterTool
    {
        /// <summary>Parses and interprets an RTF text.</summary>
        public static IRtfDocument BuildDoc(string p_strRtf)
        {
            return BuildDoc(Itenso.Rtf.Parser.RtfParserTool.Parse(p_strRtf));
        }

        /// <summary>Interprets a parsed RTF structure.</summary>
        public static IRtfDocument BuildDoc(IRtfGroup p_objGroup)
        {
            if (p_objGroup == null)
                throw new ArgumentNullException("p_objGroup");
            return (RtfText)p_objGroup;
        }
    }
}

namespace Itenso.Rtf.Support
{
    /// <summary>An RTF text, parsed (one balanced group) and ready to be converted.</summary>
    internal sealed class RtfText : IRtfGroup, IRtfDocument
    {
        public readonly string m_strRtf;

        public RtfText(string p_strRtf)
        {
            m_strRtf = p_strRtf;
        }
    }
}

namespace Itenso.Rtf.Converter.Image
{
    /// <summary>How the images of an RTF document would be named and stored as files. The stand-in's converter
    /// embeds images in the HTML instead, so pattern and format are accepted and not used.</summary>
    public class RtfVisualImageAdapter
    {
        public RtfVisualImageAdapter(string p_strImageFileNamePattern, ImageFormat p_objImageFormat)
        {
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    /// <summary>What the HTML converter writes.</summary>
    public enum RtfHtmlConvertScope
    {
        /// <summary>A whole HTML document (html, head and body).</summary>
        All
    }

    public class RtfHtmlConvertSettings
    {
        public RtfHtmlConvertScope ConvertScope { get; set; }
    }

    /// <summary>Converts an RTF document to a whole HTML document (RtfHtmlConvertScope.All, the only scope), through
    /// RtfPipe; images are embedded in the HTML.</summary>
    public class RtfHtmlConverter
    {
        private readonly IRtfDocument m_objDocument;

        public RtfHtmlConverter(IRtfDocument p_objDocument) : this(p_objDocument, new RtfHtmlConvertSettings())
        {
        }

        public RtfHtmlConverter(IRtfDocument p_objDocument, RtfHtmlConvertSettings p_objSettings)
        {
            if (p_objDocument == null)
                throw new ArgumentNullException("p_objDocument");
            m_objDocument = p_objDocument;
        }

        public string Convert()
        {
            string strBody = Stubs.MimeHelper.RtfToHtml(((RtfText)m_objDocument).m_strRtf);
            return "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>"
                   + strBody + "</body></html>";
        }
    }
}
