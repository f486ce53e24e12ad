namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// What Fragendefinition.Auswahl holds. FragenNr, AuswahlDirekt, Nachkategorisiert and
	/// UNBEANTWORTET all hold question numbers, taken in their order.
	/// </summary>
	public enum eAuswahlModus
	{
		/// <summary>
		/// Topic IDs, virtual ones included.
		/// </summary>
		Themengebiete,
		FragenNr,
		/// <summary>
		/// Auswahl[0] to Auswahl[1], both included.
		/// </summary>
		Von_Bis,
		/// <summary>
		/// Fragebogen IDs: every question of those exam sheets.
		/// </summary>
		Pruefung,
		Nachkategorisiert,
		AuswahlDirekt,
		UNBEANTWORTET,
	}
}
