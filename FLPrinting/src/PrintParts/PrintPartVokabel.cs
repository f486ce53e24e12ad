using System.Data;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Helper;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// A vocabulary: the task is the word asked with its example, the solution the translation
    /// with its example; without the solution a line is left for writing it. The direction is
    /// read as FrageVokabel reads it: GermanEnglish (and RandomPerVocabel) asks the English
    /// word, NACH the German one.
    /// </summary>
    internal class PrintPartVokabel : PrintPart
    {
        private readonly string m_aufgabe;
        private readonly string m_loesung;

        public PrintPartVokabel(DataRow row, eAbfrageRichtung richtung)
        {
            string englisch = Zeilen("Englisch: ", row.GetDataAsString("Englisch"), row.GetDataAsString("EBeispieltext"));
            string deutsch = Zeilen("Deutsch: ", row.GetDataAsString("Deutsch"), row.GetDataAsString("DBeispieltext"));
            bool fragtEnglisch = richtung != eAbfrageRichtung.NACH;
            m_aufgabe = fragtEnglisch ? englisch : deutsch;
            m_loesung = fragtEnglisch ? deutsch : englisch;
        }

        private static string Zeilen(string bezeichnung, string wort, string beispiel)
        {
            return bezeichnung + wort + (string.IsNullOrEmpty(beispiel) ? string.Empty : "\nBeispiel: " + beispiel);
        }

        protected override float DoPrint(FLPrintContext ctx, bool isPrinting, out bool moreListParts)
        {
            moreListParts = false;
            float height = 0;
            if (PrintTools.IsAufgabeEnabled(ctx))
            {
                height += DrawText(ctx, m_aufgabe, ctx.FontStandard, height, isPrinting);
            }
            if (PrintTools.IsLoesungEnabled(ctx))
            {
                height += DrawText(ctx, m_loesung, ctx.FontStandard, height, isPrinting);
            }
            else
            {
                height += ctx.GetAbstandY();
            }
            return height + ctx.GetAbstandY() / 2;
        }
    }
}
