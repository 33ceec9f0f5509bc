/*
 * Defines two plain data holders for code-quality preferences. MetricThresholdDTO carries one
 * double limit per metric, and SmellThresholdDTO carries an on/off flag per smell plus the numeric
 * limits those smells use. Building a SmellThresholdDTO fills in a complete default preference
 * set. Most limits are literals, but five are copied from the standard MetricThresholdDTO returned
 * by MetricThresholds.getInstance(). Every property has a public setter, so callers can override
 * any default after construction.
 */
namespace TelteRex.Preferences
{
    /// <summary>
    /// Has no constructor or initializers, so a new instance has every limit at 0.0 until it is
    /// assigned; in this file it is only read, as the source of the standard defaults.
    /// </summary>
    public class MetricThresholdDTO
    {
        public double WMC { get; set; }
        public double PC { get; set; }
        public double NOP { get; set; }
        public double NOPM { get; set; }
        public double NOPF { get; set; }
        public double NOM { get; set; }
        public double NOF { get; set; }
        public double NC { get; set; }
        public double CLOC { get; set; }
        public double MLOC { get; set; }
        public double LCOM { get; set; }
        public double FANOUT { get; set; }
        public double FANIN { get; set; }
        public double DIT { get; set; }
        public double CC { get; set; }
    }

    public class SmellThresholdDTO
    {
        /// <summary>
        /// Sets all thirty flags to true and gives a starting value to every threshold property. A
        /// new instance therefore reports every smell as enabled.
        /// </summary>
        public SmellThresholdDTO()
        {
            UNN_ABS = true;
            IMP_ABS = true;
            MUL_ABS = true;
            UNUT_ABS = true;
            DUP_ABS = true;
            DEF_ENC = true;
            UXP_ENC = true;
            BRO_MOD = true;
            HUB_MOD = true;
            CYC_MOD = true;
            INS_MOD = true;
            WID_HIE = true;
            DEE_HIE = true;
            REB_HIE = true;
            MUL_HIE = true;
            CYC_HIE = true;
            UNF_HIE = true;
            MIS_HIE = true;
            BRO_HIE = true;

            // This second group of flags follows the same rule as the first: each starts enabled.
            LNG_MTH = true;
            CMP_MTH = true;
            LNG_PL = true;
            LNG_ID = true;
            LNG_STMT = true;
            CMP_COND = true;
            VIR_CON = true;
            EPT_CTCH = true;
            MGC_NO = true;
            DUP_COD = true;
            MIS_DEF = true;

            // Several smells take two or three limits, such as MUL_ABS, DEF_ENC, HUB_MOD and
            // INS_MOD, and their properties are numbered Threshold, Threshold2 and Threshold3. A
            // flag with no matching Threshold property, such as CYC_MOD or MGC_NO, has no tunable
            // limit here.
            UNN_ABS_Threshold = 5;
            IMP_ABS_Threshold = 100;
            MUL_ABS_Threshold = 0.8f;
            MUL_ABS_Threshold2 = 7;
            MUL_ABS_Threshold3 = 7;
            DUP_ABS_Threshold = 20;
            DEF_ENC_Threshold = 1;
            DEF_ENC_Threshold2 = 1;
            UXP_ENC_Threshold = 2;
            BRO_MOD_Threshold = 5;
            // Fetched once and reused for all five derived limits below. Every construction
            // therefore goes through MetricThresholds.getInstance(), and those values must be
            // ready before any SmellThresholdDTO is built.
            MetricThresholdDTO standardMetricThresholdDTO = MetricThresholds.getInstance().getStandardMetricThresholdDTO();
            // The casts to int truncate toward zero, so a standard FANIN of 7.9 gives a
            // HUB_MOD_Threshold of 7. The limits are copied as values, so later changes to the
            // standard DTO do not reach this instance.
            HUB_MOD_Threshold = (int)standardMetricThresholdDTO.FANIN;
            HUB_MOD_Threshold2 = (int)standardMetricThresholdDTO.FANOUT;
            INS_MOD_Threshold = 20;
            INS_MOD_Threshold2 = 30;
            INS_MOD_Threshold3 = 100;
            WID_HIE_Threshold = 10;
            DEE_HIE_Threshold = 6;
            MIS_HIE_Threshold = 2;

            // These three keep the standard values at full double precision, with no truncation,
            // because their properties are declared as double.
            LNG_MTH_Threshold = standardMetricThresholdDTO.MLOC;
            CMP_MTH_Threshold = standardMetricThresholdDTO.CC;
            LNG_PL_Threshold = standardMetricThresholdDTO.PC;
            LNG_ID_Threshold = 30;
            LNG_STMT_Threshold = 120;
            CMP_COND_Threshold = 3;
        }
        public bool UNN_ABS { get; set; }
        public int UNN_ABS_Threshold { get; set; }
        public bool IMP_ABS { get; set; }
        public int IMP_ABS_Threshold { get; set; }
        public bool MUL_ABS { get; set; }
        /// <summary>
        /// This is the only double among the MUL_ABS limits; its two companion limits are whole
        /// numbers.
        /// </summary>
        public double MUL_ABS_Threshold { get; set; }
        public int MUL_ABS_Threshold2 { get; set; }
        public int MUL_ABS_Threshold3 { get; set; }
        public bool UNUT_ABS { get; set; }
        public bool DUP_ABS { get; set; }
        public int DUP_ABS_Threshold { get; set; }
        public bool DEF_ENC { get; set; }
        public int DEF_ENC_Threshold2 { get; set; }
        public int DEF_ENC_Threshold { get; set; }
        public int UXP_ENC_Threshold { get; set; }
        public bool UXP_ENC { get; set; }
        public bool BRO_MOD { get; set; }
        public int BRO_MOD_Threshold { get; set; }
        public bool HUB_MOD { get; set; }
        public int HUB_MOD_Threshold { get; set; }
        public int HUB_MOD_Threshold2 { get; set; }
        public bool CYC_MOD { get; set; }

