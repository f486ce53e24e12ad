using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Dortetia.Theorie
{
	/// <summary>
	/// One theory document of the list: its title and its full path.
	/// </summary>
	public class TheorieDokument
	{
		public string Titel { get; set; }
		public string Datei { get; set; }
	}

	/// <summary>
	/// The list of theory documents, Theorie/theorieliste.xml beside the program:
	/// &lt;Theorie&gt;&lt;Dokument Titel="..." Datei="..."/&gt;...&lt;/Theorie&gt;, Datei relative to the
	/// list's folder ('\' and '/' both count as separators). Free of WPF types.
	/// </summary>
	public static class TheorieListe
	{
		public static string Standardpfad
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Theorie", "theorieliste.xml"); }
		}

		/// <summary>
		/// The documents in the list's order; none when the list does not exist.
		/// </summary>
		public static List<TheorieDokument> Lesen(string a_listenDatei)
		{
			if (!File.Exists(a_listenDatei))
				return new List<TheorieDokument>();
			string ordner = Path.GetDirectoryName(a_listenDatei);
			return XDocument.Load(a_listenDatei).Root.Elements("Dokument").Select(dokument => new TheorieDokument
			{
				Titel = (string)dokument.Attribute("Titel"),
				Datei = Path.Combine(ordner, ((string)dokument.Attribute("Datei")).Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)),
			}).ToList();
		}
	}
}
