using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dortetia.Common.Generics
{
	/// <summary>
	/// The font of a WPF control (family, size, style, weight); converts to and from the
	/// System.Drawing.Font that the user data stores.
	/// </summary>
	public class WpfFont
	{
		public WpfFont(Control control)
		{
			FontFamily = control.FontFamily;
			FontSize = control.FontSize;
			FontStyle = control.FontStyle;
			FontWeight = control.FontWeight;
		}

		public FontFamily FontFamily { get; private set; }

		public double FontSize { get; private set; }

		public FontStyle FontStyle { get; private set; }

		public FontWeight FontWeight { get; private set; }

		public void SetFontTo(Control target)
		{
			target.FontFamily = FontFamily;
			target.FontSize = FontSize;
			target.FontStyle = FontStyle;
			target.FontWeight = FontWeight;
		}

		/// <summary>
		/// The stored font's size is in points, WPF sizes are in 1/96 inch.
		/// </summary>
		public static void SetFontTo(System.Drawing.Font font, Control target)
		{
			target.FontFamily = new FontFamily(font.FontFamily.Name);
			target.FontSize = font.SizeInPoints * 96.0 / 72.0;
			target.FontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
			target.FontWeight = font.Bold ? FontWeights.Bold : FontWeights.Normal;
		}

		public System.Drawing.Font ToOldFormat()
		{
			System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
			if (FontStyle == FontStyles.Italic)
			{
				style |= System.Drawing.FontStyle.Italic;
			}
			if (FontWeight.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight())
			{
				style |= System.Drawing.FontStyle.Bold;
			}
			return new System.Drawing.Font(FontFamily.Source, (float)(FontSize * 72.0 / 96.0), style);
		}
	}

	public static class FontExtensions
	{
		public static void SetFontTo(this System.Drawing.Font font, Control target)
		{
			WpfFont.SetFontTo(font, target);
		}
	}
}
