/*
 * Central text and limits for the analyzer's UI: user-facing messages, metric names with their
 * descriptions, DSM size limits, trial and tab limits, and the hotspot explanation. Numeric limits
 * sit next to the messages that quote them. Several of those messages are built from the numbers
 * when the class is first used, so a limit and its wording stay in step. The name and description
 * arrays are parallel: index i of a name array and index i of its description array describe the
 * same metric.
 */
using System;
using System.Linq;


namespace TelteRex
{
    public class AppConstants
    {
        #region Const Declaration
        /// <summary>
        /// A const bool, so each use is folded in at compile time; changing it means recompiling
        /// every assembly that references it, not only this one.
        /// </summary>
        public const bool LICENSE_VALIDATION_ON = true;

        public const string APP_NAME = "Wellarex"; 

        public const int MAX_TRIAL_LOC = 50000;
        /// <summary>
        /// Declared static rather than const because joining an int into a string is not a constant
        /// expression. The text is built once when the type is initialized, so a 50000 limit reads
        /// "lesser than 50000 lines of code".
        /// </summary>
        public static string LIMITED_FUNCTIONALITY_TRIAL = "The trial version allows you to analyze an application lesser than " + MAX_TRIAL_LOC + " lines of code in size. " +
            "The selected application has crossed the threshold, therefore the detailed results are disabled. \n\n" +
            "Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";
        public static string LIMITED_FUNCTIONALITY_TRIAL_VERSION = "This functionality is disabled in the trial version. Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";

        public const string ERROR_CHOOSE_PROJECT = "Please choose at least one project to analyze.";
        public const string ERROR_INVALID_LICENSE = "The application could not find a valid license or the license has expired.";
        public const string ERROR_MAX_TABS = "There are too many tabs open; please close some of them and try again.";
        public const string ERROR_NO_CS_PROJECT = "The selected solution file does not have any C# project. Please select another solution.";
        public const string ERROR_NO_ANALYZED_PROJECT = "Please select a solution file first and analyze the projects, then attempt to export the analyzed information.";
        public const string ERROR_NO_ANALYZED_PROJECT_GEN = "Please analyze the projects first and then exercise this feature.";
        public const string ERROR_NO_FILE_SELECTED = "Please provide a valid file name.";
        public const string ERROR_COULD_NOT_EXPORT = "The application could not export information associated with the following project";

        public const string ERROR_SELECT_PROJECT_FIRST = "Please choose a project first to see the dependency structure matrix.";


        /// <summary>
        /// These two are dotted keyword strings, not sentences, so unlike the other ERROR_
        /// constants they are not dialog text.
        /// </summary>
        public const string ERROR_KEYWORD_PROJECT_UPGRADE_NEEDED = "MSBuild.ProjectUpgradeNeeded";
        public const string ERROR_KEYWORD_IMPORTED_PROJECT_NOT_FOUND = "MSBuild.ImportedProjectNotFound";



        public const string ERROR_COULD_NOT_EXPORT_MISSING_EXCEL = "Export could not complete since the application could not locate the MS Excel libraries." +
            " Please make sure that MS Excel is installed on this machine and try again.";

        public const string USER_CONFIRMATION = "Do you want to cancel the analysis?";

        public const int APP_VERSION = 1;
        /// <summary>
        /// Three labels whose order matches MethodMetricDescription entry for entry, so adding or
        /// reordering a metric means changing both arrays together.
        /// </summary>
        public static string[] MethodMetricName = new string[] { "LOC - Lines Of Code", "CC - Cyclomatic Complexity", "PC - Parameter count" };

        public static string[] MethodMetricDescription = new string[] { "Total number of source-code lines in the method.", "Cyclomatic Complexity directly measures the number of linearly independent paths through a program's source code.", "Total number of parameters in the method." };


        /// <summary>
        /// Twelve class metric labels in the same order as the twelve entries of
        /// ClassMetricDescription. The LCOM description there is one element split over two string
        /// literals, so the counts still match.
        /// </summary>
        public static string[] ClassMetricName = new string[] { "NOF - Number Of Fields", "NOM - Number Of Methods", "NOP - Number Of Properties", 
                                "NOPF - Number of Public Fields", "NOPM - Number of Public Methods", 
                                "LOC - Lines of Code", "WMC - Weighted Methods per Class", "NC - Number of Children", 
                                "DIT - Depth of Inheritance Tree", "LCOM - Lack of Cohesion of Methods", 
                                "FANIN - Fan-in", "FANOUT - Fan-out"};

        public static string[] ClassMetricDescription = new string[] { "Total number of fields in the class.", 
                                    "Total number of methods in the class.", 
                            "Total number of properties in the class.", 
                            "Total number of public fields in the class.", 
                            "Total number of public methods in the class.", 
                            "Total number of source-code lines in the class.", 
                            "The sum of cyclomatic complexities of all the methods belonging to the class.", 
                            "Total number of children (sub-classes) of the class.", 
                            "It is the maximum inheritance path from this class to the root class.", 
                            "It measures the cohesion of the class; it is the correlation between the methods" +
                            " and the instance variables of the class.", 
                            "Total number of classes that reference the class (in-coming dependencies).", 
                            "Total number of classes referenced by the class (out-going dependencies)" };
        #endregion

        #region DSM

        /// <summary>
        /// Size limits for building a dependency structure matrix over types and over namespaces.
        /// The two messages below quote these values and, like the trial message, are built when
        /// the type is initialized.
        /// </summary>
        public const int MAX_DSM_TYPES_THRESHOLD = 500;
        public const int MAX_DSM_NS_THRESHOLD = 500;

        public const string DSM_Definition = "The Dependency Structure Matrix (DSM) is a compact and visual representation of dependencies (with corresponding strength) among software system entities (such as Type, Namespace, or Project) in the form of a square matrix.";
        public static string MSG_TOO_MANY_TYPES_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_TYPES_THRESHOLD + " types. Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). Instead, please try project specific dependencies by selecting a project in \"Scope\".";
        public static string MSG_TOO_MANY_NS_FOR_DSM = "The software being analyzed has more than " + MAX_DSM_NS_THRESHOLD + " namespaces. Such a DSM is difficult to comprehend and quite expensive to create (in terms of system resources). Instead, please try project specific dependencies by selecting a project in \"Scope\".";

        #endregion

        #region Licensing [tuneup]
        /// <summary>
        /// Pairs with ERROR_MAX_TABS, whose text names no number, so changing this limit needs no
        /// text change.
        /// </summary>
        public const int MAX_TABS = 15;

        /// <summary>
        /// Day counts for the two trial periods; nothing in this class checks them.
        /// </summary>
        public const int TRIAL_VALIDITY_DAYS = 15;
        public const int WORKINGTRIAL_VALIDITY_DAYS = 7;
        #endregion

        /// <summary>
        /// AppManager.getTotalHotspotScore sums these per-class scores, and AppManager.markHotspots
        /// uses that total to flag the top share as hotspots.
        /// </summary>
        public const string HotspotDescription = "Hotspot analysis presents the detected smells organized by classes. " +
            "The analysis highlights the classes that you may consider for refactoring first. \n\n" +
            "The assigned \"Hotspot score\" to each class is the sum of all the detected design smells.";
    }
}
