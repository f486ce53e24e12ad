/*
 * Selects whether the licence manager runs the protection check or upgrade licensing.
 */
namespace Shared.Lizenz
{
    internal enum LicensingModus
    {
        Protection,
        Upgrade
    }
}
