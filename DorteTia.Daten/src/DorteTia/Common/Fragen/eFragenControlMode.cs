namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// Display and grading state of a question. Each file names the states in its own words;
	/// names with the same value are one state, and no switch holds two names of one state:
	/// QUESTION: the question alone (Lernen starts here, so "Alle auflösen" shows).
	/// SHOW_CORRECTION: the solution shown, nothing graded (QUESTION -Weiter-> here).
	/// VOCABULARY_INPUT: the answer is entered (Abfragen and the exam start here, so Abfragen
	/// keeps its evaluation buttons).
	/// CORRCTION_FREE_IO: grading asked for: multiple choice and vocabulary grade themselves at
	/// once (ContentPreview -> FragenPreview), free text waits for the learner's self-assessment;
	/// the exam's hand-in sets it.
	/// CORRECTION_TREE_IO: graded; the window scores it and IsCorrected is true (CORRECTION).
	/// Unbestimmt: the visualizers' default before a question is shown.
	/// </summary>
	public enum eFragenControlMode
	{
		Unbestimmt = 0,
		Anzeige = Unbestimmt,
		Test = Unbestimmt,

		QUESTION = 1,
		Lernen = QUESTION,
		Frage = QUESTION,
		Abfrage = QUESTION,
		OnlyAskText = QUESTION,

		SHOW_CORRECTION = 2,
		SolutionView = SHOW_CORRECTION,
		Loesung = SHOW_CORRECTION,
		Bewertung = SHOW_CORRECTION,
		MitKorrektur = SHOW_CORRECTION,

		VOCABULARY_INPUT = 3,
		ReAbfrageStatistikEnabled = VOCABULARY_INPUT,
		ModeFrageStarten = VOCABULARY_INPUT,
		ModusPruefung = VOCABULARY_INPUT,
		AbfrageAnkreuzeMultiple = VOCABULARY_INPUT,
		Eingabe = VOCABULARY_INPUT,
		MitAntwortEingabe = VOCABULARY_INPUT,

		CORRCTION_FREE_IO = 4,
		ContentPreview = CORRCTION_FREE_IO,
		PruefungAuswerten = CORRCTION_FREE_IO,
		EingabeUndBewertung = CORRCTION_FREE_IO,
		AbfrageResult = CORRCTION_FREE_IO,

		CORRECTION_TREE_IO = 5,
		FragenPreview = CORRECTION_TREE_IO,
		CORRECTION = CORRECTION_TREE_IO,
		CORRECTION_WITH_TUTORIAL_BTN = CORRECTION_TREE_IO,
		ModusUeberpruefung = CORRECTION_TREE_IO,
		EingabeUndLeseModus = CORRECTION_TREE_IO,
		AbfrageAnkreuzeResult = CORRECTION_TREE_IO,
		Korrektur = CORRECTION_TREE_IO,
	}
}
