/*
 * Records one project referred to from another, with its matrix index and a reference count that
 * starts at 1.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel.DSM
{
    public class SM_RefCountPrj
    {
        public SM_Project referredPrj;
        public SM_RefCountPrj()
        {
            refCount = 1;
        }

        public int refIndex { get; set; }
        public int refCount { get; set; }
    }
}
