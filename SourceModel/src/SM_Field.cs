/*
 * Models one variable declared in a field declaration. The constructor takes the name from the
 * initializer and the accessibility, static, const and readonly flags from the declaration's
 * modifiers. The field's type is resolved lazily on the first call to either type query, and the
 * result is cached behind a shared flag so both queries use one resolution pass.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel
{
    public class SM_Field : SM_SourceCodeArtifact
    {
        FieldDeclaration fieldDeclaration;
        SM_Type fieldType;
        /// <summary>
        /// Starts true, so a field whose type nodes never resolve to a model type still reports
        /// primitive.
        /// </summary>
        bool isPrimitiveType = true;
        PrimitiveType primitiveType;
        SM_Type parentClass;
        bool isFieldTypeGenerated;

        FieldDeclaration fDecl;
        VariableInitializer variableInitializer;
        SM_Type sM_Type;

        /// <summary>
        /// The initializer supplies only the name, so "int a, b;" gives two objects sharing one
        /// declaration.
        /// </summary>
        public SM_Field(FieldDeclaration fieldDeclaration, VariableInitializer variableInitializer, SM_Type parentClass)
        {
            this.fieldDeclaration = fieldDeclaration;
            this.parentClass = parentClass;
            this.name = variableInitializer.Name;

            setAccessibility(fieldDeclaration.Modifiers);
            setStaticModifier(fieldDeclaration.Modifiers);
            setConstModifier(fieldDeclaration.Modifiers);
            setReadOnlyModifier(fieldDeclaration.Modifiers);
        }

        private void getFieldTypeInfo(FieldDeclaration fieldDeclaration)
        {
            // Scans descendants in tree order, and the first named type that resolves to a model
            // type wins and ends the scan. For List<int>, List finds no model type and is passed
            // over, then int sets the primitive flag.
            foreach (var node in fieldDeclaration.Descendants)
            {
                if (node is SimpleType || node is MemberType)
                {
                    fieldType = resolveType(parentClass.getSourceFile(), parentClass.getNamespace().getProject(), node);
                    if (fieldType != null)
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

        internal bool isFieldTypePrimitive()
        {
            // Once set, the flag stops later calls from repeating resolution, even when the first
            // attempt found nothing.
            if (isFieldTypeGenerated)
                return isPrimitiveType;

            getFieldTypeInfo(fieldDeclaration);
            isFieldTypeGenerated = true;
            return isPrimitiveType;
        }

        internal SM_Type getFieldType()
        {
            if (isFieldTypeGenerated)
                return fieldType;
            
            getFieldTypeInfo(fieldDeclaration);
            isFieldTypeGenerated = true;
            return fieldType;
        }
    }
}
