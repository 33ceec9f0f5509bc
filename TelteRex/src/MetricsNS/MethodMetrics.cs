/*
 * Computes per-method metrics for every method in the project. compute walks namespaces, types and
 * methods and wraps each method in a MethodMetricsItem. The item copies the method's qualified
 * name, line count, cyclomatic complexity and parameter count, and is appended to a list that
 * getMethodMetricsList returns. The list accumulates across compute calls until clearAll empties
 * it.
 */
using System.Collections.Generic;
using SourceModel;

namespace TelteRex.MetricsNS
{
    class MethodMetrics : AbMetrics
    {
        private SM_Project project;
        private List<MethodMetricsItem> methodMetricsList;

        public MethodMetrics(SM_Project project)
        {
            methodMetricsList = new List<MethodMetricsItem>();
            this.project = project;
        }

        public override void compute()
        {
            MethodMetricsItem item;
            foreach (SM_Namespace ns in project.getAllNamespaces())
            {
                foreach (SM_Type type in ns.getAllTypes())
                {                    
                    foreach (SM_Method method in type.getMethodList())
                    {
                        item = new MethodMetricsItem(method);
                        item.compute();
                        methodMetricsList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a snapshot.
        /// </summary>
        public override List<MethodMetricsItem> getMethodMetricsList()
        {
            return methodMetricsList;
        }

        internal override void clearAll()
        {
            methodMetricsList.Clear();
        }
    }

    public class MethodMetricsItem
    {
        private SM_Method method;

        public MethodMetricsItem(SM_Method method)
        {
            this.method = method;
        }

        /// <summary>
        /// The name is qualified with the owning class, so method read in class Parser becomes
        /// Parser:read. The numbers are copied at this moment.
        /// </summary>
        internal void compute()
        {
            this.name = method.getClass().getName() + ":"+ method.getName();
            this.loc = method.getLOC();
            this.cc = method.getCC();
            this.pc = method.getParameterCount();
        }

        public string name { get; set; }
        public int loc { get; set; }
        public int cc { get; set; }
        public int pc { get; set; }
    }
}
