/*
 * Holds the display names of every design smell and maps each name to a definition text and each
 * DSCause to an explanatory text. The name constants are the strings the detectors put into
 * DesignSmellItem.smellName, and the switch statements compare against them exactly. Most cause
 * texts end in ": " and read as a lead-in to the instances text that the detectors record
 * separately. SmellDescriptionItem bundles a smell name, a cause description and an instances
 * string.
 */
using System.Collections.Generic;

namespace TelteRex.DesignSmellsNS
{
    public class SmellConstants
    {
        /// <summary>
        /// Each value is both the text shown and the key matched by the switches below and by other
        /// string comparisons, such as the smellName check in isDuplicateCycModSmell, so changing a
        /// value changes every match on it.
        /// </summary>
        public const string UNN_ABS = "Unnecessary Abstraction";
        public const string IMP_ABS = "Imperative Abstraction";
        public const string MUL_ABS = "Multifaceted Abstraction";
        public const string UNUT_ABS = "Unutilized Abstraction";
        public const string DUP_ABS = "Duplicate Abstraction";
        public const string DEF_ENC = "Deficient Encapsulation";
        public const string UXP_ENC = "Unexloited Encapsulation";
        public const string BRO_MOD = "Broken Modularization";
        public const string INS_MOD = "Insufficient Modularization";
        public const string HUB_MOD = "Hub-like Modularization";
        public const string CYC_MOD = "Cyclically-dependent Modularization";
        public const string WID_HIE = "Wide Hierarchy";
        public const string DEE_HIE = "Deep Hierarchy";
        public const string MUL_HIE = "Multipath Hierarchy";
        public const string CYC_HIE = "Cyclic Hierarchy";
        public const string REB_HIE = "Rebellious Hierarchy";
        public const string UNF_HIE = "Unfactored Hierarchy";
        public const string MIS_HIE = "Missing Hierarchy";
        public const string BRO_HIE = "Broken Hierarchy";

        /// <summary>
        /// Returns the definition text for a smell name, matched exactly and case-sensitively.
        /// </summary>
        public static string getSmellDefinition(string smellName)
        {
            switch (smellName)
            {
                case SmellConstants.DEF_ENC:
                    return "This smell occurs when the declared accessibility of one or more members of an abstraction" +
                        " is more permissive than actually required.";
                // This is the definition shown for the smell the data-only-class detector reports.
                case SmellConstants.BRO_MOD:
                    return "This smell arises when data and/or methods that ideally should have been localized into a single" +
                        " abstraction are separated and spread across multiple abstractions.";
                case SmellConstants.UNN_ABS:
                    return "This smell occurs when an abstraction which is actually not needed (and thus could have been avoided)" +
                        " gets introduced in a software design.";
                // Shown for all three Insufficient Modularization causes: bloated interface, large
                // method count and high complexity.
                case SmellConstants.INS_MOD:
                    return "This smell arises when an abstraction exists that has not been completely decomposed and a further" +
                        " decomposition could reduce its size, implementation complexity, or both.";
                case SmellConstants.IMP_ABS:
                    return "This smell arises when an operation is turned into a class.";
                case SmellConstants.WID_HIE:
                    return "This smell arises when an inheritance hierarchy is \"too\" wide indicating that intermediate " +
                        "abstractions may be missing.";
                case SmellConstants.DEE_HIE:
                    return "This smell arises when an inheritance hierarchy is \"excessively\" deep.";
                case SmellConstants.MUL_ABS:
                    return "This smell arises when an abstraction has more than one responsibility assigned to it.";
                case SmellConstants.MUL_HIE:
                    return "This smell arises when a subtype inherits both directly as well as indirectly from a supertype" +
                        " leading to unnecessary inheritance paths in the hierarchy.";
                case SmellConstants.CYC_HIE:
                    return "This smell arises when a supertype in a hierarchy depends on any of its subtypes.";
                case SmellConstants.REB_HIE:
                    return "This smell arises when a subtype rejects the methods provided by its supertype(s).";
                case SmellConstants.HUB_MOD:
                    return "This smell arises when an abstraction has dependencies (both incoming and outgoing) with a large" +
                        " number of other abstractions.";
                // Shown for the findings of the cyclic search, whose instances list the names of
                // the types in the cycle.
                case SmellConstants.CYC_MOD:
                    return "This smell arises when two or more abstractions depend on each other directly or indirectly" +
                        " (creating a tight coupling between the abstractions).";
                case SmellConstants.UNUT_ABS:
                    return "This smell arises when an abstraction is left unused (either not directly used or not reachable).";
                case SmellConstants.DUP_ABS:
                    return "This smell arises when two or more abstractions have identical names or identical implementation or both.";
                case SmellConstants.UNF_HIE:
                    return "This smell arises when there is unnecessary duplication among types in a hierarchy.";
                case SmellConstants.UXP_ENC:
                    return "This smell arises when client code uses explicit type checks (using chained if-else or switch " +
                        "statements that check for the type of the object) instead of exploiting the variation in types already" +
                        " encapsulated within a hierarchy.";
                case SmellConstants.MIS_HIE:
                    return "This smell arises when a code segment uses conditional logic (typically in conjunction with " +
                        "“tagged types”) to explicitly manage variation in behavior where a hierarchy could have been created" +
                        " and used to encapsulate those variations.";
                case SmellConstants.BRO_HIE:
                    return "This smell arises when a supertype and its subtype conceptually do not share an \"IS-A\" " +
                        "relationship resulting in broken substitutability.";
            }
            // Any name not listed above, including null since a switch on a null string matches no
            // case, gets an empty string.
            return "";
        }

