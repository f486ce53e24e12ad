using System;
using System.IO;
using System.Linq;

namespace Dortetia.Theorie
{
	/// <summary>
	/// The title of a theory or help file for a link without one.
	/// </summary>
	public static class TitleResolver
	{
		public static string GetTitleOfFile(string a_datei)
		{
			return GetTitleOfFile(a_datei, TheorieListe.Standardpfad);
		}

		/// <summary>
		/// The title of the theory list's entry with the same file name (a link points into the
		/// media folder, the list beside the program); else the file name without extension.
		/// </summary>
		internal static string GetTitleOfFile(string a_datei, string a_listenDatei)
		{
			string name = Path.GetFileName(a_datei);
			TheorieDokument dokument = TheorieListe.Lesen(a_listenDatei)
				.FirstOrDefault(eintrag => string.Equals(Path.GetFileName(eintrag.Datei), name, StringComparison.OrdinalIgnoreCase));
			return dokument != null ? dokument.Titel : Path.GetFileNameWithoutExtension(a_datei);
		}
	}
}
