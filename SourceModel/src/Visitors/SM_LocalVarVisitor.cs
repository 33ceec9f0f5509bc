/*
 * Gathers every variable initializer reached in a depth-first walk, in visiting order, whatever
 * its parent node.
 */
using ICSharpCode.NRefactory.CSharp;
using System.Collections.Generic;

namespace SourceModel.Visitors
{
    class SM_LocalVarVisitor : DepthFirstAstVisitor
    {
        private List<VariableInitializer> localVarList = new List<VariableInitializer>();
        
        internal List<VariableInitializer> getLocalVarList()
        {
            return localVarList;
        }

        public override void VisitVariableInitializer(VariableInitializer variableInitializer)
        {
            localVarList.Add(variableInitializer);
            // Visiting children also collects initializers nested inside this initializer's
            // expression.
            base.VisitVariableInitializer(variableInitializer);
        }
    }
}
