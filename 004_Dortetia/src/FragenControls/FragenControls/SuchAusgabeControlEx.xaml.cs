using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.Common.Media;

namespace Dortetia.FragenControls.FragenControls
{
    /// <summary>
    /// Interaktionslogik für SuchAusgabeControlEx.xaml
    /// </summary>
    public partial class SuchAusgabeControlEx : UserControl
    {
        public event EventHandler SelectionChanged;
        public bool IsSelected { get; private set; }

        public SuchAusgabeControlEx()
        {
            InitializeComponent();
            // In the designer, skip the event wiring and the database lookup so the control can be
            // drawn without a loaded database.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                suchListe.KatalogSelectionChanged += OnKatalogSelectionChanged;
                InitControls();
            }
        }

        private void InitControls()
        {
            IsVokabelMode = Datenbankverwaltung.GetInstance().IsVokabelEnabled;
            if (IsVokabelMode)
            {
                cbAbfrageRichtung.Visibility = Visibility.Visible;
            }

            // Clearing here sets the initial disabled state. The event it raises has no
            // subscribers yet during construction.
            Clear();
        }

        private bool IsVokabelMode { get; set; }

        public void SetSettingsToUserSettings()
        {
            suchListe.SetSettingsToUserSettings();
        }

        /// <summary>
        /// Mirrors the list's selection state so owners can read IsSelected when SelectionChanged
        /// fires.
        /// </summary>
        private void OnKatalogSelectionChanged(bool selected)
        {
            IsSelected = selected;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }

        private eAbfrageRichtung VokabelnAbfrageRichtung
        {
            get
            {
                // Returns 0 outside vocabulary mode, or when neither of the two entries is
                // selected.
                eAbfrageRichtung richtung = 0;
                if (IsVokabelMode)
                {
                    if(cbAbfrageRichtung.SelectedIndex == 0)
                        richtung = eAbfrageRichtung.VON;
                    else if (cbAbfrageRichtung.SelectedIndex == 1)
                        richtung = eAbfrageRichtung.NACH;
                }

                return richtung;
            }
        }

        public Fragendefinition GetFragendefinition()
        {
            var fragendefinition = new Fragendefinition
            {
                AuswahlModus = eAuswahlModus.UNBEANTWORTET,
                Auswahl = suchListe.GetSelectedFragen()
            };

            // Outside vocabulary mode, AbfrageRichtung keeps the default set by Fragendefinition.
            if (IsVokabelMode)
                fragendefinition.AbfrageRichtung = VokabelnAbfrageRichtung;

            return fragendefinition;
        }

        public void ShowSearchResult(FragenKatalog fragenkatalog)
        {
            suchListe.DataContext = fragenkatalog;
            // The buttons and the direction box are enabled only for a non-null, non-empty
            // catalog. This check runs after the new DataContext is set.
            btnClearAll.IsEnabled = btnSelectAll.IsEnabled = cbAbfrageRichtung.IsEnabled = suchListe.IsKatalogNotNullOrEmpty;
            if(suchListe.IsKatalogNotNullOrEmpty)
                sucheCounterLabel.Content = string.Format("Die Suche ergab {0} Treffer", fragenkatalog.AlleFragen.Count);
            else
                sucheCounterLabel.Content = "Die Suche ergab keine Treffer";
            // The label stays visible even with zero hits. Only Clear hides it again.
            sucheCounterLabel.Visibility = Visibility.Visible;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            suchListe.SelectOrDeselectAllQuestions();
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        public void Clear()
        {
            suchListe.DataContext = null;

            btnClearAll.IsEnabled = btnSelectAll.IsEnabled = cbAbfrageRichtung.IsEnabled = false;
            sucheCounterLabel.Visibility = Visibility.Collapsed;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }
    }

    /// <summary>
    /// Shared base for question items. It wraps the question's DataRow and notifies bindings of
    /// changes to the display state.
    /// </summary>
    [Serializable]
    public abstract class FrageBase : INotifyPropertyChanged, IFrageBase, IDisposable
    {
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

        internal Func<int, List<FrageZusatzInfo>> FuncGetFrageZusatzinfos { private get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected FrageBase(DataRow row, eFragenControlMode mode)
        {
            DataRow = row;
            initialControlMode = mode;
            _currentControlMode = mode;
            // Starting knowledge state until a derived class sets its own.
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
                if (_aufgStellText != null) return _aufgStellText;

                // The text is cached after the first read, so the split below runs only once. A
                // null "Frage" value leaves the cache null, and the row is read again on the next
                // access.
                _aufgStellText = _aufgStellText ?? DataRow.GetDataAsString("Frage");
                if (!string.IsNullOrEmpty(_aufgStellText))
                {
                    try
                    {
                        // The marker splits the text into the task part and SplittedText. For
                        // example, "Die Hauptstadt von <{0}> ist Paris" gives "Die Hauptstadt von"
                        // and "ist Paris". Text after a second marker is dropped.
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

            // An assigned value replaces the cache as it is. The getter then returns it without
            // splitting, and SplittedText keeps its earlier value.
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
                // IsCorrected changes only through this setter. The constructor writes the mode
                // field directly, so a question created in a correction mode starts with
                // IsCorrected false.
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
                // The list loads lazily, once per item. It stays null until
                // FuncGetFrageZusatzinfos is assigned, and the lookup is tried again on every read
                // while the list is null.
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
