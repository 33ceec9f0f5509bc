/*
 * Pairs a solution path with its version label for trend analysis.
 */
namespace TelteRex.TrendAnalysis
{
    public class SelectedSolution
    {
        public string path { get; set; }

        public string version { get; set; }

    }


}
