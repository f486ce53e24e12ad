/*
 * Defines program features as single-bit flags and licence tiers as combinations of them, so a
 * tier can be tested for one right with a bitwise AND.
 */
using System;

namespace Dortetia.License
{
    /// <summary>
    /// Beinhaltet alle möglichen Lizenz-Rechte die das Programm im Zusammenhang mit lizensierten Produkten benutzen kann.
    /// </summary>
    [Flags]
    internal enum LicenseRights
    {
        LizenzKeine = 0x0000000,
        FragenAuswahl = 0x00000001,
        PruefungsBoegen = 0x00000002,
        KartenAufgaben = 0x00000004,
        Drucken = 0x00000008,
        Vokabeln = 0x00000010,
        Statistik = 0x00000020,
        Audio = 0x00000040,
        Thoerie = 0x00000080,
        /// <summary>
        /// Adding works like a bitwise OR here because every summand is a distinct bit, so this
        /// tier is 0x3B and lacks cards, audio and theory.
        /// </summary>
        LizenzStandard = FragenAuswahl + PruefungsBoegen + Drucken + Vokabeln + Statistik,
        LizenzKarten = FragenAuswahl + PruefungsBoegen + KartenAufgaben + Drucken + Vokabeln + Statistik,
        LizenzAudio = FragenAuswahl + PruefungsBoegen + Drucken + Vokabeln + Statistik + Audio,
        LizenzAudioKarten = FragenAuswahl + PruefungsBoegen + KartenAufgaben + Drucken + Vokabeln + Statistik + Audio,
        /// <summary>
        /// Includes all eight bits, giving 0xFF.
        /// </summary>
        LizenzTheorie = FragenAuswahl + PruefungsBoegen + KartenAufgaben + Drucken + Vokabeln + Statistik + Audio + Thoerie
    }
}
