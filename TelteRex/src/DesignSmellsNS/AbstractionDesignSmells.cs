/*
 * Finds abstraction design smells in the types of a project and collects them as DesignSmellItem
 * records. detect reads the stored smell thresholds once, then runs each enabled check on every
 * type of every namespace. Each check that fires builds an item holding the type, its file, a
 * cause and an instances text, and appends it to one shared list. Duplicate findings use marks so
 * a group is reported once: a flag on same-named types and an isProcessed flag on clone sets.
 * Items build up across detect calls until clearAll empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceModel;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;

namespace TelteRex.DesignSmellsNS
{
    class AbstractionDesignSmells : IDesignSmells
    {
        List<DesignSmellItem> abstractionSmellsList;
        SM_Project project;
        List<CloneSet> cloneSet;
        /// <summary>
        /// Type names skipped by the unutilized check. Matching is on the exact simple name.
        /// </summary>
        List<string> exclusionList;

        public AbstractionDesignSmells(SM_Project project,List<CloneSet> cloneSet)
        {
            this.project = project;
            this.cloneSet = cloneSet;
            this.abstractionSmellsList = new List<DesignSmellItem>();
            this.exclusionList = new List<string>();
            this.exclusionList.Add("Settings");
            this.exclusionList.Add("App");
            this.exclusionList.Add("Resources");
            this.exclusionList.Add("Properties");
        }

        /// <summary>
        /// Each check is gated by its own flag in the threshold DTO, so a disabled smell produces
        /// no items.
        /// </summary>
        public void detect()
        {
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            foreach(SM_Namespace nameSpace in project.getAllNamespaces())
            {
                foreach(SM_Type type in nameSpace.getAllTypes())
                {
                    if (dto.UNN_ABS)
                        detectUnnecessaryAbstractionSmell(type, dto);
                    if (dto.IMP_ABS)
                        detectImperativeAbstractionSmell(type, dto);
                    if (dto.MUL_ABS)
                        detectMultifacetedAbstractionSmell(type, dto);
                    if (dto.UNUT_ABS) 
                        detectUnutilizedAbstractionSmell(type);
                    if (dto.DUP_ABS) 
                        detectDuplicateAbstractionSmell(type);
                }
            }
        }
        
        /// <summary>
        /// Name duplicates are checked before clone duplicates, and the same type can be reported
        /// by both.
        /// </summary>
        private void detectDuplicateAbstractionSmell(SM_Type type)
        {
            detectDuplicateAbstractionSmell_IdenticalNames(type);
            detectDuplicateAbstractionSmell_Clones(type);
        }

        /// <summary>
        /// A clone set is reported once, by the first type that has a clone in it and meets the
        /// condition; setting isProcessed stops later types from reporting it again. A set that
        /// fails the condition stays unprocessed and is checked again for each type it contains.
        /// </summary>
        private void detectDuplicateAbstractionSmell_Clones(SM_Type type)
        {
            foreach (CloneSet aCloneSet in cloneSet)
            {
                if (!aCloneSet.isProcessed && isTypeHasClone(aCloneSet,type))
                {
                    if (checkDuplicateAbCondition(aCloneSet))
                    {
                        aCloneSet.isProcessed = true;
                        DesignSmellItem item = new DesignSmellItem();
                        item.smellName = "Duplicate Abstraction";
                        item.namespaceName = type.getNamespace().getName();
                        item.className = type.getName();
                        item.fileName = type.getFilename();
                        item.cause = DSCause.CLONES_ABS;
                        item.instances = getSingleString(aCloneSet);
                        abstractionSmellsList.Add(item);
                        item.type = type;
                    }
                }
            }
        }

        /// <summary>
        /// Tries every ordered pair of distinct non-null clones and returns true as soon as a pair
        /// is in the same type, or in types that isInSameHierarchy says are unrelated. It returns
        /// false when every clone sits in a different type of one hierarchy (for example, Base and
        /// Derived), or when there are fewer than two non-null clones.
        /// </summary>
        private bool checkDuplicateAbCondition(CloneSet aCloneSet)
        {
            foreach (Clone aClone in aCloneSet.clonesets)
            {
                foreach (Clone aClone1 in aCloneSet.clonesets)
                {
                    if (aClone == null || aClone1 == null || aClone == aClone1)
                        continue;
                    if (aClone.typeObj == aClone1.typeObj)
                        return true;
                    if (!aClone.typeObj.isInSameHierarchy(aClone1.typeObj))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Formats each clone as TypeName[start, end], joined with ", " and skipping null entries.
        /// </summary>
        private string getSingleString(CloneSet aCloneSet)
        {
            string singleString = "";
            foreach (Clone aClone in aCloneSet.clonesets)
            {
                if (aClone == null)
                    continue;
                if (singleString.Length > 0)
                    singleString += ", ";
                singleString += aClone.typeObj.getName() + "[" + aClone.StartLineNumber + ", " + aClone.EndLineNumber + "]";
            }
            return singleString;
        }

        private bool isTypeHasClone(CloneSet aCloneSet,SM_Type type)
        {
            foreach(Clone aClone in aCloneSet.clonesets)
            {
                if (aClone == null)
                    continue;
                if (aClone.typeObj == type)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports a group of same-named types once. The first type reached lists every other type
        /// with its name and marks them, so this check skips them when the loop gets to them. With
        /// A.Foo, B.Foo and C.Foo, only A.Foo gets an item, with instances "A.Foo, B.Foo, C.Foo".
        /// </summary>
        private void detectDuplicateAbstractionSmell_IdenticalNames(SM_Type type)
        {
            if (!type.isDupNameFound())
            {
                List<SM_Type> duplicateList = searchDuplicateName(type);
                if (duplicateList.Count > 0)
                {
                    DesignSmellItem item = new DesignSmellItem();
                    item.smellName = "Duplicate Abstraction";
                    item.namespaceName = type.getNamespace().getName();
                    item.className = type.getName();
                    item.fileName = type.getFilename();
                    item.cause = DSCause.DUPLICATENAMES_ABS;
                    item.instances = getSingleString(duplicateList,type);
                    abstractionSmellsList.Add(item);
                    item.type = type;
                }
            }
        }

        private string getSingleString(List<SM_Type> duplicateList, SM_Type type)
        {
            string singleString = type.getNamespace().getName() + "." + type.getName();
            foreach (SM_Type dupType in duplicateList)
            {
                singleString += ", " + dupType.getNamespace().getName() + "." + dupType.getName();
            }
            return singleString;
        }

        /// <summary>
        /// Searches every namespace of the type's own project for other types with an equal name
        /// (ordinal, case-sensitive) and marks each match. The type itself is excluded by reference
        /// and is not marked.
        /// </summary>
        private List<SM_Type> searchDuplicateName(SM_Type type)
        {
            List<SM_Type> duplicateList = new List<SM_Type>();
            foreach (SM_Namespace nameSpace in type.getNamespace().getProject().getAllNamespaces())
            {
                foreach (SM_Type dupType in nameSpace.getAllTypes())
                {
                    if (dupType.getName().Equals(type.getName()) && dupType != type)
                    {
                        duplicateList.Add(dupType);
                        dupType.setDupNameFound();
                    }
                }
            }

            return duplicateList;
        }

        /// <summary>
        /// A type is reported only if nothing depends on it, it has no static Main, no ancestor or
        /// descendant has dependents, and its name is not in the exclusion list.
        /// </summary>
        private void detectUnutilizedAbstractionSmell(SM_Type type)
        {
            if (type.getDependentTypeList().Count == 0 
                && isNotStartingPoint(type) && isParentUnused(type) 
                && isChildrenUnused(type)
                && isTypeNotInExcludedList(type)
                )
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Unutilized Abstraction";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.UNUTILIZED_ABS;
                item.instances = "";
                abstractionSmellsList.Add(item);
                item.type = type;
            }
        }

        private bool isTypeNotInExcludedList(SM_Type type)
        {
            if (exclusionList.Contains(type.getName()))
                return false;
            return true;
        }

        /// <summary>
        /// A type with a static method named Main is treated as used, even when nothing depends on
        /// it.
        /// </summary>
        private bool isNotStartingPoint(SM_Type type)
        {
            foreach (SM_Method method in type.getMethodList())
            {
                if (method.getName().Equals("Main") && method.isStatic())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Walks all descendants depth-first. Any descendant with dependents makes this type count
        /// as used.
        /// </summary>
        private bool isChildrenUnused(SM_Type type)
        {
            List<SM_Type> childTypes = type.getSubTypesList();
            foreach (SM_Type childType in childTypes)
            {
                if (childType.getDependentTypeList().Count > 0)
                    return false;
                if (!isChildrenUnused(childType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same walk, going up through all ancestors.
        /// </summary>
        private bool isParentUnused(SM_Type type)
        {
            List<SM_Type> parentTypes = type.getSuperTypesList();
            foreach (SM_Type parentType in parentTypes)
            {
                if (parentType.getDependentTypeList().Count > 0)
                    return false;
                if (!isParentUnused(parentType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// All three thresholds are inclusive lower bounds, and all three must hold. The reported
        /// instance text is the LCOM value.
        /// </summary>
        private void detectMultifacetedAbstractionSmell(SM_Type type, SmellThresholdDTO dto)
        {
            if (type.getLCOM() >= dto.MUL_ABS_Threshold && type.getFieldList().Count >= dto.MUL_ABS_Threshold2 && type.getMethodList().Count >= dto.MUL_ABS_Threshold3)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Multifaceted Abstraction";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.LCOM;
                item.instances = type.getLCOM().ToString();
                abstractionSmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Needs exactly one public non-constructor method. A type with zero or two such methods is
        /// never reported here, however long it is. The single method's name becomes the instance
        /// text.
        /// </summary>
        private void detectImperativeAbstractionSmell(SM_Type type, SmellThresholdDTO dto)
        {
            if (getPublicMethods(type).Count == 1 && type.getLOC() >= dto.IMP_ABS_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Imperative Abstraction";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.ONLY_ONE_METHOD;
                item.instances = getPublicMethods(type).ElementAt(0).getName();
                abstractionSmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Constructors are left out, so a type with a public constructor and one other public
        /// method still has exactly one entry.
        /// </summary>
        private List<SM_Method> getPublicMethods(SM_Type type)
        {
            List<SM_Method> publicMethods = new List<SM_Method>();
            foreach (SM_Method method in type.getMethodList())
            {
                if (method.getAccessibility() == SourceModel.Accessibility.Public && !method.isConstructor())
                {
                    publicMethods.Add(method);
                }
            }
            return publicMethods;
        }

        /// <summary>
        /// Reports only non-enum types with no methods and at most the threshold number of fields
        /// plus properties. Instances lists property names before field names: properties X and Y
        /// with field z give "X, Y, z".
        /// </summary>
        private void detectUnnecessaryAbstractionSmell(SM_Type type, SmellThresholdDTO dto)
        {
            if (type.isEnum()) //do not check for Enums
                return;
            if (type.getMethodList().Count == 0 && (type.getFieldList().Count + type.getPropertyList().Count) <= dto.UNN_ABS_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Unnecessary Abstraction";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.FEW_DATA_FIELDS_ONLY;
                if (type.getPropertyList().Count == 0)
                    item.instances = getSingleString(type.getFieldList());
                else if (type.getFieldList().Count > 0)
                    item.instances = getSingleString(type.getPropertyList()) + ", " + getSingleString(type.getFieldList());
                else
                    item.instances = getSingleString(type.getPropertyList());
                abstractionSmellsList.Add(item);
                item.type = type;
            }
        }

        /// <summary>
        /// Joins names with ", " and no trailing separator; the property overload below does the
        /// same.
        /// </summary>
        private string getSingleString(List<SM_Field> list)
        {
            string singleString = "";
            foreach (SM_Field aField in list)
            {
                if (singleString.Length > 0)
                    singleString += ", ";
                singleString += aField.getName();
            }
            return singleString;
        }

        private string getSingleString(List<SM_Property> list)
        {
            string singleString = "";
            foreach (SM_Property aField in list)
            {
                if (singleString.Length > 0)
                    singleString += ", ";
                singleString += aField.getName();
            }
            return singleString;
        }

        /// <summary>
        /// Returns the list itself, so later detect or clearAll calls change what the caller holds.
        /// </summary>
        public List<DesignSmellItem> getSmellList()
        {
            return abstractionSmellsList;
        }

        /// <summary>
        /// Removes the found items only. The duplicate-name marks on types and the isProcessed
        /// marks on clone sets are left as they are.
        /// </summary>
        public void clearAll()
        {
            this.abstractionSmellsList.Clear();
        }
    }
}
