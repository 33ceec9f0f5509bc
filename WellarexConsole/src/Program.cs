/*
 * Console entry point. Main registers an MSBuild instance, then either stops on an empty argument
 * list or passes the arguments to a WellarexConsole object and runs it. An empty list prints usage
 * text, writes a log entry and exits with code 1; otherwise the run ends with exit code 0. Three
 * private helpers each check a three-argument list for one export flag and end the process if the
 * count is wrong.
 */
using System;
using IxteNor;

namespace WellarexConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            // An MSBuild instance must be registered before any MSBuild types load, so this runs
            // first, before the console object is created.
            Microsoft.Build.Locator.MSBuildLocator.RegisterDefaults();
            WellarexConsole wellarexConsole = new WellarexConsole();

            // Without this check, interpretInputArgs would receive an empty array, so usage is
            // printed and the process stops here.
            if(args.Length == 0)
            {
                usageInstructions();
                IxteNor.Logger.getInstance().log("WellarexConsole - Argument length zero!!");
                Environment.Exit(1);
            }

            // The arguments must be interpreted before execute is called, since the console object
            // receives them only through this call.
            wellarexConsole.interpretInputArgs(args);
            wellarexConsole.execute();

            Environment.Exit(0);
        }

        /// <summary>
        /// Returns true only when there are exactly three arguments and the second is "-X",
        /// compared case-sensitively. For example, {"a.sln", "-X", "out.xml"} gives true and "-x"
        /// gives false. Two or four arguments print an error and exit with code 1.
        /// </summary>
        private bool isExportXML(string[] args)
        {
            if (args.Length == 3)
            {
                if (args[1].Equals("-X"))
                    return true;
                return false;
            }
            else
            {
                Console.Out.WriteLine("Parameter error!! Please see usage instructions by typing \"WellarexConsole\" on console.");
                Environment.Exit(1);
                return false;
            }
        }

        /// <summary>
        /// Same length check as isExportXML, but it tests the second argument for "-C".
        /// </summary>
        private bool isExportCSV(string[] args)
        {
            if (args.Length == 3)
            {
                if (args[1].Equals("-C"))
                    return true;
                return false;
            }
            else
            {
                Console.Out.WriteLine("Parameter error!! Please see usage instructions by typing \"WellarexConsole\" on console.");
                Environment.Exit(1);
                return false;
            }
        }

        /// <summary>
        /// Same length check as isExportXML, but it tests the second argument for "-E".
        /// </summary>
        private bool isExportExcel(string[] args)
        {
            if (args.Length == 3)
            {
                if (args[1].Equals("-E"))
                    return true;
                return false;
            }
            else
            {
                Console.Out.WriteLine("Parameter error!! Please see usage instructions by typing \"WellarexConsole\" on console.");
                Environment.Exit(1);
                return false;
            }
        }

        /// <summary>
        /// Prints the expected argument layout; Main shows it only when no arguments were given.
        /// </summary>
        private static void usageInstructions()
        {
            Console.Out.WriteLine(
                "Usage: WellarexConsole " +
                "<InputArg> [-trend] <ExportOption> <ExportPath>");
            Console.Out.WriteLine("  where <InputArg> is either -");
            Console.Out.WriteLine("\t Solution file name with path in double quotes, or");
            Console.Out.WriteLine("\t Wellarex batch file name with path in double quotes.");
            Console.Out.WriteLine("\t [-trend] enforces trend analysis (optional; works with Wellarex batch file).");
            Console.Out.WriteLine("  and <ExportOption> is either -");
            Console.Out.WriteLine("\t -E \t to export analysis results in an Excel sheet, or");
            Console.Out.WriteLine("\t -X \t to export analysis results in an XML file");
            Console.Out.WriteLine("\t -C \t to export analysis results in CSV files");
            Console.Out.WriteLine(
                "  and <ExportPath> refers to the export file name with path in double quotes for Excel or XML format. " +
                "For CSV format, specify the folder path.");
        }
    }
}
