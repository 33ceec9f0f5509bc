/*
 * String constants for export: key names for design smells, class metrics, method metrics and
 * implementation smells, plus the prompt text for choosing an export folder.
 */
namespace TelteRex.Export
{
    public class ExportConstants
    {
        #region Export Strings

        /// <summary>
        /// Each group has a plural container name and a singular item name, as with ClassMetrics
        /// and ClassMetric.
        /// </summary>
        public const string TAG_SMELLSMETRICS = "SmellsAndMetrics";
        public const string TAG_DESIGNSMELLS = "DesignSmells";
        public const string TAG_DETECTEDBY = "DetectedBy";
        public const string APP_NAME = "Wellarex"; 
        public const string TAG_DESIGNSMELL = "DesignSmell";
        public const string TAG_NAME = "Name";
        public const string TAG_DESCRIPTION = "Description";
        public const string TAG_ENTITY = "Entity";
        public const string TAG_NAMESPACE = "Namespace";
        public const string TAG_CLASS = "Class";
        public const string TAG_KEY = "Key";
        public const string TAG_FILE = "File";
        public const string TAG_CLASSMETRICS = "ClassMetrics";
        public const string TAG_CLASSMETRIC = "ClassMetric";
        /// <summary>
        /// One key per class metric, matching the abbreviations in AppConstants.ClassMetricName and
        /// the ClassMetricsItem properties.
        /// </summary>
        public const string TAG_DIT = "DIT";
        public const string TAG_FANIN = "FANIN";
        public const string TAG_FANOUT = "FANOUT";
        public const string TAG_LCOM = "LCOM";
        public const string TAG_LOC = "LOC";
        public const string TAG_NC = "NC";
        public const string TAG_NOF = "NOF";
        public const string TAG_NOM = "NOM";
        public const string TAG_NOP = "NOP";
        public const string TAG_NOPF = "NOPF";
        public const string TAG_NOPM = "NOPM";
        public const string TAG_WMC = "WMC";
        public const string TAG_METHODMETRICS = "MethodMetrics";
        public const string TAG_METHODMETRIC = "MethodMetric";
        /// <summary>
        /// CC and PC are the method-only metric keys; method LOC has no separate key in this class.
        /// </summary>
        public const string TAG_CC = "CC";
        public const string TAG_PC = "PC";
        public const string TAG_IMPLSMELLS = "ImplementationSmells";
        public const string TAG_IMPLSMELL = "ImplementationSmell";
        public const string TAG_METHOD = "Method";

        public const string EXPORT_FOLDER_SELECTION_DESCRIPTION = "Select a folder where you would like to export the analyzed information in the selected format.";
        #endregion

    }
}
