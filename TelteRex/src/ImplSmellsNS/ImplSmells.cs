/*
 * Scans every method of every type in every namespace of an SM_Project and records one
 * ImplSmellItem per implementation-smell finding in a single shared list. detect runs eleven
 * detectors in a fixed order. Each detector walks the namespace, type and method hierarchy again
 * and appends items tagged with an ImpSmellConstants name plus the namespace, class, method and
 * file. Method length, complexity and parameter count are compared against metric thresholds read
 * once in the constructor. Duplicate-code size comes from smell thresholds read for each method,
 * and statement length, identifier length and conditional complexity use fixed limits written in
 * the code. The list only grows until clearAll, so calling detect twice without clearing reports
 * each finding twice.
 */
using System;
using System.Collections.Generic;
using SourceModel;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;

namespace TelteRex.ImplSmellsNS
{
    public class ImplSmells
    {
        /// <summary>
        /// Source model walked by every detector.
        /// </summary>
        SM_Project project;
        Metrics metrics;
        /// <summary>
        /// Accumulates findings across all detectors; getImplSmells hands out this same list
        /// object.
        /// </summary>
        List<ImplSmellItem> implSmellsList = new List<ImplSmellItem>();
        List<CloneSet> cloneSetList;
        /// <summary>
        /// Metric thresholds whose PC, CC and MLOC values set the cutoffs for long parameter list,
        /// complex method and long method.
        /// </summary>
        TelteRex.Preferences.MetricThresholdDTO dto;

        public ImplSmells(SM_Project project, Metrics metrics, List<CloneSet> cloneSetList)
        {
            this.project = project;
            this.metrics = metrics;
            this.cloneSetList = cloneSetList;
            // Thresholds are fetched through the shared MetricThresholds instance once here, and
            // the detectors below reuse dto.
            TelteRex.Preferences.MetricThresholds thresholds = TelteRex.Preferences.MetricThresholds.getInstance();
            dto = thresholds.getStoredMetricThresholdObject();
        }

        /// <summary>
        /// The call order here is the order of items in the result: all long-method items first,
        /// then complex-method items, and so on down to missing-default. No detector clears
        /// implSmellsList before appending.
        /// </summary>
        internal void detect()
        {
            detectLongMethod();
            detectComplexMethod();
            detectLongParameterList();
            detectLongIdentifier();
            detectLongStatement();
            detectComplexConditional();
            detectVirtualCallFromConstructor();
            detectEmptyCatchBlock();
            detectMagicNumber();
            detectDuplicateCode();
            detectMissingDefault();
        }

