using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// Base of the expander panels: the content is an Expander whose state the window stores.
	/// </summary>
	public class CtrlExpandBase : UserControl
	{
		/// <summary>
		/// Raised with the new state when the expander opens or closes.
		/// </summary>
		public event Action<bool> ExpandingChanged;

		public CtrlExpandBase()
		{
			AddHandler(Expander.ExpandedEvent, new RoutedEventHandler(OnExpanderChanged));
			AddHandler(Expander.CollapsedEvent, new RoutedEventHandler(OnExpanderChanged));
		}

		public void ChangeExpanding(bool isExpanded)
		{
			((Expander)Content).IsExpanded = isExpanded;
		}

		private void OnExpanderChanged(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource == Content && ExpandingChanged != null)
				ExpandingChanged(((Expander)Content).IsExpanded);
		}
	}
}
