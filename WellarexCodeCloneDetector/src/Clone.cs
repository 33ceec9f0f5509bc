using SourceModel;
namespace WellarexCodeCloneDetector
{
    /**
     * This class is defining Clone object. Clone is collection of fileName, starting
     * line number and ending line number. This class also defines getter and
     * setter methods for those three attributes.
     */
    public class Clone
    {
        /// <summary>
        /// Line numbers are 1-based and inclusive; a clone of one window spans StartLineNumber to
        /// StartLineNumber plus threshold minus one.
        /// </summary>
        public SM_Type typeObj { get; set; }
        public int StartLineNumber { get; set; }
        public int EndLineNumber { get; set; }
        public Clone(SM_Type type, int startLineNumber, int endLineNumber)
        {
            this.typeObj = type;
            this.StartLineNumber = startLineNumber;
            this.EndLineNumber = endLineNumber;
        }
    }
}
