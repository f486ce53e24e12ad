using System;
using System.Windows;
using System.Windows.Threading;

namespace Dortetia.Common.Design
{
	/// <summary>
	/// Start screen with the product name, shown non-modal while the main window builds its data.
	/// </summary>
	public partial class Splash : Window
	{
		public Splash(string productName)
		{
			InitializeComponent();
			tbProductName.Text = productName;
		}

		/// <summary>
		/// Shows the window and lets it paint once, as the caller keeps the UI thread busy until Close.
		/// </summary>
		public new void Show()
		{
			base.Show();
			Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
		}
	}
}
