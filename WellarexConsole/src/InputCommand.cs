/*
 * Carries one run's settings as plain settable properties: a solution or batch-file path, a trend
 * flag, an export format, and an export file or folder.
 */
namespace WellarexConsole
{
    class InputCommand
    {
        public bool isBatchMode { get; set; }
        public string solutionPath { get; set; }
        public string batchFilePath { get; set; }
        public bool isTrendAnalysis { get; set; }
        public ExportMode exportMode { get; set; }
        public string exportFileName { get; set; }
        public string exportFolderPath { get; set; }
    }
}
