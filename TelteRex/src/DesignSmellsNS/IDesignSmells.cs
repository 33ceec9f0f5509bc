using SourceModel;
using System.Collections.Generic;

namespace TelteRex.DesignSmellsNS
{
    /// <summary>
    /// Reason a design smell was reported; compared between versions when matching design smells.
    /// </summary>
    public enum DSCause
    {
        PUBLIC_FIELDS, ONLY_DATA_FIELDS, FEW_DATA_FIELDS_ONLY, LARGE_METHOD_COUNT, BLOATED_INTERFACE, GLOBAL_FIELDS, HIGH_COMPLEXITY, ONLY_ONE_METHOD, NO_OF_CHILDREN, DEPTH_OF_INHERITANCE, LCOM, REDUNDENT_INHERITANCE, CYCLE_IN_INHERITANCE, REFUSING_BEQUEST, HIGH_FANIN_FANOUT, CYCLIC_DEPENDENCY, UNUTILIZED_ABS, DUPLICATENAMES_ABS, CLONES_ABS, UNF_HIE, UNEXPLOITED_ENC, MISSING_HIE, BROKEN_HIE
    }

    /// <summary>
    /// The interface is to be implemented by any class detecting all types of design smells.
    /// </summary>
    public interface IDesignSmells
    {
        void detect();

        List<DesignSmellItem> getSmellList();

        /// <summary>
        /// Lets detectors drop their results once consumed.
        /// </summary>
        void clearAll();
    }
}
