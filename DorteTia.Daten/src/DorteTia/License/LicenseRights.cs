using System;

namespace Dortetia.License
{
    /// <summary>
    /// Defines the License rights.
    /// </summary>
    [Flags]
    public enum LicenseRights
    {
        /// <summary>
        /// There is no license.
        /// </summary>
        LizenzKeine = 0,

        /// <summary>
        /// Possibility to view the Fragenauswahl.
        /// </summary>
        FragenAuswahl = 0x0001,

        /// <summary>
        /// Possibility to create and run Pruefungsboegen.
        /// </summary>
        PruefungsBoegen = 0x0002,

        /// <summary>
        /// Possibility to browse Karteikasten and to start KartenAufgaben.
        /// </summary>
        KartenAufgaben = 0x0004,

        /// <summary>
        /// Possibility to print questions.
        /// </summary>
        Drucken = 0x0008,

        /// <summary>
        /// Possibility to view vocabulary.
        /// </summary>
        Vokabeln = 0x0010,

        /// <summary>
        /// Possibility to view statistic overview.
        /// </summary>
        Statistik = 0x0020,

        /// <summary>
        /// Possibility to play audio files.
        /// </summary>
        Audio = 0x0040,

        /// <summary>
        /// Possibility to view & play videos.
        /// </summary>
        Thoerie = 0x0080,

        /// <summary>
        /// Standard license.
        /// </summary>
        LizenzStandard = FragenAuswahl | Vokabeln | PruefungsBoegen | Drucken | Statistik,

        /// <summary>
        /// Standard license plus KartenAufgaben.
        /// </summary>
        LizenzKarten = LizenzStandard | KartenAufgaben,

        /// <summary>
        /// Standard license plus audio.
        /// </summary>
        LizenzAudio = LizenzStandard | Audio,

        /// <summary>
        /// All functionality except theory.
        /// </summary>
        LizenzAudioKarten = LizenzKarten | LizenzAudio,

        /// <summary>
        /// License with all functionalities including theory.
        /// </summary>
        LizenzTheorie = LizenzAudioKarten | Thoerie
    }
}
