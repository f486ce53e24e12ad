using System;

namespace Dortetia.Database.Gruppen
{
	/// <summary>
	/// Serializable, so the settings can be persisted.
	/// </summary>
	[Serializable()]
	public class GruppenSettings
	{
		private string[] _scheinZiel;
		/// <summary>
		/// Null means the user has not yet answered whether a certificate is held.
		/// </summary>
		private bool? _istScheinVorhanden;
		private string[] _scheinVorhanden;

		#region Properties

		public string[] ScheinZiel { get; set; }

		public bool? IstScheinVorhanden { get; set; }

		public string[] ScheinVorhanden { get; set; }

		#endregion Properties
	}
}
