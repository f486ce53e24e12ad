using System.ComponentModel;

namespace Dortetia.FragenControls.Gruppen
{

	/// <summary>
	/// Certificate entry in the group setup list; IsChecked is bound to a checkbox.
	/// </summary>
	public class GruppenScheinInfo : INotifyPropertyChanged
	{
		private string _id;
		private string _name;
		private bool _isChecked;

		public event PropertyChangedEventHandler PropertyChanged;

		#region Public Properties

		/// <summary>
		/// ID of the certificate, kept as a string identifier.
		/// </summary>
		public string ID { get; set; }

		public string Name { get; set; }

		public bool IsChecked { get; set; }

		#endregion Public Properties
	}

}
