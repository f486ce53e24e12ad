namespace CommonLib.Shared
{
    /// <summary>
    /// Gespeicherte Daten eines Benutzers, abgelegt unter einem Schluessel.
    /// </summary>
    public interface IBenutzerdaten
    {
        void SaveDaten(string key, object value);

        T GetDaten<T>(string key, T defaultValue);
    }
}
