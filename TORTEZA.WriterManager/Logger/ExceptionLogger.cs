using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Logs the errors of the writer loader through log4net, like the rest of the program.
    /// </summary>
    public class ExceptionLogger
    {
        private ILog m_objLogFile;

        /// <param name="p_strLoggerName">name of the logger; empty gives "ExceptionLogger"</param>
        public ExceptionLogger(string p_strLoggerName)
        {
            // Both null and empty names fall back to the "ExceptionLogger" logger.
            m_objLogFile = LogManager.GetLogger(string.IsNullOrEmpty(p_strLoggerName) ? "ExceptionLogger" : p_strLoggerName);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            // Lines read "Class -> Method() : message".
            m_objLogFile.Error(p_strClassName + " -> " + p_strMethodName + "() : " + p_strMessage);
        }

        /// <summary>
        /// The exception goes to log4net as its own argument, so its type and stack trace are
        /// written after the text.
        /// </summary>
        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            m_objLogFile.Error(p_strClassName + " -> " + p_strMethodName + "() : ", p_objException);
        }
    }
}
