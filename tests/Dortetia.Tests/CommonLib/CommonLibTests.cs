/*
 * Tests helpers of CommonLib and the licence code. They cover a message box that returns a stored
 * answer instead of showing itself, string encryption that is readable only with its password, and
 * a registration file bound to one program path. SpeicherBenutzer keeps user data in a dictionary,
 * and FileReg's static path and instance are set by the last test and put back at its end.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using CommonLib.Generics;
using CommonLib.Shared;
using VelneTix.Lizenz;
using Xunit;

namespace Dortetia.Tests.CommonLib
{
    public class CommonLibTests
    {
        /// <summary>
        /// Keeps user data in memory. GetDaten casts the stored object, so the stored type must
        /// match T; a missing key gives the default value.
        /// </summary>
        private class SpeicherBenutzer : IBenutzerdaten
        {
            public readonly Dictionary<string, object> Daten = new Dictionary<string, object>();
            public void SaveDaten(string key, object value) { Daten[key] = value; }
            public T GetDaten<T>(string key, T defaultValue)
            {
                object wert;
                return Daten.TryGetValue(key, out wert) ? (T)wert : defaultValue;
            }
        }

        [Fact]
        public void NewMessageBox_GibtGespeicherteAntwortZurueckOhneFenster()
        {
            var benutzer = new SpeicherBenutzer();
            // The key is "SHOW_AGAIN_" followed by the name passed to Show below; the stored No
            // must come back without any form being opened.
            benutzer.SaveDaten("SHOW_AGAIN_MSBOX_Test", DialogResult.No);

            DialogResult result = NewMessageBox.Show("Text", "Titel", MessageBoxButtons.YesNo, MessageBoxIcon.Question, benutzer, "MSBOX_Test");

            Assert.Equal(DialogResult.No, result);
            Assert.Empty(Application.OpenForms);
        }

        [Fact]
        public void Encryption_NurMitRichtigemPasswortLesbar()
        {
            string geheim = Encryption.EncryptString("<JallerixLiMa Typ=\"UsbBinded\" />", "passwort");

            Assert.NotEqual("<JallerixLiMa Typ=\"UsbBinded\" />", geheim);
            Assert.Equal("<JallerixLiMa Typ=\"UsbBinded\" />", Encryption.DecryptString(geheim, "passwort"));
            // A wrong password may throw a CryptographicException or return other text; both pass,
            // because after a throw falsch stays null.
            string falsch = null;
            try { falsch = Encryption.DecryptString(geheim, "anderes"); }
            catch (CryptographicException) { }
            Assert.NotEqual("<JallerixLiMa Typ=\"UsbBinded\" />", falsch);
        }

        [Fact]
        public void FileReg_FindetRegistrierungNurFuerDasselbeProgramm()
        {
            string programm = "/tmp/dortetia-test-" + Guid.NewGuid() + "/Dortetia.exe";
            FileReg.PathOfCallingApplication = programm;
            bool created;
            FileReg.CreateNewInstance("Muster", "Max", "max@example.org", "ABCD-EFGH", out created);
            Assert.True(created);

            FileReg.ResetInstance();
            Assert.Equal("ABCD-EFGH", FileReg.Instance.LicenceKey);
            Assert.True(FileReg.CheckRegFileIfExists(programm));

            // Another program path must find no registration, so Instance must be null.
            FileReg.PathOfCallingApplication = programm + ".anderes";
            FileReg.ResetInstance();
            Assert.Null(FileReg.Instance);
            // Puts the static path and instance back, so that no other test sees the temporary
            // program.
            FileReg.PathOfCallingApplication = null;
            FileReg.ResetInstance();
        }
    }
}
