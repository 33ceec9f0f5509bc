using System.Collections.Generic;

namespace WellarexCodeCloneDetector
{

    /**
     * This class defines CloneSet which is simple collection of Clone objects.
     * Along with simple collection class provide an attribute which define
     * whether clone set has been processed.
     */
    public class CloneSet
    {
        /// <summary>
        /// Entries may be set to null by duplicate removal, so readers of this list must skip
        /// nulls.
        /// </summary>
        public List<Clone> clonesets = new List<Clone>();
        public CloneSet()
        {
            this.isProcessed = false;
        }
        /// <summary>
        /// Set false in the constructor; nothing shown here sets it true.
        /// </summary>
        public bool isProcessed { get; set; }

    }
}
