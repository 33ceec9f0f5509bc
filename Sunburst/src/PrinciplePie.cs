/*
 * Builds one slice of the first ring, for a design principle or an implementation smell, and owns
 * its child smell slices. addSmell counts an item and routes it to a child SmellPie keyed by smell
 * name or namespace, creating the child the first time that key appears. prepare then turns counts
 * into angles from the top down. getDonutPieList turns the prepared tree into DonutPie shapes in
 * smellsList order. prepare must run before getDonutPieList, because the shapes copy startAngle
 * and endAngle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Sunburst
{
    class PrinciplePie : IPie
    {
        public UserControl control { get; set; }
        /// <summary>
        /// Children are kept in first-seen order, and this order fixes the order of their angle
        /// spans inside this slice.
        /// </summary>
        List<SmellPie> smellsList;
        DrawingParams drawParams;

        /// <summary>
        /// The pie type is worked out from text, so text must be set before getPieType runs. Ring
        /// level 1 puts this slice on the first ring outside the centre.
        /// </summary>
        public PrinciplePie(string text, DrawingParams drawParams, UserControl control)
        {
            this.text = text;
            this.count = 0;
            this.smellsList = new List<SmellPie>();
            this.ringLevel = 1;
            this.pieType = getPieType();
            this.drawParams = drawParams;
            parentObj = null;
            this.control = control;
        }
        internal override void addSmell(SmellItem item)
        {
            // Counted even when the item goes to an existing child, so count tracks the sum of
            // child counts that prepare divides by.
            count += 1;
            SmellPie pie = getPie(item);
            if (pie == null)
            {
                // Design smell pies group items by smell name and the others by namespace. getPie
                // must use the same key so that later items find this child.
                if(isDesignSmellPieType(pieType))
                    pie = new SmellPie(item.smellName, pieType, drawParams, this);
                else
                    pie = new SmellPie(item.namespaceName, pieType, drawParams, this);
                smellsList.Add(pie);
            }
            pie.addSmell(item);
        }

        /// <summary>
        /// The four principle names match by substring, so "Abstraction Smells" gives ABS, while
        /// implementation smell names must match exactly. Any other text falls back to HIE.
        /// </summary>
        private PieType getPieType()
        {
            if (text.Contains("Abstraction"))
                return PieType.ABS;
            if (text.Contains("Encapsulation"))
                return PieType.ENC;
            if (text.Contains("Modularization"))
                return PieType.MOD;
            if (text.Contains("Hierarchy"))
                return PieType.HIE;
            if (text.Equals("Long Method"))
                return PieType.LM;
            if (text.Equals("Long Statement"))
                return PieType.LS;
            if (text.Equals("Magic Number"))
                return PieType.MN;
            if (text.Equals("Complex Method"))
                return PieType.CM;
            if (text.Equals("Complex Conditional"))
                return PieType.CC;
            if (text.Equals("Duplicate Code"))
                return PieType.DC;
            if (text.Equals("Long Parameter List"))
                return PieType.LPL;
            if (text.Equals("Virtual Method Call from Constructor"))
                return PieType.VMC;
            if (text.Equals("Missing Default"))
                return PieType.MD;
            if (text.Equals("Long Identifier"))
                return PieType.LI;
            if (text.Equals("Empty Catch Block"))
                return PieType.ECB;
            
            return PieType.HIE;
         }

        /// <summary>
        /// Searches the children in order with the same key that addSmell used to create them. Null
        /// means no child exists yet.
        /// </summary>
        private SmellPie getPie(SmellItem item)
        {
            if (isDesignSmellPieType(pieType))
            {

                foreach (SmellPie pie in smellsList)
                {
                    if (pie.text.Equals(item.smellName))
                        return pie;
                }
            }
            else
            {
                foreach (SmellPie pie in smellsList)
                {
                    if (pie.text.Equals(item.namespaceName))
                        return pie;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the running angle from the previous principle pie and returns this slice's end
        /// angle, which becomes the start of the next one.
        /// </summary>
        internal double prepare(int totalCount, double startAngle)
        {
            this.startAngle = startAngle;

            // With no smells anywhere, endAngle becomes 0 and 0 is returned, so every slice
            // collapses and the children are not prepared.
            if (totalCount == 0)
            {
                endAngle = 0;
                return 0;
            }

            // The slice's share of the full circle follows its count: count 3 of 12, starting at
            // 90, ends at 180.
            endAngle = startAngle + (count * 360.0) / totalCount;
            int subCount = getSubCount();
            double a = startAngle;
            double b = a;
            foreach (SmellPie pie in smellsList)
            {
                // Each child gets its share of this slice's span. Children with counts 2 and 1
                // over 90 to 180 get 90 to 150 and 150 to 180. If count is 0 the list is empty, so
                // the loop never divides by a zero subCount.
                b = a + ((pie.count * (endAngle - startAngle)) / subCount);
                pie.prepare(a, b);
                a = b;
            }

            return endAngle;
        }

        private int getSubCount()
        {
            int sum = 0;
            foreach (SmellPie pie in smellsList)
            {
                sum += pie.count;
            }
            return sum;
        }

        /// <summary>
        /// Appends this slice and then its descendants to the shared list and returns it. A slice
        /// with count 0 adds nothing, not even its children.
        /// </summary>
        internal List<DonutPie> getDonutPieList(List<DonutPie> donutPieList)
        {
            /* Draw the donut for the pie for abstraction, encapsulation, modularization and hierarchy */
            if (count == 0) return donutPieList;
            DonutPie donutPie = new DonutPie(this);
            donutPie.CentreX = drawParams.CenterX;
            donutPie.CentreY = drawParams.CenterY;
            // The radius grows by one donut width per ring level, so at the small size it is 70 +
            // 20 × 1 = 90.
            donutPie.Radius = drawParams.Radius + (drawParams.DonutWidth * ringLevel);
            donutPie.RingLevel = ringLevel;
            donutPie.DonutWidth = drawParams.DonutWidth;

            donutPie.StartAngle = startAngle;
            donutPie.EndAngle = endAngle;
            donutPie.HighlightFill = getHighlightFill();
            donutPie.Fill = getBrush();
            donutPieList.Add(donutPie);

            foreach (SmellPie pie in smellsList)
            {
                donutPieList = pie.getDonutPieList(donutPieList);
            }

            return donutPieList;
        }

    }
}
