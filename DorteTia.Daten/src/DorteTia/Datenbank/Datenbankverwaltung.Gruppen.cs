using System.Data;

namespace DorteTia.Datenbank
{
	public partial class Datenbankverwaltung
	{
		#region Gruppen

		/// <summary>
		/// The single GruppenExtInfo row (texts of the group wizard, Modus), or null when the
		/// database has no groups.
		/// </summary>
		public DataRow GetGruppenExtInfoRow()
		{
			return EinzigeZeile("GruppenExtInfo");
		}

		/// <summary>
		/// A copy of a group table (Gruppen, GruppenScheinInfo); an empty table when it is absent.
		/// </summary>
		public DataTable GetGruppenTabelle(string name)
		{
			return Kopie(name, zeile => true);
		}

		#endregion
	}
}
