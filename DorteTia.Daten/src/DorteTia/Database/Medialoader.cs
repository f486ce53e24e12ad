using System.IO;
using DorteTia.Datenbank;

namespace Dortetia.Database
{
	/// <summary>
	/// Finds media files (pictures, help texts, attachments) named in the database.
	/// </summary>
	public static class Medialoader
	{
		/// <summary>
		/// The full path of a file named relative to the media folder beside the database;
		/// '\' and '/' in the name both count as separators.
		/// </summary>
		public static string GetFullFilename(string relative)
		{
			string name = relative.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
			return Path.Combine(Datenbankverwaltung.Datenbankordner, DatabaseSettings.MEDIENPFAD, name);
		}
	}
}
