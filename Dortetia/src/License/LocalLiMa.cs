/*
 * Runs the program's licence check at start-up. StartLernsoftwareLicenseProtection picks a path
 * from the loaded licence type. The key-based path validates the stored licence and checks the
 * database against the program type. If the licence or its rights fail, it lets the user
 * relicense, in a separate helper process unless already elevated, and then repeats the check. The
 * USB path requires the right stick and applies the licence data stored with the type info. On
 * failure it offers an upgrade dialog but still refuses this start. Both paths return true only
 * when the program may continue.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CommonLib.Shared;
using Shared.Lizenz;
using Dortetia.Properties;
using CommonLib.Generics;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace Dortetia.License
{
    static class LocalLiMa
    {
        /// <summary>
        /// Shown in both paths when the licence loads but grants no rights or the database check
        /// fails; Yes leads to relicensing.
        /// </summary>
        private const string WrongLicence = "Die Lizenz für dieses Softwareprodukt existiert nicht oder ist ungültig! \r\n\r\nWenn Sie das Programm nutzen möchten,  müssen Sie eine geeignete Lizenz erwerben. \r\n\r\nMöchten Sie jetzt eine gültige Lizenz für dieses Produkt eingeben?";
        private const string WrongLicenceCapture = "Ungültiger Lizenzschlüssel";

        #region StartLernsoftwareLicenseProtection

        /// <summary>
        /// Startet die Lernsoftware Lizenzprüfung. 
        /// Für alle PCs, die Lernsoftware unterstützen.
        /// </summary>
        internal static bool StartLernsoftwareLicenseProtection()
        {
            // Without a licence-type file (Unknown) the key decides, as with KeyBased; only a
            // USB-bound licence takes the other path.
            if (LiMaTypeInfo.LoadedInstance.Type != LiMaType.UsbBinded)
            {
                return StartKeyBasedLicenceProtection();
            }
            else if (LiMaTypeInfo.LoadedInstance.Type == LiMaType.UsbBinded)
            {
                return StartUsbBindedLicenceProtection();
            }
            else
            {
                NewMessageBox.Show(String.Format(Resources.STR_LoadError, Application.ProductName, "0x000001"), Resources.STR_Fehler, MessageBoxIcon.Error);
                return false;
            }
        }

		/// <summary>
		/// Loops until the licence validates and grants rights, or the user cancels. Each
		/// relicensing run that does not return Cancel restarts the whole check, so a licence
		/// written by the helper is read and validated again.
		/// </summary>
		private static bool StartKeyBasedLicenceProtection()
        {
            bool restart = true;
            while (restart)
            {
                if (LiMa.ReadLicenseDataAndValidate())
                {
                    LiMa.InitDiagnosticInfoValues();
                    bool dbresult = DorteTia.Datenbank.Datenbankverwaltung.CheckDatabase(LiMa.ProgramType);
                    // A failed database check and missing rights lead to the same prompt.
                    if (LicenseRightsManager.HasNoRights || !dbresult)
                    {
                        if (NewMessageBox.Show_ScreenCenter(WrongLicence, WrongLicenceCapture, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            // From the helper process only exit code 0 gives OK; any other exit
                            // code, like a missing helper or an exception, comes back as Cancel
                            // and ends the start.
                            if (StartLicencingInOtherProcess(LicensingModus.Upgrade) != DialogResult.Cancel)
                            {
                                continue;
                            }
                            else return false; //Abbrechen
                        }
                        else return false;//Abbrechen
                    }
                    return true;
                }
                else if (StartLicencingInOtherProcess(LicensingModus.Protection) != DialogResult.Cancel)
                {
                    continue;
                }
                else break;
            }
            return false;
        }

        /// <summary>
        /// Without admin rights the licensing runs in the external helper and waits for it. With
        /// admin rights it runs in this process: Upgrade shows LicenseWindow and returns its
        /// result, and any other mode calls StartGlobalLicenseProtection and reports OK. Cancel is
        /// the default result.
        /// </summary>
        internal static DialogResult StartLicencingInOtherProcess(LicensingModus mode)
        {
            var result = DialogResult.Cancel;
            if (IsElevated == false)
            {
                using (var proc = new Process())
                {
                    // The helper is expected in the application base directory; if it is absent,
                    // only an error box is shown and Cancel is returned.
                    string licmanName = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "flslicman.exe");
                    try
                    {
                        if (File.Exists(licmanName))
                        {
                            proc.StartInfo.FileName = licmanName;
                            proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                            // Passes the app path, escaped user names and mail, the mode by enum
                            // name (e.g. mod=Upgrade) and any /db: start argument. With no /db:
                            // argument this becomes an empty quoted argument.
                            proc.StartInfo.Arguments = String.Format("\"pth={0}\" \"uln={1}\" \"ufn={2}\" \"uem={3}\" mod={4} \"{5}\" "
                                , CurrentAppPath
                                , EscapeArgument(DiagnosticInfo.UserName)
                                , EscapeArgument(DiagnosticInfo.UserVorame)
                                , EscapeArgument(DiagnosticInfo.UserMailAddress)
                                , mode
                                , GetDataBaseArgument());
                            proc.Start();
                            // Blocks the caller until the helper exits, so its exit code is
                            // available on the next line.
                            proc.WaitForExit();
                            if (proc.ExitCode == 0) result = DialogResult.OK;
                            Console.WriteLine("-----------------------------------------");
                            Console.WriteLine("Licence Process ExitCode -> " + proc.ExitCode);
                            Console.WriteLine("-----------------------------------------");
                        }
                        else
                        {
                            //Pfad nicht sichtbar machen
                            NewMessageBox.Show_ScreenCenter("Starten Sie bitte die Anwendung als Administrator.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    catch { }
                }
            }
            else
            {

                if (mode == LicensingModus.Upgrade)
                {
                    LiMa.ReadLicenseDataAndValidate();
                    var lw = new Shared.Lizenz.LicenseWindow(LicensingModus.Upgrade);//Direktes Labeln geht hier nicht da wir in einem anderen Prozess sind.

                    result = lw.ShowDialog();
                }
                else
                {
                    LiMa.StartGlobalLicenseProtection();
                    result = DialogResult.OK;
                }
            }
            return result;
        }

        /// <summary>
        /// Escapes a value for a quoted Windows command-line argument. Backslashes before a quote
        /// are doubled and the quote escaped: a"b becomes a\"b, and x\" becomes x\\\". Trailing
        /// backslashes are doubled, e.g. dir\ becomes dir\\, so they cannot escape the closing
        /// quote. Null and empty are returned unchanged.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (String.IsNullOrEmpty(value)) return value;
            return Regex.Replace(Regex.Replace(value, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1");
        }

		/// <summary>
		/// Any exception while reading the Windows identity counts as not elevated, which sends
		/// licensing to the helper process.
		/// </summary>
		internal static bool IsElevated
		{
			get
			{
				try
				{
					var identity = WindowsIdentity.GetCurrent();
					var principal = new WindowsPrincipal(identity);
					return principal.IsInRole(WindowsBuiltInRole.Administrator); //UAC enabled Instanz -> dann nicht nötig
				}
				catch { return false; }
			}
		}

		/// <summary>
		/// Path of the running executable, built from the base directory and the AppDomain's
		/// friendly name, and passed to the helper as pth.
		/// </summary>
		private static string CurrentAppPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName); }
		}

        /// <summary>
        /// Returns the first command-line argument starting with /db: in any letter case,
        /// unchanged, so "/DB:x" stays "/DB:x"; returns an empty string when there is none.
        /// </summary>
        private static string GetDataBaseArgument()
        {
            var param = Environment.GetCommandLineArgs();
            foreach (var item in param)
            {
                if (item.ToLower().StartsWith("/db:"))
                {
                    return item;
                }
            }
            return String.Empty;
        }
        #endregion



        /// <summary>
        /// Startet die Lernsoftware Lizenzprüfung für USB-Sticks.
        /// </summary>
        private static bool StartUsbBindedLicenceProtection()
        {
            // The stick check comes first; both failure branches below show the same load error
            // code.
            if (LiMa.IsRunningOnRightUsbStick())
            {
                // The licence data come from the loaded type info rather than from the user.
                if (LiMa.SetLicenceData(LiMaTypeInfo.LoadedInstance.FirstName, LiMaTypeInfo.LoadedInstance.LastName, LiMaTypeInfo.LoadedInstance.Email, LiMaTypeInfo.LoadedInstance.LicenceKey))
                {
                    // The USB context flag is set before CheckDatabase runs.
                    DorteTia.Datenbank.Datenbankverwaltung.IsUsbStickContext = true;
                    if (DorteTia.Datenbank.Datenbankverwaltung.CheckDatabase(LiMa.ProgramType) && !LicenseRightsManager.HasNoRights)//Datenbank prüfen wegen Warn und Error
                    {
                        return true;
                    }
                    else
                    {
                        if (NewMessageBox.Show_ScreenCenter(WrongLicence, WrongLicenceCapture, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            // The upgrade runs in this process; after it succeeds, the user is
                            // told to restart, and this start returns false either way.
                            var lw = new Shared.Lizenz.LicenseWindow(LicensingModus.Upgrade);//Direktes Labeln geht hier nicht da wir in einem anderen Prozess sind.
                            if (lw.ShowDialog() == DialogResult.OK)
                            {
                                NewMessageBox.Show("Um die Änderungen wirksam zu machen starten Sie bitte das Programm noch ein Mal.", "Hinweis", MessageBoxIcon.Information);
                            }
                        }
                        return false;
                    }
                }
                else
                {
                    NewMessageBox.Show(String.Format(Resources.STR_LoadError, Application.ProductName, "0x000002"), Resources.STR_Fehler, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                NewMessageBox.Show(String.Format(Resources.STR_LoadError, Application.ProductName, "0x000002"), Resources.STR_Fehler, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
