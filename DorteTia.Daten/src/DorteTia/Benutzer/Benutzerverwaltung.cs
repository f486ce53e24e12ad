using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorteTia.Benutzer
{
	/// <summary>
	/// The data of the user for one product (name "programmTyp - Titel"), kept in a file in the
	/// user's application-data folder.
	/// </summary>
	public class Benutzerverwaltung
	{
		readonly string _datei;

		Benutzerverwaltung(string name)
		{
			foreach (char zeichen in Path.GetInvalidFileNameChars())
				name = name.Replace(zeichen, '_');
			_datei = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CallaRo", name + ".dat");
			Benutzerdaten = new Benutzerdaten();
		}

		#region Properties

		public static Benutzerverwaltung Instance { get; private set; }

		public Benutzerdaten Benutzerdaten { get; private set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Creates an empty store for the name and makes it the Instance.
		/// </summary>
		public static Benutzerverwaltung Init(string name)
		{
			return Instance = new Benutzerverwaltung(name);
		}

		/// <summary>
		/// Reads the stored data. a_fehlerWerfen false (at start): a missing or unreadable file
		/// leaves the store empty; true: the error is thrown. A single value that cannot be read
		/// is left out either way, the others are kept.
		/// </summary>
		public void Laden(bool a_fehlerWerfen)
		{
			try
			{
				using (FileStream stream = File.OpenRead(_datei))
					Benutzerdaten.Lesen((Dictionary<string, byte[]>)new BinaryFormatter().Deserialize(stream));
			}
			catch (Exception)
			{
				if (a_fehlerWerfen)
					throw;
			}
		}

		/// <summary>
		/// Writes the data. a_fehlerWerfen true (at exit): an error is thrown to the caller, which
		/// reports it; false: it is ignored.
		/// </summary>
		public void Speichern(bool a_fehlerWerfen)
		{
			try
			{
				// Serialised first, so a value that fails leaves the file as it was.
				Dictionary<string, byte[]> daten = Benutzerdaten.Schreiben();
				Directory.CreateDirectory(Path.GetDirectoryName(_datei));
				using (FileStream stream = File.Create(_datei))
					new BinaryFormatter().Serialize(stream, daten);
			}
			catch (Exception)
			{
				if (a_fehlerWerfen)
					throw;
			}
		}

		#endregion Methods
	}
}
