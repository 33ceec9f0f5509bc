/*
 * Pairs a condition's text with an integer count, both freely settable.
 */
using System;

namespace SourceModel
{
    public class SM_ConditionInfo
    {
        public String Condition { get; set; }
        public int Count { get; set; }
    }
}
