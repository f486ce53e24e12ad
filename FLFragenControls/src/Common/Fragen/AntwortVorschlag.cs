/*
 * Represents one proposed answer to a multiple-choice question: its text, whether it is correct,
 * an optional picture, and the user's tick. Setting UserAnswer marks the answer dirty when ticked,
 * raises OnAnswerSetByUserEvent, and then raises PropertyChanged. IsRichtigBeantwortet compares
 * the tick with correctness, and ResetUserEingabe clears both the tick and the dirty flag.
 */
using System;
using System.ComponentModel;
using Dortetia.Common;
using Dortetia.Common.Media;
using Dortetia.Database;
using Dortetia.FragenControls.FragenData;

// ReSharper disable ExplicitCallerInfoArgument
// ReSharper disable once CheckNamespace
namespace Dortetia.Common.Fragen
{
    [Serializable]
    public class AntwortVorschlag : INotifyPropertyChanged
    {
        public string AnswerText { get; private set; }
        public bool IsValidAnswer { get; private set; }
        public BildInfo AnswerPicture { get; private set; }
        private bool _userAnswer;
        private bool _isdirty;

        public bool IsDirty
        {
            get { return _isdirty; }
            private set
            {
                _isdirty = value;
                NotifyPropertyChanged("IsDirty");
            }
        }

        public event Action<AntwortVorschlag> OnAnswerSetByUserEvent;

        public FrageMultipleChoice Kontext { get; private set; }

        public AntwortVorschlag(FrageMultipleChoice context, string answerText, bool isValid, string answerPicture)
        {
            Kontext = context;
            AnswerText = answerText;
            IsValidAnswer = isValid;
            // A picture is built only for a non-empty file name; otherwise AnswerPicture stays
            // null.
            if (!String.IsNullOrEmpty(answerPicture))
            {
                AnswerPicture = new BildInfo(-1, answerText, BildInfoTyp.Png,
                                            new BildFile(Medialoader.GetFullFilename(answerPicture)), null, String.Empty, false);
            }
        }

        public bool UserAnswer
        {
            get { return _userAnswer; }
            set
            {
                _userAnswer = value;
                // Only a true value sets the dirty flag, so unticking leaves the answer still
                // marked as touched.
                if (value)
                {
                    IsDirty = true;
                }
                // Fires on every assignment, even an unchanged value, and before the UserAnswer
                // notification.
                if (OnAnswerSetByUserEvent != null)
                    OnAnswerSetByUserEvent.Invoke(this);
                NotifyPropertyChanged("UserAnswer");
            }
        }

        public bool IsRichtigBeantwortet()
        {
            // An unticked wrong answer also counts as correct, because false equals false.
            return IsValidAnswer == UserAnswer;
        }

        public void ResetUserEingabe()
        {
            UserAnswer = false;
            // Needed explicitly, because setting UserAnswer to false never clears the dirty flag.
            IsDirty = false;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            return AnswerText;
        }
    }
}
