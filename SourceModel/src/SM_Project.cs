/*
 * Loads one MSBuild project file, turns its compile items into source files and its references
 * into assemblies, and then builds the namespace and type model from the parsed code. Parsing adds
 * each file to an immutable project content, creates one compilation from the result and resolves
 * every file against it. Namespaces from all files are registered and merged by name before types
 * are created, and a second pass fills in the remaining type info. A BackgroundWorker, if one is
 * set, receives progress reports and can cancel the work between steps. The matrix part counts
 * references from this project's types into types of other projects.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using ICSharpCode.NRefactory.CSharp;
using ICSharpCode.NRefactory.TypeSystem;
using ICSharpCode.NRefactory.Utils;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using System.ComponentModel;
using System.Linq;
using System;
using System.IO;
using SourceModel.DSM;
using IxteNor;

namespace SourceModel
{
    /// <summary>
    /// One MSBuild project. Call loadProject first, then generateSourceModel, then
    /// generateSourceModelSecondPass. For the matrix, every project needs setDSMIndex before
    /// populateDSMArray runs.
    /// </summary>
    public class SM_Project
    {
        /// <summary>
        /// Static state shared by all projects, so an assembly file is read once per process even
        /// when many projects reference it.
        /// </summary>
        private static class Loader
        {
            #region Assembly Loader
            internal const string TempPath = @"C:\temp";

            internal static IUnresolvedAssembly LoadAssembly(string assemblyFileName)
            {
                // A loader is created on each call but is only used when the file name is not yet
                // in the cache.
                var loader = new CecilLoader();

                return assemblyDict.GetOrAdd(assemblyFileName,
                    file => loader.LoadAssemblyFile(file));
            }

            /// <summary>
            /// FindAssembly searches these folders in this order, and the first folder that holds
            /// the requested file wins.
            /// </summary>
            internal static readonly string[] AssemblySearchPaths =
                {
                    @"C:\Program Files (x86)\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.0",
                    @"D:\Program Files\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.0",
                    @"D:\Program Files\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.5",
                    @"D:\Program Files\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.5.1",
                    @"C:\Program Files (x86)\Reference Assemblies\Microsoft\Framework\v3.5",
                    @"D:\Program Files\Reference Assemblies\Microsoft\Framework\v3.5",
                    @"C:\Windows\Microsoft.NET\Framework\v2.0.50727",
                    @"D:\Windows\Microsoft.NET\Framework\v2.0.50727",
                    @"D:\Windows\Microsoft.NET\Framework\v3.0",
                    @"D:\Windows\Microsoft.NET\Framework\v3.5",
                    @"D:\Windows\Microsoft.NET\Framework\v4.0.30319",
                    @"C:\Program Files (x86)\GtkSharp\2.12\lib\gtk-sharp-2.0",
                    @"C:\Program Files (x86)\GtkSharp\2.12\lib\Mono.Posix",
                    @"C:\work\SD\src\Tools\NUnit",
                    @"C:\Program Files (x86)\GtkSharp\2.12\bin",
                    @"C:\Program Files (x86)\Mono\bin"
                };

            /// <summary>
            /// Keys use the platform's file name comparer, so path spellings that it treats as
            /// equal share one entry.
            /// </summary>
            internal static ConcurrentDictionary<string, IUnresolvedAssembly>
                assemblyDict = new ConcurrentDictionary<string, IUnresolvedAssembly>(Platform.FileNameComparer);
            #endregion
        }

        private List<SM_SourceFile> sourceFiles = new List<SM_SourceFile>();
        private string prjFullName;
        private BackgroundWorker worker;
        private IProjectContent projectContent;
        private ICompilation compilation;
        private CompilerSettings compilerSettings = new CompilerSettings();
        private ProjectCollection coll;

        private string errorMsg;
        private string exceptionType;
        private string errorHelpKeyword;
        private SM_ProjectList allProjectList;
        public string name { get; set; }

        private double totalFileLOC;
        private bool isTotalLOCComputed;

        private ICollection<string> projectReferenceItems;

        internal SM_Project(string projectName, SM_ProjectList projectList)
        {
            prjFullName = projectName;
            allProjectList = projectList;
        }

        public bool loadProject()
        {
            try
            {
                // Clearing the message first lets getErrorMessage return null after a successful
                // reload.
                errorMsg = null;
                // A fresh collection is made on each call and the last loaded project in it is
                // used below. An empty collection throws, and the general handler then reports
                // Exception_Unknown and returns false.
                coll = new ProjectCollection();
                coll.LoadProject(prjFullName);
                ICollection<Project> projects = coll.LoadedProjects;

                Project p = null;
                foreach (var prj in projects)
                {
                    p = prj;
                }
                if (p == null)
                    throw new ArgumentNullException();

                string assemblyName = p.GetPropertyValue("AssemblyName");
                name = getProjectName();

                // Compiler settings are filled in before the source files are created, because
                // each file receives this settings object.
                SetCompilerSettings(p);
                LoadSourceFiles(p);
                var references = PopulateReferences(p);
                projectContent = new CSharpProjectContent()
                    .SetAssemblyName(assemblyName)
                    .SetCompilerSettings(compilerSettings)
                    .AddAssemblyReferences(references);

                // isProjectInReferencedProjectList compares against these names, so it needs this
                // method to have succeeded.
                projectReferenceItems = getProjectReferences(p.Items);
            }
            catch (InvalidProjectFileException e)
            {
                // this may happen if the file is edited while the project is loaded
                exceptionType = "Exception_InvalidProject";
                errorHelpKeyword = e.HelpKeyword;
                errorMsg = e.Message;

                return false;
            }
            catch (Exception ex)
            {
                exceptionType = "Exception_Unknown";
                errorMsg = ex.Message;
                Logger.getInstance().log(ex.Message);
                return false;
            }
            return true;
        }

        private ICollection<string> getProjectReferences(ICollection<ProjectItem> collection)
        {
            ICollection<string> referenceItems = new List<string>();
            foreach (var item in collection)
            {
                if (item.ItemType.Equals("ProjectReference"))
                {
                    // Example: ..\Core\Core.csproj has its last separator at index 7, so the start
                    // is 8; .csproj starts at 12, and Substring(8, 4) gives Core.
                    string path = item.EvaluatedInclude;
                    int startIndex = 0, endIndex = path.Length;
                    // Backslashes are turned into the platform separator only to find the start.
                    // The replacement keeps the length, so the index is also valid in the original
                    // path.
                    startIndex = path.Replace('\\', Path.DirectorySeparatorChar).LastIndexOf(Path.DirectorySeparatorChar) + 1;
                    endIndex = path.IndexOf(".csproj");
                    // Without .csproj, IndexOf gives -1, and the part after the last separator is
                    // kept with its extension.
                    if (endIndex <= 0)
                        endIndex = path.Length;

                    string refPrj = path.Substring(startIndex, endIndex - startIndex);
                    referenceItems.Add(refPrj);
                }
            }

            return referenceItems;
        }

        /// <summary>
        /// Strips .csproj and returns the last segment split on the platform separator, so
        /// Src\App.csproj on Windows gives App; a path with any other ending is returned whole.
        /// </summary>
        private string getProjectName()
        {
            string projectPathForName = null;

            if (prjFullName.EndsWith(".csproj"))
                projectPathForName = prjFullName.Substring(0, prjFullName.Length - ".csproj".Length);

            if (projectPathForName != null)
            {
                string[] splittedStrings = projectPathForName.Split(Path.DirectorySeparatorChar);
                if (splittedStrings.Length > 0)
                    return splittedStrings[splittedStrings.Length - 1];
            }

            return prjFullName;
        }

        public string getErrorMessage()
        {
            return errorMsg;
        }

        void SetCompilerSettings(Project p)
        {
            // GetBoolProperty gives null for an absent or unrecognized value, which falls back to
            // false.
            compilerSettings.AllowUnsafeBlocks = GetBoolProperty(p, "AllowUnsafeBlocks") ?? false;
            compilerSettings.CheckForOverflow = GetBoolProperty(p, "CheckForOverflowUnderflow") ?? false;
            string defines = p.GetPropertyValue("DefineConstants");
            // Empty pieces are dropped and each symbol is trimmed, so DEBUG; TRACE; yields DEBUG
            // and TRACE.
            foreach (string symbol in defines.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                compilerSettings.ConditionalSymbols.Add(symbol.Trim());
        }

        static bool? GetBoolProperty(Project p, string propertyName)
        {
            string val = p.GetPropertyValue(propertyName);
            // Case is ignored, so True and TRUE also count. MSBuild gives an empty string for an
            // undefined property, and that returns null.
            if (val.Equals("true", StringComparison.OrdinalIgnoreCase))
                return true;
            if (val.Equals("false", StringComparison.OrdinalIgnoreCase))
                return false;
            return null;
        }

        void LoadSourceFiles(Project p)
        {
            foreach (ProjectItem item in p.GetItems("Compile"))
            {
                // Compile includes are relative to the project folder and may use backslashes,
                // which are converted before the paths are combined.
                SM_SourceFile sourceFile = new SM_SourceFile(this, Path.Combine(p.DirectoryPath, item.EvaluatedInclude.Replace('\\', Path.DirectorySeparatorChar)),
                    compilerSettings);
                sourceFiles.Add(sourceFile);
            }
        }

        List<IAssemblyReference> PopulateReferences(Project prj)
        {
            var references = new List<IAssemblyReference>();
            // mscorlib is always searched first; if it is absent this is only logged, and loading
            // goes on without it.
            LoadMscorlib(references);
            bool hasCorlib = false;
            foreach (var item in prj.GetItems("Reference"))
            {
                string assemblyFile = null;
                // A HintPath is used only when that file exists; otherwise the assembly is looked
                // up by its Include name in the search folders.
                if (item.HasMetadata("HintPath"))
                {
                    assemblyFile = Path.Combine(prj.DirectoryPath, item.GetMetadataValue("HintPath").Replace('\\', Path.DirectorySeparatorChar));

                    if (!File.Exists(assemblyFile))
                        assemblyFile = null;
                }
                if (assemblyFile == null)
                    assemblyFile = FindAssembly(Loader.AssemblySearchPaths, item.EvaluatedInclude);
                if (assemblyFile != null)
                {
                    // This flag only tracks System.Core.dll, so that file is added below once when
                    // no reference has supplied it.
                    if (Path.GetFileName(assemblyFile).Equals("System.Core.dll", StringComparison.OrdinalIgnoreCase))
                        hasCorlib = true;
                    references.Add(Loader.LoadAssembly(assemblyFile));
                }
                else
                {
                    // References that cannot be found are logged and skipped, so resolution goes
                    // on with fewer assemblies.
                    Logger.getInstance().logAll("Could not find referenced assembly " + item.EvaluatedInclude);
                }
            }

            if (!hasCorlib && FindAssembly(Loader.AssemblySearchPaths, "System.Core") != null)
                references.Add(Loader.LoadAssembly(FindAssembly(Loader.AssemblySearchPaths, "System.Core")));

            return references;
        }

        void LoadMscorlib(List<IAssemblyReference> references)
        {
            string systemRuntimeAssembly = FindAssembly(Loader.AssemblySearchPaths, "mscorlib");
            if (systemRuntimeAssembly != null)
                references.Add(Loader.LoadAssembly(systemRuntimeAssembly));
            else
                Logger.getInstance().logAll("Could not find mscorlib");
        }

        string FindAssembly(IEnumerable<string> assemblySearchPaths, string evaluatedInclude)
        {
            // Strip the ", Version=..." part from the Include value.
            if (evaluatedInclude.IndexOf(',') >= 0)
                evaluatedInclude = evaluatedInclude.Substring(0, evaluatedInclude.IndexOf(','));

            foreach (var path in assemblySearchPaths)
            {
                var file = Path.Combine(path, evaluatedInclude + ".dll");
                if (File.Exists(file))
                    return file;
            }

            return null;
        }

        public void setBackgroundWorker(BackgroundWorker backgroundWorker)
        {
            worker = backgroundWorker;
        }

        /// <summary>
        /// Parsing reports 0 to 20 percent, and model building then reports from 20 up to 100. A
        /// false result means there were no files or the work was cancelled.
        /// </summary>
        public bool generateSourceModel()
        {
            int minProgress = 20;
            bool flag = parseFiles(minProgress);

            reportProgress(minProgress);

            if (flag)
            {
                flag = startSourceModelGeneration(minProgress);
            }

            return flag;
        }

        private bool startSourceModelGeneration(int minProgress)
        {
            // Every file's namespaces are registered before any types are created, so a namespace
            // split over several files is complete when createTypeInfo reads its declarations.
            foreach (SM_SourceFile cUnit in sourceFiles)
            {
                //first pass - Namespace info
                bool flag = createNamespaceInfo(cUnit, minProgress);

                if (flag == false)
                    return false;

            }

            return createNamespaceDescendentInfo();
        }

        private bool createNamespaceInfo(SM_SourceFile cunit, int minProgress)
        {
            List<NamespaceDeclaration> namespaceDeclList = cunit.createNamespaceInfo();
            cunit.createImportedNamespaceList();
            List<SM_Namespace> csNamespaceList = new List<SM_Namespace>();
            int progCounter = 0;
            foreach (NamespaceDeclaration nameDecl in namespaceDeclList)
            {
                if (isCancellationPending())
                    return false;

                bool isNamespaceExist = false;
                // Namespaces are merged by exact name: a matching declaration joins the existing
                // node, and that node is also listed for this file.
                foreach (SM_Namespace ns in namespaceList)
                {
                    if (ns.getName().Equals(nameDecl.Name))
                    {
                        ns.addNamespaceDeclaration(nameDecl, cunit);
                        csNamespaceList.Add(ns);
                        isNamespaceExist = true;
                    }
                }

                if (isNamespaceExist == false)
                {
                    SM_Namespace namespaceInfo = new SM_Namespace(nameDecl, cunit, this);
                    namespaceList.Add(namespaceInfo);
                    csNamespaceList.Add(namespaceInfo);
                }

                progCounter++;
                // Progress restarts for each file: with 4 declarations in a file, the second one
                // reports 20 + 2*80/4 = 60.
                int progress = minProgress + (int)((progCounter * (100 - minProgress)) / (float)namespaceDeclList.Count);
                reportProgress(progress);
            }
            // The file keeps only the namespace nodes that its own declarations map to.
            cunit.setNamespaceList(csNamespaceList);
            return true;
        }

        private List<SM_Namespace> namespaceList = new List<SM_Namespace>();

        private bool createNamespaceDescendentInfo()
        {
            foreach (SM_Namespace ns in namespaceList)
            {
                if (isCancellationPending())
                    return false;

                ns.createTypeInfo();
            }

            return true;
        }

        private void showNamespaceList()
        {
            string nsString = "Namespaces:";
            foreach (SM_Namespace ns in namespaceList)
            {
                nsString += " ";
                nsString += ns.getName();
            }

            System.Windows.Forms.MessageBox.Show(nsString);
        }

        private bool parseFiles(int maxParseProgress)
        {
            int progress = 0;

            // A project with no compile items fails here, and the failure is logged.
            if (sourceFiles.Count == 0)
            {
                Logger.getInstance().log("Wellarex - Parsing Files - No source files found");
                return false;
            }

            int fileCount = 0;
            foreach (SM_SourceFile f in sourceFiles)
            {
                if (isCancellationPending())
                    return false;

                fileCount++;
                // prepareForResolve returns a new project content, which must replace the field so
                // that every file is included.
                projectContent = f.prepareForResolve(projectContent);
                // Example: with 10 files, the fifth one reports 5*20/10 = 10.
                progress = (int)((fileCount * maxParseProgress) / (float)sourceFiles.Count);
                reportProgress(progress);
            }
            // The compilation is created once, after all files are added, so every file resolves
            // against the whole project.
            compilation = projectContent.CreateCompilation();
            foreach (SM_SourceFile f in sourceFiles)
            {
                if (isCancellationPending())
                    return false;

                f.resolve(compilation);
            }

            return true;
        }

        private bool isCancellationPending()
        {
            // Without a worker the work is never cancelled and progress is not reported.
            if ((worker != null) && (worker.CancellationPending))
                return true;

            return false;
        }

        private void reportProgress(int percentProgress)
        {
            if (worker != null)
                worker.ReportProgress(percentProgress);
        }

        public List<SM_Namespace> getAllNamespaces()
        {
            return namespaceList;
        }

        /// <summary>
        /// Needs the collection created by loadProject.
        /// </summary>
        public void unloadProject()
        {
            coll.UnloadAllProjects();
        }

        internal ICompilation getCompilation()
        {
            return compilation;
        }

        public string getExceptionType()
        {
            return exceptionType;
        }

        public string getErrorHelpKeyword()
        {
            return errorHelpKeyword;
        }

        internal List<SM_Project> getAllProjectList()
        {
            return allProjectList.getAllProjectList();
        }

        #region DSM

        private int dsmIndex = -1;
        private List<SM_RefCountPrj> fanOutPrjWithRefCountList = new List<SM_RefCountPrj>();

        public void setDSMIndex(int index)
        {
            dsmIndex = index;
        }

        /// <summary>
        /// Like the namespace version, each associated-type entry adds one to the project that owns
        /// the referenced type's namespace, and references within this project are skipped.
        /// Example: three entries that point into project P give P one entry with a count of 3.
        /// </summary>
        public void populateDSMArray()
        {
            foreach (SM_Namespace nsChild in namespaceList)
            {
                foreach (SM_Type child in nsChild.getAllTypes())
                {
                    foreach (SM_RefCountType fanOutType in child.getAssociatedTypeWithRefCountList())
                    {
                        bool found = false;
                        foreach (SM_RefCountPrj sm_RefCountPrj in fanOutPrjWithRefCountList)
                        {
                            if (sm_RefCountPrj.referredPrj.Equals(fanOutType.type.getNamespace().getProject()))
                            {
                                sm_RefCountPrj.refCount = sm_RefCountPrj.refCount + 1;
                                found = true;
                            }
                        }

                        if (!found && !fanOutType.type.getNamespace().getProject().Equals(this))
                        {
                            SM_RefCountPrj prjWithRefCount = new SM_RefCountPrj();
                            prjWithRefCount.referredPrj = fanOutType.type.getNamespace().getProject();
                            // The index is read when the entry is created, so it reflects
                            // setDSMIndex as of this call.
                            prjWithRefCount.refIndex = prjWithRefCount.referredPrj.getDSMIndex();
                            fanOutPrjWithRefCountList.Add(prjWithRefCount);
                        }
                    }
                }
            }
        }

        public int getDSMIndex()
        {
            return dsmIndex;
        }

        public List<SM_RefCountPrj> getFanOutWithRefCountList()
        {
            return fanOutPrjWithRefCountList;
        }

        #endregion

        /// <summary>
        /// Additional info for all namespaces is built before remaining info for any of them, so
        /// the last step sees every type's additional info.
        /// </summary>
        public void generateSourceModelSecondPass()
        {
            foreach (SM_Namespace ns in namespaceList)
            {
                ns.createAdditionalTypeInfo();
            }

            foreach (SM_Namespace ns in namespaceList)
            {
                ns.createRemainingInfo();
            }
        }

        /// <summary>
        /// The total is computed once and cached. Each source file is added once through its own
        /// processed flag, even when several types share it, and files with no type in the model
        /// add nothing.
        /// </summary>
        public double getFileLOC()
        {
            if (isTotalLOCComputed == false)
            {
                totalFileLOC = 0;
                foreach(SM_Namespace ns in namespaceList)
                {
                    foreach(SM_Type t in ns.getAllTypes())
                    {
                        SM_SourceFile sourceFile = t.getSourceFile();
                        if(!sourceFile.isFileProcessedForLOC())
                        {
                            totalFileLOC+= sourceFile.totalFileLOC;
                            sourceFile.setIsFileProcessedForLOC();
                        }
                    }
                }

                isTotalLOCComputed = true;
            }

            return totalFileLOC;
        }

        /// <summary>
        /// Compares the reference names built by getProjectReferences with the other project's
        /// name, case-sensitively; both are file names without .csproj.
        /// </summary>
        internal bool isProjectInReferencedProjectList(SM_Project prj)
        {
            foreach(string refPrj in projectReferenceItems)
            {
                if (prj.name.Equals(refPrj))
                    return true;
            }

            return false;
        }
    }
}
