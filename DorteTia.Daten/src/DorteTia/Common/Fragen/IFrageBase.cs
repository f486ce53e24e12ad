using System;
using System.Data;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using Dortetia.Common.Media;

namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// One question of a catalogue as the windows, lists and printing see it: its data, its
	/// display state and its grade. Implemented by FrageBase (FLFragenControls).
	/// </summary>
	public interface IFrageBase : IDisposable
	{
		int Nummer { get; }
		string Thema { get; }
		int Punkte { get; }
		eFragentyp Fragentyp { get; }
		DataRow DataRow { get; }
		string AufgabenStellungText { get; }
		string SplittedText { get; }
		IBildInfos AufgabenBilder { get; }
		IBildInfos AntwortBilder { get; }
		AudioSupport SprachAusgabe { get; }
		FragenInfo FragenInfo { get; }
		bool IsSelected { get; set; }
		eFragenControlMode CurrentControlMode { get; }
		void SetControlMode(eFragenControlMode mode);
		bool IsDatenVorhanden { get; }
		bool IsRichtigBeantwortet { get; }
		bool IsCorrected { get; }
		eKenntnisstand CurrentKenntnisStand { get; }
	}
}
