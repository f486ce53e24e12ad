using System;
using System.Windows;
using System.Windows.Controls;
using Dortetia.Common.Fragen;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// The help and theory links of the current question.
	/// </summary>
	public partial class CtrlExpandLinks : UserControl
	{
		/// <summary>
		/// Raised when a link is clicked, if the theory is licensed.
		/// </summary>
		public event Action<FrageZusatzInfo> ZusatzInfoLinkClicked;

		public CtrlExpandLinks()
		{
			InitializeComponent();
		}

		public bool IsLicenced { private get; set; }

		private void Link_Click(object sender, RoutedEventArgs e)
		{
			if (IsLicenced && ZusatzInfoLinkClicked != null)
				ZusatzInfoLinkClicked(((FrameworkContentElement)sender).DataContext as FrageZusatzInfo);
		}
	}
}
