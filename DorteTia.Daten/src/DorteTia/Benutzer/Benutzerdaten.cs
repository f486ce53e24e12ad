using CommonLib.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorteTia.Benutzer
{
	/// <summary>
	/// Values stored by key, and the progress per question and per exam sheet. Each key is
	/// serialised on its own, so a value that cannot be read again does not lose the others.
	/// Safe from several threads (the catalogue worker reads while the UI thread writes).
	/// </summary>
	public class Benutzerdaten : IBenutzerdaten
	{
		const string Key_FragenInfos = "Benutzer_FragenInfos";
		const string Key_PruefungsInfos = "Benutzer_PruefungsInfos";

		readonly Dictionary<string, object> _daten = new Dictionary<string, object>();

		internal Benutzerdaten()
		{
			_daten[Key_FragenInfos] = new Dictionary<int, FragenInfo>();
			_daten[Key_PruefungsInfos] = new Dictionary<int, FragenInfo>();
		}

		#region Methods

		/// <summary>
		/// Storing null removes the key, which reads the same and cannot be serialised.
		/// </summary>
		public void SaveDaten(string key, object value)
		{
			lock (_daten)
			{
				if (value == null)
					_daten.Remove(key);
				else
					_daten[key] = value;
			}
		}

		/// <summary>
		/// defaultValue when nothing or null or a value of another type is stored; a stored bool?
		/// reads as bool.
		/// </summary>
		public T GetDaten<T>(string key, T defaultValue)
		{
			object wert;
			lock (_daten)
				return _daten.TryGetValue(key, out wert) && wert is T ? (T)wert : defaultValue;
		}

		/// <summary>
		/// Throws KeyNotFoundException when nothing is stored under the key.
		/// </summary>
		public T GetDaten<T>(string key)
		{
			lock (_daten)
				return (T)_daten[key];
		}

		/// <summary>
		/// Never null: a question not asked yet gets a new entry.
		/// </summary>
		public FragenInfo GetFragenInfo(int fragenNr)
		{
			return GetInfo(Key_FragenInfos, fragenNr);
		}

		/// <summary>
		/// The result of the last exam of the Fragebogen; never null.
		/// </summary>
		public FragenInfo GetPruefungsInfo(int fragebogenNr)
		{
			return GetInfo(Key_PruefungsInfos, fragebogenNr);
		}

		FragenInfo GetInfo(string key, int nr)
		{
			lock (_daten)
			{
				var infos = (Dictionary<int, FragenInfo>)_daten[key];
				FragenInfo info;
				if (!infos.TryGetValue(nr, out info))
					infos[nr] = info = new FragenInfo();
				return info;
			}
		}

		internal void Lesen(Dictionary<string, byte[]> gespeichert)
		{
			var formatter = new BinaryFormatter();
			lock (_daten)
			{
				foreach (KeyValuePair<string, byte[]> eintrag in gespeichert)
				{
					try
					{
						using (var stream = new MemoryStream(eintrag.Value))
							_daten[eintrag.Key] = formatter.Deserialize(stream);
					}
					catch (Exception)
					{
						// A value that cannot be read (e.g. its type changed) is left out.
					}
				}
			}
		}

		internal Dictionary<string, byte[]> Schreiben()
		{
			var formatter = new BinaryFormatter();
			var ergebnis = new Dictionary<string, byte[]>();
			lock (_daten)
			{
				foreach (KeyValuePair<string, object> eintrag in _daten)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, eintrag.Value);
						ergebnis[eintrag.Key] = stream.ToArray();
					}
				}
			}
			return ergebnis;
		}

		#endregion Methods
	}
}
