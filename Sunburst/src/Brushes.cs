/*
 * Builds diagonal two-colour gradient brushes for four categories and their highlighted states,
 * with opacity set by ring level. Each public getter first turns the level into an alpha byte
 * through getAlpha. It then hands that alpha and two fixed RGB colours to getBrush, which creates
 * a new brush on every call.
 */
using System.Windows;
using System.Windows.Media;

namespace Sunburst
{
    class Brushes
    {
        internal static LinearGradientBrush getAbstractionBrush(int level)
        {
            byte alpha = getAlpha(level);
            return getBrush(alpha, 86, 135, 209, 39, 81, 143);
        }

        /// <summary>
        /// Ring levels 1 to 4 get falling opacity (255, 200, 175, 150), so outer rings look
        /// lighter. Any other level, including 0 or a negative value, is fully opaque; level 3, for
        /// example, gives alpha 175, about 69 percent.
        /// </summary>
        private static byte getAlpha(int level)
        {
            switch (level)
            {
                case 1: return 255; 
                case 2: return 200;
                case 3: return 175;
                case 4: return 150;
                default: return 255;
            }
        }

        /// <summary>
        /// Both stops share one alpha, so only the hue changes across the brush. It runs from the
        /// first RGB triple at the top-left corner (offset 0) to the second at the bottom-right
        /// (offset 1), as the points lie in the brush's default relative 0-to-1 box.
        /// </summary>
        private static LinearGradientBrush getBrush(byte alpha,byte r1, byte g1, byte b1,byte r2, byte g2, byte b2)
        {
            LinearGradientBrush abstractionBrush = new LinearGradientBrush();
            abstractionBrush.StartPoint = new Point(0, 0);
            abstractionBrush.EndPoint = new Point(1, 1);

            GradientStop startGradStop = new GradientStop();
            startGradStop.Color = Color.FromArgb(alpha, r1, g1, b1);
            startGradStop.Offset = 0.0;

            GradientStop endGradStop = new GradientStop();
            endGradStop.Color = Color.FromArgb(alpha, r2, g2, b2);
            endGradStop.Offset = 1.0;

            abstractionBrush.GradientStops.Add(startGradStop);
            abstractionBrush.GradientStops.Add(endGradStop);

            return abstractionBrush;
        }

        internal static LinearGradientBrush getEncapsulationBrush(int level)
        {
            byte alpha = getAlpha(level);
            return getBrush(alpha, 206, 149, 85, 175, 116, 50);
        }

        internal static LinearGradientBrush getModularizationBrush(int level)
        {
            byte alpha = getAlpha(level);
            return getBrush(alpha, 152, 125, 215, 126, 55, 185);
        }

        internal static LinearGradientBrush getHierarchyBrush(int level)
        {
            byte alpha = getAlpha(level);
            return getBrush(alpha, 108, 166, 174, 68, 118, 125);
        }

        /// <summary>
        /// The four highlight getters pass the same two colours, so highlighted segments differ
        /// across categories only by their ring-level alpha.
        /// </summary>
        internal static LinearGradientBrush getAbstractionHighlightBrush(int ringLevel)
        {
            byte alpha = getAlpha(ringLevel);
            return getBrush(alpha, 249, 231, 6, 255, 187, 119);
        }

        internal static LinearGradientBrush getEncapsulationHighlightBrush(int ringLevel)
        {
            byte alpha = getAlpha(ringLevel);
            return getBrush(alpha, 249, 231, 6, 255, 187, 119);
        }

        internal static LinearGradientBrush getModularizationHighlightBrush(int ringLevel)
        {
            byte alpha = getAlpha(ringLevel);
            return getBrush(alpha, 249, 231, 6, 255, 187, 119);
        }

        internal static LinearGradientBrush getHierarchyHighlightBrush(int ringLevel)
        {
            byte alpha = getAlpha(ringLevel);
            return getBrush(alpha, 249, 231, 6, 255, 187, 119);
        }
    }
}
