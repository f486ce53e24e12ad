namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// Direction of a vocabulary quiz. VON and NACH are the two entries of the direction list;
	/// 0 (GermanEnglish = VON) is the default.
	/// </summary>
	public enum eAbfrageRichtung
	{
		GermanEnglish = 0,
		VON = GermanEnglish,
		NACH = 1,
		RandomPerVocabel = 2,
	}
}
