/*
 * Defines an exception that carries an SBExceptionType and can write itself to the trace log.
 */
using System;
using System.Diagnostics;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的异常，带有异常类型
    /// The site's exception, carrying its SBExceptionType.
    /// </summary>
    public class SBException : ApplicationException
    {
        private SBExceptionType exceptionType;

        public SBException(SBExceptionType exceptionType)
            : this(exceptionType, null, null)
        {
        }

        public SBException(SBExceptionType exceptionType, string message)
            : this(exceptionType, message, null)
        {
        }

        public SBException(SBExceptionType exceptionType, string message, Exception innerException)
            : base(message ?? exceptionType.ToString(), innerException)
        {
            this.exceptionType = exceptionType;
        }

        public SBExceptionType ExceptionType
        {
            get { return exceptionType; }
        }

        /// <summary>
        /// 记录异常（写入跟踪日志）
        /// Logs the exception to the trace log.
        /// </summary>
        public void Log()
        {
            // Formatting this calls the exception's ToString, which adds the message, stack trace
            // and any inner exception after the type.
            Trace.TraceError("{0}: {1}", exceptionType, this);
        }
    }
}
