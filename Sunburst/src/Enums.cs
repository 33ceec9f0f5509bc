/*
 * Enumerations for the chart size choice, the kind of each slice, and query kinds.
 */
using System;

namespace Sunburst
{
    enum LableSize
    {
        Small, Medium, Large
    }

    public enum PieType
    {
        ABS, ENC, MOD, HIE,

        LM, CM, LPL, LI, LS, CC, VMC, ECB, MN, DC, MD
    }

    public enum QueryType
    {
        Principle, Smell, Namespace, Type, Method
    }
}
