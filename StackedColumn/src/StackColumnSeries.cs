namespace StackedColumn
{
    /// <summary>
    /// One column of the chart: a version and its smell counts, stacked introduced, remained, removed.
    /// </summary>
    public class StackColumnSeries
    {
        public string version { get; set; }
        public int smellsIntroduced { get; set; }
        public int smellsRemained { get; set; }
        public int smellsRemoved { get; set; }
    }

    /// <summary>
    /// Sent to the host when a column band is clicked: its version and status (0 introduced,
    /// 1 remained, 2 removed).
    /// </summary>
    public class Query
    {
        public string version { get; set; }
        public int smellStatus { get; set; }
    }
}
