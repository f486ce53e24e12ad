/*
 * Holds the two separator characters, semicolon and colon, in one string.
 */
using System.Windows.Forms;

internal static class TextSeparators
{
	internal const string Separators = ";:";
}
