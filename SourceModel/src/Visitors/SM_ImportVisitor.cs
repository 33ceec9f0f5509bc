/*
 * Collects the namespace text of each using declaration reached in a depth-first walk, in visiting
 * order. The list is never cleared and is returned by reference.
 */
using ICSharpCode.NRefactory.CSharp;
using System;
using System.Collections.Generic;

namespace SourceModel.Visitors
{
    class SM_ImportVisitor : DepthFirstAstVisitor
    {
        private List<string> importedNamespaceList = new List<string>();

        public override void VisitUsingDeclaration(UsingDeclaration usingDeclaration)
        {
            String namespaceStr = usingDeclaration.Namespace;
            importedNamespaceList.Add(namespaceStr);
            // Continues the walk into this node's children.
            base.VisitUsingDeclaration(usingDeclaration);
        }

        internal List<string> getImportedNamespaceList()
        {
            return importedNamespaceList;
        }
    }
}