        /// <summary>
        /// Returns the explanatory text for a cause, matched on the enum value; most texts end with
        /// a prompt such as "are: " or "is: ".
        /// </summary>
        public static string getSmellCauseDescription(DSCause dsCause)
        {
            switch (dsCause)
            {
                case DSCause.PUBLIC_FIELDS:
                    return "The tool detected the smell in this class because the class exposes fields belonging to it with" +
                        " public accessibility. " +
                        "Following fields are declared with public accessiblity: ";
                // Used for Broken Modularization; the matching instances text lists properties
                // first, then fields.
                case DSCause.ONLY_DATA_FIELDS:
                    return "The tool detected the smell in this class because it contains only data members without any" +
                        " method implementation. " +
                        "Following fields and properties are declared in this class: ";
                // Shares its closing prompt with ONLY_DATA_FIELDS, so both expect a field and
                // property list after it.
                case DSCause.FEW_DATA_FIELDS_ONLY:
                    return "The tool detected the smell in this class because the class contains only a few data members without" +
                        " any method implementation, that indicates that the abstraction might not be required. " +
                        "Following fields and properties are declared in this class: ";
                // The matching instances text for this cause is a count followed by " methods",
                // e.g. "42 methods".
                case DSCause.LARGE_METHOD_COUNT:
                    return "The tool detected the smell in this class because the class contains large number of methods. " +
                        "Total methods in the class: ";
                // The matching instances text is a count followed by " public methods", so the
                // prompt and the instances both name the count.
                case DSCause.BLOATED_INTERFACE:
                    return "The tool detected the smell in this class becuase the class has bloated interface (large number" +
                        " of public methods). Total public methods in the class: ";
                case DSCause.GLOBAL_FIELDS:
                    return "The tool detected the smell in this class because the class declares global (public static) fields." +
                        " Following fields are declared with public static modifiers: ";
                // The matching instances text is the bare WMC number, e.g. "87".
                case DSCause.HIGH_COMPLEXITY:
                    return "The tool detected the smell in this class because the class is highly complex." +
                        " The sum of cyclomatic complexity of all methods of this class (i.e., WMC) is: ";
                case DSCause.ONLY_ONE_METHOD:
                    return "The tool detected the smell in this class because it looks like that an operation is turned into" +
                        " a class. This class contains only the following public method: ";
                case DSCause.NO_OF_CHILDREN:
                    return "The tool detected the smell in this class because the number of children for the class is large. " +
                        "This class has following sub-classes: ";
                case DSCause.DEPTH_OF_INHERITANCE:
                    return "The tool detected the smell in this class because the depth of inheritance for this class is more" +
                        " than recommended. " +
                        "The depth of inheritance for this class is: ";
                // Ends with a prompt for a single value, not a list.
                case DSCause.LCOM:
                    return "The tool detected the smell in this class because the cohesion among the methods of this class is low." +
                        " LCOM of this class is: ";
                case DSCause.REDUNDENT_INHERITANCE:
                    return "The tool detected the smell in this class because the class inherits another class directly as well" +
                        " as indirectly. " +
                        "The redundant inherited supertype is: ";
                case DSCause.CYCLE_IN_INHERITANCE:
                    return "The tool detected the smell in this class because the class depends on one of its subclasses" +
                        " (creating cycle in the hierarchy). " +
                        "The class is dependent on the following subclass: ";
                case DSCause.REFUSING_BEQUEST:
                    return "The tool detected the smell in this class because method(s) of this class reject the methods provided" +
                        " by its supertypes. " +
                        "The method(s) that reject the suptertype's method are: ";
                // Unlike most causes this ends with ". " rather than a prompt, since the hub
                // detector's instances carry their own "Incoming" and "Outgoing" labels.
                case DSCause.HIGH_FANIN_FANOUT:
                    return "The tool detected the smell in this class because this class has high number of incoming as" +
                        " well as outgoing dependencies. ";
                // The cyclic detector's list starts with the reported type and continues through
                // the cycle in reverse dependency order.
                case DSCause.CYCLIC_DEPENDENCY:
                    return "The tool detected the smell in this class because this class participates in a cyclic dependency." +
                        " The participating classes in the cycle are: ";
                case DSCause.UNUTILIZED_ABS:
                    // A complete message with no trailing prompt; the embedded "\n\n" puts the
                    // note in parentheses on its own paragraph.
                    return "The tool detected the smell in this class because this class is potentially unused.\n\n" +
                        " (Please ignore the smell if the reported class is auto-generated and/or used to serve a specific" +
                        " known purpose.)";
                case DSCause.DUPLICATENAMES_ABS:
                    return "The tool detected the smell in this class because two or more abstractions have identical names." +
                        " The abstractions with identical names are: ";
                case DSCause.CLONES_ABS:
                    // The clone causes expect instances that carry start and end line numbers for
                    // each clone.
                    return "The tool detected the smell in this class because a set of code clones has been found and at least" +
                        " one of the clones found in this class. List of code clones with start and end line numbers are: ";
                case DSCause.UNF_HIE:
                    return "The tool detected the smell because a set of code clones has been found where at least one pair of" +
                        " classes belong to the same inheritance hierarchy. List of classes with start and end line numbers" +
                        " where clones has been found are: ";
                case DSCause.UNEXPLOITED_ENC:
                    return "The tool detected the smell because a set of type checks are performed while those types belong" +
                        " to the same hierarchy. The participating types that were checked are: ";
                case DSCause.MISSING_HIE:
                    return "The tool detected the smell because a set of type checks are performed to explicitly manage variation" +
                        " in behavior where a hierarchy could have been formed consisting of these participating types. " +
                        "The participating types that were checked are: ";
                case DSCause.BROKEN_HIE:
                    return "The tool detected a potential instance of the smell because this type does not implement or" +
                        " override any method from it's supertype(s): ";
            }
            // Any DSCause value not listed above gets an empty string.
            return "";
        }

    }

    /// <summary>
    /// Groups a smell name with its cause description and instances text; all three are set by the
    /// constructor and can be changed later.
    /// </summary>
    public class SmellDescriptionItem
    {
        public SmellDescriptionItem(string smellName, string causeDescription, string instances)
        {
            this.smellName = smellName;
            this.causeDescription = causeDescription;
            this.instances = instances;
        }

        public string smellName { get; set; }

        public string causeDescription { get; set; }

        public string instances { get; set; }

    }
}
