/*
 * A WPF control that hands its XAML-built answer area and question display to the base class.
 * Changing FragenControlMode first applies the mode through SetToMode and then raises the
 * mode-changed event, so handlers see the control already switched. Mouse handlers swap z-order
 * between the question display and the answer area, and the plus and minus buttons can be shown or
 * hidden.
 */
using System;
using System.Windows.Controls;
using Dortetia.Common.Fragen;

namespace Dortetia.FragenControls.FragenControls;

public partial class FragenVisualizer : FragenVisualizerBase
{
    /// <summary>
    /// Defaults to Anzeige, and WPF calls the callback only when the value actually changes.
    /// </summary>
    public static readonly System.Windows.DependencyProperty FragenControlModeProperty
        = System.Windows.DependencyProperty.Register("FragenControlMode", typeof(Common.Fragen.eFragenControlMode), typeof(FragenVisualizer), new System.Windows.PropertyMetadata(Common.Fragen.eFragenControlMode.Anzeige, OnFragenControlModePropertyChanged));
    public eFragenControlMode FragenControlMode
    {
        get => (eFragenControlMode)GetValue(FragenControlModeProperty);
        set => SetValue(FragenControlModeProperty, value);
    }
    static void OnFragenControlModePropertyChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        (source as FragenVisualizer).SetToMode((source as FragenVisualizer).FragenControlMode);
        (source as FragenVisualizer).OnControlModeChangedEvent((source as FragenVisualizer).FragenControlMode);
    }

    public FragenVisualizer() : base()
    {
        // Must run first, because the named elements assigned below stay null until the XAML is
        // loaded.
        InitializeComponent();

        base.AnkreuzBereich   = ankreuzBereich;
        base.FrageAnzeige     = frageAnzeige;

        PrepareControlsAndBinding();

        // Outside the designer, NaN width and height mean auto-size, so the container and content
        // decide the size.
        if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
        {
            this.Width     = Double.NaN;
            this.Height    = Double.NaN;
        }

        MyMainGrid = mainGrid;
    }

    protected override void ChangeZindexForFrageAnzeige(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // A zoomed picture reaches over the other row. Setting 99 over 2 brings the clicked part
        // to the front.
        System.Windows.Controls.Panel.SetZIndex(antwortFlaeche, 2);
        System.Windows.Controls.Panel.SetZIndex(FrageAnzeige, 99);
    }
    protected override void ChangeZindexForFreitextControl(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Reverses the handler above and brings the answer area to the front.
        System.Windows.Controls.Panel.SetZIndex(antwortFlaeche, 99);
        System.Windows.Controls.Panel.SetZIndex(FrageAnzeige, 2);
    }

    protected override void SwitchPlusMinusButtonsOfAntwortControl(bool on)
    {
        System.Windows.Visibility visibility = on
            ? System.Windows.Visibility.Visible
            : System.Windows.Visibility.Collapsed;
        btnMinus.Visibility = btnPlus.Visibility = visibility;
    }

}
