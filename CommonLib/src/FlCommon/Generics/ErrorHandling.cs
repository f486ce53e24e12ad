using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Threading;
using CommonLib.Generics;
using CommonLib.Shared;

namespace FlCommon.Generics
{
    /// <summary>
    /// Zentrale Fehlerbehandlung: meldet den Fehler dem Benutzer und schreibt ihn mit den Diagnoseangaben ins Trace.
    /// </summary>
    public static class ErrorHandling
    {
        public static void CommonExceptionHandling(Exception ex)
        {
            Trace.WriteLine(DiagnosticInfo.AsText() + "\r\n" + ex);
            try
            {
                NewMessageBox.Show("Es ist ein Fehler aufgetreten:\r\n" + ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fuer Application.DispatcherUnhandledException: der Fehler wird gemeldet und gilt als behandelt.
        /// </summary>
        public static void LastUnhandledExceptionMessage(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            CommonExceptionHandling(e.Exception);
            e.Handled = true;
        }
    }
}
