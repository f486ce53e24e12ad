/*
 * Shows a modal, always-on-top message dialog with an optional system icon and sound, and returns
 * the DialogResult of the button pressed. Show runs PrepareBox (title, icon and sound, box size,
 * button layout) before playing the sound and calling ShowDialog; sizing must run before
 * SetButtons, which reads the form width it sets. Each button handler sets DialogResult,
 * optionally stores it through IBenutzerdaten when the check box is ticked, and closes the form.
 * Escape is routed to the Cancel handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using CommonLib.Shared;

namespace CommonLib.Generics
{
    internal partial class InternalMessageBox : Form
    {
        readonly string message;
        readonly string titel;
        readonly MessageBoxButtons button;
        readonly MessageBoxIcon icon;
        SystemSound sound;

        /// <summary>
        /// Holds the buttons in the order OK, Yes, No, Retry, Cancel; SetButtons places the enabled
        /// ones left to right in this order.
        /// </summary>
        readonly List<Button> buttonlist;

        /// <summary>
        /// Set only by the second constructor; when non-null the check box is shown and a checked
        /// box makes a button click store the result under a key built from boxName.
        /// </summary>
        readonly IBenutzerdaten benutzer;
        readonly string boxName;

        private readonly Size MIN_SIZE = new Size(200, 80);	//gibt die min. Groesse der Inhaltsflaeche an

        private readonly Size TEXT_OFFSET_DANACH = new Size(30, 40);	//gibt den Abstand des Textes in der Box an

        internal InternalMessageBox(string message, string titel, MessageBoxButtons btn, MessageBoxIcon icon)
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the button fields are null until the
            // designer code creates them.
            buttonlist = new List<Button> { dbtnOK, dbtnYes, dbtnNo, dbtnRetry, dbtnCancel };
            this.message = message;
            this.titel = titel;
           
            button = btn;
            this.icon = icon;
        }

        internal InternalMessageBox(string message, string titel, MessageBoxButtons btn, MessageBoxIcon icon, IBenutzerdaten benutzer, string boxName)
            : this(message, titel, btn, icon)
        {
            this.benutzer = benutzer;
            this.boxName = boxName;
        }

        /// <summary>
        /// Write-only; DetermineIconAndSound reads the picture back through pbIcon.Image to size
        /// the picture box.
        /// </summary>
        private System.Drawing.Image MyIcon
        {
            set
            {
                pbIcon.Image = value;
            }
        }

        #region Initialisierungen
        private void PrepareBox()
        {
            Text = titel;

            //Icon und Sound ermitteln
            DetermineIconAndSound();

            //Textgroesse und Boxgroesse ermitteln
            DetermineTextAndBoxSize();

            // Buttons anordnen
            SetButtons();
        }

        public DialogResult Show()
        {

            PrepareBox();
            PlaySound();
            return ShowDialog();

        }

        private void DetermineIconAndSound()
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    sound = System.Media.SystemSounds.Hand;
                    MyIcon = System.Drawing.SystemIcons.Hand.ToBitmap();
                    break;

                case MessageBoxIcon.Exclamation:
                    sound = System.Media.SystemSounds.Exclamation;
                    MyIcon = System.Drawing.SystemIcons.Exclamation.ToBitmap();
                    break;

                case MessageBoxIcon.Question:
                    // Question uses the Exclamation sound, not a sound of its own.
                    sound = System.Media.SystemSounds.Exclamation;
                    MyIcon = System.Drawing.SystemIcons.Question.ToBitmap();
                    break;

                case MessageBoxIcon.Asterisk:
                    sound = System.Media.SystemSounds.Asterisk;
                    MyIcon = System.Drawing.SystemIcons.Asterisk.ToBitmap();
                    break;

                default:
                    // For None or any other value no icon or sound is set, so sound stays null;
                    // PlaySound then throws inside its try, the empty catch swallows it, and
                    // nothing is heard.
                    return;
            }
            // Fits the picture box to the bitmap so the icon is not cropped or stretched.
            pbIcon.Size = new Size(pbIcon.Image.Width, pbIcon.Image.Height);
        }

        private void PlaySound()
        {
            // Any failure while playing is ignored so the dialog still opens.
            try
            {
                sound.Play();
            }
            catch { }
        }

        private void DetermineTextAndBoxSize()
        {
            labelMessage.Text = message;


            //Position und Groesse, damit Box um die Inhalte passt
            Point position = new Point(labelMessage.Location.X, labelMessage.Location.Y);

            // Example: a label at (10, 10) that is 100 wide and 20 high gives 10 + 30 + 100 = 140
            // and 10 + 40 + 20 = 70, which the checks below raise to 200 by 80.
            int minInhaltWidth = position.X + TEXT_OFFSET_DANACH.Width + labelMessage.Width;
            int minInhaltHeight = position.Y + TEXT_OFFSET_DANACH.Height + labelMessage.Height;

            //Inhaltsflaeche darf nicht zu klein sein
            if (minInhaltHeight < MIN_SIZE.Height)
            {
                minInhaltHeight = MIN_SIZE.Height;
            }

            if (minInhaltWidth < MIN_SIZE.Width)
            {
                minInhaltWidth = MIN_SIZE.Width;
            }

            panelInhalt.Height = minInhaltHeight;
            panelInhalt.Width = minInhaltWidth;

            // The form is sized to the content panel plus the button strip, so the strip sits
            // directly below the message.
            Height = panelInhalt.Height + panelButtonArea.Height;
            Width = panelInhalt.Width;

            if (benutzer != null)
            {
                checkBox.Visible = true;
                // The check box sits 28 pixels above the bottom of the content panel, and the form
                // grows by 24 to make room for it.
                checkBox.Location = new System.Drawing.Point(checkBox.Location.X, panelInhalt.Height - 28);
                Height += 24;
            }
        }

        private void SetButtons()
        {
            //Hoehe der Buttons
            int buttonAreaHeight = panelButtonArea.Height / 2 + 5;

            // Only the buttons belonging to the requested set are enabled here; the default case,
            // for example AbortRetryIgnore, enables none.
            switch (button)
            {
                //OK
                case MessageBoxButtons.OK:
                    dbtnOK.Enabled = true;
                    break;

                //OK und Abbrechen
                case MessageBoxButtons.OKCancel:
                    dbtnOK.Enabled = true;
                    dbtnCancel.Enabled = true;
                    break;

                //Ja Nein und Abbrechen
                case MessageBoxButtons.YesNoCancel:
                    dbtnCancel.Enabled = true;
                    dbtnYes.Enabled = true;
                    dbtnNo.Enabled = true;
                    break;

                //Ja und Nein
                case MessageBoxButtons.YesNo:
                    dbtnYes.Enabled = true;
                    dbtnNo.Enabled = true;
                    break;

                //Wiederholen und Abbrechen
                case MessageBoxButtons.RetryCancel:
                    dbtnRetry.Enabled = true;
                    dbtnCancel.Enabled = true;
                    break;
                default:
                    break;
            }

            //gesamte Buttonbreite berechnen
            int widthAll = 0;
            // The enabled state is the selection: only buttons enabled at this point are
            // positioned and made visible.
            List<Button> buttonsEnabled = new List<Button>();
            foreach (Button btn in buttonlist)
            {
                if (btn.Enabled)
                {
                    buttonsEnabled.Add(btn);
                    widthAll += btn.Width;
                }
            }

            //Breite der Buttons soll nicht groesser als die Inhaltsflaeche sein
            if (Width <= widthAll + TEXT_OFFSET_DANACH.Width * 2)
            {
                // Example: three buttons 75 wide give widthAll 225, so a form 285 or narrower is
                // widened to 285, leaving 30 pixels on each side.
                Width = widthAll + TEXT_OFFSET_DANACH.Width * 2;
            }

            // startcoord muss so sein, dass alle Buttons waagrecht zentriert werden (bzw.nicht abgeschnitten)
            int startCoordX = panelButtonArea.Width / 2 - widthAll / 2;

            foreach (Button btnActual in buttonsEnabled)
            {
                // Each button is centred vertically on buttonAreaHeight, and each following button
                // starts 2 pixels after the previous one ends.
                btnActual.Location = new Point(startCoordX, buttonAreaHeight - btnActual.Height / 2);
                startCoordX += btnActual.Width + 2;
                btnActual.Visible = true;
            }
        }
        #endregion

        #region MessageBoxButton.OK gedrueckt
        void dbtnOK_DesignButtonClicked(object sender, EventArgs e)
        {
            // Setting DialogResult is what ShowDialog returns to the caller of Show; the value is
            // also passed on to be stored.
            DialogResult = DialogResult.OK;
            SaveShowAgainStatus(DialogResult);
            Close();
        }
        #endregion

        #region MessageBoxButton.Cancel gedrueckt
        void dbtnCancel_DesignButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            SaveShowAgainStatus(DialogResult);
            Close();
        }

        #endregion  //MessageBoxButton.Cancel

        #region MessageBoxButton.No gedrueckt
        void dbtnNo_DesignButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            SaveShowAgainStatus(DialogResult);
            Close();
        }

        #endregion  //MessageBoxButton.No

        #region MessageBoxButton.Yes gedrueckt
        void dbtnYes_DesignButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            SaveShowAgainStatus(DialogResult);
            Close();
        }
        #endregion  //MessageBoxButton.Yes

        #region MessageBoxButton.Retry gedrueckt
        void dbtnRetry_DesignButtonClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
            SaveShowAgainStatus(DialogResult);
            Close();
        }
        #endregion  //MessageBoxButton.Retry

        #region Benutzerdaten speichern
        /// <summary>
        /// Stores the result under "SHOW_AGAIN_" plus boxName only when the check box is ticked;
        /// any exception from the store, including a null benutzer, is swallowed, so the dialog
        /// still closes.
        /// </summary>
        private void SaveShowAgainStatus(DialogResult result)
        {
            try
            {
                if (checkBox.Checked)
                {
                    benutzer.SaveDaten("SHOW_AGAIN_" + boxName, result);
                }
            }
            catch { }
        }
        #endregion

        #region Keydrücke
        private void InternalMessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape always yields Cancel and stores it as well, even when the button set has
                // no Cancel button.
                dbtnCancel_DesignButtonClicked(sender, e);
            }
        }
        #endregion
    }
}
