/*
 * Presents a three-question wizard for choosing a group from target certificates and the
 * prerequisite certificates the user already holds, exposing texts, lists and enabled states for
 * data binding. Question texts come from a database row, and saved user settings pre-tick targets
 * and prerequisites. Refresh copies the current question 3 ticks into a shared ID set, then
 * rebuilds the question 3 list from the ticked targets. IsFinish builds settings from the current
 * answers, looks up a matching group and saves the settings only for a non-message group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dortetia.FragenControls.Gruppen
{
	using Database.Gruppen;
	using System.Collections.ObjectModel;
	using System.Data;
	using Dortetia.Common.Helper;
	using DorteTia.Datenbank;

	public class GruppenBindingData : INotifyPropertyChanged
	{
		/// <summary>
		/// Remembered prerequisite IDs; it keeps IDs that are not in the current question 3 list,
		/// so a tick comes back when that certificate reappears after a rebuild.
		/// </summary>
		private HashSet<string> m_Frage3SelectedIDs;
		/// <summary>
		/// Null counts as "not yes" both for Frage3Enabled and in IsFinish.
		/// </summary>
		private bool? m_Frage2AntwortIstScheinVorhanden;

		public string Beschreibung { get; private set; }
		public string Frage1Text { get; private set; }
		public string Frage2Text { get; private set; }
		public string Frage3Text { get; private set; }
		public ObservableCollection<GruppenScheinInfo> Frage1ItemList { get; private set; }
		public ObservableCollection<GruppenScheinInfo> Frage3ItemList { get; private set; }

		private bool m_Frage2Enabled = true;

		/// <summary>
		/// Order matters: the target list must exist before LoadUserSettings ticks it, and Refresh
		/// needs those ticks and the saved prerequisite IDs to build question 3.
		/// </summary>
		public GruppenBindingData()
		{
			Frage1ItemList = new ObservableCollection<GruppenScheinInfo>(Gruppenverwaltung.Instance.GetAlleZielScheine());
			Frage3ItemList = new ObservableCollection<GruppenScheinInfo>();
			
			GetDataFromDatabase();
			LoadUserSettings();
			Refresh();
		}

		private void GetDataFromDatabase()
		{
			DataRow drGruppenExtInfos = Datenbankverwaltung.GetInstance().GetGruppenExtInfoRow();

			this.Beschreibung = drGruppenExtInfos.GetDataAsString("Beschreibung");
			this.Frage1Text = drGruppenExtInfos.GetDataAsString("Frage1WelcherZielschein");
			this.Frage2Text = drGruppenExtInfos.GetDataAsString("Frage2IstScheinVorhanden");
			this.Frage3Text = drGruppenExtInfos.GetDataAsString("Frage3WelcherScheinVorhanden");
		}

		private void LoadUserSettings()
		{
			GruppenSettings settings = Gruppenverwaltung.Instance.GetGruppenSettings();

			// Each target is ticked only if its ID is in the saved ScheinZiel.
			foreach (GruppenScheinInfo item in this.Frage1ItemList)
				item.IsChecked = settings.ScheinZiel.Contains(item.ID);

			this.m_Frage2AntwortIstScheinVorhanden = settings.IstScheinVorhanden;
			this.m_Frage3SelectedIDs = new HashSet<string>(settings.ScheinVorhanden);
		}

		public bool Frage2Enabled
		{
			get { return this.m_Frage2Enabled; }
			private set
			{
				this.m_Frage2Enabled = value;
				NotifyPropertyChanged("Frage2Enabled");
			}
		}

		public bool? Frage2AntwortIstScheinVorhanden
		{
			get { return this.m_Frage2AntwortIstScheinVorhanden; }
			set
			{
				this.m_Frage2AntwortIstScheinVorhanden = value;
				NotifyPropertyChanged("Frage2AntwortIstScheinVorhanden");
				// Frage3Enabled is derived from this answer, so bound views are told about both.
				NotifyPropertyChanged("Frage3Enabled");
			}
		}

		/// <summary>
		/// Only an explicit true enables question 3; false and null do not.
		/// </summary>
		public bool Frage3Enabled { get { return this.m_Frage2AntwortIstScheinVorhanden == true; } }

		private void BuildFrage3ItemList(HashSet<string> a_selZielScheine, HashSet<string> a_selVorausScheine)
		{
			List<GruppenScheinInfo> availableScheine = Gruppenverwaltung.Instance.GetVoraussetzungsScheine(a_selZielScheine.ToArray());

			// Question 2 is offered when a group for the chosen targets needs a certificate.
			// Otherwise the question 3 list is left as it was.
			this.Frage2Enabled = availableScheine.Count > 0;

			if (this.Frage2Enabled)
			{
				ObservableCollection<GruppenScheinInfo> newFrage3ItemList = new ObservableCollection<GruppenScheinInfo>();

				foreach (GruppenScheinInfo scheinItem in availableScheine)
				{
					// Ticks come from the remembered set, not from the previous list items.
					scheinItem.IsChecked = a_selVorausScheine.Contains(scheinItem.ID);
					newFrage3ItemList.Add(scheinItem);
				}

				// The list is replaced only if the IDs or their order differ: old [A,B] and new
				// [A,B] keeps the old collection and sends no notice, while new [B,A] replaces it.
				if (newFrage3ItemList.Count == Frage3ItemList.Count)
				{
					bool changed = false;
					for (int i = 0; i < newFrage3ItemList.Count; i++)
					{
						if (newFrage3ItemList[i].ID != Frage3ItemList[i].ID)
						{
							changed = true;
							break;
						}
					}
					if (!changed)
					{
						return;
					}
				}

				this.Frage3ItemList = newFrage3ItemList;

				NotifyPropertyChanged("Frage3ItemList");
			}
		}

		/// <summary>
		/// Updates the set from the current checkboxes only; IDs of certificates not shown are left
		/// in place.
		/// </summary>
		private void RefreshSelectedVorausscheinIDs()
		{
			foreach (GruppenScheinInfo item in Frage3ItemList)
			{
				if (item.IsChecked && !this.m_Frage3SelectedIDs.Contains(item.ID))
				{
					this.m_Frage3SelectedIDs.Add(item.ID);
				}
				else if (!item.IsChecked && this.m_Frage3SelectedIDs.Contains(item.ID))
				{
					this.m_Frage3SelectedIDs.Remove(item.ID);
				}
			}
		}

		/// <summary>
		/// Returns the field itself, so a caller sees later changes to it.
		/// </summary>
		private HashSet<string> GetSelectedVorausscheinIDs()
		{
			return this.m_Frage3SelectedIDs;
		}

		/// <summary>
		/// Unlike the remembered set, holds only IDs ticked in the list now shown.
		/// </summary>
		private HashSet<string> GetOnlySelectedVorausscheinIDs()
		{
			HashSet<string> result = new HashSet<string>();

			foreach (GruppenScheinInfo item in Frage3ItemList)
			{
				if (item.IsChecked)
				{
					result.Add(item.ID);
				}
			}

			return result;
		}

		HashSet<string> GetSelectedZielscheinIDs()
		{
			HashSet<string> result = new HashSet<string>();

			foreach (GruppenScheinInfo item in Frage1ItemList)
			{
				if (item.IsChecked)
				{
					result.Add(item.ID);
				}
			}

			return result;
		}

		public void Refresh()
		{
			// Must run before the rebuild, or the rebuilt list would take its ticks from a stale
			// set and drop the user's latest changes.
			RefreshSelectedVorausscheinIDs();

			HashSet<string> a_selZielScheine = GetSelectedZielscheinIDs();
			HashSet<string> a_selVorausScheine = GetSelectedVorausscheinIDs();

			BuildFrage3ItemList(a_selZielScheine, a_selVorausScheine);
		}



		public bool IsFinish(out string a_message)
		{
			bool isFinish = false;
			// Unless question 2 is answered yes, no prerequisites are sent, even if some are
			// ticked.
			string[] selectedScheineVorhanden = (m_Frage2AntwortIstScheinVorhanden == true) ?
														GetOnlySelectedVorausscheinIDs().ToArray() : new string[0];

			GruppenSettings gruppenSetting = new GruppenSettings()
			{
				ScheinZiel = GetSelectedZielscheinIDs().ToArray(),
				IstScheinVorhanden = this.m_Frage2AntwortIstScheinVorhanden,
				ScheinVorhanden = selectedScheineVorhanden
			};

			SelectedGroupInfo gruppe;

			if (Gruppenverwaltung.Instance.TryGetGruppe(gruppenSetting.ScheinZiel, gruppenSetting.ScheinVorhanden, out gruppe))
			{
				a_message = gruppe.Beschreibung;

				// A message group only supplies text: its settings are not saved and IsFinish
				// returns false.
				if (!gruppe.IsMessageGruppe)
					Gruppenverwaltung.Instance.SaveGruppenSettings(gruppenSetting);

				isFinish = !gruppe.IsMessageGruppe;
			}
			else
			{
				// No matching group: a fixed message is returned and the result stays false.
				a_message = "Mit Ihren Daten konnte leider kein Ergebnis ermittelt werden." + Environment.NewLine +
						"Bitte überprüfen Sie, ob alle Daten korrekt eingegeben wurden.";
			}

			return isFinish;
		}


		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
