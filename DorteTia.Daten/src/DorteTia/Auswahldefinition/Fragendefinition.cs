using System;

namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// Which questions a catalogue takes. The defaults filter nothing: every knowledge level, no
	/// last-access limit, normal order.
	/// </summary>
	[Serializable]
	public class Fragendefinition
	{
		public eAuswahlModus AuswahlModus { get; set; }

		/// <summary>
		/// Topic IDs, question numbers, [von, bis] or Fragebogen IDs, as AuswahlModus says.
		/// </summary>
		public int[] Auswahl { get; set; }

		public bool IstZeitWertung { get; set; }

		public eKenntnisstandAuswahl Kenntnisstand { get; set; } = eKenntnisstandAuswahl.Alle;

		/// <summary>
		/// Zero or less means no filter on the last access.
		/// </summary>
		public int LetzterZugriffVorTagen { get; set; }

		public eReihenfolge Reihenfolge { get; set; } = eReihenfolge.normal;

		public eAbfrageRichtung AbfrageRichtung { get; set; }

		public Fragendefinition Clone()
		{
			return (Fragendefinition)MemberwiseClone();
		}
	}
}
