/*
 * For each hash group with more than one window, counts the pairs it yields, appends that count to
 * Total2DSets in enumeration order and returns the sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WellarexCodeCloneDetector
{
    class TotalNumberofCloneWithoutUnionCounter
    {
        public int GetLength(Dictionary<string, StringBuilder> hashCodeCollector, ref List<int> Total2DSets)
        {

            int indextosend = 0, length = 0;
            foreach (KeyValuePair<string, StringBuilder> entry in hashCodeCollector)
            {
                string[] s = (entry.Value.ToString()).Split(','); //clan values
                int[] temp = s.Select(n => Convert.ToInt32(n)).ToArray(); //List of indexes in cluster Ascending order
                if ((length = temp.Length) > 1)
                {
                    // n entries give n(n-1)/2 pairs: 4 entries give 6.
                    int pairCount = length * (length - 1) / 2;
                    Total2DSets.Add(pairCount);
                    indextosend += pairCount;
                }
            }
            return indextosend;
        }
    }
}
