/*
 * Forwards error messages, with or without an exception, to XLog.WriteError, and keeps no state of
 * its own.
 */
using System;
using XManager.Common;

namespace XManager.Model
{
    /// <summary>
    /// 事件管理：writes errors to the log.
    /// </summary>
    public class EventManagement
    {
        public void WriteError(string message)
        {
            // Passes null for the exception, so a message-only entry goes through the same logging
            // call.
            XLog.WriteError(message, null);
        }

        public void WriteError(string message, Exception exception)
        {
            XLog.WriteError(message, exception);
        }
    }
}
