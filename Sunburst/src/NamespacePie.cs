/*
 * Models a ring-3 segment under a SmellPie, which owns ring-4 TypePie children. addSmell counts
 * each item and routes it to a child keyed by class or method name. prepare splits this segment's
 * angle range among the children by their counts. getDonutPieList then emits this segment followed
 * by its children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Sunburst
{
    class NamespacePie : IPie
    {
        private List<TypePie> typeList;

        private DrawingParams drawParams;

        public NamespacePie(String text, PieType pieType, DrawingParams drawParams, SmellPie parent)
        {
            this.text = text;
            count = 0;
            typeList = new List<TypePie>();

            ringLevel = 3;

            this.pieType = pieType;
            this.drawParams = drawParams;
            this.parentObj = parent;
        }

        internal override void addSmell(SmellItem item)
        {
            // Each item raises this count and also exactly one child's count, so this count always
            // equals the sum of the children's counts.
            count++;

            TypePie pie = getPie(item);

            if (pie == null)
            {
                // Design-smell principle types (HIE, MOD, ENC, ABS) group by class, and every
                // other type groups by method. getPie applies the same rule, so lookup and
                // creation agree.
                if (isDesignSmellPieType(pieType))
                {
                    pie = new TypePie(item.className, pieType, drawParams, this);
                }
                else
                {
                    pie = new TypePie(item.methodName, pieType, drawParams, this);
                }
                typeList.Add(pie);
            }

            pie.addSmell(item);
        }

        private TypePie getPie(SmellItem item)
        {
            if (isDesignSmellPieType(pieType))
            {
                foreach (TypePie pie in typeList)
                {
                    if (pie.text.Equals(item.className))
                    {
                        return pie;
                    }
                }
            }
            else
            {
                foreach (TypePie pie in typeList)
                {
                    if (pie.text.Equals(item.methodName))
                    {
                        return pie;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each child's slice is proportional to its count. For example, a range of 0 to 90 with
        /// child counts 1 and 2 gives subCount 3, so the slices are 0 to 30 and 30 to 90. With no
        /// children the loop never runs, so subCount 0 is never used as a divisor; every existing
        /// child has a count of at least 1.
        /// </summary>
        internal void prepare(double startAngle, double endAngle)
        {
            this.startAngle = startAngle;
            this.endAngle = endAngle;

            int subCount = getSubCount();

            double subStartAngle = startAngle;
            double subEndAngle = subStartAngle;

            foreach (TypePie pie in typeList)
            {
                subEndAngle = subStartAngle + pie.count * (endAngle - startAngle) / subCount;
                pie.prepare(subStartAngle, subEndAngle);
                subStartAngle = subEndAngle;
            }
        }

        private int getSubCount()
        {
            int c = 0;
            foreach (TypePie pie in typeList)
            {
                c = c + pie.count;
            }
            return c;
        }

        internal List<DonutPie> getDonutPieList(List<DonutPie> donutPieList)
        {
            DonutPie pie = new DonutPie(this);
            pie.CentreX = drawParams.CenterX;
            pie.CentreY = drawParams.CenterY;
            pie.Radius = drawParams.Radius + drawParams.DonutWidth * ringLevel;
            pie.RingLevel = ringLevel;
            pie.DonutWidth = drawParams.DonutWidth;
            pie.StartAngle = startAngle;
            pie.EndAngle = endAngle;
            LinearGradientBrush brush = getBrush();
            pie.Fill = brush;
            pie.HighlightFill = getHighlightFill();

            donutPieList.Add(pie);

            // Children are appended after their parent, so the parent's DonutPie is added to the
            // grid before theirs.
            foreach (TypePie typePie in typeList)
            {
                donutPieList = typePie.getDonutPieList(donutPieList);
            }

            return donutPieList;
        }
    }
}
