/*
 * Runs four design-smell detectors (abstraction, encapsulation, modularization, hierarchy) over
 * one project and hands out each detector's result list. The detectors are created only inside
 * detect, so detect must run before any get...SmellList or clearAll call. Only the abstraction and
 * hierarchy detectors receive the clone sets. The metrics object is stored but not passed to any
 * detector here.
 */
using System.Collections.Generic;
using SourceModel;
using TelteRex.MetricsNS;
using WellarexCodeCloneDetector;

namespace TelteRex.DesignSmellsNS
{
    public class DesignSmells
    {
        SM_Project project;
        Metrics metrics;
        
        IDesignSmells abstrationSmells;
        IDesignSmells encapsulationSmells;
        IDesignSmells modularizationSmells;
        IDesignSmells hierarchySmells;

        List<CloneSet> cloneSetList;

        public DesignSmells(SM_Project project, Metrics metrics, List<CloneSet> cloneSetList)
        {
            this.project = project;
            this.metrics = metrics;
            this.cloneSetList = cloneSetList;
        }

        internal void detect()
        {
            abstrationSmells = new AbstractionDesignSmells(project, cloneSetList);
            abstrationSmells.detect();
            
            encapsulationSmells = new EncapsulationDesignSmells(project);
            encapsulationSmells.detect();                      

            modularizationSmells = new ModularizationDesignSmells(project);
            modularizationSmells.detect();

            hierarchySmells = new HierarchyDesignSmells(project, cloneSetList);
            hierarchySmells.detect();          
        }

        /// <summary>
        /// For the encapsulation detector this returns the detector's own list, so a later clearAll
        /// also empties a list a caller already holds.
        /// </summary>
        internal List<DesignSmellItem> getEncapsulationSmellList()
        {
            return encapsulationSmells.getSmellList();
        }

        internal List<DesignSmellItem> getModularizationSmellList()
        {
            return modularizationSmells.getSmellList();
        }

        internal List<DesignSmellItem> getHierarchySmellList()
        {
            return hierarchySmells.getSmellList();
        }

        internal List<DesignSmellItem> getAbstractionSmellList()
        {
            return abstrationSmells.getSmellList();
        }

        internal void clearAll()
        {
            abstrationSmells.clearAll();
            encapsulationSmells.clearAll();
            modularizationSmells.clearAll();
            hierarchySmells.clearAll();
        }
    }

    /// <summary>
    /// A principle name paired with the number of smells detected for it, both set by the
    /// constructor.
    /// </summary>
    public class DetectedDesignSmell
    {
        public string principleName { get; set; }
        public int detectedTotalSmells { get; set; }

        public DetectedDesignSmell(string principle, int smellCount)
        {
            principleName = principle;
            detectedTotalSmells = smellCount;
        }
    }
}
