using ICSharpCode.NRefactory.CSharp;

namespace SourceModel
{
    /// <summary>
    /// This class stores statement count along with corresponding CatchBlock.
    /// </summary>
    public class SM_CatchBlock
    {
        /// <summary>
        /// Pairs a catch clause with the statement count the caller supplies in p; no check is made
        /// that the count matches the clause.
        /// </summary>
        public SM_CatchBlock(CatchClause catchClause, int p)
        {
            this.CatchClause = catchClause;
            this.StatementCount = p;
        }
        public CatchClause CatchClause { get; set; }
        public int StatementCount { get; set; }
    }
}
