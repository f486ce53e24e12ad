namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// Icon of an additional information link; the values are the Hilfetyp numbers of the Hilfetext table.
	/// </summary>
	public enum eFrageZusatzInfoIcon
	{
		InformationsSymbol = 0,
	}

	/// <summary>
	/// A help or theory link attached to a question (one row of the Hilfetext table).
	/// </summary>
	public class FrageZusatzInfo
	{
		public FrageZusatzInfo(string title, string link, eFrageZusatzInfoIcon type)
		{
			Titel = title;
			Link = link;
			Icon = type;
		}

		public string Titel { get; private set; }

		public string Link { get; private set; }

		public eFrageZusatzInfoIcon Icon { get; private set; }
	}
}
