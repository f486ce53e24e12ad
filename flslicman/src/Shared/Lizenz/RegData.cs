/*
 * Holds the last name, first name, mail address and parsed license key that LiMa reads from the
 * license store.
 */
namespace Shared.Lizenz
{
    using VelneTix.Lizenz;

    /// <summary>
    /// Lesen des Lizenzstpeichers 
    /// </summary>
    internal class RegData
    {
        internal string LastName { get; set; }
        internal string FirstName { get; set; }
        internal string UserMail { get; set; }
        internal LicenceKey Key { get; set; }
    }
}
