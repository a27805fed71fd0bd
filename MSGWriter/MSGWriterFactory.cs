/*
 * Creates the MSG writer for a writer-creation request. The PstWriter and Default subtypes get
 * MSGManagerForAspose, and every other subtype gets MSGManager. Before each writer is built, the
 * process-wide MessageClass.m_objWrite_Msg_As flag is set to match it, so the most recently
 * created writer decides its value.
 */
using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.MailExaminerCommon;

namespace MSGWriter
{
    class MSGWriterFactory : TORTEZA.Writer.IWriterFactory
    {
        public override TORTEZA.Writer.IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            string strFunctionName = "CreateInstance";
            MSGWriter msgWriter = null;


            try
            {
                if (p_objCreateParam.objWriterSubTypes == WriterSubTypes.PstWriter || p_objCreateParam.objWriterSubTypes == WriterSubTypes.Default)
                {
                    MessageClass.ObjLogger.Error(" In Aspose writer");
                    // The shared flag is set before the writer is constructed, so code that runs
                    // during construction already sees the matching value.
                    MessageClass.m_objWrite_Msg_As = MessageClass.WRITE_MSG_FROM.WRITE_FROM_ASPOSE;
                    msgWriter = new MSGManagerForAspose(p_objCreateParam.p_strPath);
                }
                else
                {
                    MessageClass.m_objWrite_Msg_As = MessageClass.WRITE_MSG_FROM.WRITE_FROM_MAILB;
                    msgWriter = new MSGManager(p_objCreateParam.p_strPath);
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("MSGWriterFactory->" + strFunctionName + " :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                p_objCreateParam = null;
            }

            // Returns null only when constructing the chosen writer throws; that exception has
            // already been logged above.
            return msgWriter;
        }
    }

}
