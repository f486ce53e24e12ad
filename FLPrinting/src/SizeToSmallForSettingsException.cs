/*
 * Signals that a question does not fit into one card cell; FLPrintDocument_PrintPage catches it
 * and shows the fixed message, which the static constructor builds once.
 */
using System;

namespace FLPrinting
{
  internal class SizeToSmallForSettingsException : Exception
  {
    private static readonly string DefaultMessage;

    static SizeToSmallForSettingsException()
    {
      DefaultMessage = "Der Inhalt passt leider nicht auf die Karteikarten." + Environment.NewLine
          + "Bitte ändern Sie einige Ihrer Einstellungen: " + Environment.NewLine
          + " - Karteikartengröße " + Environment.NewLine
          + " - Schriftart oder größe " + Environment.NewLine
          + " - Verzicht auf die Antwortmöglichkeiten bei Multiple-Choice Fragen.";
    }

    public SizeToSmallForSettingsException() : base(DefaultMessage)
    {}
  }
}
