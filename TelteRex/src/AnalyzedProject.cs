/*
 * Wraps one parsed project with its metric, design-smell, implementation-smell and hotspot
 * engines, then rolls their results up into per-project and solution-wide summaries.
 * AnalyzedProject builds the engines around one shared Metrics object and one clone-set list. It
 * exposes compute and detect steps, plus getters that return the engines' lists.
 * AnalyzedProjectSummary reads those lists when computeSummary is called: it counts items whose
 * metric exceeds the stored thresholds and derives ratios from the line count.
 * AnalyzedSolutionSummary takes already-computed project summaries and does all of its totalling
 * inside its constructor.
 */
using System;
using System.Collections.Generic;
using TelteRex.DesignSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.ImplSmellsNS;
using SourceModel;
using WellarexCodeCloneDetector;

namespace TelteRex
{
    /// <summary>
    /// Holds one project and the engines built for it. The compute and detect methods fill the
    /// engines. The get methods only return the engines' lists as they stand at the time of the
    /// call.
    /// </summary>
    public class AnalyzedProject
    {
        SM_Project project;
        /// <summary>
        /// One Metrics instance, created here and passed to both smell detectors, so all three work
        /// with the same object.
        /// </summary>
        Metrics metrics;
        DesignSmells designSmells;
        Hotspots hotspots;
        ImplSmells implSmells;
        /// <summary>
        /// Clone sets supplied by the caller. The same list goes to both detectors and is read back
        /// by the summary to count duplicate lines.
        /// </summary>
        List<CloneSet> cloneSetList;
        public string projectName { get; set; }

        /// <summary>
        /// Creates every engine but runs none of them. Metrics is built before the detectors
        /// because they take it as a constructor argument.
        /// </summary>
        public AnalyzedProject(SM_Project prj, List<CloneSet> cloneSetList)
        {
            this.project = prj;
            this.projectName = prj.name;
            this.metrics = new Metrics(this.project);
            this.cloneSetList = cloneSetList;
            this.designSmells = new DesignSmells(this.project, this.metrics, cloneSetList);
            this.implSmells = new ImplSmells(this.project, this.metrics, cloneSetList);
            hotspots = new Hotspots();
        }

        public SM_Project getProject()
        {
            return this.project;
        }

        /// <summary>
        /// Fills the shared Metrics object, which is where getClassMetricsList and
        /// getMethodMetricsList read from.
        /// </summary>
        public void computeMetrics()
        {
            metrics.compute();
        }

        public void detectDesignSmells()
        {
            this.designSmells.detect();
        }

        public void detectImplSmells()
        {
            this.implSmells.detect();
        }

        public List<ClassMetricsItem> getClassMetricsList()
        {
            return this.metrics.getClassMetricsList();
        }

        public List<DesignSmellItem> getEncapsulationSmellList()
        {
            return this.designSmells.getEncapsulationSmellList();
        }

        public List<DesignSmellItem> getModularizationSmellList()
        {
            return this.designSmells.getModularizationSmellList();
        }

        public List<DesignSmellItem> getHierarchySmellList()
        {
            return this.designSmells.getHierarchySmellList();
        }

        public List<DesignSmellItem> getAbstractionSmellList()
        {
            return this.designSmells.getAbstractionSmellList();
        }

        internal int getNamespaceCount()
        {
            return this.project.getAllNamespaces().Count;
        }

        public List<MethodMetricsItem> getMethodMetricsList()
        {
            return this.metrics.getMethodMetricsList();
        }

        internal List<CloneSet> getCloneSetList()
        {
            return this.cloneSetList;
        }

        /// <summary>
        /// Passes Hotspots the same DesignSmells object that detectDesignSmells fills, rather than
        /// a copy of its lists.
        /// </summary>
        public void computeHotspots()
        {   
            this.hotspots.compute(designSmells);
        }

