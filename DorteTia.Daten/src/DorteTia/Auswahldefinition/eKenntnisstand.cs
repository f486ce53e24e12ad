namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// Knowledge level of a question. Each level is one bit of eKenntnisstandAuswahl, so a level
	/// cast to eKenntnisstandAuswahl and ANDed with a selection tells whether it is selected.
	/// The files name the same level differently; names with the same value are one level:
	/// Gut = Richtig = OK = Wissend = Gewuesst = Perfekterfolg;
	/// GehtSo = HalbWissend;
	/// Schlecht = Falsch = NichtGewuesst = Misserfolg;
	/// Unbekannt = Unbeantwortet = Ungeklaert = NichtUeberpruft.
	/// DREIMAL_RICHTIG is the starting value of a question before it is graded and counts as Gut.
	/// </summary>
	public enum eKenntnisstand
	{
		Gut = 1,
		Richtig = Gut,
		OK = Gut,
		Wissend = Gut,
		Gewuesst = Gut,
		Perfekterfolg = Gut,

		GehtSo = 2,
		HalbWissend = GehtSo,

		Schlecht = 4,
		Falsch = Schlecht,
		NichtGewuesst = Schlecht,
		Misserfolg = Schlecht,

		Unbekannt = 8,
		Unbeantwortet = Unbekannt,
		Ungeklaert = Unbekannt,
		NichtUeberpruft = Unbekannt,

		DREIMAL_RICHTIG = 16,
	}

	/// <summary>
	/// Which knowledge levels a selection takes; the bits match eKenntnisstand.
	/// </summary>
	[System.Flags]
	public enum eKenntnisstandAuswahl
	{
		Keiner = 0,
		Gut = 1 | 16,
		Mittelmaessig = 2,
		Ungenuegend = 4,
		Unbekannt = 8,
		Alle = Gut | Mittelmaessig | Ungenuegend | Unbekannt,
	}
}
