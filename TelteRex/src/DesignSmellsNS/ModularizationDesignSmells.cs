/*
 * Finds four kinds of modularization smell in every type of every namespace of one project and
 * records each finding as a DesignSmellItem in a list owned by the instance. detect reads the
 * stored thresholds once and runs, for each type, only the checks whose flags are set. Findings
 * pile up across detect calls until clearAll empties the list, and getSmellList returns that same
 * list. The cyclic check walks the associated-type graph level by level for up to five levels,
 * keeping back-links in ExType so a cycle's members can be read back. It drops a cycle whose set
 * of type names was already reported.
 */
using TelteRex.Preferences;
using IxteNor;
using SourceModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TelteRex.DesignSmellsNS
{
    class ModularizationDesignSmells : IDesignSmells
    {
        private SM_Project project;
        /// <summary>
        /// Every finding of every detector goes here in discovery order; a type can appear several
        /// times, once per smell and cause it triggers.
        /// </summary>
        private List<DesignSmellItem> modularizationSmellsList;

        public ModularizationDesignSmells(SM_Project project)
        {
            this.project = project;
            modularizationSmellsList = new List<DesignSmellItem>();
        }

        public void detect()
        {
            // Thresholds and flags are read once per detect, so changes to the stored values take
            // effect only on the next call.
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            foreach (SM_Namespace space in project.getAllNamespaces())
            {
                foreach (SM_Type type in space.getAllTypes())
                {
                    // The flags are checked independently, so one type can be reported for several
                    // smells in the same pass.
                    if (dto.BRO_MOD)
                    {
                        detectBrokenModularizationSmell(type, dto);
                    }
                    if (dto.INS_MOD)
                    {
                        detectInsufficientModularizationSmell(type, dto);
                    }
                    if (dto.HUB_MOD)
                    {
                        detectHubLikeModularization(type, dto);
                    }
                    if (dto.CYC_MOD)
                    {
                        // This check uses no threshold; only the fixed five-level depth limit
                        // inside it bounds the search.
                        detectCyclicallyDependentModularization(type);
                    }

                }
            }
        }

        /// <summary>
        /// Searches paths that start at type and follow associated types, reporting type when a
        /// path returns to it. For example, with A→B, B→C and C→A, level 1 holds B, level 2 holds C
        /// and level 3 holds A with back-links C→B→A, so A is reported with instances "A, C, B".
        /// </summary>
        private void detectCyclicallyDependentModularization(SM_Type type)
        {
            // The root has no previous node; getTypesInCycle stops there, so the root's own copy
            // at the start of the path is never listed.
            ExType exType = new ExType(type, null);

            List<ExType> curList = new List<ExType>();
            curList.Add(exType);

            List<ExType> nextList = new List<ExType>();

            int depth = 0;
            // Because depth is post-incremented, the body runs with depth 1 to 5, which limits
            // paths to five edges; the loop also stops early when a level yields no new types.
            while (curList != null && curList.Count > 0 && (depth++) < 5)
            {
                foreach (ExType prevType in curList)
                {
                    List<SM_Type> typeList = prevType.type.getAssociatedTypeList();
                    foreach (SM_Type item in typeList)
                    {
                        // Deduplication is by name within one level only, and the first parent
                        // seen wins, so only one path into each type is kept per level.
                        addUnique(nextList, item, prevType);
                    }
                }

                // At level 1 a match would be the type associating with itself, which is skipped.
                // From level 2 a match means a cycle through at least one other type, e.g. A→B→A
                // at level 2.
                if (depth > 1)
                {
                    string instances;
                    DesignSmellItem item;
                    foreach (ExType type1 in nextList)
                    {
                        if (type1.type.Equals(type))
                        {
                            instances = getTypesInCycle(type1);
                            // The same cycle is found again when detect later reaches B or C as
                            // the root, and this check suppresses those repeats because the name
                            // sets match.
                            if (!isDuplicateCycModSmell(instances))
                            {
                                item = new DesignSmellItem();
                                item.smellName = SmellConstants.CYC_MOD;
                                item.namespaceName = type.getNamespace().getName();
                                item.className = type.getName();
                                item.fileName = type.getFilename();
                                item.cause = DSCause.CYCLIC_DEPENDENCY;
                                item.instances = instances;
                                modularizationSmellsList.Add(item);
                                item.type = type;
                            }
                        }
                    }
                }

                // The next level starts from every type reached at this level.
                curList.Clear();
                curList.AddRange(nextList);

                // Copies of the root are dropped by name so the search does not go around from the
                // root again and report the same cycle at deeper levels.
                foreach (ExType type1 in nextList)
                {
                    if (type1.type.getName().Equals(type.getName()))
                    {
                        curList.Remove(type1);
                    }
                }

                nextList.Clear();
            }
        }

        /// <summary>
        /// Adds item to next with exType as its back-link unless a type with the same name is
        /// already in next.
        /// </summary>
        private void addUnique(List<ExType> next, SM_Type item, ExType exType)
        {
            bool found = false;
            foreach (ExType xt in next)
            {
                if (xt.type.getName().Equals(item.getName()))
                {
                    found = true;
                    break;
                }
            }
            if (found == false)
                next.Add(new ExType(item, exType));
        }

        /**
        * Eliminates duplicates of a cyclic modularization smell.
        * For example:
        *      A->B->C->A and B->C->A->B should be considered as duplicate since they are one and the same and given as two instances causes a redundancy.
        *              
        **/
        private bool isDuplicateCycModSmell(string instances)
        {
            foreach (DesignSmellItem d in modularizationSmellsList)
            {
                if (d.smellName.Equals(SmellConstants.CYC_MOD) && isDuplicateCycModSmell(instances, d.instances))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Treats the two comma-separated lists as sets: they match when their lengths are equal
        /// and every name of the first occurs in the second, e.g. "A, C, B" and "B, A, C".
        /// </summary>
        private bool isDuplicateCycModSmell(string instances1, string instances2)
        {
            string[] itemTypes1 = Regex.Split(instances1, ", ");
            string[] itemTypes2 = Regex.Split(instances2, ", ");
            if (itemTypes1.Length == itemTypes2.Length && itemTypes1.Length > 0) //arrays are of same length and not empty
            {
                foreach (string itemType1 in itemTypes1)
                {
                    bool found = false;
                    foreach (string itemType2 in itemTypes2)
                    {
                        if (itemType1.Equals(itemType2))
                            found = true;
                    }
                    if (!found)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows back-links from the matched node toward the root, collecting names until it
        /// reaches the node with no previous type. The result therefore starts with the root's name
        /// and then lists the cycle in reverse order.
        /// </summary>
        private string getTypesInCycle(ExType item)
        {
            string instances = "";
            while (item.prevType != null)
            {
                if (instances.Equals(""))
                    instances = item.type.getName();
                else
                    instances = instances + ", " + item.type.getName();
                item = item.prevType;
            }
            return instances;
        }

        /// <summary>
        /// A type is reported only when both its outgoing count (associated types) reaches
        /// HUB_MOD_Threshold and its incoming count (dependent types) reaches HUB_MOD_Threshold2.
        /// </summary>
        private void detectHubLikeModularization(SM_Type type, SmellThresholdDTO dto)
        {
            //compute fan-in and fan-out by finding unique number of dependent types & their associated types.
            //Use get dependent and associated list for it 
            if (type.getAssociatedTypeList().Count >= dto.HUB_MOD_Threshold && type.getDependentTypeList().Count >= dto.HUB_MOD_Threshold2)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = SmellConstants.HUB_MOD;
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.HIGH_FANIN_FANOUT;
                // getSingleString returns null for an empty list, which concatenates as nothing
                // and leaves only the label.
                item.instances = "Incoming dependecies: " + getSingleString(type.getDependentTypeList())
                    + "\n Outgoing dependencies: " + getSingleString(type.getAssociatedTypeList());
                modularizationSmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// The three tests are independent and each adds its own item, so one type can get up to
        /// three INS_MOD findings with different causes.
        /// </summary>
        private void detectInsufficientModularizationSmell(SM_Type type, SmellThresholdDTO dto)
        {
            // Public method count against the first threshold; a type with 23 public methods and a
            // threshold of 20 is reported with instances "23 public methods".
            if (getPublicMethods(type).Count >= dto.INS_MOD_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = SmellConstants.INS_MOD;
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.BLOATED_INTERFACE;
                item.instances = getPublicMethods(type).Count + " public methods";
                modularizationSmellsList.Add(item);
                item.type = type;
            }
            // The total method count, of any accessibility, is checked against the second
            // threshold.
            if (type.getMethodList().Count >= dto.INS_MOD_Threshold2)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = SmellConstants.INS_MOD;
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.LARGE_METHOD_COUNT;
                item.instances = type.getMethodList().Count + " methods";
                modularizationSmellsList.Add(item);
                item.type = type;
            }
            // The WMC value is checked against the third threshold and stored in instances as a
            // bare number.
            if (type.getWMC() >= dto.INS_MOD_Threshold3)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = SmellConstants.INS_MOD;
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.HIGH_COMPLEXITY;
                item.instances = "" + type.getWMC();
                modularizationSmellsList.Add(item);
                item.type = type;
            }
        }


        /// <summary>
        /// Filters the type's method list to those whose accessibility is exactly Public.
        /// </summary>
        private List<SM_Method> getPublicMethods(SM_Type type)
        {
            List<SM_Method> publicMethods = new List<SM_Method>();
            foreach (SM_Method sm in type.getMethodList())
            {
                if (sm.getAccessibility() == SourceModel.Accessibility.Public)
                {
                    publicMethods.Add(sm);
                }
            }
            return publicMethods;
        }


        /// <summary>
        /// Flags a type that has no methods and whose combined field and property count reaches
        /// BRO_MOD_Threshold; e.g. 2 fields plus 3 properties with a threshold of 5 is reported.
        /// </summary>
        private void detectBrokenModularizationSmell(SM_Type type, SmellThresholdDTO dto)
        {
            if (type.getMethodList().Count == 0 && (type.getFieldList().Count + type.getPropertyList().Count) >= dto.BRO_MOD_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = SmellConstants.BRO_MOD;
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.ONLY_DATA_FIELDS;
                // Instances lists properties before fields, joined by ", " only when both lists
                // are non-empty.
                if (type.getPropertyList().Count == 0)
                    item.instances = getSingleString(type.getFieldList());
                else if (type.getFieldList().Count > 0)
                    item.instances = getSingleString(type.getPropertyList()) + ", " + getSingleString(type.getFieldList());
                else
                    item.instances = getSingleString(type.getPropertyList());

                modularizationSmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Joins the names with ", " and returns null, not "", for an empty list; the two overloads
        /// below do the same for types and properties.
        /// </summary>
        private string getSingleString(List<SM_Field> list)
        {
            string result = null;
            bool first = true;

            foreach (SM_Field obj in list)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    result += ", ";
                }
                result += obj.getName();
            }
            return result;
        }

        private string getSingleString(List<SM_Type> list)
        {
            string result = null;
            bool first = true;

            foreach (SM_Type obj in list)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    result += ", ";
                }
                result += obj.getName();
            }
            return result;
        }

        private string getSingleString(List<SM_Property> list)
        {
            string result = null;
            bool first = true;

            foreach (SM_Property obj in list)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    result += ", ";
                }
                result += obj.getName();
            }
            return result;
        }

        /// <summary>
        /// The live internal list is returned, so callers see later additions and clearAll.
        /// </summary>
        public List<DesignSmellItem> getSmellList()
        {
            return modularizationSmellsList;
        }

        /// <summary>
        /// Empties the findings so that a later detect starts from nothing.
        /// </summary>
        public void clearAll()
        {
            modularizationSmellsList.Clear();
        }
    }
}
