using System;
using System.Globalization;
using System.Windows.Data;
using Dortetia.Common.Auswertung;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;

namespace Dortetia.Common.Helper
{
    /// <summary>
    /// Zeigt einen Kenntnisstand in den Fragenlisten als Text ("Gut", "Geht so", ...).
    /// </summary>
    public class KenntnisstandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The Status columns pass the FragenInfo: they show GetKentnisstand(), the level the
            // filters and the Status sort use.
            if (value is FragenInfo info)
                value = info.GetKentnisstand();
            // DREIMAL_RICHTIG is the value of a question not graded yet: it shows nothing.
            return value is eKenntnisstand stand && stand != eKenntnisstand.DREIMAL_RICHTIG ? stand.AsString() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
