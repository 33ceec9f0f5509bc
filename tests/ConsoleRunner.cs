using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Wellarex.Tests
{
    /// <summary>
    /// Runs the built console as a user does (dotnet WellarexConsole.dll ARGS), in a folder of
    /// its own whose settings folder is empty, so stored thresholds of this machine play no part.
    /// </summary>
    static class ConsoleRunner
    {
        public static string newFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wellarex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Copies a solution of tests/data (by default Sample: two projects, App referencing Core) and returns its .sln path.</summary>
        public static string copySample(string folder, string name = "Sample")
        {
            string source = Path.Combine(AppContext.BaseDirectory, "data", name);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, name, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return Path.Combine(folder, name, name + ".sln");
        }

        /// <summary>Writes a one-project solution NAME.sln whose single class holds that many comment lines, and returns its path.</summary>
        public static string writeLongSolution(string folder, string name, int lines)
        {
            Directory.CreateDirectory(Path.Combine(folder, name));
            File.WriteAllText(Path.Combine(folder, name, name + ".csproj"),
                "<Project ToolsVersion=\"12.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup><Compile Include=\"" + name + ".cs\" /></ItemGroup></Project>");
            File.WriteAllText(Path.Combine(folder, name, name + ".cs"), "namespace " + name + "\n{\n    class " + name + "\n    {\n"
                + string.Concat(Enumerable.Range(0, lines).Select(i => "        // " + i + "\n")) + "    }\n}\n");
            string sln = Path.Combine(folder, name + ".sln");
            File.WriteAllText(sln, "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"" + name + "\", \"" + name + "\\" + name + ".csproj\", \"{33333333-3333-3333-3333-333333333333}\"\nEndProject\n");
            return sln;
        }

        public static (int exitCode, string output) run(string folder, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "WellarexConsole.dll"));
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            info.Environment["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
