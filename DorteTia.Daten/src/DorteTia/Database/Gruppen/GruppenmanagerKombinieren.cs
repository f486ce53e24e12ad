using Dortetia.Common.Helper;
using Dortetia.FragenControls.Gruppen;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dortetia.Database.Gruppen
{
	/// <summary>
	/// eGruppenModus.Kombinieren: the chosen target certificates together give one group. A group
	/// matches when its ZielSchein list equals the chosen targets and the user holds all of its
	/// VorhandeneScheine; of several matches a preferred message group wins, then the highest
	/// Prioritaet, then the group that needs the most held certificates.
	/// </summary>
	public class GruppenmanagerKombinieren : GruppenmanagerBase
	{
		public override List<GruppenScheinInfo> GetVoraussetzungsScheine(string[] a_gewaehlteZielScheine)
		{
			return GruppenMitZiel(a_gewaehlteZielScheine).SelectMany(row => Scheine(row, "VorhandeneScheine")).Distinct().Select(Schein).ToList();
		}

		public override bool TryGetGruppe(string[] ziel, string[] vorhandeneScheine, out SelectedGroupInfo gruppe)
		{
			DataRow row = GruppenMitZiel(ziel).Where(r => Scheine(r, "VorhandeneScheine").IsSubsetOf(vorhandeneScheine))
				.OrderByDescending(r => r.GetDataAsBool("IsPreferedMessageGruppe")).ThenByDescending(r => r.GetDataAsInt("Prioritaet")).ThenByDescending(r => Scheine(r, "VorhandeneScheine").Count).FirstOrDefault();
			gruppe = row == null ? null : new SelectedGroupInfo { Id = row.GetDataAsInt("GruppenID"), Beschreibung = row.GetDataAsString("Beschreibung"), IsMessageGruppe = row.GetDataAsBool("IsMessageGruppe") };
			return row != null;
		}

		public override void SaveGruppenSettings(GruppenSettings a_settings)
		{
			Speichern(a_settings);
		}
	}
}
