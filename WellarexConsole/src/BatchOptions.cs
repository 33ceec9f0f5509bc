/*
 * A settings holder for a batch run: project paths, selected solutions and projects, versions,
 * exempt projects, Git repository, Git Bash and temp folder paths, and version auto-choice
 * settings.
 */
using System.Collections.Generic;
using TelteRex.TrendAnalysis;

namespace WellarexConsole
{
    class BatchOptions
    {
        public List<string> projectPathList { get; set; }
        public List<SelectedSolution> solutionList { get; set; }
        public string gitRepoPath { get; set; }

        /// <summary>
        /// Creates four of the lists so callers can add to them without null checks;
        /// selectedProjectsList and the string paths remain null until assigned.
        /// </summary>
        public BatchOptions()
        {
            projectPathList = new List<string>();
            solutionList = new List<SelectedSolution>();
            versionList = new List<string>();
            exemptProjectList = new List<string>();
        }

        public List<string> versionList { get; set; }
        public string tempFolderPath { get; set; }
        public string gitBashPath { get; set; }
        public List<string> exemptProjectList { get; set; }
        public List<SelectedProjects> selectedProjectsList { get; set; }
        public int autoChooseVersions { get; set; }
        public bool IsAutoChooseVersionsMode { get; set; }
    }
}
