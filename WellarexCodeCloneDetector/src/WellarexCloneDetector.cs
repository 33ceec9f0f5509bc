using System;
using System.Collections.Generic;
using System.Text;

using SourceModel;

namespace WellarexCodeCloneDetector
{
    /**
     * This class provide route to call the methods to find all duplicates,
     * expand duplicates for different lengths, clustering of duplicates and
     * printing results.
     */
    public class WellarexCloneDetector
    {
        int[][] clones;
        int[][] initarrayuseforclustering;
        List<SM_Type> FileNames = new List<SM_Type>();
        Dictionary<String, StringBuilder> hashCodeCollector = new Dictionary<string, StringBuilder>();
        List<int> startLineNumber = new List<int>();
        int minLinesThreshold;
        List<SM_Type> FileNameList = new List<SM_Type>();
        List<int> startindexList = new List<int>();
        List<int> lastindexList = new List<int>();
        List<SM_Type> DuplicateFileName = new List<SM_Type>();
        List<int> duplicatestartindexList = new List<int>();
        List<int> duplicatelastindexList = new List<int>();
        private List<int> Total2DSet = new List<int>();
        private List<int> Resultindex = new List<int>();
        private List<CloneSet> result = new List<CloneSet>();

        public WellarexCloneDetector(int minLinesThreshold)
        {
            this.minLinesThreshold = minLinesThreshold;
        }

        /**
         * Finds the duplicates among the collected hashes, unions overlapping
         * duplicates and clusters them into clone sets.
         */
        public List<CloneSet> getClones()
        {
            int counter = 0;
            // A threshold of one or less yields no clone sets at all.
            if (minLinesThreshold <= 1)
            {
                return new List<CloneSet>();
            }
            DictionaryToArray dictionaryToArray = new DictionaryToArray();
            TotalNumberofCloneWithoutUnionCounter totalNumberOfCloneCounter = new TotalNumberofCloneWithoutUnionCounter();
            // Sizes the pair array: a hash shared by n windows yields n*(n-1)/2 pairs, e.g. 4
            // windows give 6.
            int pairTotal = totalNumberOfCloneCounter.GetLength(hashCodeCollector, ref Total2DSet);
            this.clones = new int[pairTotal][];
            // The hash dictionary must be enumerated in the same order here as in GetLength so
            // group sizes line up with Total2DSet.
            counter = dictionaryToArray.ClonesSaveIntoJaggedArray(hashCodeCollector, ref clones, ref initarrayuseforclustering);
            if (counter != 0)
            {
                UnionClones ObjUnionclone = new UnionClones(minLinesThreshold);
                ObjUnionclone.UnionClone(ref clones, counter, ref Resultindex, ref FileNameList, ref startindexList, ref lastindexList, ref DuplicateFileName, ref duplicatestartindexList, ref duplicatelastindexList, FileNames, startLineNumber);
                Clustering objclustering = new Clustering(minLinesThreshold);
                this.result = objclustering.ClusterCodeClone(FileNameList, startindexList, lastindexList, DuplicateFileName, duplicatestartindexList, duplicatelastindexList, Resultindex, initarrayuseforclustering, Total2DSet, FileNames, startLineNumber);
            }
            return result;
        }

        /**
         * This method will split the given code into lines and add them into fileName,
         * hashcode and startLine collections.
         */
        public void setData(SM_Type type, String data, ref Int32 hashindex)
        {
            HashGenerator hashCodeGenerator = new HashGenerator(minLinesThreshold);
            string[] values = data.Split('\n');
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    StringBuilder valueswithoutspaces = new StringBuilder(values[i]);
                    // Spaces, tabs and line breaks are removed so formatting differences do not
                    // hide duplicates.
                    values[i] = valueswithoutspaces.Replace(" ", String.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty).ToString();
                    if (values[i].Equals(""))
                    {
                        // Blank lines become a single newline marker so they still count as a line
                        // in the window.
                        values[i] = "\n";
                    }
                }
                else
                {
                    values[i] = "\n";
                }
            }
            hashCodeGenerator.GetHashList(type, values, ref FileNames, ref hashCodeCollector, ref startLineNumber, ref hashindex);
        }

    }
}
