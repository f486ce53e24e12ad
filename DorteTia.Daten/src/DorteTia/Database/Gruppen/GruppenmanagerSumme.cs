using Dortetia.FragenControls.Gruppen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dortetia.Database.Gruppen
{
	/// <summary>
	/// eGruppenModus.Summe: each chosen target certificate is matched on its own (as in
	/// Kombinieren) and the groups are added up: the descriptions are joined, and one message group
	/// makes the whole a message group. A target without a group gives no group.
	/// </summary>
	public class GruppenmanagerSumme : GruppenmanagerKombinieren
	{
		public override List<GruppenScheinInfo> GetVoraussetzungsScheine(string[] a_gewaehlteZielScheine)
		{
			return a_gewaehlteZielScheine.SelectMany(ziel => base.GetVoraussetzungsScheine(new[] { ziel })).GroupBy(schein => schein.ID).Select(g => g.First()).ToList();
		}

		public override bool TryGetGruppe(string[] ziel, string[] vorhandeneScheine, out SelectedGroupInfo gruppe)
		{
			gruppe = null;
			foreach (string einzelZiel in ziel)
			{
				SelectedGroupInfo teil;
				if (!base.TryGetGruppe(new[] { einzelZiel }, vorhandeneScheine, out teil))
				{
					gruppe = null;
					return false;
				}
				gruppe = gruppe == null ? teil : new SelectedGroupInfo { Id = gruppe.Id, Beschreibung = gruppe.Beschreibung + Environment.NewLine + teil.Beschreibung, IsMessageGruppe = gruppe.IsMessageGruppe || teil.IsMessageGruppe };
			}
			return gruppe != null;
		}
	}
}
