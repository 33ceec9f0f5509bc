/*
 * Collects namespace declarations during a depth-first walk. Each one is recorded before its
 * children are visited, so an enclosing namespace comes before the ones nested in it.
 */
using ICSharpCode.NRefactory.CSharp;
using System.Collections.Generic;

namespace SourceModel.Visitors
{
    class SM_NamespaceVisitor : DepthFirstAstVisitor
    {
        List<NamespaceDeclaration> namespaceDeclList = new List<NamespaceDeclaration>();

        public override void VisitNamespaceDeclaration(NamespaceDeclaration namespaceDeclaration)
        {
            namespaceDeclList.Add(namespaceDeclaration);
            base.VisitNamespaceDeclaration(namespaceDeclaration);
        }

        internal List<NamespaceDeclaration> getNamespaceList()
        {
            return namespaceDeclList;
        }
    }
}
