/*
 * Lays out a sequence of formatted text parts into lines that fit a given width, and either draws
 * them with GDI+ or only measures them. Print repeatedly asks MeasureNextText for the furthest
 * break point that still fits. MeasureNextText steps through candidates from GetNextBreakPosition
 * and sums widths over ForAllTextParts, and DrawNextTextLine then renders that span part by part
 * on a shared baseline. Positions are TextPointer values (part index plus character index) whose
 * end is exclusive, so one line's end is the next line's start. The Graphics and text are fixed at
 * construction, while the printing flag is reset by each Print call.
 */
using System;
using System.Drawing;
using System.Linq;


namespace FLPrinting.FormattedPrinting
{
    /// <summary>
    /// How a part sits on its line: DrawTextLine draws Upper and Lower in a font two thirds the
    /// size, raised or lowered against the line's baseline.
    /// </summary>
    internal enum TextPosition
    {
        Standard = 0,
        Upper,
        Lower
    }

    internal class TextPrinter
    {
        readonly Graphics _graphics;
        readonly Text _formattedText;
        /// <summary>
        /// Set by each Print call; when false every step runs the same but DrawString is skipped,
        /// so Print only returns the height the text would take.
        /// </summary>
        bool _isPrinting;

        internal TextPrinter(Graphics g, Text textToPrint)
        {
            _graphics = g;
            _formattedText = textToPrint;
        }

        /// <summary>
        /// Returns the summed height of all lines laid out in rectangle's width, starting at its
        /// top. Each pass moves the pointer forward: a whole word span that fits is preferred, then
        /// as many single characters as fit, and finally one step even if nothing fits, so a very
        /// narrow rectangle still ends with one character per line.
        /// </summary>
        internal float Print(RectangleF rectangle, bool isPrinting)
        {
            _isPrinting = isPrinting;
            bool endOfText;

            TextPointer nextStartPosition = new TextPointer();
            TextPointer startPosition = nextStartPosition;
            RectangleF curRect = rectangle;
            float height = 0;

            do
            {
                // The endOfText reported here is not used to stop the loop; it is recomputed
                // below, because measuring can flag the end even when the final candidate was too
                // wide and was not taken.
                TextPointer endPosition = MeasureNextText(rectangle.Width, startPosition, false, out endOfText);

                SizeF size;
                if (endPosition.Equals(startPosition)) // ein Zeilenumbruch konnte noch nicht gefunden werden, der Text wird in die Zeile gequetscht
                {   
                    endPosition = MeasureNextText(rectangle.Width, startPosition, true, out endOfText);
                }
                // Not even one character fits: it takes the line anyway, so the pointer still moves.
                if (endPosition.Equals(startPosition))
                    endPosition = GetNextBreakPosition(startPosition, true, out endOfText);

                size = DrawNextTextLine(curRect, startPosition, endPosition);
                // Lines are stacked, so the next one starts below this line's tallest part.
                curRect.Y += size.Height;
                height += size.Height;

                nextStartPosition = endPosition;

                // Empty text ends after one pass; otherwise the text ends once the pointer reaches
                // the end of the last part.
                endOfText = (_formattedText.Count == 0 || (nextStartPosition.PartNr >= _formattedText.Count - 1 &&
                            !(nextStartPosition.Position < _formattedText.Parts[nextStartPosition.PartNr].Text.Length)));

                startPosition = nextStartPosition;
            } while (!endOfText);

            return height;
        }

        /// <summary>
        /// Steps from startPosition through successive break candidates, measuring the whole span
        /// from startPosition each time, and returns the last candidate whose width stayed below
        /// availableWidth. If the very first candidate is already too wide, startPosition itself
        /// comes back, which Print treats as nothing fitting. With breakInWords every character is
        /// a candidate.
        /// </summary>
        private TextPointer MeasureNextText(float availableWidth, TextPointer startPosition, bool breakInWords, 
            out bool endOfText)            
        {
            TextPointer lastValidPosition = new TextPointer();

            // A one-element array that the measuring lambda adds to; it is reset before each
            // candidate is measured.
            float[] width = new float[1];
            endOfText = false;
            TextPointer breakPosition = startPosition;

            while (!endOfText && width[0] < availableWidth)
            {
                lastValidPosition = GetNextBreakPosition(breakPosition, breakInWords, out endOfText);
                width[0] = 0f;
                ForAllTextParts(startPosition, lastValidPosition, (part, text) =>
                {
                    SizeF size = _graphics.MeasureString(text, part.TextFont, new SizeF(float.MaxValue, float.MaxValue),
                        StringFormat.GenericDefault);
                    width[0] += size.Width;
                });

                if (width[0] < availableWidth)
                {
                    breakPosition = lastValidPosition;
                }
            }
            
            return breakPosition;
        }

