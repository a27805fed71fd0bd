/*
 * Holds shared static settings for the PDF writer classes: one log4net logger, the output
 * extension, and the error texts they log or report.
 */
using log4net;

namespace PDFWriter
{
    /// <summary>
    /// Constants and the logger of the PDF writer.
    /// </summary>
    internal class MessageClass
    {
        internal static ILog ObjLogger = LogManager.GetLogger("");

        internal static string FileExtension = ".pdf";

        #region Error messages
        internal static string ErrMsg_GenericItemObj_Is_Null = "Generic item object is null.";
        internal static string ErrMsg_DestinationFolderPath_Is_Null = "DestinationFolderPath is null.";
        internal static string ErrMsg_Invalid_GenericItem = "Invalid generic Item.";
        /// <summary>
        /// AddItem puts this fixed text into ItemInfo.ErrorMsg for every failed item, whatever the
        /// cause.
        /// </summary>
        internal static string ErrMsg_Fail_To_Export = "Fail To Export";
        #endregion
    }
}
