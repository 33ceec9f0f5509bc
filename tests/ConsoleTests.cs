/*
 * Drives the built console from end to end through ConsoleRunner, each test in a fresh temporary
 * folder. The tests check the exit code, the printed messages and the XML export. The XML checks
 * go by element and attribute names, so they fix the export format as well as the metric and smell
 * results for the Sample and Resolve solutions.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Wellarex.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void xmlExportHoldsTheMetricsAndSmellsOfBothProjects()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.copySample(folder);
            string xml = Path.Combine(folder, "out.xml");

            // The arguments are the input solution, then the export option -X, then the output
            // path.
            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-X", xml);

            Assert.Equal(0, exitCode);
            Assert.Contains("Processing complete.", output);
            XDocument doc = XDocument.Load(xml);
            // ToDictionary throws on a repeated Name, so class names must stay unique across both
            // projects of the sample.
            var classes = doc.Descendants("ClassMetric").ToDictionary(e => (string)e.Attribute("Name"));
            Assert.Equal("7", (string)classes["Level7"].Attribute("DIT"));
            Assert.Equal("1", (string)classes["Program"].Attribute("FANOUT"));
            // Single fails unless exactly one method row carries this Class:method name.
            Assert.Equal("9", (string)doc.Descendants("MethodMetric").Single(e => (string)e.Attribute("Name") == "Shape:area").Attribute("PC"));
            var implSmells = doc.Descendants("ImplementationSmell").Select(e => (string)e.Element("Name")).ToList();
            foreach (string smell in new[] { "Empty Catch Block", "Missing Default", "Magic Number", "Long Parameter List", "Virtual Method Call from Constructor" })
                Assert.Contains(smell, implSmells);
            var designSmells = doc.Descendants("DesignSmell").Select(e => (string)e.Element("Name")).ToList();
            Assert.Contains("Deep Hierarchy", designSmells);
            Assert.Contains("Deficient Encapsulation", designSmells);
            // Namespaces from both projects must appear, which shows that both projects were
            // analysed.
            var namespaces = doc.Descendants("Namespace").Select(e => e.Value).Distinct().ToList();
            Assert.Contains("Core.Shapes", namespaces);
            Assert.Contains("App", namespaces);
            // The File element holds the absolute path inside the copied folder. Path.Combine is
            // used so the separator matches the platform.
            Assert.Contains(doc.Descendants("File"), f => f.Value == Path.Combine(folder, "Sample", "Core", "Shapes", "Shape.cs"));
        }

        [Fact]
        public void typesAndCallsResolvePerFileAndInReferencedProjects()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.copySample(folder, "Resolve");
            string xml = Path.Combine(folder, "out.xml");

            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-X", xml);

            Assert.Equal(0, exitCode);
            XDocument doc = XDocument.Load(xml);
            var classes = doc.Descendants("ClassMetric").ToDictionary(e => (string)e.Attribute("Name"));
            // Widget does not resolve in X.cs, which lacks "using Q", and still does in Y.cs.
            Assert.Equal("0", (string)classes["X"].Attribute("FANOUT"));
            Assert.Equal("1", (string)classes["Y"].Attribute("FANOUT"));
            // Z checks Sub and its parent Base: one hierarchy, not a missing one.
            var zSmells = doc.Descendants("DesignSmell").Where(e => (string)e.Element("Entity").Element("Class") == "Z").Select(e => (string)e.Element("Name")).ToList();
            Assert.Contains("Unexloited Encapsulation", zSmells);
            Assert.DoesNotContain("Missing Hierarchy", zSmells);
            // Z's constructor calls Base.start, which resolves only in the referenced project Lib.
            Assert.Contains(doc.Descendants("ImplementationSmell"), e => (string)e.Element("Name") == "Virtual Method Call from Constructor"
                && (string)e.Element("Entity").Element("Class") == "Z");
        }

        [Fact]
        public void trialRefusesAnApplicationAboveFiftyThousandLines()
        {
            string folder = ConsoleRunner.newFolder();
            // 50001 comment lines plus six lines of namespace and class scaffolding, which puts
            // the solution just over the limit named in the message.
            string sln = ConsoleRunner.writeLongSolution(folder, "Big", 50001);

            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-X", Path.Combine(folder, "out.xml"));

            Assert.Equal(1, exitCode);
            Assert.Contains("The trial version allows you to analyze an application lesser than 50000 lines", output);
            // The refusal comes before any export, so no output file is left behind.
            Assert.False(File.Exists(Path.Combine(folder, "out.xml")));
        }

        [Fact]
        public void argumentErrorsPrintTheirMessageAndExitWithOne()
        {
            string folder = ConsoleRunner.newFolder();

            // With no arguments at all, the console prints the usage line.
            var (exitCode, output) = ConsoleRunner.run(folder);
            Assert.Equal(1, exitCode);
            Assert.Contains("Usage: WellarexConsole <InputArg> [-trend] <ExportOption> <ExportPath>", output);

            (exitCode, output) = ConsoleRunner.run(folder, "a.sln", "-Q", "out");
            Assert.Equal(1, exitCode);
            Assert.Contains("Argument error!! Error while processing -Q.", output);

            (exitCode, output) = ConsoleRunner.run(folder, Path.Combine(folder, "missing.sln"), "-X", "out.xml");
            Assert.Equal(1, exitCode);
            Assert.Contains("Exception occurred!! Could not find", output);

            (exitCode, output) = ConsoleRunner.run(folder, "a.sln", "-X");
            Assert.Equal(1, exitCode);
            Assert.Contains("Argument error!! Please specify appropriate arguments.", output);
        }
    }
}
