/*
 * Logging contract for errors, with optional string properties and a flag for also showing the
 * error, and for named events.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Interfaces
{
    public interface ILogger
    {
        void LogError(Exception exception, IDictionary<string, string> properties = null, bool showError = true);
        void LogEvent(string eventName, IDictionary<string, string> properties = null);
    }
}
