/*
 * Lists the statuses the trend analysis assigns to a smell against the previous version.
 */
namespace TelteRex.DesignSmellsNS
{
    public enum SmellStatus
    {
        Introduced, Remained, Removed 
    }

}
