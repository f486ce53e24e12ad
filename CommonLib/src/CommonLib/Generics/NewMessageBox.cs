using System.Drawing;
using System.Windows.Forms;
using CommonLib.Shared;

namespace CommonLib.Generics
{
    /// <summary>
    /// Einheitliche Meldungsboxen der Programme, angezeigt durch die InternalMessageBox.
    /// </summary>
    public static class NewMessageBox
    {
        private static Image separatorBlau;

        /// <summary>
        /// Blaue Trennlinie ueber den Buttons der Boxen und Dialoge.
        /// </summary>
        public static Image SeparatorBlau
        {
            get
            {
                if (separatorBlau == null)
                {
                    Bitmap bmp = new Bitmap(400, 2);
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.Clear(Color.SteelBlue);
                    separatorBlau = bmp;
                }
                return separatorBlau;
            }
        }

        public static DialogResult Show(string text, string caption, MessageBoxIcon icon)
        {
            return Show(text, caption, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (InternalMessageBox box = new InternalMessageBox(text, caption, buttons, icon))
                return box.Show();
        }

        /// <summary>
        /// Box mit "Nicht mehr anzeigen": eine gespeicherte Antwort wird ohne Anzeige zurueckgegeben.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, IBenutzerdaten benutzer, string boxName)
        {
            DialogResult gespeichert = benutzer.GetDaten("SHOW_AGAIN_" + boxName, DialogResult.None);
            if (gespeichert != DialogResult.None)
                return gespeichert;

            using (InternalMessageBox box = new InternalMessageBox(text, caption, buttons, icon, benutzer, boxName))
                return box.Show();
        }

        /// <summary>
        /// Fuer Meldungen, bevor ein Hauptfenster existiert: mittig auf dem Bildschirm.
        /// </summary>
        public static DialogResult Show_ScreenCenter(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (InternalMessageBox box = new InternalMessageBox(text, caption, buttons, icon))
            {
                box.StartPosition = FormStartPosition.CenterScreen;
                return box.Show();
            }
        }
    }
}
