namespace Dortetia.FragenControls.Controls
{
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// Containerklasse für Balkentypische Daten
    /// wird von der Balkenchart bzw Komponente benutzt
    /// Beim Verändern von Values wird notifyPropertyChanged ausgelöst
    /// </summary>
    public class BalkenStatistik : INotifyPropertyChanged
    {
        /// <summary>
        /// Name and colour are fixed at construction; only ColumnValue can change and notify the
        /// chart.
        /// </summary>
        public BalkenStatistik(string name, Brush color)
        {
            ColumnName = name;
            ColumnColor = color;
        }

        /// <summary>
        /// Name des Ausgewerteten Wertes
        /// </summary>
        public string ColumnName { get; private set; }

        /// <summary>
        /// Farbdarstellung des Wertes im Balkendiagramm
        /// </summary>
        public Brush ColumnColor { get; private set; }

        private double _value;
        /// <summary>
        /// A double value representing the ChartValue
        /// </summary>
        public double ColumnValue
        {
            get
            {
                return _value;
            }
            set
            {
                // The notification is raised on every assignment, even when the value is
                // unchanged.
                _value = value;
                if (PropertyChanged != null)
                {
                    // The name must match the property exactly, or bound charts will not refresh.
                    PropertyChanged(this, new PropertyChangedEventArgs("ColumnValue"));
                }
            }
        }

        /// <summary>
        /// Event, welches das Chart über die veränderungen seiner Werte informiert
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
