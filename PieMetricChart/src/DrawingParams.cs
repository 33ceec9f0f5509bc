/*
 * Centre and radius, in whole units, that every slice of a pie is drawn with.
 */
namespace PieMetricChart
{
    class DrawingParams
    {
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int Radius { get; set; }
    }
}
