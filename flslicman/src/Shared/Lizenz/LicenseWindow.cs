/*
 * Dialog in which the user enters name, first name, e-mail and licence key. The constructor fills
 * the fields from the stored registration if there is one, and while the key is typed its field is
 * coloured by validity once the key has a valid length. OK requires name, first name and key,
 * validates the key, writes the data through FileReg.CreateNewInstance and closes with
 * DialogResult.OK. Closing without OK in Protection mode calls LiMa.TerminateApplication, and
 * Upgrade mode changes the window title.
 */
namespace Shared.Lizenz
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using CommonLib.Generics;
    using FlCommon.Generics;
    using Res = LicenceManager.LicenseRes;

    public class LicenseWindow : Form
    {
        #region Member

        // Strings
        private const string InvalidLicenceKey = "Der eingegebene Lizenzschlüssel ist nicht gültig. Geben Sie bitte einen gültigen Schlüssel ein.";
        /// <summary>
        /// Caption of the message box shown when the key is rejected.
        /// </summary>
        private const string InvalidLicenceKeyCaption = "Lizenz ungültig";

        /// <summary>
        /// Set by the caller; it decides the window title and whether closing without OK calls
        /// TerminateApplication.
        /// </summary>
        private readonly LicensingModus Modus;

        #endregion Member

        #region Konstruktor

        /// <summary>
        /// Erstellt den Lizenzdialog
        /// </summary>
        /// <param name="modus">Lizenzierungsmodus</param>
        internal LicenseWindow(LicensingModus modus)
        {
            try
            {
                InitializeComponent();
                pbSeparator.Image = NewMessageBox.SeparatorBlau;

                this.Modus = modus;

                // Inhalt anzeigen die vorher eingegeben wurden
                try
                {
#pragma warning disable 184
                    // If reading the stored registration throws, the inner catch leaves the fields
                    // empty and the dialog still opens.
                    if (VelneTix.Lizenz.FileReg.Instance != null)
#pragma warning restore 184
                    {
                        this.InputName = VelneTix.Lizenz.FileReg.Instance.UserName;
                        this.InputVorname = VelneTix.Lizenz.FileReg.Instance.UserVorName;
                        this.Email = VelneTix.Lizenz.FileReg.Instance.Email;
                        
                        // Setting the key text raises TextChanged, so a stored key is coloured as
                        // soon as the dialog is built.
                        this.LicenceKeyFromInput = VelneTix.Lizenz.FileReg.Instance.LicenceKey;
                    }
                }
                catch { }

            }
            catch (Exception ex)
            {
                ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        #endregion Konstruktor

        #region Externe Funktionen

        /// <summary>
        /// Liest die eingegebene Benutzersname und Vorname ein, wenn der OK Button
        /// geklickt wird, falls die Datei nicht existiert, wird die entsprechende Datei
        /// mit dem Inhalt erzeugt und gespeichert.
        /// </summary>
        /// <param name="sender">verursachendes Objekt</param>
        /// <param name="e">EventArgs</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            StartKeyBasedLicencing();
        }

        #endregion Externe Funktionen

        #region Interne Funktionen

        /// <summary>
        /// Liest das Lizenzfile Verzeichnis ein und übergibt die Information zur Prüfung an
        /// die Lernsoftware
        /// </summary>
        private void StartKeyBasedLicencing()
        {
            // nur wenn alle Informationen bekannt sind erlauben
            if (string.IsNullOrEmpty(this.InputName) == false
                && string.IsNullOrEmpty(this.InputVorname) == false
                && string.IsNullOrEmpty(this.LicenceKeyFromInput) == false)

            {
                // DialogResult is set before Close, so FormClosing sees OK and does not call
                // TerminateApplication.
                if (WriteLicenseDataToFile() == true)
                {
                    // Installation erfolgreich => akzeptieren dann
                    //Könnte eine MessageBox erscheinen, einfach schliessen
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    }
                else
                {
                    NewMessageBox.Show(InvalidLicenceKey, InvalidLicenceKeyCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // E-mail is optional; a missing name, first name or key shows the incomplete-data
                // message and keeps the dialog open.
                NewMessageBox.Show(Res.STR_UnvollstaendigeDatenText, Res.STR_UnvollstaendigeDatenTitel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Speichert die eingegebenen Lizenzdaten, wenn der Lizenzschlüssel gültig ist.
        /// </summary>
        /// <returns><c>true</c>, wenn der Lizenzschlüssel gültig ist, ansonsten <c>false</c>.</returns>
        private bool WriteLicenseDataToFile()
        {
            // The key is read trimmed and upper-cased, so lower-case input validates the same way.
            LicenceKey licence = new LicenceKey(this.LicenceKeyFromInput);

            if (licence.IsValid == true)
            {
                // die Datei für die Gerätelizenz anlegen bzw. aktualisieren, letzte Proberegistrierung geht dabei verlohren,
                // soll auch so sein
                bool saveSucessfull;
                try
                {
                    // saveSucessfull reports whether the registration was stored, and an exception
                    // from the call counts as not stored.
                    VelneTix.Lizenz.FileReg.CreateNewInstance(this.InputName, this.InputVorname, this.Email, 
                        this.LicenceKeyFromInput, out saveSucessfull);
                }
                catch
                {
                    saveSucessfull = false;
                }
                
                if (saveSucessfull == false)
                {
                    // A failed save is reported here, and the method still returns true for the
                    // valid key.
                    NewMessageBox.Show(Res.STR_LicenseFehlerText, Res.STR_Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return true;
            }

            return false;
        }

        #endregion Interne Funktionen

        #region Eigenschaften

        /// <summary>
        /// Gets or sets the input name.
        /// </summary>
        /// <value>The input name.</value>
        private string InputName
        {
            // Values are trimmed on read, so a field holding only spaces counts as empty in the
            // completeness check.
            get { return this.tbName.Text.Trim(); }
            set { this.tbName.Text = value; }
        }

        /// <summary>
        /// Gets or sets the input vorname.
        /// </summary>
        /// <value>The input vorname.</value>
        private string InputVorname
        {
            get { return this.tbVorname.Text.Trim(); }
            set { this.tbVorname.Text = value;}
        }

        /// <summary>
        /// Gets or sets the input e-mail address.
        /// </summary>
        /// <value>The input e-mail address.</value>
        private string Email
        {
            get { return this.tbMail.Text.Trim(); }
            set { this.tbMail.Text = value;}
        }

        /// <summary>
        /// Gets or sets the input licence key.
        /// </summary>
        /// <value>The input licence key in upper case.</value>
        private string LicenceKeyFromInput
        {
            // Trimmed and upper-cased on read, while the text box keeps the text exactly as typed.
            get { return this.tbInfoKey.Text.Trim().ToUpper(); }
            set { this.tbInfoKey.Text = value;}
        }
        #endregion Eigenschaften

        #region Event Handler

        /// <summary>
        /// Behandelt den Click-Event des Cancel Buttons. Die Anwendung wird verlassen.
        /// </summary>
        /// <param name="sender">verursachendes Objekt</param>
        /// <param name="e">EventArgs</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosing, which in Protection mode calls TerminateApplication
            // unless a key was accepted.
            this.Close();
        }

        /// <summary>
        /// Prüflogik beim Schliessen des Formulars.
        /// </summary>
        /// <param name="sender">verursachendes Objekt</param>
        /// <param name="e">EventArgs</param>
        private void LicenseWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // nur Abbrechen wenn keine gültige Lizenz eingegeben wurde; nicht erneut, wenn Application.Exit
            // aus TerminateApplication dieses Ereignis auslöst (Mono ruft es sonst ohne Ende wieder auf)
            if ((this.DialogResult != DialogResult.OK) && (Modus == LicensingModus.Protection)
                && e.CloseReason != CloseReason.ApplicationExitCall)
            {
                LiMa.TerminateApplication();
            }
        }

        /// <summary>
        /// Wird kurz vor dem Anzeigen des Lizenzdialogs aufgerufen
        /// </summary>
        /// <param name="sender">verursachendes Objekt</param>
        /// <param name="e">EventArgs</param>
        private void LicenseWindow_Load(object sender, EventArgs e)
        {
            // The title is built from the product name, with a different suffix in Upgrade mode.
            Text = Application.ProductName + " Lizenzabfrage";

            if (Modus == LicensingModus.Upgrade)
            {
                Text = Application.ProductName + " Lizenz-Update";
            }
        }

        private void tbInfoKey_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Colouring starts only once the normalized key has a valid length; other input
                // keeps the normal window colour, and an exception during the check leaves the
                // colour as it was.
                string normalizedKey = LicenceExtractor.Normalize(this.LicenceKeyFromInput);

                if (LicenceExtractor.IsKeyLengthValid(normalizedKey))
                {
                    LicenceKey licence = new LicenceKey(normalizedKey);

                    // Green for a valid key, red for an invalid one of valid length.
                    this.tbInfoKey.BackColor = licence.IsValid ? Color.FromArgb(216, 254, 215) : Color.FromArgb(255, 210, 210);
                }
                else
                {
                    this.tbInfoKey.BackColor = SystemColors.Window;
                }
            }
            catch
            {}
        }

        #endregion Event Handler

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Erstellt durch den Designer von Windows Forms

        /// <summary>
        /// Designer container for components; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseWindow));
            this.labelName = new System.Windows.Forms.Label();
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.tbInfoKey = new System.Windows.Forms.TextBox();
            this.labelInfoKey = new System.Windows.Forms.Label();
            this.tbVorname = new System.Windows.Forms.TextBox();
            this.labelVorname = new System.Windows.Forms.Label();
            this.tbMail = new System.Windows.Forms.TextBox();
            this.labelMail = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.dbtnCancel = new System.Windows.Forms.Button();
            this.dbtnOK = new System.Windows.Forms.Button();
            this.pbSeparator = new System.Windows.Forms.PictureBox();
            this.gbMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSeparator)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.Location = new System.Drawing.Point(27, 58);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(68, 14);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Nachname:";
            // 
            // gbMain
            // 
            this.gbMain.Controls.Add(this.tbInfoKey);
            this.gbMain.Controls.Add(this.labelInfoKey);
            this.gbMain.Controls.Add(this.tbVorname);
            this.gbMain.Controls.Add(this.labelVorname);
            this.gbMain.Controls.Add(this.tbMail);
            this.gbMain.Controls.Add(this.labelMail);
            this.gbMain.Controls.Add(this.tbName);
            this.gbMain.Controls.Add(this.labelName);
            this.gbMain.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbMain.Location = new System.Drawing.Point(12, 12);
            this.gbMain.Name = "gbMain";
            this.gbMain.Size = new System.Drawing.Size(374, 147);
            this.gbMain.TabIndex = 1;
            this.gbMain.TabStop = false;
            this.gbMain.Text = "Lizenzdaten eingeben";
            // 
            // tbInfoKey
            // 
            this.tbInfoKey.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbInfoKey.Location = new System.Drawing.Point(110, 113);
            this.tbInfoKey.Name = "tbInfoKey";
            this.tbInfoKey.Size = new System.Drawing.Size(242, 22);
            this.tbInfoKey.TabIndex = 4;
            this.tbInfoKey.TextChanged += new System.EventHandler(this.tbInfoKey_TextChanged);
            // 
            // labelInfoKey
            // 
            this.labelInfoKey.AutoSize = true;
            this.labelInfoKey.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfoKey.Location = new System.Drawing.Point(52, 116);
            this.labelInfoKey.Name = "labelInfoKey";
            this.labelInfoKey.Size = new System.Drawing.Size(43, 14);
            this.labelInfoKey.TabIndex = 4;
            this.labelInfoKey.Text = "Lizenz:";
            // 
            // tbVorname
            // 
            this.tbVorname.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbVorname.Location = new System.Drawing.Point(110, 26);
            this.tbVorname.Name = "tbVorname";
            this.tbVorname.Size = new System.Drawing.Size(242, 22);
            this.tbVorname.TabIndex = 1;
            // 
            // labelVorname
            // 
            this.labelVorname.AutoSize = true;
            this.labelVorname.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVorname.Location = new System.Drawing.Point(35, 29);
            this.labelVorname.Name = "labelVorname";
            this.labelVorname.Size = new System.Drawing.Size(60, 14);
            this.labelVorname.TabIndex = 2;
            this.labelVorname.Text = "Vorname:";
            // 
            // tbMail
            // 
            this.tbMail.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbMail.Location = new System.Drawing.Point(110, 84);
            this.tbMail.Name = "tbMail";
            this.tbMail.Size = new System.Drawing.Size(242, 22);
            this.tbMail.TabIndex = 3;
            // 
            // labelMail
            // 
            this.labelMail.AutoSize = true;
            this.labelMail.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMail.Location = new System.Drawing.Point(54, 87);
            this.labelMail.Name = "labelMail";
            this.labelMail.Size = new System.Drawing.Size(41, 14);
            this.labelMail.TabIndex = 0;
            this.labelMail.Text = "E-Mail:";
            // 
            // tbName
            // 
            this.tbName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbName.Location = new System.Drawing.Point(110, 55);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(242, 22);
            this.tbName.TabIndex = 2;
            // 
            // dbtnCancel
            // 
            this.dbtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dbtnCancel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dbtnCancel.Font = new System.Drawing.Font("Cambria", 9F);
            this.dbtnCancel.Location = new System.Drawing.Point(205, 172);
            this.dbtnCancel.Name = "dbtnCancel";
            this.dbtnCancel.Size = new System.Drawing.Size(93, 25);
            this.dbtnCancel.TabIndex = 7;
            this.dbtnCancel.Text = "Abbrechen";
            this.dbtnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dbtnOK
            // 
            this.dbtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dbtnOK.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dbtnOK.Font = new System.Drawing.Font("Cambria", 9F);
            this.dbtnOK.Location = new System.Drawing.Point(107, 172);
            this.dbtnOK.Name = "dbtnOK";
            this.dbtnOK.Size = new System.Drawing.Size(93, 25);
            this.dbtnOK.TabIndex = 6;
            this.dbtnOK.Text = "OK";
            this.dbtnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pbSeparator
            // 
            this.pbSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbSeparator.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pbSeparator.Location = new System.Drawing.Point(0, 160);
            this.pbSeparator.Name = "pbSeparator";
            this.pbSeparator.Size = new System.Drawing.Size(398, 10);
            this.pbSeparator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSeparator.TabIndex = 14;
            this.pbSeparator.TabStop = false;
            // 
            // LicenseWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(399, 203);
            this.Controls.Add(this.dbtnCancel);
            this.Controls.Add(this.dbtnOK);
            this.Controls.Add(this.gbMain);
            this.Controls.Add(this.pbSeparator);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lizenzabfrage";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LicenseWindow_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseWindow_FormClosing);
            this.gbMain.ResumeLayout(false);
            this.gbMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSeparator)).EndInit();
            this.ResumeLayout(false);

        }

        private Label labelName;
        private GroupBox gbMain;
        private TextBox tbName;
        private TextBox tbVorname;
        private Label labelVorname;
        /// <summary>
        /// Key entry; its TextChanged handler colours it while typing.
        /// </summary>
        private TextBox tbInfoKey;
        private Label labelInfoKey;
        /// <summary>
        /// Clicking runs btnOK_Click, and dbtnCancel runs btnCancel_Click.
        /// </summary>
        private Button dbtnOK;
        private Button dbtnCancel;
        private PictureBox pbSeparator;
        private TextBox tbMail;
        private Label labelMail;
        #endregion Erstellt durch den Designer von Windows Forms
    }
}
