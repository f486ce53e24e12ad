/*
 * Acts only when started with arguments. It hands the caller's path to FileReg, then runs either
 * upgrade licensing or the protection check depending on the parsed mode. If that step is
 * cancelled or fails, it terminates through LiMa.
 */
using VelneTix.Lizenz;
using Dortetia.License;
using System;
using System.Windows.Forms;
using Shared.Lizenz;

namespace LicenceManager
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            // Started without arguments, the program exits without showing anything.
            if (ArgsManager.Instance.ParamCount > 0)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                FileReg.PathOfCallingApplication = ArgsManager.Instance.CallingAppPath;

                if (ArgsManager.Instance.Modus == LicensingModus.Upgrade)
                {
                    if (LocalLiMa.StartLicencingInOtherProcess(LicensingModus.Upgrade) == DialogResult.Cancel)
                        LiMa.TerminateApplication();
                }
                else
                {
                    if (!LocalLiMa.StartLernsoftwareLicenseProtection())
                        LiMa.TerminateApplication();
                }
            }
        }
    }
}
