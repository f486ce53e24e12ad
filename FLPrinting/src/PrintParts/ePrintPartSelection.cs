/*
 * Flag set selecting which parts of a printout to produce; values combine with bitwise OR, and
 * bits 5 to 7 are left unassigned.
 */
using System;

namespace FLPrinting.PrintParts
{
    [Flags]
    internal enum ePrintPartSelection
    {
        Empty = 0,
        Aufgaben = 1 << 0, // 1
        Loesung = 1 << 1, //2
        Falschantworten = 1 << 2, //4
        Karteikarte = 1 << 3, //8
        KeineMpcAuswahl = 1 << 4, //16
        Einleitung = 1 << 8,
        PersDaten = 1 << 9,
        Smiley = 1 << 10,
        KeineLaufendeAufgabenNr = 1 << 11,
        /// <summary>
        /// Predefined combinations of the single flags above.
        /// </summary>
        AufgabenUndLoesung = Aufgaben | Loesung,
        AufgabenUndLoesungUndFalschantwort = Aufgaben | Loesung | Falschantworten,
        KarteikarteMitAufgabeUndLoesung = Karteikarte | Aufgaben | Loesung,
    }
}
