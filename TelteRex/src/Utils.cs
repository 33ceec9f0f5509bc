/*
 * Reads a solution file and returns the full paths of the .csproj projects it lists, in file
 * order.
 */
using SourceModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TelteRex
{
    class Utils
    {
        public static List<string> getAllProjects(string solutionPath)
        {
            List<string> projPathCollection = new List<string>();
            string solutionText = File.ReadAllText(solutionPath);
            // Matches entries shaped Project("{guid}") = "name", "path.csproj"; group 2 holds the
            // project path, and entries whose path does not end in .csproj are skipped.
            var re = new System.Text.RegularExpressions.Regex("Project\\(\"\\{[\\w-]*\\}\"\\) = \"([\\w _]*.*)\", \"(.*\\.csproj)\"", System.Text.RegularExpressions.RegexOptions.Compiled);
            var matches = re.Matches(solutionText).Cast<System.Text.RegularExpressions.Match>();
            var projects = matches.Select(x => x.Groups[2].Value.Replace('\\', Path.DirectorySeparatorChar)).ToList();
            for (int i = 0; i < projects.Count; i++)
            {
                // Relative paths resolve against the solution's folder: /src/App.sln with
                // Lib\Lib.csproj gives /src/Lib/Lib.csproj on Unix.
                if (Path.IsPathRooted(projects[i]) == false)
                {
                    projects[i] = Path.Combine(Path.GetDirectoryName(solutionPath), projects[i]);
                }

                projPathCollection.Add(Path.GetFullPath(projects[i]));
            }
            return projPathCollection;
        }

    }
}
