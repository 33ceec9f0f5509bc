using System.Collections.Generic;

namespace WellarexCodeCloneDetector
{

    /// <summary>
    /// Keeps line ranges of one type and merges overlapping ones so shared lines count once.
    /// </summary>
    class LineCounter
    {
        private List<Lines> linesList = new List<Lines>();

        internal void addLines(Lines lines)
        {
            Lines widened = null;
            foreach (Lines line in linesList)
            {
                // New range starts inside an existing one, so the existing end is extended.
                if ((line.start <= lines.start) && (line.end >= lines.start))
                {
                    if (line.end < lines.end)
                    {
                        line.end = lines.end;
                    }
                    widened = line;
                    break;
                }
                else if ((lines.start < line.start) && (lines.end >= line.start))
                {
                    if (line.start > lines.start)
                    {

                        line.start = lines.start;
                    }
                    // A new range that covers the existing one extends its end too.
                    if (line.end < lines.end)
                    {
                        line.end = lines.end;
                    }
                    widened = line;
                    break;
                }

            }
            if (widened == null)
            {
                linesList.Add(lines);
            }
            else
            {
                // The widened range may now reach another stored range, so it is taken out and
                // added again to merge with it.
                linesList.Remove(widened);
                addLines(widened);
            }
        }

        internal double getLineCount()
        {
            double lineCount = 0;
            foreach (Lines lines in linesList)
            {
                // Ranges are inclusive, so 3 to 7 counts 5 lines.
                lineCount += lines.end - lines.start + 1;
            }
            return lineCount;
        }
    }
}
