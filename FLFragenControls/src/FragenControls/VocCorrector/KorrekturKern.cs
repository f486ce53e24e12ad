using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using Dortetia.Common.Helper;

namespace Dortetia.FragenControls.VocCorrector
{
    /// <summary>
    /// The checking of a typed vocabulary answer, free of WPF: Corrector builds the documents
    /// around it.
    /// </summary>
    internal static class KorrekturKern
    {
        private static readonly string[] Platzhalter = { "someone", "somebody", "something", "sb", "sth" };

        /// <summary>
        /// The accepted answers: the word (and its correction form) in the language expected by
        /// the direction, with mitAlternativen also the alternatives (separated by ';').
        /// GermanEnglish shows the English word and expects the German one, as in FrageVokabel.
        /// </summary>
        internal static List<string> GetErwarteteAntworten(DataRow row, eAbfrageRichtung richtung, bool mitAlternativen)
        {
            bool deutsch = richtung == eAbfrageRichtung.GermanEnglish;
            string kuerzel = deutsch ? "D" : "E";
            var antworten = new List<string> { row.GetDataAsString(deutsch ? "Deutsch" : "Englisch"), row.GetDataAsString(kuerzel + "Korrektur") };
            if (mitAlternativen)
                antworten.AddRange((row.GetDataAsString(kuerzel + "Alternativen") ?? string.Empty).Split(';'));
            return antworten.Where(antwort => !string.IsNullOrWhiteSpace(antwort)).Select(antwort => antwort.Trim()).Distinct().ToList();
        }

        /// <summary>
        /// Perfekterfolg when the answer matches an accepted one after the tolerance options of the
        /// user's CorrectionConfig, GehtSo when it is one typo away (IgnoreTippfehler), else
        /// Misserfolg.
        /// </summary>
        internal static eKenntnisstand Bewerte(string userAntwort, DataRow row, eAbfrageRichtung richtung)
        {
            var config = Benutzerverwaltung.Instance.Benutzerdaten.GetDaten(CorrectionConfig.Key, new CorrectionConfig());
            string antwort = Normalisiere(userAntwort, config);
            var erwartet = GetErwarteteAntworten(row, richtung, config.UseAlternativen).Select(text => Normalisiere(text, config)).ToList();
            if (erwartet.Contains(antwort))
                return eKenntnisstand.Perfekterfolg;
            if (config.IgnoreTippfehler && antwort.Length > 0 && erwartet.Any(text => Abstand(antwort, text) <= 1))
                return eKenntnisstand.GehtSo;
            return eKenntnisstand.Misserfolg;
        }

        private static string Normalisiere(string text, CorrectionConfig config)
        {
            text = text ?? string.Empty;
            if (config.IgnoreGrossKleinschreibung)
                text = text.ToLowerInvariant();
            if (config.IgnoreSymbols)
                text = new string(text.Where(zeichen => char.IsLetterOrDigit(zeichen) || char.IsWhiteSpace(zeichen)).ToArray());
            var woerter = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (config.IgnoreToBe && woerter.Count > 2 && string.Join(" ", woerter.Take(2)).ToLowerInvariant() == "to be")
                woerter.RemoveRange(0, 2);
            if (config.IgnoreSomeone)
                woerter.RemoveAll(wort => Platzhalter.Contains(wort.TrimEnd('.').ToLowerInvariant()));
            return string.Join(" ", woerter);
        }

        /// <summary>
        /// Edit distance: the fewest inserted, deleted or replaced characters.
        /// </summary>
        private static int Abstand(string a, string b)
        {
            var zeile = Enumerable.Range(0, b.Length + 1).ToArray();
            for (int i = 1; i <= a.Length; i++)
            {
                int diagonal = zeile[0];
                zeile[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int oben = zeile[j];
                    zeile[j] = Math.Min(Math.Min(zeile[j] + 1, zeile[j - 1] + 1), diagonal + (a[i - 1] == b[j - 1] ? 0 : 1));
                    diagonal = oben;
                }
            }
            return zeile[b.Length];
        }
    }
}
