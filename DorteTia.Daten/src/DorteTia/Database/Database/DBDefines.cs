/*
 * Gathers the database column names as string constants, split into nested static classes so each
 * set is reached as DBDefines.Frage.Punkte and the like. Being const, every value is copied into
 * the calling code at compile time, so renaming a column here only takes effect in other
 * assemblies after they are rebuilt. Several sets reuse the same string, such as "ID" or "Name".
 */
namespace Dortetia.Database.Database
{
    /// <summary>
    /// Diese Klasse stellt die Spaltennamen der Datenbanktabellen zur Verfügung.
    /// </summary>
    public static class DBDefines
    {
        /// <summary>
        /// These three sit directly on the outer class rather than in a nested one;
        /// ThemaBeschreibung holds "Kurzbeschreibung", the same string as
        /// Fragebogen.Kurzbeschreibung.
        /// </summary>
        public const string ThemaId = "ID";
        public const string ThemaName = "Name";
        public const string ThemaBeschreibung = "Kurzbeschreibung";

        public static class Anlage
        {
            /// <summary>
            /// Holds the same string as TeilgruppenFragenNr.ID, so both resolve to identical column
            /// text.
            /// </summary>
            public const string TeilgruppenID = "TeilgruppenID";

            public const string Datei = "Datei";
        }

        public static class Bild
        {
            public const string ID = "ID";
            public const string Datei = "Datei";
            public const string Beschreibung = "Beschreibung";
            public const string Teildateien = "Teildateien";
            public const string BildTyp = "BildTyp";
            public const string AnhangZusatzInfo = "AnhangZusatzInfo";
            public const string ShowInWindow = "ShowInWindow";
            /// <summary>
            /// Lists the seven constants above in declaration order, for example AllColumns[0] is
            /// "ID" and AllColumns[6] is "ShowInWindow"; as static readonly it is read at run time
            /// rather than inlined, and a new Bild constant appears here only if it is added to the
            /// initializer by hand.
            /// </summary>
            public static readonly string[] AllColumns = { ID, Datei, Beschreibung, Teildateien, BildTyp, AnhangZusatzInfo, ShowInWindow };
        }

        public static class Einstellungen
        {
            public const string VirtualThemenEnabled = "VirtualThemenEnabled";
            public const string VirtualThemenAnzahlDefault = "VirtualThemenAnzahlDefault";
            public const string VirtualThemenAnzahlMin = "VirtualThemenAnzahlMin";
            public const string TabExtraName = "TabExtraName";
            public const string TabExtraPos = "TabExtraPos";
        }

        public static class Frage
        {
            public const string Nr = "Nr";
            /// <summary>
            /// The member is called Text but the stored column name is "Frage", the same as the
            /// nested class name.
            /// </summary>
            public const string Text = "Frage";
            public const string Punkte = "Punkte";
            public const string TypID = "TypID";
            public const string BildFrage = "BildFrage";
            public const string BildAntwort = "BildAntwort";
            public const string Musterantwort = "Musterantwort";

            // MPC-Daten
            public const string MPCAntwort = "Alternative";
            /// <summary>
            /// Seven numbered columns follow the unnumbered MPCAntwort; each value is the stem
            /// "Alternative" with the digit appended, for example MPCAntwort3 holds "Alternative3".
            /// </summary>
            public const string MPCAntwort1 = "Alternative1";
            public const string MPCAntwort2 = "Alternative2";
            public const string MPCAntwort3 = "Alternative3";
            public const string MPCAntwort4 = "Alternative4";
            public const string MPCAntwort5 = "Alternative5";
            public const string MPCAntwort6 = "Alternative6";
            public const string MPCAntwort7 = "Alternative7";
            /// <summary>
            /// Same pattern: stem "IstRichtig" plus digits 1 through 7, matching the digits of the
            /// Alternative series.
            /// </summary>
            public const string MPCIstRichtig = "IstRichtig";
			public const string MPCIstRichtig1 = "IstRichtig1";
            public const string MPCIstRichtig2 = "IstRichtig2";
            public const string MPCIstRichtig3 = "IstRichtig3";
            public const string MPCIstRichtig4 = "IstRichtig4";
            public const string MPCIstRichtig5 = "IstRichtig5";
            public const string MPCIstRichtig6 = "IstRichtig6";
            public const string MPCIstRichtig7 = "IstRichtig7";

            // MPC-Bilder
            public const string MPCBildAntwort = "BildAlternative";

			/// <summary>
			/// BildAlternative1 through BildAlternative7 repeat the stem-plus-digit scheme a third
			/// time, and all three series stop at 7.
			/// </summary>
			public const string MPCBildAntwort1 = "BildAlternative1";