        /// <summary>
        /// Draws or measures one line from startPosition up to but not including endPosition, and
        /// returns its total width and the height of its tallest part. All parts are placed against
        /// the same baseline, which is the largest ascent among the line's fonts.
        /// </summary>
        private SizeF DrawNextTextLine(RectangleF printRectangle, TextPointer startPosition, TextPointer endPosition)
        {
            float maxHeight = 0f;
            float width = 0f;

            RectangleF rect = printRectangle;
            float baseLineHeight = GetBaseLineHeight(startPosition, endPosition);
            bool isFirstPartInLine = true;

            ForAllTextParts(startPosition, endPosition, (part, text) =>
            {
                // A space break leaves the space at the start of the following line, for example
                // 'ab cd' splits into 'ab' and ' cd', so the first part's leading whitespace is
                // dropped before drawing.
                if (isFirstPartInLine)
                {
                    text = text.TrimStart();
                }
                isFirstPartInLine = false;

                SizeF size = DrawTextLine(part, text, rect, baseLineHeight);
                rect.X += size.Width;
                width += size.Width;
                maxHeight = Math.Max(maxHeight, size.Height);
            });

            return new SizeF(width, maxHeight);
        }

        /// <summary>
        /// Draws one part's text at rect and returns the size used to advance along the line.
        /// MeasureTrailingSpaces makes trailing blanks count in the width, so a part that ends in a
        /// space leaves a gap before the next part.
        /// </summary>
        private SizeF DrawTextLine(TextPart part, string text, RectangleF rect, float baseLineHeight)
        {
            SizeF size = new SizeF();
            StringFormat format = new StringFormat {FormatFlags = StringFormatFlags.MeasureTrailingSpaces};

            switch (part.Position)
            {
                case TextPosition.Standard:
                    size = _graphics.MeasureString(text, part.TextFont, new SizeF(int.MaxValue, int.MaxValue), format);
                    RectangleF rformat = rect;
                    // The top is moved so that the part's measured height ends at the line's
                    // baseline offset: with a baseline of 20 and a height of 15, the text is drawn
                    // 5 below the line's top.
                    rformat.Y = rformat.Y + baseLineHeight - size.Height;
                    if (_isPrinting)
                        _graphics.DrawString(text, part.TextFont, part.TextBrush, rformat, StringFormat.GenericDefault);                    
                    break;
                case TextPosition.Lower:
                    // Lowered text uses two thirds of the font size, so 12 point becomes 8 point.
                    using (var font = new Font(part.TextFont.FontFamily, part.TextFont.Size * 2 / 3, part.TextFont.Style))
                    {
                        size = _graphics.MeasureString(text, part.TextFont, new SizeF(int.MaxValue, int.MaxValue), format);
                        SizeF size2 = _graphics.MeasureString(text, font, new SizeF(int.MaxValue, int.MaxValue), format);
                        RectangleF rFormat2 = rect;
                        // Shifted down by a third of the baseline offset and left by half the
                        // width of an x in the small font; the returned width and height both come
                        // from the small font.
                        rFormat2.Y = rFormat2.Y + (baseLineHeight/3);
                        rFormat2.X = rFormat2.X -
                                     _graphics.MeasureString("x", font, new SizeF(int.MaxValue, int.MaxValue), format).Width / 2;
                        if (_isPrinting)
                            _graphics.DrawString(text, font, part.TextBrush, rFormat2, StringFormat.GenericDefault);                      
                        size.Height = size2.Height;
                        size.Width = size2.Width;
                    }                        
                    break;
                case TextPosition.Upper:
                    using (var font = new Font(part.TextFont.FontFamily, part.TextFont.Size * 2 / 3, part.TextFont.Style))
                    {
                        size = _graphics.MeasureString(text, part.TextFont, new SizeF(int.MaxValue, int.MaxValue), format);
                        SizeF size2 = _graphics.MeasureString(text, font, new SizeF(int.MaxValue, int.MaxValue), format);
                        RectangleF rFormat2 = rect;
                        // Raised text ends a third of its own small height above where standard
                        // text would end; only the width is taken from the small font, so the line
                        // height keeps the full font's height.
                        rFormat2.Y = rFormat2.Y + baseLineHeight - size.Height - (size2.Height / 3);
                        if (_isPrinting)
                            _graphics.DrawString(text, font, part.TextBrush, rFormat2, StringFormat.GenericDefault);
                        size.Width = size2.Width;
                    }                        
                    break;
            }

            format.Dispose();
            return size;
        }
        
