/*
 * Maps the current license's type character to a set of LicenseRights flags and answers permission
 * queries against it. The static constructor fills a table of characters to rights once. Every
 * query reads the license character again from Shared.Lizenz.LiMa, so the answers follow the
 * current license state instead of a cached value. Characters with no table entry fall back to
 * LizenzKeine.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.License
{

    internal static class LicenseRightsManager
    {
        /// <summary>
        /// Key of the fallback entry. GetLicenseChar also returns it for "SR3" programs whose
        /// license type is not B, P or S.
        /// </summary>
        private const char NoLicense = '-';

        /// <summary>
        /// Filled only in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<char, LicenseRights> Rights;

        static LicenseRightsManager()
        {
            Rights = new Dictionary<char, LicenseRights>();

            Rights.Add(
                'A',
                LicenseRights.LizenzStandard
            );

            Rights.Add(
                'M',
                LicenseRights.LizenzAudio
            );
            Rights.Add(
                'T',
                LicenseRights.LizenzTheorie
            );
            Rights.Add(
                'K',
                LicenseRights.LizenzKarten
            );
            Rights.Add(
                'Q',
                LicenseRights.LizenzAudioKarten
            );

            Rights.Add(
                NoLicense,
                LicenseRights.LizenzKeine
            );
        }

        /// <summary>
        /// For program type "SR3" (compared ignoring case), license types B, P and S become 'T' and
        /// all others become NoLicense. Any other program type passes its character through
        /// unchanged. Example: "sr3" with 'P' gives 'T', and "sr3" with 'A' gives '-'.
        /// </summary>
        private static char GetLicenseChar()
        {
            if(string.Compare(Shared.Lizenz.LiMa.ProgramType, "SR3", StringComparison.OrdinalIgnoreCase) == 0)
            {
                char ltype = Shared.Lizenz.LiMa.LicenseType;

                switch (ltype)
                {
                    case 'B':
                    case 'P':
                    case 'S':
                        return 'T';
                }

                return NoLicense;
            }
            else
            {
                return Shared.Lizenz.LiMa.LicenseType;
            }
        }

        private static LicenseRights GetRights()
        {
            var licChar = GetLicenseChar();

            // A character with no entry, such as an unlisted type from a non-"SR3" program,
            // resolves to LizenzKeine.
            if (Rights.ContainsKey(licChar))
                return Rights[licChar];
            return Rights[NoLicense];
        }

        public static bool IsAllowed(LicenseRights rightToCheck)
        {
            // This is a bit test, so a rightToCheck that combines several flags passes when just
            // one of them is granted.
            return (GetRights() & rightToCheck) != 0;
        }

        public static bool HasNoRights
        {
            // Exact equality, unlike the bit test in IsAllowed.
            get { return GetRights() == LicenseRights.LizenzKeine; }
        }

        public static bool IsTheorieAllowed
        {
            get { return IsAllowed(LicenseRights.Thoerie); }
        }

        public static bool IsAudioSupportAllowed
        {
            get { return IsAllowed(LicenseRights.Audio); }
        }

        public static bool IsKartenAufgabenAllowed
        {
            get { return IsAllowed(LicenseRights.KartenAufgaben); }
        }
    }
}
