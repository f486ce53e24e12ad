using System.Collections.Generic;
using System.Windows.Controls;

namespace FLPrinting.Karteikarten
{
    internal class KarteikartenTemplates
    {
        public KarteikartenTemplates()
        {
            Templates = new List<Template>();
        }

        public List<Template> Templates { get; private set; }
    }

    /// <summary>
    /// The index card layouts offered in the print window: the user's own page first, then card
    /// grids on DIN A4 with 10 mm margins.
    /// </summary>
    internal class TemplateLoader
    {
        public KarteikartenTemplates KarteikartenTemplates { get; private set; }

        public void LoadTemplates()
        {
            KarteikartenTemplates = new KarteikartenTemplates();
            KarteikartenTemplates.Templates.AddRange(new[]
            {
                new EmptyTemplate(),
                new Template("DIN A4 quer, 2 x 2 Karten", 210, 297, true, 10, 2, 2),
                new Template("DIN A4, 2 x 4 Karten", 210, 297, false, 10, 2, 4),
                new Template("DIN A4, 2 x 5 Karten", 210, 297, false, 10, 2, 5)
            });
        }

        public void FillToComboBox(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            foreach (var template in KarteikartenTemplates.Templates)
            {
                comboBox.Items.Add(template);
            }
        }
    }
}
