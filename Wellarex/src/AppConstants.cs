/*
 * Holds the application's fixed settings and user-facing text: license and trial limits, update
 * and thank-you addresses, error and prompt messages, DSM size limits, and the names and
 * descriptions of class and method metrics. Messages that embed a numeric limit are static fields
 * built when the class initializes, because C# cannot make a const from a string joined with an
 * int. Two lookup methods turn a metric's integer identifier into the text of its stored
 * threshold. On every call they read the shared MetricThresholds instance and return an empty
 * string for an identifier they do not handle.
 */
using System;
using System.Linq;
using TelteRex.Preferences;

namespace Wellarex
{
    public class AppConstants
    {
        public const bool LICENSE_VALIDATION_ON = true;

        public const string APP_NAME = "Wellarex";

        /// <summary>
        /// The number comes from MAX_TRIAL_LOC when the class initializes, so the text reads
        /// "...lesser than 50000 lines of code..." and follows any change to that constant.
        /// </summary>
        public static string LIMITED_FUNCTIONALITY_TRIAL = "The trial version allows you to analyze projects lesser than " +
            MAX_TRIAL_LOC + " lines of code in size. The selected projects has crossed the threshold, therefore the detailed results are disabled. " +
            "\n\nPlease consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";

        public static string LIMITED_FUNCTIONALITY_TRIAL_VERSION = "This functionality is disabled in the trial version. " +
            "Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";

        /// <summary>
        /// Line-count ceiling for trial analysis. It is a const, so the message above can use it
        /// even though it is declared later.
        /// </summary>
        public const int MAX_TRIAL_LOC = 50000;

        public const string WELLAREX_VERSION_URL = "http://www.tools.example/download/version.xml";

        public const string ERROR_CHOOSE_PROJECT = "Please choose at least one project to analyze.";
        public const string ERROR_CHOOSE_PROJECT_EXPORT = "Please choose at least one project to export.";
                
        public const string ERROR_INVALID_LICENSE = "The application could not find a valid license or the license has expired.";

        public const string ERROR_MAX_TABS = "There are too many tabs open; please close some of them and try again.";
        public const string ERROR_NO_CS_PROJECT = "The selected solution file does not have any C# project. Please select another solution.";

        public const string ERROR_NO_ANALYZED_PROJECT = "Please select a solution file first and analyze the projects, then attempt to export the analyzed information.";
        public const string ERROR_NO_ANALYZED_PROJECT_GEN = "Please analyze the projects first and then exercise this feature.";
        public const string ERROR_NO_FILE_SELECTED = "Please provide a valid file name.";
        public const string ERROR_COULD_NOT_EXPORT = "The application could not export information associated with the following project";
        
        public const string ERROR_SELECT_PROJECT_FIRST = "Please choose a project first to see the dependency structure matrix.";

        /// <summary>
        /// These two are not shown to the user; they hold MSBuild error code names, not message
        /// text.
        /// </summary>
        public const string ERROR_KEYWORD_PROJECT_UPGRADE_NEEDED = "MSBuild.ProjectUpgradeNeeded";
        public const string ERROR_KEYWORD_IMPORTED_PROJECT_NOT_FOUND = "MSBuild.ImportedProjectNotFound";

        public const string ERROR_COULD_NOT_EXPORT_MISSING_EXCEL = "Oops!! Export could not complete. If you are exporting in MS Excel format, please make sure that MS Excel is installed" +
            " on this machine and try again.";
        public const string ERROR_INVALID_PARAMS = "Please enter the required inputs.";
        public const string ERROR_FILE_READ = "Could not read from the provided file.";
        public const string ERROR_BATCHFILE_READ = "Argument error in the provided batch file. Please check the contents of the batch file.";

        public const string ERROR_INVALID_SOLUTION = "Argument error!! Please provide a correct solution path.";
        public const string ERROR_INVALID_VERSION = "Argument error!! Please provide a correct version specifier.";
        public static string ERROR_DUPLICATE_SOLUTION = "Argument error!! Please provide a unique solution path and version specifier.";

        public const string ERROR_COULD_NOT_SAVE_USER_SETTINGS = "The application could not save the specified user settings.";

