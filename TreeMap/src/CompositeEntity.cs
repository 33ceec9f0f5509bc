/*
 * Groups leaf entities under one name, sums their three counts, and holds the rectangle
 * TreeMapControl computes for the group. setLeafList must run for the sums to match the list;
 * processLeaves then sorts the leaves and fits them inside that rectangle.
 */
using System.Collections.Generic;
using System.Linq;

namespace TreeMap
{
    public class CompositeEntity
    {
        List<LeafEntity> leafList;

        public CompositeEntity() {
            leafList = new List<LeafEntity>();
        }

        /// <summary>
        /// The totals restart at zero and add every leaf's counts, so later changes to the list or
        /// to a leaf leave them stale.
        /// </summary>
        public void setLeafList(List<LeafEntity> list) {
            this.leafList = list;
            TotalPropertyOneCount = 0;
            TotalPropertyTwoCount = 0;
            TotalPropertyThreeCount = 0;
            foreach (LeafEntity entity in list) {
                TotalPropertyOneCount = TotalPropertyOneCount + entity.PropertyOneCount;
                TotalPropertyTwoCount = TotalPropertyTwoCount + entity.PropertyTwoCount;
                TotalPropertyThreeCount = TotalPropertyThreeCount + entity.PropertyThreeCount;
            }

        }

        public int TotalPropertyOneCount { get; set; }
        public int TotalPropertyThreeCount { get; set; }
        public int TotalPropertyTwoCount { get; set; }

 

        
        public double Width { get; set; }
        public double Height { get; set; }
        public double X { get; set; }
        public double Y { get; set; }


        public List<LeafEntity> getLeafList() {
            return this.leafList;
        }

        internal void sortLeafList()
        {
            // ToList builds a new list, so the list given to setLeafList keeps its own order.
            this.leafList = leafList.OrderByDescending(o => o.PropertyThreeCount).ToList();

        }

        public string Name { get; set; }
    }

}