        /// <summary>
        /// Reports one item per switch statement text returned by getSwitchWithoutDefault and
        /// embeds that text in the description, so a method with two such switches yields two
        /// items.
        /// </summary>
        private void detectMissingDefault()
        {
            List<String> defaultList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        defaultList = method.getSwitchWithoutDefault();
                        foreach (String s in defaultList)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.MIS_DEF;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "The following switch statement is missing a default case:\n" + s;

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a fresh clone detection on each method's own definition text and reports one item
        /// per clone set found. The clones found are therefore within a single method, not across
        /// methods.
        /// </summary>
        private void detectDuplicateCode()
        {
            List<CloneSet> duplicateCodeList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        duplicateCodeList = getCodeClonesInMethod(method);
                        foreach (CloneSet cs in duplicateCodeList)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.DUP_CODE;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "The method contains a code clone-set at the following line numbers (starting from the method definition):\n" + getCloneLineNoString(cs);

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a nested tuple of start and end line pairs and skips null entries. For clones at
        /// 3-7 and 12-16 the result is ((3, 7), (12, 16)). With no non-null clones the result is
        /// ().
        /// </summary>
        private string getCloneLineNoString(CloneSet cloneSet)
        {
            string str = "";
            foreach (Clone clone in cloneSet.clonesets)
            {
                if (clone != null)
                {
                    // The separator is added only after something has been written, so the string
                    // never starts with a comma.
                    if (!str.Equals(""))
                    {
                        str += ", ";
                    }
                    str += "(" + clone.StartLineNumber.ToString() + ", " + clone.EndLineNumber + ")";
                }
            }

            return "(" + str + ")";
        }


        /// <summary>
        /// Creates a new detector for every method, using the stored absolute duplication
        /// threshold. It feeds the detector the method's definition when there is one and returns
        /// whatever clones it reports. With a null definition no data is set before getClones is
        /// called.
        /// </summary>
        private List<CloneSet> getCodeClonesInMethod(SM_Method method)
        {
            int lc = 0;
            // Smell thresholds are fetched on every call, unlike the metric thresholds cached in
            // dto.
            SmellThresholdDTO smellThresholdDTO = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            WellarexCloneDetector wellarexCloneDetector = new WellarexCloneDetector(smellThresholdDTO.DUP_ABS_Threshold);
            string dd = method.getDefinition();
            if (dd != null)
            {
                wellarexCloneDetector.setData(method.getClass(), dd, ref lc);
            }

            return wellarexCloneDetector.getClones();
        }


        /// <summary>
        /// One item per statement returned by getMagicNumberStmtList. Which literals count as magic
        /// is decided inside SM_Method, not here.
        /// </summary>
        private void detectMagicNumber()
        {
            List<String> magicNumberList;
            ImplSmellItem item;
            
            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        magicNumberList = method.getMagicNumberStmtList();
                        foreach (String s in magicNumberList)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.MAGIC_NO;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "The following statement contains a magic number:\n" + s;

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only catch blocks with a StatementCount of zero are reported. The description does not
        /// identify the block, so a method with two empty catches produces two identical items.
        /// </summary>
        private void detectEmptyCatchBlock()
        {
            List<SM_CatchBlock> emtyCatchList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        emtyCatchList = method.getCatchBlockList();
                        foreach (SM_CatchBlock d in emtyCatchList)
                        {
                            if (d.StatementCount == 0)
                            {
                                item = new ImplSmellItem();
                                item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.EMTY_CATCH;
                                item.namespaceName = @ns.getName();
                                item.className = @type.getName();
                                item.methodName = method.getName();
                                item.fileName = @type.getFilename();
                                item.description = "The method has an empty catch block.";

                                implSmellsList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only constructors are checked, and only against the methods listed by their
        /// getCalledMethodList. Each virtual callee yields its own item naming both the constructor
        /// and the callee.
        /// </summary>
        private void detectVirtualCallFromConstructor()
        {
            List<SM_Method> calledMethodList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        if (method.isConstructor())
                        {
                            calledMethodList = method.getCalledMethodList();

                            foreach (SM_Method d in calledMethodList)
                            {
                                if (d.isVirtual())
                                {
                                    item = new ImplSmellItem();
                                    item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.VIRTUAL_CALL;
                                    item.namespaceName = @ns.getName();
                                    item.className = @type.getName();
                                    item.methodName = method.getName();
                                    item.fileName = @type.getFilename();
                                    item.description = "The constructor \"" + method.getName() + "\" calls a virtual method \"" + d.getName() + "\".";

                                    implSmellsList.Add(item);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void detectComplexConditional()
        {
            List<SM_ConditionInfo> conditionsList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        conditionsList = method.getConditionalInfoList();
                        foreach (SM_ConditionInfo s in conditionsList)
                        {
                            // The limit is fixed here rather than read from thresholds: a Count of
                            // 2 is skipped and a Count of 3 is reported.
                            if (s.Count >= 3)
                            {
                                item = new ImplSmellItem();
                                item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.COMP_COND;
                                item.namespaceName = @ns.getName();
                                item.className = @type.getName();
                                item.methodName = method.getName();
                                item.fileName = @type.getFilename();
                                item.description = "The conditional expression \n\"" + s.Condition + "\"\n is complex.";

                                implSmellsList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        private void detectLongStatement()
        {
            List<string> statementsList;
            ImplSmellItem item;
            
            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        statementsList = method.getStatementList();
                        foreach (String s in statementsList)
                        {
                            // Length is measured after trimming, so indentation and trailing
                            // whitespace do not count. A statement of 119 visible characters
                            // padded with spaces is skipped, while one of 120 is reported.
                            if (s.Trim().Length >= 120)
                            {
                                item = new ImplSmellItem();
                                item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.LONG_STMT;
                                item.namespaceName = @ns.getName();
                                item.className = @type.getName();
                                item.methodName = method.getName();
                                item.fileName = @type.getFilename();
                                // The description quotes the untrimmed statement but gives the
                                // trimmed length.
                                item.description = "The length of the statement \n\"" + s + "\" is " + s.Trim().Length + ".";

                                implSmellsList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks parameter names and local-variable names together against a fixed limit, where a
        /// 30-character name is reported and a 29-character one is not.
        /// </summary>
        private void detectLongIdentifier()
        {
            List<SM_Parameter> paramsList;
            List<SM_LocalVar> localVars;
            List<String> idList;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        paramsList = method.getParameterList();
                        localVars = method.getLocalVars();
                        idList = getIdentifiers(paramsList, localVars);

                        foreach (String s in idList)
                        {
                            if (s.Length >= 30)
                            {
                                item = new ImplSmellItem();
                                item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.LONG_ID;
                                item.namespaceName = @ns.getName();
                                item.className = @type.getName();
                                item.methodName = method.getName();
                                item.fileName = @type.getFilename();
                                item.description = "The length of the parameter " + s + " is " + s.Length + ".";

                                implSmellsList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameters come first, then locals, so within one method parameter findings precede
        /// local-variable findings. Duplicate names are kept, and each produces its own item.
        /// </summary>
        private List<String> getIdentifiers(List<SM_Parameter> paramss, List<SM_LocalVar> locals)
        {
            List<String> idList = new List<string>();

            foreach (SM_Parameter p in paramss)
            {
                idList.Add(p.getName());
            }

            foreach (SM_LocalVar l in locals)
            {
                idList.Add(l.getName());
            }
            
            return idList;
        }

        /// <summary>
        /// The comparison is inclusive: with dto.PC at 5, a five-parameter method is reported.
        /// </summary>
        private void detectLongParameterList()
        {
            int pc;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        pc = method.getParameterCount();
                        if (pc >= dto.PC)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.LONG_PARAM_LIST;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "The method has " + pc + " parameters.";

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive against dto.CC, so a method whose getCC equals the threshold is reported.
        /// </summary>
        private void detectComplexMethod()
        {
            int cc;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        cc = method.getCC();
                        if (cc >= dto.CC)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.COMP_MTD;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "Cyclomatic complexity of the method is " + cc;

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive against dto.MLOC, and the line count in the description is the getLOC value
        /// that was compared.
        /// </summary>
        private void detectLongMethod()
        {
            int loc;
            ImplSmellItem item;

            foreach (SM_Namespace @ns in project.getAllNamespaces())
            {
                foreach (SM_Type @type in @ns.getAllTypes())
                {
                    foreach (SM_Method method in @type.getMethodList())
                    {
                        loc = method.getLOC();
                        if (loc >= dto.MLOC)
                        {
                            item = new ImplSmellItem();
                            item.smellName = TelteRex.ImplSmellsNS.ImpSmellConstants.LONG_MTD;
                            item.namespaceName = @ns.getName();
                            item.className = @type.getName();
                            item.methodName = method.getName();
                            item.fileName = @type.getFilename();
                            item.description = "The method has " + loc + " lines of code.";

                            implSmellsList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so the caller's reference sees later additions and is emptied by
        /// clearAll.
        /// </summary>
        internal List<ImplSmellItem> getImplSmells()
        {
            return implSmellsList;
        }

        /// <summary>
        /// Needed before running detect again on the same instance; otherwise every finding appears
        /// twice.
        /// </summary>
        internal void clearAll()
        {
            implSmellsList.Clear();
        }
    }
}
