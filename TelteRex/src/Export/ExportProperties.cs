/*
 * Bundles the inputs of one export run: the BackgroundWorker passed as sender, the destination
 * folder and file name, the single-file choice, and the analyzed projects and trend units to
 * export.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelteRex.TrendAnalysis;

namespace TelteRex.Export
{
    public class ExportProperties
    {
        public BackgroundWorker sender { get; set; }
        public string folderPath { get; set; }
        public List<AnalyzedProject> analyzedProjectList { get; set; }
        public bool isExportToOneFile { get; set; }
        public string solutionName { get; set; }
        public IEnumerable<Projects> projectList { get; set; }
        public string exportFileName { get; set; }
        public List<TrendAnalysisUnit> trendAnalysisUnitList { get; set; }
    }
}
