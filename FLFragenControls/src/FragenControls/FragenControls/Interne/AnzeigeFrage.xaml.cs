/*
 * Shows a question's text and pictures inside a user control. Setting the DataContext to a
 * question, or to a FragenKatalog whose current question is used, resets the picture preview and
 * fills the header. The FragenText property rebuilds the rich-text document using a cached font.
 * Clicking the preview either opens or updates one separate picture window, or toggles an animated
 * enlargement through a shared ScaleTransform, and PictureTransformed records which way the
 * animation last went. Hovering a thumbnail swaps the preview after a short delay, and the plus
 * and minus buttons change the text size, save it outside exam mode and rebuild text that contains
 * HTML tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Common.Generics;
using Dortetia.Common.Helper;

using DorteTia.Benutzer;

using Dortetia.FragenControls.FragenControls.Interne;


namespace Dortetia.FragenControls.FragenControls.Interne
{
    /// <summary>
    /// Interaction logic for AnzeigeFrage.xaml
    /// </summary>
    public partial class AnzeigeFrage : UserControl
    {
        /// <summary>
        /// The default is an empty string, and every change replaces the whole rich-text document.
        /// </summary>
        public static readonly DependencyProperty FragenTextProperty = DependencyProperty.Register("FragenText", typeof(string), typeof(AnzeigeFrage), new PropertyMetadata("", OnFragenTextPropertyChanged));

        /// <summary>
        /// One animation object serves both zoom directions and both axes; only From, To and
        /// Duration change per toggle. It is created only at run time, so it stays null in the
        /// designer.
        /// </summary>
        private readonly DoubleAnimation BildAnimator;
        private readonly ScaleTransform BildTransformator;

        /// <summary>
        /// True while the preview is enlarged or growing; it flips on every zoom toggle and must
        /// stay in step with the animation direction.
        /// </summary>
        private bool PictureTransformed;
        /// <summary>
        /// Cache for GetCurrentFont, cleared by ResetFontAndReloadText after a size change.
        /// </summary>
        private WpfFont currentFont;

        /// <summary>
        /// Set back to null when the window closes, so a later click creates a new window.
        /// </summary>
        private WindowBilderVorschau VorschauWindow;

        private IFrageBase Frage { get; set; }

        
        public AnzeigeFrage()
        {
            this.InitializeComponent();

            // Animation, transform and the stored user font are set up only at run time, so the
            // XAML designer never reads user settings.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.BildAnimator = new DoubleAnimation();
                this.BildAnimator.DecelerationRatio = 0.3d;
                this.BildTransformator = new ScaleTransform();
                // With the centre at 2,2 the top-left corner stays almost fixed, so the enlarged
                // picture grows to the right and downwards.
                this.BildTransformator.CenterX = 2d;
                this.BildTransformator.CenterY = 2d;
                this.containerBildVorschau.RenderTransform = this.BildTransformator;
                // Raises the preview above its sibling elements so the enlarged picture is not
                // covered.
                this.containerBildVorschau.SetValue(Canvas.ZIndexProperty, 99);
                ToolTipService.SetInitialShowDelay(this.containerBildVorschau, 1000);

                LoadUserSettings();

                // Dadurch kann die Breite angepasst werden:
                this.Width = Double.NaN;
                this.Height = Double.NaN;
            }
        }

        private void LoadUserSettings()
        {
            // Reads the key that SetCurrentFontToUserSettings writes; with no stored value it gets
            // null and the XAML font stays.
            Font font = Benutzerverwaltung.Instance.Benutzerdaten.GetDaten<Font>("SETTING_TypefaceForFragenControls", null);
            if (font != null)
            {
                WpfFont.SetFontTo(font, this.rtbFrageVorschauText);
            }
        }

        /// <summary>
        /// Builds a WpfFont from the text box on first use and keeps it until
        /// ResetFontAndReloadText clears it, so it reflects the size at the moment it was first
        /// requested.
        /// </summary>
        public WpfFont GetCurrentFont()
        {
            if (this.currentFont != null)
            {
                return this.currentFont;
            }

            this.currentFont = new WpfFont(this.rtbFrageVorschauText);

            return this.currentFont;
        }

        /// <summary>
        /// Accepts a question or a FragenKatalog, whose current question is shown; null (an empty
        /// exam slot) leaves the display as it is; any other value throws.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            this.Frage = e.NewValue as IFrageBase;

            if (this.Frage == null)
            {
                FragenKatalog katalog = e.NewValue as FragenKatalog;
                if (katalog != null)
                {
                    this.Frage = katalog.AktuelleFrage;
                }
            }

            if (this.Frage == null)
            {
                string typToString = e.NewValue == null ? "<null>" : e.NewValue.GetType().FullName;
                throw new InvalidOperationException(string.Format("FragenAnzeige erlaubt nur die Frage als DataContext! Aktueller Typ: {0}", typToString));
            }

            InitTheControlForNewQuestion();
        }

        public string FragenText
        {
            get { return (string)GetValue(FragenTextProperty); }
            set { SetValue(FragenTextProperty, value); }
        }

        /// <summary>
        /// The new text is turned into a document by RtfHelper using the control's current font.
        /// </summary>
        static private void OnFragenTextPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            AnzeigeFrage control = source as AnzeigeFrage;
            string text = e.NewValue as string;

            control.rtbFrageVorschauText.Document = RtfHelper.AsDokumentForRtb(text, control.GetCurrentFont());
        }

        private void InitTheControlForNewQuestion()
        {
            // An enlarged picture from the previous question is shrunk back. This must run before
            // its Tag is replaced, since the toggle reads the picture still shown.
            if (this.PictureTransformed)
            {
                OnBildVorschauMouseLeftButtonDown(this, null);
            }

            this.LoadAufgabenBilderIfNecessary();            
            
            // The header is filled only while it is visible; in exam mode it is hidden and keeps
            // its old values.
            if (this.frageHeader.Visibility == Visibility.Visible)
            {
                this.tbHeaderNummer.Text = string.Format("Nr: {0}", this.Frage.Nummer);
                this.tbHeaderThema.Text = string.Format("Thema: {0}", this.Frage.Thema);

                // One marker per point: with Punkte = 3 and five children, indices 0 to 2 become
                // Visible and 3 to 4 Hidden. Hidden rather than Collapsed keeps the header's width
                // constant.
                for (int i=0; i<this.spHeaderPunkte.Children.Count; i++)
                {
                    if (i <= this.Frage.Punkte - 1)
                    {
                        this.spHeaderPunkte.Children[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.spHeaderPunkte.Children[i].Visibility = Visibility.Hidden;
                    }
                }

                if (this.Frage.Punkte > 1)
                {
                    this.spHeaderPunkte.ToolTip = string.Format("Für diese Aufgabe werden maximal {0} Punkte vergeben", this.Frage.Punkte);
                }
                else
                {
                    this.spHeaderPunkte.ToolTip = "Für diese Aufgabe wird maximal 1 Punkt vergeben.";
                }
            }
        }

        private void LoadAufgabenBilderIfNecessary()
        {
            // The first picture becomes the preview. The thumbnail strip appears only with two or
            // more pictures, because a single picture is already in the preview.
            if (this.Frage.AufgabenBilder.Vorhanden)
            {
                this.SetVorschauBildInhalt(this.Frage.AufgabenBilder.First);
                this.containerBildVorschau.Visibility = Visibility.Visible;

                if (this.Frage.AufgabenBilder.AlleBilder.Count > 1)
                {
                    this.InsertBilderToNailVorschau(this.Frage.AufgabenBilder.AlleBilder);
                    this.containerMainAnhang.Visibility = Visibility.Visible;
                }
                else
                {
                    this.containerMainAnhang.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.containerBildVorschau.Visibility = Visibility.Collapsed;
                this.containerMainAnhang.Visibility = Visibility.Collapsed;
            }

            // An open picture window switches to the new question instead of closing.
            if (this.VorschauWindow != null)
            {
                this.VorschauWindow.DataContext = this.Frage;
            }
        }

        /// <summary>
        /// Null leaves the preview unchanged. The Tag is what the click handler reads to choose
        /// between window and zoom, so it is set together with the image.
        /// </summary>
        private void SetVorschauBildInhalt(BildInfo bild)
        {
            if (bild != null)
            {
                this.vorschauImage.Source = bild.AsImage;
                this.containerBildVorschau.Tag = bild;

                bool beschreibungVorhanden = !string.IsNullOrEmpty(bild.Beschreibung);
                
                this.containerBildVorschau.ToolTip = bild.Beschreibung;

                // The tooltip is switched on only when there is a description, so no empty tooltip
                // appears.
                ToolTipService.SetIsEnabled(this.containerBildVorschau, beschreibungVorhanden);
            }
        }

        private void InsertBilderToNailVorschau(List<BildInfo> bilder)
        {
            // Old thumbnails are unhooked before the strip is cleared, so the discarded borders
            // keep no handlers into this control.
            foreach (UIElement element in this.containerAnhang.Children)
            {
                element.MouseLeftButtonDown -= new MouseButtonEventHandler(this.OnBildVorschauMouseLeftButtonDown);
                element.MouseEnter -= new MouseEventHandler(this.OnNailBildMouseEnter);
            }

            this.containerAnhang.Children.Clear();

            foreach (BildInfo bild in bilder)
            {
                UIElement control = ToControl(bild);

                // A thumbnail click runs the preview click handler, which acts on the picture in
                // the preview's Tag, that is the one the hover handler last set.
                control.MouseLeftButtonDown += new MouseButtonEventHandler(this.OnBildVorschauMouseLeftButtonDown);
                control.MouseEnter += new MouseEventHandler(this.OnNailBildMouseEnter);

                this.containerAnhang.Children.Add(control);
            }
        }

        /// <summary>
        /// The BildInfo kept in Tag lets the hover handler find the picture that a border shows.
        /// </summary>
        private UIElement ToControl(BildInfo bild)
        {
            Border border = new Border()
            {
                Style = this.Resources["MainBorder"] as Style,
                Margin = new Thickness(1d),
                Padding = new Thickness(1,0,1,0),
                CornerRadius = new CornerRadius(1),
                Cursor = Cursors.Hand,
                ToolTip = bild.Beschreibung,
                Tag = bild
            };

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = bild.AsImage;
            image.Width = 50;
            image.Height = 50;

            border.Child = image;

            return border;
        }

        /// <summary>
        /// Works on the picture in the preview's Tag, never on sender, so other methods call it
        /// with null arguments to undo the zoom. Pictures with ShowInWindow go to the single shared
        /// window; all others toggle the zoom.
        /// </summary>
        private void OnBildVorschauMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BildInfo bild = this.containerBildVorschau.Tag as BildInfo;

            if (bild != null)
            {
                if (bild.ShowInWindow)
                {
                    if (this.VorschauWindow != null)
                    {
                        this.VorschauWindow.SetVorschauBild(bild);
                    }
                    else
                    {
                        this.VorschauWindow = new WindowBilderVorschau(this);
                        this.VorschauWindow.DataContext = this.Frage;
                        this.VorschauWindow.SetVorschauBild(bild);
                        this.VorschauWindow.Show();
                        // Clearing the field on close makes the next click open a fresh window.
                        this.VorschauWindow.Closed += (object se, EventArgs ec) => this.VorschauWindow = null;
                    }
                }
                else
                {
                    if (this.PictureTransformed)
                    {
                        // Shrinking starts from the current X scale (M11), so a click in the
                        // middle of growing reverses from there: at 1.6 it animates 1.6 to 1 in
                        // 0.25 s, while growing always runs 1 to 2.2 in 0.42 s.
                        this.BildAnimator.From = this.BildTransformator.Value.M11;
                        this.BildAnimator.To = 1d;
                        this.BildAnimator.Duration = TimeSpan.FromSeconds(0.25);
                    }
                    else
                    {
                        this.BildAnimator.From = 1d;
                        this.BildAnimator.To = 2.2d;
                        this.BildAnimator.Duration = TimeSpan.FromSeconds(0.42);
                    }

                    // The same animation on both axes keeps the scaling uniform.
                    this.BildTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, this.BildAnimator);
                    this.BildTransformator.BeginAnimation(ScaleTransform.ScaleYProperty, this.BildAnimator);

                    // The flag flips when the animation starts, not when it ends.
                    this.PictureTransformed = !this.PictureTransformed;
                }
            }
        }

        /// <summary>
        /// The rollover runs on a background thread, which waits 70 ms and then calls back onto the
        /// UI thread, where the IsMouseOver check ignores a pointer that only passed over the
        /// thumbnail.
        /// </summary>
        private void OnNailBildMouseEnter(object sender, MouseEventArgs e)
        {
            new Action<object>(this.StartRollOverEffect).BeginInvoke(sender, null, this);
        }

        private void StartRollOverEffect(object sender)
        {
            if (this.Dispatcher.CheckAccess())
            {
                Border senderBorder = sender as Border;

                if (senderBorder != null && senderBorder.IsMouseOver)
                {
                    BildInfo bild = senderBorder.Tag as BildInfo;

                    // The zoom is undone before the Tag changes: the handler still reads the
                    // enlarged old picture and shrinks it, whereas after the swap it would open
                    // the window and leave the preview scaled.
                    if (bild.ShowInWindow && this.PictureTransformed)
                    {
                        this.OnBildVorschauMouseLeftButtonDown(this, null);
                    }

                    this.SetVorschauBildInhalt(bild);
                }
            }
            else
            {
                Thread.Sleep(70);
                this.Dispatcher.Invoke(new Action<object>(this.StartRollOverEffect), sender);
            }
        }

        /// <summary>
        /// Undoes the zoom and does nothing when the preview is not enlarged.
        /// </summary>
        public void ResizePictureBackToCommonSize()
        {
            if (this.PictureTransformed)
            {
                this.OnBildVorschauMouseLeftButtonDown(this, null);
            }
        }

        private bool IsPruefungsMode
        {
            get
            {
                // Exam mode is recognised only by the hidden header; there is no separate flag.
                return this.frageHeader.Visibility != Visibility.Visible;
            }
        }

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            // The size changes by one per click and stays between 9 and 50. Outside exam mode it
            // is saved, so changes made during an exam are not kept.
            if (this.rtbFrageVorschauText.FontSize < 50)
            {
                this.rtbFrageVorschauText.FontSize++;
                if (this.IsPruefungsMode == false)
                {
                    this.SetCurrentFontToUserSettings();
                }
                this.ResetFontAndReloadText();
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            if (this.rtbFrageVorschauText.FontSize > 9)
            {
                this.rtbFrageVorschauText.FontSize--;
                if (this.IsPruefungsMode == false)
                {
                    this.SetCurrentFontToUserSettings();
                }
                this.ResetFontAndReloadText();
            }
        }

        private void ResetFontAndReloadText()
        {
            // The cached font is dropped first so the next document picks up the new size. Only
            // text that RtfHelper reports as containing HTML tags is rebuilt now.
            this.currentFont = null;
            if (RtfHelper.IsTextWithHtmlTags(this.Frage.AufgabenStellungText))
            {
                this.rtbFrageVorschauText.Document = RtfHelper.AsDokumentForRtb(this.Frage.AufgabenStellungText, this.GetCurrentFont());
            }
        }

        /// <summary>
        /// Saves the current font under the key LoadUserSettings reads, in the older Font format;
        /// any error is ignored.
        /// </summary>
        private void SetCurrentFontToUserSettings()
        {
            try
            {
                DorteTia.Benutzer.Benutzerdaten userData = Benutzerverwaltung.Instance.Benutzerdaten;
                WpfFont font = new WpfFont(this.rtbFrageVorschauText);
                userData.SaveDaten("SETTING_TypefaceForFragenControls", font.ToOldFormat());
            }
            catch
            {
                //Sonstige Fehler, z.B kein Speicherplatz, beim Fehler bei der Serialisierung ignorieren!
            }
        }

        private void containerBildVorschau_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (this.containerMainAnhang.Visibility == Visibility.Visible)
                {
                    // The preview may take 40 % of the question border's width when thumbnails are
                    // shown, otherwise 45 %; for a 1000 px border that is 400 or 450 px.
                    this.containerBildVorschau.MaxWidth = this.frageBorder.RenderSize.Width * 0.4;
                }
                else
                {
                    this.containerBildVorschau.MaxWidth = this.frageBorder.RenderSize.Width * 0.45;
                }
            }
            catch { }
        }

        private void containerMainAnhang_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.containerMainAnhang.Visibility == Visibility.Visible)
            {
                // Whenever the thumbnails are taller than the visible area (ScrollableHeight > 0),
                // the strip's minimum width grows from 60 to 76.
                if (this.containerMainAnhang.ScrollableHeight > 0)
                {
                    this.containerMainAnhang.MinWidth = 76;
                }
                else
                {
                    this.containerMainAnhang.MinWidth = 60;
                }
            }
        }
    }
}
