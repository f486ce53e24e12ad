/*
 * Keeps the selected topic IDs of a topic tree in sync: every node is subscribed, each IsSelected
 * change recomputes the IDs in tree order and raises SelectionChanged only if they differ, and
 * setting the IDs writes IsSelected back into each node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Dortetia.FragenControls.Auswahl
{

	public class ThemaContainerModel
	{
		private ReadOnlyCollection<ThemaViewModel> themenViewModels = null;
		private int[] ausgewaehlteThemenIds = new int[0];

		public ThemaContainerModel(IList<ThemaViewModel> themen)
		{
			themenViewModels = new ReadOnlyCollection<ThemaViewModel>(themen);
			foreach (ThemaViewModel thema in AlleThemen(themen))
				thema.PropertyChanged += OnThemaPropertyChanged;
		}

		/// <summary>
		/// Every topic of the tree, sub-topics after their parent.
		/// </summary>
		private static IEnumerable<ThemaViewModel> AlleThemen(IEnumerable<ThemaViewModel> themen)
		{
			// Pre-order walk, e.g. A with children B and C, and B with child D, gives A, B, D, C.
			return themen.SelectMany(thema => new[] { thema }.Concat(AlleThemen(thema.Unterthemen)));
		}

		private void OnThemaPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "IsSelected")
				return;
			int[] ids = AlleThemen(Themen).Where(thema => thema.IsSelected).Select(thema => thema.Id).ToArray();
			// ThemaViewModel raises IsSelected even for an unchanged value, and the setter below
			// touches every node, so this check drops raises that leave the ID list unchanged.
			if (ids.SequenceEqual(ausgewaehlteThemenIds))
				return;
			ausgewaehlteThemenIds = ids;
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		#region Public Properties

		public ReadOnlyCollection<ThemaViewModel> Themen { get { return themenViewModels; } private set { themenViewModels = value; } }

		/// <summary>
		/// IDs of the selected topics and sub-topics, in tree order. Setting selects exactly the
		/// topics with these IDs.
		/// </summary>
		public int[] AusgewaehlteThemenIds
		{
			get { return ausgewaehlteThemenIds; }
			set
			{
				foreach (ThemaViewModel thema in AlleThemen(Themen))
					thema.IsSelected = value.Contains(thema.Id);
			}
		}

		#endregion Public Properties

		#region Events

		public event EventHandler SelectionChanged;

		#endregion Events
	}

}
