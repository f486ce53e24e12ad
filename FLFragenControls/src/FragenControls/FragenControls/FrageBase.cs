/*
 * Holds the state every question type shares: the database row that number, points, topic and task
 * text come from, the control mode and knowledge level, and the selection flags bound views follow
 * through PropertyChanged. Subclasses supply the input checks and ClearUserInput. The task text is
 * read lazily and split at a "<{0}>" marker. Help texts come through a delegate the owner must set
 * before they are read. The user's progress is not stored here but looked up by Nummer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.Common.Media;

namespace Dortetia.FragenControls.FragenControls
{
    [Serializable]
    public abstract class FrageBase : INotifyPropertyChanged, IFrageBase, IDisposable
    {
        /// <summary>
        /// Unchanged after construction, so a subclass can return to the starting mode when input
        /// is cleared, as FrageFreitext.ClearUserInput does.
        /// </summary>
        protected readonly eFragenControlMode initialControlMode;
        private eFragenControlMode _currentControlMode;
        private List<FrageZusatzInfo> m_hilfetexte;
        protected string _aufgStellText;
        private bool _actual;
        private bool _selected;

        public abstract bool IsDatenEingegeben { get; }

        public abstract bool IsDatenVorhanden { get; }

        public abstract bool IsRichtigBeantwortet { get; }

        public abstract void ClearUserInput();

        public DataRow DataRow { get; private set; }

        public eFragentyp Fragentyp
        {
            get { return (eFragentyp)DataRow.GetDataAsInt("TypID"); }
        }

        public int Nummer { get; private set; }

        public int Punkte { get; private set; }

        public bool IsEnabled { get; set; }

        public bool IsCorrected { get; private set; }

        /// <summary>
        /// Set by the owner of the question and called with Nummer; until it is set, ZusatzInfos
        /// stays null.
        /// </summary>
        internal Func<int, List<FrageZusatzInfo>> FuncGetFrageZusatzinfos { private get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected FrageBase(DataRow row, eFragenControlMode mode)
        {
            DataRow = row;
            initialControlMode = mode;
            _currentControlMode = mode;
            // DREIMAL_RICHTIG marks a question not graded yet, which the Kenntnisstand converter
            // shows as empty; a subclass may replace it, as FrageFreitext sets NichtUeberpruft.
            CurrentKenntnisStand = eKenntnisstand.DREIMAL_RICHTIG;
            IsEnabled = true;
            Nummer = DataRow.GetDataAsInt("Nr");
            Punkte = DataRow.GetDataAsInt("Punkte");
            AufgabenBilder = new BildInfos(this);
            AntwortBilder = new BildInfosAntwort(this);
            SprachAusgabe = new AudioSupport(this);
        }

        public string Thema
        {
            get { return DataRow.GetDataAsString("Name"); }
        }

        public string AufgabenStellungText
        {
            get
            {
                // The parsed text is cached; if the row has no task text the field stays null and
                // the row is read again on the next call.
                if (_aufgStellText != null) return _aufgStellText;

                _aufgStellText = _aufgStellText ?? DataRow.GetDataAsString("Frage");
                if (!string.IsNullOrEmpty(_aufgStellText))
                {
                    try
                    {
                        // The check ensures the split yields at least two parts, and only the
                        // first two are used, e.g. "Complete <{0}> goes home" gives "Complete" as
                        // the task and "goes home" as SplittedText.
                        if (_aufgStellText.Contains("<{0}>"))
                        {
                            var splitt = _aufgStellText.Split(new[] { "<{0}>" }, StringSplitOptions.None);

                            _aufgStellText = splitt[0].Trim();
                            SplittedText = splitt[1].Trim();
                        }
                    }
                    catch
                    {

                    }
                }
                return _aufgStellText;
            }

            // Replaces the cached text without parsing for the marker and leaves SplittedText as
            // it was.
            protected set
            {
                _aufgStellText = value;
                NotifyPropertyChanged("AufgabenStellungText");
            }
        }

        public string SplittedText { get; private set; }

        public IBildInfos AufgabenBilder { get; private set; }

        public IBildInfos AntwortBilder { get; private set; }

        public AudioSupport SprachAusgabe { get; protected set; }

        public FragenInfo FragenInfo
        {
            // Looked up in the user data on every read; nothing is cached here.
            get { return Benutzerverwaltung.Instance.Benutzerdaten.GetFragenInfo(Nummer); }
        }

        public bool IsActual
        {
            get { return _actual; }

            set
            {
                _actual = value;
                NotifyPropertyChanged("IsActual");
            }
        }

        public bool IsSelected
        {
            get { return _selected; }

            set
            {
                _selected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public eKenntnisstand CurrentKenntnisStand { get; protected set; }

        public virtual eFragenControlMode CurrentControlMode
        {
            get { return _currentControlMode; }

            set
            {
                _currentControlMode = value;
                // Only these two modes count as corrected; CORRECTION_TREE_IO, set after a free
                // text grade, leaves IsCorrected false.
                IsCorrected = value == eFragenControlMode.CORRECTION || value == eFragenControlMode.CORRECTION_WITH_TUTORIAL_BTN;
                NotifyPropertyChanged("CurrentControlMode");
            }
        }

        public virtual void SetControlMode(eFragenControlMode mode)
        {
            CurrentControlMode = mode;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<FrageZusatzInfo> ZusatzInfos
        {
            get
            {
                // Loaded once on first read and cached, even when the delegate returns an empty
                // list.
                if (m_hilfetexte == null && FuncGetFrageZusatzinfos != null)
                    m_hilfetexte = FuncGetFrageZusatzinfos(Nummer);
                return m_hilfetexte;
            }
        }

        public void Dispose()
        {
            try
            {
                _aufgStellText = null;
                SplittedText = null;

                DataRow = null;
                ((IDisposable)AufgabenBilder).Dispose();
                ((IDisposable)AntwortBilder).Dispose();
            }
            catch
            {

            }
        }
    }
}
