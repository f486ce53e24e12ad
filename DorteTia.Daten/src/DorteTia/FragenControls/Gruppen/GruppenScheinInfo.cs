/*
 * One certificate entry for selection lists: ID, display name and a checked flag; only IsChecked
 * raises PropertyChanged, so ID and Name changes are not announced.
 */
using System.ComponentModel;

namespace Dortetia.FragenControls.Gruppen
{

	public class GruppenScheinInfo : INotifyPropertyChanged
	{
		private string _id;
		private string _name;
		private bool _isChecked;

		public event PropertyChangedEventHandler PropertyChanged;

		#region Public Properties

		public string ID { get { return _id; } set { _id = value; } }

		public string Name { get { return _name; } set { _name = value; } }

		public bool IsChecked { get { return _isChecked; } set { _isChecked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked")); } }

		#endregion Public Properties
	}

}
