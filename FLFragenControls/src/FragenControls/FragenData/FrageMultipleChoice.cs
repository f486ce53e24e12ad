/*
 * Wraps a question's DataRow as a list of answer proposals. The list is built on first access from
 * numbered columns, shuffled and cached. Each proposal's IsDirty change is raised again as
 * IsDatenEingegeben. The entered, present and correct flags are worked out over the whole list.
 * Switching into preview grades the question and stores the grade in CurrentKenntnisStand and
 * FragenInfo before the base class handles the mode. ClearUserInput resets every proposal and
 * restores the starting mode.
 */
using System.Collections.Generic;
using System.Data;
using Dortetia.Common.Fragen;
using System.ComponentModel;
using Dortetia.Common.Helper;
using DorteTia.Auswahldefinition;
using Dortetia.FragenControls.FragenControls;

namespace Dortetia.FragenControls.FragenData
{
    /// <summary>
    /// Class that encapsulates a database frage that is multiple choice.
    /// </summary>
    public class FrageMultipleChoice : FrageBase
    {
        /// <summary>
        /// Stays null until AntwortVorschlagsListe is first read; after that the same shuffled list
        /// is returned, so the order does not change between reads.
        /// </summary>
        private List<AntwortVorschlag> _antwortVorschlaege;

        public FrageMultipleChoice(DataRow db, eFragenControlMode mode)
            : base(db, mode)
        {
        }

        /// <summary>
        /// Property that lists all belonging antwortvorschlaege for this frage.
        /// </summary>
        public List<AntwortVorschlag> AntwortVorschlagsListe
        {
            get
            {
                if (_antwortVorschlaege != null) return _antwortVorschlaege;

                _antwortVorschlaege = GetAntwortListeFromDataRow();

                return _antwortVorschlaege;
            }
        }

        /// <summary>
        /// Initializes the list of antwortvorschlaege
        /// </summary>
        protected virtual List<AntwortVorschlag> GetAntwortListeFromDataRow()
        {
            // create antwortvorschlaege
            var listAntworten = new List<AntwortVorschlag>(4);
            // Column names are numbered from 1, so the loop reads Alternative1, IstRichtig1 and
            // BildAlternative1 first.
            var nr = 1u;
            string text;
            string primBildName;
            // Reading stops at the first number where both text and picture name are empty. For
            // example, if Alternative1 to 3 are filled and number 4 is empty, the list gets three
            // proposals and the loop ends after reading number 4. Numbers after such a gap are
            // never read.
            do
            {
                text = DataRow.GetDataAsString("Alternative" + nr);
                var isCorrect = DataRow.GetDataAsBool("IstRichtig" + nr);
                primBildName = DataRow.GetDataAsString("BildAlternative" + nr);
                nr++;

                if (!string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(primBildName))
                {
                    var newVorschlag = new AntwortVorschlag(this, text, isCorrect, primBildName);
                    // This subscription lets a change to a single proposal update the question's
                    // IsDatenEingegeben binding.
                    newVorschlag.PropertyChanged += newVorschlag_PropertyChanged;
                    listAntworten.Add(newVorschlag);
                }
            } while (!(string.IsNullOrEmpty(text) && string.IsNullOrEmpty(primBildName)));

            // mix the multiple choice list
            listAntworten.MixElements();

            // The order is shuffled once, just before the result is cached.
            return listAntworten;
        }

        private void newVorschlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other proposal property changes are ignored; only IsDirty affects whether data
            // counts as entered.
            if (e.PropertyName == "IsDirty") NotifyPropertyChanged("IsDatenEingegeben");
        }

        public override bool IsDatenEingegeben
        {
            get
            {
                foreach (var antwortVorschlag in AntwortVorschlagsListe)
                {
                    if (antwortVorschlag.IsDirty) return true;
                }

                return false;
            }
        }

        public override bool IsDatenVorhanden
        {
            get
            {
                foreach (var antwortVorschlag in AntwortVorschlagsListe)
                {
                    if (antwortVorschlag.UserAnswer) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Correct only if every proposal is answered correctly. An empty list yields true.
        /// </summary>
        public override bool IsRichtigBeantwortet
        {
            get
            {
                var perfCorrect = true;
                foreach (var antwortVorschlag in AntwortVorschlagsListe)
                {
                    // Because &= does not short-circuit, IsRichtigBeantwortet is still called on
                    // every proposal after a wrong one is found.
                    perfCorrect &= antwortVorschlag.IsRichtigBeantwortet();
                }
                return perfCorrect;
            }
        }

        public override void ClearUserInput()
        {
            foreach (var antwortVorschlag in AntwortVorschlagsListe)
            {
                antwortVorschlag.ResetUserEingabe();
            }
            // The mode is set back to the value the question started with.
            CurrentControlMode = initialControlMode;
        }

        public override void SetControlMode(eFragenControlMode mode)
        {
            // ContentPreview is handled exactly like FragenPreview.
            if (mode == eFragenControlMode.ContentPreview)
            {
                mode = eFragenControlMode.FragenPreview;
            }
            if (mode == eFragenControlMode.FragenPreview)
            {
                // Grading is all or nothing: Perfekterfolg if all proposals are right, otherwise
                // Misserfolg.
                var stand = IsRichtigBeantwortet ? eKenntnisstand.Perfekterfolg : eKenntnisstand.Misserfolg;
                CurrentKenntnisStand = stand;
                FragenInfo.SetKenntnisstand(stand);
            }

            // The base class receives the mapped mode, so it never sees ContentPreview.
            base.SetControlMode(mode);
        }

        public bool IsBilderAnkreuzAufgabe
        {
            // Only the first proposal is checked for a picture, and an empty list gives false.
            get { return AntwortVorschlagsListe.Count > 0 && AntwortVorschlagsListe[0].AnswerPicture != null; }
        }
    }
}
