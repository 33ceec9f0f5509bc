/*
 * Groups unioned clone pairs into clone sets, one hash group at a time. ClusterCodeClone walks the
 * unioned clones in order. It compares each clone's starting pair row with a running total of
 * per-group pair counts to tell when a new group begins, and within a group it buckets clones by
 * span (end minus start). At each group boundary GetClone turns the buckets into CloneSets, plus
 * one set of every window in the group when few clones came from it. All sets collect in
 * totalclone, which is never cleared between calls.
 */
using SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WellarexCodeCloneDetector
{
    class Clustering
    {
        /// <summary>
        /// These three are set at the start of ClusterCodeClone and read by clusterAllinitRow,
        /// where a hash index selects a window's type and first line.
        /// </summary>
        List<SM_Type> filenameid;
        List<int> indexinitid;
        int[][] initialallentryarray;
        int minLinesThreshold;
        List<CloneSet> totalclone = new List<CloneSet>();
        public Clustering(int minLinesThreshold)
        {
            this.minLinesThreshold = minLinesThreshold;

        }
        public List<CloneSet> ClusterCodeClone(List<SM_Type> FileName, List<int> StartLineNumber,
                                               List<int> EndLineNumber, List<SM_Type> DuplicateFileName,
                                               List<int> DuplicateStartLineNumber, List<int> DuplicateEndLineNumber, List<int> indexlist, int[][] initialJaggedArray, List<int> sets, List<SM_Type> fileidinit, List<int> startindexlistinit)
        {

            filenameid = fileidinit;
            indexinitid = startindexlistinit;
            initialallentryarray = initialJaggedArray;
            // i counts the clones bucketed for the current group, indx is that group's position in
            // sets, and startingIndex is the first pair row past it; for sets [1, 3], group 0 owns
            // row 0 and group 1 owns rows 1 to 3.
            int i = 0, indx = 0, startingIndex = sets[0];
            Dictionary<int, StringBuilder> clusterdict = new Dictionary<int, StringBuilder>();

            for (int j = 0; j < FileName.Count; j++)
            {
                // A row past the boundary means a later group has begun: the buckets are flushed
                // and the boundary steps forward, past groups with no clones, until it lies beyond
                // this row.
                if (startingIndex < indexlist[j])
                {
                    GetClone(FileName, StartLineNumber, EndLineNumber, DuplicateFileName, DuplicateStartLineNumber, DuplicateEndLineNumber, sets, ref i, ref indx, clusterdict);

                    do
                    {
                        indx += 1;
                        startingIndex = sets[indx] + startingIndex;
                    } while (startingIndex <= indexlist[j]);


                }
                // Clones of equal span share a bucket whose value is a comma-joined list of
                // positions j, parsed back in getcluster.
                int length = EndLineNumber[j] - StartLineNumber[j];
                StringBuilder value;
                if (clusterdict.TryGetValue(length, out value))
                {

                    clusterdict[length].Append("," + j);
                    i++;
                }
                else
                {
                    StringBuilder Indexlist = new StringBuilder();
                    Indexlist.Append(j);
                    clusterdict.Add(length, Indexlist);
                    i++;
                }

                // Reached only when the row equals the boundary: this clone is flushed with the
                // current group's buckets, then the boundary moves one group on.
                if (startingIndex <= indexlist[j])
                {
                    GetClone(FileName, StartLineNumber, EndLineNumber, DuplicateFileName, DuplicateStartLineNumber, DuplicateEndLineNumber, sets, ref i, ref indx, clusterdict);

                    i = 0;
                    indx += 1;
                    startingIndex = sets[indx] + startingIndex;

                }
                // After the last clone, whatever remains in the buckets is flushed.
                if (j + 1 == FileName.Count && clusterdict.Count != 0)
                {
                    // Getting Clone
                    GetClone(FileName, StartLineNumber, EndLineNumber, DuplicateFileName, DuplicateStartLineNumber, DuplicateEndLineNumber, sets, ref i, ref indx, clusterdict);
                }
            }
            return totalclone;
        }
        private void GetClone(List<SM_Type> FileName, List<int> StartLineNumber, List<int> EndLineNumber, List<SM_Type> DuplicateFileName, List<int> DuplicateStartLineNumber, List<int> DuplicateEndLineNumber, List<int> sets, ref int count, ref int indx, Dictionary<int, StringBuilder> clusterdict)
        {
            if (clusterdict.Count != 0)
            {
                // count is the caller's i, the number of clones bucketed for this group; fewer
                // than the group's pair count minus one adds a set of all its windows.
                if (count < sets[indx] - 1)
                {
                    clusterAllinitRow(indx);
                }
                getcluster(FileName, StartLineNumber, EndLineNumber, DuplicateFileName, DuplicateStartLineNumber, DuplicateEndLineNumber, clusterdict);
            }
            clusterdict.Clear();
            count = 0;
        }
        private void clusterAllinitRow(int indx)
        {
            CloneSet clusterAll = new CloneSet();
            for (int i = 0; i < initialallentryarray[indx].Length; i++)
            {
                Clone clone = new Clone(filenameid[initialallentryarray[indx][i]], indexinitid[initialallentryarray[indx][i]], indexinitid[initialallentryarray[indx][i]] + (minLinesThreshold - 1));
                clusterAll.clonesets.Add(clone);
            }
            GetDistinctClone(clusterAll);
            totalclone.Add(clusterAll);
        }
        private void getcluster(List<SM_Type> FileName, List<int> StartLineNumber, List<int> EndLineNumber, List<SM_Type> DuplicateFileName, List<int> DuplicateStartLineNumber, List<int> DuplicateEndLineNumber, Dictionary<int, StringBuilder> clusterdict)
        {
            foreach (KeyValuePair<int, StringBuilder> entry in clusterdict)
            {
                string[] s = (entry.Value.ToString()).Split(',');
                int[] temp = s.Select(n => Convert.ToInt32(n)).ToArray(); //List of indexes in cluster Ascending order 
                CloneSet clusterSet = new CloneSet();
                ClusterAllSameCloneWithDuplicateEntry(FileName, StartLineNumber, EndLineNumber, DuplicateFileName, DuplicateStartLineNumber, DuplicateEndLineNumber, temp, clusterSet);
                GetDistinctClone(clusterSet);
                totalclone.Add(clusterSet);
            }
        }

        /// <summary>
        /// Compares every pair of entries and nulls each later one repeating an earlier one's type,
        /// start and end, so length and order are kept; DuplicateLineCounter skips these nulls.
        /// </summary>
        private void GetDistinctClone(CloneSet clonesetobj)
        {
            List<int> indextodelete = new List<int>();
            for(int i=0;i< clonesetobj.clonesets.Count-1;i++)
            {
                Clone clone1 = clonesetobj.clonesets[i];
                for (int j = i + 1; j < clonesetobj.clonesets.Count; j++)
                {
                    Clone clone2 = clonesetobj.clonesets[j];
                    if (clone1.typeObj.Equals(clone2.typeObj))
                    {
                        if(clone1.StartLineNumber.Equals(clone2.StartLineNumber))
                        {
                            if(clone1.EndLineNumber.Equals(clone2.EndLineNumber))
                            {
                                indextodelete.Add(j);
                            }
                        }
                    }
                }
            }
            if(indextodelete!=null)
            {
                // Distinct is needed because one entry can match several earlier ones.
                int[] t = indextodelete.Distinct().ToArray();
                Array.Sort(t);
                for (int s = 0; s < t.Length; s++)
                {
                    
                    clonesetobj.clonesets[t[s]] = null;
                }
                indextodelete.Clear();
            }
        }

        /// <summary>
        /// Adds each listed clone's original side, then its duplicate side, so n positions give 2n
        /// entries.
        /// </summary>
        private void ClusterAllSameCloneWithDuplicateEntry(List<SM_Type> FileName, List<int> StartLineNumber, List<int> EndLineNumber, List<SM_Type> DuplicateFileName, List<int> DuplicateStartLineNumber, List<int> DuplicateEndLineNumber, int[] temp, CloneSet clonesetobj)
        {
            for (int k = 0; k < temp.Length; k++)
            {
                Clone clone1 = new Clone(FileName[temp[k]], StartLineNumber[temp[k]], EndLineNumber[temp[k]]);
                clonesetobj.clonesets.Add(clone1);
                clone1 = new Clone(DuplicateFileName[temp[k]], DuplicateStartLineNumber[temp[k]], DuplicateEndLineNumber[temp[k]]);
                clonesetobj.clonesets.Add(clone1);
               
            }
        }

    }
}
