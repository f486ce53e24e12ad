using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace FLPrinting.PrintParts
{
    /// <summary>
    /// What the parts print with: the page being printed, the area left on it, the fonts and the
    /// user's choices.
    /// </summary>
    internal class FLPrintContext
    {
        public FLPrintContext()
        {
            // The print window's default font.
            CreateNewFonts("Arial", 12);
            KarteikartenKastenPen = new Pen(Color.Gray) { DashStyle = DashStyle.Dash };
        }

        public int PageNum { get; set; }
        public ePrintPartSelection Selection { get; set; }
        public eFragenOrientation FragenOrientation { get; set; }

        public Graphics Graphics { get; private set; }
        public Rectangle MarginBounds { get; private set; }
        /// <summary>
        /// The area still free on the page, or the current index card.
        /// </summary>
        public Rectangle WorkingRectangle { get; set; }

        public Font FontStandard { get; private set; }
        public Font FontHeaderFragen { get; private set; }
        public Font FontAnhang { get; private set; }
        public Pen KarteikartenKastenPen { get; private set; }

        public int KarteikartenSpalten { get; set; }
        public int KarteikartenZeilen { get; set; }
        public bool KarteikartenSchneidemarken { get; set; }
        /// <summary>
        /// Picture height and blank answer space, in lines.
        /// </summary>
        public int ImgHeightRows { get; set; }
        public int AntwortHeightRows { get; set; }
        public bool PrintKarteFullsize { get; set; }
        public bool PrintKartenLoesungFullsize { get; set; }

        /// <summary>
        /// Horizontal gap: half a line.
        /// </summary>
        public float GetAbstandX()
        {
            return GetAbstandY() / 2;
        }

        /// <summary>
        /// Vertical gap: one line of the standard font.
        /// </summary>
        public float GetAbstandY()
        {
            return FontStandard.GetHeight(Graphics);
        }

        public float GetWidthPercent(int percent)
        {
            return WorkingRectangle.Width * percent / 100f;
        }

        public void SetDataForNewPage(PrintPageEventArgs e)
        {
            Graphics = e.Graphics;
            MarginBounds = e.MarginBounds;
            WorkingRectangle = e.MarginBounds;
        }

        /// <summary>
        /// The question headers are bold, the attachment lines smaller and italic.
        /// </summary>
        public void CreateNewFonts(string familyName, float size)
        {
            if (FontStandard != null)
            {
                FontStandard.Dispose();
                FontHeaderFragen.Dispose();
                FontAnhang.Dispose();
            }
            FontStandard = new Font(familyName, size);
            FontHeaderFragen = new Font(familyName, size, FontStyle.Bold);
            FontAnhang = new Font(familyName, size * 0.8f, FontStyle.Italic);
        }
    }
}
