/*
 * Holds an inclusive line range that LineCounter widens, merges and counts.
 */
namespace WellarexCodeCloneDetector
{
    class Lines
    {
        public Lines(int startLine, int endLine)
        {
            start = startLine;
            end = endLine;
        }

        public int start { get; set; }
        public int end { get; set; }
    }
}
