/*
 * Result of a group lookup: description, Id and IsMessageGruppe; TryGetGruppe returns it through
 * an out parameter and Aktualisieren reads Beschreibung.
 */
namespace Dortetia.Database.Gruppen
{
	public class SelectedGroupInfo
	{
		private string _beschreibung;
		private bool _isMessageGruppe;
		private int _id;

		#region Properties

		public string Beschreibung { get { return _beschreibung; } set { _beschreibung = value; } }

		public bool IsMessageGruppe { get { return _isMessageGruppe; } set { _isMessageGruppe = value; } }

		public int Id { get { return _id; } set { _id = value; } }

		#endregion Properties

	}
}
