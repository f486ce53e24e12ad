using System;
using System.Collections.ObjectModel;

namespace Dortetia.FragenControls.Auswahl
{

	/// <summary>
	/// Holds the top-level topics and the IDs of the selected topics for the selection view.
	/// </summary>
	public class ThemaContainerModel
	{
		private ReadOnlyCollection<ThemaViewModel> unterThemenViewModels = null;
		/// <summary>
		/// IDs of the currently selected topics.
		/// </summary>
		private int[] ausgewaehlteThemenIds;

		#region Public Properties

		public ReadOnlyCollection<ThemaViewModel> Themen { get; private set; }

		#endregion Public Properties

		#region Events

		/// <summary>
		/// Raised when the set of selected topics changes.
		/// </summary>
		public event EventHandler SelectionChanged;

		#endregion Events
	}

}
