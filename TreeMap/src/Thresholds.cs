/*
 * Five density limits that setCompositeList copies into the control to choose each leaf's color
 * band.
 */
namespace TreeMap
{
    public enum SmellScope { DESIGN, IMPL, ALL }

    public class Thresholds
    {
        public int Threshold1 { get; set; }

        public int Threshold2 { get; set; }

        public int Threshold4 { get; set; }

        public int Threshold3 { get; set; }

        public int Threshold5 { get; set; }
    }
}
