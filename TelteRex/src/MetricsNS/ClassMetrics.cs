/*
 * Computes one ClassMetricsItem for every type in every namespace of the project and keeps the
 * items in a list.
 */
using System.Collections.Generic;
using SourceModel;

namespace TelteRex.MetricsNS
{
    class ClassMetrics : AbMetrics
    {
        SM_Project project;
        List<ClassMetricsItem> classMetricsList;

        public ClassMetrics(SM_Project project)
        {
            this.classMetricsList = new List<ClassMetricsItem>();
            this.project = project;
        }

        /// <summary>
        /// Adds to the existing list without clearing it, so calling compute twice without clearAll
        /// lists every type twice.
        /// </summary>
        public override void compute()
        {
            foreach (SM_Namespace smNamespace in project.getAllNamespaces())
            {
                foreach (SM_Type type in smNamespace.getAllTypes())
                {
                    ClassMetricsItem metricsItem = new ClassMetricsItem(type);
                    metricsItem.compute();
                    this.classMetricsList.Add(metricsItem);
                }
            }
        }

        public override List<ClassMetricsItem> getClassMetricsList()
        {
            // Returns the internal list itself, so clearAll also empties lists callers already
            // hold.
            return classMetricsList;
        }

        internal override void clearAll()
        {
            this.classMetricsList.Clear();
        }
    }
}
