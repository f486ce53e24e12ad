/*
 * Shows one answer of a choice question as a tick mark plus rich text, and changes its look and
 * behaviour with the question's control mode. The host passes an AntwortVorschlag to
 * SetNewAntwortVorschlag, which binds it, loads the text, restores the user's tick and applies the
 * current mode; SetToMode is called again on each later mode change. Ticks go through the
 * IsChecked dependency property, whose change callback shows the check image and raises
 * CheckedEvent. Enter either advances the question's mode or asks the host, through
 * JumpToNextQuestionRequired, to move on.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Dortetia.Common.Fragen;
using Dortetia.Common.Generics;
using Dortetia.Common.Helper;
using DorteTia.Benutzer;

namespace Dortetia.FragenControls.FragenControls.Interne
{
    /// <summary>
    /// One text answer of a choice question: the tick box and the answer text. The twin of
    /// AnkreuzBildAntwortControl without the picture.
    /// </summary>
    public partial class AnkreuzAntwortControl : UserControl
    {
        /// <summary>
        /// Copied from the suggestion when it is set; SetToMode styles the answer from it.
        /// </summary>
        private bool IsValidAnswer { get; set; }
        /// <summary>
        /// The suggestion last passed in; null until then, which Grid_KeyDown checks before using
        /// it.
        /// </summary>
        public AntwortVorschlag CurrentVorschlag { get; private set; }

        /// <summary>
        /// Raised on every IsChecked change, including those caused by loading a suggestion and by
        /// the solution mode.
        /// </summary>
        public event Action<AnkreuzAntwortControl> CheckedEvent;
        public event Action<IFrageBase> JumpToNextQuestionRequired;

        /// <summary>
        /// Registered under the name IsChecked, which the CLR property below wraps; the callback
        /// runs only when the value actually changes, not for the default false.
        /// </summary>
        public static readonly DependencyProperty CheckProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(AnkreuzAntwortControl), new PropertyMetadata(false, OnIsCheckedPropertyChanged));

        public AnkreuzAntwortControl()
        {
            InitializeComponent();

            // The user's stored font, if any, is applied as each control is created.
            Font font = Benutzerverwaltung.Instance.Benutzerdaten.GetDaten("SETTING_TypefaceForAntwortControls", default(Font));
            if (font != null)
            {
                WpfFont.SetFontTo(font, rtbAntwortText);
                // The stored size is kept within the range the +/- buttons allow.
                rtbAntwortText.FontSize = Math.Max(9, Math.Min(40, rtbAntwortText.FontSize));
            }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(CheckProperty); }
            set { SetValue(CheckProperty, value); }
        }

        private static void OnIsCheckedPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var control = source as AnkreuzAntwortControl;
            // Hidden rather than Collapsed, so the tick image keeps its space and the layout does
            // not shift.
            control.imgCheck.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
            if (control.CheckedEvent != null)
            {
                control.CheckedEvent(control);
            }
        }

        public WpfFont GetCurrentFont()
        {
            return new WpfFont(rtbAntwortText);
        }

        public void SetNewAntwortVorschlag(AntwortVorschlag current)
        {
            // Order matters: IsValidAnswer must be copied before SetToMode reads it, and IsChecked
            // is restored first so the result modes compare the user's own tick.
            CurrentVorschlag = current;
            DataContext = current;
            IsValidAnswer = current.IsValidAnswer;
            // The document is rebuilt with the font currently on the text box, so a size changed
            // with the +/- buttons carries over to the next answer.
            rtbAntwortText.Document = RtfHelper.AsDokumentForRtb(current.AnswerText, GetCurrentFont());
            IsChecked = current.UserAnswer;
            SetToMode(current.Kontext.CurrentControlMode);
        }

        /// <summary>
        /// The same modes as AnkreuzBildAntwortControl: Frage and AbfrageAnkreuzeMultiple show
        /// the open answer (ticking only in the latter), Loesung shows the correct ticks, the
        /// result modes mark each answer right or wrong and put a smiley on the ticked ones.
        /// </summary>
        public void SetToMode(eFragenControlMode mode)
        {
            switch (mode)
            {
                case eFragenControlMode.Frage:
                case eFragenControlMode.AbfrageAnkreuzeMultiple:
                    btnChecker.IsEnabled = mode == eFragenControlMode.AbfrageAnkreuzeMultiple;
                    imgSmiley.Visibility = Visibility.Hidden;
                    borderAntwort.Style = Resources["borderAntwortStyle_Unklar"] as Style;
                    rtbAntwortText.Style = Resources["rtbAntwortTextStyle"] as Style;
                    rtbAntwortText.FontWeight = FontWeights.Normal;
                    break;
                case eFragenControlMode.Loesung:
                    btnChecker.IsEnabled = false;
                    imgSmiley.Visibility = Visibility.Hidden;
                    // In the solution mode the tick is overwritten with the correct value, which
                    // raises CheckedEvent just as a user tick does.
                    IsChecked = IsValidAnswer;
                    SetResultStyle();
                    break;
                case eFragenControlMode.AbfrageAnkreuzeResult:
                case eFragenControlMode.AbfrageResult:
                    btnChecker.IsEnabled = false;
                    // The smiley shows whether the tick matches the correct answer, but it is
                    // visible only on ticked answers; e.g. ticked and valid gives the OK image,
                    // ticked and invalid the Falsch image, unticked shows none.
                    imgSmiley.Source = Resources[IsChecked == IsValidAnswer ? "ImgSmileyOK" : "ImgSmileyFalsch"] as BitmapImage;
                    imgSmiley.Visibility = IsChecked ? Visibility.Visible : Visibility.Hidden;
                    SetResultStyle();
                    break;
            }
        }

        private void SetResultStyle()
        {
            // Correct answers get the OK styles in bold and all others the wrong-answer styles,
            // whatever the user ticked.
            borderAntwort.Style = Resources[IsValidAnswer ? "borderAntwortStyle_OK" : "borderAntwortFreiTextStyle_Falsch"] as Style;
            rtbAntwortText.Style = Resources[IsValidAnswer ? "rtbAntwortTextStyle_OK" : "rtbAntwortTextStyle_Falsch"] as Style;
            rtbAntwortText.FontWeight = IsValidAnswer ? FontWeights.Bold : FontWeights.Normal;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks toggle the tick only while ticking is enabled; focus moves to the grid either
            // way so that key presses reach it.
            if (btnChecker.IsEnabled)
            {
                IsChecked = !IsChecked;
            }
            ankreuzGrid.Focus();
        }

        /// <summary>
        /// Enter moves through the question flow as in AnkreuzBildAntwortControl.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || CurrentVorschlag == null)
            {
                return;
            }
            // The question's own mode decides the step: Frage goes to Loesung, multiple choice
            // goes to its result when IsDatenVorhanden and otherwise on to the next question, and
            // result or solution move on; other modes ignore Enter.
            IFrageBase frage = CurrentVorschlag.Kontext;
            switch (frage.CurrentControlMode)
            {
                case eFragenControlMode.AbfrageAnkreuzeMultiple:
                    if (frage.IsDatenVorhanden)
                        frage.SetControlMode(eFragenControlMode.AbfrageAnkreuzeResult);
                    else
                        WishJumpToNextQuestion();
                    break;
                case eFragenControlMode.Frage:
                    frage.SetControlMode(eFragenControlMode.Loesung);
                    break;
                case eFragenControlMode.AbfrageAnkreuzeResult:
                case eFragenControlMode.Loesung:
                    WishJumpToNextQuestion();
                    break;
            }
        }

        private void WishJumpToNextQuestion()
        {
            // Nothing happens when no handler is attached.
            if (JumpToNextQuestionRequired != null)
            {
                JumpToNextQuestionRequired(CurrentVorschlag.Kontext);
            }
        }

        public void MakeFontBigger()
        {
            // The size moves in steps of 1 between 9 and 40, the same bounds the constructor
            // clamps the stored font to.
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
    }
}
