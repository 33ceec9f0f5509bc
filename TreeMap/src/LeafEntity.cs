/*
 * Holds one leaf's counts, its own name and its parent's, and the rectangle processLeaves
 * computes; the control reads the counts to pick its fill and hover values.
 */
namespace TreeMap
{
    public class LeafEntity
    {
       
        public int PropertyOneCount { get; set; }
        public int PropertyTwoCount { get; set; }
        public int TotalCount { get; set; }
        public int PropertyThreeCount { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string Name { get; set; }

        public string ParentName { get; set; }
    }

   
}
