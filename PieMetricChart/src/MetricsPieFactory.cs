/*
 * Maps a metric enum value to the pie subclass that counts that metric. Every pie it builds shares
 * the one DrawingParams instance and chart control given to the constructor. There are two
 * overloads, chosen by argument type: a MethodMetricType builds a method pie, and a MetricType
 * builds a class pie.
 */
using System.Windows.Controls;
using TelteRex.MetricsNS;

namespace PieMetricChart
{
    class MetricsPieFactory
    {
        private DrawingParams drawParams;
        /// <summary>
        /// Stored as a plain UserControl and cast to the concrete control type in each overload.
        /// </summary>
        private UserControl chartControl;

        public MetricsPieFactory(DrawingParams drawParams, UserControl chartControl)
        {
            this.drawParams = drawParams;
            this.chartControl = chartControl;
        }

        /// <summary>
        /// Supports LOC, CC and PC. Any other value returns null, so callers must check the result.
        /// </summary>
        internal MethodMetricsPie getMetricPie(MethodMetricType type)
        {
            // The cast is explicit, so it throws InvalidCastException if the control is not a
            // PieChartControlMethod. This happens before the switch, so it applies even to values
            // the switch does not handle.
            PieChartControlMethod chartControl = (PieChartControlMethod)this.chartControl;

            switch (type)
            {
                case MethodMetricType.LOC:
                    return new MethodLocPie(this.drawParams, chartControl);

                case MethodMetricType.CC:
                    return new CcPie(this.drawParams, chartControl);

                case MethodMetricType.PC:
                    return new PcPie(this.drawParams, chartControl);
            }

            // Reached only for a method metric value that none of the cases above list.
            return null;
        }

        /// <summary>
        /// Supports the twelve class metric values listed below; any other value returns null.
        /// </summary>
        internal ClassMetricsPie getMetricPie(MetricType type)
        {
            // The cast throws InvalidCastException if the factory was built with a control that is
            // not a PieChartControl.
            PieChartControl chartControl = (PieChartControl)this.chartControl;

            switch (type)
            {
                case MetricType.DIT:
                    return new DitPie(this.drawParams, chartControl);

                case MetricType.FANIN:
                    return new FaninPie(this.drawParams, chartControl);

                case MetricType.FANOUT:
                    return new FanoutPie(this.drawParams, chartControl);

                case MetricType.LCOM:
                    return new LcomPie(this.drawParams, chartControl);

                case MetricType.LOC:
                    return new LocPie(this.drawParams, chartControl);

                case MetricType.NC:
                    return new NcPie(this.drawParams, chartControl);

                case MetricType.NOF:
                    return new NofPie(this.drawParams, chartControl);

                case MetricType.NOM:
                    return new NomPie(this.drawParams, chartControl);

                case MetricType.NOP:
                    return new NopPie(this.drawParams, chartControl);

                case MetricType.NOPF:
                    return new NopfPie(this.drawParams, chartControl);

                case MetricType.NOPM:
                    return new NopmPie(this.drawParams, chartControl);

                case MetricType.WMC:
                    return new WmcPie(this.drawParams, chartControl);
            }

            // Reached only for a class metric value that none of the cases above list.
            return null;
        }
    }
}
