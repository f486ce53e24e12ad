/*
 * Serves the splash screen, about dialog, product name, icon, contact link and design data from
 * one IKundenDesign instance held in a static field. The static constructor creates it once, on
 * first use of the class. It looks for FLDesignKunde.dll in the application base directory and
 * uses the first exported type implementing an interface named IKundenDesign. If none is found, it
 * falls back to DesignManager.CommonDesign. It then fills the design's data package from the
 * database info row and the license type. An exception there escapes the static constructor, so
 * the class fails to initialize.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using Dortetia.Common.Design;
using Dortetia.Common.Helper;
using Dortetia.Design;
using DorteTia.Datenbank;
using FlCommon.Generics;

namespace Dortetia
{
    /// <summary>
    /// Klasse die das Custom-Design aus der geladenen Assembly lädt.
    /// Liefert uns die Splashstartscreendaten.
    /// </summary>
    internal static class KundenDesignLoader
    {
        private const string KundenDesignFile = "FLDesignKunde.dll";

        /// <summary>
        /// IKundenDesign Implemenation
        /// </summary>
        private static IKundenDesign Design;
        private static BitmapFrame _progIcon;

        static KundenDesignLoader()
        {
            LadeKundenDesignDll();
        }

        private static void LadeKundenDesignDll()
        {
            try
            {
                string kundenDesign = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, KundenDesignFile);
                if (File.Exists(kundenDesign))
                {
                    var assembly = Assembly.LoadFile(kundenDesign);
                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        // The interface is matched by its simple name only, so a type from the DLL
                        // qualifies if any interface it implements is called IKundenDesign.
                        var kundenDesignInterface = type.GetInterface("IKundenDesign");

                        if (kundenDesignInterface != null)
                        {
                            // If the created object does not cast to this program's IKundenDesign,
                            // Design stays null, the loop still stops, and the common design is
                            // used below.
                            Design = Activator.CreateInstance(type) as IKundenDesign;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Load errors are reported and do not stop startup. The fallback below still
                // applies.
                ErrorHandling.CommonExceptionHandling(ex);
            }

            if (Design == null)
                Design = DesignManager.CommonDesign;

            // Runs for both the customer and the common design, so every design gets the database
            // and license data.
            Design.DesignDaten = GetDataPackageByUsingDbAndLicenceData();
        }

        private static DesignDataPackage GetDataPackageByUsingDbAndLicenceData()
        {
            try
            {
                var datarow = Datenbankverwaltung.GetInstance().GetInfoRow();

                DesignDataPackage package = new DesignDataPackage();
                // Builds "<license type>.<entry assembly version> DB.<Version column> Release".
                // The same text goes to the diagnostic info and to the package.
                string version = Shared.Lizenz.LiMa.LicenseType.ToString() + "." + System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                version += " DB." + datarow.GetDataAsString("Version") + " Release";
                CommonLib.Shared.DiagnosticInfo.FullSoftwareVersion = version;
                package.FullSoftwareVersion = version;
                package.DataBaseLastModification = datarow.GetDataAsString("LetzteAenderung");

                package.ProgramTitleFromDb = datarow.GetDataAsString("Titel");
                // The title from the database is also published to the diagnostic info, separate
                // from the design's own ProductName.
                CommonLib.Shared.DiagnosticInfo.ProductTitleByDesign = package.ProgramTitleFromDb;

                package.IsVokabelModus = Datenbankverwaltung.GetInstance().IsVokabelEnabled;

                return package;
            }
            catch (Exception )
            {
                throw;
            }
        }

        internal static Splash Splash
        {
            get
            {
                return Design.Splash;
            }
        }

        public static Window AboutDialog
        {
            get
            {
                return Design.AboutDialog;
            }
        }

        internal static string ProductName
        {
            get
            {
                return Design.ProductName;
            }
        }

        internal static BitmapFrame ProgramIcon
        {
            get
            {
                // Caches the first non-null icon. A null AppIcon is requested again on every call.
                if (_progIcon != null)
                    return _progIcon;

                _progIcon = Design.AppIcon;
                return _progIcon;
            }
        }

        internal static DesignDataPackage DesignDaten
        {
            get 
            { 
                return Design.DesignDaten; 
            }
        }

        internal static string KontaktLink
        {
            get { return Design.KontaktLink; }
        }

        /// <summary>
        /// Setzt Icon für Fenster.
        /// </summary>
        internal static void SetWindowIcon(Window window)
        {
            // A null window is ignored. Errors while getting or setting the icon are swallowed,
            // and the window keeps its current icon.
            if (window != null)
            {
                try
                {
                    if (ProgramIcon != null)
                        window.Icon = ProgramIcon;
                }
                catch
                {
                }
            }
        }
    }
}
