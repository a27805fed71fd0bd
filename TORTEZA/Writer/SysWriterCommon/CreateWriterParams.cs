namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Variant of a writer that a factory makes.
    /// </summary>
    public enum WriterSubTypes
    {
        Default,
        PstWriter
    }

    /// <summary>
    /// What a writer factory is given to make a writer.
    /// </summary>
    public class CreateWriterParams
    {
        /// <summary>Destination (or temporary) folder of the writer.</summary>
        public string p_strPath;
        public Mode objMode;
        public WriterSubTypes objWriterSubTypes;
    }

    /// <summary>
    /// Page layout of PDF output; margins are in centimetres.
    /// </summary>
    public class PDFSettings
    {
        public string Top_Margin;
        public string Left_Margin;
        public string Bottom_Margin;
        public string Right_Margin;

        /// <summary>"A4", "Letter", ...</summary>
        public string Paper_Size;

        /// <summary>"Portrait" or "Landscape".</summary>
        public string Paper_Orientation;

        /// <summary>True to show the mail's internet headers.</summary>
        public bool MIMEView;
    }
}
