/*
 * Shows a question's task images in a window: a thumbnail strip for picking an image and one
 * enlarged preview that can be zoomed and dragged. Setting the DataContext fills the strip, and
 * clicking a thumbnail or calling SetVorschauBild loads the preview and resets zoom limits and
 * pan. Zoom runs through the slider into a ScaleTransform in the picture's LayoutTransform, while
 * dragging moves a TranslateTransform in its RenderTransform. Size, position, window state and
 * zoom are read from Settings on start and written back on close.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Dortetia.Common;
using Dortetia.Common.Fragen;
using Dortetia.FragenControls.Properties;

using Point = System.Drawing.Point;

#endregion

namespace Dortetia.FragenControls.FragenControls.Interne
{
  /// <summary>
  /// Interaction logic for WindowBilderVorschau.xaml
  /// </summary>
  public partial class WindowBilderVorschau
  {
    #region Fields

    /// <summary>
    /// Built once from resource bytes and shared by every instance: the closed hand shows while
    /// dragging and the open hand after release.
    /// </summary>
    private static readonly Cursor CursorHandOffen = new Cursor(new MemoryStream(Properties.Resources.HandOffen));
    private static readonly Cursor CursorHandZu = new Cursor(new MemoryStream(Properties.Resources.HandZu));
    
    private IFrageBase Frage { get; set; }

    /// <summary>
    /// Drag anchor: the mouse position relative to ImageBorder at press time, and the pan offset at
    /// that moment.
    /// </summary>
    private System.Windows.Point start;
    private System.Windows.Point origin; 

    #endregion

    #region Constructor
    
    public WindowBilderVorschau()
    {
      InitializeComponent();

      // Restores the size saved by Window_Closed, which stores it only while the window state is
      // Normal.
      Width = Settings.Default.WinBilderVorschau_Size.Width;
      Height = Settings.Default.WinBilderVorschau_Size.Height;
    }

    public WindowBilderVorschau(System.Windows.Controls.Control owner)
      : this()
    {
      try
      {
        if (owner != null)
        {
          // Adopts the window hosting the control as owner and takes its icon.
          Window parent = Window.GetWindow(owner);
          if (parent != null)
          {
            Owner = parent;
            Icon = parent.Icon;
          }
        }
      }
      catch
      {
      }
    }
    #endregion

    #region Events

    private void Window_Loaded( object sender, RoutedEventArgs e )
    {
      // Wenn als WindowState maximizd gespeichert wurde, dann als maximized starten
      if( Settings.Default.WinBilderVorschau_WindowState == "Maximized" )
      {
        // The compared string matches WindowState.ToString() written in Window_Closed.
        WindowState = WindowState.Maximized;
      }
      else
      {
        WindowState = WindowState.Normal;
      }

      // Position der letzten schliessung wenn '0' wurde die Position nicht gespeichert
      // und das Fenster wird 'mittig' geöffnet
      if( !Settings.Default.WinBilderVorschau_Location.IsEmpty )
      {
        // Both coordinates must be positive, so a window saved at zero or a negative position
        // opens at its default placement.
        if( Settings.Default.WinBilderVorschau_Location.X > 0 )
        {
          if( Settings.Default.WinBilderVorschau_Location.Y > 0 )
          {
            Left = Settings.Default.WinBilderVorschau_Location.X;
            Top = Settings.Default.WinBilderVorschau_Location.Y;
          }
        }
      }

      // Zoom muss nach dem Laden gemacht werden sonst funktioniert es nicht
      ScalePicture(slider.Value);
    }

    private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // The strip is shown only for two or more images; the preview itself is not set here, so
      // SetVorschauBild must still be called.
      Frage = e.NewValue as IFrageBase;
      if (Frage != null)
      {
        if (Frage.AufgabenBilder.AlleBilder.Count > 1)
        {
          InsertBilderToNailVorschau(Frage.AufgabenBilder.AlleBilder);
          containerMiniBilder.Visibility = Visibility.Visible;
        }
        else
          containerMiniBilder.Visibility = Visibility.Collapsed;
      }
      else
        containerMiniBilder.Visibility = Visibility.Collapsed;
    }

    private void InsertBilderToNailVorschau(List<BildInfo> bilder)
    {
      // den alten event entfernen
      foreach (System.Windows.UIElement elem in containerAnhang.Children)
        elem.MouseLeftButtonDown -= OnNailBildMouseClick;

      containerAnhang.Children.Clear();

      // die neue Collection neu anzeigen mit dem alten event!
      foreach ( BildInfo bild in bilder )
      {
        UIElement elem = ToControl( bild );
        elem.MouseLeftButtonDown += OnNailBildMouseClick;
        containerAnhang.Children.Add( elem );
      }
    }

    private UIElement ToControl( BildInfo bild )
    {
      // Tag carries the BildInfo so that OnNailBildMouseClick can tell which image was clicked.
      Border border = new Border { Style = Resources[ "MainBorder" ] as Style, Margin = new Thickness(1), Padding = new Thickness(2, 2, 2, 2), CornerRadius = new CornerRadius(1), Cursor = Cursors.Hand, Tag = bild };

      StackPanel panel = new StackPanel();
      Image img = new Image { Source = bild.AsImage };
      TextBlock textblock = new TextBlock { TextAlignment = TextAlignment.Center, Text = bild.Beschreibung, FontFamily = new FontFamily( "Tahoma" ), TextWrapping = TextWrapping.Wrap };
      panel.Children.Add( img );
      panel.Children.Add( textblock );

      border.Child = panel;

      return border;
    }

    /// <summary>
    /// Das Bild in der Vorschau anzeigen
    /// </summary>
    /// <param name="bild"></param>
    public void SetVorschauBild(BildInfo bild)
    {
      // A null image is ignored and the previous picture stays.
      if( bild != null )
      {
        Picture.Source = bild.AsImage;
        // Sizing the picture to its pixel dimensions makes a slider value of 1.0 show one layout
        // unit per pixel.
        Picture.Width = bild.AsImage.PixelWidth;
        Picture.Height = bild.AsImage.PixelHeight;

        InitSlider(bild);

        // Clears any pan left over from the previous image.
        MovePictureToPoint( 0, 0 );
      }
    }

    private void OnNailBildMouseClick(object sender, MouseButtonEventArgs e)
    {
      Border border = sender as Border;
      if( border != null )
      {
        BildInfo bild = border.Tag as BildInfo;
        SetVorschauBild(bild);
      }
    }

    private void InitSlider(BildInfo bild)
    {
      int width = bild.AsImage.PixelWidth;
      int height = bild.AsImage.PixelHeight;

      // The smallest zoom fits the longer side into 450 units: a 900x600 image gives ratios 0.5
      // and 0.75, so the minimum is 0.5 and the width becomes 450. A saved zoom of 0.3 would then
      // be raised to 0.5.
      double widthRatio = 450.0 / width;
      double heightRatio = 450.0 / height;
      double minimum = widthRatio < heightRatio ? widthRatio : heightRatio;

      double wert = Settings.Default.WinBilderVorschau_SliderValue;

      slider.Minimum = minimum;
      slider.Maximum = 3.0;
      slider.Value = wert < slider.Minimum ? slider.Minimum : wert;
    }
    
    private void Picture_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      Picture.Cursor = CursorHandZu;
      Picture.CaptureMouse();

      // Expects a TransformGroup holding a TranslateTransform in the picture's RenderTransform;
      // panning there does not change layout or the scroll extent.
      TranslateTransform trTransform = ((TransformGroup)Picture.RenderTransform).Children.First(tr => tr is TranslateTransform) as TranslateTransform;

      // Measured against ImageBorder rather than Picture, because Picture moves while being
      // dragged and positions relative to it would drift.
      start = e.GetPosition(ImageBorder);
      origin = new System.Windows.Point(trTransform.X, trTransform.Y);
    }

    private void Picture_MouseMove( object sender, MouseEventArgs e )
    {
      if (Picture.IsMouseCaptured)
      {
        TranslateTransform trTransform = ((TransformGroup)Picture.RenderTransform).Children.First(tr => tr is TranslateTransform) as TranslateTransform;

        // Start minus current position, subtracted from the origin, moves the image with the
        // mouse: start (100,100) and now (130,90) give s = (-30,10), so X grows by 30 and Y
        // shrinks by 10.
        var s = start - e.GetPosition(ImageBorder);
          // entweder im Container bewegen
          trTransform.X = origin.X - s.X;
          trTransform.Y = origin.Y - s.Y;
      }
    }

    /// <summary>
    /// Bewegt das Bild zur Startposition x, y
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void MovePictureToPoint(double x, double y)
    {
      TranslateTransform trTransform = ((TransformGroup)Picture.RenderTransform).Children.First(tr => tr is TranslateTransform) as TranslateTransform;

      trTransform.X = x;
      trTransform.Y = y;
    }


    private void Picture_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
    {      
      Picture.Cursor = CursorHandOffen;
      // Releasing capture ends panning, because Picture_MouseMove only acts while the mouse is
      // captured.
      Picture.ReleaseMouseCapture();
    }
    
    private void ScalePicture(double zoomValue)
    {
      //new Zoom umsetzen
      TransformGroup scaleTransform = Picture.LayoutTransform as TransformGroup;
      if (scaleTransform != null)
      {
        foreach (Transform scale in scaleTransform.Children)
        {
          ScaleTransform st = scale as ScaleTransform;

          if (st != null)
          {
            st.ScaleX = zoomValue;
            st.ScaleY = zoomValue;
            st.CenterX = 0.5;
            st.CenterY = 0.5;

            // In die Mitte scrollen, sie ist die default Position
            Scroller.UpdateLayout();
            Scroller.ScrollToHorizontalOffset(Scroller.ScrollableWidth / 2);
            Scroller.ScrollToVerticalOffset(Scroller.ScrollableHeight / 2);

            // Default position bzw. die Startposition
            if (zoomValue == slider.Minimum) MovePictureToPoint(0, 0);
          }
        }
      }
    }

    #region Steuerung in der Vorschau 

    private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      // Every slider change, including those from the mouse wheel and InitSlider, rescales the
      // picture.
      ScalePicture(slider.Value);
    }
    
    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      Picture_MouseWheel(sender, e);
      // Marked handled so the ScrollViewer does not also scroll; the wheel zooms instead.
      e.Handled = true;
    }

    private void Picture_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Each wheel event changes zoom by 0.1 regardless of delta size; a step below the minimum is
      // dropped, so at 0.55 with minimum 0.5 the zoom stays at 0.55.
      double step = e.Delta > 0 ? 0.1 : -0.1;
      var zoom = slider.Value + step;

      if (zoom >= slider.Minimum)
        slider.Value = zoom;
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        Settings.Default.WinBilderVorschau_SliderValue = slider.Value;
        Settings.Default.WinBilderVorschau_WindowState = WindowState.ToString();
        // Size and location are saved only in Normal state, so maximized bounds do not overwrite
        // the restore geometry.
        if (WindowState == WindowState.Normal)
        {
          Settings.Default.WinBilderVorschau_Size = new System.Drawing.Size((int)Width, (int)Height);
          Settings.Default.WinBilderVorschau_Location = new Point((int)Left, (int)Top);
        }
        Settings.Default.Save();
      }
      catch
      {
      }
    }

   private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        // Closing here also raises Window_Closed, which saves the settings.
        Close();
      }
    }
    #endregion

    #endregion
  }
}
