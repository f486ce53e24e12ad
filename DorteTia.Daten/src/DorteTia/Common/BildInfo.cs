using System;
using System.Windows.Media.Imaging;

namespace Dortetia.Common
{
	/// <summary>
	/// One picture of a question or an answer (a row of table Bild).
	/// </summary>
	public class BildInfo : IDisposable
	{
		/// <summary>
		/// The loaded BitmapImage, typed object so the class stays loadable without WPF.
		/// </summary>
		private object _bild;

		/// <summary>
		/// The parameters follow the columns of Bild; id and teildateien are read by no caller
		/// and not kept.
		/// </summary>
		public BildInfo(int id, string beschreibung, BildInfoTyp typ, BildFile datei, string teildateien, string anhangInfo, bool showInWindow)
		{
			Beschreibung = beschreibung;
			Typ = typ;
			Datei = datei;
			AnhangInfo = anhangInfo;
			ShowInWindow = showInWindow;
		}

		public string Beschreibung { get; private set; }

		public BildInfoTyp Typ { get; private set; }

		public BildFile Datei { get; private set; }

		/// <summary>
		/// The picture file exists (printing leaves out pictures without a file).
		/// </summary>
		public bool HasPictureFile
		{
			get { return Datei != null && System.IO.File.Exists(Datei.FilePath); }
		}

		/// <summary>
		/// Column AnhangZusatzInfo, e.g. "A1" for an attachment.
		/// </summary>
		public string AnhangInfo { get; private set; }

		/// <summary>
		/// True opens the picture in the preview window, false zooms it in place.
		/// </summary>
		public bool ShowInWindow { get; private set; }

		/// <summary>
		/// The picture, loaded on first use and frozen, so it can be used on any thread and the
		/// file is not kept open.
		/// </summary>
		public BitmapImage AsImage
		{
			get
			{
				if (_bild == null)
				{
					BitmapImage bild = new BitmapImage();
					bild.BeginInit();
					bild.CacheOption = BitmapCacheOption.OnLoad;
					// A missing file shows the design's dummy picture, as BildInfos does without pictures.
					bild.UriSource = HasPictureFile ? new Uri(Datei.FilePath) : new Uri("pack://application:,,,/FLDesign;component/CentralDesign/Images/DummyBild.png");
					bild.EndInit();
					bild.Freeze();
					_bild = bild;
				}
				return (BitmapImage)_bild;
			}
		}

		public void Dispose()
		{
			_bild = null;
		}
	}
}
