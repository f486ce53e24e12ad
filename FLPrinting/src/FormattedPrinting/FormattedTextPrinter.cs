using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace FLPrinting.FormattedPrinting
{
    /// <summary>
    /// Position of a character in a Text: the part and the index inside the part's text.
    /// </summary>
    internal struct TextPointer
    {
        public int PartNr { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// A run of text printed in one font, brush and position.
    /// </summary>
    internal class TextPart
    {
        public string Text { get; set; }
        public Font TextFont { get; set; }
        public Brush TextBrush { get; set; }
        public TextPosition Position { get; set; }
        public bool IsBreakAfterAllowed { get; set; }
        public bool IsBreakBeforeAllowed { get; set; }
    }

    /// <summary>
    /// One paragraph as a list of formatted parts, for TextPrinter.
    /// </summary>
    internal class Text
    {
        public Text()
        {
            Parts = new List<TextPart>();
        }

        public List<TextPart> Parts { get; private set; }

        public int Count
        {
            get { return Parts.Count; }
        }
    }

    internal static class FormattedTextPrinter
    {
        private static readonly Regex s_tags = new Regex(@"(</?(?:b|i|sup|sub)>)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Prints the text line by line into the rectangle and returns its height; with isPrinting
        /// false it only measures. Each line break starts a paragraph, and the tags b, i, sup and
        /// sub set bold, italic, raised and lowered text.
        /// </summary>
        public static float DrawFormattedString(Graphics g, string text, Font font, Brush brush, Rectangle layoutRect, bool isPrinting)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            float height = 0;
            foreach (var absatz in text.Replace("\r\n", "\n").Split('\n'))
            {
                var rect = new RectangleF(layoutRect.X, layoutRect.Y + height, layoutRect.Width, layoutRect.Height - height);
                height += absatz.Length == 0 ? font.GetHeight(g) : new TextPrinter(g, CreateText(absatz, font, brush)).Print(rect, isPrinting);
            }
            return height;
        }

        private static Text CreateText(string absatz, Font font, Brush brush)
        {
            var text = new Text();
            var style = font.Style;
            var position = TextPosition.Standard;
            // The pattern captures the tags, so they stand at the odd places between the texts.
            var stuecke = s_tags.Split(absatz);
            for (int i = 0; i < stuecke.Length; i++)
            {
                if (i % 2 == 1)
                {
                    var tag = stuecke[i].ToLowerInvariant();
                    bool ende = tag.StartsWith("</");
                    if (tag.Contains("sup") || tag.Contains("sub"))
                        position = ende ? TextPosition.Standard : (tag.Contains("sup") ? TextPosition.Upper : TextPosition.Lower);
                    else
                    {
                        var tagStyle = tag.Contains("b") ? FontStyle.Bold : FontStyle.Italic;
                        style = ende ? style & ~tagStyle : style | tagStyle;
                    }
                }
                // TextPrinter cannot handle an empty part.
                else if (stuecke[i].Length > 0)
                {
                    text.Parts.Add(new TextPart
                    {
                        Text = stuecke[i],
                        TextFont = style == font.Style ? font : new Font(font, style),
                        TextBrush = brush,
                        Position = position,
                        IsBreakAfterAllowed = true,
                        IsBreakBeforeAllowed = true
                    });
                }
            }
            return text;
        }
    }
}
