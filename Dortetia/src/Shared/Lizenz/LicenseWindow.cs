/*
 * Shows a licence dialog whose behaviour depends on the loaded licence type. For non-USB types it
 * fills in the stored registration and, on OK, checks the key and creates a new registration. For
 * USB-bound licences it shows the stick owner's data read-only and writes only a new key to the
 * stick. The modus passed in sets the title and decides whether closing without success ends the
 * application. A successful path sets DialogResult to OK before Close, and the FormClosing handler
 * checks this.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FlCommon.Generics;
using CommonLib.Generics;
using VelneTix.Lizenz;

namespace Shared.Lizenz
{
    /// <summary>
    /// Collects licence data and either stores it in a file or writes a new key to the USB stick,
    /// depending on the loaded licence type.
    /// </summary>
    public class LicenseWindow : Form
    {
        /// <summary>
        /// Shown by both the file path and the USB path when a key fails validation.
        /// </summary>
        private const string InvalidLicenceKey = "Der eingegebene Lizenzschlüssel ist nicht gültig. Geben Sie bitte einen gültigen Schlüssel ein.";
        private const string InvalidLicenceKeyCaption = "Lizenz ungültig"; 
        /// <summary>
        /// Protection makes any close without OK end the program; Upgrade only changes the title.
        /// </summary>
        private readonly LicensingModus Modus;
        private IContainer components;
        private Label labelName;
        private GroupBox gbMain;
        private TextBox tbName;
        private TextBox tbVorname;
        private Label labelVorname;
        private TextBox tbInfoKey;
        private Label labelInfoKey;
        private Button dbtnOK;
        private Button dbtnCancel;
        private PictureBox pbSeparator;
        private TextBox tbMail;
        private Label labelMail;
       
        internal LicenseWindow(LicensingModus modus)
        {
            try
            {
                // Must run before the property setters below, because they write into the text
                // boxes it creates.
                InitializeComponent();

                pbSeparator.Image = NewMessageBox.SeparatorBlau;

                Modus = modus;

                // Prefills from existing licence data. Any read error is swallowed so the dialog
                // still opens with empty fields. Without a licence-type file the key is used.
                if (LiMaTypeInfo.LoadedInstance.Type != LiMaType.UsbBinded)
                {
                    try
                    {
                        if (FileReg.Instance != null)
                        {
                            InputName = FileReg.Instance.UserName;
                            InputVorname = FileReg.Instance.UserVorName;
                            Email = FileReg.Instance.Email;
                            LicenceKeyFromInput = FileReg.Instance.LicenceKey;
                        }
                    }
                    catch { }
                }
                else if (LiMaTypeInfo.LoadedInstance.Type == LiMaType.UsbBinded)
                {
                    // In USB mode the personal data comes from the stick and cannot be edited.
                    // Only a new key is entered.
                    tbName.Enabled = false;
                    tbVorname.Enabled = false;
                    tbMail.Enabled = false;
                    InputName = LiMaTypeInfo.LoadedInstance.LastName;
                    InputVorname = LiMaTypeInfo.LoadedInstance.FirstName;
                    Email = LiMaTypeInfo.LoadedInstance.Email;
                    LicenceKeyFromInput = string.Empty;
                }
            }
            catch (Exception e)
            {
                // Setup errors are reported, and the window is still returned to the caller.
                ErrorHandling.CommonExceptionHandling(e);
            }
        }

        /// <summary>
        /// Reads trim whitespace, so a field holding only spaces counts as empty in the
        /// required-field check.
        /// </summary>
        private string InputName { get { return tbName.Text.Trim(); } set { tbName.Text = value; } }
        private string InputVorname { get { return tbVorname.Text.Trim(); } set { tbVorname.Text = value; } }
        private string Email { get { return tbMail.Text.Trim(); } set { tbMail.Text = value; } }
        /// <summary>
        /// Reads are trimmed and upper-cased, so validation, colouring and storage all see the same
        /// form of the key. Writes go into the box unchanged.
        /// </summary>
        private string LicenceKeyFromInput { get { return tbInfoKey.Text.Trim().ToUpper(); } set { tbInfoKey.Text = value; } }

        private void StartKeyBasedLicencing()
        {
            // E-mail is optional. Only both names and the key are required.
            if (!string.IsNullOrEmpty(InputName) &&
                !string.IsNullOrEmpty(InputVorname) &&
                !string.IsNullOrEmpty(LicenceKeyFromInput))
            {
               if (WriteLicenseDataToFile())
               {
                   // DialogResult must be OK before Close, or the closing handler ends the program
                   // in initial mode.
                   DialogResult = DialogResult.OK;
                   Close();
               }
               else
               {
                   NewMessageBox.Show(InvalidLicenceKey, InvalidLicenceKeyCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
            }
            else
            {
                NewMessageBox.Show(LicenceManager.LicenseRes.STR_UnvollstaendigeDatenText, LicenceManager.LicenseRes.STR_UnvollstaendigeDatenTitel, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private bool WriteLicenseDataToFile()
        {
            // An invalid key returns false, and the caller shows the invalid-key warning.
            var myKey = new LicenceKey(LicenceKeyFromInput);

            if (myKey.IsValid)
            {
                bool ret;

                try
                {
                    // CreateNewInstance reports success through ret; an exception is treated the
                    // same as ret being false.
                    FileReg.CreateNewInstance(InputName, InputVorname, Email, LicenceKeyFromInput, out ret);
                }
                catch
                {
                    ret = false;
                }

                // A storage failure is shown here as an error, and the method still returns true
                // below because the return value reflects only key validity.
                if (!ret)
                {
                    NewMessageBox.Show(LicenceManager.LicenseRes.STR_LicenseFehlerText, LicenceManager.LicenseRes.STR_Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return true;
            }

            return false;
        }

        private void StartUsbBindedLicenceUpdate()
        {
            if (string.IsNullOrEmpty(LicenceKeyFromInput))
            {
                // An empty key leaves the stick unchanged and closes without an OK result. In
                // initial mode that ends the program.
                Close();
                return;
            }

            // Checked locally before the stick is touched, so an invalid key never reaches
            // UpdateLicenceKeyOnUsbStick.
            var myKey = new LicenceKey(LicenceKeyFromInput);

            if (!myKey.IsValid)
            {
                NewMessageBox.Show(InvalidLicenceKey, InvalidLicenceKeyCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                LiMaTypeInfo.LoadedInstance.UpdateLicenceKeyOnUsbStick(LicenceKeyFromInput);
                // Set before Close so the closing handler sees a successful update.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (LiMaException lmexp)
            {
                // A LiMaException message is shown to the user as it is, and the dialog stays open
                // for another try.
                NewMessageBox.Show(lmexp.Message, "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch
            {
                // Every other failure is reported as a write-protected stick, and the dialog stays
                // open.
                NewMessageBox.Show("Die Lizenz konnte nicht eingetragen werden werden, da der USB-Stick schreibgeschützt ist.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The path is chosen by the loaded licence type, not by Modus.
            if (LiMaTypeInfo.LoadedInstance.Type != LiMaType.UsbBinded)
            {
                StartKeyBasedLicencing();
            }
            else if (LiMaTypeInfo.LoadedInstance.Type == LiMaType.UsbBinded)
            {
                StartUsbBindedLicenceUpdate();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult, so in Protection mode the closing handler ends
            // the application.
            Close();
        }

        private void LicenseWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including Cancel, the title-bar button and the empty-key close.
            // During initial licensing, any close without an OK result ends the program.
            if (DialogResult != DialogResult.OK && Modus == LicensingModus.Protection)
            {
                LiMa.TerminateApplication();
            }
        }

        private void LicenseWindow_Load(object sender, EventArgs e)
        {
            // The product name comes from the application's assembly information.
            Text = Application.ProductName + " Lizenzabfrage";
            // Upgrade mode replaces the default title set just above.
            if (Modus == LicensingModus.Upgrade)
            {
                Text = Application.ProductName + " Lizenz-Update";
            }
        }

        private void tbInfoKey_TextChanged(object sender, EventArgs e)
        {
            // Any exception from normalizing or checking a partly typed key is ignored, so typing
            // never brings up an error.
            try
            {
                // Normalizes first, so the length check and validation use the same form of the
                // key.
                var key = LicenceExtractor.Normalize(LicenceKeyFromInput);

                // A key of the wrong length keeps the neutral colour, so a partly typed key is not
                // marked red.
                if (LicenceExtractor.IsKeyLengthValid(key))
                {
                    var lickey = new LicenceKey(key);
                    // Green for a valid key, red for a full-length invalid one.
                    tbInfoKey.BackColor = lickey.IsValid ? Color.FromArgb(216, 254, 215) : Color.FromArgb(255, 210, 210);
                }
                else
                {
                    tbInfoKey.BackColor = SystemColors.Window;
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only when disposing from user code; base.Dispose
            // then releases the form and its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the TextChanged, Click, Load and FormClosing handlers the
        /// logic above depends on. Tab order runs first name, last name, e-mail, key, OK, Cancel.
        /// The window is fixed-size, centred and TopMost.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LicenseWindow));
            labelName = new Label();
            gbMain = new GroupBox();
            tbInfoKey = new TextBox();
            labelInfoKey = new Label();
            tbVorname = new TextBox();
            labelVorname = new Label();
            tbMail = new TextBox();
            labelMail = new Label();
            tbName = new TextBox();
            dbtnCancel = new Button();
            dbtnOK = new Button();
            pbSeparator = new PictureBox();
            gbMain.SuspendLayout();
            ((ISupportInitialize)pbSeparator).BeginInit();
            SuspendLayout();
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelName.Location = new Point(27, 58);
            labelName.Name = "labelName";
            labelName.Size = new Size(68, 14);
            labelName.TabIndex = 0;
            labelName.Text = "Nachname:";
            // 
            // gbMain
            // 
            gbMain.Controls.Add(tbInfoKey);
            gbMain.Controls.Add(labelInfoKey);
            gbMain.Controls.Add(tbVorname);
            gbMain.Controls.Add(labelVorname);
            gbMain.Controls.Add(tbMail);
            gbMain.Controls.Add(labelMail);
            gbMain.Controls.Add(tbName);
            gbMain.Controls.Add(labelName);
            gbMain.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gbMain.Location = new Point(12, 12);
            gbMain.Name = "gbMain";
            gbMain.Size = new Size(374, 147);
            gbMain.TabIndex = 1;
            gbMain.TabStop = false;
            gbMain.Text = "Lizenzdaten eingeben";
            // 
            // tbInfoKey
            // 
            tbInfoKey.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbInfoKey.Location = new Point(110, 113);
            tbInfoKey.Name = "tbInfoKey";
            tbInfoKey.Size = new Size(242, 22);
            tbInfoKey.TabIndex = 4;
            tbInfoKey.TextChanged += tbInfoKey_TextChanged;
            // 
            // labelInfoKey
            // 
            labelInfoKey.AutoSize = true;
            labelInfoKey.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelInfoKey.Location = new Point(52, 116);
            labelInfoKey.Name = "labelInfoKey";
            labelInfoKey.Size = new Size(43, 14);
            labelInfoKey.TabIndex = 4;
            labelInfoKey.Text = "Lizenz:";
            // 
            // tbVorname
            // 
            tbVorname.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbVorname.Location = new Point(110, 26);
            tbVorname.Name = "tbVorname";
            tbVorname.Size = new Size(242, 22);
            tbVorname.TabIndex = 1;
            // 
            // labelVorname
            // 
            labelVorname.AutoSize = true;
            labelVorname.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelVorname.Location = new Point(35, 29);
            labelVorname.Name = "labelVorname";
            labelVorname.Size = new Size(60, 14);
            labelVorname.TabIndex = 2;
            labelVorname.Text = "Vorname:";
            // 
            // tbMail
            // 
            tbMail.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbMail.Location = new Point(110, 84);
            tbMail.Name = "tbMail";
            tbMail.Size = new Size(242, 22);
            tbMail.TabIndex = 3;
            // 
            // labelMail
            // 
            labelMail.AutoSize = true;
            labelMail.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelMail.Location = new Point(54, 87);
            labelMail.Name = "labelMail";
            labelMail.Size = new Size(41, 14);
            labelMail.TabIndex = 0;
            labelMail.Text = "E-Mail:";
            // 
            // tbName
            // 
            tbName.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbName.Location = new Point(110, 55);
            tbName.Name = "tbName";
            tbName.Size = new Size(242, 22);
            tbName.TabIndex = 2;
            // 
            // dbtnCancel
            // 
            dbtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            dbtnCancel.Cursor = Cursors.Arrow;
            dbtnCancel.Font = new Font("Cambria", 9F);
            dbtnCancel.Location = new Point(205, 172);
            dbtnCancel.Name = "dbtnCancel";
            dbtnCancel.Size = new Size(93, 25);
            dbtnCancel.TabIndex = 7;
            dbtnCancel.Text = "Abbrechen";
            dbtnCancel.Click += btnCancel_Click;
            // 
            // dbtnOK
            // 
            dbtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            dbtnOK.Cursor = Cursors.Arrow;
            dbtnOK.Font = new Font("Cambria", 9F);
            dbtnOK.Location = new Point(107, 172);
            dbtnOK.Name = "dbtnOK";
            dbtnOK.Size = new Size(93, 25);
            dbtnOK.TabIndex = 6;
            dbtnOK.Text = "OK";
            dbtnOK.Click += btnOK_Click;
            // 
            // pbSeparator
            // 
            pbSeparator.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pbSeparator.ImeMode = ImeMode.NoControl;
            pbSeparator.Location = new Point(0, 160);
            pbSeparator.Name = "pbSeparator";
            pbSeparator.Size = new Size(398, 10);
            pbSeparator.SizeMode = PictureBoxSizeMode.StretchImage;
            pbSeparator.TabIndex = 14;
            pbSeparator.TabStop = false;
            // 
            // LicenseWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(399, 203);
            Controls.Add(dbtnCancel);
            Controls.Add(dbtnOK);
            Controls.Add(gbMain);
            Controls.Add(pbSeparator);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicenseWindow";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Lizenzabfrage";
            TopMost = true;
            Load += LicenseWindow_Load;
            FormClosing += LicenseWindow_FormClosing;
            gbMain.ResumeLayout(false);
            gbMain.PerformLayout();
            ((ISupportInitialize)pbSeparator).EndInit();
            ResumeLayout(false);
        }
    }
}
