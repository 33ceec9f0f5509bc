using System;
using System.Diagnostics;
using System.IO;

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

        /// <summary>Copies the sample solution (two projects, App referencing Core) and returns its .sln path.</summary>
        public static string copySample(string folder)
        {
            string source = Path.Combine(AppContext.BaseDirectory, "data", "Sample");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, "Sample", Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return Path.Combine(folder, "Sample", "Sample.sln");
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
