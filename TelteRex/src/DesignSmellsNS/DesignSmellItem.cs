/*
 * One detected design smell: its name, where it was found, the cause code, a readable list of the
 * offending members, and the analyzed type itself.
 */
using System;
using SourceModel;

namespace TelteRex.DesignSmellsNS
{
    public class DesignSmellItem
    {
        public bool isProcessed = false;

        public String smellName { get; set; }
        public String namespaceName { get; set; }
        public String className { get; set; }
        public String fileName { get; set; }
        public DSCause cause { get; set; }
        public String instances { get; set; }
        public SM_Type type { get; set; }
        public SmellStatus smellStatus { get; set; }
    }
}
