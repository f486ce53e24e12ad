/*
 * Holds the German dialog text and title shown when the license is missing or invalid, asking
 * whether to enter a valid key, plus read-only validity and key properties.
 */
namespace Dortetia.License
{
	public static class LocalLiMa
	{
		#region constants

		private const string PROMPT = "Die Lizenz für dieses Softwareprodukt existiert nicht oder ist ungültig! \r\n\r\nWenn Sie das Programm nutzen möchten,  müssen Sie eine geeignete Lizenz erwerben. \r\n\r\nMöchten Sie jetzt eine gültige Lizenz für dieses Produkt eingeben?";
		private const string PROMPT_TITLE = "Ungültiger Lizenzschlüssel";

		#endregion

		#region Properties

		internal static bool IsLicenseValid { get; }

		private static string LicenseProductKey { get; }

		#endregion
	}
}
