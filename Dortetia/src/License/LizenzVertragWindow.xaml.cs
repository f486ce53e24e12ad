/*
 * Shows the license agreement, loaded as RTF from "Lizenzvertrag.rtf" in the application base
 * directory. The file is read in the constructor after InitializeComponent, which creates
 * tbLicence. If the file is missing, the window closes and the constructor throws
 * FileNotFoundException, so the code creating the window receives that exception.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace Dortetia.License
{
    /// <summary>
    /// Interaction logic for LizenzVertragWindow.xaml
    /// </summary>
    [SuppressMessage("Naming convention", "CA1707:Der Bezeichner darf keine Unterstriche enthalten.")]
    public partial class LizenzVertragWindow : Window
    {
        public LizenzVertragWindow()
        {
            this.InitializeComponent();

            this.ReadLicenceFromHardDrive();
        }

        private void ReadLicenceFromHardDrive()
        {
            var licenceFile = new FileInfo(Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Lizenzvertrag.rtf"));
            if (licenceFile.Exists)
            {
                // The range spans the whole document, so loading the file replaces whatever
                // content tbLicence had.
                TextRange textRange = new TextRange(tbLicence.Document.ContentStart, tbLicence.Document.ContentEnd);
                using (var stream = licenceFile.OpenRead())
                {
                    textRange.Load(stream, DataFormats.Rtf);
                }
            }
            else
            {
                this.Close();
                throw new FileNotFoundException("Der Lizenzvertrag konnte nicht gefunden werden!");
            }
        }
    }
}
