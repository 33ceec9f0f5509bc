/*
 * Enumerates the four license types as plain enum values.
 */
namespace TelteRex.Licensing
{
    public enum LicenseType
    {
        Professional, WorkingTrial, Trial, Academic
    }
}
