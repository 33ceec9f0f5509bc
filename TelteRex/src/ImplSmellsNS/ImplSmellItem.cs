/*
 * Holds one implementation smell as plain data: its name, its location down to the method, a
 * description and a status, plus an isProcessed flag.
 */
using TelteRex.DesignSmellsNS;

namespace TelteRex.ImplSmellsNS
{
    public class ImplSmellItem
    {
        public bool isProcessed;
        public string smellName { get; set; }
        public string namespaceName { get; set; }
        public string className { get; set; }
        public string fileName { get; set; }
        public string methodName { get; set; }
        public string description { get; set; }
        public SmellStatus smellStatus { get; set; }

    }
}
