using System.Drawing;

namespace Dortetia.Common
{
	/// <summary>
	/// A picture file, by its full path.
	/// </summary>
	public class BildFile
	{
		public BildFile(string fullPath)
		{
			FilePath = fullPath;
		}

		public string FilePath { get; private set; }

		/// <summary>
		/// A new bitmap of the file, for printing; the caller disposes it.
		/// </summary>
		public Bitmap CreateImage()
		{
			return new Bitmap(FilePath);
		}
	}
}
