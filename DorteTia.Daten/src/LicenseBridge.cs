/*
 * Exposes license values: product name, program code and license type call their import methods on
 * every read; payload, major version, expiry ticks and signature are properties.
 */
using System;

internal static partial class LicenseBridge
{
	private static LicensePayload _payload;

	#region Properties

	internal static LicensePayload Payload { get; set; }

	internal static string ProductName => ImportCharName();

	internal static Char ProgramCode => ImportProgrammTyp();

	internal static Char LicenseType => ImportLizenzTyp();

	internal static byte VersionMajor { get; }

	internal static long ExpiryTicks { get; }

	internal static string Signature { get; }

	#endregion
}
