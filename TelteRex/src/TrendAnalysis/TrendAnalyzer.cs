/*
 * Compares a list of analyzed versions pairwise, each against the one before it in list order, to
 * classify every smell as introduced, remained or removed. populateTrendAnalysisInfo is the only
 * public entry point: it counts smells per category and per smell name, sums LOC for each unit,
 * marks the first unit's smells as introduced, then compares each later unit with its predecessor.
 * Projects are paired by name, and smells are matched only within the same category list. An
 * isProcessed flag on baseline smells, reset before each comparison, keeps the matching
 * one-to-one. Project smell lists are cleared only after every comparison has run.
 */
using TelteRex;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using System.Collections.Generic;

namespace TelteRex.TrendAnalysis
{
    public class TrendAnalyzer
    {
        /// <summary>
        /// Units in comparison order; index 0 is the baseline with no predecessor. The list is held
        /// by reference, so results are written into the caller's unit objects.
        /// </summary>
        private List<TrendAnalysisUnit> trendAnalysisUnitlist;
        public TrendAnalyzer(List<TrendAnalysisUnit> list)
        {
            this.trendAnalysisUnitlist = list;
        }

        /// <summary>
        /// Fills every unit's counts, LOC, smell lists and status counts in place; the steps run in
        /// this order because the comparisons and the final clearing both read the projects' smell
        /// lists.
        /// </summary>
        public void populateTrendAnalysisInfo()
        {
            // A null list or one with fewer than two units leaves every unit untouched, including
            // its totals and LOC, since there is nothing to compare against.
            if (trendAnalysisUnitlist == null)
                return;
            if (trendAnalysisUnitlist.Count < 2)
                return;

            foreach (TrendAnalysisUnit unit in trendAnalysisUnitlist)
            {
                countSmells(unit);
            }

            // totalLOC is reset before summing so a repeated call does not add onto the previous
            // total; smellDensity on the unit reads this value.
            foreach (TrendAnalysisUnit unit in trendAnalysisUnitlist)
            {
                unit.totalLOC = 0;
                foreach (AnalyzedProject prj in unit.analyzedProjectList)
                {
                    unit.totalLOC += prj.getProject().getFileLOC();
                }
            }

            // The first unit has no predecessor, so all of its smells count as introduced and none
            // as remained or removed.
            TrendAnalysisUnit firstUnit = trendAnalysisUnitlist[0];
            firstUnit.smellsIntroduced = firstUnit.totalDesignSmells + firstUnit.totalImplSmells;
            firstUnit.dsmellsIntroduced = firstUnit.totalDesignSmells;
            firstUnit.ismellsIntroduced = firstUnit.totalImplSmells;

            // Its status lists are new lists built across all its projects, with each item's
            // smellStatus set in place.
            firstUnit.dsmellsList = assignStatus(getDesignSmellsList(firstUnit), SmellStatus.Introduced);
            firstUnit.ismellsList = assignStatus(getImplSmellsList(firstUnit), SmellStatus.Introduced);

            firstUnit.smellsRemained = 0;
            firstUnit.dsmellsRemained = 0;
            firstUnit.ismellsRemained = 0;

            firstUnit.smellsRemoved = 0;
            firstUnit.dsmellsRemoved = 0;
            firstUnit.ismellsRemoved = 0;

            // Unit i is compared with unit i - 1: with units A, B, C the pairs are (B, A) then (C,
            // B), so every status is relative to the immediately previous unit.
            for (int i = 1; i < trendAnalysisUnitlist.Count; i++)
            {
                populateSummaryMetrics(trendAnalysisUnitlist[i], trendAnalysisUnitlist[i - 1]);
            }

            // Clearing comes after the loop because unit i's project lists are read again as the
            // baseline of unit i + 1.
            foreach (TrendAnalysisUnit unit in trendAnalysisUnitlist)
            {
                foreach (AnalyzedProject prj in unit.analyzedProjectList)
                {
                    prj.clearLists();
                }
            }
        }

