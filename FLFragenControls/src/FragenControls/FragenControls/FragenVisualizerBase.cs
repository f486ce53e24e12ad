/*
 * Shows a question and the answer area that fits its runtime type, in WPF. The constructor checks
 * once whether vocabulary mode is on. It then builds either one vocabulary control, or a free-text
 * control plus lists of text and image choice controls. AnkreuzBereich, MyMainGrid and
 * FrageAnzeige are only read here, so they must be set, and PrepareControlsAndBinding called,
 * before a question becomes the DataContext. Each DataContext change to a question rebuilds
 * AnkreuzBereich, and two-way bindings write the user's answer back into that question. Events
 * from the child controls are passed on as this control's own events, carrying the question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Dortetia.Controls.FragenControls.Interne;
using Dortetia.FragenControls.FragenControls.Interne;
using Dortetia.FragenControls.FragenData;
using Dortetia.Common.Fragen;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using FLBenutzer = DorteTia.Benutzer;
using FLDatenbank = DorteTia.Datenbank;
namespace Dortetia.FragenControls.FragenControls
{
    public class FragenVisualizerBase : UserControl
    {
        #region attributes
        /// <summary>
        /// Fixed at construction: decides which answer controls exist for this instance's whole
        /// lifetime.
        /// </summary>
        private readonly bool IsVokabelModus;
        /// <summary>
        /// Text choice controls reused across questions; the list starts at four and grows when a
        /// question has more suggestions.
        /// </summary>
        private readonly List<AnkreuzAntwortControl> ankreuzControls;
        /// <summary>
        /// Image choice controls; only four are ever made, one per column.
        /// </summary>
        private readonly List<AnkreuzBildAntwortControl> ankreuzBildControls;
        /// <summary>
        /// Null in vocabulary mode, as are both choice lists; only vokabelControl is built then.
        /// </summary>
        protected readonly FreitextAntwortControl freitextControl;
        private readonly VokabelAntwortControl vokabelControl;
        /// <summary>
        /// Host grid for the answer controls; cleared and refilled on every question change.
        /// </summary>
        protected Grid AnkreuzBereich;
        public AnzeigeFrage FrageAnzeige;
        /// <summary>
        /// Optional: when null, the splitter logic just skips resizing its first row.
        /// </summary>
        protected Grid MyMainGrid;
        #endregion

        #region events
        public event Action<eFragenControlMode> ControlModeChangedEvent;
        public event Action<IFrageBase> AnkreuzControlChecked;
        public event Action<IFrageBase> TextEingabeChanged;
        /// <summary>
        /// Raised when a child control asks to move on, passing the current question.
        /// </summary>
        public event Action<IFrageBase> JumpToNextQuestionWished;
        #endregion

        #region constructors
        public FragenVisualizerBase()
        {
            // Registered before anything else, so any DataContext set later rebuilds the display.
            DataContextChanged += OnDataContextChanged;

            // Read from the database singleton once; later changes to the setting do not affect an
            // existing instance.
            IsVokabelModus = FLDatenbank::Datenbankverwaltung.GetInstance().IsVokabelEnabled;
            if (IsVokabelModus)
            {
                vokabelControl = new VokabelAntwortControl();
                // Returning early leaves the free-text control and both lists unset.
                return;
            }

            freitextControl = new FreitextAntwortControl();
            ankreuzControls = new List<AnkreuzAntwortControl>(4);
            ankreuzBildControls = new List<AnkreuzBildAntwortControl>(4);
        }
        #endregion

        #region Control creation
        /// <summary>
        /// Must run once before the first question is shown, since BereiteAufgabenArtVor indexes
        /// into the lists this fills.
        /// </summary>
        protected void PrepareControlsAndBinding()
        {
            if (!IsVokabelModus)
            {
                // Four of each kind are made up front; image choices never get more, while text
                // choices can grow later.
                for (int i = 0; i < 4; i++)
                {
                    CreateAnkreuzAntwortControl();
                    CreateBilderAnkreuzAntwortControl(i);
                }

                // The binding has no source, so it resolves against the box's DataContext;
                // BereiteAufgabenArtVor sets that to the question. With
                // UpdateSourceTrigger.PropertyChanged, every keystroke is written to UserAntwort.
                Binding freitextBinding = new Binding();
                freitextBinding.Path = new PropertyPath("UserAntwort", new object[0]);
                freitextBinding.Mode = BindingMode.TwoWay;
                freitextBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                freitextControl.UserAntwortBox.SetBinding(TextBox.TextProperty, freitextBinding);
                // Listeners hear of free-text changes only when focus leaves the box, even though
                // the bound value updates on each keystroke.
                freitextControl.UserTextEingabeLostFocusEvent += FreiTextMaybeHasChanged;
                return;
            }

            Binding vokabelBinding = new Binding();
            vokabelBinding.Path = new PropertyPath("UserAntwort", new object[0]);
            vokabelBinding.Mode = BindingMode.TwoWay;
            vokabelBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            vokabelControl.UserAntwortBox.SetBinding(TextBox.TextProperty, vokabelBinding);
            // Vocabulary mode reports text changes through its own event, and can also ask to jump
            // to the next word.
            vokabelControl.UserTextEingabeHasChanged += FreiTextMaybeHasChanged;
            vokabelControl.JumpToNextVokabelRequired += OnJumpToNextQuestionRequired;
        }

        /// <summary>
        /// Builds one text choice control bound two-way to UserAnswer in its DataContext, and
        /// appends it to ankreuzControls. Used both for the first four and for extra controls added
        /// later.
        /// </summary>
        private void CreateAnkreuzAntwortControl()
        {
            AnkreuzAntwortControl control = new AnkreuzAntwortControl();
            // This 3-unit bottom margin is replaced by 7 when the control is placed in a row.
            control.Margin = new Thickness(0, 0, 0, 3);

            Binding b = new Binding();
            b.Path = new PropertyPath("UserAnswer", new object[0]);
            b.Mode = BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            control.SetBinding(AnkreuzAntwortControl.CheckProperty, b);

            control.CheckedEvent += OnAnkreuzControlChecked;
            control.JumpToNextQuestionRequired += OnJumpToNextQuestionRequired;
            ankreuzControls.Add(control);
        }

        /// <summary>
        /// Image variant: the order number is stored as TransformationOrder on the control. A click
        /// raises it above its siblings.
        /// </summary>
        private void CreateBilderAnkreuzAntwortControl(int orderNumber)
        {
            AnkreuzBildAntwortControl control = new AnkreuzBildAntwortControl();
            control.Margin = new Thickness(0, 0, 0, 3);
            control.TransformationOrder = orderNumber;
            // Preview event, so the z-order changes before the control handles the click itself.
            control.PreviewMouseLeftButtonDown += OnBilderAnkreuzControl_ChangeZIndex;

            Binding b = new Binding();
            b.Path = new PropertyPath("UserAnswer", new object[0]);
            b.Mode = BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            control.SetBinding(AnkreuzBildAntwortControl.CheckProperty, b);

            control.CheckedEvent += OnBildAnkreuzControlChecked;
            control.JumpToNextQuestionRequired += OnJumpToNextQuestionRequired;
            ankreuzBildControls.Add(control);
        }
        #endregion

        #region additional methods
        /// <summary>
        /// Bereitet die Anzeigematrix vor und bringt entsprechend der Datenobjektklasse die jeweiligen Elemente im Sichtbereich des Nutzers an.
        /// </summary>
        private void BereiteAufgabenArtVor(IFrageBase datenObjekt)
        {
            // Rows, columns and children are all cleared, so nothing from the previous question
            // remains before the new layout is built.
            AnkreuzBereich.Children.Clear();
            AnkreuzBereich.RowDefinitions.Clear();
            AnkreuzBereich.ColumnDefinitions.Clear();

            // Buttons are switched on for every question and only switched off again in the image
            // branch.
            SwitchPlusMinusButtonsOfAntwortControl(true);
            if (datenObjekt is FrageMultipleChoice) //Ankreuzaufgabe
            {
                FrageMultipleChoice datenObjektMultipleChoice = datenObjekt as FrageMultipleChoice;

                if (!(datenObjektMultipleChoice.IsBilderAnkreuzAufgabe))
                {
                    // Only text choices can grow; the image branch uses the four existing controls
                    // by index.
                    ExtendAnkreuzfelderWennNoetig(datenObjektMultipleChoice);

                    #region only for display
                    int row = 0;
                    foreach (AntwortVorschlag antwort in datenObjektMultipleChoice.AntwortVorschlagsListe)
                    {
                        RowDefinition rowDef = new RowDefinition();
                        // One row per suggestion, capped at 70 units. Example: 3 suggestions give
                        // rows 0 to 2, and the fourth control stays out of the grid.
                        rowDef.MaxHeight = 70;
                        AnkreuzBereich.RowDefinitions.Add(rowDef);
                        ankreuzControls[row].SetNewAntwortVorschlag(antwort);
                        ankreuzControls[row].Margin = new Thickness(0, 0, 0, 7);
                        AnkreuzBereich.Children.Add(ankreuzControls[row]);
                        Grid.SetRow(ankreuzControls[row], row);
                        row++;
                    }
                    #endregion
                }
                else
                {
                    // Image suggestions are laid out side by side, one column each, instead of
                    // stacked.
                    int column = 0;

                    foreach (AntwortVorschlag antwort in datenObjektMultipleChoice.AntwortVorschlagsListe)
                    {
                        AnkreuzBildAntwortControl bildControl = ankreuzBildControls[column];
                        ColumnDefinition columnDef = new ColumnDefinition();
                        AnkreuzBereich.ColumnDefinitions.Add(columnDef);
                        bildControl.SetNewAntwortVorschlag(antwort);
                        bildControl.Margin = new Thickness(0, 0, 0, 0);
                        AnkreuzBereich.Children.Add(bildControl);
                        Grid.SetColumn(bildControl, column);
                        column++;
                    }
                    // Font buttons are turned off for image questions, whose controls
                    // SetFontToAntwortControls does not resize.
                    SwitchPlusMinusButtonsOfAntwortControl(false);
                }

                // Both kinds of multiple choice can show extra splitter text below the answers.
                SetSplitterTextIfNecessary(datenObjekt);
            }
            else if (datenObjekt is FrageFreitext)
            {
                // The free-text control gets the question as DataContext explicitly, which is what
                // its UserAntwort binding reads.
                freitextControl.DataContext = datenObjekt;
                freitextControl.SetToMode(datenObjekt.CurrentControlMode);
                AnkreuzBereich.Children.Add(freitextControl);
            }
            else if (datenObjekt is FrageVokabel)
            {
                vokabelControl.DataContext = datenObjekt;
                vokabelControl.SetToMode(datenObjekt.CurrentControlMode);
                AnkreuzBereich.Children.Add(vokabelControl);
            }
        }

        private void ExtendAnkreuzfelderWennNoetig(FrageMultipleChoice frage)
        {
            // The text list only grows, never shrinks. Up to four suggestions fit the controls
            // made in PrepareControlsAndBinding. Example: 6 suggestions and 4 controls create 2
            // more, which get the same binding and events.
            if (frage.AntwortVorschlagsListe.Count > 4 && ankreuzControls.Count < frage.AntwortVorschlagsListe.Count)
            {
                int fehlend = frage.AntwortVorschlagsListe.Count - ankreuzControls.Count;
                for (int i = 0; i < fehlend; i++)
                {
                    CreateAnkreuzAntwortControl();
                }
            }
        }

        /// <summary>
        /// Bei einem zusätzlichen Textsplitter, muss der eigentliche Antworteingabebereich entsprechend klein gemacht werden, da in diesem Fall im unteren Antwortbereich der Text des Splitters angezeigt wird.
        /// </summary>
        /// <param name="datenObjekt">Das Frageobjekt</param>
        private void SetSplitterTextIfNecessary(IFrageBase datenObjekt)
        {
            // Needs FrageAnzeige and, when it adds the text box, at least one text choice control,
            // because their fonts are copied below.
            if (!string.IsNullOrEmpty(datenObjekt.SplittedText))
            {
                if (MyMainGrid != null)
                {
                    // Row 0 shrinks from 1 star to 0.8 star, leaving more room to the other
                    // star-sized rows of the main grid.
                    MyMainGrid.RowDefinitions[0].Height = new GridLength(0.8, GridUnitType.Star);
                 }
                // An Auto row below the answers holds the splitter text at its own height.
                RowDefinition rowDef = new RowDefinition();
                rowDef.Height = new GridLength(0, GridUnitType.Auto);
                AnkreuzBereich.RowDefinitions.Add(rowDef);

                RichTextBox textBox = new RichTextBox();
                textBox.AppendText(datenObjekt.SplittedText);
                textBox.Style = Resources["rtbFrageVorschauTextStyle"] as Style;
                textBox.Padding = new Thickness(10, 0, 0, 2);
                textBox.VerticalAlignment = VerticalAlignment.Top;
                AnkreuzBereich.Children.Add(textBox);
   
                this.FrageAnzeige.GetCurrentFont().SetFontTo(textBox);
                // Typeface comes from the question display, size from the first text choice
                // control, so the splitter matches the answers after font changes.
                textBox.FontSize = this.ankreuzControls[0].GetCurrentFont().FontSize;
                // The row index is the control count, not the row count; WPF puts a child whose
                // index is past the last row into the last row, which is the Auto row just added.
                // Example: 3 suggestions and 4 controls give rows 0 to 3, and index 4 lands in row
                // 3.
                Grid.SetRow(textBox, ankreuzControls.Count);
            }
            else
            {
                if (MyMainGrid != null)
                {
                    MyMainGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                }
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// The clicked image goes to z-index 99 and stays enlarged. Every other image drops to 2
        /// and is shrunk back, so at most one image stays enlarged.
        /// </summary>
        private void OnBilderAnkreuzControl_ChangeZIndex(object sender, MouseButtonEventArgs e)
        {
            foreach (AnkreuzBildAntwortControl bildControl in ankreuzBildControls)
            {
                if (bildControl == sender)
                {
                    Panel.SetZIndex(bildControl, 99);
                }
                else
                {
                    Panel.SetZIndex(bildControl, 2);
                    bildControl.ResizePictureBackToCommonSize();
                }
            }
        }

        /// <summary>
        /// The question comes from the suggestion's Kontext, not from this control's DataContext.
        /// </summary>
        protected virtual void OnAnkreuzControlChecked(AnkreuzAntwortControl control)
        {
            IFrageBase frage = control.CurrentVorschlag.Kontext;
            if (AnkreuzControlChecked != null)
            {
                AnkreuzControlChecked(frage);
            }
        }

        /// <summary>
        /// Image choices raise the same AnkreuzControlChecked event as text choices, so listeners
        /// cannot tell the two apart.
        /// </summary>
        protected virtual void OnBildAnkreuzControlChecked(AnkreuzBildAntwortControl control)
        {
            IFrageBase frage = control.CurrentVorschlag.Kontext;
            if (AnkreuzControlChecked != null)
            {
                AnkreuzControlChecked(frage);
            }
        }

        private void OnJumpToNextQuestionRequired(IFrageBase frage)
        {
            if (JumpToNextQuestionWished != null)
            {
                JumpToNextQuestionWished(frage);
            }
        }

        protected virtual void FreiTextMaybeHasChanged(IFrageBase frage)
        {
            if (TextEingabeChanged != null)
            {
                TextEingabeChanged(frage);
            }
        }

        /// <summary>
        /// A null DataContext, or one that is not an IFrageBase, leaves the current display
        /// unchanged.
        /// </summary>
        protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IFrageBase frage = e.NewValue as IFrageBase;

            if (frage != null)
            {
                FrageAnzeige.DataContext = frage;
                BereiteAufgabenArtVor(frage);
            }
        }

        /// <summary>
        /// Not called in this class; subclasses use it to raise ControlModeChangedEvent.
        /// </summary>
        protected virtual void OnControlModeChangedEvent(eFragenControlMode mode)
        {
            if (ControlModeChangedEvent != null)
            {
                ControlModeChangedEvent(mode);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Applies the mode to every answer control of the active kind. In vocabulary mode only the
        /// vocabulary control is affected.
        /// </summary>
        public void SetToMode(eFragenControlMode mode)
        {
            if (IsVokabelModus)
            {
                vokabelControl.SetToMode(mode);
                return;
            }

            // The empty catch swallows any exception, so controls after a failing one keep their
            // previous mode.
            try
            {
                foreach (AnkreuzAntwortControl control in ankreuzControls)
                {
                    control.SetToMode(mode);
                }
                foreach (AnkreuzBildAntwortControl bildControl in ankreuzBildControls)
                {
                    bildControl.SetToMode(mode);
                }
                freitextControl.SetToMode(mode);
            }
            catch { }
        }

        /// <summary>
        /// Shrinks the answer picture, then puts the free-text control above the question display.
        /// </summary>
        public void ResizeAntwortPicBackToCommonSize()
        {
            this.freitextControl.ResizeAntwortPictureBackToCommonSize();

            this.ChangeZindexForFreitextControl(this, null);
        }

        public void ResizeFragePicBackToCommonSize()
        {
            this.FrageAnzeige.ResizePictureBackToCommonSize();

            // After shrinking the question picture, the question display goes back on top of the
            // free-text control.
            this.ChangeZindexForFrageAnzeige(this, null);
        }

        /// <summary>
        /// Durch manuelles Zoomen der Fragebilder stehen diese im Vordergrund. Deshalb muss der Vordergrund wieder reseted werden.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ChangeZindexForFrageAnzeige(object sender, MouseButtonEventArgs e)
        {
            // Values 99 and 2 match those used for the image choices: 99 is the front layer and 2
            // the normal one.
            Panel.SetZIndex(this.freitextControl, 2);
            Panel.SetZIndex(this.FrageAnzeige, 99);
        }

        protected virtual void ChangeZindexForFreitextControl(object sender, MouseButtonEventArgs e)
        {
            Panel.SetZIndex(this.freitextControl, 99);
            Panel.SetZIndex(this.FrageAnzeige, 2);
        }
        #endregion

        /// <summary>
        /// Empty hook; subclasses override it to show or hide their font size buttons.
        /// </summary>
        protected virtual void SwitchPlusMinusButtonsOfAntwortControl(bool on) { }

        #region Font manipulation
        protected void btnPlus_Click(object sender, MouseButtonEventArgs e)
        {
            SetFontToAntwortControls(true);
        }

        protected void btnMinus_Click(object sender, MouseButtonEventArgs e)
        {
            SetFontToAntwortControls(false);
        }

        /// <summary>
        /// Grows or shrinks the text choice controls and the free-text control one step each; image
        /// choices are not touched.
        /// </summary>
        private void SetFontToAntwortControls(bool bigger)
        {
            if (IsVokabelModus)
            {
                return;
            }

            if (bigger)
            {
                try
                {
                    // Includes every text choice control, not just the ones in the grid, so all of
                    // them share one font size.
                    foreach (AnkreuzAntwortControl control in this.ankreuzControls)
                    {
                        control.MakeFontBigger();
                    }
                    this.freitextControl.MakeFontBigger();
                }
                catch { }
            }
            else
            {
                try
                {
                    foreach (AnkreuzAntwortControl control in this.ankreuzControls)
                    {
                        control.MakeFontSmaller();
                    }
                    this.freitextControl.MakeFontSmaller();
                }
                catch { }
            }
        }
        #endregion

        public void SaveUserSettings()
        {
            FLBenutzer::Benutzerdaten user = FLBenutzer::Benutzerverwaltung.Instance.Benutzerdaten;

            // All text controls are resized together, so the first one's font stands for all of
            // them. In vocabulary mode there are none.
            if (!IsVokabelModus && this.ankreuzControls.Count > 0)
            {
                // Stored as a single user setting in the form that ToOldFormat produces.
                user.SaveDaten("SETTING_TypefaceForAntwortControls", this.ankreuzControls[0].GetCurrentFont().ToOldFormat());
            }
        }
    }
}
