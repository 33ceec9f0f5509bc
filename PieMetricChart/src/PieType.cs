/*
 * Colour bands a pie slice stands for, from lowest values to highest.
 */
namespace PieMetricChart
{
    public enum PieType
    {
        GREEN,
        YELLOW,
        ORANGE,
        RED
    }
}
