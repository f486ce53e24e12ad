using Dortetia.FragenControls.Gruppen;
using System;
using System.Collections.Generic;

namespace Dortetia.Database.Gruppen
{

	/// <summary>
	/// Base for group managers, which map target and already held certificates to a group.
	/// </summary>
	public abstract class GruppenmanagerBase
	{
		#region Constants

		/// <summary>
		/// Key under which the group settings are stored.
		/// </summary>
		protected const string Key_GruppenSettings = "Gruppen_Settings";

		#endregion Constants

		/// <summary>
		/// Every character of the platform newline is a split separator, so "\r\n" yields empty
		/// entries between lines.
		/// </summary>
		protected readonly char[] StringSeperator = System.Environment.NewLine.ToCharArray();

		/// <summary>
		/// Separator used when composing group names.
		/// </summary>
		internal const string GroupSeparator = "-";
		internal string groupName;

		string _gruppenZieleBr;
		string _gruppenVorhandenBr;

		Dictionary<string, string> _gruppenLookup;

		#region Properties

		/// <summary>
		/// Certificates that are prerequisites for the chosen target certificates.
		/// </summary>
		public abstract List<GruppenScheinInfo> GetVoraussetzungsScheine(string[] a_gewaehlteZielScheine);

		/// <summary>
		/// Returns false when no group matches the given target and held certificates.
		/// </summary>
		public abstract bool TryGetGruppe(string[] ziel, string[] vorhandeneScheine, out SelectedGroupInfo gruppenRow);

		public string GruppenDescription { get; }

		public string ZielScheinDescription { get; }

		#endregion Properties

		#region Methods

		public abstract void SaveGruppenSettings(GruppenSettings a_settings);

		#endregion Methods
	}
}
