/*
 * Holds the metric values of one type, filled in by compute from the type model; until compute
 * runs, only type is set and every number is zero.
 */
using System;
using SourceModel;

namespace TelteRex.MetricsNS
{
    public class ClassMetricsItem
    {
        public SM_Type type { get; set; }
        public String name { get; set; }
        public int nof { get; set; }
        public int nom { get; set; }
        public int nop { get; set; }
        public int nopf { get; set; }
        public int nopm { get; set; }
        public int loc { get; set; }
        public int wmc { get; set; }
        public int nc { get; set; }
        public int dit { get; set; }
        public float lcom { get; set; }
        public int fanOut { get; set; }
        public int fanIn { get; set; }
            
 

        public ClassMetricsItem(SM_Type type)
        {
            this.type = type;         
        }

        internal void compute()
        {
            name = type.getName();          
            // nof, nom and nop count every field, method and property whatever its access, while
            // nopf and nopm count only the public ones.
            nof = type.getFieldList().Count;
            nom = type.getMethodList().Count;
            nop = type.getPropertyList().Count;
            nopf = getNOPF();
            nopm = getNOPM();
            loc = type.getLOC();
            wmc = type.getWMC();
            nc = type.getNC();
            dit = type.getDIT();
            lcom = type.getLCOM();
            // Fan-out is the count of types this one uses, and fan-in the count of types that
            // depend on it.
            fanOut = type.getAssociatedTypeList().Count;
            fanIn = type.getDependentTypeList().Count;
        }

        private int getNOPM()
        {
            int count = 0;
            foreach (SM_Method method in type.getMethodList())
            {
                if (method.getAccessibility() == SourceModel.Accessibility.Public)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Unlike the encapsulation smell check, this count includes const and readonly public
        /// fields.
        /// </summary>
        private int getNOPF()
        {
            int count = 0;
            foreach (SM_Field field in type.getFieldList())
            {
                if (field.getAccessibility() == SourceModel.Accessibility.Public)
                {
                    count++;
                }
            }

            return count;
        }

        
    }
}
