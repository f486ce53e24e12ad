namespace Dortetia.Common
{
	/// <summary>
	/// Kind of a picture; the values are the database's Bild.BildTyp.
	/// </summary>
	public enum BildInfoTyp
	{
		Png = 0,
		/// <summary>
		/// An attachment, printed as a reference ("Anlage: ...") instead of a picture.
		/// </summary>
		Anhang = 1,
		KartenaufgabenBild = 2,
		KartenantwortBild = 3,
	}
}
