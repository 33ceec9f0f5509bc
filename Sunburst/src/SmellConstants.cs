/*
 * Holds the eleven implementation-smell names as constants. Each value is the exact,
 * case-sensitive string that ImplSunburst.addSmell and its PrinciplePie labels use, though that
 * code writes the literals out directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sunburst
{
    class SmellConstants
    {
        public const String LM = "Long Method";
        public const String CM = "Complex Method";
        public const String LPL = "Long Parameter List";
        public const String LI = "Long Identifier";
        public const String LS = "Long Statement";
        public const String CC = "Complex Conditional";
        public const String VMC = "Virtual Method Call from Constructor";
        public const String ECB = "Empty Catch Block";
        public const String MN = "Magic Number";
        public const String DC = "Duplicate Code";
        public const String MD = "Missing Default";
    }
}
