using System;
using System.Collections.Generic;

namespace SourceModel
{
    class HashTable
    {
        /// <summary>
        /// Process-wide cache keyed by the file and the node's source text; it only ever records
        /// nodes whose type could not be found, and entries are never removed.
        /// </summary>
        static Dictionary<String, SM_Type> hashTable = new Dictionary<string, SM_Type>();

        /// <summary>
        /// True when the node text was previously recorded as unresolvable.
        /// </summary>
        internal static bool query(string node)
        {
            if (hashTable.ContainsKey(node))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Duplicate keys are ignored, so the first result stored for a node text is kept.
        /// </summary>
        internal static void add(string node, SM_Type result)
        {
            if (!hashTable.ContainsKey(node))
            {
                hashTable.Add(node, result);
            }
        }
    }
}
