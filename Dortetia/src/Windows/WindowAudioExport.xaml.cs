/*
 * Exports every question of a catalogue into a folder the user picks, as an MP3 file named after
 * its number. The static Show asks for the folder and then opens this window modally. Once the
 * window has rendered, each question's speech is written as WAV to memory on a worker thread,
 * resampled to 44.1 kHz and encoded with Media Foundation. Failures are collected as question
 * numbers and do not stop the run. After the dialog closes, the caller reads
 * NotExportedAufgabenNummern and SelectNotExportedRequested from the returned window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dortetia.Common.Fragen;
using NAudio.MediaFoundation;
using NAudio.Wave;

namespace Dortetia.Windows
{
    /// <summary>
    /// Exportiert die Fragen eines Katalogs als gesprochene MP3-Dateien ("Nummer.mp3") in einen Ordner.
    /// </summary>
    public partial class WindowAudioExport : Window
    {
        private readonly FragenKatalog _katalog;
        private readonly string _ordner;

        /// <summary>
        /// Der Benutzer möchte die nicht exportierten Fragen im Hauptfenster auswählen.
        /// </summary>
        public bool SelectNotExportedRequested { get; private set; }

        /// <summary>
        /// Filled in catalogue order during the export; complete only once the window has closed.
        /// </summary>
        public List<int> NotExportedAufgabenNummern { get; } = new List<int>();

        private WindowAudioExport(FragenKatalog katalog, string ordner)
        {
            InitializeComponent();
            KundenDesignLoader.SetWindowIcon(this);
            _katalog = katalog;
            _ordner = ordner;
            // The bar advances once per question in AlleFragen, so it reaches Maximum only if that
            // count equals AnzahlFragen.
            progress.Maximum = katalog.AnzahlFragen;
        }

        /// <summary>
        /// Fragt nach dem Zielordner und exportiert; null, wenn nichts zu melden ist.
        /// </summary>
        public static WindowAudioExport Show(Window owner, FragenKatalog katalog)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = "Ordner für die MP3-Dateien wählen" })
            {
                // Cancelling the folder choice returns null without creating the window.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return null;
                var window = new WindowAudioExport(katalog, dialog.SelectedPath) { Owner = owner };
                // ShowDialog blocks until the window closes, so the returned window already holds
                // the results.
                window.ShowDialog();
                return window;
            }
        }

        /// <summary>
        /// ContentRendered fires after the first render, so the status text is visible before the
        /// work starts.
        /// </summary>
        private async void Window_ContentRendered(object sender, EventArgs e)
        {
            tbStatus.Text = "Die Fragen werden exportiert...";
            // Media Foundation must be started before the resampler and the encoder are used.
            MediaFoundationApi.Startup();
            foreach (IFrageBase frage in _katalog.AlleFragen.ToList())
            {
                // Each question is awaited before the next starts, so exports run one at a time;
                // the await resumes on the UI thread, where the list and the progress bar are
                // updated.
                if (!await Task.Run(() => Exportiere(frage)))
                    NotExportedAufgabenNummern.Add(frage.Nummer);
                progress.Value++;
            }

            // Example: with 50 questions and 3 failures the status reads "47 von 50 Fragen…",
            // followed by the three numbers.
            int exportiert = _katalog.AnzahlFragen - NotExportedAufgabenNummern.Count;
            tbStatus.Text = string.Format("{0} von {1} Fragen wurden nach '{2}' exportiert.", exportiert, _katalog.AnzahlFragen, _ordner);
            if (NotExportedAufgabenNummern.Count > 0)
                tbStatus.Text += " Nicht exportiert: " + string.Join(", ", NotExportedAufgabenNummern);
            btnNichtExportierte.IsEnabled = NotExportedAufgabenNummern.Count > 0;
            // Enabled only now, so the close button cannot end the window in the middle of an
            // export.
            btnSchliessen.IsEnabled = true;
        }

        private bool Exportiere(IFrageBase frage)
        {
            try
            {
                using (var wave = new MemoryStream())
                {
                    frage.SprachAusgabe.SpeichereFrageUndAntwort(wave);
                    // Rewinds the stream so the reader starts at the WAV header that was just
                    // written.
                    wave.Position = 0;
                    // The MP3 encoder of Windows takes 32, 44.1 or 48 kHz; voices speak at 16 or 22.05 kHz.
                    using (var reader = new WaveFileReader(wave))
                    using (var resampler = new MediaFoundationResampler(reader, new WaveFormat(44100, 16, reader.WaveFormat.Channels)))
                        MediaFoundationEncoder.EncodeToMp3(resampler, Path.Combine(_ordner, frage.Nummer + ".mp3"));
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure while speaking, resampling, encoding or writing counts as "not
                // exported" for that question.
                return false;
            }
        }

        private void btnNichtExportierte_Click(object sender, RoutedEventArgs e)
        {
            // The caller reads this flag after ShowDialog returns and selects the failed
            // questions.
            SelectNotExportedRequested = true;
            Close();
        }
    }
}