        public bool WID_HIE { get; set; }
        public int WID_HIE_Threshold { get; set; }

        public bool DEE_HIE { get; set; }
        public int DEE_HIE_Threshold { get; set; }

        public bool MUL_HIE { get; set; }

        public bool CYC_HIE { get; set; }

        public bool REB_HIE { get; set; }

        public bool UNF_HIE { get; set; }

        public bool BRO_HIE { get; set; }

        public bool MIS_HIE { get; set; }
        public int MIS_HIE_Threshold { get; set; }

        public bool INS_MOD { get; set; }
        /// <summary>
        /// INS_MOD is the only smell with three int limits, which default to 20, 30 and 100 in that
        /// order.
        /// </summary>
        public int INS_MOD_Threshold { get; set; }
        public int INS_MOD_Threshold2 { get; set; }
        public int INS_MOD_Threshold3 { get; set; }

        public bool LNG_MTH { get; set; }

        public bool CMP_MTH { get; set; }

        public bool LNG_PL { get; set; }

        public bool LNG_STMT { get; set; }

        public bool VIR_CON { get; set; }

        public bool LNG_ID { get; set; }

        public bool CMP_COND { get; set; }

        public bool EPT_CTCH { get; set; }

        public bool MGC_NO { get; set; }

        public bool DUP_COD { get; set; }

        public bool MIS_DEF { get; set; }
        
        /// <summary>
        /// These limits stay at their constructor values, three taken from the standard metrics and
        /// three literals, until a caller assigns new ones.
        /// </summary>
        public double LNG_MTH_Threshold { get; set; }
        public double LNG_PL_Threshold { get; set; }
        public double CMP_MTH_Threshold { get; set; }
        public int LNG_ID_Threshold { get; set; }
        public int LNG_STMT_Threshold { get; set; }
        public int CMP_COND_Threshold { get; set; }
    }
}
