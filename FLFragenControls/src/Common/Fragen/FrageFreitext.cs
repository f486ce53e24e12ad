using System.Data;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Helper;
using Dortetia.FragenControls.FragenControls;

namespace Dortetia.Common.Fragen
{
    /// <summary>
    /// A free text question: the learner types an answer, compares it with the model answer and
    /// grades it himself.
    /// </summary>
    public class FrageFreitext : FrageBase
    {
        private string _userAntwort = string.Empty;
        private eKenntnisstand _userBezogeneEntscheidung = eKenntnisstand.NichtUeberpruft;

        public FrageFreitext(DataRow row, eFragenControlMode startingMode)
            : base(row, startingMode)
        {
            CurrentKenntnisStand = eKenntnisstand.NichtUeberpruft;
        }

        /// <summary>
        /// The model answer.
        /// </summary>
        public string Antwort
        {
            get { return DataRow.GetDataAsString("Musterantwort"); }
        }

        public string UserAntwort
        {
            get { return _userAntwort; }
            set
            {
                _userAntwort = value ?? string.Empty;
                NotifyPropertyChanged("UserAntwort");
            }
        }

        /// <summary>
        /// The learner's own grade. It is stored for the question and ends the correction
        /// (CORRECTION_TREE_IO), which lets the window score it.
        /// </summary>
        public eKenntnisstand UserBezogeneEntscheidung
        {
            get { return _userBezogeneEntscheidung; }
            set
            {
                _userBezogeneEntscheidung = value;
                CurrentKenntnisStand = value;
                FragenInfo.SetKenntnisstand(value);
                NotifyPropertyChanged("UserBezogeneEntscheidung");
                SetControlMode(eFragenControlMode.CORRECTION_TREE_IO);
            }
        }

        public override bool IsDatenEingegeben
        {
            get { return UserAntwort.Trim().Length > 0; }
        }

        public override bool IsDatenVorhanden
        {
            get { return UserAntwort.Length > 0; }
        }

        public override bool IsRichtigBeantwortet
        {
            get { return CurrentKenntnisStand == eKenntnisstand.Richtig; }
        }

        public override void ClearUserInput()
        {
            UserAntwort = string.Empty;
            _userBezogeneEntscheidung = CurrentKenntnisStand = eKenntnisstand.NichtUeberpruft;
            CurrentControlMode = initialControlMode;
        }
    }
}
