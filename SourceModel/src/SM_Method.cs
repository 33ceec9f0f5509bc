/*
 * Models one C# method or constructor, read from an NRefactory syntax tree, and computes metrics
 * about it from that tree. The constructors compute cyclomatic complexity, parameter count and
 * accessed instance fields at once. Later calls fill in the rest in order: createLocalVarInfo
 * builds local variables and referred types, createAdditionalInfo builds parameters and type
 * checks, and createRemainingInfo decides the overriding flags. That last step matches parameters
 * and so needs createAdditionalInfo to have run on this method and on the interface methods it
 * compares against. Called methods and accessed fields are computed lazily and cached, and called
 * methods are resolved against the project model through the NRefactory resolver.
 */
namespace SourceModel
{
    using ICSharpCode.NRefactory.CSharp;
    using ICSharpCode.NRefactory.CSharp.Resolver;
    using ICSharpCode.NRefactory.CSharp.TypeSystem;
    using ICSharpCode.NRefactory.Semantics;
    using ICSharpCode.NRefactory.TypeSystem;
    using Microsoft.Build.Evaluation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Wraps exactly one declaration: the constructor used sets either methodDecl or
    /// constructorDeclaration and leaves the other null. Most members branch on that choice
    /// (isConstructorFlag or a null check) to pick the node they walk.
    /// </summary>
    public class SM_Method : SM_SourceCodeArtifact
    {
        /// <summary>
        /// Null when this object models a constructor; setOverriddenFlag and
        /// setLenientOverriddenFlag use that to leave both flags false for constructors.
        /// </summary>
        MethodDeclaration methodDecl;
        SM_Type parentClass;
        /// <summary>
        /// Stays null until getAccessedFields first runs; that null is what triggers the one-time
        /// computation.
        /// </summary>
        List<SM_Field> accessedFieldList;
        /// <summary>
        /// Null when this object models an ordinary method.
        /// </summary>
        ConstructorDeclaration constructorDeclaration;
        /// <summary>
        /// Fixed at construction from E and N; getCC only returns it.
        /// </summary>
        int cyclomaticComplexity;
        int parameterCount;
        bool isConstructorFlag;
        /// <summary>
        /// Edge counter for the complexity graph; each constructor resets it to 1 before walking
        /// the body.
        /// </summary>
        private int E;
        /// <summary>
        /// Node counter for the complexity graph; each constructor resets it to 2, so a body with
        /// no branching gives 1 - 2 + 2 = 1.
        /// </summary>
        private int N;
        /// <summary>
        /// Strict overriding result, set by setOverriddenFlag: an explicit override, or a
        /// same-named interface method whose parameter types match.
        /// </summary>
        bool isOverriddenFlag;
        /// <summary>
        /// Lenient overriding result: an explicit override, or any same-named interface method
        /// regardless of parameters.
        /// </summary>
        bool isLenientOverriddenFlag;
        /// <summary>
        /// True when the declaration has no non-block statements, or exactly one and a throw
        /// occurs; set in createAdditionalInfo.
        /// </summary>
        bool isEmptyOrOnlyThrowStmt;
        bool isVirtualFlag;
        /// <summary>
        /// Null until createAdditionalInfo runs inferTypeChecks; getCheckedTypeList returns
        /// whatever is here, null included.
        /// </summary>
        List<SM_Type> typesUsedInTypeCheckList;
        /// <summary>
        /// Lazy cache for getCalledMethodList; once built it is never recomputed.
        /// </summary>
        private List<SM_Method> calledMethodList;
        /// <summary>
        /// Filled by createLocalVarInfo; addStaticReferredTypes reads it to tell local names from
        /// type names.
        /// </summary>
        private List<SM_LocalVar> localVarList = new List<SM_LocalVar>();
        private List<SM_Field> accessedNonStaticFieldList = new List<SM_Field>();
        /// <summary>
        /// Kept free of duplicates by addReferencedUniqueTypes; collects types from parameters,
        /// locals, static member access and return statements.
        /// </summary>
        private List<SM_Type> referredTypes = new List<SM_Type>();
        /// <summary>
        /// Empty until createAdditionalInfo calls createParameterObjects; parameter matching and
        /// argument matching read it.
        /// </summary>
        private List<SM_Parameter> parameterList = new List<SM_Parameter>();

        /// <summary>
        /// Builds the model for an ordinary method. Complexity, parameter count and accessed
        /// instance fields are computed here, before the parent type's later setup steps run.
        /// </summary>
        public SM_Method(MethodDeclaration methodDeclaration, SM_Type type)
        {
            isConstructorFlag = false;
            this.methodDecl = methodDeclaration;
            this.constructorDeclaration = null;
            this.name = methodDeclaration.Name;
            this.parentClass = type;
            this.setAccessibility(methodDeclaration.Modifiers);
            this.setStaticModifier(methodDeclaration.Modifiers);
            E = 1;
            N = 2;
            // getBlockStmt picks the method body; if none is found calculateCC returns at once and
            // the result stays 1.
            calculateCC(getBlockStmt(this.methodDecl));
            cyclomaticComplexity = E - N + 2;
            // Guards against the edge and node tallies giving a value below 1; the reported
            // complexity is at least 1.
            if (cyclomaticComplexity <= 0)
                cyclomaticComplexity = 1;
            this.setParameterCount(methodDecl);
            // Reads parentClass.getFieldList() now, so only fields already present in the parent
            // type can be matched.
            computeAccessedNonStaticFieldList();
            // Abstract or virtual makes the method count as virtual; a method marked only override
            // does not.
            if ((methodDeclaration.Modifiers & Modifiers.Abstract) == Modifiers.Abstract || (methodDeclaration.Modifiers & Modifiers.Virtual) == Modifiers.Virtual)
            {
                isVirtualFlag = true;
            }
            else
            {
                isVirtualFlag = false;
            }
        }


