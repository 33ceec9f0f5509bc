namespace PieMetricChart
{
    /// <summary>
    /// No. of metrics supported - 12
    /// </summary>
    public enum MetricType
    {
        LCOM,
        FANIN,
        FANOUT,
        NOF,
        NOM,
        NOP,
        NOPF,
        NOPM,
        LOC,
        WMC,
        NC,
        DIT
    }
}
