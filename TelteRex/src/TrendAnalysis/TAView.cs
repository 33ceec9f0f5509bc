/*
 * Enumerates three trend analysis views: SUMMARY, DESIGNSMELL and IMPLSMELL.
 */
namespace TelteRex.TrendAnalysis
{
    public enum TAView
    {
        SUMMARY, DESIGNSMELL, IMPLSMELL
    }
}
