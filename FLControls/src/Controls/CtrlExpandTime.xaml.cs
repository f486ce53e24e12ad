/*
 * Shows how long the panel has been loaded, as hh:mm:ss: a stopwatch measures the time and a
 * one-second dispatcher timer copies it into tbZeit.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace Dortetia.Controls.Controls
{
	/// <summary>
	/// Time elapsed since the window was shown.
	/// </summary>
	public partial class CtrlExpandTime : CtrlExpandBase
	{
		private readonly Stopwatch _stopwatch = new Stopwatch();
		private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

		public CtrlExpandTime()
		{
			InitializeComponent();
			_timer.Tick += delegate { tbZeit.Text = _stopwatch.Elapsed.ToString(@"hh\:mm\:ss"); };
		}

		private void CtrlExpandTime_Loaded(object sender, RoutedEventArgs e)
		{
			_stopwatch.Start();
			_timer.Start();
		}

		/// <summary>
		/// Stop only pauses the stopwatch, so if the panel loads again the clock continues from its
		/// earlier total.
		/// </summary>
		private void CtrlExpandTime_Unloaded(object sender, RoutedEventArgs e)
		{
			_timer.Stop();
			_stopwatch.Stop();
		}
	}
}
