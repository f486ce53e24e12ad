using System;
using System.Data;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.FragenControls;
using Dortetia.FragenControls.VocCorrector;
using Dortetia.FragenControls.Properties;

namespace Dortetia.FragenControls.FragenData
{
    /// <summary>
    /// Wrapper class for database vokabel frage. Holds the current selected
    /// question direction and gets vocabel entries from frage.
    /// </summary>
    public class FrageVokabel : FrageBase, IVokabel
    {
        private string _userTextAntwort;
        private System.Windows.Documents.FlowDocument _correctedAntwort;

        /// <summary>
        /// Flages if Vokabel input (the user answer) has been changed
        /// </summary>
        private bool IsDirty { get; set; }

        /// <summary>
        /// Gets the current question direction.
        /// </summary>
        public eAbfrageRichtung Richtung { get; private set; }

        /// <summary>
        /// Gets the example sentence in foreign language.
        /// </summary>
        public string VokabelBeispiel { get; private set; }

        /// <summary>
        /// Gets the vokabel translation to answer on.
        /// </summary>
        public string AntwortVokabel { get; private set; }

        /// <summary>
        /// Gets the example sentence of translated vokabel.
        /// </summary>
        public string AntwortVokabelBeispiel { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="FrageVokabel"/> class.
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="def">The aufgabenDefinition.</param>
        public FrageVokabel(DataRow db, eFragenControlMode startingMode, Fragendefinition def)
            : base(db, startingMode)
        {
            // RandomPerVocabel is not resolved per vocabulary here. It starts as GermanEnglish,
            // and ChangeRichtung can set another direction later.
            Richtung = def.AbfrageRichtung == eAbfrageRichtung.RandomPerVocabel ? eAbfrageRichtung.GermanEnglish : def.AbfrageRichtung;
            _userTextAntwort = string.Empty;
            _correctedAntwort = new System.Windows.Documents.FlowDocument();
            // Must run after Richtung is set, because the columns are chosen by direction.
            // SprachAusgabe is created last, after all texts are filled.
            InitVokabelnFromDatabase();

            SprachAusgabe = new AudioSupportVokabel(this);
        }

        /// <summary>
        /// Initializes the vokabel sentences from database. Uses the current Richtung
        /// for choosing the right (german/english) entry.
        /// </summary>
        private void InitVokabelnFromDatabase()
        {
            var db = DataRow;
            var eng = db.GetDataAsString("Englisch");
            var deu = db.GetDataAsString("Deutsch");
            var engExample = db.GetDataAsString("EBeispieltext");
            var deuExample = db.GetDataAsString("DBeispieltext");

            // GermanEnglish shows the English word as the task and expects the German word as the
            // answer. Both example texts stay empty when no English example is stored.
            if (Richtung == eAbfrageRichtung.GermanEnglish)
            {
                _aufgStellText = Resources.Str_English + eng;
                VokabelBeispiel = string.IsNullOrEmpty(engExample) ? string.Empty : Resources.Str_Example + engExample;
                AntwortVokabel = Resources.Str_Deutsch + deu;
                AntwortVokabelBeispiel = string.IsNullOrEmpty(engExample) ? string.Empty : Resources.Str_Beispiel + deuExample;
            }
            else
            {
                _aufgStellText = Resources.Str_Deutsch + deu;
                VokabelBeispiel = string.IsNullOrEmpty(engExample) ? string.Empty : Resources.Str_Beispiel + deuExample;
                AntwortVokabel = Resources.Str_English + eng;
                AntwortVokabelBeispiel = string.IsNullOrEmpty(engExample) ? string.Empty : Resources.Str_Example + engExample;
            }
        }

        public void ChangeRichtung(eAbfrageRichtung newRichtung)
        {
            // The same direction keeps the current texts. Otherwise all texts, including the task
            // text, are rebuilt.
            if (newRichtung == Richtung) return;

            Richtung = newRichtung;
            InitVokabelnFromDatabase();
        }

        /// <summary>
        /// Gets the text of a user answer.
        /// </summary>
        public string UserAntwort
        {
            get { return _userTextAntwort; }
            set
            {
                _userTextAntwort = value;
                // Null or whitespace-only input leaves IsDirty as it is. The setter never clears
                // IsDirty; only ClearUserInput does.
                if (value != null && !string.IsNullOrEmpty(value.Trim()))
                {
                    IsDirty = true;
                    NotifyPropertyChanged("IsDatenEingegeben");
                }
                NotifyPropertyChanged("UserAntwort");
            }
        }

        public System.Windows.Documents.FlowDocument CorrectedAntwort
        {
            get { return _correctedAntwort; }
            private set
            {
                _correctedAntwort = value;
                NotifyPropertyChanged("CorrectedAntwort");
            }
        }

        public override void SetControlMode(eFragenControlMode mode)
        {
            // The same mode is not graded again. Every other mode starts from the plain task text,
            // so the example sentence is appended to it once only.
            if (mode == CurrentControlMode) return;
            InitVokabelnFromDatabase();

            // ContentPreview is graded the same way as FragenPreview.
            if (mode == eFragenControlMode.ContentPreview)
            {
                mode = eFragenControlMode.FragenPreview;
            }
            if (mode == eFragenControlMode.FragenPreview)
            {
                // correct answer and show on label
                AufgabenStellungText = AufgabenStellungText + Environment.NewLine + Environment.NewLine + VokabelBeispiel;
                // The user answer is checked against the row in the current direction. The
                // resulting level is what IsRichtigBeantwortet later reads.
                var result = Corrector.DoCorrection(UserAntwort, DataRow, Richtung);
                CorrectedAntwort = result.ResultDoc;
                CurrentKenntnisStand = result.Kenntnisstand;
                FragenInfo.SetKenntnisstand(result.Kenntnisstand);
            }
            else if (mode == eFragenControlMode.SolutionView)
            {
                //set label text
                AufgabenStellungText = AufgabenStellungText + Environment.NewLine + Environment.NewLine + VokabelBeispiel;
                // show the correct answer on out textblock
                CorrectedAntwort = Corrector.GetAnswer(DataRow, Richtung);
            }
            base.SetControlMode(mode);
        }

        public override bool IsDatenEingegeben
        {
            get { return IsDirty; }
        }

        public override bool IsDatenVorhanden
        {
            get
            {
                // Whitespace-only input counts as present here, but not as entered in
                // IsDatenEingegeben.
                return !string.IsNullOrEmpty(UserAntwort);
            }
        }

        public override bool IsRichtigBeantwortet
        {
            get
            {
                // Only Perfekterfolg counts as correct. The level is set by grading in
                // FragenPreview.
                return CurrentKenntnisStand == eKenntnisstand.Perfekterfolg;
            }
        }

        /// <summary>
        /// Clears the input fields.
        /// </summary>
        public override void ClearUserInput()
        {
            UserAntwort = string.Empty;
            // Must be reset here, because setting an empty answer does not clear the flag.
            IsDirty = false;
            CorrectedAntwort = new System.Windows.Documents.FlowDocument();
            CurrentControlMode = initialControlMode;
        }
    }
}
