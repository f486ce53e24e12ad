/*
 * Shows a print settings window with a live preview for a list of print parts, and sends them to a
 * printer either as a question sheet or as flash cards (Karteikarten) laid out by templates. The
 * constructor loads the card templates, restores per-user settings into the controls, then builds
 * the print context and the print dialog around one shared FLPrintDocument. Callers then pass the
 * parts through SetPrintContent, which attaches the document to the preview. Control changes only
 * mark the preview as out of date; RefreshDocument copies the control values into the print
 * context and redraws. Closing the window saves window and user settings, then disposes the
 * document, preview and dialog.
 */
#region Imports

using CommonLib.Config;
using CommonLib.Generics;
using FLPrinting.Helper;
using FLPrinting.Karteikarten;
using FLPrinting.PrintParts;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Dortetia.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using DialogResult = System.Windows.Forms.DialogResult;
using FontDialog = System.Windows.Forms.FontDialog;
using FontFamily = System.Windows.Media.FontFamily;
using PrintDialog = System.Windows.Forms.PrintDialog;
using Size = System.Drawing.Size;
using TextBox = System.Windows.Controls.TextBox;
using Settings = FLPrinting.Properties.Settings;

#endregion

namespace FLPrinting
{
    public partial class WindowPrinting
    {
        #region Attributes

        /// <summary>
        /// The one document used by the preview, the print dialog and the page setup dialog, so
        /// printer and page choices made in any of them apply to the others. Being created at field
        /// initialization, it already exists when LoadUserSettings writes stored printer and page
        /// settings into it.
        /// </summary>
        private readonly FLPrintDocument _printDocument = new FLPrintDocument();
        /// <summary>
        /// Created in InitPrintControls and bound to _printDocument. It is null until the
        /// constructor has finished.
        /// </summary>
        private PrintDialog _printDialog;
        /// <summary>
        /// Taken from the WinForms host in InitPrintControls. SetPrintContent and the zoom and page
        /// handlers rely on it being set.
        /// </summary>
        private PrintPreviewControl _printPreview;

        /// <summary>
        /// Indicates if display objects are initialized, false during InitializeComponent.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Returns or sets printed font as WinForms font
        /// </summary>
        private Font _printFont = null;

        /// <summary>
        /// Holds the card templates loaded at construction. Its card template list decides whether
        /// card printing is offered at all.
        /// </summary>
        private TemplateLoader _templateLoader = null;

        #endregion

        #region Constructor

        /// <summary>
        /// The call order matters. Templates are loaded before the settings so that the print
        /// choices are already hidden or filled when the stored selection is restored.
        /// InitPrintControls runs last so that RefreshPrintContext reads the restored control
        /// values. _isInitialized only becomes true at the end of that method.
        /// </summary>
        public WindowPrinting()
        {
            // Handlers wired in XAML can already fire here and while the settings are loaded,
            // before _printPreview and _printDialog exist. This is why cmbZoom_SelectionChanged
            // checks _isInitialized and SetDruckauswahlControls checks its panel for null.
            InitializeComponent();

            // Must run before LoadUserSettings, because it decides which print choices remain
            // visible and fills the template combo box.
            LoadAndShowKarteikartenTemplates();

            // nach Intialisierung der Fenster und Daten auf die Controls nun die Benutzer-Einstellungen laden
            LoadUserSettings();

            // Builds the print context from the current control values and sets up the preview and
            // print dialog. Afterwards _isInitialized lets the zoom handler act.
            InitPrintControls();
        }

