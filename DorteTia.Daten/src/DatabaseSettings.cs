/// <summary>
/// Holds the media folder name Data and a static settable IsEnabled switch.
/// </summary>
internal static class DatabaseSettings
{
	#region Constants

	internal const string MEDIENPFAD = "Data";

	#endregion Constants

	private static bool _isEnabled;

	#region Properties

	public static bool IsEnabled { get; set; }

	#endregion Properties
}
