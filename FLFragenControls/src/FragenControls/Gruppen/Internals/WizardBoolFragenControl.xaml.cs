/*
 * A yes/no question control: the question text and a nullable answer are dependency properties,
 * shown through a text block and the two choices cbJa and cbNein. Picking a choice updates
 * CheckState and raises CheckChangedEvent with the new answer.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortetia.FragenControls.Gruppen.Internals
{
	public partial class WizardBoolFragenControl : UserControl
	{
		public static readonly DependencyProperty FragenTextProperty =
			DependencyProperty.Register("FragenText",
			typeof(string), typeof(WizardBoolFragenControl),
			new PropertyMetadata("", OnFragenTextPropertyChanged));

		public static readonly DependencyProperty CheckStateProperty =
			DependencyProperty.Register("CheckState",
			typeof(bool?), typeof(WizardBoolFragenControl),
			new PropertyMetadata(null, OnCheckStatePropertyChanged));

		public event Action<bool> CheckChangedEvent;

		public WizardBoolFragenControl()
		{
			InitializeComponent();
		}

		public string FragenText
		{
			get { return (string)GetValue(FragenTextProperty); }
			set { SetValue(FragenTextProperty, value); }
		}

		private static void OnFragenTextPropertyChanged(DependencyObject source,
			DependencyPropertyChangedEventArgs e)
		{
			WizardBoolFragenControl control = source as WizardBoolFragenControl;
			control.textFrage.Text = e.NewValue.ToString();

		}

		public bool? CheckState
		{
			get { return (bool?)GetValue(CheckStateProperty); }
			set { SetValue(CheckStateProperty, value); }
		}

		private static void OnCheckStatePropertyChanged(DependencyObject source,
			DependencyPropertyChangedEventArgs e)
		{
			WizardBoolFragenControl control = (source as WizardBoolFragenControl);

			// Null leaves both choices as they are; true or false checks the matching one.
			if (e.NewValue != null)
			{
				if ((bool)e.NewValue)
					control.cbJa.IsChecked = true;
				else
					control.cbNein.IsChecked = true;
			}
		}

		public bool IstUeberhauptEtwasEingecheckt
		{
			get
			{
				// True when either choice is checked.
				return cbJa.IsChecked.Value ? true : cbNein.IsChecked.Value;
			}
		}

		public void Switch(bool on)
		{
			// Enables or disables both choices together.
			cbNein.IsEnabled = cbJa.IsEnabled = on;
		}

		#region Eventhandler

		private void cbJa_Checked(object sender, RoutedEventArgs e)
		{
			// CheckState is set before the event so handlers read the new answer; the property
			// callback then checks the same box again, which changes nothing.
			this.CheckState = true;
			EventCheckedChanged();
		}

		private void cbNein_Checked(object sender, RoutedEventArgs e)
		{
			this.CheckState = false;
			EventCheckedChanged();
		}

		private void EventCheckedChanged()
		{
			if (CheckChangedEvent != null)
			{
				// The calling handler has just set CheckState to true or false, so it holds a
				// value here.
				CheckChangedEvent(this.CheckState.Value);
			}
		}

		#endregion
	}
}