        /// <summary>
        /// Loads the card templates. If there are enough, they are put into the template combo box;
        /// otherwise every card print choice in cmbDruckauswahl is hidden instead.
        /// </summary>
        private void LoadAndShowKarteikartenTemplates()
        {
            _templateLoader = new TemplateLoader();
            _templateLoader.LoadTemplates();

            // More than one template is needed to offer flash cards; otherwise every print choice
            // whose Tag has the Karteikarte bit is hidden, which covers Tag 9 and Tag 25.
            if (_templateLoader.KarteikartenTemplates.Templates.Count > 1)
            {
                // The combo box is filled only in this branch. With one template or none, it stays
                // empty and the card choices are hidden below.
                _templateLoader.FillToComboBox(cmbKarteikartenAuswahl);
            }
            else
            {
                // Every item of the print choice combo box is visited. Its Tag holds the
                // ePrintPartSelection value of that choice as text.
                foreach (ComboBoxItem printProcess in cmbDruckauswahl.Items)
                {
                    // Karteikarten werden nicht angeboten, wenn es nur die Fallback und die DIN A4 Template gibt: Diese sind nicht für den Druck geeignet
                    int tagValue;
                    // A Tag that does not parse as an integer leaves the item visible. Otherwise
                    // the item is hidden when the Karteikarte flag bit is set in the parsed value.
                    if (int.TryParse(printProcess.Tag.ToString(), out tagValue) &&
                        (tagValue & (int) ePrintPartSelection.Karteikarte) != 0)
                    {
                        // Collapsed rather than removed, so the item indexes stay the same. The
                        // stored print choice index restored in LoadUserSettings therefore still
                        // points to the same entry.
                        printProcess.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the content for print
        /// </summary>
        /// <param name="footAndHeader">can be null to pass no header and footer</param>
        /// <param name="partList"></param>
        internal void SetPrintContent(PrintPart footAndHeader, List<PrintPart> partList)
        {
            // Only the part list is required; a null footAndHeader simply means no header and
            // footer.
            if (partList == null)
                throw new ArgumentNullException();

            // Both values are stored on the shared document before the preview is attached or
            // redrawn, so the first render already uses them.
            _printDocument.FootAndHeader = footAndHeader;
            _printDocument.ListParts = partList;

            // On the first call, attaching the document makes the preview render it. On later
            // calls, the context is rebuilt from the controls and the preview is invalidated,
            // which also clears the out-of-date hint.
            if (_printPreview.Document == null)
            {
                _printPreview.Document = _printDocument;
            }
            else
            {
                RefreshDocument();
            }

            // These four checks show or hide option groups and buttons to match the new content.
            // Options that do not apply to any part are collapsed.
            CheckImgSettings(partList);
            CheckAntwortSettings(partList);
            CheckKartenSettings(partList);
            CheckAnhaengeDruckenButton(partList);
        }

        /// <summary>
        /// Shows the image height group only when at least one PrintPartFrage reports an image.
        /// Other part types are ignored, and an empty list hides the group.
        /// </summary>
        private void CheckImgSettings(IEnumerable<PrintPart> partList)
        {
            bool hasImages = false;

            foreach (PrintPart part in partList)
            {
                if (part is PrintPartFrage && (part as PrintPartFrage).HasImage)
                {
                    hasImages = true;
                }
            }

            groupImgSize.Visibility = hasImages ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the card task options only when at least one PrintPartFrage has card tasks;
        /// otherwise, including for an empty list, the group is collapsed.
        /// </summary>
        private void CheckKartenSettings(IEnumerable<PrintPart> partList)
        {
            bool hasKartenaufgaben = false;

            foreach (PrintPart part in partList)
            {
                if (part is PrintPartFrage && (part as PrintPartFrage).HasKartenaufgaben)
                {
                    hasKartenaufgaben = true;
                }
            }

            groupKartenaufgaben.Visibility = hasKartenaufgaben ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Questions are split into MPC and non-MPC; parts that are not PrintPartFrage count as
        /// neither. The answer size group needs at least one non-MPC question, and the "all MPC"
        /// print choice needs at least one MPC question. Both are hidden for an empty list.
        /// </summary>
        private void CheckAntwortSettings(IEnumerable<PrintPart> partList)
        {
            bool hasNonMPC = false;
            bool hasMPC = false;

            foreach (PrintPart part in partList)
            {
                if (part is PrintPartFrage)
                {
                    if (!(part as PrintPartFrage).IsMPC)
                    {
                        hasNonMPC = true;
                    }
                    else
                    {
                        hasMPC = true;
                    }
                }
            }

            groupAntwortSize.Visibility = hasNonMPC ? Visibility.Visible : Visibility.Collapsed;
            cmbDruckauswahlItemMPCAll.Visibility = hasMPC ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Selects the first template in the combo box whose page settings and column/row counts
        /// match the current document and text boxes. If none matches, the empty template is
        /// selected. Selecting a template raises cmbKarteikartenAuswahl_SelectionChanged, which
        /// rewrites the text boxes and so leads back here through TextChanged and
        /// SetDocumentAsChanged. The comparison before the assignment keeps an already selected
        /// match from being assigned again.
        /// </summary>
        private void CheckKarteikartenAuswahl()
        {
            if (cmbKarteikartenAuswahl != null && cmbKarteikartenAuswahl.Items != null)
            {
                Template foundTemplate = null;

                // The loop works on every item type; items that are not a Template are skipped.
                // The first match wins, so earlier combo box entries take priority.
                foreach (object item in cmbKarteikartenAuswahl.Items)
                {
                    var template = item as Template;
                    if (template != null && IsTemplateSetted(template))
                    {
                        foundTemplate = template;
                        break;
                    }
                }

                if (foundTemplate != null)
                {
                    if (cmbKarteikartenAuswahl.SelectedItem != foundTemplate)
                    {
                        cmbKarteikartenAuswahl.SelectedItem = foundTemplate;
                    }
                }
                else
                {
                    // Reached both when no template matches and when the combo box has no
                    // templates at all.
                    SelectEmptyKarteikartenTemplate();
                }
            }
        }

        /// <summary>
        /// The attachment button needs a question that has attachments and the database reporting
        /// that attachments exist. Because &amp;&amp; short-circuits, the database is only asked
        /// when such a question is present.
        /// </summary>
        private void CheckAnhaengeDruckenButton(IEnumerable<PrintPart> partList)
        {
            bool hasAnhaenge =
                partList.OfType<PrintPartFrage>()
                    .Any(frage => frage.HasAnhaenge) && Datenbankverwaltung.GetInstance().IsAnlagenVorhanden();

            btnAnhaengeDrucken.Visibility = hasAnhaenge ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A template counts as active when it reports its settings as applied to the document and
        /// its Columns and Rows equal the text box values. Empty or invalid boxes are compared as
        /// their defaults of 2 and 5.
        /// </summary>
        private bool IsTemplateSetted(Template template)
        {
            return template.IsSetted(_printDocument) && GetKarteikartenColumns() == template.Columns &&
                   GetKarteikartenRows() == template.Rows;
        }

        /// <summary>
        /// A failed parse leaves columns at 0, so empty, non-numeric or too large text, as well as
        /// zero or negative values, all give 2. For example "" gives 2, "0" gives 2, and "3" gives
        /// 3.
        /// </summary>
        private int GetKarteikartenColumns()
        {
            int columns;
            int.TryParse(textKarteikartenSpalten.Text, out columns);
            if (columns <= 0)
            {
                return 2;
            }

            return columns;
        }

        /// <summary>
        /// Same rule as the column count, with 5 as the fallback. For example "abc" gives 5 and "4"
        /// gives 4.
        /// </summary>
        private int GetKarteikartenRows()
        {
            int rows;
            int.TryParse(textKarteikartenZeilen.Text, out rows);
            if (rows <= 0)
            {
                return 5;
            }

            return rows;
        }

        /// <summary>
        /// Returns null when the combo box does not exist yet or the selected item is not a
        /// Template.
        /// </summary>
        private Template GetSelectedKarteikartenTemplate()
        {
            Template template = null;

            if (cmbKarteikartenAuswahl != null)
            {
                template = cmbKarteikartenAuswahl.SelectedItem as Template;
            }

            return template;
        }

        /// <summary>
        /// Every item is cast to Template, so the combo box must hold only templates. If several
        /// EmptyTemplate items exist the last one is selected, and with none the selection is
        /// cleared to null.
        /// </summary>
        private void SelectEmptyKarteikartenTemplate()
        {
            Template emptyTemplate = null;

            foreach (Template template in cmbKarteikartenAuswahl.Items)
            {
                if (template is EmptyTemplate)
                {
                    emptyTemplate = template;
                }
            }

            cmbKarteikartenAuswahl.SelectedItem = emptyTemplate;
        }


        /// <summary>
        /// The print context is built before the preview is fetched; RefreshPrintContext does not
        /// use the preview. It does require cmbDruckauswahl, cmbImgHoehe and cmbAntwortSize to have
        /// a selected item with a Tag.
        /// </summary>
        private void InitPrintControls()
        {
            RefreshPrintContext();

            _printPreview = printPreviewHost.Child as PrintPreviewControl;
            _printPreview.UseAntiAlias = true;
            // The preview is about to match the freshly built context, so the out-of-date hint
            // starts hidden.
            textNeedRefresh.Visibility = Visibility.Collapsed;

            // The dialog writes the chosen printer straight into _printDocument.PrinterSettings.
            // Page ranges, printing the selection and printing to a file are not offered.
            _printDialog = new PrintDialog
            {
                Document = _printDocument,
                UseEXDialog = true,
                AllowSomePages = false,
                AllowSelection = false,
                PrintToFile = false,
                ShowNetwork = true,
                ShowHelp = false
            };

            // From here on cmbZoom_SelectionChanged acts on the preview.
            _isInitialized = true;
        }

        #endregion

        #region Load and save User-settings

        /// <summary>
        /// Copies the stored per-user values into the controls, using a default for each missing
        /// value. Because the outer catch swallows everything, a failing read silently skips all
        /// settings after it, and those controls keep their XAML defaults.
        /// </summary>
        private void LoadUserSettings()
        {
            try
            {
                Benutzerdaten bud = Benutzerverwaltung.Instance.Benutzerdaten;

                chkFillDaten.IsChecked = bud.GetDaten("FLPrinting_chkFillDaten", true);
                chkEinleitung.IsChecked = bud.GetDaten("FLPrinting_chkEinleitung", true);
                chkPrintSmiley.IsChecked = bud.GetDaten("FLPrinting_chkPrintSmiley", true);

                // The stored value is the Tag of the chosen item (see SaveUserSettings), and it is
                // turned into an index by subtracting 1. This assumes the item with Tag n sits at
                // index n-1. The default 6 selects index 5.
                cmbImgHoehe.SelectedIndex = bud.GetDaten("FLPrinting_ImgHeight", 6) - 1;
                chkKartenaufgabeFullSize.IsChecked = bud.GetDaten("FLPrinting_KarteFullsize", true);
                chkKartenloesungFullSize.IsChecked = bud.GetDaten("FLPrinting_KartenloesungFullsize", false);

                cmbAntwortSize.SelectedIndex = bud.GetDaten("FLPrinting_AntwortHeight", 6) - 1;

                chkKarteikartenPrintGitter.IsChecked = bud.GetDaten("FLPrinting_chkKarteikartenPrintGitter", true);

                // Setting these texts raises TextChanged, which marks the preview as out of date.
                textKarteikartenSpalten.Text = bud.GetDaten("FLPrinting_chkKarteikartenSpalten", 2).ToString();
                textKarteikartenZeilen.Text = bud.GetDaten("FLPrinting_chkKarteikartenZeilen", 5).ToString();

                try
                {
                    // If the stored printer settings cannot be read, the document keeps the
                    // printer settings it already has.
                    _printDocument.PrinterSettings = bud.GetDaten<PrinterSettings>("FLPrinting_PrinterSettings");
                }
                catch
                {
                }

                try
                {
                    // If no page settings can be restored, the margins are set to 40 instead.
                    // System.Drawing margins are in hundredths of an inch.
                    _printDocument.DefaultPageSettings = bud.GetDaten<PageSettings>("FLPrinting_PageSettings");
                }
                catch
                {
                    try
                    {
                        _printDocument.DefaultPageSettings.Margins.Bottom = 40;
                        _printDocument.DefaultPageSettings.Margins.Top = 40;
                        _printDocument.DefaultPageSettings.Margins.Left = 40;
                        _printDocument.DefaultPageSettings.Margins.Right = 40;
                    }
                    catch
                    {
                    }
                }

                try
                {
                    // The WinForms font is kept for saving. The preview label gets its family name
                    // and size, and RefreshPrintContext later reads the print font from the label.
                    _printFont = bud.GetDaten<Font>("FLPrinting_Font");
                    if (_printFont != null)
                    {
                        lblFontPreview.FontFamily = new FontFamily(_printFont.FontFamily.Name);
                        lblFontPreview.FontSize = _printFont.Size;
                    }
                }
                catch
                {
                }

                // Window size and state come from application settings, not from the per-user
                // data, and match what Window_Closing wrote.
                Width = Settings.Default.WinPrint_Size.Width;
                Height = Settings.Default.WinPrint_Size.Height;
                if (Settings.Default.WinPrint_WindowState == "Maximized")
                    WindowState = WindowState.Maximized;
                else
                    WindowState = WindowState.Normal;

                try
                {
                    // Restoring the index raises cmbDruckauswahl_SelectionChanged, which switches
                    // the option panels to match.
                    cmbDruckauswahl.SelectedIndex = bud.GetDaten("FLPrinting_Druckauswahl", 0);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the control values back under the same keys LoadUserSettings reads. Each risky
        /// step has its own try, so one failing value does not stop the rest, and the outer catch
        /// hides any other failure.
        /// </summary>
        private void SaveUserSettings()
        {
            try
            {
                Benutzerdaten bud = Benutzerverwaltung.Instance.Benutzerdaten;

                bud.SaveDaten("FLPrinting_chkFillDaten", chkFillDaten.IsChecked);
                bud.SaveDaten("FLPrinting_chkEinleitung", chkEinleitung.IsChecked);
                bud.SaveDaten("FLPrinting_chkPrintSmiley", chkPrintSmiley.IsChecked);

                int imgHeight;
                try
                {
                    // Without a SelectedValuePath, SelectedValue is the ComboBoxItem itself. Its
                    // Tag is saved rather than the index, which LoadUserSettings turns back into
                    // an index. A Tag of 0 is not saved, so the previous stored value stays.
                    imgHeight = int.Parse(((ComboBoxItem) cmbImgHoehe.SelectedValue).Tag.ToString());
                    if (imgHeight != 0)
                        bud.SaveDaten("FLPrinting_ImgHeight", imgHeight);
                }
                catch
                {
                }

                int antwortHeight;
                try
                {
                    // Same rule as the image height. For example, Tag 6 is stored as 6 and
                    // restored as index 5.
                    antwortHeight = int.Parse(((ComboBoxItem) cmbAntwortSize.SelectedValue).Tag.ToString());
                    if (antwortHeight != 0)
                        bud.SaveDaten("FLPrinting_AntwortHeight", antwortHeight);
                }
                catch
                {
                }

                try
                {
                    bud.SaveDaten("FLPrinting_PrinterSettings", _printDocument.PrinterSettings);
                }
                catch
                {
                }

                try
                {
                    bud.SaveDaten("FLPrinting_PageSettings", _printDocument.DefaultPageSettings);
                }
                catch
                {
                }

                try
                {
                    bud.SaveDaten("FLPrinting_Font", _printFont);
                }
                catch
                {
                }

                bud.SaveDaten("FLPrinting_chkKarteikartenPrintGitter", chkKarteikartenPrintGitter.IsChecked == true);

                // The normalized counts are saved, so an empty text box is stored as 2 columns and
                // 5 rows.
                bud.SaveDaten("FLPrinting_chkKarteikartenSpalten", GetKarteikartenColumns());
                bud.SaveDaten("FLPrinting_chkKarteikartenZeilen", GetKarteikartenRows());

                bud.SaveDaten("FLPrinting_KarteFullsize", chkKartenaufgabeFullSize.IsChecked == true);
                bud.SaveDaten("FLPrinting_KartenloesungFullsize", chkKartenloesungFullSize.IsChecked == true);

                Width = Settings.Default.WinPrint_Size.Width;
                Height = Settings.Default.WinPrint_Size.Height;
                if (Settings.Default.WinPrint_WindowState == "Maximized")
                    WindowState = WindowState.Maximized;
                else
                    WindowState = WindowState.Normal;

                try
                {
                    // Stores the index, not the Tag, which matches the way LoadUserSettings
                    // restores it.
                    bud.SaveDaten("FLPrinting_Druckauswahl", cmbDruckauswahl.SelectedIndex);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Copies every print-related control value into the document's shared print context, which
        /// the document reads when it renders. The base selection is the Tag of the chosen print
        /// choice; checked options are then OR-ed into it. For example, Tag 9 with Einleitung
        /// checked becomes 9 | Einleitung.
        /// </summary>
        private void RefreshPrintContext()
        {
            FLPrintContext context = _printDocument.PrintContext;

            // The Tag must be a string holding an integer, and an item must be selected; otherwise
            // this throws.
            ePrintPartSelection partSelection =
                (ePrintPartSelection) int.Parse((cmbDruckauswahl.SelectedItem as ComboBoxItem).Tag as string);
            if (chkEinleitung.IsChecked == true)
                partSelection |= ePrintPartSelection.Einleitung;
            if (chkFillDaten.IsChecked == true)
                partSelection |= ePrintPartSelection.PersDaten;
            if (chkPrintSmiley.IsChecked == true)
                partSelection |= ePrintPartSelection.Smiley;
            context.Selection = partSelection;

            // The print font is taken from the preview label, which btnFont_Click and
            // LoadUserSettings keep in step with _printFont.
            context.CreateNewFonts(lblFontPreview.FontFamily.Source, (float) lblFontPreview.FontSize);

            int imgHeight;
            // A Tag of 0, or one that cannot be parsed, gives 5 image rows.
            int.TryParse(((ComboBoxItem) cmbImgHoehe.SelectedItem).Tag.ToString(), out imgHeight);
            if (imgHeight == 0)
                imgHeight = 5;
            context.ImgHeightRows = imgHeight;

            int antwortHeight;
            // Unlike the image height, there is no fallback here: a Tag of 0 or an invalid Tag
            // leaves 0 answer rows.
            int.TryParse(((ComboBoxItem) cmbAntwortSize.SelectedItem).Tag.ToString(), out antwortHeight);
            context.AntwortHeightRows = antwortHeight;

            context.FragenOrientation = eFragenOrientation.Vertical;
            // The normalized values are used, so empty text boxes print 2 columns by 5 rows.
            context.KarteikartenSpalten = GetKarteikartenColumns();
            context.KarteikartenZeilen = GetKarteikartenRows();
            context.KarteikartenSchneidemarken = chkKarteikartenPrintGitter.IsChecked == true;

            context.PrintKarteFullsize = chkKartenaufgabeFullSize.IsChecked == true;
            context.PrintKartenLoesungFullsize = chkKartenloesungFullSize.IsChecked == true;
        }

        /// <summary>
        /// The visible hint is the only "out of date" flag; IsDocumentChanged reads it back. Every
        /// control change also re-checks which card template matches.
        /// </summary>
        private void SetDocumentAsChanged()
        {
            textNeedRefresh.Visibility = Visibility.Visible;

            CheckKarteikartenAuswahl();
        }

        private bool IsDocumentChanged()
        {
            return textNeedRefresh.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// The context is rebuilt before the preview is invalidated, so the redraw uses the new
        /// values. Only then is the out-of-date hint cleared.
        /// </summary>
        private void RefreshDocument()
        {
            RefreshPrintContext();

            _printPreview.InvalidatePreview();

            textNeedRefresh.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Events

        /// <summary>
        /// Opens a WinForms font dialog seeded with the label's font; if that font cannot be
        /// created, the dialog keeps its own default. Sizes are limited to 4–60. On OK the label
        /// and _printFont are updated and the preview is marked as out of date; the new font
        /// reaches the print context on the next refresh. Any failure shows a warning that the font
        /// is not supported.
        /// </summary>
        private void btnFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var fdl = new FontDialog();
                try
                {
                    fdl.Font = new Font(lblFontPreview.FontFamily.Source, (float) lblFontPreview.FontSize);
                }
                catch
                {
                }
                fdl.FontMustExist = true;
                fdl.MinSize = 4;
                fdl.MaxSize = 60;
                fdl.AllowVerticalFonts = false;
                fdl.AllowSimulations = false;
                fdl.AllowScriptChange = false;
                fdl.ShowEffects = false;
                fdl.ShowApply = false;

                if (fdl.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    lblFontPreview.FontFamily = new FontFamily(fdl.Font.Name);
                    lblFontPreview.FontSize = fdl.Font.Size;

                    _printFont = fdl.Font;

                    SetDocumentAsChanged();
                }
            }
            catch (Exception)
            {
                NewMessageBox.Show("Diese Schriftart wird nicht unterstützt!", "Schriftart",
                    System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// When the user switches from a card print choice, whose Tag has the Karteikarte bit, to a
        /// paper choice without it, the page settings are reset to the default DIN A4 template. The
        /// checks skip the reset when nothing was selected before or when an item is not a
        /// ComboBoxItem. Errors are logged, and the panels and out-of-date hint are still updated.
        /// </summary>
        private void cmbDruckauswahl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.RemovedItems != null && e.AddedItems != null && e.RemovedItems.Count > 0 &&
                    e.AddedItems.Count > 0 && e.RemovedItems[0] is ComboBoxItem && e.AddedItems[0] is ComboBoxItem)
                {
                    int removedItem = int.Parse((e.RemovedItems[0] as ComboBoxItem).Tag.ToString());
                    var addedItem = (ePrintPartSelection) int.Parse((e.AddedItems[0] as ComboBoxItem).Tag.ToString());

                    bool switchFromKarteikartePrint = (removedItem & (int) ePrintPartSelection.Karteikarte) != 0;
                    bool switchToPrintPaper = (addedItem & ePrintPartSelection.Karteikarte) == 0;

                    if (switchFromKarteikartePrint && switchToPrintPaper)
                    {
                        SettingsDefines.DefaultDINA4Template.SetPageSettingsAsDefault(_printDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogMessage(ex);
            }

            SetDruckauswahlControls();
            SetDocumentAsChanged();
        }

        /// <summary>
        /// Shows either the question sheet options or the card options (column/row fields and
        /// template choice), depending on the Karteikarte bit of the current choice. The null check
        /// covers calls made before the panels exist.
        /// </summary>
        private void SetDruckauswahlControls()
        {
            if (panelDruckauswahlFragebogen != null)
            {
                if ((GetPrintPartSelection() & ePrintPartSelection.Karteikarte) != 0)
                {
                    panelDruckauswahlFragebogen.Visibility = Visibility.Collapsed;
                    panelDruckauswahlKarteikarten.Visibility = Visibility.Visible;
                    panelKarteikartenSpalteZeile.Visibility = Visibility.Visible;
                    cmbKarteikartenAuswahl.Visibility = Visibility.Visible;
                }
                else
                {
                    panelDruckauswahlFragebogen.Visibility = Visibility.Visible;
                    panelDruckauswahlKarteikarten.Visibility = Visibility.Collapsed;
                    panelKarteikartenSpalteZeile.Visibility = Visibility.Collapsed;
                    cmbKarteikartenAuswahl.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Returns only the Tag value of the chosen print choice, without the checkbox flags that
        /// RefreshPrintContext adds. It throws if nothing is selected.
        /// </summary>
        private ePrintPartSelection GetPrintPartSelection()
        {
            return (ePrintPartSelection) int.Parse((cmbDruckauswahl.SelectedItem as ComboBoxItem).Tag as string);
        }

        /// <summary>
        /// Si the print settings as changed haved changed
        /// the print document need to recalculated
        /// </summary>
        private void auswahl_Changed(object sender, RoutedEventArgs e)
        {
            SetDocumentAsChanged();
        }

        private void cmbImgHoehe_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetDocumentAsChanged();
        }

        /// <summary>
        /// The steps run in order: make margins symmetric for cards, offer to refresh an
        /// out-of-date preview, show the print dialog, then clear the paper size cache because the
        /// printer may have changed. The context is rebuilt from the controls right before
        /// printing, so the printout uses the current settings even when the preview is still out
        /// of date. Any exception is shown to the user.
        /// </summary>
        private void btnDrucken_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckPageSettings();

                if (!AskForDocumentRefresh())
                    return;

                if (_printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PaperSizeCache.ClearPaperSizeCache(_printDocument);

                    RefreshPrintContext();
                    StartPrint();
                }
            }
            catch (Exception exception)
            {
                NewMessageBox.Show(exception.Message, "Fehler beim Drucken", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Nothing is printed to a file or document printer; that check shows its own message.
        /// </summary>
        private void StartPrint()
        {
            if (!CheckIfIsPrintingAllowedAndDisplayMessage())
                return;

            // Only the card modes (Tags 9 and 25) have this bit; on a single-sided printer they
            // print the fronts, then after the stack is turned over the solutions as a second pass.
            if ((GetPrintPartSelection() & ePrintPartSelection.Karteikarte) != 0)
            {
                _printDocument.Print();

                // The second pass only runs when the document asks for it after the first pass and
                // the user answers Yes. No or Cancel ends printing after the fronts.
                if (_printDocument.TurnPageMessageRequiredAndPrintAgain)
                {
                    DialogResult result = NewMessageBox.Show(
                        "Bitte wenden Sie den kompletten Stapel der bedruckten Seiten. Drücken Sie 'Ja' sobald Sie die ausgedruckten Seiten umgedreht und eingelegt haben.",
                        "Karteikartendruck", System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                        System.Windows.Forms.MessageBoxIcon.Question);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        _printDocument.PrintKarteikartenLoesung();
                    }
                }
            }
            else
            {
                _printDocument.Print();
            }
        }

        /// <summary>
        /// Refuses printers that PrinterDiagnostics identifies as document printers, and any
        /// print-to-file setting. Returns false after telling the user.
        /// </summary>
        private bool CheckIfIsPrintingAllowedAndDisplayMessage()
        {
            if (PrinterDiagnostics.IsDocumentPrinter(_printDocument.PrinterSettings.PrinterName) ||
                _printDocument.PrinterSettings.PrintToFile)
            {
                NewMessageBox.Show("Der Druck in eine Datei ist leider nicht möglich.", "Druck",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when printing should go on. If the preview is out of date and the user
        /// answers Yes, the preview is refreshed and printing stops so the user can check it first.
        /// No continues printing.
        /// </summary>
        private bool AskForDocumentRefresh()
        {
            bool printCanceled = false;
            if (IsDocumentChanged())
            {
                DialogResult result = NewMessageBox.Show(
                    "Die Druckvorschau ist nicht aktuell, möchten Sie den Druck jetzt abbrechen und zunächst die Druckvorschau aktualisieren?",
                    "Fragebogen drucken", System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    RefreshDocument();
                    printCanceled = true;
                }
            }

            return !printCanceled;
        }

        /// <summary>
        /// Card mode raises the smaller side margin to match the larger one. For example, left 40
        /// and right 60 become 60 and 60. _printDialog.Document is _printDocument, so the change
        /// applies to printing and the preview. The result is always true.
        /// </summary>
        private bool CheckPageSettings()
        {
            ePrintPartSelection partSelection = GetPrintPartSelection();
            int marginLeft = _printDialog.Document.DefaultPageSettings.Margins.Left;
            int marginRight = _printDialog.Document.DefaultPageSettings.Margins.Right;

            if ((partSelection & ePrintPartSelection.Karteikarte) != 0)
            {
                if (marginLeft != marginRight)
                {
                    if (marginLeft > marginRight)
                    {
                        _printDialog.Document.DefaultPageSettings.Margins.Right = marginLeft;
                    }
                    else
                    {
                        _printDialog.Document.DefaultPageSettings.Margins.Left = marginRight;
                    }
                }
            }

            return true;
        }

        private void btnPageSettings_Click(object sender, RoutedEventArgs e)
        {
            // Works on the shared document, so accepted margins, paper and orientation apply to
            // both preview and print.
            var pgs = new PageSetupDialog
            {
                EnableMetric = true,
                AllowPrinter = true,
                AllowMargins = true,
                AllowOrientation = true,
                AllowPaper = true,
                Document = _printDocument
            };

            // On OK the preview is marked as out of date and cached paper sizes are dropped
            // because the paper may have changed. Cancel leaves everything as it was.
            if (pgs.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetDocumentAsChanged();
                PaperSizeCache.ClearPaperSizeCache(_printDocument);
            }
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Finds the smallest preset zoom above the current one: the first larger item is
            // taken, and a later one only if it is nearer; for example at 0.6 it moves to 75 %.
            double currentZoom = _printPreview.Zoom;
            double currentDelta = currentZoom;
            ComboBoxItem nextZoom = null;

            foreach (ComboBoxItem item in cmbZoom.Items)
            {
                // Tags are zoom percentages. The auto-zoom item has Tag 0, which is never above
                // the current zoom, so it is never picked here.
                double itemZoom = double.Parse(item.Tag.ToString()) / 100.0;

                if (itemZoom > currentZoom)
                {
                    if (nextZoom == null || itemZoom < currentDelta)
                    {
                        nextZoom = item;
                        currentDelta = itemZoom;
                    }
                }
            }

            // Changing the selection applies the zoom through cmbZoom_SelectionChanged. At the
            // largest preset nothing changes.
            if (nextZoom != null)
                cmbZoom.SelectedItem = nextZoom;
        }

        /// <summary>
        /// Looks for a preset below the current zoom, skipping the auto-zoom item with Tag 0. The
        /// first candidate is always taken, because currentDelta starts equal to the current zoom.
        /// A later candidate replaces it when it is larger, or when the previous pick lies within
        /// 1.0 of the current zoom.
        /// </summary>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double currentZoom = _printPreview.Zoom;
            double currentDelta = currentZoom;
            ComboBoxItem nextZoom = null;
            foreach (ComboBoxItem item in cmbZoom.Items)
            {
                double itemZoom = double.Parse(item.Tag.ToString()) / 100.0;

                if (itemZoom < currentZoom && itemZoom != 0)
                {
                    if (Math.Abs(currentDelta - currentZoom) < 1.0 || itemZoom > currentDelta)
                    {
                        nextZoom = item;
                        currentDelta = itemZoom;
                    }
                }
            }

            if (nextZoom != null)
                cmbZoom.SelectedItem = nextZoom;
        }

        /// <summary>
        /// These buttons set how many pages the preview shows side by side and in how many rows:
        /// 1×1, 2×1, 2×2 or 3×2.
        /// </summary>
        private void btnOnePage_Click(object sender, RoutedEventArgs e)
        {
            _printPreview.Columns = 1;
            _printPreview.Rows = 1;
        }

        private void btnTwoPages_Click(object sender, RoutedEventArgs e)
        {
            _printPreview.Columns = 2;
            _printPreview.Rows = 1;
        }

        private void btnFourPages_Click(object sender, RoutedEventArgs e)
        {
            _printPreview.Columns = 2;
            _printPreview.Rows = 2;
        }

        private void btnSixPages_Click(object sender, RoutedEventArgs e)
        {
            _printPreview.Columns = 3;
            _printPreview.Rows = 2;
        }

        private void btnPagePrev_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the first shown page from going below 0.
            if (_printPreview.StartPage > 0)
                _printPreview.StartPage--;
        }

        private void btnPageNext_Click(object sender, RoutedEventArgs e)
        {
            _printPreview.StartPage++;
        }

        /// <summary>
        /// Ignores events raised before InitPrintControls, while _printPreview is still null. Tag 0
        /// turns on auto zoom; any other Tag is a percentage. For example, Tag 150 gives a zoom of
        /// 1.5.
        /// </summary>
        private void cmbZoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_isInitialized)
                return;

            double zoom;
            if (e.AddedItems.Count > 0 && double.TryParse(((ComboBoxItem) e.AddedItems[0]).Tag.ToString(), out zoom))
            {
                zoom = zoom/100.0;
                if (zoom == 0)
                {
                    _printPreview.AutoZoom = true;
                }
                else
                {
                    _printPreview.AutoZoom = false;
                    _printPreview.Zoom = zoom;
                }
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshDocument();
        }

        /// <summary>
        /// A click on this text block refreshes the preview just like the refresh button.
        /// </summary>
        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RefreshDocument();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window state is always saved, but the size only in the Normal state, so a maximized
        /// window does not overwrite the restore size. User settings read _printDocument, so
        /// CleanUp has to come after SaveUserSettings.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Settings.Default.WinPrint_WindowState = WindowState.ToString();
            if (WindowState == WindowState.Normal)
                Settings.Default.WinPrint_Size = new Size((int) Width, (int) Height);

            Settings.Default.Save();
            SaveUserSettings();

            CleanUp();
        }

        /// <summary>
        /// Disposes the document, preview and dialog. Any exception is logged instead of blocking
        /// the close.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                if (_printDocument != null)
                {
                    _printDocument.Dispose();
                }

                if (_printPreview != null)
                {
                    _printPreview.Dispose();
                }

                if (_printDialog != null)
                {
                    _printDialog.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logging.LogMessage(ex);
            }
        }

        private void cmbAntwortSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetDocumentAsChanged();
        }

        /// <summary>
        /// Akzeptiert nun nur noch Zahlen
        /// </summary>
        private void textKarteikarten_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text that reaches the boxes by other means is still handled by
            // GetKarteikartenColumns and GetKarteikartenRows, which fall back to 2 and 5.
            try
            {

                var sourceTextbox = sender as TextBox;
                if (sourceTextbox != null)
                {
                    // Handling the event suppresses the normal insertion, so non-digit characters
                    // never reach the text box; digits are inserted as typed.
                    e.Handled = !e.Text.All(char.IsDigit);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Any edit of the column or row count marks the preview as out of date and re-checks which
        /// template matches.
        /// </summary>
        private void textKarteikarten_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetDocumentAsChanged();
        }

        /// <summary>
        /// Selecting a real template applies its page settings to the shared document and copies
        /// its column and row counts into the text boxes. Those boxes then raise TextChanged, which
        /// marks the preview as out of date. Selecting the EmptyTemplate, or nothing, changes no
        /// settings.
        /// </summary>
        private void cmbKarteikartenAuswahl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var template = cmbKarteikartenAuswahl.SelectedItem as Template;

            if (template != null && !(template is EmptyTemplate))
            {
                // Hat der Benutzer eine leere Template angegeben und nun eine Template mit speziellen Einstellungen angegeben, muss dies entsprechend auf die Page-Settings und Zeilen-Spalten übertragen werden
                template.SetPageSettingsAsDefault(_printDialog.Document);

                string columns = template.Columns.ToString();
                string rows = template.Rows.ToString();

                textKarteikartenSpalten.Text = columns;
                textKarteikartenZeilen.Text = rows;
            }
        }

        /// <summary>
        /// The file name comes from the database and is resolved to a full path; these two calls
        /// are outside the try, so their exceptions are not caught here. A missing file is reported
        /// with its short name. Otherwise the file is handed to the shell's "Print" verb without
        /// the shell's own error dialog, and any failure is reported with the full path.
        /// </summary>
        private void btnAnhaengeDrucken_Click(object sender, RoutedEventArgs e)
        {
            string filename = Datenbankverwaltung.GetInstance().GetAnlagenFilename();
            string fullPath = Medialoader.GetFullFilename(filename);

            try
            {
                if (!File.Exists(fullPath))
                {
                    NewMessageBox.Show(string.Format("Die Datei {0} konnte nicht gefunden werden.", filename),
                        "Anlage drucken", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }

                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fullPath)
                {
                    ErrorDialog = false,
                    Verb = "Print"
                });
            }
            catch
            {
                NewMessageBox.Show(string.Format("Die Datei {0} konnte nicht gestartet werden.", fullPath),
                    "Anlage drucken", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        #endregion
    }
}
