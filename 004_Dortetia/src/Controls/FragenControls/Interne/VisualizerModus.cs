namespace Dortetia.Controls.FragenControls.Interne
{
  /// <summary>
  /// As stored integers, Abfrage is 0 and Pruefung is 1.
  /// </summary>
  public enum VisualizerModus
  {
    Abfrage,  // normalfall da wird per Algo gesteuert
    Pruefung  // Bilder werden ganz normal durchgeblatet ohne Rücksicht der Algo 
  }
}