            public const string MPCBildAntwort2 = "BildAlternative2";

            public const string MPCBildAntwort3 = "BildAlternative3";

            public const string MPCBildAntwort4 = "BildAlternative4";

            public const string MPCBildAntwort5 = "BildAlternative5";

            public const string MPCBildAntwort6 = "BildAlternative6";

            public const string MPCBildAntwort7 = "BildAlternative7";
        }

        public static class FrageVokabel
        {
            /// <summary>
            /// Unlike Frage.Nr, whose value is "Nr", this number column is named "VokNr".
            /// </summary>
            public const string Nr = "VokNr";
            public const string Deutsch = "Deutsch";
            public const string Englisch = "Englisch";
            public const string DKorrektur = "DKorrektur";
            public const string EKorrektur = "EKorrektur";
            public const string DAlternativen = "DAlternativen";
            public const string EAlternativen = "EAlternativen";
            public const string DBeispieltext = "DBeispieltext";
            public const string EBeispieltext = "EBeispieltext";
            public const string Anmerkung = "Anmerkung";
        }

        public static class Fragebogen
        {
            public const string ID = "ID";
            /// <summary>
            /// The same "Name" string appears in Fragebogen, Gruppen, GruppenScheinInfo and
            /// Teilfragebogen, as well as in ThemaName.
            /// </summary>
            public const string Name = "Name";
            public const string Kurzbeschreibung = "Kurzbeschreibung";
            public const string GehtSoPunkteText = "GehtSoPunkteText";
            public const string GutPunkteText = "GutPunkteText";
            /// <summary>
            /// The value is "SchlechtPunkteText", matching GehtSoPunkteText and GutPunkteText,
            /// while the member name omits "Punkte".
            /// </summary>
            public const string SchlechtText = "SchlechtPunkteText";
            public const string Starthinweis = "Starthinweis";
        }
        public static class Gruppen
        {
            /// <summary>
            /// The ID value here is "GruppenID", not the plain "ID" used by Bild, Fragebogen and
            /// Teilfragebogen.
            /// </summary>
            public const string ID = "GruppenID";
            public const string Name = "Name";
            public const string Beschreibung = "Beschreibung";
            public const string ZielSchein = "ZielSchein";
            public const string VorhandeneScheine = "VorhandeneScheine";
            public const string IsMessageGruppe = "IsMessageGruppe";
            public const string IsPreferedMessageGruppe = "IsPreferedMessageGruppe";

            public const string Prioritaet = "Prioritaet";
        }

        public static class GruppenExtInfo
        {
            public const string IsEnabled = "IsEnabled";
            public const string Beschreibung = "Beschreibung";
            public const string Frage1WelcherZielschein = "Frage1WelcherZielschein";
            public const string Frage2IstScheinVorhanden = "Frage2IstScheinVorhanden";
            public const string Frage3WelcherScheinVorhanden = "Frage3WelcherScheinVorhanden";
            public const string Modus = "Modus";
        }

        public static class GruppenScheinInfo
        {
            /// <summary>
            /// Likewise uses a prefixed value, "ScheinID".
            /// </summary>
            public const string ID = "ScheinID";
            public const string Name = "Name";
        }

        public static class Hilfetext
        {
            public const string Titel = "Titel";
            public const string Link = "Link";
            public const string Hilfetyp = "Hilfetyp";
        }

        public static class Info
        {
            public const string Titel = "Titel";
            public const string Untertitel = "Untertitel";
            public const string Version = "Version";
            public const string Autor = "Autor";
            public const string LetzteAenderung = "LetzteAenderung";
            public const string IstVokabelAktiv = "IstVokabelAktiv";
        }

        public static class Teilfragebogen
        {
            /// <summary>
            /// Plain "ID" again, identical to Fragebogen.ID and Bild.ID.
            /// </summary>
            public const string ID = "ID";
            public const string Name = "Name";
            public const string GehtSoPunkte = "GehtSoPunkte";
            public const string GutPunkte = "GutPunkte";
            public const string Zeit = "Zeit";
            public const string AutogeneratedEnabled = "AutogeneratedEnabled";
            public const string AutogeneratedAnzahl = "AutogeneratedAnzahl";
        }
        public static class TeilgruppenFragenNr
        {
            /// <summary>
            /// Again "TeilgruppenID", matching Anlage.TeilgruppenID rather than a plain "ID".
            /// </summary>
            public const string ID = "TeilgruppenID";
            public const string FragenNrMin = "FragenNrMin";
            public const string FragenNrMax = "FragenNrMax";
        }
    }
}
