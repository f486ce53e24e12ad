using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;
using DorteTia.Auswahldefinition;
using Dortetia.Common.Helper;

namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// Reads a question and its answer aloud with the framework's speech synthesis. All questions
	/// share one player, so playing or stopping through any question ends what is playing. Where
	/// no voice is installed or System.Speech cannot load (Mono), nothing is available and the
	/// play methods do nothing.
	/// </summary>
	public class AudioSupport
	{
		protected readonly IFrageBase Frage;
		private static bool? _isAudioSupportAvailable;

		public AudioSupport(IFrageBase frage)
		{
			Frage = frage;
		}

		/// <summary>
		/// Set when the database holds vocabulary.
		/// </summary>
		public static bool IsVokabelMode { get; set; }

		public static bool IsAudioSupportAvailable
		{
			get
			{
				if (_isAudioSupportAvailable == null)
				{
					try
					{
						_isAudioSupportAvailable = Sprecher.HatStimme();
					}
					catch (Exception)
					{
						_isAudioSupportAvailable = false;
					}
				}
				return _isAudioSupportAvailable.Value;
			}
		}

		/// <summary>
		/// Both the question and the answer can be read aloud.
		/// </summary>
		public virtual bool IsAllAvailable
		{
			get { return IsAudioSupportAvailable && !string.IsNullOrWhiteSpace(FrageText) && !string.IsNullOrWhiteSpace(AntwortText); }
		}

		/// <summary>
		/// The task without HTML tags.
		/// </summary>
		protected virtual string FrageText
		{
			get { return Regex.Replace(Frage.AufgabenStellungText ?? string.Empty, "<[^>]+>", " "); }
		}

		/// <summary>
		/// The model answer, else the correct alternatives.
		/// </summary>
		protected virtual string AntwortText
		{
			get
			{
				string musterantwort = Frage.DataRow.GetDataAsString("Musterantwort");
				if (!string.IsNullOrWhiteSpace(musterantwort))
					return musterantwort;
				return string.Join(". ", Enumerable.Range(1, 7).Where(i => Frage.DataRow.GetDataAsBool("IstRichtig" + i))
					.Select(i => Frage.DataRow.GetDataAsString("Alternative" + i)));
			}
		}

		/// <summary>
		/// auto (auto-play or button) reads the same way: what is playing is replaced.
		/// </summary>
		public virtual void PlayQuestion(bool auto)
		{
			Sprechen(() => FrageText);
		}

		public virtual void PlayAnswer(bool auto)
		{
			Sprechen(() => AntwortText);
		}

		public virtual void PlayQuestionAndAnswer(bool auto, bool mitAntwort)
		{
			Sprechen(() => mitAntwort ? FrageText + Environment.NewLine + AntwortText : FrageText);
		}

		public virtual void Stop()
		{
			if (IsAudioSupportAvailable)
				Sprecher.Anhalten();
		}

		/// <summary>
		/// Writes the question and its answer as spoken wave audio, for the MP3 export.
		/// </summary>
		public void SpeichereFrageUndAntwort(Stream a_wave)
		{
			Sprecher.Speichern(FrageText + Environment.NewLine + AntwortText, a_wave);
		}

		/// <summary>
		/// The text is read only when speech is available.
		/// </summary>
		private static void Sprechen(Func<string> a_text)
		{
			if (IsAudioSupportAvailable)
				Sprecher.Sprechen(a_text());
		}

		/// <summary>
		/// The one shared player. Only the bodies of its methods name System.Speech types (the
		/// field is an object), so AudioSupport and this class load where System.Speech does not.
		/// </summary>
		private static class Sprecher
		{
			private static object _synthesizer;

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static SpeechSynthesizer Synthesizer()
			{
				if (_synthesizer == null)
				{
					var synthesizer = new SpeechSynthesizer();
					synthesizer.SetOutputToDefaultAudioDevice();
					_synthesizer = synthesizer;
				}
				return (SpeechSynthesizer)_synthesizer;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool HatStimme()
			{
				return Synthesizer().GetInstalledVoices().Any(stimme => stimme.Enabled);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void Sprechen(string a_text)
			{
				Synthesizer().SpeakAsyncCancelAll();
				Synthesizer().SpeakAsync(a_text);
			}

			/// <summary>
			/// A synthesizer of its own, so the export does not stop what is playing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void Speichern(string a_text, Stream a_wave)
			{
				using (var synthesizer = new SpeechSynthesizer())
				{
					synthesizer.SetOutputToWaveStream(a_wave);
					synthesizer.Speak(a_text);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void Anhalten()
			{
				Synthesizer().SpeakAsyncCancelAll();
			}
		}
	}

	/// <summary>
	/// Reads a vocabulary aloud: the word asked and its translation.
	/// </summary>
	public class AudioSupportVokabel : AudioSupport
	{
		public AudioSupportVokabel(IVokabel vokabel)
			: base(vokabel)
		{
		}

		protected override string AntwortText
		{
			get { return ((IVokabel)Frage).AntwortVokabel; }
		}
	}

	/// <summary>
	/// A vocabulary question: the direction asked and the expected translation.
	/// </summary>
	public interface IVokabel : IFrageBase
	{
		eAbfrageRichtung Richtung { get; }
		string AntwortVokabel { get; }
	}
}
