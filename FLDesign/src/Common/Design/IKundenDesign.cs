using System.Windows;
using System.Windows.Media.Imaging;

namespace Dortetia.Common.Design
{
	/// <summary>
	/// A design of the program: product name, icon, splash and About window. The built-in one is
	/// DesignManager.CommonDesign; a customer design (FLDesignKunde.dll) implements this with a
	/// public parameterless constructor.
	/// </summary>
	public interface IKundenDesign
	{
		/// <summary>
		/// Data from the database and licence, set once at start.
		/// </summary>
		DesignDataPackage DesignDaten { get; set; }

		Splash Splash { get; }

		/// <summary>
		/// A new About window on each call.
		/// </summary>
		Window AboutDialog { get; }

		string ProductName { get; }

		BitmapFrame AppIcon { get; }

		/// <summary>
		/// A "mailto:" or web address.
		/// </summary>
		string KontaktLink { get; }
	}
}
