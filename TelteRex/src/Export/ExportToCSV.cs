/*
 * Writes analysis results as comma-separated text files into one folder, choosing between two
 * modes. With no trend units, each checked project gets four files (class metrics, method metrics,
 * design smells, implementation smells) and then a single summary covers every analyzed project.
 * With trend units, a trend summary is written first, followed by a design-smell file and an
 * implementation-smell file for each version. The per-project writers find their results by
 * matching the project name against the analyzed project list. Each writer opens its own
 * StreamWriter, writes one header row and then one row per item, with fields joined by bare
 * commas.
 */
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using IxteNor;
using SourceModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace TelteRex.Export
{
    public class ExportToCSV : IExport
    {
        /// <summary>
        /// Preconditions are checked before any file is created, so a rejected call leaves the
        /// folder untouched. Single-file export is refused outright, and so is a missing folder
        /// path; both throw ArgumentException without a message.
        /// </summary>
        public void export(ExportProperties exProperties)
        {
            if (exProperties.isExportToOneFile)
            {
                throw new ArgumentException();
            }
            if (exProperties.folderPath == null)
            {
                throw new ArgumentException();
            }
            // A null trend list selects per-project mode. A non-null list selects trend mode even
            // when it is empty; in that case only the trend summary is written, holding just its
            // header.
            if (exProperties.trendAnalysisUnitList == null)
            {
                foreach (Projects projs in exProperties.projectList)
                {
                    // Unchecked projects get no files at all. Each of the four calls opens its own
                    // file named after the project, so two projects sharing a name overwrite each
                    // other's files.
                    if (projs.isChecked)
                    {
                        exportClassMetricsPrj(projs, exProperties);
                        exportMethodMetricsPrj(projs, exProperties);
                        exportSmellsPrj(projs, exProperties);
                        exportImplSmellsPrj(projs, exProperties);
                    }
                }
                // The summary is built from analyzedProjectList rather than from the checked
                // projects, so its totals can include projects that got no per-project files.
                exportSummary(exProperties);
                return;
            }
            // One summary row is written per unit, in list order, and then each unit gets two
            // files whose names carry unit.version.
            exportTrendSummary(exProperties.trendAnalysisUnitList, exProperties.folderPath);
            foreach (TelteRex.TrendAnalysis.TrendAnalysisUnit unit in exProperties.trendAnalysisUnitList)
            {
                exportDesignSmellsTrend(unit, exProperties.folderPath);
                exportImplSmellsTrend(unit, exProperties.folderPath);
            }
        }

        private void exportSummary(ExportProperties exportProperties)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(exportProperties.folderPath, "Wellarex_AnalysisSummary.csv"));
            double loc = 0;
            // Type counts are summed namespace by namespace. For example, a project with
            // namespaces holding 4 and 6 types adds 10 to totalTypes and 2 to totalNamespaces.
            int totalTypes = 0, totalNamespaces = 0, totalImplSmells = 0, totalDesignSmells = 0;
            SM_Project project;
            writer.WriteLine(
                    "Number of analyzed projects,Total LOC,Total types,Total namespaces,Total implementation smells detected,Total design smells detected");
            foreach (AnalyzedProject analyzedProject in exportProperties.analyzedProjectList)
            {
                project = analyzedProject.getProject();
                loc += project.getFileLOC();
                totalNamespaces += project.getAllNamespaces().Count;
                foreach (SM_Namespace ns in project.getAllNamespaces())
                {
                    totalTypes += ns.getAllTypes().Count;
                }
                totalImplSmells += analyzedProject.getImplSmellList().Count;
                // Design smells are counted across the same four categories that exportSmellsPrj
                // merges, so this total matches the row counts of the design-smell files.
                totalDesignSmells += analyzedProject.getAbstractionSmellList().Count +
                                        analyzedProject.getEncapsulationSmellList().Count +
                                        analyzedProject.getModularizationSmellList().Count +
                                            analyzedProject.getHierarchySmellList().Count;
            }

            // Exactly one data row follows the header. For example, two projects with 1000 and 500
            // LOC give a row beginning "2,1500,".
            writer.WriteLine(exportProperties.analyzedProjectList.Count + "," + loc + "," +
                                        totalTypes + "," + totalNamespaces  + "," + totalImplSmells + "," + totalDesignSmells);
            writer.Close();
        }

        private void exportImplSmellsTrend(TelteRex.TrendAnalysis.TrendAnalysisUnit unit, string folderPath)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(folderPath, "Wellarex_ImplSmellsTrend_" + unit.version + ".csv"));
            // Unlike the per-project file, this file has no File or Description column;
            // smellStatus fills the last column.
            writer.WriteLine("Implementation Smells,Namespace,Class,Method,Smell Status");
            foreach (ImplSmellItem smell in unit.ismellsList)
            {
                String line = smell.smellName + "," + smell.namespaceName + "," + smell.className + "," + smell.methodName + "," + smell.smellStatus;
                writer.WriteLine(line);
            }
            writer.Close();
        }
        /// <summary>
        /// Uses the same layout as the implementation trend file, minus the Method column, and
        /// writes one file per version.
        /// </summary>
        private void exportDesignSmellsTrend(TelteRex.TrendAnalysis.TrendAnalysisUnit unit, string folderPath)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(folderPath, "Wellarex_DesignSmellsTrend_" + unit.version + ".csv"));
            writer.WriteLine("Design Smells,Namespace,Class,Smell Status");
            foreach (DesignSmellItem smell in unit.dsmellsList)
            {
                String line = smell.smellName + "," + smell.namespaceName + "," + smell.className + "," + smell.smellStatus;
                writer.WriteLine(line);

            }
            writer.Close();
        }

        private void exportTrendSummary(List<TelteRex.TrendAnalysis.TrendAnalysisUnit> list, string folderPath)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(folderPath, "Wellarex_TrendSummary.csv"));
            // Each unit's fields are written exactly as stored, including smellDensity, so their
            // number formatting follows the current culture's ToString.
            writer.WriteLine("Version,Smells Introduced,Smells Remained,Smells Removed,Total Smells,LOC,Smell Density (per KLOC)");
            foreach (TelteRex.TrendAnalysis.TrendAnalysisUnit unit in list)
            {
                String line = unit.version + "," + unit.smellsIntroduced + "," + unit.smellsRemained + "," + unit.smellsRemoved + "," +
                                unit.totalSmells + "," + unit.totalLOC + "," + unit.smellDensity;
                writer.WriteLine(line);
            }
            writer.Close();
        }

        private void exportImplSmellsPrj(Projects prj, ExportProperties exProperties)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(exProperties.folderPath, "Wellarex_" + prj.name + "_ImpSmells.csv"));
            // The lookup matches on exact name. The project's implementation smells are written in
            // the order its list holds them.
            AnalyzedProject analyzedProject = getAnalyzedProject(prj.name, exProperties);
            List<ImplSmellItem> list = analyzedProject.getImplSmellList();
            writer.WriteLine(
                    "Implementation smell,Namespace,Class,File,Method,Description");
            foreach (ImplSmellItem smttItem in list)
            {
                // Only the description is cleaned: newlines become spaces and commas become
                // apostrophes, so "a,b\nc" is written as "a'b c". All other fields go out
                // unchanged.
                String line = smttItem.smellName + "," + smttItem.namespaceName + "," + smttItem.className + ","
                        + smttItem.fileName + "," + smttItem.methodName + "," +
                            smttItem.description.Replace("\n", " ").Replace(",", "'").Replace("\r", " ");
                writer.WriteLine(line);
            }
            writer.Close();
        }

        private void exportSmellsPrj(Projects prj, ExportProperties exProperties)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(exProperties.folderPath, "Wellarex_" + prj.name + "_DesignSmells.csv"));
            // The four categories are appended in the order abstraction, encapsulation,
            // modularization, hierarchy, and rows appear in that same order.
            List<DesignSmellItem> list = new List<DesignSmellItem>();
            AnalyzedProject analyzedProject = getAnalyzedProject(prj.name, exProperties);
            list.AddRange(analyzedProject.getAbstractionSmellList());
            list.AddRange(analyzedProject.getEncapsulationSmellList());
            list.AddRange(analyzedProject.getModularizationSmellList());
            list.AddRange(analyzedProject.getHierarchySmellList());
            writer.WriteLine(
                "Design smell,Namespace,Class,File,Cause");
            foreach (DesignSmellItem smtItem in list)
            {
                // The Cause column joins the text looked up for the cause code with the instances
                // value, and then cleans the combined string the same way implementation smell
                // descriptions are cleaned.
                String line = smtItem.smellName + "," + smtItem.namespaceName + "," + smtItem.className + ","
                        + smtItem.fileName + "," + (SmellConstants.getSmellCauseDescription(smtItem.cause) + smtItem.instances).
                        Replace("\n", " ").Replace("\r", " ").Replace(",", "'");
                writer.WriteLine(line);
            }
            writer.Close();
        }

        private void exportMethodMetricsPrj(Projects prj, ExportProperties exProperties)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(exProperties.folderPath, "Wellarex_" + prj.name + "_MethodMetrics.csv"));
            AnalyzedProject analyzedProject = getAnalyzedProject(prj.name, exProperties);
            List<MethodMetricsItem> list = analyzedProject.getMethodMetricsList();
            // Writes one row per method, with the column order matching the header.
            writer.WriteLine("Method,LOC,CC,PC");
            foreach (MethodMetricsItem mttItem in list)
            {
                String line = mttItem.name + "," + mttItem.loc + "," + mttItem.cc + "," + mttItem.pc;
                writer.WriteLine(line);
            }
            writer.Close();
        }

        private void exportClassMetricsPrj(Projects prj, ExportProperties exProperties)
        {
            using StreamWriter writer = new StreamWriter(Path.Combine(exProperties.folderPath, "Wellarex_" + prj.name + "_ClassMetrics.csv"));
            AnalyzedProject analyzedProject = getAnalyzedProject(prj.name, exProperties);
            List<ClassMetricsItem> list = analyzedProject.getClassMetricsList();
            // The header lists thirteen columns. The concatenation below must keep the same order,
            // from nof through fanIn, or the values will land under the wrong headings.
            writer.WriteLine("Type,NOF,NOM,NOP,NOPF,NOPM,LOC,WMC,NC,DIT,LCOM,Fan-Out,Fan-In");
            foreach (ClassMetricsItem mttItem in list)
            {
                String line = mttItem.name + "," + mttItem.nof + "," + mttItem.nom + "," + mttItem.nop
                               + "," + mttItem.nopf + "," + mttItem.nopm + "," + mttItem.loc + "," + mttItem.wmc
                               + "," + mttItem.nc + "," + mttItem.dit + "," + mttItem.lcom + "," + mttItem.fanOut +
                               "," + mttItem.fanIn;
                writer.WriteLine(line);
            }
            writer.Close();
        }

        private AnalyzedProject getAnalyzedProject(String prjName, ExportProperties exPr)
        {
            // Does a linear scan and returns the first project whose name matches by
            // case-sensitive string Equals. Returns null when no project matches.
            foreach (AnalyzedProject proj in exPr.analyzedProjectList)
            {
                if (proj.projectName.Equals(prjName))
                {
                    return proj;
                }
            }
            return null;
        }
    }
}