        /// <summary>
        /// Gathers the impl smells of all the unit's projects into one new list, in project order.
        /// </summary>
        private List<ImplSmellItem> getImplSmellsList(TrendAnalysisUnit firstUnit)
        {
            List<ImplSmellItem> smellList = new List<ImplSmellItem>();
            foreach (AnalyzedProject prj in firstUnit.analyzedProjectList)
            {
                smellList.AddRange(prj.getImplSmellList());
            }
            return smellList;
        }

        /// <summary>
        /// Sets the status on each item in place and returns the same list, so the call can feed
        /// AddRange directly.
        /// </summary>
        private List<DesignSmellItem> assignStatus(List<DesignSmellItem> list, SmellStatus smellStatus)
        {
            foreach (DesignSmellItem item in list)
            {
                item.smellStatus = smellStatus;
            }
            return list;
        }

        /// <summary>
        /// Same as the design overload, for impl smell items.
        /// </summary>
        private List<ImplSmellItem> assignStatus(List<ImplSmellItem> list, SmellStatus smellStatus)
        {
            foreach (ImplSmellItem item in list)
            {
                item.smellStatus = smellStatus;
            }
            return list;
        }


        /// <summary>
        /// Builds one new list of the unit's design smells, per project in the order abstraction,
        /// encapsulation, modularization, hierarchy.
        /// </summary>
        private List<DesignSmellItem> getDesignSmellsList(TrendAnalysisUnit firstUnit)
        {
            List<DesignSmellItem> smellList = new List<DesignSmellItem>();
            foreach (AnalyzedProject prj in firstUnit.analyzedProjectList)
            {
                smellList.AddRange(prj.getAbstractionSmellList());
                smellList.AddRange(prj.getEncapsulationSmellList());
                smellList.AddRange(prj.getModularizationSmellList());
                smellList.AddRange(prj.getHierarchySmellList());
            }
            return smellList;
        }

        /// <summary>
        /// Compares one unit with its baseline. All nine status counts and both status lists are
        /// reset first, so the results come only from this comparison. Each project of the unit is
        /// looked up by name in the baseline: an unmatched project contributes all its smells as
        /// introduced, a matched one is compared list by list.
        /// </summary>
        private void populateSummaryMetrics(TrendAnalysisUnit unit, TrendAnalysisUnit baselineUnit)
        {
            unit.smellsIntroduced = 0;
            unit.smellsRemained = 0;
            unit.smellsRemoved = 0;
            unit.dsmellsIntroduced = 0;
            unit.dsmellsRemained = 0;
            unit.dsmellsRemoved = 0;
            unit.ismellsIntroduced = 0;
            unit.ismellsRemained = 0;
            unit.ismellsRemoved = 0;

            unit.dsmellsList = new List<DesignSmellItem>();
            unit.ismellsList = new List<ImplSmellItem>();

            // findSmell skips and sets isProcessed, so the flags of both units are cleared first;
            // a flag left true would hide that baseline smell from matching and report it as
            // removed.
            initializeProcessedFlag(unit, baselineUnit);

            foreach (AnalyzedProject prj in unit.analyzedProjectList)
            {
                AnalyzedProject prj_baseline = findProject(prj, baselineUnit);

                if (prj_baseline == null)
                {
                    //This is new project
                    unit.smellsIntroduced = unit.smellsIntroduced + prj.getAbstractionSmellList().Count + prj.getEncapsulationSmellList().Count + prj.getModularizationSmellList().Count + prj.getHierarchySmellList().Count + prj.getImplSmellList().Count;
                    unit.dsmellsIntroduced = unit.dsmellsIntroduced + prj.getAbstractionSmellList().Count + prj.getEncapsulationSmellList().Count + prj.getModularizationSmellList().Count + prj.getHierarchySmellList().Count;

                    // Every smell of the new project is marked Introduced and appended to the
                    // unit's status lists.
                    addSmellsToList(unit, prj, SmellStatus.Introduced);

                    unit.ismellsIntroduced = unit.ismellsIntroduced + prj.getImplSmellList().Count;
                }
                else
                {
                    populateSummaryMetrics(prj, prj_baseline, unit);

                }
            }

            // Reverse direction: a baseline project whose name no longer appears in the unit
            // counts all its smells as removed, and those baseline items are marked Removed and
            // listed with the unit.
            foreach (AnalyzedProject baseline_prj in baselineUnit.analyzedProjectList)
            {
                AnalyzedProject prj = findProject(baseline_prj, unit);
                if (prj == null)
                {
                    //Project is removed
                    unit.smellsRemoved = unit.smellsRemoved + baseline_prj.getAbstractionSmellList().Count + baseline_prj.getEncapsulationSmellList().Count + baseline_prj.getModularizationSmellList().Count + baseline_prj.getHierarchySmellList().Count + baseline_prj.getImplSmellList().Count;
                    unit.dsmellsRemoved = unit.dsmellsRemoved + baseline_prj.getAbstractionSmellList().Count + baseline_prj.getEncapsulationSmellList().Count + baseline_prj.getModularizationSmellList().Count + baseline_prj.getHierarchySmellList().Count;

                    addSmellsToList(unit, baseline_prj, SmellStatus.Removed);

                    unit.ismellsRemoved = unit.ismellsRemoved + baseline_prj.getImplSmellList().Count;
                }
            }
        }

