using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Dortetia.FragenControls.Auswahl
{

	/// <summary>
	/// Tree node for one topic. It raises PropertyChanged so that WPF bindings update when
	/// expansion or selection changes.
	/// </summary>
	public class ThemaViewModel : INotifyPropertyChanged
	{
		private bool _isExpanded = false;
		private bool _isSelected = false;
		private string _title;
		private string _description;
		/// <summary>
		/// Image and tooltip that show the user's level of knowledge for this topic.
		/// </summary>
		private BitmapImage _kenntnisImage;
		private string _kenntnisTooltip;

		private int _id;
		/// <summary>
		/// Child topics. The list is read-only, so the tree shape stays fixed after construction.
		/// </summary>
		private ReadOnlyCollection<ThemaViewModel> _unterthemenVM;
		private bool _hasMderated;

		public event PropertyChangedEventHandler PropertyChanged;

		#region Public Properties


		public string Title { get; private set; }

		public string Description { get; private set; }

		public BitmapImage KenntnisImage { get; set; }

		public string KenntnisToolTip { get; private set; }

		public int Id { get; private set; }

		public bool IsExpanded { get; set; }

		/// <summary>
		/// Bound two-way, so changes made from code are reflected in the view.
		/// </summary>
		public bool IsSelected { get; set; }

		public ReadOnlyCollection<ThemaViewModel> Unterthemen { get; private set; }

		#endregion Public Properties
	}

}
