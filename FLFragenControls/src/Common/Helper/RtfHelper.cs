using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using Dortetia.Common.Generics;

namespace Dortetia.Common.Helper
{
	/// <summary>
	/// Turns question and answer texts into documents for a RichTextBox. The texts may hold the
	/// simple tags b, i, u and br; other tags are left out.
	/// </summary>
	public static class RtfHelper
	{
		private static readonly Regex Tag = new Regex(@"<\s*(/?)\s*([a-zA-Z]+)[^>]*>");

		public static bool IsTextWithHtmlTags(string text)
		{
			return !string.IsNullOrEmpty(text) && Tag.IsMatch(text);
		}

		public static FlowDocument AsDokumentForRtb(string text)
		{
			return AsDokumentForRtb(text, null);
		}

		public static FlowDocument AsDokumentForRtb(string text, WpfFont font)
		{
			Paragraph absatz = new Paragraph();
			// Plain text takes the font of its RichTextBox, so the +/- buttons reach it; a text with
			// tags gets the font set here and is rebuilt when the size changes.
			if (font != null && IsTextWithHtmlTags(text))
			{
				absatz.FontFamily = font.FontFamily;
				absatz.FontSize = font.FontSize;
				absatz.FontStyle = font.FontStyle;
				absatz.FontWeight = font.FontWeight;
			}

			text = text ?? string.Empty;
			int fett = 0, kursiv = 0, unterstrichen = 0, pos = 0;
			foreach (Match m in Tag.Matches(text))
			{
				AddText(absatz, text.Substring(pos, m.Index - pos), fett > 0, kursiv > 0, unterstrichen > 0);
				pos = m.Index + m.Length;
				int schritt = m.Groups[1].Value == "/" ? -1 : 1;
				switch (m.Groups[2].Value.ToLowerInvariant())
				{
					case "b": case "strong": fett += schritt; break;
					case "i": case "em": kursiv += schritt; break;
					case "u": unterstrichen += schritt; break;
					case "br": absatz.Inlines.Add(new LineBreak()); break;
				}
			}
			AddText(absatz, text.Substring(pos), fett > 0, kursiv > 0, unterstrichen > 0);

			FlowDocument doc = new FlowDocument(absatz);
			doc.PagePadding = new Thickness(0);
			return doc;
		}

		private static void AddText(Paragraph absatz, string text, bool fett, bool kursiv, bool unterstrichen)
		{
			if (text.Length == 0)
			{
				return;
			}
			Run run = new Run(System.Net.WebUtility.HtmlDecode(text));
			if (fett) run.FontWeight = FontWeights.Bold;
			if (kursiv) run.FontStyle = FontStyles.Italic;
			if (unterstrichen) run.TextDecorations = TextDecorations.Underline;
			absatz.Inlines.Add(run);
		}
	}
}
