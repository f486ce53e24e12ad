using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Dortetia.Common.Design;

namespace Dortetia.Design
{
	/// <summary>
	/// The built-in designs.
	/// </summary>
	public static class DesignManager
	{
		/// <summary>
		/// The default design, used when no customer design is installed.
		/// </summary>
		public static IKundenDesign CommonDesign { get; } = new StandardDesign();

		private class StandardDesign : IKundenDesign
		{
			public DesignDataPackage DesignDaten { get; set; }

			public Splash Splash
			{
				get { return new Splash(ProductName); }
			}

			public Window AboutDialog
			{
				get { return new AboutWindow(this); }
			}

			/// <summary>
			/// The title from the database, else "Dortetia".
			/// </summary>
			public string ProductName
			{
				get { return DesignDaten != null && !String.IsNullOrEmpty(DesignDaten.ProgramTitleFromDb) ? DesignDaten.ProgramTitleFromDb : "Dortetia"; }
			}

			public BitmapFrame AppIcon
			{
				get { return BitmapFrame.Create(new Uri("pack://application:,,,/FLDesign;component/CentralDesign/Images/AppIcon.png")); }
			}

			/// <summary>
			/// Placeholder address; a customer design brings its own.
			/// </summary>
			public string KontaktLink
			{
				get { return "mailto:info@example.org"; }
			}
		}
	}
}
