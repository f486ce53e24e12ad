using DorteTia.Auswahldefinition;
using System;

namespace DorteTia.Benutzer
{
	/// <summary>
	/// Progress of one question (or one exam sheet): the last result, the correct answers in a
	/// row and when it was last asked. Locked on itself, as the catalogue worker reads it.
	/// </summary>
	[Serializable]
	public class FragenInfo
	{
		eKenntnisstand _letzterKenntnisstand = eKenntnisstand.Unbekannt;
		int _richtigInFolge;
		/// <summary>
		/// Null until the question is asked.
		/// </summary>
		internal DateTime? _letzteAbfrage;

		#region Properties

		public eKenntnisstand LetzterKenntnisstand { get { return _letzterKenntnisstand; } }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Records a result and the time it was given.
		/// </summary>
		public void SetKenntnisstand(eKenntnisstand a_kenntnisstand)
		{
			lock (this)
			{
				_letzterKenntnisstand = a_kenntnisstand;
				_richtigInFolge = a_kenntnisstand == eKenntnisstand.Gut ? _richtigInFolge + 1 : 0;
				_letzteAbfrage = DateTime.Now;
			}
		}

		/// <summary>
		/// The overall level: the last result, except that a correct answer counts as Gut only
		/// when it is the third in a row (DREIMAL_RICHTIG), before that as GehtSo. Never asked
		/// gives Unbekannt.
		/// </summary>
		public eKenntnisstand GetKentnisstand()
		{
			lock (this)
				return _letzterKenntnisstand == eKenntnisstand.Gut && _richtigInFolge < 3 ? eKenntnisstand.GehtSo : _letzterKenntnisstand;
		}

		/// <summary>
		/// Calendar days since the question was last asked; never asked gives int.MaxValue, so a
		/// "last asked at least n days ago" filter keeps it.
		/// </summary>
		public int GetLetzteAbfrageInTagen()
		{
			lock (this)
				return _letzteAbfrage == null ? int.MaxValue : (DateTime.Today - _letzteAbfrage.Value.Date).Days;
		}

		#endregion Methods
	}
}
