/*
 * Builds the list of pictures attached to a question. It finds the question row by number, splits
 * one of its columns into picture IDs, looks each ID up in the Bild table and wraps the row as a
 * BildInfo whose file path comes from Medialoader. A static licence flag, set from outside,
 * decides whether map picture types are kept or changed to Png.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dortetia.Common;
using Dortetia.Common.Helper;
using DorteTia.Datenbank;

namespace Dortetia.Database.Database
{
	public static class BildInfoLoader
	{
		private static bool _haslicenseKartenRight = false;


		#region Properties

		/// <summary>
		/// Whether the licence grants the map (Karten) right. Without it, map pictures are loaded as
		/// ordinary pictures.
		/// </summary>
		public static bool HasLicenseKartenRight { get { return _haslicenseKartenRight; } set { _haslicenseKartenRight = value; } }

		#endregion Properties

		public static List<BildInfo> GetBilderOfFrageForFrage(int fragenNr)
		{
			return GetBilder(fragenNr, "BildFrage");
		}

		public static List<BildInfo> GetBilderOfFrageForFreitextAntwort(int fragenNr)
		{
			return GetBilder(fragenNr, "BildAntwort");
		}

		/// <summary>
		/// The pictures whose Bild.ID values the question's column lists, separated by TextSeparators,
		/// in that order; never null.
		/// </summary>
		private static List<BildInfo> GetBilder(int fragenNr, string spalte)
		{
			Datenbankverwaltung datenbank = Datenbankverwaltung.GetInstance();
			DataRow frage = datenbank.Zeilen("Frage").FirstOrDefault(zeile => zeile.GetDataAsInt("Nr") == fragenNr);
			List<BildInfo> bilder = new List<BildInfo>();
			// Empty entries are dropped, so repeated separators produce no blank IDs and a null
			// column gives an empty list.
			foreach (string id in (frage.GetDataAsString(spalte) ?? string.Empty).Split(TextSeparators.Separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
			{
				// IDs are compared as trimmed strings, and each lookup scans the whole Bild table.
				DataRow bild = datenbank.Zeilen("Bild").FirstOrDefault(zeile => zeile.GetDataAsString("ID") == id.Trim());
				// An unknown ID is skipped without notice, so the result can be shorter than the
				// ID list.
				if (bild == null)
					continue;
				BildInfoTyp typ = (BildInfoTyp)bild.GetDataAsInt("BildTyp");
				// Only the type passed to BildInfo changes; the file and the other data are loaded
				// as usual.
				if (!HasLicenseKartenRight && (typ == BildInfoTyp.KartenaufgabenBild || typ == BildInfoTyp.KartenantwortBild))
					typ = BildInfoTyp.Png;
				bilder.Add(new BildInfo(bild.GetDataAsInt("ID"), bild.GetDataAsString("Beschreibung"), typ,
					new BildFile(Medialoader.GetFullFilename(bild.GetDataAsString("Datei"))), bild.GetDataAsString("Teildateien"),
					bild.GetDataAsString("AnhangZusatzInfo"), bild.GetDataAsBool("ShowInWindow")));
			}
			return bilder;
		}
	}

}