        public const string USER_CONFIRMATION = "Do you want to cancel the analysis?";
        public const int APP_VERSION = 1;
        public const int MAX_TABS = 15;

        /// <summary>
        /// Together with MIN_SOLUTIONS_TA this bounds a trend analysis to between 2 and 10
        /// solutions inclusive, as worded in ERROR_INVALID_SOLUTION_COUNT.
        /// </summary>
        public const int MAX_SOLUTIONS_TA = 10;
        public const int MIN_SOLUTIONS_TA = 2;

        public static string ERROR_INVALID_SOLUTION_COUNT = "Please select minimum " + AppConstants.MIN_SOLUTIONS_TA + " solutions and maximum " + AppConstants.MAX_SOLUTIONS_TA + " solutions for the trend analysis.";

        public const string DSM_Definition = "The Dependency Structure Matrix (DSM) is a compact and visual representation of dependencies" +
        " (with corresponding strength) among software system entities (such as Type, Namespace, or Project) in the form of a square matrix.";

        /// <summary>
        /// Both limits of 500 are built into the DSM warning texts below, so changing a limit also
        /// changes the number the user reads.
        /// </summary>
        public const int MAX_DSM_TYPES_THRESHOLD = 500;
        public const int MAX_DSM_NS_THRESHOLD = 500;

        public static string MSG_TOO_MANY_TYPES_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_TYPES_THRESHOLD +
            " types. Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). " +
            "Instead, please try project specific dependencies by selecting a project in \"Scope\".";
        public static string MSG_TOO_MANY_NS_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_NS_THRESHOLD +
            " namespaces. Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). " +
            "Instead, please try project specific dependencies by selecting a project in \"Scope\".";

        #region Trial
        public const int TRIAL_VALIDITY_DAYS = 15;
        public const int WORKINGTRIAL_VALIDITY_DAYS = 7;
        #endregion

        #region batch file
        /// <summary>
        /// Describes the expected batch line shape "version;solution path", for example
        /// "v1;path\to\App.sln", with exactly two parts per line.
        /// </summary>
        public static string ERROR_BAD_FILE_FORMAT = "Please provide the input file in an appropriate format. Each line must " +
            "have exactly two elements - version and solution path (separated by semi-colon).";
        public static string INFO_BATCH_INPUT = "Please provide path of a text file containing batch input. " + "\n" +
            "Each line of the file should contain a version string (not more than 5 characters) and path of the " +
            "corresponding solution file separated by semi-colon.";
        #endregion

        #region Hotspot

        public const string HotspotDescription = "Hotspot analysis presents the detected smells organized by classes. " +
            "The analysis highlights the classes that you may consider for refactoring first. " +
            "\n\nThe assigned \"Hotspot score\" to each class is the sum of all the detected design smells.";

        #endregion

        #region ThankYou
        public const string THANKYOU_URL = "http://www.tools.example/thank-you/";
        #endregion

        #region  Metrics
        /// <summary>
        /// MethodMetricName and MethodMetricDescription are parallel arrays: index 0 is LOC, 1 is
        /// CC and 2 is PC in both. Adding or reordering an entry in one needs the same change in
        /// the other.
        /// </summary>
        public static string[] MethodMetricName = new string[] {
            "LOC - Lines Of Code",
            "CC - Cyclomatic Complexity",
            "PC - Parameter count" };

        public static string[] MethodMetricDescription = new string[] {
            "Total number of source-code lines in the method.",
            "Cyclomatic Complexity directly measures the number of linearly independent paths through a program's source code.",
            "Total number of parameters in the method." };

        /// <summary>
        /// Parallel to ClassMetricDescription, with twelve entries each. The name and description
        /// at the same index belong together, so both arrays must be edited in step.
        /// </summary>
        public static string[] ClassMetricName = new string[] {
            "NOF - Number Of Fields",
            "NOM - Number Of Methods",
            "NOP - Number Of Properties",
            "NOPF - Number of Public Fields",
            "NOPM - Number of Public Methods",
            "LOC - Lines of Code",
            "WMC - Weighted Methods per Class",
            "NC - Number of Children",
            "DIT - Depth of Inheritance Tree",
            "LCOM - Lack of Cohesion of Methods",
            "FANIN - Fan-in",
            "FANOUT - Fan-out" };

