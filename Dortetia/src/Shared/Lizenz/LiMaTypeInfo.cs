/*
 * Holds license-holder data: license type, school, name, email, key and a hash of a USB stick
 * serial number. It persists this data as XML encrypted with a fixed password through Encryption.
 * LoadedInstance lazily creates one shared instance from the application license file.
 * UpdateLicenceKeyOnUsbStick rewrites the key in that file for USB-bound licenses. Before writing,
 * it copies the file to a backup beside it with a trailing "$" and restores that copy if the save
 * fails.
 */
using System;
using System.IO;
using System.Xml.Linq;
using CommonLib.Generics.Xml;
using CommonLib.Shared;

namespace Shared.Lizenz
{
    /// <summary>
    /// Instanceabfragbare Lizenztypinformationen, welche beim ersten 
    /// Abfragen aus dem LizenzTyp-Dokument generiert werden.
    /// </summary>
    internal class LiMaTypeInfo
    {
        #region Eigenschaften

        private static LiMaTypeInfo _instance;

        private const string Password = "ENCRYPTION_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Liefert Zugriff auf die geladene Lizenttypinformation.
        /// </summary>
        public static LiMaTypeInfo LoadedInstance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                // The parameterless constructor sets defaults, with IsSuccessfullyLoaded true. The
                // field is assigned before loading, so if loading throws, later calls return this
                // instance with its defaults. A missing file also leaves the defaults.
                _instance = new LiMaTypeInfo();
                _instance.LoadFromEncryptedAppLicenceFile();
                return _instance;
            }
        }

        /// <summary>
        /// Liefert oder setzt den LiMa Typ der Lizenz.
        /// </summary>
        public LiMaType Type { get; private set; }

        /// <summary>
        /// Liefert oder setzt den Namen der Schule.
        /// </summary>
        public string SchoolName { get; private set; }

        /// <summary>
        /// Liefert oder setzt den Vornamen des Lizenznehmers.
        /// </summary>
        public string FirstName { get; private set; }

        /// <summary>
        /// Liefert oder setzt den Nachnamen des Lizenznehmers.
        /// </summary>
        public string LastName { get; private set; }

        /// <summary>
        /// Liefert oder setzt die E-Mailadresse des Lizenznehmers.
        /// </summary>
        public string Email { get; private set; }

        /// <summary>
        /// Liefert oder setzt den Lizenzschlüssel des Lizenznehmers.
        /// </summary>
        public string LicenceKey { get; private set; }

        /// <summary>
        /// Liefert oder setzt den Usb Hash welcher bei Usb-LiMa benötigt wird.
        /// </summary>
        private string UsbStickHash { get; set; }

        /// <summary>
        /// Liefert oder setzt einen Wert welcher angibt ob einer Laden der Anmeldungsdaten erfolgreich war.
        /// </summary>
        public bool IsSuccessfullyLoaded { get; private set; }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Erstellt einen LiMaTypen ohne Werte.
        /// </summary>
        public LiMaTypeInfo()
        {
            SetToDefault();
        }

        /// <summary>
        /// Erstellt einen LiMaTypen anhand der angegebenen Parameter.
        /// </summary>
        /// <param name="type">Lima Typ</param>
        /// <param name="schoolName">Schulname</param>
        /// <param name="firstName">Benutzervorname</param>
        /// <param name="lastName">Benutzernachname</param>
        /// <param name="email">E-Mail des Benutzers</param>
        /// <param name="licenceKey">Lizenzschlüssel</param>
        /// <param name="usbStickSerienNummer">USB-Stick Seriennummer</param>
        public LiMaTypeInfo(LiMaType type, string schoolName, string firstName, string lastName, string email, string licenceKey, string usbStickSerienNummer)
        {
            Type = type;
            SchoolName = schoolName;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            this.LicenceKey = licenceKey;

            // Only a hash of the serial number is kept. A null or empty serial stores an empty
            // hash.
            if (!string.IsNullOrEmpty(usbStickSerienNummer))
                UsbStickHash = LicenceExtractor.GenerateHashCode(usbStickSerienNummer);
            else
                UsbStickHash = string.Empty;
            IsSuccessfullyLoaded = true;
        }

        /// <summary>
        /// Erstellt eine Lizenzinformation anhand der angegebenen Datei.
        /// </summary>
        /// <param name="filePath">Pfad zur verschlüsselten Infodatei</param>
        public LiMaTypeInfo(string filePath)
        {
            // When the file exists, no defaults are set first, so fields missing from the XML come
            // from LoadFromXml's fallback values.
            if (File.Exists(filePath))
            {
                LoadFromEncryptedFile(filePath);
                return;
            }

            SetToDefault();
        }

        private void SetToDefault()
        {
            Type = LiMaType.Unknown;
            SchoolName = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Email = string.Empty;
            LicenceKey = string.Empty;
            UsbStickHash = string.Empty;
            IsSuccessfullyLoaded = true;
        }

        #endregion

        private void LoadFromEncryptedAppLicenceFile()
        {
            // Reads the application license file, the same file that UpdateLicenceKeyOnUsbStick
            // writes.
            LoadFromEncryptedFile(GetEncryptedAppLicenceFile());
        }

        public string GetEncryptedAppLicenceFile()
        {
            // Dateiname ermitteln
            System.Diagnostics.Process currentProzess = System.Diagnostics.Process.GetCurrentProcess();
            // The license file is named after the current process, without an extension. For a
            // process named Dortetia this is "<base directory>\Dortetia".
            string licenceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, currentProzess.ProcessName);
            return licenceFile;
        }

        public bool CheckUsbSerialNumber(string serialNumber)
        {
            // Hashes the given serial number the same way as the constructor and compares the
            // result with the stored hash.
            return string.Compare(LicenceExtractor.GenerateHashCode(serialNumber), UsbStickHash) == 0;
        }

        /// <summary>
        /// Lädt die Infos aus der angegebenen verschlüsselten Infodatei.
        /// </summary>
        /// <param name="filePath">Pfad zur verschlüsselten Infodatei</param>
        public void LoadFromEncryptedFile(string filePath)
        {
            // A missing file changes nothing. Exceptions from reading or decrypting are not caught
            // here; only XML parse errors are caught, in LoadFromXml.
            if (File.Exists(filePath))
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    StreamReader reader = new StreamReader(fs);
                    string plainText = reader.ReadToEnd();
                    string decryptedString = Encryption.DecryptString(plainText, Password);
                    LoadFromXml(decryptedString);
                }
            }
        }

        /// <summary>
        /// Lädt die Infos aus der angegeben Xml Zeichenkette.
        /// </summary>
        /// <param name="xmlFormat">Xml als Zeichenkettenwert</param>
        public void LoadFromXml(string xmlFormat)
        {
            // An empty or null string leaves all values unchanged.
            if (!string.IsNullOrEmpty(xmlFormat))
            {
                try
                {
                    // Values are assigned one by one, so a failure part-way leaves the earlier
                    // fields already replaced before IsSuccessfullyLoaded is set to false.
                    XElement root = XElement.Parse(xmlFormat);
                    Type = AsType(root.Attribute("Type").GetValueOrDefault("Unknown"));
                    SchoolName = root.Element("SchoolName").GetValueOrDefault(string.Empty);
                    FirstName = root.Element("FirstName").GetValueOrDefault(string.Empty);
                    LastName = root.Element("LastName").GetValueOrDefault(string.Empty);
                    Email = root.Element("Email").GetValueOrDefault(string.Empty);
                    LicenceKey = root.Element("LicenceKey").GetValueOrDefault(string.Empty);
                    UsbStickHash = root.Element("UsbStickHash").GetValueOrDefault(string.Empty);
                }
                catch
                {
                    IsSuccessfullyLoaded = false;
                }

            }
        }

        /// <summary>
        /// Returns the decrypted text and passes the raw file content back through plainText. A
        /// missing file returns an empty string and leaves plainText unchanged.
        /// </summary>
        public static string GetDecryptedText(string filePath, ref string plainText)
        {
            if (File.Exists(filePath))
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    StreamReader reader = new StreamReader(fs);
                    plainText = reader.ReadToEnd();
                    string decryptedString = Encryption.DecryptString(plainText, Password);
                    return decryptedString;
                }
            }

            return string.Empty;
        }

        public void SaveEncrypted(string filePath)
        {
            // Writes the same attribute and element names that LoadFromXml reads, so a saved file
            // loads back into the same values. The root name is not checked on load.
            XElement root = new XElement("FswLiMa");
            root.SetAttributeValue("Type", Type.ToString());
            root.Add(new XElement("SchoolName", SchoolName));
            root.Add(new XElement("FirstName", FirstName));
            root.Add(new XElement("LastName", LastName));
            root.Add(new XElement("Email", Email));
            root.Add(new XElement("LicenceKey", LicenceKey));
            root.Add(new XElement("UsbStickHash", UsbStickHash));
            SaveEncryptedToFile(root.ToString(), filePath);
        }

        public static void SaveEncryptedToFile(string plainText, string filePath)
        {
            // File.OpenWrite does not truncate an existing file, so the file is deleted first.
            // Otherwise, shorter new content would leave old bytes at the end.
            if (File.Exists(filePath))
                File.Delete(filePath);
            using (FileStream fs = File.OpenWrite(filePath))
            {
                StreamWriter writer = new StreamWriter(fs);
                string encryptedString = Encryption.EncryptString(plainText, Password);
                writer.Write(encryptedString);
                writer.Flush();
            }
        }

        private LiMaType AsType(string value)
        {
            // Matching is case-sensitive. Any other text, including "Unknown", maps to
            // LiMaType.Unknown.
            switch (value)
            {
                case "KeyBased":
                    return LiMaType.KeyBased;
                case "UsbBinded":
                    return LiMaType.UsbBinded;
                default:
                    return LiMaType.Unknown;
            }
        }

        /// <summary>
        /// Sollte geprüft werden ob der USB Stick an dieser Stelle verfügbar ist.
        /// </summary>
        public void UpdateLicenceKeyOnUsbStick(string validLicenceKey)
        {
            string appDir = System.AppDomain.CurrentDomain.BaseDirectory;

            // Only USB-bound licenses are updated. For any other type the call does nothing.
            if (Type != LiMaType.UsbBinded)
                return;

            if (!Directory.Exists(appDir))
                throw new LiMaException("Die Lizenz konnte nicht eingetragen werden, da der USB-Stick nicht eingesteckt ist.");

            // Reloads from the file so that only the key changes and every other saved value is
            // written back as it is stored. The stick check runs on that freshly loaded state.
            LoadFromEncryptedAppLicenceFile();
            if (!LiMa.IsRunningOnRightUsbStick())
                throw new LiMaException("Die Lizenz kann auf diesem USB-Stick nicht eingetragen werden.");

            // The backup must exist before the write, because the failure path restores it.
            BackUpLicenceFile();
            try
            {
                LicenceKey = validLicenceKey;
                SaveEncrypted(GetEncryptedAppLicenceFile());
                DeleteBackUpFile();
            }
            catch (Exception)
            {
                // Restores the file from the backup, reloads the in-memory values to match the
                // restored file, and then rethrows the error.
                RollBackLicenceFile();
                LoadFromEncryptedAppLicenceFile();
                throw;
            }
        }

        private void BackUpLicenceFile()
        {
            string appLicenceFile = GetEncryptedAppLicenceFile();
            // Overwrites any earlier backup. A missing license file makes File.Copy throw, before
            // the try block in UpdateLicenceKeyOnUsbStick.
            File.Copy(appLicenceFile, appLicenceFile + "$", true);
        }

        private void RollBackLicenceFile()
        {
            string appLicenceFile = GetEncryptedAppLicenceFile();
            string backUpFile = appLicenceFile + "$";
            if (File.Exists(backUpFile))
            {
                try
                {
                    // Errors while restoring are swallowed. The backup file then stays in place.
                    File.Copy(backUpFile, appLicenceFile, true);
                    DeleteBackUpFile();
                }
                catch
                {
                }
            }
        }

        private void DeleteBackUpFile()
        {
            string backUpFile = GetEncryptedAppLicenceFile() + "$";
            if (File.Exists(backUpFile))
                File.Delete(backUpFile);
        }
    }
}
