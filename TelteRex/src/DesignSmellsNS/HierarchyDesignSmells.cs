/*
 * Finds hierarchy design smells in each type of a project and records every finding as a
 * DesignSmellItem in a single list. detect reads the stored thresholds and switches once, then
 * walks each namespace's types. For each type it runs only the checks that are switched on: wide,
 * deep, multipath, cyclic, rebellious, unfactored, missing and broken hierarchy. Each check
 * appends straight to hierarchySmellsList, so results from earlier detect calls stay until
 * clearAll. getSmellList hands that same list to callers. The unfactored check also sets
 * isProcessed on shared clone sets, which keeps a marked set out of later reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellarexCodeCloneDetector;
using SourceModel;
using TelteRex.Preferences;

namespace TelteRex.DesignSmellsNS
{
    /// <summary>
    /// Pairs a type with the ExType before it, so a set of these forms a chain of types that can be
    /// walked back through prevType until a node whose prevType is null.
    /// </summary>
    class ExType 
    {
        public ExType(SM_Type type, ExType prevType) 
        {
            this.type = type;
            this.prevType = prevType;
        }
        public SM_Type type { get; set; }
        public ExType prevType { get; set; }
    }

    /// <summary>
    /// Works on the project and clone sets given at construction, and starts with an empty result
    /// list.
    /// </summary>
    class HierarchyDesignSmells:IDesignSmells
    {
        SM_Project project;
        List<DesignSmellItem> hierarchySmellsList;
        /// <summary>
        /// The list reference is kept as given, not copied, and the CloneSet objects in it are
        /// shared with the caller, so isProcessed flags set here are visible to the caller.
        /// </summary>
        List<CloneSet> cloneSetList;

        public HierarchyDesignSmells(SM_Project project, List<CloneSet> cloneSetList) 
        {
            this.project = project;
            this.cloneSetList = cloneSetList;
            hierarchySmellsList = new List<DesignSmellItem>();
        }

        public void detect() 
        {
           
            // Thresholds and on/off flags are read once per detect call, so every type in the run
            // is judged by the same settings.
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            foreach (SM_Namespace aNamespace in project.getAllNamespaces()) 
            {
                foreach (SM_Type type in aNamespace.getAllTypes()) 
                {
                    // The checks are independent and may each add several items for the same type;
                    // their order here only decides the order of items in the result list.
                    if (dto.WID_HIE) 
                    {
                        detectWideHierarchySmell(type, dto);
                    }
                    if (dto.DEE_HIE)
                    {
                        detectDeepHierarchySmell(type, dto);
                    }
                    if (dto.MUL_HIE)
                    {
                        detectMultipathHierarchySmell(type);
                    }
                    if (dto.CYC_HIE)
                    {
                        detectCyclicHierarchySmell(type);
                    }
                    if (dto.REB_HIE)
                    {
                        detectRebelliousHierarchy(type);
                    }
                    if (dto.UNF_HIE)
                    {
                        detectUnfactoredHierarchy(type);
                    }
                    if (dto.MIS_HIE)
                    {
                        detectMissingHierarchy(type, dto);
                    }
                    if (dto.BRO_HIE)
                    {
                        detectBrokenHierarchy(type);
                    }
                }
            }
            
        }

        /// <summary>
        /// Reports a type with supertypes whose isTypeFollowIS_A check fails; instances holds the
        /// supertype names joined by ", ".
        /// </summary>
        private void detectBrokenHierarchy(SM_Type type)
        {
            if (!isPreconditionOk(type))
            {
                return;
            }

            if (!type.isTypeFollowIS_A())
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Broken Hierarchy";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.BROKEN_HIE;
                item.instances = getSingleString(type.getSuperTypesList());
                hierarchySmellsList.Add(item);
                item.type = type;

            }
        }

        /// <summary>
        /// Lets the broken-hierarchy check run only for a non-interface type with at least one
        /// supertype, where the supertypes together expose at least one public non-static method.
        /// Example: a single parent with 0 such methods gives total 0 and the type is skipped;
        /// parents with 2 and 0 give total 2 and it passes.
        /// </summary>
        private bool isPreconditionOk(SM_Type type)
        {
            if (type.getSuperTypesList().Count == 0)
            {
                return false;
            }
            if (type.isInterface()) 
            {
                return false;
            }
            int total = 0;
            foreach (SM_Type aParentType in type.getSuperTypesList()) 
            {
                total += aParentType.getPublicNonStaticMethods().Count;
            }
            if (total == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each method, takes the types it checks and reports every group of at least
        /// MIS_HIE_Threshold types that share no ancestor with the group's first type. A method
        /// that checks fewer types than the threshold is skipped before any grouping.
        /// </summary>
        private void detectMissingHierarchy(SM_Type type, SmellThresholdDTO dto)
        {
            foreach (SM_Method aMethod in type.getMethodList()) 
            {
                List<SM_Type> typeCheckedList = new List<SM_Type>(aMethod.getCheckedTypeList());
                if (typeCheckedList.Count >= dto.MIS_HIE_Threshold)
                {
                    // Example with threshold 2 and checked types A, B, C, where B shares an
                    // ancestor with A and C shares none: at i=0 the group is [A, C], which is
                    // reported, and the list becomes [A, B]; at i=1 the group is just [B], which
                    // is below 2 and not reported.
                    for (int i = 0; i < typeCheckedList.Count; i++) 
                    {
                        // This call removes the types it groups from typeCheckedList. That is a copy
                        // of the method's list, so the Count in the loop header shrinks, and later
                        // indices skip types that have already been grouped.
                        List<SM_Type> tempCheckedTypeList = getTypesNotFromSameHierarchy(typeCheckedList, i);
                        // The count includes the seed type, so a seed with one unrelated partner
                        // already makes 2.
                        if (tempCheckedTypeList.Count >= dto.MIS_HIE_Threshold) 
                        {
                            DesignSmellItem item = new DesignSmellItem();
                            item.smellName = "Missing Hierarchy";
                            item.namespaceName = type.getNamespace().getName();
                            item.className = type.getName();
                            item.fileName = type.getFilename();
                            item.cause = DSCause.MISSING_HIE;
                            item.instances = prepareInstanceString(tempCheckedTypeList, aMethod);
                            hierarchySmellsList.Add(item);
                            item.type = type;
                        }
                    }
                }
                
            }
            
        }

        /// <summary>
        /// Joins the group's type names with ", " and appends the method and its class. For
        /// example, types A and C in method Run of class Worker give A, C (in method "Run" of class
        /// "Worker"). An empty list returns an empty string with no suffix.
        /// </summary>
        private string prepareInstanceString(List<SM_Type> tempCheckedTypeList, SM_Method method)
        {
            string returnString = "";
            foreach (SM_Type aType in tempCheckedTypeList)
            {
                if (!returnString.Equals(""))
                {
                    returnString += ", ";
                }
                returnString += aType.getName();
            }

            if (!returnString.Equals(""))
            {
                returnString = returnString + " (in method \"" + method.getName() + "\" of class \"" + method.getClass().getName() + "\").";
            }
            return returnString;
        }

        /// <summary>
        /// Seeds a group with the type at typeIndx and adds each later type whose ancestor list has
        /// nothing in common with the seed's. Only the seed is compared, so two added types may
        /// still share ancestors with each other. A seed with an empty ancestor list pulls in every
        /// later type. Types before typeIndx are never looked at.
        /// </summary>
        private List<SM_Type> getTypesNotFromSameHierarchy(List<SM_Type> typeCheckedList, int typeIndx)
        {
            List<SM_Type> tempCheckedTypeList = new List<SM_Type>();
            tempCheckedTypeList.Add(typeCheckedList[typeIndx]);
            
            for (int i = typeIndx + 1; i < typeCheckedList.Count; i++)
            {
                
                List<SM_Type> commonList = intersect(typeCheckedList[typeIndx].getAncestors(), typeCheckedList[i].getAncestors());
                
                if (commonList.Count == 0)
                {
                    tempCheckedTypeList.Add(typeCheckedList[i]);
                    // Removing from the caller's list shifts the following elements left; the i--
                    // below makes the loop look again at the index the next element has slid into.
                    typeCheckedList.Remove(typeCheckedList[i]);
                    i--;
                }
            }
            return tempCheckedTypeList;
        }

        /// <summary>
        /// Keeps the items of list1 that list2 also contains, in list1's order. Duplicates in list1
        /// are kept, and matching uses List.Contains, that is, the types' Equals.
        /// </summary>
        private List<SM_Type> intersect(List<SM_Type> list1, List<SM_Type> list2)
        {
            List<SM_Type> returnList = new List<SM_Type>();
            foreach (SM_Type type in list1) 
            {
                if (list2.Contains(type)) 
                {
                    returnList.Add(type);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Reports each clone set that is not yet processed, holds a clone in this type, and spans
        /// two different types of one hierarchy. Marking the set processed keeps it from being
        /// reported again for a later type that also holds one of its clones.
        /// </summary>
        private void detectUnfactoredHierarchy(SM_Type type)
        {
            foreach (CloneSet aCloneSet in cloneSetList)
            {
                if (!aCloneSet.isProcessed)
                {
                    if (isTypeHasClone(aCloneSet, type))
                    {
                        if (checkUnfactoredHierarchyCondition(aCloneSet))
                        {
                            aCloneSet.isProcessed = true;
                            DesignSmellItem item = new DesignSmellItem();
                            item.smellName = "Unfactored Hierarchy";
                            item.namespaceName = type.getNamespace().getName();
                            item.className = type.getName();
                            item.fileName = type.getFilename();
                            item.cause = DSCause.UNF_HIE;
                            item.instances = getSingleString(aCloneSet);
                            hierarchySmellsList.Add(item);
                            item.type = type;
                        }

                    }
                }
                
            }
        }

        /// <summary>
        /// Returns true as soon as any two distinct non-null clones lie in different types that
        /// isInSameHierarchy accepts. Every ordered pair is tried, so n clones cost up to n*n
        /// checks. The matching pair need not include the type being checked by the caller.
        /// </summary>
        private bool checkUnfactoredHierarchyCondition(CloneSet aCloneSet)
        {
            foreach (Clone aClone in aCloneSet.clonesets)
            {
                foreach (Clone anotherClone in aCloneSet.clonesets)
                {
                    if (aClone != null && anotherClone != null)
                    {
                        if (aClone != anotherClone && aClone.typeObj != anotherClone.typeObj && aClone.typeObj.isInSameHierarchy(anotherClone.typeObj))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lists each non-null clone as its type name plus start and end lines, e.g. Foo[10, 25],
        /// Bar[40, 55]. Null entries are skipped and add no separator.
        /// </summary>
        private string getSingleString(CloneSet aCloneSet)
        {
            string returnString = "";
            foreach (Clone clone in aCloneSet.clonesets)
            {
                if (clone != null)
                {
                    if (returnString.Length > 0)
                    {
                        returnString += ", ";
                    }
                    returnString += clone.typeObj.getName() + "[" + clone.StartLineNumber + ", " + clone.EndLineNumber + "]";
                }
            }
            return returnString;
        }

        /// <summary>
        /// Returns true when any non-null clone's typeObj is this type; null slots in clonesets are
        /// skipped.
        /// </summary>
        private bool isTypeHasClone(CloneSet aCloneSet, SM_Type type)
        {
            foreach (Clone clone in aCloneSet.clonesets)
            {
                if (clone != null)
                {
                    if (clone.typeObj == type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the names of methods that both override and refuse the bequest, joined by ", ",
        /// and adds at most one item per type. A null string means no such method has been found
        /// yet, which is also how no item gets added.
        /// </summary>
        private void detectRebelliousHierarchy(SM_Type type)
        {
            string methodsNameString = null;
            foreach (SM_Method method in type.getMethodList()) 
            {
                if (method.isMethodOverridden() && method.isMethodRefusingBequest()) 
                {
                    if (methodsNameString == null)
                    {
                        methodsNameString = method.getName();
                    }
                    else 
                    {
                        methodsNameString = methodsNameString + ", " + method.getName();
                    }
                }
            }

            if (methodsNameString != null)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Rebellious Hierarchy";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.REFUSING_BEQUEST;
                item.instances = methodsNameString; 
                hierarchySmellsList.Add(item);
                item.type = type;
            }

        }

        /// <summary>
        /// Reports each descendant that the type is also associated with, one item per occurrence
        /// in the descendant list. A descendant reached along two subtype paths occurs twice in
        /// that list and so yields two items.
        /// </summary>
        private void detectCyclicHierarchySmell(SM_Type type)
        {
            List<SM_Type> s1 = type.getAssociatedTypeList();
            List<SM_Type> s2 = getAllDescendents(type);
            
            foreach (SM_Type aType in s2)
            {
                if (s1.Contains(aType)) 
                {
                    DesignSmellItem item = new DesignSmellItem();
                    item.smellName = "Cyclic Hierarchy";
                    item.namespaceName = type.getNamespace().getName();
                    item.className = type.getName();
                    item.fileName = type.getFilename();
                    item.cause = DSCause.CYCLE_IN_INHERITANCE;
                    item.instances = aType.getName();
                    hierarchySmellsList.Add(item);
                    item.type = type;
                }
            }
        }

        /// <summary>
        /// Builds the list depth-first by levels of recursion: direct subtypes first, then each
        /// subtree's descendants in turn. For example, A with subtypes B and C, where B has subtype
        /// D, gives [B, C, D]. A type without subtypes gives an empty list.
        /// </summary>
        private List<SM_Type> getAllDescendents(SM_Type type)
        {
            List<SM_Type> descendentsList = new List<SM_Type>();
            List<SM_Type> subTypeList = type.getSubTypesList();
            if (subTypeList.Count == 0) 
            {
                return descendentsList;
            }
            descendentsList.AddRange(subTypeList);
            foreach (SM_Type subType in subTypeList)
            {
                descendentsList.AddRange(getAllDescendents(subType));
            }
            return descendentsList;
        }
        
        /// <summary>
        /// Reports each direct supertype that is also an ancestor of another direct supertype,
        /// meaning it is inherited along more than one path. Example: C extends A and B, and B
        /// extends A; A is a direct parent and also in B's ancestry, so A is reported.
        /// </summary>
        private void detectMultipathHierarchySmell(SM_Type type)
        {
            // getSuperTypeListWithoutSelf edits the list it receives, so a type listed among its
            // own supertypes is removed from the very list getSuperTypesList returned.
            List<SM_Type> superTypeWSList = getSuperTypeListWithoutSelf(type.getSuperTypesList(), type);
            if (superTypeWSList.Count == 0)
            {
                return;
            }
            List<SM_Type> allParentList = getAllAncestorsOfParents(superTypeWSList);
            foreach (SM_Type superType1 in superTypeWSList) 
            {
                if (allParentList.Contains(superType1)) 
                {
                    DesignSmellItem item = new DesignSmellItem();
                    item.smellName = "Multipath Hierarchy";
                    item.namespaceName = type.getNamespace().getName();
                    item.className = type.getName();
                    item.fileName = type.getFilename();
                    item.cause = DSCause.REDUNDENT_INHERITANCE;
                    item.instances = superType1.getName();
                    hierarchySmellsList.Add(item);
                    item.type = type;
                }
            }
        }

        /// <summary>
        /// Recursively gathers every ancestor above the given types, excluding those types
        /// themselves. An ancestor reachable along several paths appears once per path, which does
        /// not matter to the caller's Contains test. An empty input returns an empty list.
        /// </summary>
        private List<SM_Type> getAllAncestorsOfParents(List<SM_Type> typeList)
        {
            List<SM_Type> parentListWS = new List<SM_Type>();
            if (typeList.Count == 0) 
            {
                return parentListWS;
            }
            foreach (SM_Type aType in typeList)
            {
                List<SM_Type> aTypeListWS = getSuperTypeListWithoutSelf(aType.getSuperTypesList(), aType);
                parentListWS.AddRange(aTypeListWS);
                parentListWS.AddRange(getAllAncestorsOfParents(aTypeListWS));
            }
            return parentListWS;
        }

        /// <summary>
        /// Removes one occurrence of type from list in place and returns that same list object, not
        /// a copy.
        /// </summary>
        private List<SM_Type> getSuperTypeListWithoutSelf(List<SM_Type> list, SM_Type type)
        {
            if (list.Contains(type)) 
            {
                list.Remove(type);
            }
            return list;
        }

        /// <summary>
        /// Flags a type whose getDIT value reaches the threshold, e.g. threshold 3 flags values 3
        /// and above. That value, as text, becomes the instances string.
        /// </summary>
        private void detectDeepHierarchySmell(SM_Type type, SmellThresholdDTO dto)
        {
            int ditVal = type.getDIT();
            if (ditVal >= dto.DEE_HIE_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Deep Hierarchy";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.DEPTH_OF_INHERITANCE;
                item.instances = type.getDIT().ToString();
                hierarchySmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Flags a type whose getNC value reaches the threshold and lists the names from
        /// getSubTypesList as instances.
        /// </summary>
        private void detectWideHierarchySmell(SM_Type type, SmellThresholdDTO dto)
        {
            int ncVal = type.getNC();
            if (ncVal >= dto.WID_HIE_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Wide Hierarchy";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.NO_OF_CHILDREN;
                item.instances = getSingleString(type.getSubTypesList());
                hierarchySmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Joins names with ", ". It starts from null, so an empty list returns null, not an empty
        /// string. With items, += on a null string still works because C# concatenation treats null
        /// as empty.
        /// </summary>
        private string getSingleString(List<SM_Type> list)
        {
            string typeInstances = null;
            bool isFirstItem = true;
            foreach (SM_Type item in list)
            {
                if (isFirstItem)
                {
                    isFirstItem = false;
                }
                else
                {
                    typeInstances += ", ";
                }
                typeInstances += item.getName();
            }
            return typeInstances;
        }

        /// <summary>
        /// Returns the live list, not a copy, so a later clearAll or detect changes what the caller
        /// holds.
        /// </summary>
        public List<DesignSmellItem> getSmellList()
        {
            return hierarchySmellsList;
        }

        public void clearAll()
        {
            hierarchySmellsList.Clear();
        }
    }
}
