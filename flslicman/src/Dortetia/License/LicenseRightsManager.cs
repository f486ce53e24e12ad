/*
 * Turns the license type letter of the loaded license into a set of LicenseRights flags and
 * answers rights queries from it. Every query recomputes the rights from LiMa's current license
 * data, so a license that LiMa reads again takes effect on the next call, with no cache to reset.
 * The letter first goes through GetLicenseChar, which may remap it by program type, and then
 * through the Rights table. A letter without an entry yields LizenzKeine.
 */
namespace Dortetia.License
{
    using System;
    using System.Collections.Generic;
    using Shared.Lizenz;

    /// <summary>
    /// Klasse, die die globalen Lizenzrechte zur Verfügung stellt. Diese Rechte werden in die Datenbank der Lernsoftware
    /// global geschrieben
    /// </summary>
    internal static class LicenseRightsManager
    {
        #region Member

        /// <summary>
        /// Key under which LizenzKeine is stored; GetLicenseChar returns it for SR3 licenses whose
        /// type letter has no theory mapping.
        /// </summary>
        private const char NoLicense = '-';
        /// <summary>
        /// Lookup from license type letter to rights, filled once by the static constructor before
        /// any member of the class is used.
        /// </summary>
        private static readonly Dictionary<char, LicenseRights> Rights = new Dictionary<char, LicenseRights>();

        #endregion Member

        #region Konstruktor

        /// <summary>
        /// Initialisiert die <see cref="LicenseRightsManager"/> Klasse.
        /// </summary>
        static LicenseRightsManager()
        {
            Rights.Add('A', LicenseRights.LizenzStandard);

            Rights.Add('M', LicenseRights.LizenzAudio);

            Rights.Add('T', LicenseRights.LizenzTheorie);

            // Fragenkarten
            Rights.Add('K', LicenseRights.LizenzKarten);

            // Fragenkarten und Audiounterstützung
            Rights.Add('Q', LicenseRights.LizenzAudioKarten);

            // Entry for the NoLicense marker, so that remapped SR3 letters still resolve through
            // the table to LizenzKeine.
            Rights.Add(NoLicense, LicenseRights.LizenzKeine);
        }

        #endregion

        #region Externe Funktionen

        /// <summary>
        /// Ermittelt das Lizenzkennzeichen der verwendeten Lizenz
        /// </summary>
        /// <returns>Lizenzkennzeichen</returns>
        private static char GetLicenseChar()
        {
            // SR3 products use their own letters. B, P and S are folded onto 'T' so they get the
            // theory rights, and any other letter becomes NoLicense. The comparison ignores case,
            // so "sr3" matches as well.
            if (string.Compare(Shared.Lizenz.LiMa.ProgramType, "SR3", StringComparison.OrdinalIgnoreCase) == 0)
            {
                char licenseType = Shared.Lizenz.LiMa.LicenseType;
                switch (licenseType)
                {
                    case 'B':
                    case 'P':
                    case 'S':
                        return 'T';
                    default:
                        return NoLicense;
                }           
            }
            else
            {
                // All other program types use the letter from the key unchanged; for example, 'Q'
                // selects LizenzAudioKarten.
                return Shared.Lizenz.LiMa.LicenseType;
            }
        }

        /// <summary>
        /// Gibt alle Rechte die mit verwendeter Lizenz für den Benutzer verfügbar sind.
        /// </summary>
        /// <returns>Rechte, die im Besitz des Benutzers sind</returns>
        private static LicenseRights GetRights()
        {
            char key = GetLicenseChar();

            // A letter without an entry gives LizenzKeine rather than a KeyNotFoundException.
            return Rights.ContainsKey(key) ? Rights[key] : LicenseRights.LizenzKeine;
        }

        /// <summary>
        /// Ermittelt, ob eine bestimmte Lizenz verfügbar ist. 
        /// Dabei kann auch eine Kombination aus verfügbaren Lizenzen geprüft werden.
        /// Zum Beispiel Kombination aus Theorielernen und Audioangebot
        /// LicenseRights.Theorie | LicenseRights.Audio
        /// </summary>
        /// <param name="rightToCheck">zu überprüfendes Lizenzrecht</param>
        /// <returns><c>True</c>, wenn der Benutzer im Besitz des zu überprüfenden Rechts ist, ansonsten <c>False</c>.</returns>
        public static bool IsAllowed(LicenseRights rightToCheck)
        {
            // True as soon as any flag of rightToCheck is among the granted rights, so for a
            // combined value such as Theorie | Audio one of the two is enough. Which rights
            // overlap is decided by the LicenseRights flag values.
            return (GetRights() & rightToCheck) != 0;
        }

        /// <summary>
        /// Gibt an, ob der Benutzer gar nicht im Besitz eines Rechts ist.
        /// Bei der jetzigen Lizenzsystematik wäre das aber nur ein Testfall. Im realen Betrieb ist das immer der Fall, wenn
        /// die gültige Datenbank fehlt
        /// </summary>
        /// <value><c>true</c>, wenn der Benutzer gar keine Rechte besitzt, ansonsten <c>false</c>.</value>
        public static bool HasNoRights
        {
            // Compares for equality rather than through IsAllowed, so it is true only when the
            // lookup yields exactly LizenzKeine. StartKeyBasedLicenceProtection treats this as an
            // unusable license.
            get { return GetRights() == LicenseRights.LizenzKeine; }
        }


        /// <summary>
        /// Gibt an, ob der Benutzer im Besitz der Theorie-Rechte ist.
        /// </summary>
        /// <value><c>true</c>, wenn der Benutzer im Besitz der Theorie-Rechte ist, ansonsten <c>false</c>.</value>
        public static bool IsTheorieAllowed
        {
            // Like the two properties below, this re-reads the license through GetRights on every
            // access.
            get { return IsAllowed(LicenseRights.Thoerie); }
        }
        
        /// <summary>
        /// Gibt an, ob der Benutzer im Besitz von Audiounterstützung ist.
        /// </summary>
        /// <value><c>true</c>, wenn der Benutzer im Besitz von Audiounterstützung ist, ansonsten <c>false</c>.</value>
        public static bool IsAudioSupportAllowed
        {
            get { return IsAllowed(LicenseRights.Audio); }
        }

        /// <summary>
        /// Gibt an, ob der Benutzer im Besitz der Rechte von Karten Aufgaben ist.
        /// </summary>
        /// <value><c>true</c>, wenn der Benutzer im Besitz von Karten Aufgaben Rechten ist, ansonsten <c>false</c>.</value>
        public static bool IsKartenAufgabenAllowed
        {
            get { return IsAllowed(LicenseRights.KartenAufgaben); }
        }

        #endregion Im Besitz der Rechte
    }
}
