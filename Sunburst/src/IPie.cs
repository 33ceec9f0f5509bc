/*
 * Holds the state shared by every sunburst segment, the outermost segment kind, and the SmellItem
 * record that feeds them. Each segment has a label, a smell count, an angular range, a ring level
 * and a PieType. The subclasses use these in order: addSmell raises counts, prepare assigns
 * angles, and getDonutPieList turns each segment into a DonutPie placed from a DrawingParams. The
 * brush helpers map a PieType to one of four colour families, shaded by ring level.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Sunburst
{
    public abstract class IPie
    {
        /// <summary>
        /// Back-reference to the enclosing segment: a TypePie sets it to its NamespacePie, and a
        /// NamespacePie sets it to its SmellPie.
        /// </summary>
        internal IPie parentObj;

        internal string text { get; set; }
        internal int count { get; set; }
        internal double startAngle { get; set; }
        internal double endAngle { get; set; }
        internal int ringLevel { get; set; }
        internal PieType pieType { get; set; }

        /// <summary>
        /// TypePie and NamespacePie both increment count once per call, so count ends as the number
        /// of items routed to that segment.
        /// </summary>
        internal abstract void addSmell(SmellItem item);

        protected LinearGradientBrush getBrush()
        {
            // Each principle type is grouped with three smell types into one colour family; for
            // example, LM, LS and MN share the abstraction colours. Any type not listed, such as
            // HIE, falls through to the hierarchy brush.
            if (pieType.Equals(PieType.ABS) | pieType.Equals(PieType.LM) | pieType.Equals(PieType.LS) | pieType.Equals(PieType.MN))
            {
                return Brushes.getAbstractionBrush(ringLevel);
            }
            if (pieType.Equals(PieType.ENC) | pieType.Equals(PieType.CM) | pieType.Equals(PieType.CC) | pieType.Equals(PieType.DC))
            {
                return Brushes.getEncapsulationBrush(ringLevel);
            }
            if (pieType.Equals(PieType.MOD) | pieType.Equals(PieType.LPL) | pieType.Equals(PieType.VMC) | pieType.Equals(PieType.MD))
            {
                return Brushes.getModularizationBrush(ringLevel);
            }
            else
            {
                return Brushes.getHierarchyBrush(ringLevel);
            }
        }

        protected LinearGradientBrush getHighlightFill()
        {
            // Any PieType other than ABS, ENC and MOD gets the hierarchy highlight brush.
            if (pieType.Equals(PieType.ABS))
            {
                return Brushes.getAbstractionHighlightBrush(ringLevel);
            }
            if (pieType.Equals(PieType.ENC))
            {
                return Brushes.getEncapsulationHighlightBrush(ringLevel);
            }
            if (pieType.Equals(PieType.MOD))
            {
                return Brushes.getModularizationHighlightBrush(ringLevel);
            }
            else
            {
                return Brushes.getHierarchyHighlightBrush(ringLevel);
            }
        }

        /// <summary>
        /// True only for the four principle types HIE, MOD, ENC and ABS. Callers pass their own
        /// pieType, which this parameter hides.
        /// </summary>
        internal Boolean isDesignSmellPieType(PieType pieType)
        {
            if (pieType.Equals(PieType.HIE) | pieType.Equals(PieType.MOD) | pieType.Equals(PieType.ENC) | pieType.Equals(PieType.ABS))
            {
                return true;
            }
            return false;
        }
    }

    class TypePie : IPie
    {
        DrawingParams drawParams;

        public TypePie(String text, PieType pieType, DrawingParams drawParams, NamespacePie parent)
        {
            this.text = text;
            count = 0;
            // Ring 4 is the outermost ring; getDonutPieList uses it to push the radius out by four
            // donut widths.
            ringLevel = 4;
            this.pieType = pieType;
            this.drawParams = drawParams;
            this.parentObj = parent;
        }

        internal override void addSmell(SmellItem item)
        {
            count++;
        }

        /// <summary>
        /// Stores the slice of the parent's range computed in NamespacePie.prepare; this must run
        /// before getDonutPieList reads the angles.
        /// </summary>
        internal void prepare(double subStartAngle, double subEndAngle)
        {
            this.startAngle = subStartAngle;
            this.endAngle = subEndAngle;
        }

        internal List<DonutPie> getDonutPieList(List<DonutPie> donutPieList)
        {
            DonutPie pie = new DonutPie(this);
            pie.CentreX = drawParams.CenterX;
            pie.CentreY = drawParams.CenterY;
            // With the Small preset (Radius 70, DonutWidth 20), this is 70 + 20 * 4 = 150.
            pie.Radius = drawParams.Radius + drawParams.DonutWidth * ringLevel;
            pie.RingLevel = ringLevel;
            pie.DonutWidth = drawParams.DonutWidth;
            pie.StartAngle = startAngle;
            pie.EndAngle = endAngle;
            LinearGradientBrush brush = getBrush();
            pie.Fill = brush;
            pie.HighlightFill = getHighlightFill();

            donutPieList.Add(pie);
            return donutPieList;
        }
    }

    public class SmellItem
    {
        public String smellName { get; set; }
        public String namespaceName { get; set; }
        public String className { get; set; }
        public String fileName { get; set; }

        public String instances { get; set; }

        public String methodName { get; set; }
    }
}
