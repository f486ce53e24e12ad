/*
 * Bindable node of the topic tree: setters store the value and raise PropertyChanged with the
 * property's name, and sub-topics are held as a read-only wrapper over the list given to the
 * constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Dortetia.FragenControls.Auswahl
{

	public class ThemaViewModel : INotifyPropertyChanged
	{
		private bool _isExpanded = false;
		private bool _isSelected = false;
		private string _title;
		private string _description;
		private BitmapImage _kenntnisImage;
		private string _kenntnisTooltip;

		private int _id;
		private ReadOnlyCollection<ThemaViewModel> _unterthemenVM;
		private bool _hasMderated;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The constructor sets fields directly, so creating a node raises no PropertyChanged.
		/// </summary>
		public ThemaViewModel(int id, string title, string description, IList<ThemaViewModel> unterthemen)
		{
			_id = id;
			_title = title;
			_description = description;
			// ReadOnlyCollection wraps the given list without copying it, so a null list throws
			// here and later changes to the list show through.
			_unterthemenVM = new ReadOnlyCollection<ThemaViewModel>(unterthemen);
		}

		private void OnPropertyChanged(string name)
		{
			// With no subscriber the event is null and nothing is raised.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		#region Public Properties


		public string Title { get { return _title; } private set { _title = value; OnPropertyChanged("Title"); } }

		public string Description { get { return _description; } private set { _description = value; OnPropertyChanged("Description"); } }

		public BitmapImage KenntnisImage { get { return _kenntnisImage; } set { _kenntnisImage = value; OnPropertyChanged("KenntnisImage"); } }

		public string KenntnisToolTip { get { return _kenntnisTooltip; } internal set { _kenntnisTooltip = value; OnPropertyChanged("KenntnisToolTip"); } }

		public int Id { get { return _id; } private set { _id = value; OnPropertyChanged("Id"); } }

		public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; OnPropertyChanged("IsExpanded"); } }

		/// <summary>
		/// Raises even when the value is unchanged; ThemaContainerModel recomputes its selection on
		/// every IsSelected raise.
		/// </summary>
		public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged("IsSelected"); } }

		public ReadOnlyCollection<ThemaViewModel> Unterthemen { get { return _unterthemenVM; } private set { _unterthemenVM = value; OnPropertyChanged("Unterthemen"); } }

		#endregion Public Properties
	}

}
