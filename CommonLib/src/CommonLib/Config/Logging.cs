using System;
using System.Diagnostics;

namespace CommonLib.Config
{
    /// <summary>
    /// Records errors that are caught and not shown to the user.
    /// </summary>
    public static class Logging
    {
        public static void LogMessage(Exception ex)
        {
            Trace.WriteLine(ex);
        }
    }
}
