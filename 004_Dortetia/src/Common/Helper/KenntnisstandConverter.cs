using System;
using System.Globalization;
using System.Windows.Data;
using Dortetia.Common.Auswertung;
using DorteTia.Auswahldefinition;

namespace Dortetia.Common.Helper
{
    /// <summary>
    /// Zeigt einen Kenntnisstand in den Fragenlisten als Text ("Gut", "Geht so", ...).
    /// </summary>
    public class KenntnisstandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DREIMAL_RICHTIG is the value of a question not graded yet: it shows nothing.
            return value is eKenntnisstand stand && stand != eKenntnisstand.DREIMAL_RICHTIG ? stand.AsString() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