        public static string[] ClassMetricDescription = new string[] {
            "Total number of fields in the class.",
            "Total number of methods in the class.",
            "Total number of properties in the class.",
            "Total number of public fields in the class.",
            "Total number of public methods in the class.",
            "Total number of source-code lines in the class.",
            "The sum of cyclomatic complexities of all the methods belonging to the class.",
            "Total number of children (sub-classes) of the class.",
            "It is the maximum inheritance path from this class to the root class.",
            "It measures the cohesion of the class; it is the correlation between the methods and the instance variables of the class shown between [0, 1] (-1 shows LCOM of the type undecidable).",
            "Total number of classes that reference the class (in-coming dependencies).",
            "Total number of classes referenced by the class (out-going dependencies)" };

        /// <summary>
        /// Fetches the stored threshold object on each call and maps the identifier, compared as
        /// the int value of a ClassMetricsTable member, to the matching threshold field's text. The
        /// CLOC member corresponds to the "LOC - Lines of Code" entry.
        /// </summary>
        internal static string getClassMetricThreshold(int metricIdentifier){
            MetricThresholds mt = MetricThresholds.getInstance();
            MetricThresholdDTO storedThreshold = mt.getStoredMetricThresholdObject();

            switch (metricIdentifier)
            {
                case (int)ClassMetricsTable.NOF:
                    return storedThreshold.NOF.ToString();
                    
                case (int)ClassMetricsTable.NOM:
                    return storedThreshold.NOM.ToString();
                    
                case (int)ClassMetricsTable.NOP:
                    return storedThreshold.NOP.ToString();
                    
                case (int)ClassMetricsTable.NOPF:
                    return storedThreshold.NOPF.ToString();

                case (int)ClassMetricsTable.NOPM:
                    return storedThreshold.NOPM.ToString();

                case (int)ClassMetricsTable.CLOC:
                    return storedThreshold.CLOC.ToString();

                case (int)ClassMetricsTable.WMC:
                    return storedThreshold.WMC.ToString();

                case (int)ClassMetricsTable.NC:
                    return storedThreshold.NC.ToString();

                case (int)ClassMetricsTable.DIT:
                    return storedThreshold.DIT.ToString();

                case (int)ClassMetricsTable.LCOM:
                    // LCOM is the only threshold that is rounded. A float such as 0.6666667 goes
                    // through decimal, becomes 0.67 and prints as "0.67". Math.Round on decimal
                    // rounds midpoints to even by default, so 0.125 becomes 0.12. A NaN or
                    // infinite value makes the float-to-decimal cast throw OverflowException.
                    decimal round = (decimal)storedThreshold.LCOM;
                    decimal result = Math.Round(round, 2);
                    return ((float)result).ToString();
                case (int)ClassMetricsTable.FANIN:
                    return storedThreshold.FANIN.ToString();
                case (int)ClassMetricsTable.FANOUT:
                    return storedThreshold.FANOUT.ToString();
                default:
                    break;
            }

            // Reached for any identifier without a case above, so callers get empty text instead
            // of an exception.
            return "";
        }

        /// <summary>
        /// Works like getClassMetricThreshold over the three method metrics. MLOC is the method
        /// lines-of-code threshold, and an unhandled identifier yields an empty string.
        /// </summary>
        internal static string getMethodMetricThreshold(int metricIdentifier)
        {
            MetricThresholds mt = MetricThresholds.getInstance();
            MetricThresholdDTO storedThreshold = mt.getStoredMetricThresholdObject();

            switch (metricIdentifier)
            {
                case (int)MethodMetricsTable.MLOC:
                    return storedThreshold.MLOC.ToString();

                case (int)MethodMetricsTable.CC:
                    return storedThreshold.CC.ToString();

                case (int)MethodMetricsTable.PC:
                    return storedThreshold.PC.ToString();

                default:
                    break;
            }

            return "";
        }
        #endregion
    }
}
