/*
 * Finds a manual PDF matching Handbuch*.pdf in the application base directory and opens it with
 * the shell's default handler. If no file matches or opening fails, a German warning box is shown
 * instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Dortetia
{
	public class ExtAppStarter
	{
		private static string GetHandbuchFilename()
		{
			var directory = new DirectoryInfo(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
			FileInfo[] files = directory.GetFiles("Handbuch*.pdf");
			if (files.Length == 1)
				return files[0].FullName;
			if (files.Length > 1)
			{
				string filename = string.Empty;
				// With several matches, the last listed file that is neither handbuch.pdf nor
				// starts with handbuchsrctutor is chosen. For example, Handbuch.pdf and
				// HandbuchPro.pdf give HandbuchPro.pdf.
				foreach (var fileInfo in files)
				{
					if (string.Compare(fileInfo.Name.ToLower(), "handbuch.pdf") != 0 && !fileInfo.Name.ToLower().StartsWith("handbuchsrctutor"))
						filename = fileInfo.FullName;
				}
				// Every match was one of the excluded names, so the first listed file is used.
				if (string.IsNullOrEmpty(filename))
					filename = files[0].FullName;
				return filename;
			}
			// No match at all throws, and OpenHandbuch catches this to show the warning.
			throw new FileNotFoundException();
		}

		internal static void OpenHandbuch()
		{
			try
			{
				Process.Start(GetHandbuchFilename());
			}
			catch
			{
				CommonLib.Generics.NewMessageBox.Show("Das Handbuch konnte nicht gefunden werden. \r\n\r\nNeuinstallation der Anwendung könnte das Problem beheben.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
