namespace DorteTia.Auswahldefinition
{
	/// <summary>
	/// What the search tab asks Datenbankverwaltung.SearchFragen for.
	/// </summary>
	public class SearchDefinition
	{
		public string SearchString { get; set; }
	}
}
