/*
 * Detects two encapsulation smells in every type of a project and collects them in one list.
 * Deficient encapsulation is reported when a type has enough writable public fields, or enough
 * writable public static fields, each measured against its own threshold. Unexploited
 * encapsulation is reported when one method checks a group of types sharing an ancestor and the
 * group reaches a threshold. Which checks run, and their thresholds, come from the stored
 * smell-threshold settings read at the start of detect. Results pile up across detect calls until
 * clearAll empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceModel;
using TelteRex.Preferences;

namespace TelteRex.DesignSmellsNS
{
    class EncapsulationDesignSmells : IDesignSmells
    {
        SM_Project project;
        List<DesignSmellItem> encapsulationSmellsList;

        public EncapsulationDesignSmells(SM_Project project)
        {
            this.project = project;
            encapsulationSmellsList = new List<DesignSmellItem>();
        }

        public void detect()
        {
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            foreach (SM_Namespace smNamespace in project.getAllNamespaces())
            {
                foreach (SM_Type smType in smNamespace.getAllTypes())
                {
                    if (dto.DEF_ENC)
                    {
                        detectDeficientEncapsulationSmell(smType, dto);
                    }
                    if (dto.UXP_ENC)
                    {
                        detectUnexploitedEncapsulationSmell(smType, dto);
                    }
                }
            }
        }

        private void detectUnexploitedEncapsulationSmell(SM_Type type, SmellThresholdDTO dto)
        {
            foreach (SM_Method method in type.getMethodList())
            {
                // Copied so that the removals made while grouping do not reach the list
                // getCheckedTypeList returns.
                List<SM_Type> tempCheckedTypeList = new List<SM_Type>(method.getCheckedTypeList());

                // Skips methods that check fewer types than the threshold, since no group drawn
                // from them could reach it.
                if (tempCheckedTypeList.Count >= dto.UXP_ENC_Threshold)
                {
                    for (int i = 0; i < tempCheckedTypeList.Count; i++)
                    {
                        // Also removes grouped types from this copy of the method's list, so each
                        // type joins only one group and later indices see a shorter list.
                        List<SM_Type> typeListFromSameHierarchy = getTypesFromSameHierarchy(tempCheckedTypeList, i);

                        // Example with threshold 2 and checked types A, B, C, where A and C share
                        // an ancestor. At i = 0 the group is A, C; C is removed and one smell is
                        // recorded. At i = 1 only B remains, a group of 1, so no smell is
                        // recorded.
                        if (typeListFromSameHierarchy.Count >= dto.UXP_ENC_Threshold)
                        {
                            DesignSmellItem item = new DesignSmellItem();
                            item.smellName = "Unexloited Encapsulation";
                            item.namespaceName = type.getNamespace().getName();
                            item.className = type.getName();
                            item.fileName = type.getFilename();
                            item.cause = DSCause.UNEXPLOITED_ENC;
                            item.instances = prepareInstanceString(typeListFromSameHierarchy, method);
                            encapsulationSmellsList.Add(item);

                            item.type = type;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the type names with ", " and adds the method and class names; an empty type list
        /// gives an empty string without that suffix.
        /// </summary>
        private string prepareInstanceString(List<SM_Type> tempCheckedTypeList, SM_Method method)
        {
            string str = "";
            foreach (SM_Type type in tempCheckedTypeList)
            {
                if (!str.Equals(""))
                {
                    str += ", ";
                }
                str += type.getName();           
            }


            if (!str.Equals(""))
            {
                str = str + " (in method \"" + method.getName() + "\" of class \"" + method.getClass().getName() + "\").";
            }


            return str;
        }

        /// <summary>
        /// Collects the type at index i plus every later type that shares at least one ancestor
        /// with it, removing each collected type from the passed list. j is stepped back after a
        /// removal so the element shifted into index j is not skipped. Earlier indices need no
        /// comparison, because earlier passes already removed anything that shared an ancestor with
        /// them.
        /// </summary>
        private List<SM_Type> getTypesFromSameHierarchy(List<SM_Type> typeCheckedList, int i)
        {
            List<SM_Type> tempList = new List<SM_Type>();
            tempList.Add(typeCheckedList[i]);
            for (int j = i + 1; j < typeCheckedList.Count; j++)
            {
                List<SM_Type> intersection = intersect(typeCheckedList[i].getAncestors(), typeCheckedList[j].getAncestors());
                if (intersection.Count > 0)
                {
                    tempList.Add(typeCheckedList[j]);
                    typeCheckedList.Remove(typeCheckedList[j]);
                    j--;
                }
            }
            return tempList;
        }

        /// <summary>
        /// Returns the elements of list1 that are also in list2, in list1's order. The caller uses
        /// only the count, so one shared ancestor is enough.
        /// </summary>
        private List<SM_Type> intersect(List<SM_Type> list1, List<SM_Type> list2)
        {
            List<SM_Type> tempList = new List<SM_Type>();
            foreach (SM_Type type in list1)
            {
                if (list2.Contains(type))
                {
                    tempList.Add(type);
                }
            }

            return tempList;
        }

        /// <summary>
        /// The two checks are independent, so one type can yield two Deficient Encapsulation items,
        /// one per cause.
        /// </summary>
        private void detectDeficientEncapsulationSmell(SM_Type type, SmellThresholdDTO dto)
        {
            List<String> publicFieldsList = getPublicFieldList(type);
            if (publicFieldsList.Count >= dto.DEF_ENC_Threshold)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Deficient Encapsulation";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.PUBLIC_FIELDS;
                item.instances = getSingleString(publicFieldsList);
                encapsulationSmellsList.Add(item);

                item.type = type;
            }

            // A public static field is also in the public field list above, so it counts toward
            // both thresholds.
            List<String> publicStaticFieldsList = getPublicStaticFieldsList(type);
            if (publicStaticFieldsList.Count >= dto.DEF_ENC_Threshold2)
            {
                DesignSmellItem item = new DesignSmellItem();
                item.smellName = "Deficient Encapsulation";
                item.namespaceName = type.getNamespace().getName();
                item.className = type.getName();
                item.fileName = type.getFilename();
                item.cause = DSCause.GLOBAL_FIELDS;
                item.instances = getSingleString(publicStaticFieldsList);
                encapsulationSmellsList.Add(item);

                item.type = type;
            }
        }

        private List<String> getPublicStaticFieldsList(SM_Type type)
        {
            List<String> stringList = new List<String>();
            foreach (SM_Field field in type.getFieldList())
            {
                // Const and readonly fields are left out, so only public fields that outside code
                // can assign are counted.
                if (field.getAccessibility() == SourceModel.Accessibility.Public && field.isStatic() && !field.isConst() && !field.isReadOnly())
                {
                    stringList.Add(field.getName());
                }
            }

            return stringList;
        }

        private List<String> getPublicFieldList(SM_Type type)
        {
            List<String> stringList = new List<String>();
            foreach (SM_Field field in type.getFieldList())
            {
                if (field.getAccessibility() == SourceModel.Accessibility.Public && !field.isConst() && !field.isReadOnly())
                {
                    stringList.Add(field.getName());
                }
            }

            return stringList;
        }

        private string getSingleString(List<String> publicFieldsList)
        {
            // Starts as null, so an empty list returns null rather than an empty string; this
            // happens here only when a threshold is 0 or below.
            string str = null;
            Boolean first = true;
            foreach (String string1 in publicFieldsList)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    str += ", ";
                }
                str += string1;
            }
            return str;
        }

        /// <summary>
        /// Returns the list itself, not a copy, so clearAll empties what callers hold.
        /// </summary>
        public List<DesignSmellItem> getSmellList()
        {
            return encapsulationSmellsList;
        }

        public void clearAll()
        {
            encapsulationSmellsList.Clear();
        }

    }
}