        public List<HotspotItem> getHotspotList()
        {
            return this.hotspots.getHotspotItems();
        }

        public List<ImplSmellItem> getImplSmellList()
        {
            return implSmells.getImplSmells();
        }

        /// <summary>
        /// Clears each engine's results, then unloads the project model. Project and solution
        /// summaries read these same lists on demand, so compute them before calling this.
        /// </summary>
        internal void clearLists()
        {
            this.metrics.clearAll();
            this.implSmells.clearAll();
            this.designSmells.clearAll();
            this.hotspots.clearAll();
            project.unloadProject();
        }

    }

    /// <summary>
    /// Per-project headline figures. The public properties stay at their defaults until
    /// computeSummary runs. The violation-count and smell-count methods re-read the project's
    /// current lists on every call.
    /// </summary>
    public class AnalyzedProjectSummary
    {
        AnalyzedProject prj;

        public AnalyzedProjectSummary(AnalyzedProject prj)
        {
            this.prj = prj;
        }

        /// <summary>
        /// Fills every property in one pass. If the metric lists are empty, the counts come out as
        /// zero. Both ratios check for a zero line count instead of dividing by it.
        /// </summary>
        public void computeSummary()
        {
            this.name = prj.projectName;
            this.non = prj.getNamespaceCount();
            this.noc = getTotalClassCount();
            this.nom = getTotalMethodCount();
            this.loc = getTotalLOC();
            this.dupLoc = getDuplicateLOC();
            // Duplicate share as a percentage, computed in double and rounded to two places. For
            // example, 150 duplicate lines out of 2000 gives 150*100/2000 = 7.5.
            if (this.loc != 0)
                this.dupLocPercent = Math.Round(this.dupLoc * 100 / this.loc, 2);
            else
                this.dupLocPercent = 0;
            // Thresholds are read from stored preferences on each call, so changing them and
            // calling again can change mv.
            Preferences.MetricThresholds mts = Preferences.MetricThresholds.getInstance();
            Preferences.MetricThresholdDTO dto = mts.getStoredMetricThresholdObject();
            // Sum of fifteen per-metric counts. A class or method that exceeds several thresholds
            // is counted once for each of them.
            this.mv = getMetricViolationNOF(dto) + getMetricViolationNOM(dto) + getMetricViolationNOP(dto) + getMetricViolationNOPF(dto)
                + getMetricViolationNOPM(dto) + getMetricViolationWMC(dto) + getMetricViolationLOC(dto) + getMetricViolationMethodLOC(dto) + getMetricViolationMethodCC(dto) + getMetricViolationMethodPC(dto) + getMetricViolationNC(dto)
                + getMetricViolationDIT(dto) + getMetricViolationLCOM(dto)+getMetricViolationFanIn(dto)+getMetricViolationFanOut(dto);
            this.dds = getTotalDetectedDesignSmells();
            // Design smells per thousand lines, truncated to an int. For example, 7 smells in 2000
            // lines gives 7*1000/2000 = 3.5, stored as 3.
            if (loc != 0)
                this.sd = (int)(this.dds * 1000f / this.loc);
            else
                this.sd = 0;
        }

        /// <summary>
        /// Number of duplicate lines across the project's clone sets, as returned by
        /// DuplicateLineCounter.
        /// </summary>
        private double getDuplicateLOC()
        {
            DuplicateLineCounter dlc = new DuplicateLineCounter();
            return dlc.count(prj.getCloneSetList());
        }

