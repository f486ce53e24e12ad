/*
 * Reuses the lazy, cached image list of BildInfos, but fills it through
 * BildInfoLoader.GetBilderOfFrageForFreitextAntwort with the question's Nummer.
 */
using System.Collections.Generic;
using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.Database.Database;

namespace Dortetia.FragenControls.FragenControls
{
    public class BildInfosAntwort : BildInfos
    {
        public BildInfosAntwort(IFrageBase frage): base(frage)
        {
        }

        protected override List<BildInfo> LoadBilderFromDataBase()
        {
            return BildInfoLoader.GetBilderOfFrageForFreitextAntwort(Frage.Nummer);
        }
    }
}
