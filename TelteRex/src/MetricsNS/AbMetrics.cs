/*
 * Base for metric calculators: subclasses must implement compute, and unless overridden the list
 * getters return null and clearAll does nothing.
 */
using System.Collections.Generic;

namespace TelteRex.MetricsNS
{
    abstract class AbMetrics
    {
        public abstract void compute();

        public virtual List<ClassMetricsItem> getClassMetricsList()
        {
            return null;
        }

        public virtual List<MethodMetricsItem> getMethodMetricsList()
        {
            return null;
        }

        internal virtual void clearAll()
        {
        }
    }
}
