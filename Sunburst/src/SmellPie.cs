/*
 * Builds the second ring of the sunburst: one slice per smell, or per namespace for implementation
 * smells, under a PrinciplePie. It counts items and passes each one to a child NamespacePie keyed
 * by namespace or class name. It receives its angle span from the parent's prepare and splits that
 * span among its children by count. It then emits its own DonutPie, followed by the children's
 * shapes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Sunburst
{
    class SmellPie : IPie
    {
        List<NamespacePie> namespaceList;
        DrawingParams drawParams;

        /// <summary>
        /// Ring level 2 places this slice just outside the principle ring. The parent is kept as
        /// parentObj.
        /// </summary>
        public SmellPie(string text, PieType pieType, DrawingParams drawParams, PrinciplePie parent)
        {
            this.text = text;
            this.count = 0;
            namespaceList = new List<NamespacePie>();
            this.ringLevel = 2;
            this.pieType = pieType;
            this.drawParams = drawParams;
            this.parentObj = parent;
        }

        internal override void addSmell(SmellItem item)
        {
            // Incremented for every item so that the parent's split, which sums child counts,
            // agrees with what was added.
            count += 1;
            NamespacePie pie = getPie(item);
            if (pie == null)
            {
                // Children are keyed by namespace for design smell types and by class name
                // otherwise. getPie must use the same key, or every item would create a new child.
                if(isDesignSmellPieType(pieType))
                    pie = new NamespacePie(item.namespaceName, pieType, drawParams, this);
                else
                    pie = new NamespacePie(item.className, pieType, drawParams, this);
                namespaceList.Add(pie);
            }
            pie.addSmell(item);
        }
         
        private NamespacePie getPie(SmellItem item)
         {
             if (isDesignSmellPieType(pieType))
             {
                 foreach (NamespacePie pie in namespaceList)
                 {
                     if (pie.text.Equals(item.namespaceName))
                         return pie;
                 }
             }
             else
             {
                 foreach (NamespacePie pie in namespaceList)
                 {
                     if (pie.text.Equals(item.className))
                         return pie;
                 }
             }
             return null;
         }

        /// <summary>
        /// The span comes from the parent instead of being computed here. This must therefore be
        /// called from PrinciplePie.prepare before getDonutPieList.
        /// </summary>
        internal void prepare(double startAngle, double endAngle)
        {
            this.startAngle = startAngle;
            this.endAngle = endAngle;
            /* prepare namespaces relating to this smell */
            int subCount = getSubCount();
            double a = startAngle;
            double b = a;
            foreach (NamespacePie pie in namespaceList)
            {
                // The span is split in proportion to count. Namespaces with counts 1 and 3 over 0
                // to 120 get 0 to 30 and 30 to 120.
                b = a + ((pie.count * (endAngle - startAngle)) / subCount);
                pie.prepare(a, b);
                a = b;
            }
        }

        private int getSubCount()
        {
            int sum = 0;
            foreach (NamespacePie pie in namespaceList)
            {
                sum += pie.count;
            }
            return sum;
        }

        /// <summary>
        /// Unlike the principle level there is no count check, because a SmellPie is only created
        /// when an item arrives.
        /// </summary>
        internal List<DonutPie> getDonutPieList(List<DonutPie> donutPieList)
        {
            /* drawing donuts for smells */
            DonutPie donutPie = new DonutPie(this);
            donutPie.CentreX = drawParams.CenterX;
            donutPie.CentreY = drawParams.CenterY;
            // At the small size this is 70 + 20 × 2 = 110, one donut width beyond the principle
            // ring.
            donutPie.Radius = drawParams.Radius + (drawParams.DonutWidth * ringLevel);
            donutPie.RingLevel = ringLevel;
            donutPie.DonutWidth = drawParams.DonutWidth;

            donutPie.StartAngle = startAngle;

            donutPie.EndAngle = endAngle;
            var brush = getBrush();
            donutPie.Fill = brush;
            donutPie.HighlightFill = getHighlightFill();
            donutPieList.Add(donutPie);

            foreach (NamespacePie pie in namespaceList)
            {
                donutPieList = pie.getDonutPieList(donutPieList);
            }

            return donutPieList;
        }



    }
}
