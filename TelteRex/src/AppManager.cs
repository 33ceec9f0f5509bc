/*
 * Holds one analysis session's state: license type, loaded projects, analysis results,
 * trend-analysis units and batch-mode settings. clearCurrentSession unloads the current and trend
 * projects and empties the result lists, so the same instance can take a new solution. The two
 * hotspot methods run in sequence: getTotalHotspotScore produces the total that markHotspots needs
 * to find its 20% cut-off.
 */
using System.Collections.Generic;
using SourceModel;
using TelteRex.Licensing;
using TelteRex.MetricsNS;
using TelteRex.DesignSmellsNS;
using TelteRex.TrendAnalysis;

namespace TelteRex
{
    public class AppManager
    {
        public LicenseType LicenseType { get; set; }
        public string SolutionName { get; set; }
        public List<SM_Project> CurrentProjects { get; set; }

        public List<AnalyzedProject> AnalyzedPrjList { get; set; }

        public List<TrendAnalysisUnit> projects_trendAnalysis;

        public bool IsRestrictedFunctionality { get; set; }

        public double TotalLOC { get; set; }

        private const int TARGET_PERCENTAGE = 20;

        public AppManager()
        {
            this.CurrentProjects = null;
        }
        public void clearCurrentSession()
        {
            // Trend units keep their own project lists, and the loop below unloads those as well.
            this.unloadAllProjects();
            if (AnalyzedPrjList != null)
            {
                AnalyzedPrjList.Clear();
            }
            if (projects_trendAnalysis != null) 
            { 
                foreach(TrendAnalysisUnit tUnit in projects_trendAnalysis)
                {
                    if (tUnit.analyzedProjectList != null)
                    {
                        tUnit.analyzedProjectList.Clear();
                    }
                    if (tUnit.projectList != null)
                    {
                        foreach(SM_Project project in tUnit.projectList)
                        {
                            project.unloadProject();
                        }
                    }
                    if (tUnit.ismellsList != null)
                    {
                        tUnit.ismellsList.Clear();
                    }
                    if (tUnit.dsmellsList != null)
                    {
                        tUnit.dsmellsList.Clear();
                    }
                }
                // AnalyzedPrjList is emptied but kept, while the trend list is dropped entirely,
                // so later code must cope with it being null.
                projects_trendAnalysis = null;
            }
        }
        private void unloadAllProjects()
        {
            if (this.CurrentProjects != null)
            {
                foreach (SM_Project project in this.CurrentProjects)
                {
                    project.unloadProject();
                }
            }
        }
        //hotspot
        public int getTotalHotspotScore(List<HotspotItem> hotspotsList)
        {
            int totalScore = 0;
            foreach (HotspotItem item in hotspotsList)
            {
                totalScore += item.hotspotScore;
            }
            return totalScore;
        }
        //hotspot
        public void markHotspots(List<HotspotItem> hotspotsList, int totalScore)
        {
            int positionTotal = 0;
            // Example: a total of 47 gives (int)9.4 = 9. With scores 5, 4, 3 in that order, the
            // first two are marked (running total 5, then 9) and the loop stops before the third.
            // Items are taken in list order, so the caller's ordering decides which classes count.
            // Any total below 5 gives a target of 0, which marks nothing.
            int targetScore = (int)(totalScore * (double)TARGET_PERCENTAGE / 100.0);

            foreach (HotspotItem item in hotspotsList)
            {
                if (targetScore <= positionTotal)
                    break;

                positionTotal += item.hotspotScore;
                item.isHotspot = true;
            }
        }

        public bool IsBatchAnalysisMode { get; set; }
        public string BatchFile { get; set; }
    }
}
