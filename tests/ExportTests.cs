/*
 * Checks the Excel, CSV and batch-file exports by running the console on copies of the Sample
 * solution and reading the written files back. The Excel checks open the workbook with ClosedXML.
 * The CSV checks look for whole lines or for line prefixes and suffixes. The batch tests cover
 * which projects are exported and the messages printed for malformed batch files.
 */
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;

namespace Wellarex.Tests
{
    public class ExportTests
    {
        [Fact]
        public void excelExportWritesTheSheetsOfTheSolution()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.copySample(folder);
            // The workbook is opened below through a stream, the same way the export saves it
            // under this .xls name.
            string workbookPath = Path.Combine(folder, "Sample.xls");

            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-E", workbookPath);

            Assert.Equal(0, exitCode);
            using (FileStream stream = File.OpenRead(workbookPath))
            using (XLWorkbook workbook = new XLWorkbook(stream))
            {
                // Only the first eight sheets are compared, in this order. Any sheets after them
                // are not checked.
                Assert.Equal(new[] { "Sample_ClassMetrics", "Sample_MethodMetrics", "Sample_AbsSMells", "Sample_EncSMells", "Sample_ModSMells", "Sample_HieSMells", "Sample_ImpSmells", "Sample_CodeClones" },
                    workbook.Worksheets.Take(8).Select(s => s.Name));
                IXLWorksheet classes = workbook.Worksheet("Sample_ClassMetrics");
                Assert.Equal("Type", classes.Cell(1, 1).GetString());
                // Both projects append to the same sheet: ten classes under the header.
                Assert.Equal(11, classes.LastRowUsed().RowNumber());
                Assert.Equal("Shape", classes.Cell(2, 1).GetString());
                // Column 3 of the first class row. The same 3 is the third field of Shape's CSV
                // row in the next test.
                Assert.Equal(3, classes.Cell(2, 3).GetValue<int>());
                Assert.Contains("Program", classes.Column(1).CellsUsed().Select(c => c.GetString()));
                Assert.Contains("Shape:area", workbook.Worksheet("Sample_MethodMetrics").Column(1).CellsUsed().Select(c => c.GetString()));
                Assert.Contains("Deep Hierarchy", workbook.Worksheet("Sample_HieSMells").Column(1).CellsUsed().Select(c => c.GetString()));
                Assert.Contains("Empty Catch Block", workbook.Worksheet("Sample_ImpSmells").Column(1).CellsUsed().Select(c => c.GetString()));
                IXLWorksheet clones = workbook.Worksheet("Sample_CodeClones");
                // The clone sheet holds a header and two rows, and the first row begins with 1.
                Assert.Equal(1, clones.Cell(2, 1).GetValue<int>());
                Assert.Equal(3, clones.LastRowUsed().RowNumber());
            }
        }

        [Fact]
        public void csvExportWritesEachProjectsFilesIntoTheQuotedFolder()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.copySample(folder);
            string csvFolder = Path.Combine(folder, "csv");
            Directory.CreateDirectory(csvFolder);

            // ArgumentList passes the quote characters through as they are, so the console
            // receives a folder name wrapped in quotes and has to strip them.
            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-C", "\"" + csvFolder + "\"");

            Assert.Equal(0, exitCode);
            // Four files per project (class metrics, method metrics, implementation smells and
            // design smells) for Core and App, plus one summary: 2 × 4 + 1 = 9.
            Assert.Equal(9, Directory.GetFiles(csvFolder).Length);
            Assert.Contains("Shape,1,3,0,1,3,26,5,1,0,0.67,0,1", File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_Core_ClassMetrics.csv")));
            Assert.Contains("Shape:area,14,3,9", File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_Core_MethodMetrics.csv")));
            // Only the start and the end of the line are fixed, so the middle fields may vary.
            Assert.Contains(File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_Core_ImpSmells.csv")),
                l => l.StartsWith("Empty Catch Block,Core.Shapes,Shape,") && l.EndsWith(",area,The method has an empty catch block."));
            Assert.Contains(File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_Core_DesignSmells.csv")), l => l.StartsWith("Deep Hierarchy,Core.Shapes,Level7,"));
            Assert.Contains("Program,0,1,0,0,1,8,1,0,0,-1,1,0", File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_App_ClassMetrics.csv")));
            string[] summary = File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_AnalysisSummary.csv"));
            // summary[1] is the first row under the header. Its first field is 2 here and 1 in the
            // one-project batch run below.
            Assert.StartsWith("2,113,10,2,", summary[1]);
        }

        [Fact]
        public void batchFileExportsOnlyTheProjectsItLists()
        {
            string folder = ConsoleRunner.newFolder();
            ConsoleRunner.copySample(folder);
            string batch = Path.Combine(folder, "batch.txt");
            // A blank line is skipped, and so is the repeated header.
            File.WriteAllText(batch, "[Projects]\n\n" + Path.Combine(folder, "Sample", "Core", "Core.csproj") + "\n[Projects]\n");
            string csvFolder = Path.Combine(folder, "csv");
            Directory.CreateDirectory(csvFolder);

            var (exitCode, output) = ConsoleRunner.run(folder, batch, "-C", csvFolder);

            Assert.Equal(0, exitCode);
            // The section header is read as a marker and is not treated as a project.
            Assert.DoesNotContain("[Projects]", output);
            // Sorted because Directory.GetFiles does not guarantee an order. Only Core's four
            // files and the summary appear, so App was not exported.
            Assert.Equal(new[] { "Wellarex_AnalysisSummary.csv", "Wellarex_Core_ClassMetrics.csv", "Wellarex_Core_DesignSmells.csv", "Wellarex_Core_ImpSmells.csv", "Wellarex_Core_MethodMetrics.csv" },
                Directory.GetFiles(csvFolder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.StartsWith("1,", File.ReadAllLines(Path.Combine(csvFolder, "Wellarex_AnalysisSummary.csv"))[1]);
        }

        [Fact]
        public void badBatchFilesPrintTheirMessageAndExitWithOne()
        {
            string folder = ConsoleRunner.newFolder();
            string batch = Path.Combine(folder, "batch.txt");

            // batch.txt has not been written yet, so the input file does not exist.
            var (exitCode, output) = ConsoleRunner.run(folder, batch, "-X", "out.xml");
            Assert.Equal(1, exitCode);
            Assert.Contains("Exception occurred!! Please check the provided arguments.", output);

            // A non-numeric entry under this section, run with -trend and the folder as the export
            // path.
            File.WriteAllText(batch, "[Auto choose versions]\nthree\n");
            (exitCode, output) = ConsoleRunner.run(folder, batch, "-trend", folder);
            Assert.Equal(1, exitCode);
            Assert.Contains("Format error!! Please check the batch file contents under [Auto choose versions] tab.", output);

            // A line with three semicolon-separated fields is rejected under this section.
            File.WriteAllText(batch, "[Solutions for trend analysis]\nv1;a.sln;b.sln\n");
            (exitCode, output) = ConsoleRunner.run(folder, batch, "-trend", folder);
            Assert.Equal(1, exitCode);
            Assert.Contains("Format error!! Please check the batch file contents under [Solutions for trend analysis] tab.", output);
        }
    }
}
