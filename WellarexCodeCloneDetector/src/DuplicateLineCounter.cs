using SourceModel;

namespace WellarexCodeCloneDetector
{
    /**
     *  This class count and provides the number of duplicate lines.
     *  This class depend on the CloneSetList.
     */
    public class DuplicateLineCounter
    {

        /**
         * This method count and product the count of total duplicate lines present in
         * the virtual file system. Method require cloneSetList to count the duplicate
         * lines.
         *
         * param cloneSetList
         * @return Count of total duplicate lines.
         */
        public double count(System.Collections.Generic.List<CloneSet> cloneSetList)
        {
            System.Collections.Generic.Dictionary<SM_Type, LineCounter>
                fileIdLineCounterMap = new System.Collections.Generic.Dictionary<SM_Type, LineCounter>();

            foreach (CloneSet cloneSet in cloneSetList)
            {
                if (cloneSet != null)
                {
                    bool firstClone = true;
                    foreach (Clone clone in cloneSet.clonesets)
                    {
                        if (clone != null)
                        {
                            // The first clone of each set is treated as the original and not
                            // counted; only later non-null copies add lines.
                            if (firstClone)
                            {
                                firstClone = false;
                            }
                            else
                            {
                                LineCounter lineCounter;
                                if (fileIdLineCounterMap.TryGetValue(clone.typeObj, out lineCounter))
                                {
                                    lineCounter.addLines(new Lines(clone.StartLineNumber, clone.EndLineNumber));
                                }
                                else
                                {
                                    lineCounter = new LineCounter();
                                    lineCounter.addLines(new Lines(clone.StartLineNumber, clone.EndLineNumber));
                                    fileIdLineCounterMap.Add(clone.typeObj, lineCounter);
                                }
                            }
                        }

                    }
                }

            }
            double duplicateLineCount = 0;
            foreach (System.Collections.Generic.KeyValuePair<SM_Type, LineCounter> pair in fileIdLineCounterMap)
            {
                duplicateLineCount += pair.Value.getLineCount();
            }
            return duplicateLineCount;
        }
    }
}
