/*
 * Records one namespace referred to from another, with its matrix index and a reference count that
 * starts at 1.
 */
using ICSharpCode.NRefactory.CSharp;

namespace SourceModel.DSM
{
    public class SM_RefCountNs
    {
        public SM_Namespace referredNs;
        public SM_RefCountNs()
        {
            refCount = 1;
        }

        public int refIndex { get; set; }
        public int refCount { get; set; }
    }
}
