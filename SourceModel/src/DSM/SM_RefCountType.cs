/*
 * Pairs a referenced type with a reference count that starts at 1 and a matrix index set later.
 */
namespace SourceModel.DSM
{
    public class SM_RefCountType
    {
        public SM_RefCountType(SM_Type type)
        {
            this.type = type;
            this.refCount = 1;
        }

        public int refCount { get; set; }
        public SM_Type type { get; set; }
        public int refIndex { get; set; }
    }
}
