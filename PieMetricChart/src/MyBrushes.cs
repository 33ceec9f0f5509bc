/*
 * Supplies the fill and highlight brushes for the four pie slices. Every getter delegates to
 * getBrush, which builds a new two-stop diagonal gradient on each call, so no brush instance is
 * shared between slices. The four highlight getters pass identical arguments, so a highlighted
 * slice looks the same whichever bucket it belongs to.
 */
using System.Windows.Media;
using System.Windows;

namespace PieMetricChart
{
    class MyBrushes
    {
        /// <summary>
        /// Arguments are alpha, then the red, green and blue bytes of the start colour, then those
        /// of the end colour.
        /// </summary>
        internal static System.Windows.Media.LinearGradientBrush getGreenBrush()
        {
            return getBrush(255, 0, 255, 128, 0, 128, 64);
        }

        /// <summary>
        /// Both stops use the same alpha, so the whole gradient has one uniform opacity.
        /// </summary>
        private static LinearGradientBrush getBrush(byte alpha, byte r1, byte g1, byte b1, byte r2, byte g2, byte b2)
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            // The start point (0,0) and end point (1,1) are relative to the filled shape's bounds,
            // so the gradient runs corner to corner across each slice whatever its size.
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = new Point(1, 1);
            GradientStop brushStop1 = new GradientStop();
            brushStop1.Color = Color.FromArgb(alpha, r1, g1, b1);
            // The first colour sits at the start point and the second at the end point, with a
            // blend between them.
            brushStop1.Offset = 0.0;
            GradientStop brushStop2 = new GradientStop();
            brushStop2.Color = Color.FromArgb(alpha, r2, g2, b2);
            brushStop2.Offset = 1.0;
            brush.GradientStops.Add(brushStop1);
            brush.GradientStops.Add(brushStop2);
            return brush;
        }

        internal static System.Windows.Media.LinearGradientBrush getYellowBrush()
        {
            return getBrush(255, 200, 200, 0, 255, 255, 128);
        }

        internal static LinearGradientBrush getOrangeBrush()
        {
            return getBrush(255, 248, 182, 7, 255, 128, 64);
        }

        internal static System.Windows.Media.LinearGradientBrush getRedBrush()
        {
            return getBrush(255, 255, 0, 0, 255, 128, 128);
        }

        /// <summary>
        /// This argument list is repeated in all three highlight getters below, so changing the
        /// highlight for one bucket means changing only that getter's arguments.
        /// </summary>
        internal static System.Windows.Media.LinearGradientBrush getGreenHighlightBrush()
        {
            return getBrush(255, 64, 159, 255, 128, 128, 255);
        }

        internal static System.Windows.Media.LinearGradientBrush getYellowHighlightBrush()
        {
            return getBrush(255, 64, 159, 255, 128, 128, 255);
        }

        internal static System.Windows.Media.LinearGradientBrush getOrangeHighlightBrush()
        {
            return getBrush(255, 64, 159, 255, 128, 128, 255);
        }

        internal static System.Windows.Media.LinearGradientBrush getRedHighlightBrush()
        {
            return getBrush(255, 64, 159, 255, 128, 128, 255);
        }
    }
}
