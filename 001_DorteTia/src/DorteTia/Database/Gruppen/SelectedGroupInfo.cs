namespace Dortetia.Database.Gruppen
{
	/// <summary>
	/// Group that matched the user's certificate choices.
	/// </summary>
	public class SelectedGroupInfo
	{
		private string _beschreibung;
		/// <summary>
		/// Marks a group that is shown as a message and not as a selectable group.
		/// </summary>
		private bool _isMessageGruppe;
		private int _id;

		#region Properties

		public string Beschreibung { get; set; }

		public bool IsMessageGruppe { get; set; }

		public int Id { get; set; }

		#endregion Properties

	}
}
