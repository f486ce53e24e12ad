/*
 * Shows one exam question in a WPF control and fills a header with the question's number, a row of
 * point markers, a tooltip and a status icon. A new question in the DataContext sets up the
 * header. After that, each checked answer, each free-text change and each mode change picks the
 * icon again through UpdateHeaderStatusIcon. A change to the FragenControlMode property runs
 * SetToMode first and then OnControlModeChangedEvent, so the icon is refreshed after the visuals
 * switch mode.
 */
namespace Dortetia.FragenControls.FragenControls
{
    using Dortetia.Common.Fragen;
    using Dortetia.Controls.FragenControls;
    using Dortetia.Controls.FragenControls.Interne;
    using Dortetia.FragenControls.FragenControls.Interne;
    using Dortetia.FragenControls.FragenData;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for FragenVisualizerPruefung.xaml
    /// </summary>
    public partial class FragenVisualizerPruefung : FragenVisualizerBase
    {
        /// <summary>
        /// Das DependencyProperty für die FragenControlMode-Eigenschaft
        /// </summary>
        public static readonly DependencyProperty FragenControlModeProperty =
            DependencyProperty.Register("FragenControlMode", typeof(eFragenControlMode), typeof(FragenVisualizerPruefung), new PropertyMetadata(eFragenControlMode.Unbestimmt, new PropertyChangedCallback(OnFragenControlModePropertyChanged)));

        /// <summary>
        /// Passes the named XAML elements to the base class, puts the free-text control in exam
        /// mode and hides the inner question header before the base binding runs.
        /// </summary>
        public FragenVisualizerPruefung()
        {
            this.InitializeComponent();
            // These must follow InitializeComponent, because the named elements are null before
            // it. They must also precede PrepareControlsAndBinding.
            this.AnkreuzBereich = this.ankreuzBereich;
            this.FrageAnzeige = this.frageAnzeige;
            this.freitextControl.Modus = VisualizerModus.Pruefung;
            // Hidden, unlike Collapsed, keeps the space the inner header takes in the layout.
            this.frageAnzeige.frageHeader.Visibility = Visibility.Hidden;
            this.PrepareControlsAndBinding();

            // Outside the designer, NaN width and height let the layout size the control,
            // overriding any fixed size set earlier.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Width = double.NaN;
                this.Height = double.NaN;
            }
        }

        /// <summary>
        /// Liefert das Control welches für die Anzeige der Prüfungsnummer des Fragenvisualizers verantwortlich ist.
        /// </summary>
        public TextBlock HeaderPruefungsNummer
        {
            // Returns the header topic text block, and OnDataContextChanged clears its text when
            // the DataContext is not a question.
            get { return this.tbHeaderThema; }
        }

        /// <summary>
        /// Wird aufgerufen, wenn der DataContext geändert wurde.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.OnDataContextChanged(sender, e);