        private void initializeProcessedFlag(TrendAnalysisUnit unit, TrendAnalysisUnit baselineUnit)
        {
            initializeProcessedFlag(unit);
            initializeProcessedFlag(baselineUnit);
        }

        /// <summary>
        /// Resets isProcessed on every smell of every project in the unit, across all five lists.
        /// </summary>
        private void initializeProcessedFlag(TrendAnalysisUnit unit)
        {
            foreach (AnalyzedProject prj in unit.analyzedProjectList)
            {
                initializeProcessedFlag(prj.getAbstractionSmellList());
                initializeProcessedFlag(prj.getEncapsulationSmellList());
                initializeProcessedFlag(prj.getModularizationSmellList());
                initializeProcessedFlag(prj.getHierarchySmellList());
                initializeProcessedFlag(prj.getImplSmellList());
            }
        }

        private void initializeProcessedFlag(List<ImplSmellItem> list)
        {
            foreach (ImplSmellItem smell in list)
            {
                smell.isProcessed = false;
            }
        }

        private void initializeProcessedFlag(List<DesignSmellItem> list)
        {
            foreach (DesignSmellItem smell in list)
            {
                smell.isProcessed = false;
            }
        }

        /// <summary>
        /// Marks every smell of the project with the given status and appends the four design lists
        /// to dsmellsList and the impl list to ismellsList.
        /// </summary>
        private void addSmellsToList(TrendAnalysisUnit unit, AnalyzedProject prj, SmellStatus status)
        {
            unit.dsmellsList.AddRange(assignStatus(prj.getAbstractionSmellList(), status));
            unit.dsmellsList.AddRange(assignStatus(prj.getEncapsulationSmellList(), status));
            unit.dsmellsList.AddRange(assignStatus(prj.getModularizationSmellList(), status)); ;
            unit.dsmellsList.AddRange(assignStatus(prj.getHierarchySmellList(), status)); ;
            unit.ismellsList.AddRange(assignStatus(prj.getImplSmellList(), status));
        }

