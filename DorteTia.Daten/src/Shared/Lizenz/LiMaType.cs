namespace Shared.Lizenz
{
    /// <summary>
    /// Defines License Types supported.
    /// </summary>
    public enum LiMaType
    {
        /// <summary>
        /// key is the carrier of the license
        /// </summary>
        KeyBased = 0,

        /// <summary>
        /// USB-function is the carrier of the license.
        /// </summary>
        UsbBinded = 1,

        /// <summary>
        /// this license type cannot be verified.
        /// </summary>
        Unknown = 2
    }
}