        /// <summary>
        /// Counts classes whose fan-out is strictly above the threshold; a value equal to the
        /// threshold is not counted. The other getMetricViolation methods follow the same pattern
        /// over class or method metrics.
        /// </summary>
        internal int getMetricViolationFanOut(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.fanOut > dto.FANOUT)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationLCOM(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.lcom > dto.LCOM)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationDIT(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.dit > dto.DIT)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationNC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.nc > dto.NC)
                {
                    count++;
                }
            return count;
        }

        /// <summary>
        /// Method-level counters walk the method metric list, so each method is counted on its own
        /// rather than per class.
        /// </summary>
        internal int getMetricViolationMethodPC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem metrics in prj.getMethodMetricsList())
                if (metrics.pc > dto.PC)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationMethodCC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem metrics in prj.getMethodMetricsList())
                if (metrics.cc > dto.CC)
                {
                    count++;
                }
            return count;
        }

        /// <summary>
        /// Method length is compared with MLOC, a separate threshold from the CLOC used for class
        /// length.
        /// </summary>
        internal int getMetricViolationMethodLOC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem metrics in prj.getMethodMetricsList())
                if (metrics.loc > dto.MLOC)
                {
                    count++;
                }
            return count;
        }

        /// <summary>
        /// Sum of the four design-smell categories. The same counts are also exposed one by one by
        /// the getDetected methods below.
        /// </summary>
        private int getTotalDetectedDesignSmells()
        {
            int absCount = prj.getAbstractionSmellList().Count;
            int encCount = prj.getEncapsulationSmellList().Count;
            int modCount = prj.getModularizationSmellList().Count;
            int hieCount = prj.getHierarchySmellList().Count;

            return absCount + encCount + modCount + hieCount;
        }

        /// <summary>
        /// Line count comes from the project's file-level LOC, not from class metrics. It is the
        /// denominator of both ratios.
        /// </summary>
        private double getTotalLOC()
        {
            return prj.getProject().getFileLOC();
        }

        /// <summary>
        /// Sums each class's method count rather than counting the method metric items.
        /// </summary>
        private int getTotalMethodCount()
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                count += metrics.nom;
            return count;
        }

        /// <summary>
        /// Class count is taken as the number of class metrics items.
        /// </summary>
        private int getTotalClassCount()
        {
            return prj.getClassMetricsList().Count;
        }

        /// <summary>
        /// AnalyzedSolutionSummary adds up non, noc, nom, loc, mv, dds and dupLoc across projects.
        /// It does not add sd or dupLocPercent; it recomputes the ratios from the totals instead.
        /// </summary>
        public int non { get; set; }

        public int noc { get; set; }

        public int nom { get; set; }

        public double loc { get; set; }

        public int dds { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Whole-number smell density; computeSummary shows how it is truncated.
        /// </summary>
        public int sd { get; set; }

        public int mv { get; set; }

        public double dupLoc { get; set; }

        public double dupLocPercent { get; set; }

        internal int getMetricViolationNOF(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                 if (metrics.nof > dto.NOF)
                     {
                        count++;
                     }
            return count;
        }

        internal int getMetricViolationNOM(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.nom > dto.NOM)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationNOP(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.nop > dto.NOP)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationNOPF(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.nopf > dto.NOPF)
                {
                     count++;
                }
            return count;
        }

        internal int getMetricViolationNOPM(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.nopm > dto.NOPM)
                {
                    count++;
                }
            return count;
        }

        /// <summary>
        /// Class length is compared with CLOC, which is separate from the MLOC threshold used per
        /// method.
        /// </summary>
        internal int getMetricViolationLOC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.loc > dto.CLOC)
                {
                    count++;
                }
            return count;
        }

        internal int getMetricViolationWMC(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.wmc > dto.WMC)
                {
                    count++;
                }
            return count;
        }

        /// <summary>
        /// These per-category counts feed the solution-wide smell chart. Each call re-reads the
        /// current list.
        /// </summary>
        internal int getDetectedAbstractionSmells()
        {
            return prj.getAbstractionSmellList().Count;
        }

        internal int getDetectedEncapsulationSmells()
        {
            return prj.getEncapsulationSmellList().Count;
        }

        internal int getDetectedModularizationSmells()
        {
            return prj.getModularizationSmellList().Count;
        }

        internal int getDetectedHierarchySmells()
        {
            return prj.getHierarchySmellList().Count;
        }

        internal int getMetricViolationFanIn(Preferences.MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem metrics in prj.getClassMetricsList())
                if (metrics.fanIn > dto.FANIN)
                {
                    count++;
                }
            return count;
        }
    }

    /// <summary>
    /// Solution-wide totals over a list of project summaries, all computed in the constructor. Each
    /// project's computeSummary must have run first, because the totals read its properties.
    /// </summary>
    public class AnalyzedSolutionSummary
    {
        /// <summary>
        /// Order matters here. Each chart list is built only after the totals it reads have been
        /// accumulated; built earlier, every chart entry would be zero.
        /// </summary>
        public AnalyzedSolutionSummary(string solutionName, List<AnalyzedProjectSummary> prjSummaryList)
        {
            this.solutionName = solutionName;
            this.prjSummaryList = prjSummaryList;
            totalLOC = 0;
            totalNON = 0;
            totalNOC = 0;
            totalNOM = 0;
            totalMV = 0;
            totalSD = 0;
            this.computeTotalMetrics();
            this.computeMetricViolations();
            this.metricViolationList = loadMetricViolationChart();
            this.computeTotalDetectedSmells();
            this.detectedSmellsList = loadDetectedSmellsChart(); 
        }

        /// <summary>
        /// Chart entries are created in this fixed category order.
        /// </summary>
        private List<DetectedDesignSmell> loadDetectedSmellsChart()
        {
            List<DetectedDesignSmell> ddsList = new List<DetectedDesignSmell>()
            {
                new DetectedDesignSmell("Abstraction Smells",totalAbstractionSmells),
                new DetectedDesignSmell("Encapsulation Smells",totalEncapsulationSmells),
                new DetectedDesignSmell("Modularization Smells",totalModularizationSmells),
                new DetectedDesignSmell("Hierarchy Smells",totalHierarchySmells)
            };
            return ddsList;
        }

        private void computeTotalDetectedSmells()
        {
            foreach(AnalyzedProjectSummary prj in prjSummaryList)
            {
                totalAbstractionSmells += prj.getDetectedAbstractionSmells();
                totalEncapsulationSmells += prj.getDetectedEncapsulationSmells();
                totalModularizationSmells += prj.getDetectedModularizationSmells();
                totalHierarchySmells += prj.getDetectedHierarchySmells();
            }
        }

        /// <summary>
        /// Recomputes each per-metric count from the projects' current lists, using freshly read
        /// thresholds. It then assigns totalMV their sum, replacing the value that
        /// computeTotalMetrics built from each project's mv.
        /// </summary>
        private void computeMetricViolations()
        {
            Preferences.MetricThresholds mts = Preferences.MetricThresholds.getInstance();
            Preferences.MetricThresholdDTO dto = mts.getStoredMetricThresholdObject();
            foreach (AnalyzedProjectSummary prj in prjSummaryList)
            {
                totalMV_NOF += prj.getMetricViolationNOF(dto);
                totalMV_NOM += prj.getMetricViolationNOM(dto);
                totalMV_NOP += prj.getMetricViolationNOP(dto);
                totalMV_NOPF += prj.getMetricViolationNOPF(dto);
                totalMV_NOPM += prj.getMetricViolationNOPM(dto);
                totalMV_LOC += prj.getMetricViolationLOC(dto);
                totalMV_WMC += prj.getMetricViolationWMC(dto);
                totalMV_MLOC += prj.getMetricViolationMethodLOC(dto);
                totalMV_CC += prj.getMetricViolationMethodCC(dto);
                totalMV_PC += prj.getMetricViolationMethodPC(dto);
                totalMV_NC += prj.getMetricViolationNC(dto);
                totalMV_DIT += prj.getMetricViolationDIT(dto);
                totalMV_LCOM += prj.getMetricViolationLCOM(dto);
                totalMV_FANIN += prj.getMetricViolationFanIn(dto);
                totalMV_FANOUT += prj.getMetricViolationFanOut(dto);
            }
            totalMV = totalMV_NOF + totalMV_NOM + totalMV_NOP + totalMV_NOPF
                + totalMV_NOPM + totalMV_LOC + totalMV_WMC + totalMV_MLOC + totalMV_CC + totalMV_PC + totalMV_NC + totalMV_DIT + totalMV_LCOM
                + totalMV_FANIN + totalMV_FANOUT;
        }

        /// <summary>
        /// Per-metric and per-category accumulators. As int fields they start at zero, and the
        /// compute methods only add to them.
        /// </summary>
        private int totalMV_NOF, totalMV_NOM, totalMV_NOP, totalMV_NOPF, totalMV_NOPM, totalMV_LOC, totalMV_WMC, totalAbstractionSmells, totalEncapsulationSmells, totalModularizationSmells, totalHierarchySmells;
        private int totalMV_MLOC, totalMV_CC, totalMV_PC, totalMV_NC;
        private int totalMV_DIT, totalMV_LCOM;
        private int totalMV_FANIN, totalMV_FANOUT;

        /// <summary>
        /// Adds up the per-project figures. Density here is kept as a double rounded to two places,
        /// not truncated: 7 smells in 2000 total lines gives 3.5, where a single project of that
        /// size would report 3.
        /// </summary>
        private void computeTotalMetrics()
        {
            double totalDDS = 0;
            double totalDupLOC = 0;
            foreach (AnalyzedProjectSummary prj in prjSummaryList)
            {
                totalLOC += prj.loc;
                totalNON += prj.non;
                totalNOC += prj.noc;
                totalNOM += prj.nom;
                totalMV += prj.mv;
                totalDDS += prj.dds;
                totalDupLOC += prj.dupLoc;
            }
            if (totalLOC!= 0)
                totalSD = Math.Round(totalDDS *1000/ totalLOC, 2);
            else
                totalSD = 0;
            if (totalLOC != 0)
                totalDupPercent = Math.Round(totalDupLOC * 100 / totalLOC, 2);
            else
                totalDupPercent = 0;
        }

        /// <summary>
        /// The order of this list sets the order of the chart entries, which is not the order the
        /// totals are summed in.
        /// </summary>
        private List<MetricViolation> loadMetricViolationChart()
        {
            List<MetricViolation> mvList = new List<MetricViolation>()
            {
               new MetricViolation("NOM",totalMV_NOM),
               new MetricViolation("NOPM",totalMV_NOPM),
               new MetricViolation("NOF",totalMV_NOF),
               new MetricViolation("NOPF",totalMV_NOPF),
               new MetricViolation("NOP",totalMV_NOP),
               new MetricViolation("LOC",totalMV_LOC),
               new MetricViolation("WMC",totalMV_WMC),
               new MetricViolation("NC",totalMV_NC),
               new MetricViolation("DIT",totalMV_DIT),

               new MetricViolation("MLOC",totalMV_MLOC),
               new MetricViolation("CC",totalMV_CC),
               new MetricViolation("PC",totalMV_PC),
               new MetricViolation("LCOM",totalMV_LCOM),
               new MetricViolation("FAN-IN",totalMV_FANIN),
               new MetricViolation("FAN-OUT",totalMV_FANOUT)
            };

            return mvList;
        }

        public string solutionName { get; set; }

        public double totalLOC { get; set; }

        public int totalNON { get; set; }

        public int totalNOC { get; set; }

        public int totalNOM { get; set; }

        public int totalMV { get; set; }

        public double totalSD { get; set; }

        public double totalDupPercent { get; set; }

        public List<MetricViolation> metricViolationList { get; set; }

        public List<DetectedDesignSmell> detectedSmellsList { get; set; }

        public List<AnalyzedProjectSummary> prjSummaryList { get; set; }
    }
}
