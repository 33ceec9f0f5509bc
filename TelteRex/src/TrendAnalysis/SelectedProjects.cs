/*
 * Groups the project file paths chosen for one version label; each instance becomes one analysis
 * unit in TrendAnalysisProjects.
 */
using System;
using System.Collections.Generic;

namespace TelteRex.TrendAnalysis
{
    public class SelectedProjects
    {
        public List<String> projectPaths { get; set; }
        public String version { get; set; }

        public SelectedProjects()
        {
            projectPaths = new List<string>();
        }
    } 
}
