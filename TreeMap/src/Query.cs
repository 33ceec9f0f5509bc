/*
 * Hover message for queryDelegate: SET when a leaf is entered, RESET when it is left.
 */
namespace TreeMap
{
    public enum QueryType { RESET, SET }

    public class Query
    {

        public string LeafName { get; set; }
        public double PropertyTotal { get; set; }
        public string ParentName { get; set; }
        public QueryType QueryType { get; set; }
        
    }
}
