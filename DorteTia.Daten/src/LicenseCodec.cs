/*
 * Holds constants for the license codec: VI, KEy, a check-digit table, LICENCE_CUT, a base year
 * and Base36Alphabet.
 */
using System.Security.Cryptography;

internal static class LicenseCodec
{
	#region Constants

	private const string VI = "-";
	private const string KEy = "YOUR_ENCRYPTION_KEY";
	internal static readonly int[] CheckDigits;
	private const string LICENCE_CUT = "0123456789ABCDEF";
	internal const int BaseYear = 2019;
	internal const string Base36Alphabet = "0123456789ABCDEFGHIJKLMNOPRSTQUVWXYZ";
	#endregion Constants
}
