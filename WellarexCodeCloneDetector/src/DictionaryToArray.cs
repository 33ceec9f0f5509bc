/*
 * Expands each hash group with more than one window into every unordered pair of its hash indices,
 * written row by row into a preallocated clones array, and keeps each such group in order for
 * clustering.
 */
using SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WellarexCodeCloneDetector
{
    class DictionaryToArray
    {
        public int ClonesSaveIntoJaggedArray(Dictionary<string, StringBuilder> hashCodeCollector, ref int[][] clones, ref int[][] initialArrayUseInClustering)
        {
            int counter = 0, length = 0, looppointer = 0;
            // Sized for every hash, so slots after the last multi-entry group stay null.
            initialArrayUseInClustering = new int[hashCodeCollector.Count][];
            foreach (KeyValuePair<string, StringBuilder> entry in hashCodeCollector)
            {
                string[] s = (entry.Value.ToString()).Split(',');
                int[] indexArray = s.Select(n => Convert.ToInt32(n)).ToArray(); //List of indexes in cluster Ascending order 

                if ((length = indexArray.Length) > 1) // Block should have more than 1 entry
                {
                    initialArrayUseInClustering[looppointer] = indexArray;
                    looppointer++;
                    // A two-entry group becomes its own pair row, the same array also stored in
                    // the initial array.
                    if (length == 2)
                    {
                        clones[counter] = indexArray;
                        counter++;
                    }
                    else
                    {
                        // Pairs follow the group's ascending order: [3, 7, 9] yields (3,7), (3,9),
                        // (7,9); clones must already have enough rows.
                        for (int i = 0; i < length - 1; i++)
                        {
                            for (int j = i + 1; j < length; j++)
                            {
                                clones[counter] = new int[2];
                                clones[counter][0] = indexArray[i];
                                clones[counter][1] = indexArray[j];
                                counter++;
                            }
                        }
                    }
                }
            }
            // Number of pairs written; equals the total computed by GetLength.
            return counter;
        }

    }
}
