/*
 * Models one method parameter and works out its type by walking the declaration's syntax nodes.
 * The first simple or member type that resolveType maps to a model type wins and stops the walk,
 * while a primitive keyword marks the parameter as primitive.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel
{
    public class SM_Parameter : SM_SourceCodeArtifact
    {
        private ParameterDeclaration parameterDec;
        private SM_Method parentMethod;
        private SM_Type parameterType;
        private bool isPrimitiveType;
        private PrimitiveType primitiveType;

        public SM_Parameter(ParameterDeclaration pDec, SM_Method sM_Method)
        {
            parameterDec = pDec;
            parentMethod = sM_Method;
            name = pDec.Name;

            // A type that resolves after a keyword clears the primitive flag. If nothing resolves
            // and no keyword appears, parameterType stays null and the flag stays false.
            foreach (AstNode node in parameterDec.Descendants)
            {
                if (node is SimpleType || node is MemberType)
                {
                    parameterType = resolveType(parentMethod.getClass().getSourceFile(), parentMethod.getClass().getNamespace().getProject(), node);
                    if (parameterType != null)
                    {
                        isPrimitiveType = false;
                        break;
                    }

                }

                if (node is PrimitiveType)
                {
                    PrimitiveType pType = (PrimitiveType)node;
                    isPrimitiveType = true;
                    primitiveType = pType;
                }
            }
        }
        internal bool isParameterTypePrimitive()
        {
            return isPrimitiveType;
        }

        internal SM_Type getParameterType()
        {
            return parameterType;
        }

        internal PrimitiveType getPrimitiveType()
        {
            return primitiveType;
        }
    }
}
