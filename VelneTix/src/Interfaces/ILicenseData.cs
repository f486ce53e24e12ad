/*
 * Read-only access to a licensee's first name.
 */
namespace VelneTix.Interfaces
{
    public interface ILicenseData
    {
        string UserVorName { get; }
    }
}
