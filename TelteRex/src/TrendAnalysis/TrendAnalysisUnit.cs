/*
 * Holds the results for one analyzed version in a trend analysis: its projects, smell totals per
 * category and per smell name, its LOC, and how many smells were introduced, remained or removed
 * compared with the previous version. TrendAnalyzer writes these fields, and totalSmells and
 * smellDensity are derived on every read from the design and impl totals and totalLOC.
 */
using System;
using System.Collections.Generic;
using SourceModel;
using TelteRex;

namespace TelteRex.TrendAnalysis
{
    public class TrendAnalysisUnit
    {
        public string version { get; set; }
        /// <summary>
        /// Recomputed on every read as design plus impl smells, so a value assigned through the
        /// setter is replaced at the next read.
        /// </summary>
        public int totalSmells
        {
            get
            {
                totalSmellCount = totalDesignSmells + totalImplSmells;
                return totalSmellCount;
            }
            set { totalSmellCount = value; }
        }
        private int totalSmellCount;

        public double smellDensity
        {
            // Smells per thousand lines, rounded to two decimals: 30 smells over 12000 LOC give 30
            // * 1000 / 12000 = 2.5. When totalLOC is not above zero the density is 0, and an
            // assigned value is replaced at the next read.
            get
            {
                if (totalLOC > 0)
                {
                    smellDensityForUnit = Math.Round((((totalSmells * 1000d) / totalLOC)), 2);
                }
                else
                {
                    smellDensityForUnit = 0;
                }
                return smellDensityForUnit;
            }
            set
            {
                this.smellDensityForUnit = value;
            }
        }
        private double smellDensityForUnit;

        /// <summary>
        /// Smells tagged with their status relative to the previous unit, filled by the trend
        /// analyzer.
        /// </summary>
        public List<DesignSmellsNS.DesignSmellItem> dsmellsList { get; set; }
        public List<ImplSmellsNS.ImplSmellItem> ismellsList { get; set; }

        public List<SM_Project> projectList;
        public List<AnalyzedProject> analyzedProjectList;

        public int totalDesignSmells { get; set; }
        public int totalImplSmells { get; set; }

        public int totalAbsSmells { get; set; }
        public int totalEncSmells { get; set; }
        public int totalModSmells { get; set; }
        public int totalHieSmells { get; set; }

        public int totalUnnAbsSmells { get; set; }
        public int totalDupAbsSmells { get; set; }
        public int totalImpAbsSmells { get; set; }
        public int totalUnutAbsSmells { get; set; }
        public int totalMulAbsSmells { get; set; }

        public int totalDefEncSmells { get; set; }
        public int totalUxpEncSmells { get; set; }

        public int totalBroModSmells { get; set; }
        public int totalCycModSmells { get; set; }
        public int totalHubModSmells { get; set; }
        public int totalInsModSmells { get; set; }

        public int totalBroHieSmells { get; set; }
        public int totalCycHieSmells { get; set; }
        public int totalDeeHieSmells { get; set; }
        public int totalMisHieSmells { get; set; }
        public int totalMulHieSmells { get; set; }
        public int totalRebHieSmells { get; set; }
        public int totalUnfHieSmells { get; set; }
        public int totalWidHieSmells { get; set; }

        /// <summary>
        /// Counts relative to the previous unit; each total equals its design count plus its impl
        /// count.
        /// </summary>
        public int smellsIntroduced { get; set; }
        public int smellsRemained { get; set; }
        public int smellsRemoved { get; set; }

        public int dsmellsIntroduced { get; set; }
        public int ismellsIntroduced { get; set; }
        public int ismellsRemained { get; set; }
        public int dsmellsRemained { get; set; }

        public int ismellsRemoved { get; set; }
        public int dsmellsRemoved { get; set; }

        /// <summary>
        /// Sum of each analyzed project's file LOC; smellDensity divides by it.
        /// </summary>
        public double totalLOC { get; set; }
    }
}
