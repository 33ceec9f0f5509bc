namespace Wellarex
{
    /// <summary>
    /// Row index of each class metric in AppConstants.ClassMetricName and ClassMetricDescription.
    /// </summary>
    public enum ClassMetricsTable
    {
        NOF, NOM, NOP, NOPF, NOPM, CLOC, WMC, NC, DIT, LCOM, FANIN, FANOUT
    }

    /// <summary>
    /// Row index of each method metric in AppConstants.MethodMetricName and MethodMetricDescription.
    /// </summary>
    public enum MethodMetricsTable
    {
        MLOC, CC, PC
    }
}
