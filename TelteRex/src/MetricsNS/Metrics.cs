/*
 * Runs class-level and then method-level metric computation over one project and exposes both
 * result lists. compute builds fresh ClassMetrics and MethodMetrics objects on every call. The
 * getters and clearAll dereference those fields, so compute has to run first.
 */
using System;
using TelteRex.Preferences;
using SourceModel;
using WellarexCodeCloneDetector;
using System.Collections.Generic;

namespace TelteRex.MetricsNS
{
    public class Metrics
    {
        private SM_Project project;
        private AbMetrics classMetrics;
        private AbMetrics methodMetrics;
        
        public Metrics(SM_Project project)
        {
            this.project = project;
        }

        internal void compute()
        {
            classMetrics = new ClassMetrics(this.project);
            classMetrics.compute();

            methodMetrics = new MethodMetrics(project);
            methodMetrics.compute();
        }

        internal List<ClassMetricsItem> getClassMetricsList()
        {
            return classMetrics.getClassMetricsList();
        }

        internal List<MethodMetricsItem> getMethodMetricsList()
        {
            return methodMetrics.getMethodMetricsList();
        }

        /// <summary>
        /// Empties both lists but keeps the objects, so the getters return empty lists until
        /// compute runs again.
        /// </summary>
        internal void clearAll()
        {
            this.methodMetrics.clearAll();
            this.classMetrics.clearAll();
        }
    }

    public class MetricViolation
    {
        /// <summary>
        /// Pairs a metric name with the integer value it reached.
        /// </summary>
        public MetricViolation(String metricName, int metricValue)
        {
            this.metricName = metricName;
            this.metricValue = metricValue;
        }

        public string metricName { get; set; }
        public int metricValue { get; set; }
    }
}
