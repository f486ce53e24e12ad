namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// Question type; the values are the database's Frage.TypID.
	/// </summary>
	public enum eFragentyp
	{
		SingleChoice = 1,
		MultipleChoice = 2,
		Freitext = 3,
		Vokabel = 4,
		FT_Vokabeln = Vokabel,
	}
}
