/*
 * Command-line front end that reads three arguments, checks a license, analyzes C# projects for
 * metrics and smells, and exports the results as Excel, XML or CSV. interpretInputArgs must run
 * before execute. It fills inputCommand and, when the first argument is not a solution file,
 * parses a sectioned batch file into batchOptions. execute then checks the license, which creates
 * appManager, and takes one of three paths: a single solution or batch project list analyzed once,
 * a list of versioned solutions analyzed as a trend, or a git repository copied once per chosen
 * commit, checked out through a bash script and analyzed as a trend. Error paths print a message,
 * log it and end the process with exit code 1 rather than returning.
 */
using TelteRex;
using TelteRex.Export;
using TelteRex.Licensing;
using TelteRex.Preferences;
using TelteRex.TrendAnalysis;
using IxteNor;
using WellarexCodeCloneDetector;
using SourceModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WellarexConsole
{
    /// <summary>
    /// Keeps all run state in instance fields that the parse step fills and the run step reads, so
    /// on one instance interpretInputArgs has to be called before execute.
    /// </summary>
    class WellarexConsole
    {
        #region Constant

        /// <summary>
        /// Second argument that selects trend analysis; with it the export mode is forced to CSV
        /// and the third argument is read as a folder, not a file.
        /// </summary>
        private const string TREND = "-trend";
        /// <summary>
        /// Export flags are compared exactly after trimming, so lowercase forms such as "-e" or
        /// "-x" are rejected with exit code 1.
        /// </summary>
        private const string EXPORT_EXCEL = "-E";
        private const string EXPORT_XML = "-X";
        private const string EXPORT_CSV = "-C";
        /// <summary>
        /// Must match the count checked in interpretInputArgs: input path, mode flag, export path.
        /// </summary>
        private const int MIN_DESIRED_INPUTS = 3;
        /// <summary>
        /// Batch file section headers. A line counts as a header only when its trimmed text equals
        /// one of these exactly, brackets and case included. The headers map to mode numbers 1 to 8
        /// in the order listed here, and the switch in interpretBatchFile uses those numbers.
        /// </summary>
        private const string PROJECTS = "[Projects]";
        private const string SOLUTIONS = "[Solutions for trend analysis]";
        private const string GIT = "[Git repo path]";
        private const string TEMP = "[Temp folder path]";
        private const string VERSIONS = "[Versions]";
        private const string EXEMPT = "[Exempt projects]";
        private const string GITBASH = "[Git bash path]";
        private const string AUTOCHOOSE = "[Auto choose versions]";     
        #endregion

        #region Properties

        /// <summary>
        /// Filled by interpretInputArgs; every later step reads paths and modes from it.
        /// </summary>
        InputCommand inputCommand;
        /// <summary>
        /// Created only in batch mode, so it stays null when the first argument is a solution file;
        /// solution-mode code does not read it because solutionPath is set there.
        /// </summary>
        BatchOptions batchOptions;
        /// <summary>
        /// Created by validateLicense at the start of execute; the license limit checks and the
        /// solution-name assignments read it, so none of them may run before validateLicense.
        /// </summary>
        AppManager appManager;
        /// <summary>
        /// Read only by getTotalLOC to choose whether the summary is named from
        /// appManager.BatchFile or appManager.SolutionName; it starts false and nothing in this
        /// class sets it.
        /// </summary>
        public bool isBatchAnalysisMode = false;
        /// <summary>
        /// Rebuilt by analyzeProjects with the source models of the projects that loaded, kept so
        /// the second pass can run over all of them after the loop.
        /// </summary>
        List<SM_Project> projectList;
        /// <summary>
        /// Built alongside projectList: one AnalyzedProject per loaded project, paired with its
        /// clone sets; the license limit and every export read it.
        /// </summary>
        List<AnalyzedProject> analyzedProjectList;

        #endregion

        #region Input

        /// <summary>
        /// Reads args by position: args[0] is a .sln path or a batch file path, args[1] is "-trend"
        /// or an export flag, args[2] is the export destination, and anything after the third is
        /// ignored. Example: "A.sln -X out.xml" gives solution mode, XML export and exportFileName
        /// "out.xml"; "run.txt -trend C:\out" gives batch trend mode with CSV into the folder
        /// C:\out.
        /// </summary>
        internal void interpretInputArgs(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Out.WriteLine("Argument error!! Please specify appropriate arguments.");
                Logger.getInstance().log("WellarexConsole - Argument error!! Please specify appropriate arguments.");
                // Environment.Exit ends the process here, so none of the parsing below runs with a
                // short argument list.
                System.Environment.Exit(1);
            }
            inputCommand = new InputCommand();
            
            if (isSolutionFile(args[0]))
            {
                inputCommand.isBatchMode = false;
                inputCommand.solutionPath = args[0].Trim();
            }
            else
            {
                inputCommand.isBatchMode = true;
                inputCommand.batchFilePath = args[0].Trim();
            }
            // The export mode must be set before determineExportPath, because that method stores
            // the path as a folder for CSV and as a file name otherwise.
            if (isTrendAnalysis(args[1]))
            {
                inputCommand.isTrendAnalysis = true;
                // Trend output is CSV only; the CSV flag is passed here because args[1] holds
                // "-trend" rather than an export flag.
                determineExportMode(EXPORT_CSV);
                determineExportPath(args[2]);
            }
            else
            {
                inputCommand.isTrendAnalysis = false;
                determineExportMode(args[1]);
                determineExportPath(args[2]);
            }
            // Batch parsing happens during argument handling, so a malformed batch file ends the
            // process before the license is checked.
            if (inputCommand.isBatchMode)
            {
                interpretBatchFile();
            }

        }

        #region Parse Batch File

        /// <summary>
        /// Reads the batch file line by line as a small state machine. mode is 0 until the first
        /// header, each header line switches the mode, and each other non-blank line is stored in
        /// the list or field for the current section. Example: the lines "[Projects]", "a.csproj",
        /// "b.csproj", "[Temp folder path]", "C:\tmp" give projectPathList {a.csproj, b.csproj} and
        /// tempFolderPath "C:\tmp". Sections that hold a single value keep the last line when
        /// several are given.
        /// </summary>
        private void interpretBatchFile()
        {
            batchOptions = new BatchOptions();
            String[] lines = null;

            lines = readAllLines(lines);

            // mode 0 means no header has been seen yet; data lines in that state fall to the
            // default branch and are only logged.
            int mode = 0,newMode;

            foreach (string str in lines)
            {
                // Blank and whitespace-only lines are skipped in every section.
                if (!str.Trim().Equals(""))
                {
                    // A header line is used only to change mode and is never stored as data, even
                    // when it repeats the current section's header.
                    newMode = setMode(mode, str);
                    if (mode != newMode || setMode(0, str) != 0)
                    {
                        mode = newMode;
                        continue;
                    }
                    switch (mode)
                    {
                        case 1:
                            // Lines are trimmed of whitespace before storing, but quotes around
                            // paths are kept as written.
                            batchOptions.projectPathList.Add(str.Trim());
                            break;
                        case 2:
                            addSolution(str);
                            break;
                        case 3:
                            batchOptions.gitRepoPath = str.Trim();
                            break;
                        case 4:
                            batchOptions.tempFolderPath = str.Trim();
                            break;
                        case 5:
                            batchOptions.versionList.Add(str.Trim());
                            break;
                        case 6:
                            batchOptions.exemptProjectList.Add(str.Trim());
                            break;
                        case 7:
                            batchOptions.gitBashPath = str.Trim();
                            break;
                        case 8:
                            // Each line in this section is parsed and the last one decides the
                            // count. Setting the flag is what lets retrieveGitVersionsToAnalyze
                            // pick versions from git history when no [Versions] section is given.
                            int version = convertToInt(str);
                            batchOptions.autoChooseVersions = version;
                            batchOptions.IsAutoChooseVersionsMode = true;
                            break;
                        default:
                            Logger.getInstance().log("WellarexConsole - mode error");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Parses a decimal integer with int.Parse, which accepts surrounding whitespace. Text that
        /// is not a number, such as "five" or "5 versions", prints a format error and exits with
        /// code 1; " 5 " gives 5.
        /// </summary>
        private int convertToInt(string str)
        {
            int value=0;
            try
            {
                value = int.Parse(str);
                
            }
            catch (FormatException ex)
            {
                Console.Out.WriteLine("Format error!! Please check the batch file contents under [Auto choose versions] tab.");
                Logger.getInstance().log("WellarexConsole - Format error!! Please check the batch file contents under [Auto choose versions] tab." + ex.Message);
                System.Environment.Exit(1);
            }
            return value;
        }

        /// <summary>
        /// Expects exactly one semicolon separating a version label from a solution path. Example:
        /// "v2 ; C:\src\App.sln" becomes version "v2" and path "C:\src\App.sln". A line with no
        /// semicolon or with two gives a token count other than 2 and exits; the path is not
        /// checked for existence here.
        /// </summary>
        private void addSolution(string str)
        {
            string[] tokens = str.Trim().Split(';');
            if (tokens.Length != 2)
            {
                Console.Out.WriteLine("Format error!! Please check the batch file contents under [Solutions for trend analysis] tab.");
                Logger.getInstance().log("WellarexConsole - Format error!! Please check the batch file contents under [Solutions for trend analysis] tab.");
                System.Environment.Exit(1);
            }
            SelectedSolution selectedSolution = new SelectedSolution();
            selectedSolution.version = tokens[0].Trim();
            selectedSolution.path = tokens[1].Trim();
            batchOptions.solutionList.Add(selectedSolution);

        }

        /// <summary>
        /// The lines argument is only a holder that gets replaced by the file contents. An
        /// IOException such as a missing file exits with code 1. An empty file gives an empty
        /// array, so no options are set.
        /// </summary>
        private string[] readAllLines(string[] lines)
        {
            try
            {
                lines = File.ReadAllLines(inputCommand.batchFilePath);
            }
            catch (IOException ex)
            {
                Console.Out.WriteLine("Exception occurred!! Please check the provided arguments. Exception details: " + ex.Message);
                Logger.getInstance().log("WellarexConsole - Exception occurred!! Please check the provided arguments. Exception details: " + ex.Message);
                System.Environment.Exit(1);
            }
            if (lines == null)
            {
                Console.Out.WriteLine("Error!! Please check the batch file contents.");
                Logger.getInstance().log("WellarexConsole - Error!! Please check the batch file contents. Empty file.");
                System.Environment.Exit(1);
            }
            return lines;
        }

        /// <summary>
        /// Returns the mode number for the header that str matches after trimming, or the incoming
        /// mode unchanged when str is not a header. Calling it with 0 therefore shows whether a
        /// line is any header at all; interpretBatchFile relies on that. The headers are all
        /// different, so at most one of the checks matches.
        /// </summary>
        private static int setMode(int mode,string str)
        {
            if (str.Trim().Equals(PROJECTS))
            {
                mode = 1;
            }
            if (str.Trim().Equals(SOLUTIONS))
            {
                mode = 2;
            }
            if (str.Trim().Equals(GIT))
            {
                mode = 3;
            }
            if (str.Trim().Equals(TEMP))
            {
                mode = 4;
            }
            if (str.Trim().Equals(VERSIONS))
            {
                mode = 5;
            }
            if (str.Trim().Equals(EXEMPT))
            {
                mode = 6;
            }
            if (str.Trim().Equals(GITBASH))
            {
                mode = 7;
            }
            if (str.Trim().Equals(AUTOCHOOSE))
            {
                mode = 8;
            }
            return mode;
        }

        #endregion

        /// <summary>
        /// Stores the trimmed third argument as the CSV folder or as the XML or Excel file name,
        /// depending on exportMode, then strips quotes from the folder path only.
        /// </summary>
        private void determineExportPath(string str)
        {
            if (str != null)
            {
                if (inputCommand.exportMode.Equals(ExportMode.CSV))
                {
                    inputCommand.exportFolderPath = str.Trim();
                }
                else
                {
                    inputCommand.exportFileName = str.Trim();
                }
                removeDoubleQuotes();
            }
            else
            {
                Console.Out.WriteLine("Argument error!! Please specify appropriate export path.");
                Logger.getInstance().log("WellarexConsole - Argument error!! Please specify appropriate export path.");	
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Removes at most one trailing and then one leading double quote from the folder path, so
        /// a quoted C:\out becomes C:\out. A file name for XML or Excel keeps any quotes.
        /// </summary>
        private void removeDoubleQuotes()
        {
            if (inputCommand.exportFolderPath != null)
            {
                if (inputCommand.exportFolderPath.EndsWith(@"""")) //if ends with "
                {
                    inputCommand.exportFolderPath = inputCommand.exportFolderPath.Substring(0, inputCommand.exportFolderPath.Length - 1);

                }
                if (inputCommand.exportFolderPath.StartsWith(@""""))
                {
                    inputCommand.exportFolderPath = inputCommand.exportFolderPath.Substring(1);
                }
            }
        }

        /// <summary>
        /// Maps an exact, case-sensitive flag to an ExportMode. Any other text, such as "-csv",
        /// prints the rejected argument and exits with code 1.
        /// </summary>
        private void determineExportMode(string str)
        {
            if (str.Trim().Equals(EXPORT_EXCEL))
            {
                inputCommand.exportMode = ExportMode.Excel;
            }
            else if (str.Trim().Equals(EXPORT_XML))
            {
                inputCommand.exportMode = ExportMode.XML;
            }
            else if (str.Trim().Equals(EXPORT_CSV))
            {
                inputCommand.exportMode = ExportMode.CSV;
            }
            else
            {
                Console.Out.WriteLine("Argument error!! Error while processing " + str + ". Please specify appropriate arguments.");
                Logger.getInstance().log("WellarexConsole - Argument error!! Error while processing " + str + ". Please specify appropriate arguments.");
                System.Environment.Exit(1);
            }
        }

        private bool isTrendAnalysis(string str)
        {
            if (str.Trim().Equals(TREND))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats the argument as a solution file when it is longer than four characters and its
        /// last three characters are "sln", compared case-sensitively. The dot itself is not
        /// checked. Examples: "A.sln" (length 5) is a solution; ".sln" (length 4) and "App.SLN" are
        /// not, and are read as batch files instead.
        /// </summary>
        private bool isSolutionFile(String filename)
        {
            if (filename.Length > 4 && filename.Substring(filename.Length - 3).Equals("sln"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Run

        /// <summary>
        /// The license is checked inside the try. Any exception thrown by analysis or export is
        /// printed, logged and turned into exit code 1, and the completion message is reached only
        /// when no step ended the process.
        /// </summary>
        internal void execute()
        {
            Console.Out.WriteLine("Processing. Please wait...");
            Logger.getInstance().log("WellarexConsole - Processing start");
            try
            {
                validateLicense();
                // In solution mode only exportMode decides what runs next; batchOptions is not
                // used.
                if (!inputCommand.isBatchMode)
                {
                    executeSolutionMode();
                }
                else
                {
                    executeBatchMode();
                }
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine("Exception occurred!! " + ex.Message);
                Logger.getInstance().log("WellarexConsole - Exception occurred!! " + ex.Message);
                System.Environment.Exit(1);
            }
            Console.Out.WriteLine("Processing complete.");
            Logger.getInstance().log("WellarexConsole - Processing complete.");
        }

        #region Trend Analysis

        #region Execution Batch Mode

        /// <summary>
        /// A trend run with a [Git repo path] section uses the git path, and a trend run without
        /// one analyzes the [Solutions for trend analysis] list. A non-trend batch run uses the
        /// single-solution code, where the null solutionPath makes getProjects return the
        /// [Projects] list.
        /// </summary>
        private void executeBatchMode()
        {
            if (inputCommand.isTrendAnalysis)
            {
                if (batchOptions.gitRepoPath != null)
                {
                    executeGitTrendMode();
                }
                else
                {
                    executeTrendMode();
                }
            }
            else
            {
                executeSolutionMode();
            }
        }

        #region Execution of Git Mode

        /// <summary>
        /// The steps run in a fixed order. Inputs are checked first, then versions come from the
        /// [Versions] section or from git history. The temp folder is then emptied and filled with
        /// one copy per version, each copy is checked out to its version, and only after that are
        /// the copies searched for project files.
        /// </summary>
        private void executeGitTrendMode()
        {
            Logger.getInstance().log("WellarexConsole - Git Trend analysis Export CSV - Start");
            
            verifyInputs();

            if (batchOptions.versionList.Count == 0)
            {
                retrieveGitVersionsToAnalyze();
            }
            // The list can still be empty here when the batch file had neither a [Versions] nor an
            // [Auto choose versions] section.
            if (batchOptions.versionList.Count == 0)
            {
                Logger.getInstance().log("WellarexConsole - Could not retrieve git repo versions to analyze");
                Console.Out.WriteLine("Could not retrieve git repo versions to analyze");
                System.Environment.Exit(1);
            }
            copyRepoToTempLocation();
            switchToAppropriateVersion();
            findAllCSProjects();
            executeGitTrendModeWithProjects();
            
            Logger.getInstance().log("WellarexConsole - Git Trend analysis Export CSV - End");
        }

        /// <summary>
        /// Passes the per-version project lists and the exempt list to the trend analysis, with
        /// null as the first argument, and hands the returned units to executeTrend. An empty
        /// per-version list exits before any analysis.
        /// </summary>
        private void executeGitTrendModeWithProjects()
        {
            Logger.getInstance().log("WellarexConsole - Analyzing projects in the specified versions");
            Console.Out.WriteLine("Analyzing projects in the specified versions..");
            TrendAnalysisProjects trendAnalysis = new TrendAnalysisProjects();
            if (batchOptions.selectedProjectsList.Count <= 0)
            {
                Logger.getInstance().log("WellarexConsole - The application could not find any project to analyze; kindly check the input parameters");
                Console.Out.WriteLine("The application could not find any project to analyze; kindly check the input parameters.");
                System.Environment.Exit(1);
            }
            List<TrendAnalysisUnit> dtoList = trendAnalysis.analyzeProjects_trend(null, batchOptions.selectedProjectsList, batchOptions.exemptProjectList);
            executeTrend(dtoList);

        }

        /// <summary>
        /// Every analyzed project in every unit gets metrics, design smells, implementation smells
        /// and hotspots, in that order, before TrendAnalyzer is created. The license check comes
        /// after populateTrendAnalysisInfo and before export, so a trial run over the line limit
        /// exits without writing any file.
        /// </summary>
        private void executeTrend(List<TrendAnalysisUnit> dtoList)
        {
            foreach (TrendAnalysisUnit trendUnit in dtoList)
            {
                foreach (AnalyzedProject analyzedProject in trendUnit.analyzedProjectList)
                {
                    analyzedProject.computeMetrics();
                    analyzedProject.detectDesignSmells();
                    analyzedProject.detectImplSmells();
                    analyzedProject.computeHotspots();
                }
            }
            {

                TrendAnalyzer trendAnalyzer = new TrendAnalyzer(dtoList);
                trendAnalyzer.populateTrendAnalysisInfo();

                // totalLOC is summed over all units, so a trial limit covers all versions
                // together. Example: three versions of 20000 lines each give 60000, and the run
                // exits.
                if (IsLicenseRestrictionsApplicableTrend(dtoList))
                {
                    Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                    Logger.getInstance().log("WellarexConsole - " + AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                    System.Environment.Exit(1);
                }

               Logger.getInstance().log("WellarexConsole - Exporting analysis results");
                Console.Out.WriteLine("Exporting analysis results..");

                trendExportCSV(dtoList);
            }
        }

        /// <summary>
        /// Rebuilds selectedProjectsList from scratch. For each version it searches that version's
        /// temp copy recursively for *.csproj and records every match under the copy's short
        /// version label. A version whose copy has no project files still gets an entry, with no
        /// paths.
        /// </summary>
        private void findAllCSProjects()
        {
           
            batchOptions.selectedProjectsList = new List<SelectedProjects>();
            foreach (String version in batchOptions.versionList)
            {
                // Must use the same getVersion label as copyRepoToTempLocation, or the search
                // would look in a folder that was never created.
                string versionFolderPath = Path.Combine(batchOptions.tempFolderPath, getVersion(version));
                string[] files = Directory.GetFiles(versionFolderPath, @"*.csproj", SearchOption.AllDirectories);
                SelectedProjects selectedProject = new SelectedProjects();
                selectedProject.version = getVersion(version);
                foreach (string file in files)
                {
                    selectedProject.projectPaths.Add(file);
                }
                batchOptions.selectedProjectsList.Add(selectedProject);
            }
        }   

        private void switchToAppropriateVersion()
        {
            Logger.getInstance().log ("WellarexConsole - Switching the temp git repositories to appropriate versions");
            Console.Out.WriteLine("Switching the temp git repositories to appropriate versions..");
            // Captured once before the loop, so every iteration returns to the directory in use
            // when this step began.
            string currentDirectory = Directory.GetCurrentDirectory();
            foreach (String version in batchOptions.versionList)
            {
                // Sets the process working directory to each copy, so the git checkout runs inside
                // that copy, and then back, so a relative export path keeps its meaning.
                Directory.SetCurrentDirectory(Path.Combine(batchOptions.tempFolderPath, getVersion(version)));
                switchToAppropriateVersion(version);
                Directory.SetCurrentDirectory(currentDirectory);
            }
        }

        /// <summary>
        /// Writes a two-line bash script into the version's copy and runs it with the configured
        /// bash executable, passing the script path as the only argument, and waits for it to
        /// finish. The script creates a branch named old-version at the given commit and checks it
        /// out. git runs in the process working directory, which the caller has set to this copy.
        /// </summary>
        private void switchToAppropriateVersion(string version)
        {
            string path = Path.Combine(batchOptions.tempFolderPath, getVersion (version));
            string gitBashCommandFile = Path.Combine(batchOptions.tempFolderPath, getVersion(version), "temp.sh");
                      
            // Writing empty text first truncates any earlier temp.sh, so AppendText then writes a
            // fresh script.
            File.WriteAllText(gitBashCommandFile, "");
          
            StreamWriter sw = File.AppendText(gitBashCommandFile);
            sw.WriteLine("#!/bin/bash");
            // The version is single-quoted for bash; for commit abc123 the line is: git checkout
            // -b old-version 'abc123'.
            sw.WriteLine("git checkout -b" + " old-version" + " " + quoteForBash(version));
            sw.Close();

            ProcessStartInfo psi = new ProcessStartInfo ();
            String args = gitBashCommandFile;
            
            var pProcess = new Process();
            pProcess.StartInfo.Arguments = args;
            pProcess.StartInfo.UseShellExecute = false;
            pProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            pProcess.StartInfo.FileName = batchOptions.gitBashPath;
            pProcess.StartInfo.CreateNoWindow = true;
           
            pProcess.Start();
            pProcess.WaitForExit();
        }

        /// <summary>
        /// Wraps the value in single quotes so bash reads it as one literal word. Each embedded
        /// quote is replaced by a sequence that closes the quoting, adds an escaped quote and
        /// reopens it. Example: it's becomes 'it'\''s'.
        /// </summary>
        private static string quoteForBash(string value)
        {
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Empties the temp folder first, then copies the whole repository once per version into a
        /// subfolder named by getVersion. For a hash ending in 1a2b3, the copy goes to
        /// tempFolderPath\1a2b3. Every file and subfolder is copied, including the repository's git
        /// data that the later checkout in each copy needs.
        /// </summary>
        private void copyRepoToTempLocation()
        {
            clearTempFolder();
            Logger.getInstance().log("WellarexConsole - Copying the specified git repo in the temp folder");
            Console.Out.WriteLine("Copying the specified git repo in the temp folder..");
            foreach (String version in batchOptions.versionList)
            {
                string path = Path.Combine(batchOptions.tempFolderPath, getVersion(version));
                DirectoryInfo destination = new DirectoryInfo(path);
                DirectoryInfo source = new DirectoryInfo(batchOptions.gitRepoPath);
                CopyAll(source, destination);
            }
        }

        /// <summary>
        /// Deletes the configured temp folder and everything in it, then creates it again empty, so
        /// anything else stored there is lost. Any failure exits with code 1, with separate
        /// messages for I/O and permission errors.
        /// </summary>
        private void clearTempFolder()
        {
            Logger.getInstance().log("WellarexConsole - Deleting temp folder contents");
            Console.Out.WriteLine("Deleting temp folder contents..");
            try
            {
                if (Directory.Exists(batchOptions.tempFolderPath))
                    Directory.Delete(batchOptions.tempFolderPath, true);
                Directory.CreateDirectory(batchOptions.tempFolderPath);
            }
            catch (IOException ioe)
            {
                Logger.getInstance().log("WellarexConsole - Exception occurred while deleting temp folder contents" + ioe.Message);
                Console.Out.WriteLine("Exception occurred while deleting temp folder contents" + ioe.Message);
                System.Environment.Exit(1);
            }
            catch (UnauthorizedAccessException uae)
            {
                Logger.getInstance().log("WellarexConsole - UnauthorizedAccessException occurred while deleting temp folder contents" + uae.Message);
                Console.Out.WriteLine("UnauthorizedAccessException occurred while deleting temp folder contents" + uae.Message);
                System.Environment.Exit(1);
            }
            catch (Exception e)
            {
                Logger.getInstance().log("WellarexConsole - Exception occurred while deleting temp folder contents" + e.Message);
                Console.Out.WriteLine("Exception occurred while deleting temp folder contents" + e.Message);
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Shortens a version to its last five characters; versions of five characters or fewer are
        /// used as they are. Example: a 40-character commit hash becomes its final five characters,
        /// and "v1" stays "v1". Two versions that end in the same five characters map to the same
        /// folder.
        /// </summary>
        private String getVersion(string version)
        {
            if (version.Length > 5)
            {
                return version.Substring(version.Length - 5);
            }
            else
            {
                return version;
            }
        }

        /// <summary>
        /// Copies every file of source into target, overwriting files that already exist, then
        /// creates each subdirectory under target and recurses into it. Any exception at any depth
        /// is logged and ends the process, so a partial copy never goes on to analysis.
        /// </summary>
        public void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            try
            {
                Directory.CreateDirectory(target.FullName);

                // Copy each file into the new directory.
                foreach (FileInfo fi in source.GetFiles())
                {
                    fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
                }

                // Copy each subdirectory using recursion.
                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {
                    DirectoryInfo nextTargetSubDir =
                        target.CreateSubdirectory(diSourceSubDir.Name);
                    CopyAll(diSourceSubDir, nextTargetSubDir);
                }
            }
            catch (Exception exc)
            {
                Logger.getInstance().log("WellarexConsole - Exception occurred while copying git repo to temp folder" + exc.Message);
                Console.Out.WriteLine("Exception occurred while copying git repo to temp folder" + exc.Message);
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// Does nothing unless the batch file had an [Auto choose versions] section. When it did,
        /// the count must be at least 2, because chooseVersions divides by the count minus one.
        /// </summary>
        private void retrieveGitVersionsToAnalyze()
        {
            if (!batchOptions.IsAutoChooseVersionsMode)
            {
                return;
            }
            if (batchOptions.autoChooseVersions < 2)
            {
                Logger.getInstance().log("WellarexConsole - [Auto choose versions] parameter cannot be less than two");
                Console.Out.WriteLine("[Auto choose versions] parameter cannot be less than two");
                System.Environment.Exit(1);
            }

            string[] versions = getAllVersions();                                  
            chooseVersions(versions);
           
        }

        /// <summary>
        /// Takes every commit when there are no more than the requested count. Otherwise it picks
        /// evenly spaced indexes from the newest-first git log, starting at index 0. Example: 10
        /// hashes and a count of 4 give increment (10-1)/(4-1) = 3 and indexes 0, 3, 6, 9; with 11
        /// hashes the increment is still 3, so index 10 is not picked. Integer division keeps every
        /// index in range, since (count-1)*increment is at most length-1.
        /// </summary>
        private void chooseVersions(string[] versions)
        {
            if (versions.Length <= batchOptions.autoChooseVersions)
            {
                foreach (String str in versions)
                {
                    batchOptions.versionList.Add(str.Trim());
                }
            }
            else
            {
                int increment = (versions.Length - 1) / (batchOptions.autoChooseVersions - 1);
                for (int i = 0; i < batchOptions.autoChooseVersions; i++)
                {
                    batchOptions.versionList.Add(versions[i * increment].Trim());
                }
            }
            // git log lists the newest commit first, so reversing puts the chosen versions in
            // oldest-to-newest order.
            batchOptions.versionList.Reverse(); 
        }

        /// <summary>
        /// Writes a bash script into the repository folder and runs it with the configured bash,
        /// then reads log.txt back. The script changes to the repository, with backslashes turned
        /// into forward slashes for bash, and writes every full commit hash to log.txt, one per
        /// line. The text is split on newline characters only, so an entry can keep a carriage
        /// return, which the later Trim calls remove. temp.sh and log.txt stay in the repository
        /// folder and are copied into each temp copy afterwards.
        /// </summary>
        private string[] getAllVersions()
        {           
            string gitBashCommandFile = Path.Combine(batchOptions.gitRepoPath, "temp.sh");
            //write to file the contents that will be passed to the bash
            File.WriteAllText(gitBashCommandFile, "");
            //put git commands in the bash file
            StreamWriter sw = File.AppendText(gitBashCommandFile);
            sw.WriteLine("#!/bin/bash");
            sw.WriteLine("cd " + quoteForBash(batchOptions.gitRepoPath.Replace('\\', '/')));
            String logFileName = Path.Combine(batchOptions.gitRepoPath, "log.txt");
            logFileName = logFileName.Replace('\\', '/');
            Logger.getInstance().log("WellarexConsole - writing to log file:" + logFileName);
            sw.WriteLine("git log --pretty=format:\"%H\">" + quoteForBash(logFileName));
            sw.Close();
            // start git process
            ProcessStartInfo psi = new ProcessStartInfo ();
            String args = gitBashCommandFile;
            var pProcess = new Process();
            pProcess.StartInfo.Arguments = args;
            pProcess.StartInfo.UseShellExecute = false;
            pProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            pProcess.StartInfo.FileName = batchOptions.gitBashPath;
            pProcess.StartInfo.RedirectStandardOutput = true;
            pProcess.StartInfo.RedirectStandardInput = true;
            pProcess.Start();
            pProcess.WaitForExit();
            //read the contents of the log file
            string text = File.ReadAllText(logFileName);
            String[] str = text.Split('\n');
            return str;
        }

        /// <summary>
        /// Checks, in order, that the repository folder exists, that a temp folder was given, and
        /// that the bash executable was given and exists as a file. The first failed check exits
        /// with code 1. The temp folder itself need not exist, since clearTempFolder creates it.
        /// </summary>
        private void verifyInputs()
        {
            if (!Directory.Exists(batchOptions.gitRepoPath))
            {
                Logger.getInstance().log("WellarexConsole - The specified git repo path does not exist");
                Console.Out.WriteLine("The specified git repo path does not exist");
                System.Environment.Exit(1);
            }
            
            if (batchOptions.tempFolderPath == null)
            {
                Logger.getInstance().log("WellarexConsole - The specified git repo path does not exist");
                Console.Out.WriteLine("The specified git repo path does not exist");
                System.Environment.Exit(1);
            }
            if (batchOptions.gitBashPath == null)
            {
                Logger.getInstance().log("WellarexConsole - The git bash path is not specified");
                Console.Out.WriteLine("The git bash path is not specified");
                System.Environment.Exit(1);
            }
            if (!File.Exists(batchOptions.gitBashPath))
            {
                Logger.getInstance().log("WellarexConsole - The specified git bash path is not correct");
                Console.Out.WriteLine("The specified git bash path is not correct");
                System.Environment.Exit(1);
            }
        }


        #endregion

        #region execution of trend solution

        /// <summary>
        /// Analyzes the version;path pairs from [Solutions for trend analysis] and hands the result
        /// to the same executeTrend used for git runs. Metrics, the trial limit and CSV export
        /// therefore work the same way in both trend paths. An empty list exits before any
        /// analysis.
        /// </summary>
        private void executeTrendMode()
        {
            Logger.getInstance().log("WellarexConsole - Trend analysis Export CSV - Start");
            TrendAnalysisProjects trendAnalysis = new TrendAnalysisProjects();
            if (batchOptions.solutionList.Count <= 0)
            {
                Logger.getInstance().log("WellarexConsole - The application could not find any project to analyze; kindly check the input parameters");
                Console.Out.WriteLine("The application could not find any project to analyze; kindly check the input parameters.");
                System.Environment.Exit(1);
            }

            List<TrendAnalysisUnit> dtoList = trendAnalysis.analyzeProjects_trend(null, batchOptions.solutionList, batchOptions.exemptProjectList);
        
            executeTrend(dtoList);

            Logger.getInstance().log("WellarexConsole - Trend analysis Export CSV - End");
        }

        #endregion

        /// <summary>
        /// A trial license is limited to 50000 lines in total across all units: exactly 50000
        /// passes and 50001 is restricted. Other license types are not restricted by this check.
        /// </summary>
        private bool IsLicenseRestrictionsApplicableTrend(List<TrendAnalysisUnit> dtoList)
        {
            double sumLOCTotal = 0;
            foreach (TrendAnalysisUnit trendUnit in dtoList)
            {
                sumLOCTotal += trendUnit.totalLOC;
            }

            if (appManager.LicenseType.Equals(LicenseType.Trial) && sumLOCTotal > 50000)
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Trend export sets only the folder path and the unit list on the CSV exporter and leaves
        /// the project lists null. Any exception is printed, the folder path is logged, and the
        /// process exits.
        /// </summary>
        private void trendExportCSV(List<TrendAnalysisUnit> trendUnitList)
        {
            try
            {
                IExport exporter = new ExportToCSV();
                ExportProperties exportProperties = new ExportProperties();
                exportProperties.sender = null;
                exportProperties.projectList = null; ;
                exportProperties.folderPath = inputCommand.exportFolderPath;
                exportProperties.analyzedProjectList = null;
                exportProperties.isExportToOneFile = false;
                exportProperties.solutionName = null;
                exportProperties.exportFileName = null;
                exportProperties.trendAnalysisUnitList = trendUnitList;
                exporter.export(exportProperties);
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine("Exception occurred while exporting results!!"+ex.Message);
                Logger.getInstance().log("WellarexConsole - Exception occurred while exporting results!!" + ex.Message);
                Logger.getInstance().log(inputCommand.exportFolderPath);
                System.Environment.Exit(1);
            }
        }
        #endregion
        #region Solution Mode

        /// <summary>
        /// Dispatches on the export mode chosen in interpretInputArgs; exportMode holds one of the
        /// three values here, since any other flag already ended the process.
        /// </summary>
        private void executeSolutionMode()
        {
            switch (inputCommand.exportMode)
            {
                case ExportMode.Excel:
                    analyzeSolutionExportExcel();
                    break;
                case ExportMode.XML:
                    analyzeSolutionExportXML();
                    break;
                case ExportMode.CSV:
                    analyzeSolutionExportCSV();
                    break;
            }
        }

        /// <summary>
        /// Collects project paths, builds source models and clone sets, computes metrics and
        /// smells, applies the trial line limit, then exports. In a batch run solutionPath is null,
        /// so appManager.SolutionName is null and getProjects returns the [Projects] list.
        /// </summary>
        private void analyzeSolutionExportCSV()
        {
            Logger.getInstance().log("WellarexConsole - Export CSV - Start");
            appManager.SolutionName = inputCommand.solutionPath;
            List<string> prjList = this.getProjects(appManager.SolutionName);
            if (prjList.Count <= 0)
            {
                Logger.getInstance().log("WellarexConsole - The application could not find any project to analyze; kindly check the input parameters");
                Console.Out.WriteLine("The application could not find any project to analyze; kindly check the input parameters.");
                System.Environment.Exit(1);
            }
            analyzeProjects(prjList);
            prepareAnalyzedProjects();
            if (IsLicenseRestrictionsApplicable())
            {
                Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                Logger.getInstance().log("WellarexConsole - " + AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                System.Environment.Exit(1);
            }
            exportCSV();
            Logger.getInstance().log("WellarexConsole - Export CSV - End");
        }

        /// <summary>
        /// Every analyzed project is added as a checked entry, so the exporter includes all of
        /// them. CSV writes into exportFolderPath with isExportToOneFile false rather than into one
        /// named file.
        /// </summary>
        private void exportCSV()
        {
            getSolutionName();
            ObservableCollection<Projects> projectObsCollection = new ObservableCollection<Projects>();
            foreach (AnalyzedProject analyzedPrj in analyzedProjectList)
            {
                projectObsCollection.Add(new Projects(analyzedPrj.projectName));
            }
            foreach (Projects prj in projectObsCollection)
            {
                prj.isChecked = true;
            }

            {
                try
                {
                    IExport exporter = new ExportToCSV();
                    ExportProperties exportProperties = new ExportProperties();
                    exportProperties.sender = null;
                    exportProperties.projectList = projectObsCollection;
                    exportProperties.folderPath = inputCommand.exportFolderPath;
                    exportProperties.analyzedProjectList = analyzedProjectList;
                    exportProperties.isExportToOneFile = false;
                    exportProperties.solutionName = null;
                    exportProperties.exportFileName = null;
                    exporter.export(exportProperties);
                }
                catch (Exception ex)
                {
                    Console.Out.WriteLine("Exception occurred while exporting results!!" + ex.Message);
                    Logger.getInstance().log("WellarexConsole - Exception occurred while exporting results!!" + ex.Message);
                    Logger.getInstance().log(inputCommand.exportFolderPath);
                    System.Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Same sequence as the CSV path, ending in exportXML.
        /// </summary>
        private void analyzeSolutionExportXML()
        {
            Logger.getInstance().log("WellarexConsole - Export XML - Start");
            appManager.SolutionName = inputCommand.solutionPath;
            List<string> prjList = this.getProjects(appManager.SolutionName);
            if (prjList.Count <= 0)
            {
                Logger.getInstance().log("WellarexConsole - The application could not find any project to analyze; kindly check the input parameters");
                Console.Out.WriteLine("The application could not find any project to analyze; kindly check the input parameters.");
                System.Environment.Exit(1);
            }
            analyzeProjects(prjList);
            prepareAnalyzedProjects();
            if (IsLicenseRestrictionsApplicable())
            {
                Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                Logger.getInstance().log("WellarexConsole - " + AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                System.Environment.Exit(1);
            }
            exportXML();
            Logger.getInstance().log("WellarexConsole - Export XML - End");
        }

        /// <summary>
        /// Builds the same all-checked project list, then writes one XML file to the name given as
        /// the third argument; no folder path is set.
        /// </summary>
        private void exportXML()
        {
            getSolutionName();
            ObservableCollection<Projects> projectObsCollection = new ObservableCollection<Projects>();
            foreach (AnalyzedProject analyzedPrj in analyzedProjectList)
            {
                projectObsCollection.Add(new Projects(analyzedPrj.projectName));
            }
            foreach (Projects prj in projectObsCollection)
            {
                prj.isChecked = true;
            }

            {
                try
                {
                    IExport exporter = new ExportToXML();
                    ExportProperties exportProperties = new ExportProperties();
                    exportProperties.sender = null;
                    exportProperties.projectList = projectObsCollection;
                    exportProperties.folderPath = null;
                    exportProperties.analyzedProjectList = analyzedProjectList;
                    exportProperties.isExportToOneFile = true;
                    exportProperties.solutionName = null;
                    exportProperties.exportFileName = inputCommand.exportFileName;
                    exporter.export(exportProperties);
                }
                catch (Exception ex)
                {
                    Console.Out.WriteLine("Exception occurred while exporting results!!" + ex.Message);
                    Logger.getInstance().log("WellarexConsole - Exception occurred while exporting results!!" + ex.Message);
                    System.Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Same sequence as the other single-run paths, ending in the Excel export in export().
        /// </summary>
        private void analyzeSolutionExportExcel()
        {
            Logger.getInstance().log("WellarexConsole - Export Excel - Start");
            appManager.SolutionName = inputCommand.solutionPath;
            List<string> prjList = this.getProjects(inputCommand.solutionPath);
            if (prjList.Count <= 0)
            {
                Logger.getInstance().log("WellarexConsole - The application could not find any project to analyze; kindly check the input parameters");
                Console.Out.WriteLine("The application could not find any project to analyze; kindly check the input parameters.");
                System.Environment.Exit(1);
            }
            analyzeProjects(prjList);
            prepareAnalyzedProjects();
            
            if (IsLicenseRestrictionsApplicable())
            {
                Logger.getInstance().log("WellarexConsole - " + AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                Console.Out.WriteLine(AppConstants.LIMITED_FUNCTIONALITY_TRIAL);
                System.Environment.Exit(1);
            }
            export();
            Logger.getInstance().log("WellarexConsole - Export Excel - End");
        }

              

        #region Validation of license

        private void printInputCommand()
        {
            Logger.getInstance().log(inputCommand.solutionPath);
            Logger.getInstance().log(inputCommand.exportFileName);
            Logger.getInstance().log(inputCommand.exportFolderPath);
        }

        /// <summary>
        /// appManager is created only after verify succeeds, and every later use of appManager
        /// relies on that. A missing or expired license exits with code 1 before any project is
        /// read.
        /// </summary>
        private void validateLicense()
        {
            TelteRex.Licensing.License license = new TelteRex.Licensing.License();
            if (!license.verify())
            {
                Console.Out.WriteLine("Wellarex:The application could not find a valid license or the license has expired.");
                Logger.getInstance().log("WellarexConsole - Wellarex:The application could not find a valid license or the license has expired.");
                System.Environment.Exit(1);
            }
            appManager = new AppManager();
            appManager.LicenseType = license.getLicenseType();
            Logger.getInstance().log("WellarexConsole - License type identified: " + appManager.LicenseType.ToString());

        }

        #endregion

        #region Export

        /// <summary>
        /// Excel export checks every project, writes one file named by the third argument, and
        /// passes along the name derived from the solution or batch file path as solutionName.
        /// </summary>
        public void export()
        {
            ObservableCollection<Projects> projectObsCollection = new ObservableCollection<Projects>();
            foreach (AnalyzedProject analyzedPrj in analyzedProjectList)
            {
                projectObsCollection.Add(new Projects(analyzedPrj.projectName));
            }
            foreach (Projects prj in projectObsCollection)
            {
                prj.isChecked = true;
            }

            {
                string xmlFileName = getSolutionName();
                
                try
                {

                    IExport exporter = new ExportToExcel();
                    ExportProperties exportProperties = new ExportProperties();
                    exportProperties.sender = null;
                    exportProperties.projectList = projectObsCollection;
                    exportProperties.folderPath = null;
                    exportProperties.analyzedProjectList = analyzedProjectList;
                    exportProperties.isExportToOneFile = true;
                    exportProperties.solutionName = xmlFileName;
                    exportProperties.exportFileName = inputCommand.exportFileName;
                    exporter.export(exportProperties);
                }
                catch (Exception ex)
                {
                    Console.Out.WriteLine("Exception occurred while exporting results!!" + ex.Message);
                    Logger.getInstance().log("WellarexConsole - Exception occurred while exporting results!!" + ex.Message);
                    System.Environment.Exit(1);
                }

            }
        }

        /// <summary>
        /// Uses the solution path when one was given and the batch file path otherwise. Example:
        /// C:\s\App.sln gives "App", and C:\b\run.txt gives "run".
        /// </summary>
        private String getSolutionName()
        {
            String solutionName = null;
            if (inputCommand.solutionPath == null)
            {
                solutionName = getSolutionNameFromPath(inputCommand.batchFilePath);
            }
            else
            {
                solutionName = getSolutionNameFromPath(inputCommand.solutionPath);
            }
            return solutionName;
        }

        /// <summary>
        /// Takes the text from the last directory separator onward and drops its first character
        /// (the separator) and its last four characters. Example: for C:\s\App.sln, fileName is
        /// "\App.sln" (length 8) and Substring(1, 3) gives "App". A path without a separator is
        /// returned whole, extension included.
        /// </summary>
        private string getSolutionNameFromPath(string solutionPath)
        {
            if (solutionPath == null)
            {
                return null;
            }
            int slashIndex = solutionPath.LastIndexOf(Path.DirectorySeparatorChar);
            if (slashIndex < 0)
            {
                return solutionPath;
            }
            else 
            {
                String fileName = solutionPath.Substring(slashIndex);
                return fileName.Substring(1, fileName.Length - 5);
            }

        }
        #endregion
        #region Project and sm

        /// <summary>
        /// For a solution path, reads the .sln text and takes the path group of each
        /// Project("{GUID}") = "Name", "path.csproj" line; entries that are not .csproj, such as
        /// solution folders, do not match. Backslashes become the platform separator, and relative
        /// paths are joined to the solution's folder and normalized. Example: ..\Lib\Lib.csproj
        /// next to C:\s\App.sln becomes C:\Lib\Lib.csproj. With a null path it returns the batch
        /// [Projects] list itself, not a copy.
        /// </summary>
        private List<string> getProjects(string solutionName)
        {
            if (solutionName != null)
            {
                List<string> list = new List<string>();
                var content = File.ReadAllText(solutionName);
                // The GUID part allows only word characters and hyphens inside the braces; group 1
                // captures the display name and is not used.
                var projectRegex = new Regex("Project\\(\"\\{[\\w-]*\\}\"\\) = \"([\\w _]*.*)\", \"(.*\\.csproj)\"", RegexOptions.Compiled);
                var projectMatches = projectRegex.Matches(content).Cast<Match>();
                var projectPaths = projectMatches.Select(x => x.Groups[2].Value.Replace('\\', Path.DirectorySeparatorChar)).ToList();
                for (var i = 0; i < projectPaths.Count; i++)
                {
                    if (!Path.IsPathRooted(projectPaths[i]))
                    {
                        projectPaths[i] = Path.Combine(Path.GetDirectoryName(solutionName),
                            projectPaths[i]);
                    }
                    projectPaths[i] = Path.GetFullPath(projectPaths[i]);
                    list.Add(projectPaths[i]);
                }
                return list;
            }
            else
            {
                return batchOptions.projectPathList;
            }
        }

        /// <summary>
        /// Uses one SM_ProjectList for all projects, so each project is created in the same
        /// collection. Projects that fail to load are logged and skipped; the others get a
        /// first-pass source model and clone sets at once. generateSourceModelSecondPass runs only
        /// after the loop, when every loadable project has its first-pass model.
        /// </summary>
        private void analyzeProjects(List<string> prjList)
        {
            Logger.getInstance().log("WellarexConsole - Analyzing projects - Start");
            this.projectList = new List<SM_Project>();
            analyzedProjectList = new List<AnalyzedProject>();
            SM_ProjectList projectFactory = new SM_ProjectList();
            
            foreach (string prjName in prjList)
            {
                SM_Project project = analyzeProject(prjName, projectFactory);
                if (project != null)
                {
                    this.projectList.Add(project);
                    List<CloneSet> cloneSetList = getClones(project);
                    AnalyzedProject analyzedProject = new AnalyzedProject(project, cloneSetList);
                    analyzedProjectList.Add(analyzedProject);
                    Logger.getInstance().log("WellarexConsole - Analyzing projects - Adding analyzed project: " + project.name);
                }
                else
                {
                    Logger.getInstance().log("WellarexConsole - Analyzing projects - Could not analyze project: " + prjName);
                }

            }
            foreach (SM_Project project in this.projectList)
            {
                project.generateSourceModelSecondPass();
            }
            Logger.getInstance().log("WellarexConsole - Analyzing projects - End");
        }

        /// <summary>
        /// Loads the project and builds its first-pass model. On failure it removes the project
        /// from the shared list, unloads it, prints its error message and returns null, which
        /// analyzeProjects treats as a skip.
        /// </summary>
        private SM_Project analyzeProject(string prjName, SM_ProjectList allProjectList)
        {
            SM_Project prj = allProjectList.createProject(prjName);
            if (prj.loadProject())
            {
                prj.generateSourceModel();
                return prj;
            }
            
            allProjectList.removeProject(prj);
            prj.unloadProject();
            Console.Out.WriteLine("The selected project " + prjName + " could not be analyzed.\n" + prj.getErrorMessage());
            Logger.getInstance().log("WellarexConsole - The selected project " + prjName + " could not be analyzed.\n" + prj.getErrorMessage());
            return null;
        }

        /// <summary>
        /// Feeds type definitions to a clone detector configured with the stored duplicate
        /// threshold and returns its clone sets. The per-file flag means only the first type met in
        /// each source file passes its definition; later types from the same file keep
        /// typeDefinition null and are skipped. The flag is not reset here, so a file marked in an
        /// earlier call is skipped as well.
        /// </summary>
        private List<CloneSet> getClones(SM_Project project)
        {
            int progress = 0;
            SmellThresholdDTO thresholdDTO = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            WellarexCloneDetector cloneDetector = new WellarexCloneDetector(thresholdDTO.DUP_ABS_Threshold);
            foreach (SM_Namespace nameSpace in project.getAllNamespaces())
            {
                foreach (SM_Type type in nameSpace.getAllTypes())
                {
                    string typeDefinition = null;
                    if (!type.getSourceFile().isFileProcessedForCloneAnalysis())
                    {
                        typeDefinition = type.getDefinition();
                        type.getSourceFile().setIsFileProcessedForCloneAnalysis();
                    }
                    if (typeDefinition != null)
                    {
                        cloneDetector.setData(type, typeDefinition, ref progress);
                    }
                }
            }
            return cloneDetector.getClones();
        }

        #endregion
        #region Prepare Analyzed Project
        /// <summary>
        /// Computes metrics, then design smells, then implementation smells for each project;
        /// unlike the trend path, hotspots are not computed here.
        /// </summary>
        private void prepareAnalyzedProjects()
        {
            foreach (AnalyzedProject analyzedProject in this.analyzedProjectList)
            {
                Logger.getInstance().log("WellarexConsole - Analyzing project " + analyzedProject.projectName + " to detect smells and compute metrics");
                analyzedProject.computeMetrics();
                analyzedProject.detectDesignSmells();
                analyzedProject.detectImplSmells();
            }
        }
        #endregion

        #region common
        private bool IsLicenseRestrictionsApplicable()
        {
            double totalLOC = getTotalLOC();
            // A trial license with more than 50000 total lines is restricted. Example: projects of
            // 30000 and 25000 lines give 55000, and the run exits.
            if (appManager.LicenseType.Equals(LicenseType.Trial) && totalLOC > 50000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a summary for every analyzed project and returns the total line count from the
        /// combined solution summary.
        /// </summary>
        private double getTotalLOC()
        {
            List<AnalyzedProjectSummary> analyzedProjectSummaryList = prepareProjectSummary(analyzedProjectList);
            AnalyzedSolutionSummary analyzedSln = null;
            if (isBatchAnalysisMode)
            {
                analyzedSln = new AnalyzedSolutionSummary(appManager.BatchFile, analyzedProjectSummaryList);
            }
            else
            {
                analyzedSln = new AnalyzedSolutionSummary(appManager.SolutionName, analyzedProjectSummaryList);
            }
            return analyzedSln.totalLOC;
        }

        /// <summary>
        /// Each summary is computed right after it is created and before it is added, so the list
        /// holds finished summaries.
        /// </summary>
        private List<AnalyzedProjectSummary> prepareProjectSummary(List<AnalyzedProject> analyzedPrjList)
        {
            List<AnalyzedProjectSummary> analyzedProjectSummaryList = new List<AnalyzedProjectSummary>();
            foreach (AnalyzedProject analyzedPrj in analyzedPrjList)
            {
                AnalyzedProjectSummary aps = new AnalyzedProjectSummary(analyzedPrj);
                aps.computeSummary();
                analyzedProjectSummaryList.Add(aps);
            }
            return analyzedProjectSummaryList;
        }
        #endregion
        #endregion

        #endregion
        #endregion
    }
}
