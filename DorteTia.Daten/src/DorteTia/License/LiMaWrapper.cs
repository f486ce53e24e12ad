/*
 * Exposes the program type string and a one-character license type, both read-only.
 */
namespace Dortetia.License
{
	public static class LiMaWrapper
	{
		#region Properties

		public static string ProgramType { get; }

		public static char LicenseType { get; }

		#endregion
	}
}
