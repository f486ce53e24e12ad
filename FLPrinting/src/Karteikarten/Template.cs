using System.Drawing.Printing;
using System.Linq;
using FLPrinting.Helper;

namespace FLPrinting.Karteikarten
{
    /// <summary>
    /// A page layout for index cards: paper, orientation and margins in millimetres, and the grid
    /// of cards on the page.
    /// </summary>
    internal class Template
    {
        private readonly string m_name;
        private readonly int m_papierBreiteMm;
        private readonly int m_papierHoeheMm;
        private readonly bool m_quer;
        private readonly int m_randMm;

        public Template(string name, int papierBreiteMm, int papierHoeheMm, bool quer, int randMm, int columns, int rows)
        {
            m_name = name;
            m_papierBreiteMm = papierBreiteMm;
            m_papierHoeheMm = papierHoeheMm;
            m_quer = quer;
            m_randMm = randMm;
            Columns = columns;
            Rows = rows;
        }

        public int Columns { get; private set; }
        public int Rows { get; private set; }

        /// <summary>
        /// True when the document's page has this paper, orientation and margins, to the
        /// millimetre.
        /// </summary>
        public virtual bool IsSetted(PrintDocument doc)
        {
            var page = doc.DefaultPageSettings;
            return page.Landscape == m_quer && IsPapier(page.PaperSize)
                && new[] { page.Margins.Left, page.Margins.Right, page.Margins.Top, page.Margins.Bottom }
                    .All(rand => MetricConverter.MmFromHunderstelZollAsInt(rand) == m_randMm);
        }

        /// <summary>
        /// Sets paper, orientation and margins on the document; a paper the printer does not know
        /// is set as a custom size.
        /// </summary>
        public virtual void SetPageSettingsAsDefault(PrintDocument doc)
        {
            var page = doc.DefaultPageSettings;
            page.PaperSize = PaperSizeCache.GetPaperSizes(doc).FirstOrDefault(IsPapier)
                ?? new PaperSize(m_name, MetricConverter.HunderstelZollFromMmAsInt(m_papierBreiteMm), MetricConverter.HunderstelZollFromMmAsInt(m_papierHoeheMm));
            page.Landscape = m_quer;
            int rand = MetricConverter.HunderstelZollFromMmAsInt(m_randMm);
            page.Margins = new Margins(rand, rand, rand, rand);
        }

        private bool IsPapier(PaperSize paper)
        {
            return MetricConverter.MmFromHunderstelZollAsInt(paper.Width) == m_papierBreiteMm
                && MetricConverter.MmFromHunderstelZollAsInt(paper.Height) == m_papierHoeheMm;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    /// <summary>
    /// The entry for a page set up by the user; it matches no page and sets nothing.
    /// </summary>
    internal class EmptyTemplate : Template
    {
        public EmptyTemplate()
            : base("Benutzerdefiniert", 0, 0, false, 0, 0, 0)
        {
        }

        public override bool IsSetted(PrintDocument doc)
        {
            return false;
        }

        public override void SetPageSettingsAsDefault(PrintDocument doc)
        {
        }
    }
}
