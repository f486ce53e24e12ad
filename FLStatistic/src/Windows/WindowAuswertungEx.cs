using System.Collections.Generic;
using System.Windows;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Fragen;
using DorteTia.Auswahldefinition;

namespace Dortetia.Statistic.Windows
{
	/// <summary>
	/// The evaluation of an exam of several parts: WindowAuswertung with the parts to choose from.
	/// </summary>
	public static class WindowAuswertungEx
	{
		/// <summary>
		/// a_gesamt is already named at the start of a_ergebnisText. Closing the window returns
		/// NixMachen (Close).
		/// </summary>
		public static eAuswertungDialogResult ShowDialog(Window a_owner, AuswertungsStand a_stand, eKenntnisstand a_gesamt, string a_ergebnisText, List<TeilpruefungStatistik> a_teile,
			out eKenntnisstandAuswahl a_auswahl, out eFragenControlMode a_aktion, out int[] a_teilfragebogenIds)
		{
			return WindowAuswertung.Zeigen(a_owner, a_stand, a_ergebnisText, a_teile, out a_auswahl, out a_aktion, out a_teilfragebogenIds);
		}
	}
}
