/*
 * Runs an exam built from a questionnaire number. It shows the exam window, grades each
 * sub-questionnaire by points, stores the overall grade once, and lets the user build a repeat
 * catalog from selected topics and knowledge levels. Control goes from Start through the
 * constructor (CollectData) into Execute. Execute loops over ShowAuswertungsfenster and
 * CreateNewFragenkatalog until the user closes or picks a non-empty selection.
 * ShowAuswertungsfenster must run before CreateNewFragenkatalog, because it sets
 * m_auswertungsStand, which the catalog filter reads. The class state is shared between these
 * steps.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using CommonLib.Generics;
using Dortetia.Common;
using Dortetia.Common.Auswertung;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using DorteTia.Benutzer;
using DorteTia.Auswahldefinition;
using Dortetia.FragenkatalogTools;
using Dortetia.Statistic.Windows;
using Dortetia.Statistic.Manager;
using Dortetia.Windows;

namespace Dortetia.Pruefung
{
    internal class PruefungsRun
    {
        #region Properties

        /// <summary>
        /// Set on the first evaluation so that later rounds of Execute's loop do not store the
        /// grade and statistics again.
        /// </summary>
        private bool m_resultSaved;
        private PruefungDefinition m_pruefungsDefinition;
        private FragenKatalog m_fragenKatalog;
        /// <summary>
        /// Snapshot taken on the first evaluation. It is passed by ref to WindowAuswertung and then
        /// used to filter repeat questions.
        /// </summary>
        private AuswertungsStand m_auswertungsStand;

        #endregion

        #region ctor

        private PruefungsRun()
        {
        }


        internal PruefungsRun(int a_fragebogenNr)
        {
            CollectData(a_fragebogenNr);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The definition drives both the question selection and the catalog texts. Time limit,
        /// start hint and title come from the Fragebogen row, and the subtitle is the name prefixed
        /// with "Prüfungsbogen: ".
        /// </summary>
        private void CollectData(int a_fragebogenNr)
        {
            m_pruefungsDefinition = PruefungsGenerator.CreatePruefungsDefinition(a_fragebogenNr);
            var fragendefinition = PruefungsGenerator.CreateFragenDefinition(m_pruefungsDefinition);

            m_fragenKatalog = FragenkatalogGenerator.CreateFragenkatalog(string.Empty, fragendefinition, eFragenControlMode.ModeFrageStarten);
            m_fragenKatalog.ZeitVorgabeInMinuten = m_pruefungsDefinition.GetZeit();
            m_fragenKatalog.Starthinweis = m_pruefungsDefinition.Fragebogen.GetDataAsString("Starthinweis");
            m_fragenKatalog.Titel = m_pruefungsDefinition.Fragebogen.GetDataAsString("Name");
            m_fragenKatalog.UnterTitel = "Prüfungsbogen: " + m_pruefungsDefinition.Fragebogen.GetDataAsString("Name");
        }

        /// <summary>
        /// Builds a run only to hand back its catalog, without showing windows or saving results.
        /// </summary>
        internal static FragenKatalog CreatePruefungsFragenkatalog(int a_fragebogenNr)
        {
            return new PruefungsRun(a_fragebogenNr).m_fragenKatalog;
        }

        private void ShowStarthinweis()
        {
            // A hint that is null, empty or only whitespace shows no message.
            if (m_fragenKatalog.Starthinweis != null && string.IsNullOrEmpty(m_fragenKatalog.Starthinweis.Trim()) == false)
            {
                NewMessageBox.Show(m_fragenKatalog.Starthinweis, "Prüfung starten...", System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// For each sub-questionnaire row, counts its questions per knowledge level and sums their
        /// points, then grades the row against its thresholds. Example: with GutPunkte 20,
        /// GehtSoPunkte 12 and a sum of 15, the row gets GehtSo. The text shows the GutPunkte value
        /// as the minimum.
        /// </summary>
        private List<TeilpruefungStatistik> CreateTeilpruefungErgebnisliste()
        {
            List<TeilpruefungStatistik> teilpruefungErgebnisList = new List<TeilpruefungStatistik>();
            
            foreach (DataRow teilpruefung in m_pruefungsDefinition.TeilFragebogen)
            {
                var teilFragebogenNr = teilpruefung.GetDataAsInt("ID");
                var item = new TeilpruefungStatistik();
                item.Name = teilpruefung.GetDataAsString("Name");
                item.Nr = teilFragebogenNr;
                var dict = StatistikKonverter.CreateEmptyDict();

                // FragenNr is indexed by the row's ID, giving that sub-questionnaire's question
                // numbers.
                var fragen = m_pruefungsDefinition.FragenNr[teilFragebogenNr];

                int summeTeilpruefungPunkte = 0;
                AuswertungsStand aktuellerAuswertungsstand = m_fragenKatalog.GetAuswertungsstand();
                var aktuellerKenntnisstandDict = aktuellerAuswertungsstand.KenntnisstandAktuell;
                var aktuellePunkteDict = aktuellerAuswertungsstand.PunkteAktuell;
                
                foreach (var fragenNr in fragen)
                {
                    if (aktuellerKenntnisstandDict.ContainsKey(fragenNr))
                    {
                        dict[aktuellerKenntnisstandDict[fragenNr]]++;
                    }
                    else
                    {
                        // Questions with no entry in the current state count as Unbekannt.
                        dict[eKenntnisstand.Unbekannt]++;
                    }

                    //Pruefungspunkte berechnen
                    if(aktuellePunkteDict.ContainsKey(fragenNr))
                    {
                        summeTeilpruefungPunkte += aktuellePunkteDict[fragenNr];
                    }
                }

                //Teilpruefung errechnen
                if(summeTeilpruefungPunkte >= teilpruefung.GetDataAsInt("GutPunkte"))
                {
                    item.Kenntnisstand = eKenntnisstand.Gut;
                }
                else if(summeTeilpruefungPunkte >= teilpruefung.GetDataAsInt("GehtSoPunkte"))
                {
                    item.Kenntnisstand = eKenntnisstand.GehtSo;
                }
                else
                {
                    item.Kenntnisstand = eKenntnisstand.Schlecht;
                }

                item.Wertungstext = string.Format(" - Ihre Punkte: {0} (Mindestpunktzahl: {1})", summeTeilpruefungPunkte.ToString(), teilpruefung.GetDataAsInt("GutPunkte"));

                item.Statistik = StatistikKonverter.Convert(dict);
                teilpruefungErgebnisList.Add(item);
            }
            return teilpruefungErgebnisList;
        }

        /// <summary>
        /// Combines the per-row grades into one. The result is Gut only if no row is GehtSo or
        /// Schlecht. Otherwise it is GehtSo when Gut plus GehtSo rows outnumber Schlecht rows.
        /// Example: 2 Gut and 1 Schlecht gives 3 &gt; 1, so GehtSo. 1 Gut and 2 Schlecht gives 1
        /// &gt; 2 false, so Schlecht.
        /// </summary>
        private eKenntnisstand GetGesamtKenntnisstand(List<TeilpruefungStatistik> a_teilPruefungsList, out string ergebnistext)
        {
            ergebnistext = string.Empty;
            var kenntnisstand = eKenntnisstand.Schlecht;

            int gutCount = 0;
            int gehtsoCount = 0;
            int schlechtCount = 0;

            foreach (TeilpruefungStatistik pruefungsErgebnisItem in a_teilPruefungsList)
            {
                switch (pruefungsErgebnisItem.Kenntnisstand)
                {
                    case eKenntnisstand.Gut:
                        gutCount++;
                        break;
                    case eKenntnisstand.GehtSo:
                        gehtsoCount++;
                        break;
                    case eKenntnisstand.Schlecht:
                        schlechtCount++;
                        break;
                    // Any other level, such as Unbekannt, counts as Schlecht.
                    default:
                        schlechtCount++;
                        break;
                }
            }

            if (gehtsoCount + schlechtCount == 0)
            {
                kenntnisstand = eKenntnisstand.Gut;
            }
            else if (gehtsoCount + gutCount > schlechtCount)
            {
                kenntnisstand = eKenntnisstand.GehtSo;
            }
            else
            {
                kenntnisstand = eKenntnisstand.Schlecht;
            }

            // With several rows the text counts passed topics, e.g. "Bestandene Themengebiete:
            // 2/3". With one row it reuses that row's points text.
            if (a_teilPruefungsList.Count > 1)
            {
                ergebnistext = string.Format("Bestandene Themengebiete: {0}/{1}", gutCount, a_teilPruefungsList.Count);
            }
            else
            {
                ergebnistext = a_teilPruefungsList[0].Wertungstext;
            }
            return kenntnisstand;
        }

        /// <summary>
        /// Builds the results and overall grade, then picks the Fragebogen text column matching the
        /// grade. The final text is the grade, that text and the result text joined together. The
        /// grade is saved on the first call only, and the out values carry the user's repeat
        /// choices back to Execute.
        /// </summary>
        private eAuswertungDialogResult ShowAuswertungsfenster(Window a_owner, out eKenntnisstandAuswahl auswahl, out eFragenControlMode aktion, out int[] themenNrAuswahl)
        {
            string ergebnisText;
            var teilpruefungList = CreateTeilpruefungErgebnisliste();
            var kenntnisstand =  GetGesamtKenntnisstand(teilpruefungList, out ergebnisText);

            string pruefungstext;
            switch (kenntnisstand)
            {
                case eKenntnisstand.Gut:
                    pruefungstext = m_pruefungsDefinition.Fragebogen.GetDataAsString("GutPunkteText");
                    break;
                case eKenntnisstand.GehtSo:
                    pruefungstext = m_pruefungsDefinition.Fragebogen.GetDataAsString("GehtSoPunkteText");
                    break;
                default:
                    pruefungstext = m_pruefungsDefinition.Fragebogen.GetDataAsString("SchlechtPunkteText");
                    break;
            }

            ergebnisText = kenntnisstand.AsString() + ": " + pruefungstext + " " + ergebnisText;

            if (m_resultSaved == false)
            {
                var fragebogenNr = m_pruefungsDefinition.Fragebogen.GetDataAsInt("ID");
                // Stores the grade in the current user's exam info for this questionnaire ID.
                Benutzerverwaltung.Instance.Benutzerdaten.GetPruefungsInfo(fragebogenNr).SetKenntnisstand(kenntnisstand);

                m_resultSaved = true;

                // Taken only on the first call, so later rounds show and filter against the same
                // state.
                m_auswertungsStand = m_fragenKatalog.GetAuswertungsstand();

                Dortetia.Statistic.Manager.AuswertungsstandManager.Instance.Add(m_auswertungsStand);
            }

            eAuswertungDialogResult dialogResult;

            // Several sub-questionnaires get the extended dialog, which returns the user's topic
            // choice. With one, the topic selection is fixed to that row's ID.
            if (m_pruefungsDefinition.TeilFragebogen.Length > 1)
            {
                dialogResult = WindowAuswertungEx.ShowDialog(a_owner, m_auswertungsStand, kenntnisstand, ergebnisText, teilpruefungList, out auswahl, out aktion, out themenNrAuswahl);
            }
            else
            {
                dialogResult = WindowAuswertung.ShowDialog(a_owner, ref m_auswertungsStand, out auswahl, out aktion, ergebnisText);
                themenNrAuswahl = new[] { m_pruefungsDefinition.TeilFragebogen.First().GetDataAsInt("ID") };
            }

            return dialogResult;
        }


        /// <summary>
        /// Keeps questions from the chosen topics whose knowledge level overlaps the chosen level
        /// flags. It returns a catalog in direct-selection mode titled "Wiederholung", which may
        /// contain no questions.
        /// </summary>
        private FragenKatalog CreateNewFragenkatalog(eFragenControlMode a_fragencontrolMode, AuswertungsStand a_stand, eKenntnisstandAuswahl a_kenntnisstandAuswahl, int[] a_themenNr)
        {
            List<int> fragenliste = new List<int>();

            foreach (var teilFragebogen in m_pruefungsDefinition.TeilFragebogen)
            {
                var teilFragebogenNr = teilFragebogen.GetDataAsInt("ID");
                if (a_themenNr.Contains(teilFragebogenNr))
                {
                    foreach (var frageNr in m_pruefungsDefinition.FragenNr[teilFragebogenNr])
                    {
                        var kenntnisstand = FragenkatalogGeneratorWiederholung.GetKenntnisstandFromDict(a_stand.KenntnisstandAktuell, frageNr);
                        // Casts the question's eKenntnisstand to eKenntnisstandAuswahl and
                        // bit-tests it, so the filter depends on their numeric values lining up.
                        if ((a_kenntnisstandAuswahl & (eKenntnisstandAuswahl)kenntnisstand) > 0)
                        {
                            fragenliste.Add(frageNr);
                        }
                    }
                }
            }

            Fragendefinition def = new Fragendefinition();
            def.AuswahlModus = eAuswahlModus.AuswahlDirekt;
            def.Auswahl = fragenliste.ToArray();

            return FragenkatalogGenerator.CreateFragenkatalog("Wiederholung", def, a_fragencontrolMode);
        }

        #endregion

        #region static METHODEN
        /// <summary>
        /// Shows the start hint and the modal exam window, then the evaluation loop.
        /// a_isWiederholung ends true only when a non-empty repeat catalog was built.
        /// </summary>
        private void Execute(Window a_owner, out bool a_isWiederholung, out FragenKatalog a_fragenKatalogWiederholung)
        {
            ShowStarthinweis();
            WindowPruefung wnd = new WindowPruefung(m_fragenKatalog);
            wnd.Owner = a_owner;
            // Resets the owner's cursor before the modal exam window opens.
            a_owner.Cursor = System.Windows.Input.Cursors.Arrow;
            
            var dialogResult = wnd.ShowDialog();
            // ShowDialog returns bool?, so only an explicit false skips evaluation, and a null
            // result still proceeds.
            if (dialogResult == false)
            {
                a_isWiederholung = false;
                a_fragenKatalogWiederholung = null;
                return;  //===>
            }

            a_isWiederholung = false;
            a_fragenKatalogWiederholung = null;

            while (true)
            {
                eKenntnisstandAuswahl auswahl;
                eFragenControlMode aktion;
                int[] themenNrAuswahl;
                var resultAuswertung = ShowAuswertungsfenster(a_owner, out auswahl, out aktion, out themenNrAuswahl);
                // Close ends with a_isWiederholung false, but a_fragenKatalogWiederholung can
                // still hold an empty catalog from an earlier round.
                if (resultAuswertung == eAuswertungDialogResult.Close)
                {
                    return;  //===>
                }

                a_fragenKatalogWiederholung = CreateNewFragenkatalog(aktion, m_auswertungsStand, auswahl, themenNrAuswahl);
                a_isWiederholung = false;

                // An empty selection shows a message and reopens the evaluation, which does not
                // save again because of m_resultSaved.
                if (a_fragenKatalogWiederholung.AnzahlFragen > 0)
                {
                    break;  //===>
                }

                //Zeige erneut Auswertungsfenster wenn keine Fragen ausgewaehlt wurde.
                NewMessageBox.Show("Ihre Fragenauswahl enthält keine Fragen. Bitte ändern Sie Ihre Auswahl oder beenden Sie Ihre Abfrage.", "Ihre Fragenauswahl", System.Windows.Forms.MessageBoxIcon.Information);
            }

            a_isWiederholung = true;
        }

        /// <summary>
        /// Entry point. The out values tell the caller whether to run the returned repeat catalog.
        /// </summary>
        internal static void Start(int a_pruefungsNr, Window a_owner, out bool a_isWiederholung, out FragenKatalog a_fragenKatalogWiederholung)
        {
            PruefungsRun pruefung = new PruefungsRun(a_pruefungsNr);
            pruefung.Execute(a_owner, out a_isWiederholung, out a_fragenKatalogWiederholung);
        }
        #endregion

    }
}
