/*
 * Extends the multiple-choice question so that when the user sets one proposal, the user's input
 * on every other proposal is reset.
 */
using System.Data;
using System.Collections.Generic;
using Dortetia.Common.Fragen;

namespace Dortetia.FragenControls.FragenData
{
    /// <summary>
    /// Class that encapsulates a database frage that is single choice.
    /// </summary>
    public class FrageSingleChoice : FrageMultipleChoice
    {
        public FrageSingleChoice(DataRow db, eFragenControlMode startingMode)
            : base(db, startingMode)
        {
        }


        /// <summary>
        /// Initializes the list of antwortvorschlaege
        /// </summary>
        protected override List<AntwortVorschlag> GetAntwortListeFromDataRow()
        {
            var antwortvorschlaege = base.GetAntwortListeFromDataRow();

            foreach (var antwortvorschlag in antwortvorschlaege)
            {
                // This runs once per built list, because the base class caches the list after the
                // first build.
                antwortvorschlag.OnAnswerSetByUserEvent += EnsureSingleChoice;
            }
            return antwortvorschlaege;
        }

        private void EnsureSingleChoice(AntwortVorschlag modifiedVorschlag)
        {
            // Unsetting an answer leaves the other proposals untouched; only a set answer clears
            // the rest.
            if (!modifiedVorschlag.UserAnswer) return;
            foreach (AntwortVorschlag antwortVorschlag in AntwortVorschlagsListe)
            {
                if (antwortVorschlag != modifiedVorschlag)
                {
                    // The proposal that raised the event is skipped, so its own new answer is
                    // kept.
                    antwortVorschlag.ResetUserEingabe();
                }
            }
        }
    }
}
