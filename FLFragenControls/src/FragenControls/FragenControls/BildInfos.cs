using System.Collections.Generic;
using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Database.Database;
using Dortetia.Common.Media;
using System.Windows.Media.Imaging;

namespace Dortetia.FragenControls.FragenControls
{
    /// <summary>
    /// Loads the pictures of a frage by its Nummer on first use and keeps them until Dispose.
    /// </summary>
    public class BildInfos : IBildInfos
    {
        protected readonly IFrageBase Frage;
        private List<BildInfo> bildInfos;

        public BildInfos(IFrageBase frage)
        {
            Frage = frage;
        }

        /// <summary>
        /// List all bildInfo belonging to the frage
        /// </summary>
        public List<BildInfo> AlleBilder
        {
            get
            {
                if (bildInfos != null)
                    return bildInfos;

                // A non-null result is cached, including an empty list, so the database is asked
                // only once.
                bildInfos = LoadBilderFromDataBase();

                return bildInfos;
            }
        }

        /// <summary>
        /// Gets all Bilder.
        /// </summary>
        protected virtual List<BildInfo> LoadBilderFromDataBase()
        {
            // Subclasses override this to load a different picture set for the same Nummer.
            return BildInfoLoader.GetBilderOfFrageForFrage(Frage.Nummer);
        }

        /// <summary>
        /// Checks if bilder are valid
        /// </summary>
        public bool Vorhanden
        {
            get { return AlleBilder.Count > 0; }
        }

        /// <summary>
        /// Gets the first bildInfo or null if non is available.
        /// </summary>
        public BildInfo First
        {
            get { return Vorhanden ? AlleBilder[0] : null; }
        }

        /// <summary>
        /// Determines whether the first bild has the 
        /// show in window flag.
        /// </summary>
        /// <value>
        /// <c>true</c> if [show in window]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInWindow
        {
            get
            {
                // A single picture follows its own flag. Several pictures always go to a window,
                // and no pictures gives false.
                if (AlleBilder.Count == 1) return First.ShowInWindow;
                if (AlleBilder.Count > 1) return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the first image object or the dummy image if none is valid.
        /// </summary>
        public BitmapImage FirstImage
        {
            get
            {
                // Without pictures, a new dummy image is created from the FLDesign resource on
                // every call.
                return Vorhanden ? First.AsImage : new BitmapImage(new System.Uri("pack://application:,,,/FLDesign;component/CentralDesign/Images/DummyBild.png"));
            }
        }

        public void Dispose()
        {
            try
            {
                // Pictures that were never loaded need no disposal.
                if (bildInfos == null) return;
                foreach (var bildInfo in bildInfos)
                {
                    bildInfo.Dispose();
                }
                // Clearing the cache makes a second Dispose do nothing and makes a later
                // AlleBilder reload from the database.
                bildInfos = null;
            }
            catch { }
        }
    }
}
