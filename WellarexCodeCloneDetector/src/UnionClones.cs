/*
 * Merges clone pairs whose windows follow one another in both copies into longer clones.
 * UnionClone takes each unconsumed pair row and absorbs later rows that continue it. It then
 * zeroes every row it used and hands the merged range to AddActualClone. That method appends the
 * types, line ranges and starting row to the output lists.
 */
using SourceModel;
using System.Collections.Generic;

namespace WellarexCodeCloneDetector
{
    class UnionClones
    {
        private int minLinesThreshold;
        public UnionClones(int minLinesThreshold)
        {
            this.minLinesThreshold = minLinesThreshold;
        }
        public void UnionClone(ref int[][] clonearray, int index, ref List<int> ResultIndex, ref List<SM_Type> FileNameList, ref List<int> startindexList, ref List<int> lastindexList, ref List<SM_Type> DuplicateFileName, ref List<int> duplicatestartindexList, ref List<int> duplicatelastindexList, List<SM_Type> fileName, List<int> startLineNumberList)
        {
            int startIndexNumber, endIndexNumber, duplicateStartIndexNumber, duplicateendIndexnumber;
            for (int i = 0; i < index; i++)
            {
                startIndexNumber = clonearray[i][0];
                duplicateStartIndexNumber = clonearray[i][1];
                // A row with both indices zero has already been absorbed and is skipped.
                if (startIndexNumber != 0 || duplicateStartIndexNumber != 0)
                {
                    endIndexNumber = startIndexNumber;
                    duplicateendIndexnumber = duplicateStartIndexNumber;
                    for (int j = i + 1; j < index; j++)
                    {
                        // A later row continues the run when, in both copies, its index lies
                        // strictly after the run's start and below the run's current end plus
                        // minLinesThreshold minus one, in the same type; with a threshold of 5, a
                        // start of 9 and an end at index 10, indices 11 to 13 qualify.
                        if (clonearray[j][0] > startIndexNumber && clonearray[j][0] < endIndexNumber + (minLinesThreshold - 1)
                           && clonearray[j][1] > duplicateStartIndexNumber && clonearray[j][1] < duplicateendIndexnumber + (minLinesThreshold - 1)
                           && fileName[startIndexNumber].Equals(fileName[clonearray[j][0]]) && fileName[duplicateStartIndexNumber].Equals(fileName[clonearray[j][1]]))
                        {
                            endIndexNumber = clonearray[j][0];
                            duplicateendIndexnumber = clonearray[j][1];
                            clonearray[j][0] = 0;
                            clonearray[j][1] = 0;
                        }
                    }
                    AddActualClone(FileNameList, startindexList, i, ResultIndex, lastindexList, DuplicateFileName, duplicatestartindexList, duplicatelastindexList, fileName, startLineNumberList, startIndexNumber, endIndexNumber, duplicateStartIndexNumber, duplicateendIndexnumber);
                    clonearray[i][0] = 0;
                    clonearray[i][1] = 0;
                }
            }
        }

        private void AddActualClone(List<SM_Type> FileNameList, List<int> startindexList, int i, List<int> ResultIndex, List<int> lastindexList, List<SM_Type> DuplicateFileName, List<int> duplicatestartindexList, List<int> duplicatelastindexList, List<SM_Type> fileName, List<int> startLineNumberList,
                                    int startIndexNumber, int endIndexNumber, int duplicateStartIndexNumber, int duplicateendIndexnumber)
        {
            FileNameList.Add(fileName[startIndexNumber]);
            DuplicateFileName.Add(fileName[duplicateStartIndexNumber]);
            startindexList.Add(startLineNumberList[startIndexNumber]);
            // The end line is the first line of the last absorbed window plus minLinesThreshold
            // minus one, so that window is fully covered.
            lastindexList.Add(startLineNumberList[endIndexNumber] + (minLinesThreshold - 1));
            duplicatestartindexList.Add(startLineNumberList[duplicateStartIndexNumber]);
            duplicatelastindexList.Add(startLineNumberList[duplicateendIndexnumber] + (minLinesThreshold - 1));
            // The starting row lets Clustering find which hash group the merged clone came from.
            ResultIndex.Add(i);
        }
    }
}