            // Null and any value that is not a question take the else branch.
            if (e.NewValue is IFrageBase)
            {
                IFrageBase frage = e.NewValue as IFrageBase;
                this.tbHeaderNummer.Text = string.Format("Nr: {0}", frage.Nummer);

                // Shows the first Punkte markers and hides the rest. For example, with Punkte 3
                // and 5 children, indices 0 to 2 are visible and 3 to 4 hidden. If Punkte is 0 or
                // less, every marker is hidden. If Punkte is larger than the child count, every
                // marker is shown.
                for (int i = 0; i < this.spHeaderPunkte.Children.Count; i++)
                {
                    if (i <= frage.Punkte - 1)
                        this.spHeaderPunkte.Children[i].Visibility = Visibility.Visible;
                    else
                        this.spHeaderPunkte.Children[i].Visibility = Visibility.Hidden;
                }

                // Only values above 1 get the plural text, so 0 or a negative Punkte also shows
                // the singular one-point tooltip.
                if (frage.Punkte > 1)
                    this.spHeaderPunkte.ToolTip = string.Format("Für diese Frage werden maximal {0} Punkte vergeben", frage.Punkte);
                else
                    this.spHeaderPunkte.ToolTip = "Für diese Frage wird maximal 1 Punkt vergeben.";

                this.UpdateHeaderStatusIcon();
            }
            else
            {
                // Point markers, tooltip and status icon keep whatever state the previous question
                // left.
                this.tbHeaderNummer.Text = string.Empty;
                this.tbHeaderThema.Text = string.Empty;
            }
        }

        public eFragenControlMode FragenControlMode
        {
            get { return (eFragenControlMode)GetValue(FragenControlModeProperty); }
            set { SetValue(FragenControlModeProperty, value); }
        }

        /// <summary>
        /// The static callback casts the source back to this class, applies the new mode and then
        /// raises the event whose override refreshes the icon.
        /// </summary>
        private static void OnFragenControlModePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FragenVisualizerPruefung).SetToMode((source as FragenVisualizerPruefung).FragenControlMode);
            (source as FragenVisualizerPruefung).OnControlModeChangedEvent((source as FragenVisualizerPruefung).FragenControlMode);
        }

        /// <summary>
        /// Wird aufgerufen, wenn eine Frage beantwortet wird.
        /// </summary>
        /// <param name="control">Control</param>
        protected override void OnAnkreuzControlChecked(AnkreuzAntwortControl control)
        {
            base.OnAnkreuzControlChecked(control);
            // Refreshing after an answer lets the exam icon change from unanswered to checkmark
            // once IsDatenVorhanden becomes true.
            this.UpdateHeaderStatusIcon();
        }

        /// <summary>
        /// Wird aufgerufen, wenn eine Frage beantwortet wird.
        /// </summary>
        /// <param name="control">Control</param>
        protected override void OnBildAnkreuzControlChecked(AnkreuzBildAntwortControl control)
        {
            base.OnBildAnkreuzControlChecked(control);
            this.UpdateHeaderStatusIcon();
        }

        protected override void FreiTextMaybeHasChanged(IFrageBase frage)
        {
            base.FreiTextMaybeHasChanged(frage);
            this.UpdateHeaderStatusIcon();
        }

        /// <summary>
        /// Every mode change, including those from the property callback, ends with the icon being
        /// picked again.
        /// </summary>
        protected override void OnControlModeChangedEvent(eFragenControlMode mode)
        {
            base.OnControlModeChangedEvent(mode);
            this.UpdateHeaderStatusIcon();
        }

        /// <summary>
        /// Aktualisiert das Trafficlightsymbol im Header anhand der dem Control zugewiesenen
        /// DataContext-Frage.
        /// </summary>
        private void UpdateHeaderStatusIcon()
        {
            // Without a question in the DataContext, the method does nothing and the icon stays as
            // it is.
            IFrageBase frage = this.DataContext as IFrageBase;

            if (frage != null)
            {
                //Definitionsdatei an Ort und Stelle einlesen
                ResourceDictionary dict = new ResourceDictionary();
                // The pack URI loads the dictionary from the FLDesign assembly, and a new
                // dictionary is built on every call.
                dict.Source = new Uri("pack://application:,,,/FLDesign;component/RessourceDictionary.xaml", UriKind.RelativeOrAbsolute);

                System.Windows.Media.Imaging.BitmapImage icon = null;

                // The switch uses the question's own CurrentControlMode, not this control's
                // FragenControlMode property.
                switch (frage.CurrentControlMode)
                {
                    case eFragenControlMode.ModusPruefung:
                        {
                            if (frage.IsDatenVorhanden)
                                icon = dict["IconCheckmark"] as BitmapImage;
                            else
                                icon = dict["IconUnbearbeitet"] as BitmapImage;
                        }
                        break;
                    case eFragenControlMode.Unbestimmt:
                        {
                            icon = dict["IconQuestion"] as BitmapImage;
                        }
                        break;
                    case eFragenControlMode.ModusUeberpruefung:
                        {
                            // In review mode only multiple-choice and free-text questions get an
                            // icon, and any other question type leaves icon null.
                            if (frage is FrageMultipleChoice)
                            {
                                if (frage.IsRichtigBeantwortet)
                                    icon = dict["ImgSmileyOK"] as BitmapImage;
                                else
                                    icon = dict["ImgSmileyFalsch"] as BitmapImage;
                            }
                            else if (frage is FrageFreitext)
                            {
                                switch ((frage as FrageFreitext).UserBezogeneEntscheidung)
                                {
                                    // A free-text answer that has not been checked yet gets no
                                    // icon, so the previous image remains.
                                    case DorteTia.Auswahldefinition.eKenntnisstand.NichtUeberpruft:
                                        break;
                                    case DorteTia.Auswahldefinition.eKenntnisstand.NichtGewuesst:
                                        icon = dict["ImgSmileyFalsch"] as BitmapImage;
                                        break;
                                    case DorteTia.Auswahldefinition.eKenntnisstand.GehtSo:
                                        icon = dict["ImgSmileyGehtSo"] as BitmapImage;
                                        break;
                                    case DorteTia.Auswahldefinition.eKenntnisstand.Gewuesst:
                                        icon = dict["ImgSmileyOK"] as BitmapImage;
                                        break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                // A null icon leaves the current Source in place rather than clearing it.
                if (icon != null)
                    this.IconFrageZustand.Source = icon;
            }
        }
    }
}
