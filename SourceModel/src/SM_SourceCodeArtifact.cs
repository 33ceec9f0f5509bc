/*
 * Base for model artifacts, holding the name, the accessibility and the modifier flags taken from
 * NRefactory modifier bits, plus a line counter and type lookups for subclasses. resolveType turns
 * a syntax node into a name and namespace with NRefactory's resolver over project compilations,
 * then searchType maps that pair to an SM_Type in the model. Unresolved nodes are remembered in
 * HashTable so repeat lookups in the same file return early. searchTypeByName is a separate,
 * name-only lookup that widens from the starting type's namespace to its project and then to all
 * projects.
 */
using ICSharpCode.NRefactory.CSharp;
using ICSharpCode.NRefactory.CSharp.Resolver;
using ICSharpCode.NRefactory.CSharp.TypeSystem;
using ICSharpCode.NRefactory.Semantics;
using ICSharpCode.NRefactory.TypeSystem;
using IxteNor;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SourceModel
{
    public abstract class SM_SourceCodeArtifact
    {
        protected String name;
        protected Accessibility accessibility;
        protected bool isStaticFlag;
        protected bool isConstFlag;
        protected bool isReadOnlyFlag;

        /// <summary>
        /// Returns the artifact name
        /// </summary>
        /// <returns>Artifact name</returns>
        public String getName()
        {
            return name;
        }

        /// <summary>
        /// Returns Accessibility of an artifact
        /// </summary>
        /// <returns>Accessibility</returns>
        public Accessibility getAccessibility()
        {
            return accessibility;
        }

        /// <summary>
        /// Starts at Internal and checks Public, Private and Protected in that order, so a later
        /// match overrides an earlier one. "protected internal" therefore ends as Protected,
        /// because the internal bit is never checked.
        /// </summary>
        protected void setAccessibility(ICSharpCode.NRefactory.CSharp.Modifiers entityModifiers)
        {
            accessibility= Accessibility.Internal;
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Public) == ICSharpCode.NRefactory.CSharp.Modifiers.Public)
                accessibility= Accessibility.Public;
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Private) == ICSharpCode.NRefactory.CSharp.Modifiers.Private)
                accessibility = Accessibility.Private;
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Protected) == ICSharpCode.NRefactory.CSharp.Modifiers.Protected)
                accessibility = Accessibility.Protected;                 
        }

        /// <summary>
        /// Each modifier setter overwrites its flag in both branches, so calling it again with new
        /// modifiers fully resets it.
        /// </summary>
        protected void setStaticModifier(ICSharpCode.NRefactory.CSharp.Modifiers entityModifiers)
        {
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Static) == ICSharpCode.NRefactory.CSharp.Modifiers.Static)
                isStaticFlag = true;
            else
                isStaticFlag = false;            
        }

        protected void setConstModifier(ICSharpCode.NRefactory.CSharp.Modifiers entityModifiers)
        {
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Const) == ICSharpCode.NRefactory.CSharp.Modifiers.Const)
                isConstFlag = true;
            else
                isConstFlag = false;
        }

        protected void setReadOnlyModifier(ICSharpCode.NRefactory.CSharp.Modifiers entityModifiers)
        {
            if ((entityModifiers & ICSharpCode.NRefactory.CSharp.Modifiers.Readonly) == ICSharpCode.NRefactory.CSharp.Modifiers.Readonly)
                isReadOnlyFlag = true;
            else
                isReadOnlyFlag = false;
        }

        /// <summary>
        /// Returns true if the artifact is a static member
        /// </summary>
        /// <returns></returns>
        public bool isStatic()
        {
            return isStaticFlag;
        }

        /// <summary>
        /// Returns true if the artifact is a constant type
        /// </summary>
        /// <returns></returns>
        public bool isConst()
        {
            return isConstFlag;
        }

        /// <summary>
        /// Returns true if the artifact is a read-only type
        /// </summary>
        /// <returns></returns>
        public bool isReadOnly()
        {
            return isReadOnlyFlag;
        }

        /// <summary>
        /// Replace works in a single non-overlapping pass, so runs of blank lines are only halved.
        /// With "\n" as the newline, "a\n\n\nb" becomes "a\n\nb" and counts 3. Text without a
        /// newline, including an empty string, counts 1.
        /// </summary>
        protected int countLOC(string text)
        {
            text = text.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);
            return text.Split('\n').Length;
        }

        /// <summary>
        /// Resolution order: the owning project's compilation, then projects it references, then
        /// every other project; the first TypeResolveResult found wins. Returns null on a miss
        /// cached for the same file, when no compilation is available, or when the resolved name
        /// is not in the model.
        /// </summary>
        protected SM_Type resolveType(SM_SourceFile sourceFile, SM_Project project, AstNode node)
        {
            // Both values stay null unless some resolver succeeds, and searchType then returns
            // null, so the miss gets cached.
            string typeName = null, typeNs = null;


            // Keyed on the file and the node text, so a name that failed in one file is skipped
            // only in that file afterwards.
            string key = sourceFile.getFilename() + ":" + node.ToString();
            // A cached miss returns before the file is converted or any resolver is built.
            if (HashTable.query(key))
                return null;
            SyntaxTree syntaxTree = sourceFile.getSyntaxTree();
            // Built once per call and shared by every resolver created below, including those in
            // the fallback methods.
            CSharpUnresolvedFile unresolvedFile = syntaxTree.ToTypeSystem();
            ICompilation comp = project.getCompilation();

            // With no compilation for the owning project, the referenced-project and all-project
            // fallbacks are skipped as well.
            if (comp != null)
            {
                CSharpAstResolver resolver = new CSharpAstResolver(comp, syntaxTree, unresolvedFile);
                TypeResolveResult rr = callResolveResult(node, resolver);

                if (rr != null)
                {
                    typeName = rr.Type.Name;
                    typeNs = rr.Type.Namespace;
                }
                else
                {
                    // Fallbacks run only when the owning compilation gives no TypeResolveResult;
                    // their outputs come back through the ref parameters.
                    if (!resolvedInReferencedProjects(project, node, ref typeName, ref typeNs, syntaxTree, unresolvedFile))
                    {
                        resolveInAllProjects(project, node, ref typeName, ref typeNs, syntaxTree, unresolvedFile);
                    }
                }
            }

            //Find the artifact
            SM_Type returnedType = searchType(typeName, typeNs, project);

            // Only misses are stored, and the lookup only checks that a key is present; a hit is
            // recomputed on every call.
            if (returnedType == null)
                HashTable.add(key, null);

            return returnedType;
        }

        /// <summary>
        /// Resolves the same syntax tree against each referenced project's compilation, skipping
        /// the owning project by name; the first hit in list order wins.
        /// </summary>
        private bool resolvedInReferencedProjects(SM_Project project, AstNode node, ref string typeName, ref string typeNs, SyntaxTree syntaxTree, CSharpUnresolvedFile unresolvedFile)
        {
            foreach (SM_Project proj in project.getAllProjectList())
            {
                if (!proj.name.Equals(project.name) && project.isProjectInReferencedProjectList(proj))
                {
                    ICompilation comp = proj.getCompilation();
                    if (comp != null)
                    {
                        CSharpAstResolver resolver = new CSharpAstResolver(comp, syntaxTree, unresolvedFile);
                        TypeResolveResult rr = callResolveResult(node, resolver);

                        if (rr != null)
                        {
                            typeName = rr.Type.Name;
                            typeNs = rr.Type.Namespace;
                            return true;
                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Covers exactly the projects the previous method skips, meaning those that are not
        /// referenced and not the owner. The caller ignores the return value and reads the ref
        /// outputs.
        /// </summary>
        private static bool resolveInAllProjects(SM_Project project, AstNode node, ref string typeName, ref string typeNs, SyntaxTree syntaxTree, CSharpUnresolvedFile unresolvedFile)
        {
            foreach (SM_Project proj in project.getAllProjectList())
            {
                if (!proj.name.Equals(project.name) && !project.isProjectInReferencedProjectList(proj))
                {
                    ICompilation comp = proj.getCompilation();
                    if (comp != null)
                    {
                        CSharpAstResolver resolver = new CSharpAstResolver(comp, syntaxTree, unresolvedFile);
                        TypeResolveResult rr = callResolveResult(node, resolver);

                        if (rr != null)
                        {
                            typeName = rr.Type.Name;
                            typeNs = rr.Type.Namespace;
                            return true;                            
                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Any exception is logged and treated as no result. A result that is not a type, such as a
        /// member, also becomes null through the cast.
        /// </summary>
        private static TypeResolveResult callResolveResult(AstNode node, CSharpAstResolver resolver)
        {
            TypeResolveResult rr = null;
            try
            {
                // A default token is never cancelled.
                rr = resolver.Resolve(node, new System.Threading.CancellationToken()) as TypeResolveResult;
            }
            catch (Exception e)
            {
                Logger.getInstance().log("Exception occurred during resolving symbol: " + e.Message);
            }
            return rr;
        }

        /// <summary>
        /// Needs both a name and a namespace, and matches each by exact string equality. The first
        /// namespace and type found in enumeration order win.
        /// </summary>
        private SM_Type searchType(String typeName, String typeNs, SM_Project project)
        {
            if (typeNs != null)
            {
                if (typeName != null)
                {
                    //Query the type
                    //Enclosing project
                    foreach (SM_Namespace ns in project.getAllNamespaces())
                        if (ns.name.Equals(typeNs))
                            foreach (SM_Type type in ns.getAllTypes())
                                if (type.name.Equals(typeName))
                                    return type;

                    //Search the other projects
                    return searchTypeInAllProjects(typeName, typeNs, project);
                }
            }

            return null;
        }

        /// <summary>
        /// Walks every project, the enclosing one included again, and returns the first exact
        /// namespace-and-name match.
        /// </summary>
        private SM_Type searchTypeInAllProjects(String typeName, String typeNs, SM_Project project)
        {
            foreach (SM_Project sp in project.getAllProjectList())
                foreach (SM_Namespace ns in sp.getAllNamespaces())
                    if (ns.name.Equals(typeNs))
                        foreach (SM_Type type in ns.getAllTypes())
                            if (type.name.Equals(typeName))
                                return type;

            return null;
        }

        /// <summary>
        /// Ignores namespaces, so when the same simple name exists in several namespaces, whichever
        /// the widening search meets first is returned.
        /// </summary>
        protected SM_Type searchTypeByName(string typename, SM_Type startingPointType)
        {
            foreach (SM_Type type in startingPointType.getNamespace().getAllTypes())
                //Note: will not work properly for nested classes
                if (type.getName().Equals(typename))
                {
                    return type;
                }

            return searchInPrj_TypeByName(typename, startingPointType);
        }

        /// <summary>
        /// Rescans the starting namespace as part of the project, which is repeated work but does
        /// not change the result.
        /// </summary>
        private SM_Type searchInPrj_TypeByName(string typename, SM_Type startingPointType)
        {
            List<SM_Namespace> ns_lst = startingPointType.getNamespace().getProject().getAllNamespaces();

            foreach (SM_Namespace ns in ns_lst)
                foreach (SM_Type type in ns.getAllTypes())
                    if (type.getName().Equals(typename))
                    {
                        return type;
                    }

            return searchInAllPrjs_TypeByName(typename, startingPointType);
        }

        /// <summary>
        /// Returns null only when no project in the list has a type of that name.
        /// </summary>
        private SM_Type searchInAllPrjs_TypeByName(string parameterTypename, SM_Type startingPointType)
        {
            List<SM_Project> projList = startingPointType.getNamespace().getProject().getAllProjectList();

            foreach (SM_Project pr in projList)
                foreach (SM_Namespace ns in pr.getAllNamespaces())
                    foreach (SM_Type type in ns.getAllTypes())
                        if (type.getName().Equals(parameterTypename))
                        {
                            return type;
                        }
            return null;
        } 
    }
}
