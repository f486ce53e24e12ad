using System;
using System.Diagnostics;
using System.Windows;
using Dortetia.Common.Fragen;

namespace FLTheorie
{
	/// <summary>
	/// Opens a theory document or help link with the program the system has for it.
	/// </summary>
	public static class WindowTheorieBrowser
	{
		public static void ShowInfo(FrageZusatzInfo a_info, Window a_owner)
		{
			Oeffnen(a_info.Link, a_owner);
		}

		/// <summary>
		/// A file or link that cannot be opened is reported in a message box.
		/// </summary>
		internal static void Oeffnen(string a_link, Window a_owner)
		{
			try
			{
				Process.Start(a_link);
			}
			catch (Exception ex)
			{
				MessageBox.Show(a_owner, "Das Dokument \"" + a_link + "\" konnte nicht geöffnet werden:\n" + ex.Message, "Theorie", MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}
	}
}
