using SourceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WellarexCodeCloneDetector
{
    /// <summary>
    /// Expands each hash group of two or more windows into all index pairs.
    /// </summary>
    class DIctionaryToArray
    {
        public int ClonesSaveIntoJaggedArray(Dictionary<string, StringBuilder> hashCodeCollector, ref int[][] clones, ref int[][] initalArrayuseinclustering)
        {
            int counter = 0, lenth = 0, looppointer = 0;
            // Sized to all hashes; slots past the repeated groups stay null.
            initalArrayuseinclustering = new int[hashCodeCollector.Count][];
            foreach (KeyValuePair<string, StringBuilder> entry in hashCodeCollector)
            {
                string[] s = (entry.Value.ToString()).Split(',');
                // Indexes are ascending because hashindex only grows as windows are recorded.
                int[] indexsarray = s.Select(n => Convert.ToInt32(n)).ToArray(); //List of indexes in cluster Ascending order 

                if ((lenth = indexsarray.Length) > 1) // Block should have more than 1 entry
                {
                    initalArrayuseinclustering[looppointer] = indexsarray;
                    looppointer++;
                    if (lenth == 2)
                    {
                        clones[counter] = indexsarray;
                        counter++;
                    }
                    else
                    {
                        // Every unordered pair, i before j, so the first element of each pair is
                        // always the smaller index.
                        for (int i = 0; i < lenth - 1; i++)
                        {
                            for (int j = i + 1; j < lenth; j++)
                            {
                                clones[counter] = new int[2];
                                clones[counter][0] = indexsarray[i];
                                clones[counter][1] = indexsarray[j];
                                counter++;
                            }
                        }
                    }
                }
            }
            // Number of pairs written; equals the total computed by GetLenth.
            return counter;
        }

    }
}
