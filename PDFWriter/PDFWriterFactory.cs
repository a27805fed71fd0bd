using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PDFWriter
{
    /// <summary>
    /// Entry point of PDFWriter.dll: the writer loader finds this class by its base and calls
    /// <see cref="CreateInstance"/> with the writer's <see cref="CreateWriterParams"/>.
    /// </summary>
    public class PDFWriterFactory : TORTEZA.Writer.IWriterFactory
    {
        public override TORTEZA.Writer.IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            // Stays null when constructing PDFManager throws; callers must handle a null writer.
            PDFWriter pdfWriter = null;

            try
            {
                // PDFManager's constructor catches its own exceptions, so this catch sees only
                // what escapes it.
                pdfWriter = new PDFManager();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("PDFWriterFactory->CreateInstance :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                // p_objCreateParam is not read by this writer.
                p_objCreateParam = null;
            }

            return pdfWriter;
        }
    }
}
