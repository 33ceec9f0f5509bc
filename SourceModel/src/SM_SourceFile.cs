/*
 * Loads one C# source file from disk, parses it into an NRefactory syntax tree and an unresolved
 * type-system file, and later resolves that tree against a compilation supplied by the project.
 * Calls are expected in order: construction (read, parse, count lines), then prepareForResolve to
 * register the unresolved file with the project content, then resolve with a compilation built
 * from that content. After that, the visitor passes can collect namespace declarations and using
 * directives. Two one-way flags record whether clone analysis and line counting have already
 * handled the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ICSharpCode.NRefactory.Semantics;
using ICSharpCode.NRefactory.CSharp;
using ICSharpCode.NRefactory.CSharp.Resolver;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Editor;
using ICSharpCode.NRefactory.TypeSystem;
using IxteNor;
using SourceModel.Visitors;

namespace SourceModel
{
    public class SM_SourceFile
    {
        private SM_Project project;
        private string fileName;
        private IUnresolvedFile unresolvedFile;
        private CSharpAstResolver resolver;
        private SyntaxTree syntaxTree;
        private ResolveResult resolveResult;
        private List<NamespaceDeclaration> namespaceDeclList;
        private List<SM_Namespace> namespaceList;
        private ITextSource source;
        private List<string> importedNamespaceList;
        private bool isCloneProcessedFlag;
        private string fileContent;
        private bool isLOCProcessedFlag;

        public SM_SourceFile(SM_Project sM_Project, string fileName, CompilerSettings compilerSettings)
        {
            project = sM_Project;
            this.fileName = fileName;
            // Parse reads from this text source, so it must be set before the call below.
            source = new StringTextSource(File.ReadAllText(fileName));
            Parse(compilerSettings);
            //we need to read the file content for Definition of type
            fileContent = readFileContent();
            // The line count comes from the raw copy, so if that read failed the count is 0.
            totalFileLOC = getFileLOC(fileContent);
        }

        /// <summary>
        /// Counts the pieces produced by splitting on '\n': "a\nb" gives 2 and "a\nb\n" gives 3,
        /// because the empty piece after a trailing newline is counted too. A null content, which
        /// comes from a failed read, gives 0.
        /// </summary>
        private int getFileLOC(String fileContent)
        {
            if (fileContent == null)
            {
                return 0;
            }
            String[] allFileLines = fileContent.Split('\n');
            return allFileLines.Length;           
        }

        private void Parse(CompilerSettings compilerSettings)
        {
            CSharpParser parser = new CSharpParser(compilerSettings);
            // The file name is passed so the parsed tree records which file it came from.
            syntaxTree = parser.Parse(source, fileName);

            // The same unresolved file is used by prepareForResolve and by resolve, so the
            // resolver's entities line up with those registered in the project content.
            unresolvedFile = syntaxTree.ToTypeSystem();
           
        }


        /// <summary>
        /// The updated content is returned rather than stored, so the caller must keep it and build
        /// from it the compilation later passed to resolve.
        /// </summary>
        internal IProjectContent prepareForResolve(IProjectContent projectContent)
        {
            IProjectContent updatedContent = projectContent.AddOrUpdateFiles(unresolvedFile);
            return updatedContent;
        }

        internal void resolve(ICompilation compilation)
        {
            // The unresolved file already added to the project content is reused, so resolved
            // entities match the compilation's own.
            resolver = new CSharpAstResolver(compilation, syntaxTree, (ICSharpCode.NRefactory.CSharp.TypeSystem.CSharpUnresolvedFile)unresolvedFile);
            // A null navigator resolves the whole tree, and a default CancellationToken can never
            // be cancelled, so this runs to completion.
            resolveResult = resolver.Resolve(null, new CancellationToken());            
        }

        /// <summary>
        /// Walks the parsed tree and caches the namespace declarations found, so it must run after
        /// the constructor has parsed the file.
        /// </summary>
        internal List<NamespaceDeclaration> createNamespaceInfo()
        {
            SM_NamespaceVisitor nsVisitor = new SM_NamespaceVisitor();
            syntaxTree.AcceptVisitor(nsVisitor);
            namespaceDeclList = nsVisitor.getNamespaceList();
            return namespaceDeclList;
        }


        /// <summary>
        /// Walks the tree for using directives; getImportedNamespaceList returns null until this
        /// has run.
        /// </summary>
        internal List<String> createImportedNamespaceList()
        {
            SM_ImportVisitor impVisitor = new SM_ImportVisitor();
            syntaxTree.AcceptVisitor(impVisitor);
            importedNamespaceList = impVisitor.getImportedNamespaceList();
            return importedNamespaceList;
        }


        internal void setNamespaceList(List<SM_Namespace> nsForSourceFile)
        {
            namespaceList = nsForSourceFile;
        }

        internal String getFilename()
        {
            return fileName;
        }

        internal SyntaxTree getSyntaxTree()
        {
            return syntaxTree;
        }

        internal IEnumerable<string> getImportedNamespaceList()
        {
            return importedNamespaceList;
        }

        internal String getFileContent()
        {
            return fileContent;
        }

        /// <summary>
        /// Reads the file a second time as plain text. On an IOException it logs, closes the reader
        /// if it was opened, and returns null; other exception types propagate to the constructor.
        /// </summary>
        private string readFileContent()
        {
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(fileName);
                string result = reader.ReadToEnd();
                reader.Close();
                return result;
            }
            catch (IOException)
            {
                Logger logger = Logger.getInstance();
                logger.log("Source File: File reading error");
                if (reader != null)
                {
                    reader.Close();
                }
                return null;
            }
        }

        public bool isFileProcessedForCloneAnalysis()
        {
            return isCloneProcessedFlag;
        }

        /// <summary>
        /// The flag can only be set, never cleared, so a file marked once stays marked for this
        /// object's lifetime.
        /// </summary>
        public void setIsFileProcessedForCloneAnalysis()
        {
            isCloneProcessedFlag = true;
        }

        /// <summary>
        /// Assigned in the constructor from the raw file text; the public setter allows callers to
        /// overwrite it later.
        /// </summary>
        public int totalFileLOC
        {
            get;
            set;

        }

        internal bool isFileProcessedForLOC()
        {
            return isLOCProcessedFlag;
        }

        /// <summary>
        /// Like the clone flag, this is one-way and lets the line-count pass skip a file already
        /// counted.
        /// </summary>
        internal void setIsFileProcessedForLOC()
        {
            isLOCProcessedFlag = true;
        }

    }
}
