using DorteTia.Auswahldefinition;

namespace Dortetia.Common.Fragen
{
	/// <summary>
	/// Reads a question and its answer aloud. There is no speech output yet, so nothing is
	/// available and the play methods do nothing.
	/// </summary>
	public class AudioSupport
	{
		protected readonly IFrageBase Frage;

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
			get { return false; }
		}

		/// <summary>
		/// Both the question and the answer can be read aloud.
		/// </summary>
		public virtual bool IsAllAvailable
		{
			get { return false; }
		}

		public virtual void PlayQuestion(bool auto)
		{
		}

		public virtual void PlayAnswer(bool auto)
		{
		}

		public virtual void PlayQuestionAndAnswer(bool auto, bool mitAntwort)
		{
		}

		public virtual void Stop()
		{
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
