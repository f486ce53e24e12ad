using System.Windows.Forms;
using Dortetia;

namespace DorteTia.Datenbank
{
    public static class ThemenStatistikManager
    {
        /// <summary>
        /// Percentage thresholds for topic ratings, from 0 to 100. GUT is above GEHTSO.
        /// </summary>
        public const int GEHTSO_PROZENT = 65;
        public const int GUT_PROZENT = 90;
        public const int UNBEANTWORTET_PROZENT = 60;
    }
}
