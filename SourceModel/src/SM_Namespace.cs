/*
 * Gathers every namespace declaration with one name in a project, possibly from several source
 * files, into one model node that owns the types declared directly in them. The project adds
 * declarations through the constructor and addNamespaceDeclaration, and then createTypeInfo builds
 * the type list. After that, createAdditionalTypeInfo and createRemainingInfo run further passes
 * over those types. For the dependency matrix, setDSMIndex gives the node its position, and
 * populateDSMArray turns the types' outgoing references into per-namespace counts that
 * getFanOutWithRefCountList exposes.
 */
using System.Collections.Generic;
using ICSharpCode.NRefactory.CSharp;
using System;
using SourceModel.DSM;

namespace SourceModel
{
    public class SM_Namespace : SM_SourceCodeArtifact
    {
        private SM_Project project;
        /// <summary>
        /// Each declaration is kept with the file it came from, so that every type built from it
        /// knows its source file.
        /// </summary>
        private List<Tuple<NamespaceDeclaration, SM_SourceFile>> namespaceSFileTupleList = new List<Tuple<NamespaceDeclaration, SM_SourceFile>>();
        private List<SM_Type> typeList = new List<SM_Type>();
        /// <summary>
        /// Stays -1 until setDSMIndex assigns this namespace its position in the matrix.
        /// </summary>
        private int indexDSM = -1;
        private List<SM_RefCountNs> fanOutNsWithRefCountList = new List<SM_RefCountNs>();

        public SM_Namespace(NamespaceDeclaration namespaceDecl, SM_SourceFile sourceFile, SM_Project project)
        {
            namespaceSFileTupleList.Add(new Tuple<NamespaceDeclaration, SM_SourceFile>(namespaceDecl, sourceFile));
            // The name comes from the first declaration; the project merges later ones only when
            // their name matches exactly.
            name = namespaceDecl.Name;
            this.project = project;
        }

        internal void addNamespaceDeclaration(NamespaceDeclaration nameDecl, SM_SourceFile sourceFile)
        {
            namespaceSFileTupleList.Add(new Tuple<NamespaceDeclaration, SM_SourceFile>(nameDecl, sourceFile));
        }

        internal void createTypeInfo()
        {
            List<Tuple<TypeDeclaration, SM_SourceFile>> typeDeclList = new List<Tuple<TypeDeclaration, SM_SourceFile>>();
            foreach (Tuple<NamespaceDeclaration, SM_SourceFile> tuple in namespaceSFileTupleList)
            {
                NamespaceDeclaration nsDecl = tuple.Item1;

                // Only direct members are scanned, so types in nested namespace declarations or
                // nested inside other types are not collected here.
                foreach (AstNode node in nsDecl.Members)
                {
                    if (node is TypeDeclaration)
                        typeDeclList.Add(new Tuple<TypeDeclaration, SM_SourceFile>((TypeDeclaration)node, tuple.Item2));
                }
            }

            createTypeList(typeDeclList);
        }

        /// <summary>
        /// Hierarchy and method info is built for every type of this namespace before any type runs
        /// createAdditionalInfo, so that step can rely on it for all its siblings.
        /// </summary>
        internal void createAdditionalTypeInfo()
        {
            foreach (SM_Type type in typeList)
            {
                type.populateHierarchyInfo();
                type.createMethodInfo();
            }

            foreach (SM_Type type in typeList)
                type.createAdditionalInfo();
        }

        private void createTypeList(List<Tuple<TypeDeclaration, SM_SourceFile>> list)
        {
            foreach (Tuple<TypeDeclaration, SM_SourceFile> tuple in list)
            {
                // Types are matched by simple name, so partial declarations of one class spread
                // over files become one SM_Type tied to the first declaration and its file.
                if (isTypeExist(tuple.Item1) == false)
                {
                    SM_Type sM_Type = new SM_Type(tuple.Item1, tuple.Item2, this);
                    typeList.Add(sM_Type);
                }
            }
        }

        private bool isTypeExist(TypeDeclaration typeDecl)
        {
            foreach (SM_Type type in typeList)
            {
                if (type.getName().Equals(typeDecl.Name))
                    return true;
            }

            return false;
        }

        public List<SM_Type> getAllTypes()
        {
            return typeList;
        }

        public SM_Project getProject()
        {
           return project;
        }

        internal void createRemainingInfo()
        {
            foreach (SM_Type type in typeList)
                type.createRemainingInfo();
        }

        #region DSM

        public void setDSMIndex(int index)
        {
            indexDSM = index;
        }

        /// <summary>
        /// Each associated-type entry adds one to the namespace that declares the referenced type;
        /// the entry's own refCount is not used. Example: a type here associated with two types of
        /// namespace Y gives Y one entry, created at 1 and raised to 2. References into this
        /// namespace itself are never recorded.
        /// </summary>
        public void populateDSMArray()
        {
            foreach (SM_Type child in typeList)
            {
                foreach (SM_RefCountType fanOutType in child.getAssociatedTypeWithRefCountList())
                {
                  bool found = false;
                  foreach (SM_RefCountNs sm_RefCountNs in fanOutNsWithRefCountList)
                  {
                    if (sm_RefCountNs.referredNs.Equals(fanOutType.type.getNamespace()))
                    {
                        sm_RefCountNs.refCount = sm_RefCountNs.refCount + 1;
                      found = true;
                    }
                  }

                  if (!found && !fanOutType.type.getNamespace().Equals(this))
                  {
                    SM_RefCountNs namespaceWithRefCount = new SM_RefCountNs();
                    namespaceWithRefCount.referredNs = fanOutType.type.getNamespace();
                    // The index is copied when the entry is created, so the referred namespace
                    // must already have had setDSMIndex called, or -1 is stored.
                    namespaceWithRefCount.refIndex = namespaceWithRefCount.referredNs.getDSMIndex();
                    fanOutNsWithRefCountList.Add(namespaceWithRefCount);
                  }
                }
            }
        }

        public int getDSMIndex()
        {
            return indexDSM;
        }

        public List<SM_RefCountNs> getFanOutWithRefCountList()
        {
            return fanOutNsWithRefCountList;
        }

        #endregion
    }
}
