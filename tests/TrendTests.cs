/*
 * Drives the console's -trend mode end to end and checks the CSV files it writes. Each test writes
 * a batch file of bracketed sections, runs the console with it and an export folder, then reads
 * the exit code and the CSVs. Versions come either from listed solution paths or from commits of a
 * git repository, and addEmptyCatch makes the newer version differ from the older one.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Wellarex.Tests
{
    public class TrendTests
    {
        /// <summary>
        /// Inserted into Main: a try around shape.init() with an empty catch, indented to fit the
        /// method body.
        /// </summary>
        private const string EMPTY_CATCH = "            try\n            {\n                shape.init();\n            }\n            catch (System.Exception)\n            {\n            }\n";

        /// <summary>Adds an empty catch block to Program.Main of the sample at that folder.</summary>
        private static void addEmptyCatch(string sampleFolder)
        {
            string program = Path.Combine(sampleFolder, "App", "Program.cs");
            // The marker ends the area(..., 8, 9) call, so the block follows that statement; it
            // only matches a bare \n line ending, and without a match the file stays unchanged.
            File.WriteAllText(program, File.ReadAllText(program).Replace("8, 9));\n", "8, 9));\n" + EMPTY_CATCH));
        }

        /// <summary>
        /// The added empty catch must be reported as Introduced, unchanged smells as Remained, and
        /// the exempt Core project not at all.
        /// </summary>
        [Fact]
        public void trendOverListedSolutionsMarksTheAddedSmellIntroduced()
        {
            string folder = ConsoleRunner.newFolder();
            ConsoleRunner.copySample(folder);
            // Renaming the first copy to v1 frees the Sample folder, so the second copy lands
            // there and is the one edited.
            Directory.Move(Path.Combine(folder, "Sample"), Path.Combine(folder, "v1"));
            string v2 = ConsoleRunner.copySample(folder);
            addEmptyCatch(Path.Combine(folder, "Sample"));
            string output = Path.Combine(folder, "out");
            Directory.CreateDirectory(output);
            string batch = Path.Combine(folder, "trend.txt");
            File.WriteAllText(batch, "[Solutions for trend analysis]\n1.0;" + Path.Combine(folder, "v1", "Sample.sln") + "\n2.0;" + v2 + "\n[Exempt projects]\nCore\n");

            var (exitCode, text) = ConsoleRunner.run(folder, batch, "-trend", output);

            Assert.Equal(0, exitCode);
            string[] v2Smells = File.ReadAllLines(Path.Combine(output, "Wellarex_ImplSmellsTrend_2.0.csv"));
            Assert.Contains("Empty Catch Block,App,Program,Main,Introduced", v2Smells);
            Assert.Contains("Magic Number,App,Program,Main,Remained", v2Smells);
            Assert.DoesNotContain(v2Smells, l => l.Contains("Core.Shapes"));
            Assert.All(File.ReadAllLines(Path.Combine(output, "Wellarex_ImplSmellsTrend_1.0.csv")).Skip(1), l => Assert.EndsWith(",Introduced", l));
            Assert.True(File.Exists(Path.Combine(output, "Wellarex_DesignSmellsTrend_2.0.csv")));
            string[] summary = File.ReadAllLines(Path.Combine(output, "Wellarex_TrendSummary.csv"));
            // In each row the fourth count is the sum of the first three: 8+0+0=8 for 1.0 and
            // 1+8+0=9 for 2.0.
            Assert.StartsWith("1.0,8,0,0,8,", summary[1]);
            Assert.StartsWith("2.0,1,8,0,9,", summary[2]);
        }

        /// <summary>
        /// The same solution is both versions, so the 26000 passed to writeLongSolution counts
        /// twice: 52000 exceeds the 50000 in the expected message, where 26000 alone would not.
        /// </summary>
        [Fact]
        public void trendTrialLimitSumsTheLinesOfAllVersions()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.writeLongSolution(folder, "Half", 26000);
            string batch = Path.Combine(folder, "trend.txt");
            File.WriteAllText(batch, "[Solutions for trend analysis]\na;" + sln + "\nb;" + sln + "\n");

            var (exitCode, output) = ConsoleRunner.run(folder, batch, "-trend", folder);

            Assert.Equal(1, exitCode);
            Assert.Contains("The trial version allows you to analyze an application lesser than 50000 lines", output);
            Assert.False(File.Exists(Path.Combine(folder, "Wellarex_TrendSummary.csv")));
        }

        /// <summary>
        /// Fails the test on a non-zero git exit; the -c pairs give every call a commit identity,
        /// and ArgumentList passes each argument to git as one unquoted item.
        /// </summary>
        private static void git(string folder, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("git") { WorkingDirectory = folder };
            foreach (string arg in new[] { "-c", "user.name=test", "-c", "user.email=test@localhost" }.Concat(args))
                info.ArgumentList.Add(arg);
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// Two commits, the second adding the empty catch; the batch asks for two versions to be
        /// chosen automatically.
        /// </summary>
        [Fact]
        public void gitTrendChecksOutEachChosenCommitAndAnalysesIt()
        {
            string folder = ConsoleRunner.newFolder();
            ConsoleRunner.copySample(folder);
            string repo = Path.Combine(folder, "Sample");
            git(repo, "init", "-q");
            git(repo, "add", "-A");
            git(repo, "commit", "-q", "-m", "first");
            addEmptyCatch(repo);
            git(repo, "commit", "-q", "-a", "-m", "second");
            // The temp folder does not exist yet: the run creates it.
            string temp = Path.Combine(folder, "temp");
            string output = Path.Combine(folder, "out");
            Directory.CreateDirectory(output);
            string batch = Path.Combine(folder, "git.txt");
            File.WriteAllText(batch, "[Git repo path]\n" + repo + "\n[Temp folder path]\n" + temp + "\n[Git bash path]\n/bin/bash\n[Auto choose versions]\n2\n");

            // The export folder is given relative to the folder the console runs in.
            var (exitCode, text) = ConsoleRunner.run(folder, batch, "-trend", "out");

            Assert.Equal(0, exitCode);
            string[] summary = File.ReadAllLines(Path.Combine(output, "Wellarex_TrendSummary.csv"));
            Assert.Equal(3, summary.Length);
            string older = summary[1].Split(',')[0], newer = summary[2].Split(',')[0];
            // Each version name must name one subfolder of temp; sorting both sides makes the
            // check independent of row order and of GetDirectories order.
            Assert.Equal(new[] { older, newer }.OrderBy(v => v), Directory.GetDirectories(temp).Select(Path.GetFileName).OrderBy(v => v));
            Assert.DoesNotContain("Empty Catch Block,App,Program,Main", string.Join("\n", File.ReadAllLines(Path.Combine(output, "Wellarex_ImplSmellsTrend_" + older + ".csv"))));
            Assert.Contains("Empty Catch Block,App,Program,Main,Introduced", File.ReadAllLines(Path.Combine(output, "Wellarex_ImplSmellsTrend_" + newer + ".csv")));
            Assert.True(File.Exists(Path.Combine(output, "Wellarex_DesignSmellsTrend_" + newer + ".csv")));
        }
    }
}
