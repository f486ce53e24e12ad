/*
 * Shows a question text and builds one checkbox per answer option from an assigned collection,
 * then reports whether at least one option is checked. Assigning AntwortMoeglichkeiten clears the
 * old boxes and creates new ones, each two-way bound to its item's IsChecked. Every box's Checked
 * and Unchecked events feed CheckChangedEvent with the current "any checked" result. Switch
 * enables or disables all boxes together.
 */
namespace Dortetia.FragenControls.Gruppen.Internals
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Data;
    
    /// <summary>
    /// Interaktionslogik für WizardFrageControl.xaml
    /// </summary>
    internal partial class WizardFrageControl : UserControl
    {
        public WizardFrageControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty FragenTextProperty =
            DependencyProperty.Register("FragenText", typeof(string), typeof(WizardFrageControl), new PropertyMetadata(@"", new PropertyChangedCallback(OnFragenTextPropertyChanged)));

        public string FragenText
        {
            get { return (string)GetValue(FragenTextProperty); }
            set { SetValue(FragenTextProperty, value); }
        }

        private static void OnFragenTextPropertyChanged( DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            WizardFrageControl control = source as WizardFrageControl;
            // A null new value is shown as an empty text.
            control.textFrage.Text = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
        }
        
        public static readonly DependencyProperty AntwortMoeglichkeitenProperty =
            DependencyProperty.Register("AntwortMoeglichkeiten", typeof(ObservableCollection<GruppenScheinInfo>), typeof(WizardFrageControl), new PropertyMetadata(null, new PropertyChangedCallback(OnAntwortMoeglichkeitenPropertyChanged)));

        public ObservableCollection<GruppenScheinInfo> AntwortMoeglichkeiten
        {
            get { return (ObservableCollection<GruppenScheinInfo>)GetValue(AntwortMoeglichkeitenProperty); }
            set { SetValue(AntwortMoeglichkeitenProperty, value); }
        }

        public event Action<bool> CheckChangedEvent;
        
        private static void OnAntwortMoeglichkeitenPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            WizardFrageControl control = source as WizardFrageControl;
            ObservableCollection<GruppenScheinInfo> list = e.NewValue as ObservableCollection<GruppenScheinInfo>;
            // Assigning null leaves the existing boxes as they are; only a non-null collection
            // triggers a rebuild.
            if (list != null)
            {
                // Old boxes are unhooked and removed first, so a second assignment does not add a
                // second set of boxes or leave stale handlers attached.
                control.RemoveOldCheckBoxes();
                foreach (GruppenScheinInfo g in list)
                {
                    CheckBox cb = new CheckBox();
                    cb.Content = g.Name;
                    cb.Checked += new RoutedEventHandler(control.OneBoxChecked);
                    cb.Unchecked += new RoutedEventHandler(control.OneBoxChecked);
                    // The binding below has no Source, so it resolves IsChecked against this
                    // DataContext, the option item itself.
                    cb.DataContext = g;
                    cb.FontFamily = new FontFamily(@"Tahoma");
                    cb.Margin = new Thickness(0, 0, 0, 4);

                    Binding binding = new Binding();
                    binding.Path = new PropertyPath(@"IsChecked");
                    binding.Mode = BindingMode.TwoWay;
                    // With this trigger, the item's IsChecked is written as soon as the box is
                    // toggled, not when focus leaves the box.
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    cb.SetBinding(CheckBox.IsCheckedProperty, binding);

                    control.boxenContainer.Children.Add(cb);
                }
            }
        }
        public void RemoveOldCheckBoxes()
        {
            if (boxenContainer.Children.Count > 0)
            {
                // The foreach casts every child to CheckBox, so the container is expected to hold
                // only the boxes created by the callback above.
                foreach (CheckBox cb in boxenContainer.Children)
                {
                    // A new delegate for the same instance method compares equal to the one added
                    // earlier, so this removal detaches the handler.
                    cb.Checked -= new RoutedEventHandler(OneBoxChecked);
                    cb.Unchecked -= new RoutedEventHandler(OneBoxChecked);
                }
                boxenContainer.Children.Clear();
            }
        }

        /// <summary>
        /// Checked and Unchecked both route here, and the event carries the combined state of all
        /// boxes, not the state of the sender.
        /// </summary>
        private void OneBoxChecked(object sender, RoutedEventArgs e)
        {
            RaiseEventCheckedChanged();
        }

        /// <summary>
        /// schaltet die CheckBoxen aus bzw. an
        /// </summary>
        /// <param name="on"></param>
        public void Switch(bool on)
        {
            foreach (CheckBox cb in this.boxenContainer.Children)
            {
                if(cb != null)
                {
                    cb.IsEnabled = on;
                }
            }
        }

        /// <summary>
        /// gibt zurück, ob mindestens eine Frage gewählt ist
        /// </summary>
        public bool IstEinigeFragenGewaehlt
        {
            get
            {
                foreach (CheckBox cb in this.boxenContainer.Children)
                {
                    if (cb != null)
                    {
                        if(cb.IsChecked != null)
                        {
                            // An indeterminate box (IsChecked null) counts as not chosen. The loop
                            // returns at the first checked box; an empty container gives false.
                            if (cb.IsChecked.Value)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        private void RaiseEventCheckedChanged()
        {
            if (CheckChangedEvent != null)
            {
                // Example: two boxes with one checked; unchecking it raises the event with false,
                // and checking either box raises it with true.
                CheckChangedEvent(this.IstEinigeFragenGewaehlt);
            }
        }
    }
}
