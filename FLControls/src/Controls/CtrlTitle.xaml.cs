/*
 * Window header whose Titel and UnterTitel read and write the text of two text blocks directly,
 * keeping no copy of their own.
 */
using System.Windows.Controls;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// Window header: title and subtitle.
	/// </summary>
	public partial class CtrlTitle : UserControl
	{
		public CtrlTitle()
		{
			InitializeComponent();
		}

		public string Titel
		{
			get { return tbTitel.Text; }
			set { tbTitel.Text = value; }
		}

		public string UnterTitel
		{
			get { return tbUnterTitel.Text; }
			set { tbUnterTitel.Text = value; }
		}
	}
}
