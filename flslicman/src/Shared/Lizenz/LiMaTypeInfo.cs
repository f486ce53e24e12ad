/*
 * Holds licence-holder data and a licence type, stored as XML encrypted with a fixed password. The
 * file lies next to the executable and is named after the running process. LoadedInstance reads
 * that file lazily once, and other instances can be built from values, from another file or from
 * XML. SaveEncrypted writes the XML and encrypts it, and LoadFromXml reads the same element names
 * back. UpdateLicenceKeyOnUsbStick changes only the key of a USB-bound licence and keeps a "$"
 * backup copy that is restored if saving fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using CommonLib.Generics.Xml;
using CommonLib.Shared;

namespace Shared.Lizenz
{
    // LiMaType (KeyBased, UsbBinded, Unknown) ist in DorteTia definiert (DorteTia.Daten, Shared/Lizenz/LiMaType.cs).

    internal class LiMaTypeInfo
    {
        private static LiMaTypeInfo _instance;

        /// <summary>
        /// The first access builds the shared instance and loads it from the app licence file, and
        /// later accesses return it without rereading the file.
        /// </summary>
        public static LiMaTypeInfo LoadedInstance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                _instance = new LiMaTypeInfo();
                _instance.LoadFromEncryptedAppLicenceFile();
                return _instance;
            }
        }

        /// <summary>
        /// The same password encrypts and decrypts, so files written by SaveEncryptedToFile can be
        /// read back only with it.
        /// </summary>
        private const string Password = "PLACEHOLDER_PASSWORD";

        public LiMaType Type { get; private set; }
        public string SchoolName { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string Email { get; private set; }
        public string LicenceKey { get; private set; }
        /// <summary>
        /// Only the hash of the USB serial number is kept, and CheckUsbSerialNumber compares hashes
        /// rather than serials.
        /// </summary>
        private string UsbStickHash { get; set; }
        public bool IsSuccessfullyLoaded { get; private set; }

        public LiMaTypeInfo()
        {
            SetToDefault();
        }

        public LiMaTypeInfo(LiMaType type, string schoolName, string firstName, string lastName, string email, string licenceKey, string usbStickSerienNummer)
        {
            Type = type;
            SchoolName = schoolName;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            LicenceKey = licenceKey;
            // A null or empty serial leaves the hash empty, so no USB stick is bound.
            if (!string.IsNullOrEmpty(usbStickSerienNummer))
                UsbStickHash = LicenceExtractor.GenerateHashCode(usbStickSerienNummer);
            else
                UsbStickHash = string.Empty;
            IsSuccessfullyLoaded = true;
        }

        /// <summary>
        /// A missing file yields defaults rather than an exception.
        /// </summary>
        public LiMaTypeInfo(string filePath)
        {
            if (File.Exists(filePath))
                LoadFromEncryptedFile(filePath);
            else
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
            // Defaults also count as successfully loaded, so the flag turns false only when XML
            // parsing fails.
            IsSuccessfullyLoaded = true;
        }

        private void LoadFromEncryptedAppLicenceFile()
        {
            LoadFromEncryptedFile(GetEncryptedAppLicenceFile());
        }

        public string GetEncryptedAppLicenceFile()
        {
            Process currentProcess = Process.GetCurrentProcess();
            // The path has no extension: a process named "LicenceManager" maps to a file
            // "LicenceManager" in the application base directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, currentProcess.ProcessName);
        }

        public bool CheckUsbSerialNumber(string serialNumber)
        {
            return string.Compare(LicenceExtractor.GenerateHashCode(serialNumber), UsbStickHash) == 0;
        }

        public void LoadFromEncryptedFile(string filePath)
        {
            // A missing file leaves all fields as they were.
            if (File.Exists(filePath))
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    var cryptedText = new StreamReader(fs).ReadToEnd();

                    string xmlFormat = Encryption.DecryptString(cryptedText, Password);
                    LoadFromXml(xmlFormat);
                }
            }
        }

        public void LoadFromXml(string xmlFormat)
        {
            // Empty text leaves the fields unchanged. If parsing fails, fields assigned before the
            // failure keep their new values and only the flag is cleared.
            if (!string.IsNullOrEmpty(xmlFormat))
            {
                try
                {
                    XElement element = XElement.Parse(xmlFormat);
                    // The root element name is not checked, only the attribute and child names
                    // that SaveEncrypted writes.
                    Type = AsType(element.Attribute("Type").GetValueOrDefault("Unknown"));
                    SchoolName = element.Element("SchoolName").GetValueOrDefault(string.Empty);
                    FirstName = element.Element("FirstName").GetValueOrDefault(string.Empty);
                    LastName = element.Element("LastName").GetValueOrDefault(string.Empty);
                    Email = element.Element("Email").GetValueOrDefault(string.Empty);
                    LicenceKey = element.Element("LicenceKey").GetValueOrDefault(string.Empty);
                    UsbStickHash = element.Element("UsbStickHash").GetValueOrDefault(string.Empty);
                }
                catch
                {
                    IsSuccessfullyLoaded = false;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a missing file. Otherwise plainText receives the file's
        /// still-encrypted content, and the return value is the decrypted text.
        /// </summary>
        public static string GetDecryptedText(string filePath, ref string plainText)
        {
            if (!File.Exists(filePath))
                return string.Empty;

            string cryptedText;
            using (FileStream fs = File.OpenRead(filePath))
            {
                cryptedText = new StreamReader(fs).ReadToEnd();
                plainText = cryptedText;
                return Encryption.DecryptString(cryptedText, Password);
            }
        }

        public void SaveEncrypted(string filePath)
        {
            XElement root = new XElement("JallerixLiMa");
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
            // File.OpenWrite does not truncate, so deleting first keeps a shorter new text from
            // leaving the tail bytes of the old file.
            if (File.Exists(filePath))
                File.Delete(filePath);

            using (FileStream fs = File.OpenWrite(filePath))
            {
                StreamWriter sw = new StreamWriter(fs);
                string cryptedText = Encryption.EncryptString(plainText, Password);

                sw.Write(cryptedText);
                sw.Flush();
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, mirroring the names that Type.ToString() writes,
        /// and anything else becomes Unknown.
        /// </summary>
        private LiMaType AsType(string value)
        {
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

        public void UpdateLicenceKeyOnUsbStick(string validLicenceKey)
        {
            // For any other licence type the call does nothing.
            if (Type == LiMaType.UsbBinded)
            {
                if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory))
                {
                    // Reloading first replaces all in-memory fields with the file's current
                    // contents, so only the key differs in what gets saved.
                    LoadFromEncryptedAppLicenceFile();

                    //Muss auf dem richtigen USB-Stick stehen.
                    if (LiMa.IsRunningOnRightUsbStick())
                    {
                        // The backup must exist before the file is overwritten, so that a failed
                        // save can be undone.
                        BackUpLicenceFile();
                        try
                        {
                            LicenceKey = validLicenceKey;
                            SaveEncrypted(GetEncryptedAppLicenceFile());
                            DeleteBackUpFile();
                        }
                        catch (Exception)
                        {
                            // Restoring and reloading keeps both the file and memory on the old
                            // key before the exception is passed on.
                            RollBackLicenceFile();
                            LoadFromEncryptedAppLicenceFile();
                            throw;
                        }
                    }
                    else
                        throw new LiMaException("Die Lizenz kann auf diesem USB-Stick nicht eingetragen werden.");
                }
                else
                    throw new LiMaException("Die Lizenz konnte nicht eingetragen werden, da der USB-Stick nicht eingesteckt ist.");
            }
        }

        private void BackUpLicenceFile()
        {
            string filePath = GetEncryptedAppLicenceFile();
            // The backup is the licence file path with "$" appended, and it replaces any earlier
            // backup.
            File.Copy(filePath, filePath + "$", true);
        }

        private void RollBackLicenceFile()
        {
            string filePath = GetEncryptedAppLicenceFile();
            string backUpFile = filePath + "$";
            if (File.Exists(backUpFile))
            {
                // Failures while restoring are swallowed, so the caller still sees the original
                // save exception.
                try
                {
                    File.Copy(backUpFile, filePath, true);
                    DeleteBackUpFile();
                }
                catch
                { }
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
