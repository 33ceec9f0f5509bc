/*
 * Wraps one parsed type declaration and derives structural metrics from it: member lists,
 * inheritance links, depth of inheritance (DIT), number of children (NC), summed complexity (WMC),
 * a cohesion value (LCOM), and fan-out and fan-in dependencies with reference counts for a
 * dependency matrix. The passes depend on one another: createMethodInfo fills the member lists
 * that WMC, LCOM and the fan lists read; populateHierarchyInfo links super- and subtypes in both
 * directions; createAdditionalInfo builds fan-out and pushes fan-in entries into other types.
 * Sentinel values mark uncomputed state: dit starts at -1, lcom at -2, and the DSM index at -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.NRefactory.CSharp;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.TypeSystem;
using ICSharpCode.NRefactory.Semantics;
using IxteNor;
using SourceModel.DSM;

namespace SourceModel
{
    public enum Accessibility { Public, Private, Protected, Internal };

    public class SM_Type : SM_SourceCodeArtifact
    {
        private TypeDeclaration typeDeclaration;
        private SM_SourceFile sourceFile;
        private SM_Namespace parentNamespace;
        private bool isMethodListGenerated;
        private List<SM_Method> methodList = new List<SM_Method>();
        private List<SM_Field> fieldList = new List<SM_Field>();
        private List<SM_Property> propertyList = new List<SM_Property>();
        private bool isHierarchyPrepared;
        private List<SM_Type> superTypeList = new List<SM_Type>();
        private List<SM_Type> subTypeList = new List<SM_Type>();
        /// <summary>
        /// -1 means not yet computed; getDIT computes and caches on first use.
        /// </summary>
        private int dit = -1;
        private bool isEnumFlag;
        /// <summary>
        /// -2 means not yet computed, -1 means the metric does not apply, and values of 0 or more
        /// are the computed result.
        /// </summary>
        private float lcom;
        /// <summary>
        /// -1 until setDSMIndex assigns this type's position in the dependency matrix.
        /// </summary>
        private int indexDSM = -1;
        private List<SM_Type> fanOutTypeList = new List<SM_Type>();
        private List<SM_RefCountType> fanOutTypeWithRefCountList = new List<SM_RefCountType>();
        private List<SM_Type> fanInTypeList = new List<SM_Type>();
        private bool isInterfaceFlag = false;
        private bool duplicateNameFound = false;
        /// <summary>
        /// Holds the text of the whole source file, not only this type's declaration; it is null if
        /// that file could not be read.
        /// </summary>
        private string fileContent;

        public SM_Type(TypeDeclaration typeDeclaration, SM_SourceFile sourceFile, SM_Namespace sM_namespace)
        {
            this.typeDeclaration = typeDeclaration;
            this.name = typeDeclaration.Name;
            this.sourceFile = sourceFile;
            this.parentNamespace = sM_namespace;
            setAccessibility(typeDeclaration.Modifiers);
            setStaticModifier(typeDeclaration.Modifiers);
            if (typeDeclaration.ClassType.Equals(ClassType.Enum))
            {
                isEnumFlag = true;
            }
            else
            {
                isEnumFlag = false;
            }
            // Marks LCOM as not yet computed so the first getLCOM call runs computeLCOM.
            lcom = -2;
            if (typeDeclaration.ClassType.Equals(ClassType.Interface))
            {
                isInterfaceFlag = true;
            }
            fileContent = sourceFile.getFileContent();
        }

        /// <summary>
        /// Guarded by a flag so repeated calls do not add members twice. A field declaration such
        /// as "int a, b;" yields one SM_Field per variable, so the type gets two fields. Local
        /// variable info is built only after every method exists, in a second loop.
        /// </summary>
        internal void createMethodInfo()
        {
            if (isMethodListGenerated)
            {
                return;
            }
            foreach (EntityDeclaration entDecl in typeDeclaration.Members)
            {
                if (entDecl is ConstructorDeclaration)
                {
                    methodList.Add(new SM_Method((ConstructorDeclaration)entDecl, this));
                }
                if (entDecl is MethodDeclaration)
                {
                    methodList.Add(new SM_Method((MethodDeclaration)entDecl, this));
                }
                if(entDecl is FieldDeclaration )
                {
                    FieldDeclaration fDecl = (FieldDeclaration)entDecl;
                    foreach (VariableInitializer initializer in fDecl.Variables)
                    {
                        fieldList.Add(new SM_Field(fDecl, initializer, this));
                    }
                }
                if (entDecl is PropertyDeclaration)
                {
                    propertyList.Add(new SM_Property((PropertyDeclaration)entDecl));
                }   
            }
            isMethodListGenerated = true;
            foreach (SM_Method m in methodList)
            {
                m.createLocalVarInfo();
            }
        }


        public List<SM_Field> getFieldList()
        {
            return fieldList;
        }

        public List<SM_Method> getMethodList()
        {
            return methodList;
        }

        public List<SM_Property> getPropertyList()
        {
            return propertyList;
        }

        public SM_Namespace getNamespace()
        {
            return parentNamespace;
        }

        public string getFilename()
        {
            return sourceFile.getFilename();
        }

        public SM_SourceFile getSourceFile()
        {
            return sourceFile;
        }

        /// <summary>
        /// Counts the lines of this type's declaration text, as rendered from the syntax tree and
        /// trimmed, not the file's line count.
        /// </summary>
        public int getLOC()
        {
            return countLOC(typeDeclaration.ToString().Trim());
        }

        /// <summary>
        /// Sums each method's cyclomatic complexity; it is 0 until createMethodInfo has filled the
        /// method list. Example: methods with CC 1, 3 and 2 give 6.
        /// </summary>
        public int getWMC()
        {
            int wmc = 0;

            foreach (SM_Method method in methodList)
            {
                wmc += method.getCC();
            }
            return wmc;
        }

        /// <summary>
        /// Runs only once per type. A simple base type name is first looked up in this type's own
        /// namespace by name. If it is not found there, and for every other kind of base node, the
        /// node is resolved through the project. Each match is linked both ways: as this type's
        /// supertype and with this type as its subtype. DIT is computed last, from the supertypes
        /// found.
        /// </summary>
        internal void populateHierarchyInfo()
        {
            if (isHierarchyPrepared)
            {
                return;
            }
            foreach (AstNode aNode in typeDeclaration.BaseTypes)
            {
                if (aNode is SimpleType)
                {
                    SimpleType superType = (SimpleType)aNode;
                    SM_Type sType = getType(superType.Identifier, null);
                    if (sType != null)
                    {
                        addSuperType(sType);
                        addSubTypeToParentTypes(sType);
                    }
                    else
                    {
                        extractHierarchyInfo(aNode);
                    }
                }
                else
                {
                    extractHierarchyInfo(aNode);
                }
            }

            computeDIT();
            isHierarchyPrepared = true;

        }



        private void printHierarchyInfo()
        {
            Logger logger = Logger.getInstance();
            
            logger.log("Type name: " + name + "Sub-class: "
                + getSingleString(subTypeList) + "Super-class: " + getSingleString(superTypeList));
                
        }

        private String getSingleString(List<SM_Type> list)
        {
            String str = "";
            foreach (SM_Type t in list)
            {
                str += t.name;
            }
            return str;
        }

        private void computeDIT()
        {
            int max = -1;
            int superTypeDIT;
            foreach (SM_Type type in superTypeList)
            {
                superTypeDIT = type.getDIT();
                if (superTypeDIT > max)
                    max = superTypeDIT;                
            }
            dit = max + 1;
        }

        public int getDIT()
        {
            if (dit >= 0)
            {
                return dit;
            }
            computeDIT();
            return dit;
        }

        /// <summary>
        /// Resolves the base-type node against the project's types and links the result in both
        /// directions when it resolves; unresolved bases are dropped.
        /// </summary>
        private void extractHierarchyInfo(AstNode node)
        {
            SM_Type type = resolveType(getSourceFile(), getNamespace().getProject(), node);
            if (type != null)
            {
                addSuperType(type);
                addSubTypeToParentTypes(type);
            }
        }

        private void addSubTypeToParentTypes(SM_Type type)
        {
            type.addSubType(this);
        }

        /// <summary>
        /// A type whose name equals this type's own is never added, even from another namespace,
        /// and duplicates are ignored.
        /// </summary>
        private void addSubType(SM_Type subType)
        {
            if (subType.getName().Equals(name))
            {
                return;
            }
            if (!subTypeList.Contains(subType))
            {
                subTypeList.Add(subType);
            }
        }

        /// <summary>
        /// Same name rule and duplicate check as addSubType, so a type is never listed as its own
        /// supertype.
        /// </summary>
        private void addSuperType(SM_Type type)
        {
            if (type.getName().Equals(name))
            {
                return;
            }
            if (!superTypeList.Contains(type))
            {
                superTypeList.Add(type);
            }
        }


        /// <summary>
        /// With no namespace name, or one that matches no project namespace, the search falls back
        /// to this type's own namespace. The first type whose simple name matches is returned, or
        /// null if none matches.
        /// </summary>
        private SM_Type getType(String typeName, String nsName)
        {
            SM_Namespace searchNS = null;
            if (nsName != null)
            {
                searchNS = getNamespaceByName(nsName);
            }
            if (searchNS == null)
            {
                searchNS = getNamespace();
            }
            foreach (SM_Type semType in searchNS.getAllTypes())
            {
                if (semType.getName().Equals(typeName))
                {
                    return semType;
                }
            }
            return null;
        }

        private SM_Namespace getNamespaceByName(String nsName)
        {
            foreach (SM_Namespace sm_ns in getNamespace().getProject().getAllNamespaces())
            {
                if (sm_ns.getName().Equals(nsName))
                { 
                    return sm_ns; 
                }
            }
            return null;
        }        

        /// <summary>
        /// Counts only direct subtypes, which other types add when they run populateHierarchyInfo,
        /// so the value is complete only after every type has run it.
        /// </summary>
        public int getNC()
        {
            return subTypeList.Count;
        }

        public List<SM_Type> getSubTypesList()
        {
            return subTypeList;
        }

        public List<SM_Type> getSuperTypesList()
        {
            return superTypeList;
        }

        public bool isEnum()
        {
            return isEnumFlag;
        }

        /// <summary>
        /// Computes on first call and caches the result, since any stored value of -1 or more
        /// counts as already computed.
        /// </summary>
        public float getLCOM()
        {
            if (lcom >= -1)
            {
                return lcom;
            }
            computeLCOM();
            return lcom;
        }

        /// <summary>
        /// Groups methods in one pass. Each method joins the first existing group with a method
        /// that shares an accessed field with it or that calls it or is called by it; otherwise it
        /// starts a new group. Groups are never merged afterwards. A single group counts as 0. The
        /// group count is divided by the method count and rounded to two places. Example: m1 and m2
        /// both use field f, while m3 uses only g and calls nothing; that gives 2 groups, and 2/3
        /// rounds to 0.67.
        /// </summary>
        private void computeLCOM()
        {
            if (isExceptionalCase())
            {
                lcom = -1;
                return;
            }

            List<List<SM_Method>> setList = new List<List<SM_Method>>();


            bool added;
            foreach (SM_Method method1 in methodList)
            {                
                added = false;
                foreach (List<SM_Method> innerList in setList)
                {
                    if (isCommon(innerList, method1))
                    {
                        if (!innerList.Contains(method1))
                        {
                            innerList.Add(method1);
                        }
                        added = true;
                        break;
                    }
                }
                if (!added)
                {
                    List<SM_Method> list = new List<SM_Method>();

                    list.Add(method1);
                    setList.Add(list);
                }
            }

            int count = setList.Count;
            if (count == 1)
            {
                count = 0;
            }
            int denominator = methodList.Count;
            if(denominator > 0)
            {
                lcom = (float)count / (float)denominator;
            }
            else
            {
                lcom = 0;
            }
            decimal d = (decimal)lcom;
            lcom = (float)(decimal.Round(d, 2));
        }

        /// <summary>
        /// LCOM is reported as -1 for interfaces, enums, and types with no fields or no methods, so
        /// these never reach the grouping step.
        /// </summary>
        private bool isExceptionalCase()
        {
            if (isInterfaceFlag)
            {
                return true;
            }
            if (isEnumFlag)
            {
                return true;
            }
            if (fieldList.Count == 0)
            {
                return true;
            }
            if (methodList.Count == 0)
            {
                return true;
            }
            return false;
        }


        private bool isCommon(List<SM_Method> methods, SM_Method method)
        {
            foreach (SM_Method aMethod in methods)
            {
                if (aMethod == method)
                {
                    return true;
                }
                if (isCommonFields(aMethod, method))
                {
                    return true;
                }
                if (isCallerCallee(aMethod, method))
                { 
                   return true; 
                }                
            }
            return false;
        }

        /// <summary>
        /// The link counts in either direction, so a caller and its callee end up in the same
        /// group.
        /// </summary>
        private bool isCallerCallee(SM_Method aMethod, SM_Method method)
        {
            if (aMethod.getCalledMethodList().Contains(method))
            {
                return true;
            }
            if (method.getCalledMethodList().Contains(aMethod))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// True as soon as one field accessed by method also appears in aMethod's accessed fields.
        /// </summary>
        private bool isCommonFields(SM_Method aMethod, SM_Method method)
        {
            List<SM_Field> fields = aMethod.getAccessedFields();
            foreach (SM_Field field in method.getAccessedFields())
            {
                if (fields.Contains(field))
                {
                    return true;
                }
            }
            return false;
        }

        private void addUnique(List<SM_Field> list, List<SM_Field> listToAdd)
        {
            foreach (SM_Field field in listToAdd)
            {
                if (!list.Contains(field))
                {
                    list.Add(field);
                }
            }
        }





        private bool intersect(List<SM_Field> list, List<SM_Field> curList)
        {
            foreach (SM_Field field in curList)
            {
                if (list.Contains(field))
                {
                    return true;
                }
            }
            return false;
        }

        private List<SM_Field> getNonStaticFieldList()
        {
            List<SM_Field> list = new List<SM_Field>();
            foreach (SM_Field field in fieldList)
            {
                if (!field.isStatic())
                {
                    list.Add(field);
                }
            }
            return list;
        }

        public List<SM_Type> getAssociatedTypeList()
        {
            return fanOutTypeList;
        }

        public List<SM_RefCountType> getAssociatedTypeWithRefCountList()
        {
            return fanOutTypeWithRefCountList;
        }

        public List<SM_Type> getDependentTypeList()
        {
            return fanInTypeList;
        }


        /// <summary>
        /// Each method must first build its own referred-type data, because the fan-out lists read
        /// it. Fan-in is pushed into the target types, so a type's dependents are complete only
        /// after every type has run this.
        /// </summary>
        internal void createAdditionalInfo()
        {
            foreach (SM_Method aMethod in methodList)
            {
                aMethod.createAdditionalInfo();
            }
            prepareFanOutTypeList();
            prepareFanInTypeList();
            prepareFanOutWithRefCountTypeList();
        }

        private void printRefCountTypeList()
        { 
            foreach(SM_RefCountType tRef in fanOutTypeWithRefCountList)
            {
                Logger logger = Logger.getInstance();
                logger.log("Type: " + name + ", fanoutTypeWithRefCount: " + tRef.refCount);
            }
        }


        private void prepareFanInTypeList()
        {
            foreach (SM_Type type in fanOutTypeList)
            {
                type.addFanInType(this);
            }
            
        }

        /// <summary>
        /// Uses the SM_Type overload of addUnique, which also refuses the receiving type itself.
        /// </summary>
        private void addFanInType(SM_Type type)
        {
            addUnique(fanInTypeList, type);
        }

        private void addUnique(List<SM_Type> list, SM_Type type)
        {
            if (!list.Contains(type) && !type.Equals(this))
            {
                list.Add(type);
            }
        }

        /// <summary>
        /// Fan-out collects the types of fields whose type is non-primitive and resolved, plus
        /// every type the methods refer to. Each type appears once, and this type itself is
        /// excluded.
        /// </summary>
        private void prepareFanOutTypeList()
        {
            foreach (SM_Field field in fieldList)
            {
                if (!field.isFieldTypePrimitive() && field.getFieldType() != null)
                {
                    addUnique(fanOutTypeList, field.getFieldType());
                }
            }
            foreach (SM_Method method in methodList)
            {
                addUniqueRange(fanOutTypeList, method.getReferredTypes());
            }
        }

        /// <summary>
        /// Walks the same sources as prepareForResolve's fan-out list but keeps one entry per
        /// target type, raising its count on each repeat reference. Example: a field of type T and
        /// a method referring to T give one entry for T, incremented once.
        /// </summary>
        private void prepareFanOutWithRefCountTypeList()
        {
            foreach (SM_Field field in fieldList)
            {
                if (!field.isFieldTypePrimitive() && field.getFieldType() != null)
                {                    
                    addWithRefCount(field.getFieldType());
                }
            }
            foreach (SM_Method method in methodList)
            {
                addWithRefCountRange(method.getReferredTypes());
            }
            
        }


        private void addWithRefCountRange(List<SM_Type> list)
        {
            foreach (SM_Type type in list)
            {
                addWithRefCount(type);
            }
        }

        /// <summary>
        /// An existing entry is incremented in place. A new entry is created only for types other
        /// than this one, so self references are not counted.
        /// </summary>
        private void addWithRefCount(SM_Type type)
        {
            bool typeExist = false;
            foreach (SM_RefCountType refType in fanOutTypeWithRefCountList)
            {
                if (refType.type.Equals(type))
                {
                    typeExist = true;
                    refType.refCount += 1;
                }
            }
            if (!typeExist)
            {
                if (!type.Equals(this))
                {
                    fanOutTypeWithRefCountList.Add(new SM_RefCountType(type));
                }
            }
        }

        private void addUniqueRange(List<SM_Type> fanOutTypeList, List<SM_Type> list)
        {
            foreach (SM_Type type in list)
            {
                addUnique(fanOutTypeList, type);
            }
        }




        public bool isInterface()
        {
            return isInterfaceFlag;
        }

        internal void createRemainingInfo()
        {
            foreach (SM_Method m in methodList)
            {
                m.createRemainingInfo();
            }
        }

        public void setDSMIndex(int index)
        {
            indexDSM = index;
        }


        /// <summary>
        /// Copies each target's matrix index into its entry, so setDSMIndex must have been called
        /// on all types first; otherwise an entry keeps -1.
        /// </summary>
        public void populateDSMArray()
        {
            foreach (SM_RefCountType rcType in fanOutTypeWithRefCountList)
            {
                rcType.refIndex = rcType.type.indexDSM;
            }
        }

        public int getDSMIndex()
        {
            return indexDSM;
        }

        public bool isDupNameFound()
        {
            return duplicateNameFound;
        }

        public void setDupNameFound()
        {
            duplicateNameFound = true;
        }


        /// <summary>
        /// Returns the whole source file text captured at construction, which may be null if the
        /// file could not be read.
        /// </summary>
        public String getDefinition()
        {
            return fileContent;
        }



        /// <summary>
        /// Two types are in the same hierarchy when their ancestor lists, each including the type
        /// itself, share any entry. Example: B : A and C : A both contain A, so the result is true;
        /// a type compared with itself is true at once.
        /// </summary>
        public bool isInSameHierarchy(SM_Type secondType)
        {
            if(this == secondType)
            {
                return true;
            }
            List<SM_Type> ancestorList = this.getAncestors();
            List<SM_Type> secondTypeAncestorList = secondType.getAncestors();
            if (ancestorList == null || secondTypeAncestorList == null)
            {
                return false;
            }
            foreach (SM_Type ancestor in ancestorList)
            {
                if (secondTypeAncestorList.Contains(ancestor))
                {
                    return true;
                }
            }
            return false;
            
        }

        public List<SM_Type> getAncestors()
        {
            List<SM_Type> curList = new List<SM_Type>();
            curList.Add(this);
            // The type itself is included, so a type and its direct parent share an entry.
            List<SM_Type> ancestors = getAllAncestors(curList);
            ancestors.Add(this);
            return ancestors;
        }

        /// <summary>
        /// Walks supertypes depth-first, adding each level and then that level's own ancestors. A
        /// type reached by two paths appears more than once.
        /// </summary>
        private List<SM_Type> getAllAncestors(List<SM_Type> typeList)
        {
            List<SM_Type> ancs = new List<SM_Type>();
            if (typeList.Count == 0)
            {
                return ancs;
            }
            foreach (SM_Type type in typeList)
            {
                List<SM_Type> newList = getSuperTypeListWithoutSelf(type.getSuperTypesList(), type);
                ancs.AddRange(newList);
                ancs.AddRange(getAllAncestors(newList));
            }
            return ancs;
        }

        /// <summary>
        /// The type is removed from the list passed in, which is the type's own superTypeList, so
        /// the removal persists on that type.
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
        /// Returns true at the first method that isMethodOverriddenLenient reports as overriding.
        /// </summary>
        public bool isTypeFollowIS_A()
        {
            foreach (SM_Method method in methodList)
            {
                if (method.isMethodOverriddenLenient())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Constructors are left out even when public.
        /// </summary>
        public List<SM_Method> getPublicMethods()
        {
            List<SM_Method> pubMethods = new List<SM_Method>();
            foreach (SM_Method method in getMethodList())
            {
                if (method.getAccessibility() == Accessibility.Public && !method.isConstructor())
                {
                    pubMethods.Add(method);
                }
            }

            return pubMethods;
        }


        /// <summary>
        /// Narrows the public method set further by also dropping static methods.
        /// </summary>
        public List<SM_Method> getPublicNonStaticMethods()
        {
            List<SM_Method> pubNonStaticMethods = new List<SM_Method>();
            foreach (SM_Method method in getMethodList())
            {
                if (method.getAccessibility() == Accessibility.Public 
                    && !method.isConstructor()
                    && !method.isStatic())
                {
                    pubNonStaticMethods.Add(method);
                }
            }
            return pubNonStaticMethods;
        }
    }
}