        /// <summary>
        /// Runs from createRemainingInfo. Constructors, static and private members are never
        /// overriding. An explicit override keyword decides at once; otherwise the search looks at
        /// same-named methods in the parent's interface supertypes with the same parameter count.
        /// </summary>
        private void setOverriddenFlag()
        {
            isOverriddenFlag = false;

            if (methodDecl == null)
            {
                return;
            }

            if (isStatic() || this.getAccessibility() == Accessibility.Private)
            {
                return;
            }
            if ((this.methodDecl.Modifiers & Modifiers.Override) == Modifiers.Override)
            {
                isOverriddenFlag = true;
                return;
            }

            // Only the parent's direct supertypes that are interfaces are searched; base classes
            // are covered only through the override keyword.
            List<SM_Type> parentTypes = this.getInterfaceSuperTypes();
            List<SM_Method> matchingNameMethods = this.getMatchingNameMethods(parentTypes);

            foreach (var method in matchingNameMethods)
            {
                if (parameterCount == method.getParameterCount())
                {
                    // With zero parameters on both sides, equal counts alone are enough to count
                    // as a match.
                    if (parameterCount == 0)
                    {
                        isOverriddenFlag = true;
                        break;
                    }
                    else if (matchParameters(method))
                    {
                        isOverriddenFlag = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects methods from the given types whose name equals this method's name and that are
        /// neither private nor static, so those candidates match the rules this method is held to.
        /// </summary>
        private List<SM_Method> getMatchingNameMethods(List<SM_Type> parentTypes)
        {
            List<SM_Method> matchingMethods = new List<SM_Method>();
            foreach (SM_Type type in parentTypes)
            {
                foreach (SM_Method m in type.getMethodList())
                {
                    if (m.getName().Equals(this.name) && m.getAccessibility() != Accessibility.Private && !m.isStatic())
                    {
                        matchingMethods.Add(m);
                    }
                }
            }
            return matchingMethods;
        }

        /// <summary>
        /// Filters the parent's direct supertypes to interfaces only; nested supertypes are not
        /// followed.
        /// </summary>
        private List<SM_Type> getInterfaceSuperTypes()
        {
            List<SM_Type> matchingTypes = new List<SM_Type>();
            foreach (SM_Type t in parentClass.getSuperTypesList())
            {
                if (t.isInterface())
                {
                    matchingTypes.Add(t);
                }
            }
            return matchingTypes;
        }

        /// <summary>
        /// Reports whether any direct supertype of the parent class is an interface.
        /// </summary>
        private bool isAnySuperTypeInterface()
        {
            foreach (SM_Type t in parentClass.getSuperTypesList())
            {
                if (t.isInterface())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds the model for a constructor. Complexity and field access are computed the same
        /// way as for methods, but a constructor is never virtual or overriding.
        /// </summary>
        public SM_Method(ConstructorDeclaration constructorDeclaration, SM_Type sM_Type)
        {
            isConstructorFlag = true;
            this.constructorDeclaration = constructorDeclaration;
            this.methodDecl = null;
            this.name = constructorDeclaration.Name;
            this.parentClass = sM_Type;
            this.setAccessibility(constructorDeclaration.Modifiers);
            this.setStaticModifier(constructorDeclaration.Modifiers);
            E = 1;
            N = 2;
            calculateCC(getBlockStmt(constructorDeclaration));
            cyclomaticComplexity = E - N + 2;
            if (cyclomaticComplexity <= 0)
                cyclomaticComplexity = 1;
            this.setParameterCount(constructorDeclaration);
            computeAccessedNonStaticFieldList();

            isVirtualFlag = false;
            isOverriddenFlag = false;
        }

        /// <summary>
        /// Returns the stored strict flag without recomputing it.
        /// </summary>
        private bool isOverridden()
        {
            return isOverriddenFlag;
        }
        public bool isVirtual()
        {
            return isVirtualFlag;
        }

        /// <summary>
        /// Each parameter of this method must find a parameter of the other method with the same
        /// type text; position is ignored. Example: (int a, string b) against (string x, int y)
        /// matches, since int and string each find a partner.
        /// </summary>
        private bool matchParameters(SM_Method method)
        {
            foreach (SM_Parameter param in parameterList)
            {
                if (!isParamMatching(param, method))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true on the first parameter of the other method whose type text equals this
        /// parameter's. The other parameter's primitiveness picks whether the primitive-type or
        /// model-type strings are compared, and a null on either side skips that candidate.
        /// </summary>
        private bool isParamMatching(SM_Parameter param, SM_Method method)
        {
            if (param == null)
                return false;

            foreach (SM_Parameter paramOther in method.getParameterList())
            {
                if (paramOther.isParameterTypePrimitive())
                {
                    if (paramOther.getPrimitiveType() != null && param.getPrimitiveType() != null && paramOther.getPrimitiveType().ToString().Equals(param.getPrimitiveType().ToString()))
                        return true;
                }
                else
                {
                    if (paramOther.getParameterType() != null && param.getParameterType() != null && paramOther.getParameterType().ToString().Equals(param.getParameterType().ToString()))
                        return true;
                }
            }
            return false;
        }

        public List<SM_Parameter> getParameterList()
        {
            return this.parameterList;
        }

        /// <summary>
        /// Every ParameterDeclaration found anywhere under the declaration node becomes an
        /// SM_Parameter, then referred types are taken from them. Entries are appended, so each
        /// call adds another set.
        /// </summary>
        private void createParameterObjects(AstNode declNode)
        {
            foreach (AstNode node in declNode.Descendants)
            {
                if (node is ParameterDeclaration)
                {
                    ParameterDeclaration paramDecl = (ParameterDeclaration)node;
                    parameterList.Add(new SM_Parameter(paramDecl, this));
                }
            }
            addReferredTypesByParameters();
        }

        /// <summary>
        /// Only non-primitive parameters with a resolved model type contribute to referredTypes.
        /// </summary>
        private void addReferredTypesByParameters()
        {
            foreach (SM_Parameter param in this.parameterList)
            {
                if (!param.isParameterTypePrimitive())
                {
                    if (param.getParameterType() != null)
                    {
                        addReferencedUniqueTypes(param.getParameterType());
                    }
                }

            }
        }

        /// <summary>
        /// Counts every ParameterDeclaration among the declaration's descendants, using the same
        /// walk as createParameterObjects, so the two agree.
        /// </summary>
        private void setParameterCount(AstNode declNode)
        {
            parameterCount = 0;
            foreach (AstNode node in declNode.Descendants)
            {
                if (node is ParameterDeclaration)
                {
                    parameterCount++;
                }
            }
        }

        /// <summary>
        /// Entry for the complexity walk. A block or using statement has each child handed to
        /// compute; any other node is handed to compute directly. A null node adds nothing.
        /// </summary>
        private void calculateCC(AstNode node)
        {
            if (node == null)
                return;
            if (node is BlockStatement || node is UsingStatement)
            {
                foreach (AstNode child in node.Children)
                {
                    compute(child);
                }
            }
            else
            {
                compute(node);
            }
        }

        /// <summary>
        /// Adds edges and nodes for one statement. Nested blocks and using statements add an edge
        /// and are walked again. if, switch, loop and try each go to their own routine; other
        /// statements leave the counts unchanged.
        /// </summary>
        private void compute(AstNode node)
        {
            if (node is BlockStatement)
            {
                E++;
                calculateCC(node);
                return;
            }
            if (node is UsingStatement)
            {
                E++;
                calculateCC(node);
                return;
            }

            // A node can be only one of these statement kinds, so at most one of the following
            // branches runs.
            if (node is IfElseStatement)
            {
                calculate_ifStmt(node);
            }
            if (node is SwitchStatement)
            {
                calculate_switchStmt(node);
            }

            if (isLoopStmt(node))
            {
                calculate_loopStmt(node);
            }
            // Each catch clause adds one edge, and only the try block is walked further;
            // statements inside catch bodies add nothing.
            if (node is TryCatchStatement)
            {
                AstNode tryBlock = getTryBlock(node);
                this.E += getCatchCount(node);
                calculateCC(tryBlock);
            }
        }

        /// <summary>
        /// Applicable only when switch stmt has given braces
        /// </summary>
        private void calculate_switchStmt(AstNode node)
        {
            // One node for the switch itself. Each child of a section that has children of its own
            // adds one edge unless it is a return statement; blocks and nested control statements
            // are also walked.
            N++;
            SwitchStatement switchStmt = (SwitchStatement)node;
            AstNodeCollection<SwitchSection> sections = switchStmt.SwitchSections;
            foreach (var sec in sections)
            {
                foreach (var secChild in sec.Children)
                {
                    if (secChild.HasChildren)
                    {
                        if (secChild is BlockStatement)
                        {
                            E++;
                            calculateCC(secChild);
                        }
                        else if (isBlockKindStmt(secChild))
                        {
                            E = E + 1;
                            calculateCC(secChild);
                        }
                        else if (!(secChild is ReturnStatement))
                        {
                            E++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Number of catch clauses on the try statement, which is the edge count compute adds for
        /// it.
        /// </summary>
        private int getCatchCount(AstNode node)
        {
            TryCatchStatement tryStmt = (TryCatchStatement)node;
            return tryStmt.CatchClauses.Count;
        }

        /// <summary>
        /// One node and one edge for the loop, then its body. Example: while (c) { x(); } gives N =
        /// 2 + 1 = 3, E = 1 + 1 + 1 = 3, so the complexity is 3 - 3 + 2 = 2.
        /// </summary>
        private void calculate_loopStmt(AstNode node)
        {
            N++;
            E++;
            AstNode containedStmt = getContainedStmt(node);
            if (containedStmt is BlockStatement)
            {
                E++;
                calculateCC(containedStmt);
            }
            else if (isBlockKindStmt(containedStmt))
            {
                // A body that is itself a control statement adds two edges and is walked, so its
                // own branching is counted on top.
                E++;
                E++;
                calculateCC(containedStmt);
            }
            else
            {
                // A single plain statement as the body adds one edge, and a second one unless that
                // statement is a return.
                E++;
                if (!(containedStmt is ReturnStatement))
                {
                    E++;
                }
            }
        }

        /// <summary>
        /// One node for the condition, then each branch adds edges. A block or control statement is
        /// walked again, so an else-if chain recurses through calculateCC into this method once per
        /// if. Example: if (c) { x(); } with no else gives N = 3, E = 3, so the complexity is 2.
        /// </summary>
        private void calculate_ifStmt(AstNode node)
        {
            N++;
            IfElseStatement ifStmt = (IfElseStatement)node;
            AstNode trueStmt = ifStmt.TrueStatement;
            if (trueStmt == null)
                E++;
            else if (!trueStmt.HasChildren)
                E = E + 1;
            else if (trueStmt is BlockStatement)
            {
                E++;
                calculateCC(trueStmt);
            }
            else if (isBlockKindStmt(trueStmt))
            {
                E = E + 1;
                calculateCC(trueStmt);
            }
            else
            {
                // A bare single-statement branch counts as an extra node plus one or two edges;
                // the second edge is skipped for a return.
                N++;
                E++;
                if (!(trueStmt is ReturnStatement))
                {
                    E++;
                }
            }

            // A missing or childless else branch still adds one edge for the fall-through path and
            // stops there.
            AstNode falseStmt = ifStmt.FalseStatement;
            if (falseStmt == null)
            {
                E++;
                return;
            }
            else if (!falseStmt.HasChildren)
            {
                E++;
                return;
            }
            else if (falseStmt is BlockStatement)
            {
                E++;
                calculateCC(falseStmt);
            }
            else if (isBlockKindStmt(falseStmt))
            {
                E = E + 1;
                calculateCC(falseStmt);
            }
            else
            {
                N++;
                E++;
                if (!(falseStmt is ReturnStatement))
                {
                    E++;
                }
            }
        }

        /// <summary>
        /// Returns the try statement's protected block, the only part compute walks.
        /// </summary>
        private AstNode getTryBlock(AstNode node)
        {
            TryCatchStatement tryStmt = (TryCatchStatement)node;
            return tryStmt.TryBlock;
        }

        /// <summary>
        /// Returns the body statement of a while, for, foreach or do-while loop; for any other node
        /// it returns null.
        /// </summary>
        private AstNode getContainedStmt(AstNode node)
        {
            AstNode embdStmt = null;
            if (node is WhileStatement)
            {
                WhileStatement whileStmt = (WhileStatement)node;
                embdStmt = whileStmt.EmbeddedStatement;
            }
            if (node is ForStatement)
            {
                ForStatement forStmt = (ForStatement)node;
                embdStmt = forStmt.EmbeddedStatement;
            }
            if (node is ForeachStatement)
            {
                ForeachStatement forStmt = (ForeachStatement)node;
                embdStmt = forStmt.EmbeddedStatement;
            }
            if (node is DoWhileStatement)
            {
                DoWhileStatement doWhileStmt = (DoWhileStatement)node;
                embdStmt = doWhileStmt.EmbeddedStatement;
            }

            return embdStmt;
        }

        /// <summary>
        /// Matches the four loop kinds that calculate_loopStmt knows how to read.
        /// </summary>
        private bool isLoopStmt(AstNode node)
        {
            if (node is ForStatement || node is WhileStatement || node is ForeachStatement || node is DoWhileStatement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Statements treated like blocks: their contents are walked again instead of being counted
        /// as one plain statement.
        /// </summary>
        private bool isBlockKindStmt(AstNode node)
        {
            if (node is IfElseStatement
                || node is ForStatement
                || node is ForeachStatement
                || node is WhileStatement
                || node is DoWhileStatement
                || node is BlockStatement
                || node is TryCatchStatement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the node itself when it is a block, otherwise the first block among its direct
        /// children, which for a declaration is its body; null if none.
        /// </summary>
        private AstNode getBlockStmt(AstNode methodAstNode)
        {
            if (methodAstNode is BlockStatement)
            {
                return methodAstNode;
            }
            foreach (AstNode child in methodAstNode.Children)
            {
                if (child is BlockStatement)
                {
                    return child;
                }
            }
            return null;
        }
        /// <summary>
        /// Collects local variable initializers through SM_LocalVarVisitor, wraps them as
        /// SM_LocalVar and then derives referred types. The local list has to exist before
        /// addReferredTypes, because static-access detection checks names against it.
        /// </summary>
        internal void createLocalVarInfo()
        {
            Visitors.SM_LocalVarVisitor visitor = new Visitors.SM_LocalVarVisitor();
            if (methodDecl != null)
                methodDecl.AcceptVisitor(visitor);
            else
                constructorDeclaration.AcceptVisitor(visitor);

            createLocalVarList(visitor.getLocalVarList());
            addReferredTypes();
        }

        /// <summary>
        /// Referred types are types of static members, local variables, return values and method parameters
        /// </summary>
        private void addReferredTypes()
        {
            // handle all variable declarations and method return values
            foreach (SM_LocalVar var in this.localVarList)
            {
                if (!var.isVarTypePrimitive())
                {
                    if (var.getVarType() != null)
                    {
                        addReferencedUniqueTypes(var.getVarType());
                    }
                }
            }

            addStaticReferredTypes();
            addAnonymousTypeReferences();
        }

        /// <summary>
        /// Looks inside every return statement of the body for type syntax (simple or qualified
        /// names) and resolves each through the source file and project; types that resolve are
        /// recorded. This catches types used only in returned expressions such as object creations.
        /// </summary>
        private void addAnonymousTypeReferences()
        {
            AstNode methodBodyNode;
            if (methodDecl != null)
                methodBodyNode = methodDecl.Body;
            else
                methodBodyNode = constructorDeclaration.Body;

            List<AstNode> returnStmtList = getReturnStmtList(methodBodyNode);
            foreach (var node in returnStmtList)
            {
                foreach (var des in node.DescendantNodes((n) => true))
                {
                    if(des is SimpleType || des is MemberType)
                    {
                        SM_Type tempType = resolveType(this.getClass().getSourceFile(), this.getClass().getNamespace().getProject(), des);
                        if (tempType != null)
                        {
                            addReferencedUniqueTypes(tempType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects return statements at any depth under the starting node, including those in
        /// nested lambdas or blocks.
        /// </summary>
        private List<AstNode> getReturnStmtList(AstNode startingNode)
        {
            List<AstNode> retList = new List<AstNode>();
            foreach(var x in startingNode.DescendantNodes((n) => true))
            {
                if(x is ReturnStatement)
                {
                    retList.Add(x);
                }
            }
            return retList;
        }

        /// <summary>
        /// For expressions like Foo.Bar, takes the leading identifier Foo. If it is neither a local
        /// variable nor a field of the parent class, it is looked up as a type name, so Foo becomes
        /// a referred type when the search finds it.
        /// </summary>
        private void addStaticReferredTypes()
        {
            List<MemberReferenceExpression> refdMemberExpns = getAllRefMemberNodes();
            foreach (var node in refdMemberExpns)
            {
                IdentifierExpression identifierExp = getChildIdentifierExp(node);
                if (identifierExp != null)
                {
                    string identifier = identifierExp.Identifier;
                    // If we accessed a local var/field, then we need to do nothing
                    // This only handles static members
                    if (!isALocalVar(identifier) && !isField(identifier))
                    {
                        SM_Type tempType = searchTypeByName(identifier, parentClass);
                        if (tempType != null)
                        {
                            addReferencedUniqueTypes(tempType);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Looks only at fields declared on the parent type itself; inherited fields are not
        /// checked.
        /// </summary>
        private bool isField(string id)
        {
            foreach (var field in parentClass.getFieldList())
            {
                if (field.getName().Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by name against localVarList, which is empty until createLocalVarInfo has run.
        /// </summary>
        private bool isALocalVar(string id)
        {
            foreach (var locVar in localVarList)
            {
                if (locVar.getName().Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps referredTypes free of duplicates using the list's equality check on SM_Type.
        /// </summary>
        private void addReferencedUniqueTypes(SM_Type type)
        {
            if (referredTypes.Contains(type))
            {
                return;
            }
            referredTypes.Add(type);
        }

        /// <summary>
        /// Returns the first direct IdentifierExpression child, i.e. the target of a.b. For a.b.c
        /// the target is itself a member reference, so the result is null and nothing is recorded.
        /// </summary>
        private IdentifierExpression getChildIdentifierExp(MemberReferenceExpression node)
        {
            foreach (var child in node.Children)
            {
                if (child is IdentifierExpression)
                {
                    return (IdentifierExpression)child;
                }
            }
            return null;
        }

        /// <summary>
        /// Gathers every member reference in the body, nested ones included, as input for static
        /// type detection.
        /// </summary>
        private List<MemberReferenceExpression> getAllRefMemberNodes()
        {
            List<MemberReferenceExpression> refdMemberExpn = new List<MemberReferenceExpression>();
            AstNode astNode = null;
            if (methodDecl != null)
            {
                astNode = methodDecl.Body;
            }
            else
            {
                astNode = constructorDeclaration.Body;
            }

            foreach (var d in astNode.DescendantNodesAndSelf((n) => true))
            {
                if (d is MemberReferenceExpression)
                {
                    refdMemberExpn.Add((MemberReferenceExpression)d);
                }
            }
            return refdMemberExpn;
        }

        /// <summary>
        /// Creates SM_LocalVar's and adds to the locvar list
        /// </summary>
        /// <param name="list"> List of VariableInitializer object from LocalVarVisitor</param>
        private void createLocalVarList(List<VariableInitializer> list)
        {
            foreach (var varInit in list)
            {
                this.localVarList.Add(new SM_LocalVar(varInit, this));
            }
        }

        public SM_Type getClass()
        {
            return parentClass;
        }

        /// <summary>
        /// Line count is computed by countLOC on the trimmed text of the body only; the signature
        /// is not part of it.
        /// </summary>
        public int getLOC()
        {
            int loc = 0;
            string allText = null;
            if (methodDecl != null)
            {
                allText = methodDecl.Body.ToString().Trim();
            }
            else
            {
                allText = constructorDeclaration.Body.ToString().Trim();

            }
            loc = countLOC(allText);
            return loc;
        }

        public int getCC()
        {
            //pdf link : http://www.mccabe.com/pdf/mccabe-nist235r.pdf 
            return cyclomaticComplexity;
        }

        public int getParameterCount()
        {
            return parameterCount;
        }

        public bool isConstructor()
        {
            return isConstructorFlag;
        }

        /// <summary>
        /// Fields that are accessed (read/written) in the definition of this method
        /// </summary>

        private void computeAccessedNonStaticFieldList()
        {

            // Scans every bare identifier in the declaration and keeps matching non-static fields
            // of the parent type, once each. Access written as this.x is a member reference and is
            // not seen here, unlike in computeAccessedFieldList.
            AstNode node;
            if (isConstructorFlag)
            {
                node = constructorDeclaration;
            }
            else
            {
                node = methodDecl;
            }

            foreach (AstNode a in node.DescendantsAndSelf)
            {
                if (a is IdentifierExpression)
                {
                    SM_Field field = getField(((IdentifierExpression)a).Identifier);
                    if (field != null && !accessedNonStaticFieldList.Contains(field) && !field.isStatic())
                    {
                        accessedNonStaticFieldList.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Fills accessedFieldList from bare identifiers and from member references, falling back
        /// to supertype fields when the parent type has no field of that name.
        /// </summary>
        private void computeAccessedFieldList()
        {

            AstNode node;
            if (isConstructorFlag)
            {
                node = constructorDeclaration;
            }
            else
            {
                node = methodDecl;
            }


            foreach (AstNode a in node.DescendantsAndSelf)
            {
                if (a is IdentifierExpression)
                {
                    string id = ((IdentifierExpression)a).Identifier;
                    SM_Field field = getField(id);
                    if (field == null)
                    {
                        field = getFieldFromSuperTypes(this.parentClass, id);
                    }
                    if (field != null && !accessedFieldList.Contains(field))
                    {
                        accessedFieldList.Add(field);
                    }
                }

                // member ref expn eg : this.x, c.y, p.z, etc 
                if (a is MemberReferenceExpression)
                {
                    // Matches by member name alone, whatever the target expression, so p.z is
                    // recorded as a field z of this class or of a supertype when one exists.
                    string mem = ((MemberReferenceExpression)a).MemberName;
                    SM_Field field = getField(mem);
                    if (field == null)
                    {
                        field = getFieldFromSuperTypes(this.parentClass, mem);
                    }
                    if (field != null && !accessedFieldList.Contains(field))
                    {
                        accessedFieldList.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the fields of every direct supertype first, then recurses into each supertype in
        /// order; the first name match wins.
        /// </summary>
        private SM_Field getFieldFromSuperTypes(SM_Type type, string identifier)
        {
            foreach (var superType in type.getSuperTypesList())
            {
                foreach (SM_Field field in superType.getFieldList())
                {
                    if (field.getName().Equals(identifier))
                    {
                        return field;
                    }
                }
            }

            foreach (var superType in type.getSuperTypesList())
            {
                SM_Field field = getFieldFromSuperTypes(superType, identifier);
                if (field != null)
                {
                    return field;
                }
            }

            return null;
        }

        /// <summary>
        /// Computes the list on first call and returns the same list afterwards; later changes to
        /// the declaration or the fields are not reflected.
        /// </summary>
        internal List<SM_Field> getAccessedFields()
        {
            if (this.accessedFieldList == null)
            {
                this.accessedFieldList = new List<SM_Field>();
                this.computeAccessedFieldList();
            }
            return this.accessedFieldList;
        }

        /// <summary>
        /// Returns the list built during construction; it holds only fields declared on the parent
        /// type.
        /// </summary>
        internal List<SM_Field> getAccessedNonStaticFields()
        {
            return this.accessedNonStaticFieldList;
        }

        /// <summary>
        /// Finds a field of the parent type by exact name, or null.
        /// </summary>
        private SM_Field getField(string identifier)
        {
            foreach (SM_Field field in parentClass.getFieldList())
            {
                if (field.getName().Equals(identifier))
                {
                    return field;
                }
            }

            return null;
        }

        internal List<SM_Type> getReferredTypes()
        {
            return this.referredTypes;
        }

        /// <summary>
        /// Second setup step. It builds parameter objects, which are needed before
        /// createRemainingInfo matches parameters, then records the empty-or-throw result and the
        /// types used in type checks.
        /// </summary>
        internal void createAdditionalInfo()
        {
            if (isConstructorFlag)
            {
                createParameterObjects(this.constructorDeclaration);
            }
            else
            {
                createParameterObjects(this.methodDecl);
            }
            this.isOverriddenFlag = this.isOverridden();
            this.isEmptyOrOnlyThrowStmt = this.isEmptyOrOnlyThrowStmtTest();
            inferTypeChecks();
        }

        /// <summary>
        /// For each if or do-while condition that contains is or typeof, looks up the named types
        /// by name and records each found model type once. Example: if (s is Circle) records Circle
        /// when the search finds it.
        /// </summary>
        private void inferTypeChecks()
        {
            typesUsedInTypeCheckList = new List<SM_Type>();
            List<AstNode> conditionNodeList = getAllConditionNodes();

            foreach (var node in conditionNodeList)
            {
                if (isNodeTypeChecking(node))
                {
                    List<string> typeReferencesInNode = getCheckedTypes(node);
                    foreach (string typeName in typeReferencesInNode)
                    {
                        SM_Type type = searchTypeByName(typeName, this.parentClass);
                        if (type != null)
                        {
                            if (!typesUsedInTypeCheckList.Contains(type))
                            {
                                typesUsedInTypeCheckList.Add(type);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Collects the identifiers of simple type names used in is and typeof expressions;
        /// qualified names such as Ns.Circle are not SimpleType nodes and are left out.
        /// </summary>
        private List<string> getCheckedTypes(AstNode node)
        {
            List<string> typeIdentifiers = new List<string>();
            foreach (var x in node.DescendantNodesAndSelf((n) => true))
            {
                AstNode typeNode = null;
                if (x is IsExpression)
                {
                    typeNode = ((IsExpression)x).Type;
                }
                if (x is TypeOfExpression)
                {
                    typeNode = ((TypeOfExpression)x).Type;
                }
                if (typeNode != null && typeNode is SimpleType)
                {
                    typeIdentifiers.Add(((SimpleType)typeNode).Identifier);
                }
            }
            return typeIdentifiers;
        }

        /// <summary>
        /// Returns the first IdentifierExpression found in the expression, itself included,
        /// searched in tree order.
        /// </summary>
        private IdentifierExpression getIdentifierExpn(Expression expression)
        {
            foreach (var node in expression.DescendantNodesAndSelf((n) => true))
            {
                if (node is IdentifierExpression)
                {
                    return (IdentifierExpression)node;
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as any is or typeof expression appears in the node or its descendants.
        /// </summary>
        private bool isNodeTypeChecking(AstNode node)
        {
            foreach (var x in node.DescendantNodesAndSelf((n) => true))
            {
                if (x is TypeOfExpression)
                {
                    return true;
                }
                if (x is IsExpression)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the conditions of every if statement and do-while loop at any depth in the
        /// declaration; while and for conditions are not included.
        /// </summary>
        private List<AstNode> getAllConditionNodes()
        {
            AstNode node;
            if (this.isConstructorFlag)
            {
                node = this.constructorDeclaration;
            }
            else
            {
                node = this.methodDecl;
            }

            List<AstNode> returnedList = new List<AstNode>();
            foreach (var n in node.DescendantNodesAndSelf((dn) => true))
            {
                if (n is IfElseStatement)
                {
                    returnedList.Add(((IfElseStatement)n).Condition);
                }
                if (n is DoWhileStatement)
                {
                    returnedList.Add(((DoWhileStatement)n).Condition);
                }
            }
            return returnedList;
        }

        /// <summary>
        /// For each if or do-while condition, reports its text and how many &amp;&amp; and ||
        /// operators it contains. Example: a &amp;&amp; (b || c) gives a count of 2.
        /// </summary>
        public List<SM_ConditionInfo> getConditionalInfoList()
        {
            List<SM_ConditionInfo> conditionInfoList = new List<SM_ConditionInfo>();

            foreach (AstNode node in getAllConditionNodes())
            {
                int operatorCount = 0;

                foreach (AstNode child in node.DescendantNodesAndSelf((n) => true))
                {
                    if (child is BinaryOperatorExpression)
                    {
                        BinaryOperatorExpression biOpExpn = (BinaryOperatorExpression)child;
                        if (biOpExpn.Operator == BinaryOperatorType.ConditionalAnd || biOpExpn.Operator == BinaryOperatorType.ConditionalOr)
                        {
                            operatorCount++;
                        }
                    }
                }

                SM_ConditionInfo conditionInfo = new SM_ConditionInfo();
                conditionInfo.Condition = node.ToString();
                conditionInfo.Count = operatorCount;

                conditionInfoList.Add(conditionInfo);
            }
            return conditionInfoList;
        }

        /// <summary>
        /// The statement count covers nested statements too. Example: { throw new X(); } has one
        /// statement, a throw, and yields true, while { if (c) throw new X(); } has two and yields
        /// false.
        /// </summary>
        private bool isEmptyOrOnlyThrowStmtTest()
        {
            int stmtCount = getStmtCount();
            if (stmtCount == 0)
            {
                return true;
            }
            else if (stmtCount == 1 && isThrowStmt())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True if a throw statement appears anywhere in the declaration.
        /// </summary>
        private bool isThrowStmt()
        {
            AstNode node;
            if (this.isConstructorFlag)
            {
                node = this.constructorDeclaration;
            }
            else
            {
                node = this.methodDecl;
            }
            foreach (var child in node.DescendantNodesAndSelf((n) => true))
            {
                if (child is Statement && !(child is BlockStatement))
                {
                    if (child is ThrowStatement)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Counts every statement except blocks at all nesting depths, so an if with a one-line
        /// body counts as two.
        /// </summary>
        private int getStmtCount()
        {
            int count = 0;
            AstNode node;
            if (this.isConstructorFlag)
            {
                node = this.constructorDeclaration;
            }
            else
            {
                node = this.methodDecl;
            }
            foreach (var child in node.DescendantNodesAndSelf((n) => true))
            {
                if (child is Statement && !(child is BlockStatement))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Public view of the strict flag; false until createRemainingInfo runs.
        /// </summary>
        public bool isMethodOverridden()
        {
            return isOverriddenFlag;
        }

        /// <summary>
        /// Public view of the empty-or-throw result computed in createAdditionalInfo.
        /// </summary>
        public bool isMethodRefusingBequest()
        {
            return isEmptyOrOnlyThrowStmt;
        }

        /// <summary>
        /// Final setup step. It has to run after createAdditionalInfo on every type's methods,
        /// since parameter matching reads the parameter lists that step builds.
        /// </summary>
        internal void createRemainingInfo()
        {
            this.setOverriddenFlag();
            setLenientOverriddenFlag();
        }

        /// <summary>
        /// Same early exits as setOverriddenFlag, but any non-private, non-static interface method
        /// with the same name is enough, whatever its parameters.
        /// </summary>
        private void setLenientOverriddenFlag()
        {
            isLenientOverriddenFlag = false;

            if (methodDecl == null)
            {
                return;
            }

            if (this.getAccessibility() == Accessibility.Private || isStatic())
            {
                return;
            }
            if ((this.methodDecl.Modifiers & Modifiers.Override) == Modifiers.Override)
            {
                isLenientOverriddenFlag = true;
                return;
            }

            List<SM_Type> parentTypes = this.getInterfaceSuperTypes();
            List<SM_Method> matchingNameMethods = this.getMatchingNameMethods(parentTypes);

            if (matchingNameMethods.Count() > 0)
            {
                isLenientOverriddenFlag = true;
            }
        }

        public List<SM_Type> getCheckedTypeList()
        {
            return typesUsedInTypeCheckList;
        }

        internal bool isMethodOverriddenLenient()
        {
            return isLenientOverriddenFlag;
        }

        public List<SM_LocalVar> getLocalVars()
        {
            return this.localVarList;
        }

        /// <summary>
        /// Splits the body text on line feeds; a constructor or a missing body gives a list with
        /// one empty string. If the text uses CRLF line breaks, each entry keeps its trailing
        /// carriage return.
        /// </summary>
        public List<string> getStatementList()
        {
            string body = "";
            if (this.methodDecl != null && this.methodDecl.Body != null)
            {
                body = this.methodDecl.Body.ToString();
            }

            List<string> statements = new List<string>();
            string[] lines = body.Split('\n');

            foreach (var line in lines)
            {
                statements.Add(line);
            }

            return statements;
        }

        /// <summary>
        /// Resolves each invocation in the declaration to a model method on first call and caches
        /// the result. A method called twice appears twice, and calls that cannot be resolved are
        /// left out.
        /// </summary>
        public List<SM_Method> getCalledMethodList()
        {
            if (calledMethodList != null)
            {
                return calledMethodList;
            }
            this.calledMethodList = new List<SM_Method>();
            List<InvocationExpression> invExpnList = getInvocationExpressions();

            foreach (InvocationExpression invExp in invExpnList)
            {
                SM_Method m = resolveCall(invExp);
                if (m != null)
                {
                    calledMethodList.Add(m);
                }
            }
            return this.calledMethodList;
        }

        /// <summary>
        /// Builds a resolver from the current project's compilation over this file's syntax tree
        /// for each call. If the invocation resolves there, the model method is looked up by name,
        /// type and namespace in this project; if not, the referenced projects are tried. Without a
        /// compilation the result is null.
        /// </summary>
        private SM_Method resolveCall(InvocationExpression invExp)
        {
            SM_SourceFile file = this.parentClass.getSourceFile();
            SyntaxTree syntaxTree = file.getSyntaxTree();
            CSharpUnresolvedFile unresolvedFile = syntaxTree.ToTypeSystem();
            SM_Project project = this.parentClass.getNamespace().getProject();
            ICompilation compilation = project.getCompilation();

            if (compilation != null)
            {
                CSharpAstResolver resolver = new CSharpAstResolver(compilation, syntaxTree, unresolvedFile);
                CSharpInvocationResolveResult rr = callResolveResult(invExp, resolver);
                string methodName = "";
                if (rr != null)
                {
                    methodName = rr.Member.Name;
                    string typeName = null, nsName = null;
                    separateNSandType(rr.TargetResult.Type.ToString(), ref nsName, ref typeName);
                    IList<ResolveResult> arguments = rr.Arguments;
                    SM_Method result = searchMethodWithinProject(methodName, typeName, nsName, arguments);

                    return result;
                }
                else
                {
                    return resolveInReferencedProjects(project, invExp, syntaxTree, unresolvedFile);
                }
            }

            return null;
        }

        /// <summary>
        /// Splits at the last dot. Example: SourceModel.SM_Type gives namespace SourceModel and
        /// type SM_Type, while Foo gives namespace "" and type Foo.
        /// </summary>
        private void separateNSandType(string fullName, ref string nsName, ref string typeName)
        {
            if (fullName.Contains(".") == false)
            {
                nsName = "";
                typeName = fullName;
                return;
            }

            nsName = fullName.Substring(0, fullName.LastIndexOf("."));
            typeName = fullName.Substring(fullName.LastIndexOf(".") + 1);
        }

        /// <summary>
        /// Tries each other project that this project references. The first one whose compilation
        /// resolves the invocation decides the result, even when the model search there finds
        /// nothing.
        /// </summary>
        private SM_Method resolveInReferencedProjects(SM_Project project, InvocationExpression invExp, SyntaxTree syntaxTree, CSharpUnresolvedFile unresolvedFile)
        {
            foreach (SM_Project p in project.getAllProjectList())
            {
                if (p.name.Equals(project.name) == false && project.isProjectInReferencedProjectList(p))
                {
                    // Then we search in the referenced projects
                    ICompilation compilation = p.getCompilation();
                    if (compilation != null)
                    {
                        CSharpAstResolver resolver = new CSharpAstResolver(compilation, syntaxTree, unresolvedFile);
                        CSharpInvocationResolveResult rr = callResolveResult(invExp, resolver);
                        if (rr != null)
                        {
                            string methodName = rr.Member.Name;
                            string typeName = null, nsName = null;
                            separateNSandType(rr.TargetResult.Type.ToString(), ref nsName, ref typeName);
                            IList<ResolveResult> arguments = rr.Arguments;
                            SM_Method result = searchMethodInAProject(p, methodName, typeName, nsName, arguments);
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Needs an exact namespace name and type name; the first matching type is searched and its
        /// result returned.
        /// </summary>
        private SM_Method searchMethodInAProject(SM_Project project, string methodName, string typeName, string nsName, IList<ResolveResult> arguments)
        {
            foreach (var sm_ns in project.getAllNamespaces())
            {
                if (sm_ns.getName().Equals(nsName))
                {
                    foreach (var sm_type in sm_ns.getAllTypes())
                    {
                        if (sm_type.getName().Equals(typeName))
                        {
                            return searchMethod(sm_type, methodName, arguments);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A target type whose short name equals the parent class name is searched in the parent
        /// class before namespaces are checked. Otherwise the first type in this project with
        /// matching namespace and name is used.
        /// </summary>
        private SM_Method searchMethodWithinProject(string methodName, string typeName, string nsName, IList<ResolveResult> arguments)
        {
            // check in parentclass first
            if (parentClass.getName().Equals(typeName))
            {
                return searchMethod(parentClass, methodName, arguments);
            }

            foreach (var sm_ns in parentClass.getNamespace().getProject().getAllNamespaces())
            {
                if (sm_ns.getName().Equals(nsName))
                {
                    foreach (var sm_type in sm_ns.getAllTypes())
                    {
                        if (sm_type.getName().Equals(typeName))
                        {
                            return searchMethod(sm_type, methodName, arguments);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A single method with the name is returned without checking arguments, and no match gives
        /// null. Overloads are told apart by argumentsMatched, and the first fit wins.
        /// </summary>
        private SM_Method searchMethod(SM_Type type, string methodName, IList<ResolveResult> arguments)
        {
            // Finding method having same name and signature
            List<SM_Method> methWithName = new List<SM_Method>();
            foreach (var meth in type.getMethodList())
            {
                if (meth.getName().Equals(methodName))
                {
                    methWithName.Add(meth);
                }
            }
            if (methWithName.Count == 1)
            {
                return methWithName[0];
            }
            else if (methWithName.Count == 0)
            {
                return null;
            }
            foreach (var meth in methWithName)
            {
                if (argumentsMatched(meth.getParameterList(), arguments))
                {
                    return meth;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts must agree, and each parameter must claim a different argument of the same type
        /// text; order is ignored. Example: parameters (int, string) match arguments of types
        /// System.String and System.Int32.
        /// </summary>
        private bool argumentsMatched(List<SM_Parameter> list, IList<ResolveResult> arguments)
        {
            if (list.Count != arguments.Count)
            {
                return false;
            }

            // Records the arguments already claimed, so two parameters of the same type cannot
            // both take one argument.
            List<ResolveResult> processedArgs = new List<ResolveResult>();
            foreach (var param in list)
            {
                ResolveResult matchingArg = getMatchingArg(param, arguments, processedArgs);
                if (matchingArg == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Primitive parameters compare by their primitive type text, other parameters by the model
        /// type name; a non-primitive parameter with no model type never matches.
        /// </summary>
        private ResolveResult getMatchingArg(SM_Parameter param, IList<ResolveResult> arguments, List<ResolveResult> processedList)
        {
            foreach (var arg in arguments)
            {
                string paramType;
                if (param.isParameterTypePrimitive())
                {
                    paramType = param.getPrimitiveType().ToString();
                }
                else
                {
                    if (param.getParameterType() != null) paramType = param.getParameterType().getName();
                    else return null;
                }

                string argType = arg.Type.ToString();
                // Maps framework type names to C# keywords so they can be compared with primitive
                // parameter types. Example: System.Int32 becomes int.
                if (argType.Equals(typeof(System.Int32).ToString())) { argType = "int"; }
                if (argType.Equals(typeof(System.SByte).ToString())) { argType = "sbyte"; }
                if (argType.Equals(typeof(System.Byte).ToString())) { argType = "byte"; }
                if (argType.Equals(typeof(System.Int16).ToString())) { argType = "short"; }
                if (argType.Equals(typeof(System.UInt16).ToString())) { argType = "ushort"; }
                if (argType.Equals(typeof(System.UInt32).ToString())) { argType = "uint"; }
                if (argType.Equals(typeof(System.Int64).ToString())) { argType = "long"; }
                if (argType.Equals(typeof(System.UInt64).ToString())) { argType = "ulong"; }
                if (argType.Equals(typeof(System.Char).ToString())) { argType = "char"; }
                if (argType.Equals(typeof(System.Single).ToString())) { argType = "float"; }
                if (argType.Equals(typeof(System.Double).ToString())) { argType = "double"; }
                if (argType.Equals(typeof(System.Boolean).ToString())) { argType = "bool"; }
                if (argType.Equals(typeof(System.Decimal).ToString())) { argType = "decimal"; }
                if (argType.Equals(typeof(System.String).ToString())) { argType = "string"; }

                // An argument already taken by an earlier parameter is skipped, so the next one of
                // the same type is tried.
                if (argType.Equals(paramType) && !processedList.Contains(arg))
                {
                    processedList.Add(arg);
                    return arg;
                }
            }
            return null;
        }

        /// <summary>
        /// Any exception from the resolver is logged and turned into null. A result that is not an
        /// invocation result also becomes null through the as cast.
        /// </summary>
        private static CSharpInvocationResolveResult callResolveResult(AstNode node, CSharpAstResolver resolver)
        {
            CSharpInvocationResolveResult returnedResult = null;
            try
            {
                returnedResult = resolver.Resolve(node, new CancellationToken()) as CSharpInvocationResolveResult;
            }
            catch (Exception e)
            {
                IxteNor.Logger.getInstance().log("Exception occurred during resolving symbol: " + e.Message);
            }
            return returnedResult;
        }

        /// <summary>
        /// Returns the first method of the type with the given name whose parameter count equals
        /// the call's argument count; null when the type is null or nothing fits.
        /// </summary>
        private SM_Method findMethodInClass(SM_Type type, string methodName, InvocationExpression exp)
        {
            if (type != null)
            {
                foreach (SM_Method method in type.getMethodList())
                {
                    if (method.getName().Equals(methodName))
                    {
                        if (method.getParameterCount() == exp.Arguments.Count)
                        {
                            return method;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Handles calls of the form obj.M(...): the type of obj comes from getVariableType, then M
        /// is looked up by name and argument count.
        /// </summary>
        private SM_Method findMethodObject(InvocationExpression invExp)
        {
            // There's no need of resolving since the call is local
            // We determine identifier in case of local called methods
            MemberReferenceExpression mRefExpression = getMemberRefExpn(invExp);
            if (mRefExpression != null)
            {
                string methodName = mRefExpression.MemberName;
                IdentifierExpression identifierExp = getChildIdentifierExp(mRefExpression);
                if (identifierExp != null)
                {
                    SM_Type type = getVariableType(identifierExp.Identifier);
                    if (type != null)
                    {
                        return findMethodInClass(type, methodName, invExp);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches locals first, then parent fields, then parameters, and the first name match
        /// wins, so a local hides a field of the same name.
        /// </summary>
        private SM_Type getVariableType(string objName)
        {
            foreach (var varInfo in this.getLocalVars())
            {
                if (varInfo.getName().Equals(objName))
                {
                    return varInfo.getVarType();
                }
            }
            foreach (var field in this.getClass().getFieldList())
            {
                if (field.getName().Equals(objName))
                {
                    return field.getFieldType();
                }
            }
            foreach (var field in this.parameterList)
            {
                if (field.getName().Equals(objName))
                {
                    return field.getParameterType();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the member reference that is a direct child of the invocation, e.g. obj.M in
        /// obj.M(x); null for a bare call M(x).
        /// </summary>
        private MemberReferenceExpression getMemberRefExpn(InvocationExpression invExp)
        {
            foreach (var child in invExp.Children)
            {
                if (child is MemberReferenceExpression)
                {
                    return (MemberReferenceExpression)child;
                }
            }
            return null;
        }

        /// <summary>
        /// True for a bare call such as M(x), false for obj.M(x) or this.M(x).
        /// </summary>
        private bool isCalledMethodLocal(InvocationExpression invExp)
        {
            foreach (var child in invExp.Children)
            {
                if (child is MemberReferenceExpression)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects invocations at every depth. Example: a(b()) yields both the outer and the inner
        /// call.
        /// </summary>
        private List<InvocationExpression> getInvocationExpressions()
        {
            AstNode node = null;
            if (this.methodDecl != null)
            {
                node = this.methodDecl;
            }
            else
            {
                node = this.constructorDeclaration;
            }
            List<InvocationExpression> invExpnList = new List<InvocationExpression>();
            foreach (var d in node.DescendantNodesAndSelf((n) => true))
            {
                if (d is InvocationExpression)
                {
                    invExpnList.Add((InvocationExpression)d);
                }
            }
            return invExpnList;
        }

        /// <summary>
        /// Creates one entry per catch clause at any depth, holding the clause and the number of
        /// statements directly in its body. Example: catch { } records 0.
        /// </summary>
        public List<SM_CatchBlock> getCatchBlockList()
        {
            List<SM_CatchBlock> returnedList = new List<SM_CatchBlock>();
            AstNode node = this.methodDecl;
            if (node == null && this.constructorDeclaration != null)
            {
                node = this.constructorDeclaration;
            }
            if (node == null)
            {
                return returnedList;
            }
            foreach (var d in node.DescendantNodesAndSelf((n) => true))
            {
                if (d is CatchClause)
                {
                    CatchClause catchClause = (CatchClause)d;
                    SM_CatchBlock catchBlock = new SM_CatchBlock(catchClause, catchClause.Body.Statements.Count);
                    returnedList.Add(catchBlock);
                }
            }

            return returnedList;
        }
        /// <summary>
        /// For each statement other than blocks and variable declarations, adds its text once per
        /// magic literal found inside it. Since outer statements contain inner ones, a literal in a
        /// nested statement makes both the inner and outer statement appear.
        /// </summary>
        public List<string> getMagicNumberStmtList()
        {
            AstNode node = methodDecl;
            if (node == null)
                node = constructorDeclaration;

            if (node == null)
                return new List<string>();

            List<string> returnedList = new List<string>();
            List<Statement> stmtList = new List<Statement>();

            foreach (var descendant in node.DescendantNodesAndSelf((n) => true))
            {
                if (descendant is Statement && !(descendant is VariableDeclarationStatement) && !(descendant is BlockStatement))
                {
                    stmtList.Add((Statement)descendant);
                }
            }

            foreach (var stmt in stmtList)
            {
                foreach (var child in stmt.DescendantNodesAndSelf((n) => true))
                {
                    if (child is PrimitiveExpression && isMagicNo(((PrimitiveExpression)child).LiteralValue))
                    {
                        returnedList.Add(stmt.ToString());
                    }
                }
            }

            return returnedList;
        }

        /// <summary>
        /// Integers other than 0 and 1 count, then any other parsable number. Example: 2 and 0.5
        /// count, while 1.0 does not because it parses as the double 1.
        /// </summary>
        private bool isMagicNo(string literal)
        {
            int resInt = 0;
            if (int.TryParse(literal, out resInt))
            {
                if (resInt != 0 && resInt != 1)
                    return true;
            }

            double resDouble = 0;
            if (double.TryParse(literal, out resDouble))
            {
                if (resDouble != 0 && resDouble != 1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the body text of the method or constructor, or null when neither declaration is
        /// set.
        /// </summary>
        public string getDefinition()
        {
            if (methodDecl != null)
            {
                return methodDecl.Body.ToString();
            }
            else if (constructorDeclaration != null)
            {
                return constructorDeclaration.Body.ToString();
            }
            return null;
        }

        /// <summary>
        /// Reports the text of each switch with no label whose text contains default. The label
        /// scan covers all descendants, so labels of a switch nested inside are included too.
        /// </summary>
        public List<string> getSwitchWithoutDefault()
        {
            AstNode node = methodDecl;
            if (node == null)
                node = constructorDeclaration;

            if (node == null)
                return new List<string>();

            List<SwitchStatement> switchStmtList = new List<SwitchStatement>();
            foreach (var stmt in node.DescendantNodesAndSelf((n) => true))
            {
                if (stmt is SwitchStatement)
                {
                    switchStmtList.Add((SwitchStatement)stmt);
                }
            }

            List<string> returnedList = new List<string>();
            foreach (var stmt in switchStmtList)
            {
                bool hasDefault = false;
                foreach (var child in stmt.DescendantNodesAndSelf((n) => true))
                {
                    if (child is CaseLabel)
                    {
                        CaseLabel cl = (CaseLabel)child;
                        if (cl.ToString().Contains("default"))
                        {
                            hasDefault = true;
                        }
                    }
                }
                if (hasDefault == false)
                {
                    returnedList.Add(stmt.ToString());
                }
            }
            return returnedList;
        }
    }
}
