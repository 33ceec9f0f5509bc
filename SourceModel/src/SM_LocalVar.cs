/*
 * Models one local variable of a method, resolving its type eagerly in the constructor. The two
 * getters only return what the constructor stored, so they do no work of their own.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel
{
    public class SM_LocalVar : SM_SourceCodeArtifact
    {
        private VariableInitializer varInitializer;
        private SM_Method parentMethod;
        private SM_Type varType;
        private PrimitiveType primitiveType;
        /// <summary>
        /// Defaults to true and stays so when no named type resolves.
        /// </summary>
        private bool isPrimitiveType = true;

        public SM_LocalVar(VariableInitializer varInitializer, SM_Method method)
        {
            this.varInitializer = varInitializer;
            this.name = varInitializer.Name;
            this.parentMethod = method;

            // Any other parent skips resolution, leaving varType null and the variable reported as
            // primitive.
            if (varInitializer.Parent is VariableDeclarationStatement)
            {
                VariableDeclarationStatement varRefStat = (VariableDeclarationStatement)varInitializer.Parent;
                // The first named type that resolves to a model type ends the scan; otherwise the
                // last primitive seen is recorded.
                foreach (var node in varRefStat.Descendants)
                {
                    if (node is SimpleType || node is MemberType)
                    {
                        // The method's class, its source file and its project must already be
                        // reachable, since resolution needs all three.
                        varType = resolveType(parentMethod.getClass().getSourceFile(), parentMethod.getClass().getNamespace().getProject(), node);
                        if (varType != null)
                        {
                            isPrimitiveType = false;
                            break;
                        }
                    }

                    if (node is PrimitiveType)
                    {
                        PrimitiveType primType = (PrimitiveType)node;
                        isPrimitiveType = true;
                        primitiveType = primType;
                    }
                }
            }
        }

        internal bool isVarTypePrimitive()
        {
            return isPrimitiveType;
        }

        internal SM_Type getVarType()
        {
            return varType;
        }
    }
}