        /// <summary>
        /// Moves forward one character at a time from lastPosition, crossing into the next part at
        /// a part's end, and stops at the first allowed break or at the end of the text. The end of
        /// the text is returned as the position just past the last character. The starting
        /// character itself is never checked, so for 'ab cd' from position 0 the result is position
        /// 2, the space.
        /// </summary>
        private TextPointer GetNextBreakPosition(TextPointer lastPosition, bool breakInWords, out bool endOfText)
        {
            int position = lastPosition.Position;
            int partNr = lastPosition.PartNr;
            endOfText = false;

            bool breakOk = false;
            bool breakPositionFound = false;

            if (_formattedText.Count == 0)
            {
                endOfText = true;
                return new TextPointer{PartNr = 0, Position = 0};
            }

            do
            {
                position++;

                if (position >= _formattedText.Parts[partNr].Text.Length)
                {
                    position = 0;
                    partNr++;
                    if (partNr >= _formattedText.Count)
                    {
                        // Past the last part the pointer is clamped to just behind the final
                        // character and the end is flagged.
                        partNr = _formattedText.Count - 1;
                        position = _formattedText.Parts[_formattedText.Count - 1].Text.Length;
                        endOfText = true;
                    }
                }

                if (!breakOk && !endOfText)
                {
                    char c = _formattedText.Parts[partNr].Text[position];
                    if (Separator.Contains(c)) // an dieser Stelle ist ein Zeilenumbruch möglich
                    {
                        // A space that is its part's last character breaks only if this part
                        // allows a break after it or the next part allows one before it; a space
                        // inside a part always breaks.
                        if (position == _formattedText.Parts[partNr].Text.Length - 1)
                        {
                            if (_formattedText.Parts[partNr].IsBreakAfterAllowed
                                || (partNr < _formattedText.Count - 1 && _formattedText.Parts[partNr + 1].IsBreakBeforeAllowed))
                            {
                                breakPositionFound = true;
                            }
                        }
                        else
                        {
                            breakPositionFound = true;
                        }                       
                    }
                }

                // When breaking inside words every single step counts, so the result lies one
                // character past lastPosition.
                if (breakInWords)
                {
                    breakPositionFound = true;
                }

                if (partNr >= _formattedText.Count)
                {
                    if (position >= _formattedText.Parts[partNr].Text.Length)
                    {
                        endOfText = true;
                    }
                }

            } while (!breakPositionFound && !endOfText);

            return new TextPointer { PartNr = partNr, Position = position };
        }

        /// <summary>
        /// Largest pixel ascent among the fonts of all parts in the span; parts whose slice is
        /// empty still add their font.
        /// </summary>
        private float GetBaseLineHeight(TextPointer startPosition, TextPointer endPosition)
        {
            float maxHeight = 0;
            ForAllTextParts(startPosition, endPosition, (part, text) =>
            {
                float height = GetBaseHeight(part.TextFont);
                maxHeight = Math.Max(maxHeight, height);
            });
            return maxHeight;
        }

        private float GetBaseHeight(Font font)
        {
            // The family's ascent and descent are in design units, and only their ratio is used.
            // The pixel height comes from measuring sample text, so with ascent 800, descent 200
            // and a measured height of 20 the result is 16.
            float ascent = font.FontFamily.GetCellAscent(font.Style);
            float descent = font.FontFamily.GetCellDescent(font.Style);
            float height = ascent + descent;

            float maxHeight = _graphics.MeasureString("ABCabc", font, new SizeF(int.MaxValue, int.MaxValue)).Height;
            float ascentPixel = (ascent / height) * maxHeight;

            return ascentPixel;
        }

        /// <summary>
        /// Calls the action once per part, from the start pointer's part to the end pointer's part,
        /// with the slice of that part's text lying between the two pointers. The first slice
        /// begins at the start position, the last ends before the end position, and parts in
        /// between are passed whole. An end pointer at position 0 yields an empty slice, and part
        /// indexes at or beyond the part count are skipped.
        /// </summary>
        private void ForAllTextParts(TextPointer startPosition, TextPointer endPosition, 
            Action<TextPart, string> actionWithTextPart)
        {
            for (int i = startPosition.PartNr; i <= endPosition.PartNr; i++)
            {
                if (i < _formattedText.Count)
                {
                    TextPart part = _formattedText.Parts[i];
                    string text;
                    if (i == startPosition.PartNr)
                    {
                        if (startPosition.PartNr != endPosition.PartNr) 
                        {
                            text = part.Text.Substring(startPosition.Position);
                        }
                        else
                        {
                            // Inside one part the end position is left out too, so positions 2 to 5
                            // give 3 characters.
                            text = part.Text.Substring(startPosition.Position, endPosition.Position - startPosition.Position);
                        }
                    }
                    else if (i == endPosition.PartNr)
                    {
                        text = part.Text.Substring(0, endPosition.Position);
                    }
                    else
                    {
                        text = part.Text;
                    }
                    actionWithTextPart(part, text);    
                }                
            }
        }

        /// <summary>
        /// Only a space counts as a possible line break.
        /// </summary>
        private readonly static char[] Separator = new[] { ' ' };
    }
}
