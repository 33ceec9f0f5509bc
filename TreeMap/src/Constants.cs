/*
 * Holds the color pairs and threshold bands used to shade the treemap. Each BRUSHn with BRUSHn_1
 * forms a two-stop gradient for one density band. Each scope (DESIGN, IMPL, ALL) has five bands,
 * each with a MIN, MAX and VALUE, and the control's CompositeListProperty setter uses the ALL
 * VALUEs as its default limits.
 */
namespace TreeMap {
    public class Constants {
        /// <summary>
        /// getFillStroke picks the pair that matches a leaf's band; BRUSH5 outlines every group
        /// rectangle and, paired with BRUSH4, fills leaves above the fifth limit.
        /// </summary>
        public const string BRUSH0 = "#FF2ECC71";
        public const string BRUSH0_1 = "#FF82E0AA";
        public const string BRUSH1 = "#FFF5B041";
        public const string BRUSH1_1 = "#FFFAD7A0";
        public const string BRUSH2 = "#FFF5B7B1";
        public const string BRUSH2_1 = "#FFFADBD8";
        public const string BRUSH3 = "#FFEC7063";
        public const string BRUSH3_1 = "#FFF5B7B1";
        public const string BRUSH4 = "#FFB03A2E";
        public const string BRUSH4_1 = "#FFEC7063";
        public const string BRUSH5 = "#FF943126";

        /// <summary>
        /// Neighboring bands overlap: band 2 starts at band 1's VALUE (5) and takes band 1's MAX
        /// (10) as its own VALUE, and the same pattern holds through band 5 in all three scopes.
        /// </summary>
        public const int THRESHOLD_DESIGN_1_MIN = 0;
        public const int THRESHOLD_DESIGN_1_MAX = 10;
        public const int THRESHOLD_DESIGN_1_VALUE = 5;
        public const int THRESHOLD_DESIGN_2_MIN = 5;
        public const int THRESHOLD_DESIGN_2_MAX = 15;
        public const int THRESHOLD_DESIGN_2_VALUE = 10;
        public const int THRESHOLD_DESIGN_3_MIN = 10;
        public const int THRESHOLD_DESIGN_3_MAX = 20;
        public const int THRESHOLD_DESIGN_3_VALUE = 15;
        public const int THRESHOLD_DESIGN_4_MIN = 15;
        public const int THRESHOLD_DESIGN_4_MAX = 25;
        public const int THRESHOLD_DESIGN_4_VALUE = 20;
        public const int THRESHOLD_DESIGN_5_MIN = 20;
        public const int THRESHOLD_DESIGN_5_MAX = 40;
        public const int THRESHOLD_DESIGN_5_VALUE = 25;

        /// <summary>
        /// Every IMPL constant is three times its DESIGN counterpart, e.g. band 1 spans 0 to 30
        /// instead of 0 to 10.
        /// </summary>
        public const int THRESHOLD_IMPL_1_MIN = 0;
        public const int THRESHOLD_IMPL_1_MAX = 30;
        public const int THRESHOLD_IMPL_1_VALUE = 15;
        public const int THRESHOLD_IMPL_2_MIN = 15;
        public const int THRESHOLD_IMPL_2_MAX = 45;
        public const int THRESHOLD_IMPL_2_VALUE = 30;
        public const int THRESHOLD_IMPL_3_MIN = 30;
        public const int THRESHOLD_IMPL_3_MAX = 60;
        public const int THRESHOLD_IMPL_3_VALUE = 45;
        public const int THRESHOLD_IMPL_4_MIN = 45;
        public const int THRESHOLD_IMPL_4_MAX = 75;
        public const int THRESHOLD_IMPL_4_VALUE = 60;
        public const int THRESHOLD_IMPL_5_MIN = 60;
        public const int THRESHOLD_IMPL_5_MAX = 120;
        public const int THRESHOLD_IMPL_5_VALUE = 75;

        /// <summary>
        /// Every ALL constant is four times its DESIGN counterpart. With the ALL VALUEs 20, 40, 60,
        /// 80 and 100 as limits, a density of 50 is above 40 and at most 60, so it gets the BRUSH2
        /// pair.
        /// </summary>
        public const int THRESHOLD_ALL_1_MIN = 0;
        public const int THRESHOLD_ALL_1_MAX = 40;
        public const int THRESHOLD_ALL_1_VALUE = 20;
        public const int THRESHOLD_ALL_2_MIN = 20;
        public const int THRESHOLD_ALL_2_MAX = 60;
        public const int THRESHOLD_ALL_2_VALUE = 40;
        public const int THRESHOLD_ALL_3_MIN = 40;
        public const int THRESHOLD_ALL_3_MAX = 80;
        public const int THRESHOLD_ALL_3_VALUE = 60;
        public const int THRESHOLD_ALL_4_MIN = 60;
        public const int THRESHOLD_ALL_4_MAX = 100;
        public const int THRESHOLD_ALL_4_VALUE = 80;
        public const int THRESHOLD_ALL_5_MIN = 80;
        public const int THRESHOLD_ALL_5_MAX = 160;
        public const int THRESHOLD_ALL_5_VALUE = 100;
        
    }

}
