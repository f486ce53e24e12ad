/*
 * Shows a free-text question's stored answer next to the user's own answer, and lets the user rate
 * that answer with three buttons that write UserBezogeneEntscheidung on the current FrageFreitext.
 * The current question comes from DataContext changes, and SetToMode then chooses which panels,
 * row heights, styles and label text are used. If the question has answer images, the first one is
 * shown in a preview container. Clicking the preview either zooms it through an animated
 * ScaleTransform or opens a separate preview window, depending on the image's ShowInWindow flag.
 * PictureTransformed records the zoom state, and DataContext changes and
 * ResizeAntwortPictureBackToCommonSize reuse the click handler to shrink the image back.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Common.Generics;
using Dortetia.Common.Helper;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;

namespace Dortetia.Controls.FragenControls.Interne
{
    /// <summary>
    /// Interaktionslogik für FreitextAntwortControl.xaml
    /// </summary>
    public partial class FreitextAntwortControl
    {
        /// <summary>
        /// One animation drives both ScaleX and ScaleY, so the two axes always scale together; it
        /// stays null in the designer because the constructor returns before creating it.
        /// </summary>
        private readonly DoubleAnimation BildAnimator;

        private readonly ScaleTransform BildTransformator;

        /// <summary>
        /// True while the preview is zoomed in; the click handler flips it each time it starts an
        /// animation.
        /// </summary>
        private bool PictureTransformed;

        /// <summary>
        /// Holds the open preview window so later clicks reuse it instead of opening another; the
        /// Closed handler resets it to null.
        /// </summary>
        private Dortetia.FragenControls.FragenControls.Interne.WindowBilderVorschau VorschauWindow;

        public FreitextAntwortControl()
        {
            InitializeComponent();
            // Abfrage is the default; only Vorschau changes the transform origin and the zoom
            // factor.
            Modus = VisualizerModus.Abfrage;

            LoadUserSettings();

            // In design mode the animation and transform are never created, so BildAnimator and
            // BildTransformator stay null there.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                // if this code is movec to a global constructor, the designer will crash...
                return;
            }

            BildAnimator = new DoubleAnimation { DecelerationRatio = 0.3 };

            BildTransformator = new ScaleTransform();
            // The transform is attached once here; later animations only change its ScaleX and
            // ScaleY.
            containerBildVorschau.RenderTransform = BildTransformator;
            // A z-index of 100 draws the enlarged image above its sibling elements in the panel
            // instead of beneath them.
            containerBildVorschau.SetValue(Panel.ZIndexProperty, 100);

            // Auto Width und Height entfernen wegen der ScaleTransformations-Info für das Bild
            Width = Double.NaN;
            Height = Double.NaN;
        }

        public VisualizerModus Modus { get; set; }

        private void LoadUserSettings()
        {
            // A null default means that when no font is saved, both text controls keep the font
            // set in XAML.
            var font = Benutzerverwaltung.Instance.Benutzerdaten.GetDaten<System.Drawing.Font>(
                "SETTING_TypefaceForAntwortControls", null);
            if (font != null)
            {
                font.SetFontTo(rtfSystemAntwort);
                font.SetFontTo(tbUserAntwort);
            }
        }

        private void UpdateScaleTransformationForAntwortBild()
        {
            // Without a question or an image the origin is left unchanged.
            if (CurrentAufgabe != null && CurrentAufgabe.AntwortBilder.Vorhanden)
            {
                if (Modus == VisualizerModus.Vorschau)
                {
                    // in der VorschauInfo wird das Bild unten-links positioniert
                    BildTransformator.CenterX = 2;
                    // Anchoring near the bottom edge keeps the lower-left corner in place while
                    // the image grows upward, e.g. a container 120 high gives CenterY 118; this is
                    // why the value is recomputed on every size change.
                    BildTransformator.CenterY = containerBildVorschau.RenderSize.Height - 2;
                }
                else
                {
                    //  im Control soll das Bild oben-links anfangen
                    BildTransformator.CenterX = 2;
                    BildTransformator.CenterY = 2;
                }
            }
        }

        /// <summary>
        /// Set only in OnDataContextChanged; when the DataContext is not a FrageFreitext it is null
        /// and SetToMode does nothing.
        /// </summary>
        private FrageFreitext CurrentAufgabe { get; set; }

        public TextBox UserAntwortBox { get { return tbUserAntwort; } }

        /// <summary>
        /// Raised on every text change as well as on lost focus, passing the current question,
        /// which may be null.
        /// </summary>
        public event Action<IFrageBase> UserTextEingabeLostFocusEvent;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The `as` cast yields null for any other DataContext type, and in that case the
            // previous answer document stays displayed.
            CurrentAufgabe = e.NewValue as FrageFreitext;
            if (CurrentAufgabe != null)
            {
                rtfSystemAntwort.Document = RtfHelper.AsDokumentForRtb(CurrentAufgabe.Antwort);
            }

            // A zoomed preview is shrunk back when the question changes, by calling the toggling
            // click handler once more.
            if (PictureTransformed)
            {
                OnBildVorschauMouseLeftButtonDown(this, null);
            }

        }

        /// <summary>
        /// Each mode sets the visibility of the stored answer, the user answer and the rating
        /// buttons; a 300-star height on both rows splits the space evenly. Abfrage leaves the row
        /// heights as they were.
        /// </summary>
        public void SetToMode(eFragenControlMode mode)
        {
            if (CurrentAufgabe == null)
            {
                return;
            }

            switch (mode)
            {
                case eFragenControlMode.Abfrage:
                    this.antwortSystem.Visibility = Visibility.Collapsed;
                    this.borderUserAntwort.Visibility = Visibility.Collapsed;
                    this.buttonPanel.Visibility = Visibility.Collapsed;
                    LoadAntwortBildIfNecessary(false);
                    break;

                case eFragenControlMode.Bewertung:
                    this.antwortSystem.Visibility = Visibility.Visible;
                    // With the user row set to 0, the star row takes all of the remaining height.
                    this.rowAntwortSystem.Height = new GridLength(300, GridUnitType.Star);
                    this.borderUserAntwort.Visibility = Visibility.Collapsed;
                    this.rowAntwortUser.Height = new GridLength(0);
                    this.buttonPanel.Visibility = Visibility.Collapsed;
                    LoadAntwortBildIfNecessary(true);
                    break;

                case eFragenControlMode.Eingabe:
                    this.antwortSystem.Visibility = Visibility.Collapsed;
                    this.rowAntwortSystem.Height = new GridLength(0);
                    this.borderUserAntwort.Visibility = Visibility.Visible;
                    this.rowAntwortUser.Height = new GridLength(300, GridUnitType.Star);
                    this.buttonPanel.Visibility = Visibility.Collapsed;
                    this.labelUserAntwort.Text = "Geben Sie Ihre Antwort ein:";
                    this.tbUserAntwort.Focus();
                    // Eingabe and EingabeUndBewertung always use the neutral Unklar styles, which
                    // clears the colours of any earlier rating; only EingabeUndLeseModus colours
                    // by rating.
                    borderUserAntwort.Style = Resources["borderAntwortFreiTextStyle_Unklar"] as Style;
                    tbUserAntwort.Style = Resources["tbAntwortTextStyle"] as Style;
                    LoadAntwortBildIfNecessary(false);
                    break;

                case eFragenControlMode.EingabeUndBewertung:
                    this.antwortSystem.Visibility = Visibility.Visible;
                    this.rowAntwortSystem.Height = new GridLength(300, GridUnitType.Star);
                    this.borderUserAntwort.Visibility = Visibility.Visible;
                    this.rowAntwortUser.Height = new GridLength(300, GridUnitType.Star);
                    this.buttonPanel.Visibility = Visibility.Visible;
                    // The label text reflects the rating already stored on the question.
                    this.labelUserAntwort.Text = GetCurrentTextForLabel();
                    borderUserAntwort.Style = Resources["borderAntwortFreiTextStyle_Unklar"] as Style;
                    tbUserAntwort.Style = Resources["tbAntwortTextStyle"] as Style;
                    LoadAntwortBildIfNecessary(true);
                    break;

                case eFragenControlMode.EingabeUndLeseModus:
                    this.antwortSystem.Visibility = Visibility.Visible;
                    this.rowAntwortSystem.Height = new GridLength(300, GridUnitType.Star);
                    this.borderUserAntwort.Visibility = Visibility.Visible;
                    this.rowAntwortUser.Height = new GridLength(300, GridUnitType.Star);
                    this.buttonPanel.Visibility = Visibility.Collapsed;
                    this.labelUserAntwort.Text = GetCurrentTextForLabel();
                    borderUserAntwort.Style = GetCurrentStyleForBorder();
                    tbUserAntwort.Style = GetCurrentStyleForTextBox();
                    LoadAntwortBildIfNecessary(true);

                    break;
            }
        }

        /// <summary>
        /// Maps the stored rating to a border style; any value other than the three listed falls
        /// back to the Unklar style.
        /// </summary>
        private Style GetCurrentStyleForBorder()
        {
            switch (CurrentAufgabe.UserBezogeneEntscheidung)
            {
                case eKenntnisstand.Falsch:
                    return Resources["borderAntwortFreiTextStyle_Falsch"] as Style;
                case eKenntnisstand.GehtSo:
                    return Resources["borderAntwortFreiTextStyle_GehtSo"] as Style;
                case eKenntnisstand.Richtig:
                    return Resources["borderAntwortStyle_OK"] as Style;
                default:
                    return Resources["borderAntwortFreiTextStyle_Unklar"] as Style;
            }
        }

        /// <summary>
        /// Same mapping as the border styles, but for the answer TextBox.
        /// </summary>
        private Style GetCurrentStyleForTextBox()
        {
            switch (CurrentAufgabe.UserBezogeneEntscheidung)
            {
                case eKenntnisstand.Falsch:
                    return Resources["tbAntwortTextStyle_Falsch"] as Style;
                case eKenntnisstand.GehtSo:
                    return Resources["tbAntwortTextStyle_GehtSo"] as Style;
                case eKenntnisstand.Richtig:
                    return Resources["tbAntwortTextStyle_OK"] as Style;
                default:
                    return Resources["tbAntwortTextStyle"] as Style;
            }
        }

        /// <summary>
        /// Label text for the user's answer, chosen by the stored rating with a neutral default.
        /// </summary>
        private string GetCurrentTextForLabel()
        {
            switch (CurrentAufgabe.UserBezogeneEntscheidung)
            {
                case eKenntnisstand.Falsch:
                    return "Ihre falsche Antwort:";
                case eKenntnisstand.GehtSo:
                    return "Ihre Antwort, teilweise richtig:";
                case eKenntnisstand.Richtig:
                    return "Ihre richtige Antwort:";
                default:
                    return "Ihre Antwort lautet:";
            }
        }

        /// <summary>
        /// Callers pass true only in the modes that show the stored answer; a null question leaves
        /// the container's visibility untouched.
        /// </summary>
        private void LoadAntwortBildIfNecessary(bool show)
        {
            if (CurrentAufgabe != null)
            {
                if (CurrentAufgabe.AntwortBilder.Vorhanden && show)
                {
                    // Only the first image is displayed, even when several exist.
                    SetAntwortBildInhalt(CurrentAufgabe.AntwortBilder.First);
                    containerBildVorschau.Visibility = Visibility.Visible;
                }
                else
                {
                    containerBildVorschau.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void SetAntwortBildInhalt(BildInfo bild)
        {
            if (bild != null)
            {
                vorschauImage.Source = bild.AsImage;
                // Tag stores the BildInfo so that the click handler can get it back later.
                containerBildVorschau.Tag = bild;
                var showToolTip = !String.IsNullOrEmpty(bild.Beschreibung);
                containerBildVorschau.ToolTip = bild.Beschreibung;
                // The tooltip is disabled when the description is empty, so no empty tooltip pops
                // up.
                ToolTipService.SetIsEnabled(containerBildVorschau, showToolTip);
            }
        }

        private void ButtonRichtigClick(object sender, RoutedEventArgs e)
        {
            // The rating buttons only write the decision; the colours and label change the next
            // time SetToMode applies EingabeUndLeseModus.
            CurrentAufgabe.UserBezogeneEntscheidung = eKenntnisstand.Richtig;
        }

        private void ButtonTeilweiseClick(object sender, RoutedEventArgs e)
        {
            CurrentAufgabe.UserBezogeneEntscheidung = eKenntnisstand.GehtSo;
        }

        private void ButtonFalschClick(object sender, RoutedEventArgs e)
        {
            CurrentAufgabe.UserBezogeneEntscheidung = eKenntnisstand.Falsch;
        }

        private void tbUserAntwort_LostFocus(object sender, RoutedEventArgs e)
        {
            if (UserTextEingabeLostFocusEvent != null)
            {
                UserTextEingabeLostFocusEvent(CurrentAufgabe);
            }
        }

        /// <summary>
        /// Because this fires on every keystroke, subscribers receive the question after each edit,
        /// not only when focus leaves.
        /// </summary>
        private void tbUserAntwort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (UserTextEingabeLostFocusEvent != null)
            {
                UserTextEingabeLostFocusEvent(CurrentAufgabe);
            }
        }

        /// <summary>
        /// Does nothing unless the preview is currently zoomed.
        /// </summary>
        public void ResizeAntwortPictureBackToCommonSize()
        {
            if (PictureTransformed)
            {
                OnBildVorschauMouseLeftButtonDown(this, null);
            }
        }

        /// <summary>
        /// The MouseButtonEventArgs parameter is not read, which is why internal callers pass null.
        /// </summary>
        private void OnBildVorschauMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var bild = containerBildVorschau.Tag as BildInfo;
            if (bild != null)
            {
                if (!bild.ShowInWindow)
                {
                    if (PictureTransformed)
                    {
                        // Starting from the current X scale (M11) lets a click during a zoom
                        // reverse smoothly from the present size, back to 1.0 in 0.25 s.
                        BildAnimator.From = BildTransformator.Value.M11;
                        BildAnimator.To = 1.0;
                        BildAnimator.Duration = TimeSpan.FromSeconds(0.25);
                    }
                    else
                    {
                        BildAnimator.From = 1.0;
                        // Zooms from 1.0 to 2.1 in Vorschau mode or 2.2 otherwise, over 0.42 s.
                        BildAnimator.To = Modus == VisualizerModus.Vorschau
                            ? 2.1 // das Bild wird deutlich vergrössert
                            : 2.2; // das Bild ist kleiner als für die Voransicht
                        BildAnimator.Duration = TimeSpan.FromSeconds(0.42);
                    }

                    BildTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, BildAnimator);
                    BildTransformator.BeginAnimation(ScaleTransform.ScaleYProperty, BildAnimator);

                    // The flag flips as soon as the animation starts, not when it finishes.
                    PictureTransformed = !PictureTransformed;
                }
                else
                {
                    if (VorschauWindow != null)
                    {
                        // An already open window only receives the new image.
                        VorschauWindow.SetVorschauBild(bild);    
                    }
                    else
                    {
                        VorschauWindow = new Dortetia.FragenControls.FragenControls.Interne.WindowBilderVorschau(this);
                        VorschauWindow.DataContext = CurrentAufgabe;
                        VorschauWindow.SetVorschauBild(bild);
                        VorschauWindow.Show();
                        // Clearing the field on close makes the next click create a new window.
                        VorschauWindow.Closed += (se, ec) => VorschauWindow = null;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The origin depends on the rendered height, so it is computed once loading is done
            // and again on every size change.
            UpdateScaleTransformationForAntwortBild();
        }

        private void containerBildVorschau_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScaleTransformationForAntwortBild();
        }

        public void MakeFontBigger()
        {
            // Only the RichTextBox size is checked, and both controls step by 1, so both stay in
            // the 9 to 40 range only if they start at equal sizes; for example, 39 becomes 40 and
            // then stops.
            if (rtfSystemAntwort.FontSize < 40)
            {
                rtfSystemAntwort.FontSize += 1.0;
                tbUserAntwort.FontSize += 1.0;
            }
        }

        public void MakeFontSmaller()
        {
            if (rtfSystemAntwort.FontSize > 9.0)
            {
                rtfSystemAntwort.FontSize -= 1.0;
                tbUserAntwort.FontSize -= 1.0;
            }
        }
    }
}
