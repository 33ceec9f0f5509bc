/*
 * Holds the display names of the eleven implementation smells as string constants and maps each
 * name to a one-sentence definition. ImplSmells stamps these same constants into each finding's
 * smellName, so that value can be passed straight to getSmellDefinition to get its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteRex.ImplSmellsNS
{
    public class ImpSmellConstants
    {
        public const String LONG_MTD = "Long Method";
        public const String COMP_MTD = "Complex Method";
        public const String LONG_PARAM_LIST = "Long Parameter List";
        public const String LONG_ID = "Long Identifier";
        public const String LONG_STMT = "Long Statement";
        public const String COMP_COND = "Complex Conditional";
        public const String VIRTUAL_CALL = "Virtual Method Call from Constructor";
        public const String EMTY_CATCH = "Empty Catch Block";
        public const String MAGIC_NO = "Magic Number";
        public const String DUP_CODE = "Duplicate Code";
        public const String MIS_DEF = "Missing Default";

        /// <summary>
        /// Matches by exact, case-sensitive comparison, because a C# switch on strings compares
        /// ordinally. The cases can use the constants directly because they are compile-time
        /// consts.
        /// </summary>
        public static String getSmellDefinition(String smellName)
        {
            switch (smellName)
            {
                case LONG_MTD:
                    return "The smell arises when a method is long.";
                case COMP_MTD:
                    return "The smell arises when a method is complex (in terms of cyclomatic complexity).";
                case LONG_PARAM_LIST:
                    return "The smell arises when a method has a long list of parameters.";
                case LONG_ID:
                    return "The smell arises when an identifier is long.";
                case LONG_STMT:
                    return "The smell arises when a statement is long.";
                case COMP_COND:
                    return "The smell arises when a conditional expression is complex.";
                case VIRTUAL_CALL:
                    return "The smell arises when a constructor calls a virtual method.";
                case EMTY_CATCH:
                    return "The smell arises when a catch block is empty.";
                case MAGIC_NO:
                    return "The smell arises when a potentially unexplained literal is used in an expression.";
                case DUP_CODE:
                    return "The smell arises when a method has a code clone-set.";
                case MIS_DEF:
                    return "The smell arises when a switch statement does not contain a default case.";
                // Any name that is not one of the constants, including null, lands here and yields
                // an empty string rather than an exception.
                default:
                    return "";
            }
        }
    }
}
