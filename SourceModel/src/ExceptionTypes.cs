/*
 * String constants used as keys to identify two kinds of exception.
 */
namespace SourceModel
{
    public class ExceptionTypes
    {
        public const string EX_Unknown = "Exception_Unknown";
        public const string EX_InvalidProject = "Exception_InvalidProject";
    }
}
