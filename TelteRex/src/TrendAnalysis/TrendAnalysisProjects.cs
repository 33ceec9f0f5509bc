/*
 * Builds one TrendAnalysisUnit per selected version, from a solution path expanded by
 * Utils.getAllProjects or from an explicit list of project paths. For each project that is not
 * exempted, it loads the project, builds the source model and collects clones. Once every project
 * of that version has been loaded, it runs the second model pass on each of them. totalProjects
 * and countAnalyzedPrjs expose progress, and the count also advances for exempted and failed
 * projects. The cancel flag is never reset, so after initiateCancel the later versions are still
 * added to the result, but with empty project lists.
 */
using TelteRex.DesignSmellsNS;
using WellarexCodeCloneDetector;
using IxteNor;
using TelteRex.Preferences;
using SourceModel;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace TelteRex.TrendAnalysis
{
    public class TrendAnalysisProjects
    {
        /// <summary>
        /// Set by initiateCancel and read only between projects, so a project already being
        /// analyzed finishes first.
        /// </summary>
        private bool isCancelled=false;

        public int totalProjects { get; set; }

        public int countAnalyzedPrjs { get; set; }


        public List<TrendAnalysisUnit> analyzeProjects_trend(BackgroundWorker worker, List<SelectedSolution> selectedSolutionList, List<string> exemptPrjList)
        {
            List<TrendAnalysisUnit> dtoList = new List<TrendAnalysisUnit>();
            // getAllProjects is called here to count and again below to analyze, so each
            // solution's project list is resolved twice.
            totalProjects = countTotalProjects(selectedSolutionList);
            countAnalyzedPrjs = 0;
            foreach (SelectedSolution selectedSolution in selectedSolutionList)
            {
                TrendAnalysisUnit dto = new TrendAnalysisUnit();
                dto.projectList = new List<SM_Project>();
                dto.analyzedProjectList = new List<AnalyzedProject>();
                dto.version = selectedSolution.version;

                // Project paths are resolved from the solution file.
                List<String> projectList = Utils.getAllProjects(selectedSolution.path);

                analyzeProjects_Trend(worker, exemptPrjList, dtoList, dto, projectList);
            }

            return dtoList;
        }

        public List<TrendAnalysisUnit> analyzeProjects_trend(BackgroundWorker worker, List<SelectedProjects> selectedProjectsList, List<string> exemptPrjList)
        {
            List<TrendAnalysisUnit> dtoList = new List<TrendAnalysisUnit>();
            totalProjects = countTotalProjects(selectedProjectsList);
            countAnalyzedPrjs = 0;
            foreach (SelectedProjects selectedProject in selectedProjectsList)
            {
                TrendAnalysisUnit dto = new TrendAnalysisUnit();
                dto.projectList = new List<SM_Project>();
                dto.analyzedProjectList = new List<AnalyzedProject>();
                dto.version = selectedProject.version;

                List<String> projectList = selectedProject.projectPaths;
                
                System.Console.Out.WriteLine("Analyzing projects in version: " + selectedProject.version);

                analyzeProjects_Trend(worker, exemptPrjList, dtoList, dto, projectList);
            }

            return dtoList;
        }


        /// <summary>
        /// Shared by both public overloads. It fills dto for one version and appends it to dtoList
        /// even when cancelled or when no project loaded. A new SM_ProjectList is created per call,
        /// so projects of different versions are never held in the same list.
        /// </summary>
        private void analyzeProjects_Trend(BackgroundWorker worker, List<string> exemptPrjList, List<TrendAnalysisUnit> dtoList, TrendAnalysisUnit dto, List<string> projectList){
            SM_ProjectList allProjectList = new SM_ProjectList();
                foreach (string prj in projectList)
                {
                    if (isCancelled)
                        break;

                    if (!isProjectExempted(prj, exemptPrjList))
                    {
                        SM_Project curProject = analyzeProject(prj, allProjectList, worker);
                        // analyzeProject returns null when loading fails; such projects get no
                        // model and no clones but still count as analyzed.
                        if (curProject !=null){
                            dto.projectList.Add(curProject);
                            List<CloneSet> cloneSetList = getClones(curProject);
                            AnalyzedProject item = new AnalyzedProject(curProject, cloneSetList);

                            dto.analyzedProjectList.Add(item);
                        }
                    }
                    countAnalyzedPrjs++;
                
                }

                // The second pass runs only after every project of this version has been loaded
                // into the shared allProjectList.
                foreach (SM_Project curSMProject in dto.projectList)
                {
                    if (isCancelled)
                        break;
                    curSMProject.generateSourceModelSecondPass();
                }

                dtoList.Add(dto);
        }

        /// <summary>
        /// Strips ".csproj" and any leading directories, e.g. "src\App\App.csproj" gives "App"
        /// where the separator is '\'; any other path is returned unchanged.
        /// </summary>
        private string getProjectName(string path){
            string fileName = null;
            if (path.EndsWith(".csproj"))
            {
                fileName = path.Substring(0, path.Length - ".csproj".Length);
            }
            if (fileName != null) {
                string[] chars = fileName.Split(System.IO.Path.DirectorySeparatorChar);
                if (chars.Length > 0)
                {
                    return chars[chars.Length - 1];
                }
            }
            

            return path;
        }

        private int countTotalProjects(List<SelectedProjects> selectedProjectsList)
        {
            int count = 0;
            foreach (SelectedProjects selSolution in selectedProjectsList)
            {
                count += selSolution.projectPaths.Count;
            }
            return count;
        }

        /// <summary>
        /// Matches by substring and case-sensitively, so an exempt entry "Test" excludes both
        /// "App.Tests" and "MyTestLib".
        /// </summary>
        private bool isProjectExempted(string projectPath, List<string> exemptPrjList){

            string prjName = getProjectName(projectPath);

            foreach (string exemptedPrj in exemptPrjList)
            {
                if (prjName.Contains(exemptedPrj))
                    return true;
            }

            return false;
        }

        private int countTotalProjects(List<SelectedSolution> selectedSolutionList)
        {
            int count = 0;
            foreach (SelectedSolution selSolution in selectedSolutionList)
            {
                count += Utils.getAllProjects(selSolution.path).Count;
            }
            return count;
        }

        public void initiateCancel()
        {
            isCancelled = true;
        }

        /// <summary>
        /// On success the project stays in allProjectList and is returned with its first-pass model
        /// built. On failure it is removed from the list, unloaded and logged with a message chosen
        /// by exception type and help keyword, and null is returned.
        /// </summary>
        private SM_Project analyzeProject(String prjName,SM_ProjectList allProjectList,BackgroundWorker worker)
        {
            SM_Project curProject = allProjectList.createProject(prjName);
            if (curProject.loadProject())
            {
                curProject.setBackgroundWorker(worker);
                curProject.generateSourceModel();
                return curProject;
            }
            else
            {
                allProjectList.removeProject(curProject);
                curProject.unloadProject();
                if (curProject.getExceptionType().Equals("Exception_InvalidProject"))
                {
                    if (curProject.getErrorHelpKeyword().Equals("MSBuild.ProjectUpgradeNeeded"))
                    {
                        Logger.getInstance().log("The selected project " + prjName + " could not be analyzed." +
                        "\nPlease try to open the project in latest Visual Studio IDE, possibly convert/fix the project, and try to analyze again.");


                    }
                    else if (curProject.getErrorHelpKeyword().Equals("MSBuild.ImportedProjectNotFound"))
                    {
                        Logger.getInstance().log("An imported component of the selected project " + prjName + " was not found and thus the project could not be analyzed.\n" + curProject.getErrorMessage());
                    }
                    else
                    {
                        Logger.getInstance().log("The selected project " + prjName + " could not be analyzed.\n" + curProject.getErrorMessage());
                    }
                }
                else
                {
                    Logger.getInstance().log("The selected project " + prjName + " could not be analyzed.\n" + curProject.getErrorMessage());
                }


                
            }

            return null;
        }

        /// <summary>
        /// Feeds type definitions to a clone detector built with the DUP_ABS threshold and returns
        /// its clone sets.
        /// </summary>
        private List<CloneSet> getClones(SM_Project project)
        {

            int totalDupFiles = 0;

            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            WellarexCloneDetector cloneDetector = new WellarexCloneDetector(dto.DUP_ABS_Threshold);

            foreach (SM_Namespace space in project.getAllNamespaces())
            {
                foreach (SM_Type type in space.getAllTypes())
                {
                    string typeBody = null;
                    // A source file is marked when its first type is seen, so only that type's
                    // definition is passed and later types in the same file are skipped.
                    if (!type.getSourceFile().isFileProcessedForCloneAnalysis())
                    {
                        typeBody = type.getDefinition();
                        type.getSourceFile().setIsFileProcessedForCloneAnalysis();
                    }
                    if (typeBody != null)
                    {
                        cloneDetector.setData(type, typeBody, ref totalDupFiles);
                    }
                }
            }
            return cloneDetector.getClones();
        }

    }
}
