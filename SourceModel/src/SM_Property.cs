/*
 * Wraps a property declaration and takes its name as the artifact name.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel
{
    public class SM_Property : SM_SourceCodeArtifact
    {
        private PropertyDeclaration propertyDeclaration;
        public SM_Property(PropertyDeclaration propertyDeclaration)
        {
            this.propertyDeclaration = propertyDeclaration;
            name = propertyDeclaration.Name;
        }
    }
}
