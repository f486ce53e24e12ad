/*
 * Maps each license right's character code to its LicenseRights value and exposes read-only flags
 * for what the license allows: no rights, theory, audio support and map tasks.
 */
using System.Collections.Generic;

namespace Dortetia.License
{
	public static class LicenseRightsManager
	{
		#region LicenseRights-Constant

		private const char RIGHTS_CONTAINER_SEPARATOR = '-';
		/// <summary>
		/// Keys come from toChar on each value, so two rights sharing a character would make this
		/// initializer throw when the class is first used.
		/// </summary>
		private static readonly Dictionary<char, LicenseRights> LICENSE_RIGHTS = new Dictionary<char, LicenseRights>
		{
			{ LicenseRights.Kenntnis.toChar(), LicenseRights.Kenntnis },
			{ LicenseRights.Selbsttest.toChar(), LicenseRights.Selbsttest },
			{ LicenseRights.Examen.toChar(), LicenseRights.Examen },
			{ LicenseRights.Bild.toChar(), LicenseRights.Bild },
			{ LicenseRights.Film.toChar(), LicenseRights.Film },
			{ LicenseRights.Vokabel.toChar(), LicenseRights.Vokabel},
			{ LicenseRights.Ton.toChar(), LicenseRights.Ton },
			{ LicenseRights.Simulation.toChar(), LicenseRights.Simulation },
			{ LicenseRights.Alleskönner.toChar(), LicenseRights.Alleskönner },
			{ LicenseRights.TestDrive.toChar(), LicenseRights.TestDrive },
			{ LicenseRights.Praxis.toChar(), LicenseRights.Praxis },
			{ LicenseRights.Karten.toChar(), LicenseRights.Karten },
			{ LicenseRights.Demo.toChar(), LicenseRights.Demo }
		};

		#endregion

		#region Public Properties

		public static bool HasNoRights { get; }

		public static bool IsTheorieAllowed { get; }

		public static bool IsAudioSupportAllowed { get; }

		public static bool IsKartenAufgabenAllowed { get; }

		#endregion
	}
}
