/*
 * A WPF user control shows one answer suggestion as rich text, with an optional picture and a
 * check mark, and lets the user tick it and review the result. SetNewAntwortVorschlag loads a
 * suggestion, sets the check state and mode, and loads the picture. The IsChecked dependency
 * property drives the check image and raises CheckedEvent. SetToMode restyles the control for the
 * question's current mode, and the Enter key moves that mode forward or asks for the next
 * question. Clicking the picture either scales it up and back with an animation, hiding the tick
 * grid while it is enlarged, or shows it in a preview window that is reused until it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Common.Generics;
using Dortetia.Common.Helper;
using Dortetia.Controls.FragenControls.Interne;
using DorteTia.Benutzer;

namespace Dortetia.FragenControls.FragenControls.Interne
{
    public partial class AnkreuzBildAntwortControl : UserControl
    {
        /// <summary>
        /// One animation drives both the X and Y scale in both directions. From, To and Duration
        /// are rewritten before each start, and Completed brings the tick grid back after a shrink.
        /// </summary>
        private readonly DoubleAnimation BildAnimator;
        private readonly ScaleTransform BildTransformator;
        /// <summary>
        /// True from the start of an enlarging animation until the next toggle starts shrinking. It
        /// flips when the click happens, not when the animation completes.
        /// </summary>
        private bool PictureTransformed;
        /// <summary>
        /// At most one preview window per control at a time. Closed resets this to null, so the
        /// next click builds a new one.
        /// </summary>
        private WindowBilderVorschau VorschauWindow;

        #region Public Properties
        /// <summary>
        /// Copied from the suggestion. The solution and result modes use it for styling and to
        /// compare against the user's tick.
        /// </summary>
        private bool IsValidAnswer { get; set; }
        public AntwortVorschlag CurrentVorschlag { get; set; }

        public event Action<AnkreuzBildAntwortControl> CheckedEvent;
        public event Action<IFrageBase> JumpToNextQuestionRequired;
        #endregion
        #region Dependency properties
        /// <summary>
        /// Registered under the same name as the CLR wrapper IsChecked, with a default of false.
        /// WPF calls the change callback only when the value really changes, so setting the same
        /// value raises no CheckedEvent.
        /// </summary>
        public static readonly DependencyProperty CheckProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(AnkreuzBildAntwortControl), new PropertyMetadata(false, OnIsCheckedPropertyChanged));
        #endregion

        public AnkreuzBildAntwortControl()
        {
            InitializeComponent();

            // In the designer the constructor returns before the animation and transform exist, so
            // only the XAML content is shown.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            Modus = VisualizerModus.Abfrage;
            BildAnimator = new DoubleAnimation();
            BildAnimator.DecelerationRatio = .3;
            BildAnimator.Completed += BildAnimator_Completed;
            BildTransformator = new ScaleTransform();
            // A start centre near the top-left corner, used until Loaded or SizeChanged computes
            // the real one.
            BildTransformator.CenterX = 2;
            BildTransformator.CenterY = 2;
            containerBildVorschau.RenderTransform = BildTransformator;
            // The tick grid draws above the picture, which is why the enlarge toggle hides the
            // grid while the picture is large.
            containerBildVorschau.SetValue(Panel.ZIndexProperty, 98);
            ankreuzGrid.SetValue(Panel.ZIndexProperty, 99);
            ToolTipService.SetInitialShowDelay(containerBildVorschau, 1000);
            LoadUserSettings();

            // NaN lets the control size itself to its content and layout.
            this.Width = double.NaN;
            this.Height = double.NaN;

        }

        private void LoadUserSettings()
        {
            // A null default means that without a stored setting the font from the XAML stays in
            // place.
            Font font =
                Benutzerverwaltung.Instance.Benutzerdaten.GetDaten("SETTING_TypefaceForAntwortControls", default(Font));
            if (font != null)
            {
                WpfFont.SetFontTo(font, rtbAntwortText);
            }
        }

        /// <summary>
        /// SetNewAntwortVorschlag uses this so the RTF text is rendered in the box's current font,
        /// including the user setting.
        /// </summary>
        public WpfFont GetCurrentFont()
        {
            return new WpfFont(rtbAntwortText);
        }

        public void SetNewAntwortVorschlag(AntwortVorschlag current)
        {
            // A new suggestion always starts with the picture at normal size, even when current is
            // null. This runs before the new picture replaces the Tag that the toggle reads.
            if (PictureTransformed)
            {
                OnBildVorschauMouseLeftButtonDown(this, null);
            }

            // A null suggestion leaves the previous text, tick, mode and picture as they were.
            if (current != null)
            {
                CurrentVorschlag = current;
                DataContext = current;
                IsValidAnswer = current.IsValidAnswer;
                rtbAntwortText.Document = RtfHelper.AsDokumentForRtb(
                        current.AnswerText, GetCurrentFont());
                // Raises CheckedEvent if this differs from the previous tick.
                IsChecked = current.UserAnswer;
                // Must follow the IsValidAnswer and IsChecked assignments, because the result
                // modes compare the two.
                SetToMode(current.Kontext.CurrentControlMode);
                // Reads CurrentVorschlag, so it has to run after the assignment above.
                LoadAntwortBildIfNecessary();
            }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(CheckProperty); }
            set { SetValue(CheckProperty, value); }
        }

        private static void OnIsCheckedPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var control = source as AnkreuzBildAntwortControl;
            // Hidden, not Collapsed, keeps the check image's layout space, so the control does not
            // resize when toggled. CheckedEvent is raised for both ticking and unticking.
            if ((bool) e.NewValue)
            {
                control.imgCheck.Visibility = Visibility.Visible;
            }
            else
            {
                control.imgCheck.Visibility = Visibility.Hidden;
            }
            if (control.CheckedEvent != null)
            {
                control.CheckedEvent(control);
            }
        }

        private void BtnCheckerClicked()
        {
            IsChecked = !IsChecked;
        }

        /// <summary>
        /// The tick button is visible in every listed mode but enabled only in
        /// AbfrageAnkreuzeMultiple. A mode not listed here leaves the appearance unchanged.
        /// </summary>
        public void SetToMode(eFragenControlMode mode)
        {
            switch (mode)
            {
                case eFragenControlMode.Frage:
                    btnChecker.Visibility = Visibility.Visible;
                    btnChecker.IsEnabled = false;
                    imgSmiley.Visibility = Visibility.Hidden;
                    borderAntwort.Style = Resources["borderAntwortStyle_Unklar"] as Style;
                    rtbAntwortText.Style = Resources["rtbAntwortTextStyle"] as Style;
                    rtbAntwortText.FontWeight = FontWeights.Normal;
                    break;
                case eFragenControlMode.Loesung:
                    btnChecker.Visibility = Visibility.Visible;
                    btnChecker.IsEnabled = false;
                    imgSmiley.Source = Resources["ImgSmileyOK"] as BitmapImage;
                    // The solution view ticks exactly the valid answers, overwriting the user's
                    // choice. This raises CheckedEvent whenever it changes the tick.
                    IsChecked = IsValidAnswer;
                    borderAntwort.Style = FindResource(IsValidAnswer
                                                           ? "borderBildAntwortStyle_OK"
                                                           : "borderBildAntwortStyle_Falsch") as Style;
                    rtbAntwortText.Style = FindResource(IsValidAnswer
                                                            ? "rtbAntwortTextStyle_OK"
                                                            : "rtbAntwortTextStyle_Falsch") as Style;
                    if (IsValidAnswer)
                    {
                        rtbAntwortText.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        rtbAntwortText.FontWeight = FontWeights.Normal;
                    }
                    break;
                case eFragenControlMode.AbfrageAnkreuzeMultiple:
                    btnChecker.Visibility = Visibility.Visible;
                    btnChecker.IsEnabled = true;
                    imgSmiley.Visibility = Visibility.Hidden;
                    borderAntwort.Style = Resources["borderAntwortStyle_Unklar"] as Style;
                    rtbAntwortText.Style = Resources["rtbAntwortTextStyle"] as Style;
                    rtbAntwortText.FontWeight = FontWeights.Normal;
                    break;
                case eFragenControlMode.AbfrageAnkreuzeResult:
                case eFragenControlMode.AbfrageResult:
                    btnChecker.Visibility = Visibility.Visible;
                    btnChecker.IsEnabled = false;
					// The smiley appears only on ticked answers, and its image shows whether the
					// tick matches validity. For example, a wrong answer that was ticked shows the
					// Falsch smiley, while a valid answer left unticked shows none.
					Visibility smileyVisibility = IsChecked ? System.Windows.Visibility.Visible : Visibility.Hidden;

                    
                    if (IsChecked == IsValidAnswer)
                    {
                        imgSmiley.Source = Resources["ImgSmileyOK"] as BitmapImage;
                    }
                    else
                    {
                        imgSmiley.Source = Resources["ImgSmileyFalsch"] as BitmapImage;
                    }
              
                    imgSmiley.Visibility = smileyVisibility;

                    // Border and text style depend only on whether the answer is valid, not on the
                    // user's tick, and valid answers are bold.
                    borderAntwort.Style = FindResource(IsValidAnswer
                                                           ? "borderBildAntwortStyle_OK"
                                                           : "borderBildAntwortStyle_Falsch") as Style;
                    rtbAntwortText.Style = FindResource(IsValidAnswer
                                                            ? "rtbAntwortTextStyle_OK"
                                                            : "rtbAntwortTextStyle_Falsch") as Style;
                    if (IsValidAnswer)
                    {
                        rtbAntwortText.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        rtbAntwortText.FontWeight = FontWeights.Normal;
                    }
                    break;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the grid toggles the tick only while the button is enabled.
            // Focus then moves to the grid so that Grid_KeyDown receives Enter.
            if (btnChecker.IsEnabled)
            {
                BtnCheckerClicked();
            }
            ankreuzGrid.Focus();
        }

        /// <summary>
        /// Enter advances the question: in multiple-choice mode it shows the result if answers
        /// exist, otherwise it jumps. From the result it jumps. From the question it shows the
        /// solution, and from the solution it jumps. CurrentVorschlag is read directly, so a
        /// suggestion must have been set.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                IFrageBase currentQuestion = this.CurrentVorschlag.Kontext;
                if (currentQuestion != null)
                {
                    if (currentQuestion.CurrentControlMode == eFragenControlMode.AbfrageAnkreuzeMultiple)
                    {
                        if (currentQuestion.IsDatenVorhanden)
                        {
                            currentQuestion.SetControlMode(eFragenControlMode.AbfrageAnkreuzeResult);
                        }
                        else
                        {
                            WishJumpToNextQuestion();
                        }
                    }
                    else if (currentQuestion.CurrentControlMode == eFragenControlMode.AbfrageAnkreuzeResult)
                    {
                        WishJumpToNextQuestion();
                    }
                    else if (currentQuestion.CurrentControlMode == eFragenControlMode.Frage)
                    {
                        currentQuestion.SetControlMode(eFragenControlMode.Loesung);
                    }
                    else if (currentQuestion.CurrentControlMode == eFragenControlMode.Loesung)
                    {
                        WishJumpToNextQuestion();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        private void WishJumpToNextQuestion()
        {
            if (JumpToNextQuestionRequired != null)
            {
                JumpToNextQuestionRequired(CurrentVorschlag.Kontext);
            }
        }

        /// <summary>
        /// The bound is checked before the step of 1, so a fractional size can pass it slightly:
        /// 39.5 becomes 40.5. MakeFontSmaller works the same way with its lower bound of 9.
        /// </summary>
        public void MakeFontBigger()
        {
            if (rtbAntwortText.FontSize < 40)
            {
                rtbAntwortText.FontSize++;
            }
        }

        public void MakeFontSmaller()
        {
            if (rtbAntwortText.FontSize > 9)
            {
                rtbAntwortText.FontSize--;
            }
        }

        public VisualizerModus Modus { get; set; }
        #region Bild einblenden
        /// <summary>
        /// In query mode this moves the scale centre along the picture's width in thirds.
        /// </summary>
        public int TransformationOrder { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateScaleTransformationForAntwortBild();
        }

        private void containerBildVorschau_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScaleTransformationForAntwortBild();
        }

        /// <summary>
        /// In query mode the centre is at the bottom, 2 + width × order / 3 from the left. Example:
        /// width 300, height 200 and order 1 give a centre of (102, 198). In other modes the centre
        /// is the top-right corner. Without a picture nothing changes.
        /// </summary>
        private void UpdateScaleTransformationForAntwortBild()
        {
            if (CurrentVorschlag != null && CurrentVorschlag.AnswerPicture != null)
            {
                if (Modus == VisualizerModus.Abfrage)
                {
                    var factor = TransformationOrder/3d;
                    var movementWidth = containerBildVorschau.RenderSize.Width * factor;
                    BildTransformator.CenterX = 2 + movementWidth;
                    BildTransformator.CenterY = containerBildVorschau.RenderSize.Height - 2;
                }
                else
                {
                    BildTransformator.CenterX = containerBildVorschau.RenderSize.Width - 2;
                    BildTransformator.CenterY = 2;
                }
            }
        }

        private void LoadAntwortBildIfNecessary()
        {
            var bi = CurrentVorschlag.AnswerPicture;
            if (bi != null)
            {
                vorschauImage.Source = bi.AsImage;
                // The Tag holds the BildInfo that the click handler reads. With no picture it is
                // null, and clicks do nothing.
                containerBildVorschau.Tag = bi;
                var hatBeschreibung = !String.IsNullOrEmpty(bi.Beschreibung);
                containerBildVorschau.ToolTip = bi.Beschreibung;
                // The tooltip is enabled only when a description exists, so an empty tooltip never
                // pops up.
                ToolTipService.SetIsEnabled(containerBildVorschau, hatBeschreibung);
            }
            else
            {
                vorschauImage.Source = null;
                containerBildVorschau.Tag = null;
                containerBildVorschau.ToolTip = null;
            }
            if (VorschauWindow != null)
            {
                // An open preview window follows the new question's context.
                VorschauWindow.DataContext = CurrentVorschlag.Kontext;
            }
        }

        /// <summary>
        /// Also called from code with null event arguments, to shrink the picture back.
        /// ShowInWindow chooses between the inline zoom and the preview window.
        /// </summary>
        private void OnBildVorschauMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var bildInfo = containerBildVorschau.Tag as BildInfo;
            if (bildInfo != null)
            {
                if (bildInfo.ShowInWindow == false)
                {
                    if (PictureTransformed)
                    {
                        // M11 is the scale currently applied, so a shrink that starts in the
                        // middle of growing continues from there instead of jumping.
                        BildAnimator.From = BildTransformator.Value.M11;
                        BildAnimator.To = 1;
                        BildAnimator.Duration = TimeSpan.FromSeconds(.25);
                    }
                    else
                    {
                        BildAnimator.From = 1;
                        BildAnimator.To = 2;
                        BildAnimator.Duration = TimeSpan.FromSeconds(.42); ;
                        ankreuzGrid.Visibility = Visibility.Hidden;
                    }
                    BildTransformator.BeginAnimation(ScaleTransform.ScaleXProperty, BildAnimator);
                    BildTransformator.BeginAnimation(ScaleTransform.ScaleYProperty, BildAnimator);
                    // The flag flips right away, so a second click during growth reverses the
                    // animation.
                    PictureTransformed = !PictureTransformed;
                }
                else
                {
                    if (VorschauWindow != null)
                    {
                        // An existing window just swaps to the new picture and is not created
                        // again.
                        VorschauWindow.SetVorschauBild(bildInfo);
                    }
                    else
                    {
                        VorschauWindow = new WindowBilderVorschau(this);
                        VorschauWindow.DataContext = CurrentVorschlag.Kontext;
                        VorschauWindow.SetVorschauBild(bildInfo);
                        VorschauWindow.Show();

                        // Clearing the reference on close makes the next click create a fresh
                        // window.
                        VorschauWindow.Closed += (se, ec) => { VorschauWindow = null; };
                    }
                }
            }
        }

        private void BildAnimator_Completed(object sender, EventArgs e)
        {
            // The grid comes back only after a shrink. When a growth animation completes, the flag
            // is true and the grid stays hidden.
            if (PictureTransformed == false)
            {
                ankreuzGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only shrinks; it never enlarges a picture that is at normal size.
        /// </summary>
        public void ResizePictureBackToCommonSize()
        {
            if (PictureTransformed)
            {
                OnBildVorschauMouseLeftButtonDown(this, null);
            }
        }
  
        #endregion
    }
}
