namespace Shared.Lizenz
{
    using System;
    using System.Windows.Forms;
    using CommonLib.Shared;
    using FlCommon.Generics;

    internal static class LiMa
    {
        #region Member

        internal static RegData LicenseData { get; set; }
        internal static string ProgramType { get { return LicenseData.Key.ProgramType; } }
        internal static char LicenseType { get { return LicenseData.Key.LicenceType; } }
        internal static char LicenceVersion { get { return LicenseData.Key.KeyVersion; } }
        internal static byte LicencedModels { get { return LicenseData.Key.LicencedModels; } }
        internal static Int64 LicenceNumber { get { return LicenseData.Key.Number; } }

        #endregion Member

        #region Konstruktor

        static LiMa()
        {
            LicenseData = new RegData();
        }

        #endregion Konstruktor

        #region Externe Funktionen

        /// <summary>
        /// Fragt die Lizenzdaten so lange ab, bis eine gültige Lizenz vorliegt.
        /// </summary>
        internal static void StartGlobalLicenseProtection()
        {
            // allgemeinen Lizenzcheck durchführen
            while (ReadLicenseDataAndValidate() == false)
            {
                using (LicenseWindow lw = new LicenseWindow(LicensingModus.Protection))
                {
                    lw.ShowDialog();
                }
            }

            InitDiagnosticInfoValues();
        }

        /// <summary>
        /// Lesen der Lizenzdaten
        /// </summary>
        /// <returns></returns>
        internal static bool ReadLicenseDataAndValidate()
        {
#pragma warning disable 184
            try
            {
                VelneTix.Lizenz.FileReg.ResetInstance();

                if (VelneTix.Lizenz.FileReg.Instance != null)
                {
                    LicenseData.LastName = VelneTix.Lizenz.FileReg.Instance.UserName;
                    LicenseData.FirstName = VelneTix.Lizenz.FileReg.Instance.UserVorName;
                    LicenseData.UserMail = VelneTix.Lizenz.FileReg.Instance.Email;
                    LicenseData.Key = new LicenceKey(VelneTix.Lizenz.FileReg.Instance.LicenceKey);
                }
                else
                {
                    return false;
                }
            }
#pragma warning restore 184
            catch
            {
                return false;
            }
            return LicenseData.Key.IsValid;
        }

        internal static bool SetLicenceData(string firstName, string lastname, string mail, string licenceKey)
        {
            LicenseData.LastName = lastname;
            LicenseData.FirstName = firstName;
            LicenseData.UserMail = mail;
            LicenseData.Key = new LicenceKey(licenceKey);


            InitDiagnosticInfoValues();
            return LicenseData.Key.IsValid;
        }

        internal static bool IsRunningOnRightUsbStick()
        {
            if (LiMaTypeInfo.LoadedInstance.Type != LiMaType.UsbBinded)
                return false;
            
            System.IO.DriveInfo drive = Helper.GetDriveOfRunningApplication();

            if (drive == null)
                return false;

            USB.USBDevice usbDevice = USB.FindDriveLetter(drive.Name);
            
            if (usbDevice == null)
                return false;

            return LiMaTypeInfo.LoadedInstance.CheckUsbSerialNumber(usbDevice.SerialNumber);
        }

        #endregion Externe Funktioen

        internal static void InitDiagnosticInfoValues()
        {
            CommonLib.Shared.DiagnosticInfo.UserName = LicenseData.LastName;
            CommonLib.Shared.DiagnosticInfo.UserVorame = LicenseData.FirstName;
            CommonLib.Shared.DiagnosticInfo.UserMailAddress = LicenseData.UserMail;
            CommonLib.Shared.DiagnosticInfo.LicenceKey = LicenseData.Key.Serial;
        }

        internal static void TerminateApplication()
        {
            Application.Exit();
            // Früher wurde das Beenden auf Shutdown delegiert, gibt es aber in .NET nicht, demzufolge nun der harte Weg
            // bei der Lizenzierung gibt es also kein Beenden des Programms über den vernünftigen Weg
            Environment.Exit(88);
        }

        internal static string CompileMode
        {
            get
            {
#if DEBUG
                return "DEBUG";
#else
                return "RELEASE";
#endif
            }
        }
    }
}