        /// <summary>
        /// Each category is matched only against the same category of the baseline project, so a
        /// smell that appears under a different category list counts once as introduced and once as
        /// removed.
        /// </summary>
        private void populateSummaryMetrics(AnalyzedProject prj, AnalyzedProject baselinePrj, TrendAnalysisUnit unit)
        {
            populateSummaryMetrics(prj.getAbstractionSmellList(), baselinePrj.getAbstractionSmellList(), unit);
            populateSummaryMetrics(prj.getEncapsulationSmellList(), baselinePrj.getEncapsulationSmellList(), unit);
            populateSummaryMetrics(prj.getModularizationSmellList(), baselinePrj.getModularizationSmellList(), unit);
            populateSummaryMetrics(prj.getHierarchySmellList(), baselinePrj.getHierarchySmellList(), unit);
            populateSummaryMetricsMetricsImplSmells(prj.getImplSmellList(), baselinePrj.getImplSmellList(), unit);
        }

        /// <summary>
        /// Current smells are matched first, which claims their baseline partners; only then can
        /// the second loop treat the unclaimed baseline smells as removed. Example: the baseline
        /// holds two equal smells and the project one, so one pair is Remained and the other
        /// baseline smell is Removed.
        /// </summary>
        private void populateSummaryMetricsMetricsImplSmells(List<ImplSmellItem> smells, List<ImplSmellItem> smells_baseline, TrendAnalysisUnit unit)
        {
            foreach (ImplSmellItem smell in smells)
            {
                ImplSmellItem smell_baseline = findSmell(smell, smells_baseline);
                if (smell_baseline == null) //smell does not exist in baseline version
                {
                    unit.smellsIntroduced = unit.smellsIntroduced + 1;
                    unit.ismellsIntroduced = unit.ismellsIntroduced + 1;
                    smell.smellStatus = SmellStatus.Introduced;
                    unit.ismellsList.Add(smell);
                }
                else
                {
                    unit.smellsRemained = unit.smellsRemained + 1;
                    unit.ismellsRemained = unit.ismellsRemained + 1;
                    smell.smellStatus = SmellStatus.Remained;
                    unit.ismellsList.Add(smell);
                }
            }

            foreach (ImplSmellItem smell_baseline in smells_baseline)
            {
                if (!smell_baseline.isProcessed)
                {
                    unit.smellsRemoved = unit.smellsRemoved + 1;
                    unit.ismellsRemoved = unit.ismellsRemoved + 1;
                    smell_baseline.smellStatus = SmellStatus.Removed;
                    unit.ismellsList.Add(smell_baseline);
                }
            }
        }

