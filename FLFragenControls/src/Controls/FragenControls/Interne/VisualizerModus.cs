namespace Dortetia.Controls.FragenControls.Interne
{
  /// <summary>
  /// As stored integers, Abfrage is 0, Pruefung is 1 and Vorschau is 2.
  /// </summary>
  public enum VisualizerModus
  {
    Abfrage,  // normalfall da wird per Algo gesteuert
    Pruefung,  // Bilder werden ganz normal durchgeblatet ohne Rücksicht der Algo 
    Vorschau   // Vorschauanzeige: das Antwortbild waechst von unten-links
  }
}
