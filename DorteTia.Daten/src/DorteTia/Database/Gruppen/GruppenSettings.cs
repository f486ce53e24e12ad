/*
 * Serializable group choice: target certificate IDs, certificates already held, and a nullable
 * flag for whether any are held.
 */
using System;

namespace Dortetia.Database.Gruppen
{
	[Serializable()]
	public class GruppenSettings
	{
		/// <summary>
		/// Arrays start empty, so a fresh instance, as used when nothing is saved, gives empty
		/// lists rather than null.
		/// </summary>
		private string[] _scheinZiel = new string[0];
		private bool? _istScheinVorhanden;
		private string[] _scheinVorhanden = new string[0];

		#region Properties

		public string[] ScheinZiel { get { return _scheinZiel; } set { _scheinZiel = value; } }

		public bool? IstScheinVorhanden { get { return _istScheinVorhanden; } set { _istScheinVorhanden = value; } }

		public string[] ScheinVorhanden { get { return _scheinVorhanden; } set { _scheinVorhanden = value; } }

		#endregion Properties
	}
}