        /// <summary>
        /// Returns the first unprocessed baseline smell whose name, class, namespace, method and
        /// description all equal the given smell's, and marks it processed so no other current
        /// smell can claim it. Equals is called on the baseline item's fields, so those must not be
        /// null.
        /// </summary>
        private ImplSmellItem findSmell(ImplSmellItem smellToFind, List<ImplSmellItem> smellsList)
        {
            foreach (ImplSmellItem smell in smellsList)
            {
                if (!smell.isProcessed && smell.smellName.Equals(smellToFind.smellName) && smell.className.Equals(smellToFind.className) && smell.namespaceName.Equals(smellToFind.namespaceName) && smell.methodName.Equals(smellToFind.methodName) && smell.description.Equals(smellToFind.description))
                {
                    smell.isProcessed = true;
                    return smell;
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-pass comparison as for impl smells, applied to one design category list,
        /// updating the total and design counts and dsmellsList.
        /// </summary>
        private void populateSummaryMetrics(List<DesignSmellItem> smells, List<DesignSmellItem> smells_baseline, TrendAnalysisUnit unit)
        {
            foreach (DesignSmellItem smell in smells)
            {
                DesignSmellItem smell_baseline = findSmell(smell, smells_baseline);
                if (smell_baseline == null) //smell does not exist in baseline version
                {
                    unit.smellsIntroduced = unit.smellsIntroduced + 1;
                    unit.dsmellsIntroduced = unit.dsmellsIntroduced + 1;
                    smell.smellStatus = SmellStatus.Introduced;
                    unit.dsmellsList.Add(smell);
                }
                else
                {
                    unit.smellsRemained = unit.smellsRemained + 1;
                    unit.dsmellsRemained = unit.dsmellsRemained + 1;
                    smell.smellStatus = SmellStatus.Remained;
                    unit.dsmellsList.Add(smell);
                }
            }

            foreach (DesignSmellItem smell_baseline in smells_baseline)
            {
                if (!smell_baseline.isProcessed)
                {
                    unit.smellsRemoved = unit.smellsRemoved + 1;
                    unit.dsmellsRemoved = unit.dsmellsRemoved + 1;
                    smell_baseline.smellStatus = SmellStatus.Removed;
                    unit.dsmellsList.Add(smell_baseline);
                }

            }
        }

        /// <summary>
        /// Design smells match on name, class, namespace and cause; method name and description are
        /// not compared. Returns null when no unprocessed baseline smell matches.
        /// </summary>
        private DesignSmellItem findSmell(DesignSmellItem smellToFind, List<DesignSmellItem> smellsList)
        {
            foreach (DesignSmellItem smell in smellsList)
            {
                if (!smell.isProcessed && smell.smellName.Equals(smellToFind.smellName))
                {
                    if (smell.className.Equals(smellToFind.className) && smell.namespaceName.Equals(smellToFind.namespaceName))
                    {
                        if (smell.cause.Equals(smellToFind.cause))
                        {
                            smell.isProcessed = true;
                            return smell;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first project of the given unit whose projectName equals the given
        /// project's, or null; used for both directions of project matching.
        /// </summary>
        private AnalyzedProject findProject(AnalyzedProject prjToFind, TrendAnalysisUnit baselineUnit)
        {
            foreach (AnalyzedProject prj in baselineUnit.analyzedProjectList)
            {
                if (prj.projectName.Equals(prjToFind.projectName))
                    return prj;
            }
            return null;
        }

        /// <summary>
        /// Recomputes the category and per-name totals from scratch: init zeroes them, then each
        /// project's four design lists and its impl list are added in.
        /// </summary>
        private void countSmells(TrendAnalysisUnit unit)
        {
            init(unit);

            foreach (AnalyzedProject prj in unit.analyzedProjectList)
            {
                countAbsSmells(unit, prj);
                countEncSmells(unit, prj);
                countModSmells(unit, prj);
                countHieSmells(unit, prj);
                unit.totalImplSmells += prj.getImplSmellList().Count;
            }
        }

        /// <summary>
        /// Adds the whole hierarchy list to both the design total and the hierarchy total, then
        /// counts each listed name separately. filter matches names exactly, so a smell with a name
        /// not among these literals counts toward the totals but no per-name field. Example: 3 Deep
        /// and 1 Wide Hierarchy smells give totalHieSmells 4, totalDeeHieSmells 3 and
        /// totalWidHieSmells 1.
        /// </summary>
        private void countHieSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.totalDesignSmells += prj.getHierarchySmellList().Count;
            unit.totalHieSmells += prj.getHierarchySmellList().Count;

            unit.totalBroHieSmells += filter(prj.getHierarchySmellList(), "Broken Hierarchy").Count;
            unit.totalCycHieSmells += filter(prj.getHierarchySmellList(), "Cyclic Hierarchy").Count;
            unit.totalDeeHieSmells += filter(prj.getHierarchySmellList(), "Deep Hierarchy").Count;
            unit.totalMisHieSmells += filter(prj.getHierarchySmellList(), "Missing Hierarchy").Count;
            unit.totalMulHieSmells += filter(prj.getHierarchySmellList(), "Multipath Hierarchy").Count;
            unit.totalRebHieSmells += filter(prj.getHierarchySmellList(), "Rebellious Hierarchy").Count;
            unit.totalUnfHieSmells += filter(prj.getHierarchySmellList(), "Unfactored Hierarchy").Count;
            unit.totalWidHieSmells += filter(prj.getHierarchySmellList(), "Wide Hierarchy").Count;
        }

        /// <summary>
        /// Same scheme for modularization: category total plus one counter per listed smell name.
        /// </summary>
        private void countModSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.totalDesignSmells += prj.getModularizationSmellList().Count;
            unit.totalModSmells += prj.getModularizationSmellList().Count;

            unit.totalBroModSmells += filter(prj.getModularizationSmellList(), "Broken Modularization").Count;
            unit.totalCycModSmells += filter(prj.getModularizationSmellList(), "Cyclically-dependent Modularization").Count;
            unit.totalHubModSmells += filter(prj.getModularizationSmellList(), "Hub-like Modularization").Count;
            unit.totalInsModSmells += filter(prj.getModularizationSmellList(), "Insufficient Modularization").Count;
        }

        /// <summary>
        /// Same scheme for encapsulation, with two per-name counters.
        /// </summary>
        private void countEncSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.totalDesignSmells += prj.getEncapsulationSmellList().Count;
            unit.totalEncSmells += prj.getEncapsulationSmellList().Count;

            unit.totalDefEncSmells += filter(prj.getEncapsulationSmellList(), "Deficient Encapsulation").Count;
            unit.totalUxpEncSmells += filter(prj.getEncapsulationSmellList(), "Unexloited Encapsulation").Count;
        }

        /// <summary>
        /// Same scheme for abstraction, with five per-name counters.
        /// </summary>
        private void countAbsSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.totalDesignSmells += prj.getAbstractionSmellList().Count;
            unit.totalAbsSmells += prj.getAbstractionSmellList().Count;

            unit.totalUnnAbsSmells += filter(prj.getAbstractionSmellList(), "Unnecessary Abstraction").Count;
            unit.totalDupAbsSmells += filter(prj.getAbstractionSmellList(), "Duplicate Abstraction").Count;
            unit.totalImpAbsSmells += filter(prj.getAbstractionSmellList(), "Imperative Abstraction").Count;
            unit.totalMulAbsSmells += filter(prj.getAbstractionSmellList(), "Multifaceted Abstraction").Count;
            unit.totalUnutAbsSmells += filter(prj.getAbstractionSmellList(), "Unutilized Abstraction").Count;
        }

        /// <summary>
        /// Zeroes every count that countSmells adds to; without it a second call would stack each
        /// project's smells onto the old totals. Status counts and LOC are reset elsewhere.
        /// </summary>
        private static void init(TrendAnalysisUnit unit)
        {
            unit.totalDesignSmells = 0;
            unit.totalImplSmells = 0;

            unit.totalAbsSmells = 0;
            unit.totalEncSmells = 0;
            unit.totalModSmells = 0;
            unit.totalHieSmells = 0;

            unit.totalUnnAbsSmells = 0;
            unit.totalDupAbsSmells = 0;
            unit.totalImpAbsSmells = 0;
            unit.totalMulAbsSmells = 0;
            unit.totalUnutAbsSmells = 0;

            unit.totalDefEncSmells = 0;
            unit.totalUxpEncSmells = 0;

            unit.totalBroModSmells = 0;
            unit.totalCycModSmells = 0;
            unit.totalHubModSmells = 0;
            unit.totalInsModSmells = 0;

            unit.totalBroHieSmells = 0;
            unit.totalCycHieSmells = 0;
            unit.totalDeeHieSmells = 0;
            unit.totalMisHieSmells = 0;
            unit.totalMulHieSmells = 0;
            unit.totalRebHieSmells = 0;
            unit.totalUnfHieSmells = 0;
            unit.totalWidHieSmells = 0;
        }

        /// <summary>
        /// Returns a new list of the items whose smellName equals the given string exactly; the
        /// input list is left unchanged.
        /// </summary>
        private List<DesignSmellItem> filter(List<DesignSmellItem> list, string smellName)
        {
            List<DesignSmellItem> retval = new List<DesignSmellItem>();
            foreach (DesignSmellItem item in list)
            {
                if (item.smellName.Equals(smellName))
                {
                    retval.Add(item);
                }
            }
            return retval;
        }

    }
}
