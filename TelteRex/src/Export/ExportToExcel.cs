/*
 * Writes the metrics, design smells, implementation smells and code clones of analyzed projects
 * into Excel 97-2003 workbooks through Excel COM automation. export divides the 0-100 progress
 * range among the checked projects and then takes one of two paths. In the first, one workbook
 * with eight sheets named after the solution receives each project's rows, appended one project
 * after another. In the second, a separate workbook is created, filled, saved and closed for each
 * project. Both paths find sheets by position, so the positions fixed in the createNewWorksheet_
 * methods and the sheet index constants must agree, and rows always go below a sheet's last used
 * row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

using WellarexCodeCloneDetector;
using IxteNor;

using MSExcel = Microsoft.Office.Interop.Excel;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.DesignSmellsNS;
using SourceModel;

namespace TelteRex.Export
{
    /// <summary>
    /// Exports several program item category into an excel file.
    /// </summary>
    public class ExportToExcel : IExport
    {
        /// <summary>
        /// Serial number for the next clone set written to the clone sheet. export resets it to 1
        /// before each project in the separate-workbook path but not in the one-file path. There
        /// the numbering runs on across all projects, and across later one-file exports on the same
        /// instance.
        /// </summary>
        private dynamic cloneSetCounter = 1;
        /// <summary>
        /// Number of blank sheets added to each new workbook, and also the number of progress steps
        /// each project's share is split into, one step per sheet.
        /// </summary>
        private const int SHEET_COUNT = 8;
        #region Sheet indexes

        /// <summary>
        /// One-based workbook positions of the eight sheets. They must equal the Worksheets[n]
        /// positions hard-coded in the createNewWorksheet_ methods, because exportToSingleExcel
        /// reads the sheets back by these values; change both together.
        /// </summary>
        private const int CLASSMETRICS_SHEET_INDEX = 1;
        private const int METHODMETRICS_SHEET_INDEX = 2;
        private const int ABSSMELLS_SHEET_INDEX = 3;
        private const int ENCSMELLS_SHEET_INDEX = 4;
        private const int MODSMELLS_SHEET_INDEX = 5;
        private const int HIESMELLS_SHEET_INDEX = 6;
        private const int IMPSMELLS_SHEET_INDEX = 7;
        private const int CODECLONES_SHEET_INDEX = 8;

        private const int MAX_SHEET_INDEX = 8;
        #endregion

        /// <summary>
        /// Excel does not accept sheet names longer than 31 characters; makeName shortens the
        /// prefix so that prefix plus suffix stays within this.
        /// </summary>
        private const int MAX_SHEET_NAME_LENGTH = 31;

        /// <summary>
        /// Header captions written into row 1 of each sheet. Each populate method fills its columns
        /// in the same order as its sheet's headers.
        /// </summary>
        private const string STR_IMP_SMELL = "Implementation smell";
        private const string STR_NS = "Namespace";
        private const string STR_CL = "Class";
        private const string STR_MTD = "Method";
        private const string STR_DES = "Description";
        private const string STR_FILE = "File";
        private const string STR_STARTLINE = "Start Line No";
        private const string STR_ENDLINE = "End Line No";
        private const string STR_CLONE_SN = "Clone-set Serial No";
        private const string STR_DES_SMELL = "Design smell";
        private const string STR_CAUSE = "Cause";
        private const string STR_LOC = "LOC";
        private const string STR_PC = "PC";
        private const string STR_CC = "CC";
        private const string STR_TYPE = "Type";
        private const string STR_NOF = "NOF";
        private const string STR_NOM = "NOM";
        private const string STR_NOP = "NOP";
        private const string STR_NOPF = "NOPF";
        private const string STR_NOPM = "NOPM";
        private const string STR_WMC = "WMC";
        private const string STR_NC = "NC";
        private const string STR_DIT = "DIT";
        private const string STR_LCOM = "LCOM";
        private const string STR_FAN_OUT = "Fan-Out";
        private const string STR_FAN_IN = "Fan-In";

        /// <summary>
        /// These four fields are copied from ExportProperties at the start of each export call and
        /// read by the helper methods, so the helpers depend on export having set them first.
        /// </summary>
        private string folderPath;
        private List<AnalyzedProject> analyzedPrjList;
        private bool isExportToOneFile;
        /// <summary>
        /// Bare solution name produced by getSolutionNameFromPath. It is the sheet-name prefix and
        /// part of the file name in the one-file path only.
        /// </summary>
        private string solutionName;

        /// <summary>
        /// Export the program item to an Excel file.
        /// </summary>
        public void export(ExportProperties exportProperties)
        {
            #region Declare variables
            MSExcel.Application exlApp = null;
            MSExcel.Workbook exlWorkBook = null;
            #endregion

            #region Assign values to data members
            // May be null. Every use here, both cancellation checks and reportProgress, tests for
            // null first.
            BackgroundWorker worker = exportProperties.sender;
            folderPath = exportProperties.folderPath;
            analyzedPrjList = exportProperties.analyzedProjectList;
            isExportToOneFile = exportProperties.isExportToOneFile;
            solutionName = getSolutionNameFromPath(exportProperties.solutionName);
            #endregion

            #region count total projects to calculate progress bar increment.
            // Only checked projects count, because both export loops skip unchecked ones.
            int totalProjects = 0;
            foreach (Projects p in exportProperties.projectList)
            {
                if (p.isChecked)
                    totalProjects++;
            }
            #endregion

            #region if no project is selected, no need to progress the progressbar.
            double increment = 0;
            // With no project checked, increment stays 0 and neither loop exports anything. The
            // one-file path still creates and saves a workbook that holds only the header rows.
            if (totalProjects != 0)
            {
                // Each project gets an equal share, e.g. 4 checked projects give 25 each. The
                // helpers split that share again into 25 / 8 = 3.125 per sheet.
                increment = 100.0 / totalProjects;
            }
            #endregion

            #region used if the program should generate separate excel files for each project.
            // Start of the current project's share. It is passed to the helpers by value and
            // advanced only here, after each project.
            double progress = 0;
            #endregion

            #region Export each Project
            // Missing.Value fills the optional COM parameters that the Excel calls leave
            // unspecified.
            object missing;

            if (isExportToOneFile)
            {
                #region Variables to be used 

                missing = System.Reflection.Missing.Value;
                #endregion

                #region Create Excel application with blank workbook and create all the sheets required in the workbook
                // In this path Excel is started once for the whole export. If that fails, the
                // error is logged and rethrown before any sheet exists.
                try
                {
                    exlApp = new MSExcel.Application();
                    exlWorkBook = exlApp.Workbooks.Add(missing);
                }
                catch (Exception ex)
                {

                    Logger.getInstance().log("Exception occurred while creating export object: " + ex.Message);
                    throw ex;
                }
                // Names all eight sheets and writes their header rows before any project rows are
                // appended.
                createBlankSheets(exlWorkBook);
                #endregion

                #region Export each selected project to corresponding sheet
                // Projects are appended in list order. The sheets have no project column, so one
                // project's rows simply follow the previous project's rows.
                foreach (Projects prj in exportProperties.projectList)
                {
                    if (prj.isChecked)
                    {
                        #region Early return if operation is cancelled
                        // Cancellation is checked only between projects. The workbook is closed
                        // without saving, so nothing from the projects already exported reaches
                        // disk.
                        if (worker != null && worker.CancellationPending)
                        {
                            exlWorkBook.Close(false, missing, missing);
                            exlApp.Quit();
                            releaseObject(exlWorkBook);
                            releaseObject(exlApp);
                             
                            return;
                        }
                        #endregion

                        // exportToSingleExcel logs and swallows its own errors, so a failing
                        // project may leave partial rows and the loop still goes on.
                        exportToSingleExcel(exlApp, exlWorkBook, prj, worker, progress, increment);
                        // Progress moves on by the full share even when the project was skipped or
                        // failed inside.
                        progress += increment;
                    }
                }
                #endregion

                #region Store the projects into an Excel workbook and release all the objects
                // The default name is folderPath\Wellarex_<solution>.xls, and a given
                // exportFileName is used as the full path. xlWorkbookNormal is the Excel 97-2003
                // format, whose sheets hold at most 65,536 rows. In this path every project
                // appends to the same eight sheets.
                try
                {
                    if (exportProperties.exportFileName == null)
                        exlWorkBook.SaveAs(System.IO.Path.Combine(folderPath, "Wellarex_" + solutionName + ".xls"), MSExcel.XlFileFormat.xlWorkbookNormal, missing, missing, missing, missing, MSExcel.XlSaveAsAccessMode.xlExclusive, MSExcel.XlSaveConflictResolution.xlLocalSessionChanges, missing, missing, missing, missing);
                    else
                        exlWorkBook.SaveAs(exportProperties.exportFileName, MSExcel.XlFileFormat.xlWorkbookNormal, missing, missing, missing, missing, MSExcel.XlSaveAsAccessMode.xlExclusive, MSExcel.XlSaveConflictResolution.xlLocalSessionChanges, missing, missing, missing, missing);
                 
                    exlWorkBook.Close(true, missing, missing);
                }
                finally
                {
                    // Runs even when SaveAs throws, so Excel is quit and released before the
                    // exception leaves export.
                    exlApp.Quit();
                    releaseObject(exlWorkBook);
                    releaseObject(exlApp);
                }
                #endregion
            }
            else
            {
                #region Export each selected project into a different workbook
                // No Excel object is created here. exlApp and exlWorkBook stay null, and
                // exportToExcel starts and quits its own Excel instance for each project.
                foreach (Projects prj in exportProperties.projectList)
                {
                    if (prj.isChecked)
                    {
                        #region Early return if operation is cancelled
                        // Checked between projects. By then each earlier exportToExcel call has
                        // already quit its Excel instance, and the locals here are still null
                        // because exportToExcel received them by value.
                        if (worker != null && worker.CancellationPending)
                        {
                            #region Don't release objects as these may be handled at some other point of code.
                            return;
                            #endregion
                        }
                        #endregion
                        // Clone-set numbering restarts at 1 in each per-project workbook.
                        cloneSetCounter = 1;
                        // Failures inside are logged and swallowed, so the loop continues with the
                        // next project.
                        exportToExcel(exlApp, exlWorkBook, prj, worker, progress, increment);
                        progress += increment;
                    }
                }

            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Returns the last path component without its extension. For example, with
        /// C:\src\MySol.sln the part from the last separator is \MySol.sln; its last dot is at
        /// index 6, so i becomes 5 and Substring(1, 5) gives MySol.
        /// </summary>
        private string getSolutionNameFromPath(string solutionPath)
        {
            // A null path gives a null name.
            if (solutionPath == null) { return null; }

            int i = solutionPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);

            if (i < 0)
            {
                // With no separator the input comes back whole, extension included, so MySol.sln
                // stays MySol.sln.
                return solutionPath;
            }

            // The separator is kept as the first character here; Substring(1, i) drops it at the
            // end.
            string result = solutionPath.Substring(i);

            i = result.LastIndexOf(".");

            if (i < 0)
            {
                // No dot means the whole remainder is kept. For example, \MySol has length 6, i
                // becomes 5, and the result is MySol.
                i = result.Length;
            }

            // Turns the dot position into a length, because the final substring starts one
            // character later, at index 1.
            i -= 1;

            return result.Substring(1, i);
        }

        /// <summary>
        /// creates all the required sheets in the workbook.
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets are to be created.</param>
        private void createBlankSheets(MSExcel.Workbook exlWorkBook)
        {
            //Add the sheets
            for (int i = 0; i < SHEET_COUNT; i++)
            {
                // With Before and After left missing, Excel inserts each new sheet before the
                // active sheet. The workbook's own default sheets stay as well, so it ends up with
                // more sheets than the eight that get names.
                exlWorkBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            //Initialize the sheets
            createNewWorksheet_ClassMetrics(exlWorkBook, solutionName);
            // By this point createNewWorksheet_ClassMetrics has added one more sheet and named
            // position 1. These calls rename positions 2 to 8, each fixed inside its own method,
            // and each suffix keeps the names distinct within the workbook.
            createNewWorksheet_MethodMetrics(exlWorkBook, solutionName);
            createNewWorksheet_AbsSmells(exlWorkBook, solutionName);
            createNewWorksheet_EncSmells(exlWorkBook, solutionName);
            createNewWorksheet_ModSmells(exlWorkBook, solutionName);
            createNewWorksheet_HieSmells(exlWorkBook, solutionName);
            createNewWorksheet_ImpSmells(exlWorkBook, solutionName);
            createNewWorksheet_CodeClones(exlWorkBook, solutionName);
        }

        /// <summary>
        /// Renames the ImplSmells sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="solutionName"></param>
        /// <returns>Returns implementation smell sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_ImpSmells(MSExcel.Workbook exlWorkBook, string solutionName)
        {
            // Position 7 here must match IMPSMELLS_SHEET_INDEX.
            MSExcel.Worksheet impSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[7];
            // The prefix is the solution name in the one-file path and the project name in the
            // per-project path.
            impSheet.Name = makeName(solutionName, "_ImpSmells");
            // Six header columns, in the order populateImpSmellsSheet writes its values.
            impSheet.Cells[1, 1] = STR_IMP_SMELL;
            impSheet.Cells[1, 2] = STR_NS;
            impSheet.Cells[1, 3] = STR_CL;
            impSheet.Cells[1, 4] = STR_FILE;
            impSheet.Cells[1, 5] = STR_MTD;
            impSheet.Cells[1, 6] = STR_DES;
            return impSheet;
        }

        /// <summary>
        /// Renames the code clones sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="solutionName"></param>
        /// <returns>Returns code clone sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_CodeClones(MSExcel.Workbook exlWorkBook, string solutionName)
        {
            // Position 8 here must match CODECLONES_SHEET_INDEX.
            MSExcel.Worksheet cloneSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[8];
            cloneSheet.Name = makeName(solutionName, "_CodeClones");
            // Column 1 holds a clone set's serial number only on the first row of that set.
            cloneSheet.Cells[1, 1] = STR_CLONE_SN;
            cloneSheet.Cells[1, 2] = STR_NS;
            cloneSheet.Cells[1, 3] = STR_CL;
            cloneSheet.Cells[1, 4] = STR_STARTLINE;
            cloneSheet.Cells[1, 5] = STR_ENDLINE;
            return cloneSheet;
        }

        /// <summary>
        /// Renames the AbsSmells sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns abstraction smell sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_AbsSmells(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Position 3, ABSSMELLS_SHEET_INDEX. All four design smell sheets share these five
            // headers and are filled by populateSmellsSheet.
            MSExcel.Worksheet AbsSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[3];
            AbsSheet.Name = makeName(prjName, "_AbsSMells");
            AbsSheet.Cells[1, 1] = STR_DES_SMELL;
            AbsSheet.Cells[1, 2] = STR_NS;
            AbsSheet.Cells[1, 3] = STR_CL;
            AbsSheet.Cells[1, 4] = STR_FILE;
            // This column receives the cause description joined with the instances.
            AbsSheet.Cells[1, 5] = STR_CAUSE;
            return AbsSheet;
        }

        /// <summary>
        /// Renames the EncSmells sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns encapsulation smell sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_EncSmells(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Position 4, ENCSMELLS_SHEET_INDEX.
            MSExcel.Worksheet EncSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[4];
            EncSheet.Name = makeName(prjName, "_EncSMells");
            EncSheet.Cells[1, 1] = STR_DES_SMELL;
            EncSheet.Cells[1, 2] = STR_NS;
            EncSheet.Cells[1, 3] = STR_CL;
            EncSheet.Cells[1, 4] = STR_FILE;
            EncSheet.Cells[1, 5] = STR_CAUSE;
            return EncSheet;
        }

        /// <summary>
        /// Renames the ModSmells sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns modularization smell sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_ModSmells(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Position 5, MODSMELLS_SHEET_INDEX.
            MSExcel.Worksheet ModSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[5];
            ModSheet.Name = makeName(prjName, "_ModSMells");
            ModSheet.Cells[1, 1] = STR_DES_SMELL;
            ModSheet.Cells[1, 2] = STR_NS;
            ModSheet.Cells[1, 3] = STR_CL;
            ModSheet.Cells[1, 4] = STR_FILE;
            ModSheet.Cells[1, 5] = STR_CAUSE;
            return ModSheet;
        }

        /// <summary>
        /// Renames the HieSmells sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns hierarchy smell sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_HieSmells(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Position 6, HIESMELLS_SHEET_INDEX.
            MSExcel.Worksheet HieSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[6];
            HieSheet.Name = makeName(prjName, "_HieSMells");
            HieSheet.Cells[1, 1] = STR_DES_SMELL;
            HieSheet.Cells[1, 2] = STR_NS;
            HieSheet.Cells[1, 3] = STR_CL;
            HieSheet.Cells[1, 4] = STR_FILE;
            HieSheet.Cells[1, 5] = STR_CAUSE;
            return HieSheet;
        }

        /// <summary>
        /// Renames the MethodMetrics sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns method metric sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_MethodMetrics(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Position 2, METHODMETRICS_SHEET_INDEX. The headers line up with the name, loc, cc
            // and pc values written by populateMethodMetricsSheet.
            MSExcel.Worksheet MethodSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[2];
            MethodSheet.Name = makeName(prjName, "_MethodMetrics");
            MethodSheet.Cells[1, 1] = STR_MTD;
            MethodSheet.Cells[1, 2] = STR_LOC;
            MethodSheet.Cells[1, 3] = STR_CC;
            MethodSheet.Cells[1, 4] = STR_PC;
            return MethodSheet;
        }

        /// <summary>
        /// Writes project data to corresponding sheets.
        /// </summary>
        /// <param name="exlApp">Represents an Excel object.</param>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prj">Represents the project to be exported.</param>
        /// <param name="worker">Used to push the progress in progress bar.</param>
        /// <param name="minProgress">Minimum value of the range to increment the progress by.</param>
        /// <param name="increment">Remaining range which is to be added to the minimum value to get the actual increment.</param>
        private void exportToSingleExcel(MSExcel.Application exlApp, MSExcel.Workbook exlWorkBook, Projects prj,
                                        BackgroundWorker worker, double minProgress, double increment)
        {
            // Appends one project's rows below the existing rows of the eight shared sheets and
            // reports progress after each sheet.
            try
            {
                //Retrieve analyzedproject with projectName = prj.name; currently not optimized and works at breadth level
                AnalyzedProject analyzedPrj = getAnalyzedProject(prj.name);

                // A checked project with no analysis result of the same name is logged and
                // skipped, and no progress is reported for it.
                if (analyzedPrj == null)
                {
                    Logger.getInstance().log("Analyzed project could not be retrieved.");
                    return;
                }
                double localProgress = minProgress;
                // Splits this project's share over the eight sheets. With increment 25 and
                // minProgress 25, lc is 3.125 and the reported values are 28, 31, 34, 37, 40, 43,
                // 46, 50.
                double lc = increment / SHEET_COUNT;

                //Class Metrics
                List<ClassMetricsItem> classMetricsList = analyzedPrj.getClassMetricsList();
                // Fetched by position, relying on createBlankSheets having put the class metrics
                // sheet at position 1.
                MSExcel.Worksheet classMetricsSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(CLASSMETRICS_SHEET_INDEX);
                populateClassMetricsSheet(classMetricsSheet, classMetricsList);
                // Each step is reported even when the list is empty, so the bar moves by the same
                // amount per sheet whatever the data.
                localProgress = reportProgress(worker, localProgress, lc);

                //MethodMetrics
                List<MethodMetricsItem> methodMetricsList = analyzedPrj.getMethodMetricsList();
                MSExcel.Worksheet methodMetricsSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(METHODMETRICS_SHEET_INDEX);
                populateMethodMetricsSheet(methodMetricsSheet, methodMetricsList);
                localProgress = reportProgress(worker, localProgress, lc);

                //Smells
                List<DesignSmellItem> smellsList = analyzedPrj.getAbstractionSmellList();
                MSExcel.Worksheet abstractionSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(ABSSMELLS_SHEET_INDEX);
                populateSmellsSheet(abstractionSheet, smellsList);
                localProgress = reportProgress(worker, localProgress, lc);

                smellsList = analyzedPrj.getEncapsulationSmellList();
                MSExcel.Worksheet encapSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(ENCSMELLS_SHEET_INDEX);
                populateSmellsSheet(encapSheet, smellsList);
                localProgress = reportProgress(worker, localProgress, lc);

                smellsList = analyzedPrj.getModularizationSmellList();
                MSExcel.Worksheet modularizationSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(MODSMELLS_SHEET_INDEX);
                populateSmellsSheet(modularizationSheet, smellsList);
                localProgress = reportProgress(worker, localProgress, lc);

                smellsList = analyzedPrj.getHierarchySmellList();
                MSExcel.Worksheet hierarchySheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(HIESMELLS_SHEET_INDEX);
                populateSmellsSheet(hierarchySheet, smellsList);
                localProgress = reportProgress(worker, localProgress, lc);

                //ImpSmells
                List<ImplSmellItem> implSmellsList = analyzedPrj.getImplSmellList();
                MSExcel.Worksheet implSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(IMPSMELLS_SHEET_INDEX);
                populateImpSmellsSheet(implSheet, implSmellsList);
                localProgress = reportProgress(worker, localProgress, lc);

                //Clones
                List<CloneSet> cloneSetList = analyzedPrj.getCloneSetList();
                MSExcel.Worksheet cloneSheet = (MSExcel.Worksheet)exlWorkBook.Sheets.get_Item(CODECLONES_SHEET_INDEX);
                populateClonesSheet(cloneSheet, cloneSetList);
                localProgress = reportProgress(worker, localProgress, lc);

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller's loop carries on to the next
                // project. The shared workbook and Excel stay open for the caller to save and release.
                Logger.getInstance().log("Exception occurred - " + ex.Message);
            }
        }

        /// <summary>
        /// Writes one row per non-null clone, grouped by clone set, starting below the last used
        /// row. For example, with only the header present, set 1 with three clones fills rows 2 to
        /// 4 with serial 1 in A2 only, and set 2 starts at row 5.
        /// </summary>
        private void populateClonesSheet(MSExcel.Worksheet exlCloneSheet, List<CloneSet> cloneSetList)
        {
            int lastEmptyRow = getLastUsedRow(exlCloneSheet) + 1;
            foreach (CloneSet cs in cloneSetList)
            {
                // Null sets are skipped and use up no serial number.
                if (cs != null)
                {
                    // Only the set's first row gets the serial; later clones of the same set leave
                    // column 1 empty.
                    exlCloneSheet.Cells[lastEmptyRow, 1] = cloneSetCounter;
                    foreach (Clone c in cs.clonesets)
                    {
                        if (c != null)
                        {
                            // Namespace and type name come from the clone's type object, and the
                            // line range comes from the clone itself.
                            exlCloneSheet.Cells[lastEmptyRow, 2] = c.typeObj.getNamespace().getName();
                            exlCloneSheet.Cells[lastEmptyRow, 3] = c.typeObj.getName();
                            exlCloneSheet.Cells[lastEmptyRow, 4] = c.StartLineNumber;
                            exlCloneSheet.Cells[lastEmptyRow, 5] = c.EndLineNumber;
                            lastEmptyRow++;
                        }
                    }
                    // The counter is a field, not a local, so it keeps counting across calls:
                    // across all projects in the one-file path, and within one project in the
                    // per-project path, where export resets it.
                    cloneSetCounter++;
                }
            }
        }

        /// <summary>
        /// Shared by the four design smell sheets. Writes one row per item below the last used row,
        /// in the column order of those sheets' headers.
        /// </summary>
        private void populateSmellsSheet(MSExcel.Worksheet exlWorkSheet, List<DesignSmellItem> smellList)
        {
            int lastEmptyRow = getLastUsedRow(exlWorkSheet) + 1;

            foreach (DesignSmellItem si in smellList)
            {
                exlWorkSheet.Cells[lastEmptyRow, 1] = si.smellName;
                exlWorkSheet.Cells[lastEmptyRow, 2] = si.namespaceName;
                exlWorkSheet.Cells[lastEmptyRow, 3] = si.className;
                exlWorkSheet.Cells[lastEmptyRow, 4] = si.fileName;
                // Cause text and instances are joined with no separator, so any spacing has to
                // come from the text getSmellCauseDescription returns.
                exlWorkSheet.Cells[lastEmptyRow, 5] = SmellConstants.getSmellCauseDescription(si.cause) + si.instances;
                lastEmptyRow++;
            }
        }

        /// <summary>
        /// Returns the row of the last cell Excel counts as used, and the populate methods add 1 to
        /// get the first free row. On a sheet holding only headers this is 1, so data starts at row
        /// 2.
        /// </summary>
        private int getLastUsedRow(MSExcel.Worksheet exlWorkSheet)
        {
            try
            {
                MSExcel.Range workSheetRange = exlWorkSheet.UsedRange;
                // xlCellTypeLastCell is the bottom-right corner of the used area, so the longest
                // column on the sheet decides the row.
                MSExcel.Range lastUsedRange = workSheetRange.SpecialCells(MSExcel.XlCellType.xlCellTypeLastCell,
                    Type.Missing);
                return lastUsedRange.Row;
            }
            catch (Exception ex)
            {
                Logger.getInstance().log("Exception occurred - " + ex.Message);
                // On failure 0 is returned, so the caller starts writing at row 1, where the
                // headers are.
                return 0;
            }
        }

        /// <summary>
        /// Writes four columns per method into the header layout from
        /// createNewWorksheet_MethodMetrics.
        /// </summary>
        private void populateMethodMetricsSheet(MSExcel.Worksheet exlWorkSheet, List<MethodMetricsItem> methodMetricsList)
        {
            int lastEmptyRow = getLastUsedRow(exlWorkSheet) + 1;

            foreach (MethodMetricsItem mmi in methodMetricsList)
            {
                exlWorkSheet.Cells[lastEmptyRow, 1] = mmi.name;
                exlWorkSheet.Cells[lastEmptyRow, 2] = mmi.loc;
                exlWorkSheet.Cells[lastEmptyRow, 3] = mmi.cc;
                exlWorkSheet.Cells[lastEmptyRow, 4] = mmi.pc;
                lastEmptyRow++;
            }
        }

        /// <summary>
        /// Thirteen columns per type, in the same order as the headers from
        /// createNewWorksheet_ClassMetrics; adding a metric means changing both places.
        /// </summary>
        private void populateClassMetricsSheet(MSExcel.Worksheet exlWorkSheet, List<ClassMetricsItem> classMetricsList)
        {
            int lastEmptyRow = getLastUsedRow(exlWorkSheet) + 1;

            foreach (ClassMetricsItem cmi in classMetricsList)
            {
                exlWorkSheet.Cells[lastEmptyRow, 1] = cmi.name;
                exlWorkSheet.Cells[lastEmptyRow, 2] = cmi.nof;
                exlWorkSheet.Cells[lastEmptyRow, 3] = cmi.nom;
                exlWorkSheet.Cells[lastEmptyRow, 4] = cmi.nop;
                exlWorkSheet.Cells[lastEmptyRow, 5] = cmi.nopf;
                exlWorkSheet.Cells[lastEmptyRow, 6] = cmi.nopm;
                exlWorkSheet.Cells[lastEmptyRow, 7] = cmi.loc;
                exlWorkSheet.Cells[lastEmptyRow, 8] = cmi.wmc;
                exlWorkSheet.Cells[lastEmptyRow, 9] = cmi.nc;
                exlWorkSheet.Cells[lastEmptyRow, 10] = cmi.dit;
                exlWorkSheet.Cells[lastEmptyRow, 11] = cmi.lcom;
                exlWorkSheet.Cells[lastEmptyRow, 12] = cmi.fanOut;
                exlWorkSheet.Cells[lastEmptyRow, 13] = cmi.fanIn;
                lastEmptyRow++;
            }
        }

        /// <summary>
        /// Builds, fills, saves and closes a complete workbook for one project in its own Excel
        /// instance. The exlApp and exlWorkBook arguments are overwritten; export passes null for
        /// both.
        /// </summary>
        private void exportToExcel(MSExcel.Application exlApp, MSExcel.Workbook exlWorkBook, Projects prj, BackgroundWorker worker, double minProgress, double increment)
        {
            try
            {
                #region Variables to be used 
                object missing = System.Reflection.Missing.Value;
                #endregion

                #region Retrieve analyzedproject with projectName = prj.name; currently not optimized and works at breadth level
                // The lookup happens before Excel starts, so a project with no analysis result
                // never opens an Excel instance.
                AnalyzedProject analyzedPrj = getAnalyzedProject(prj.name);

                if (analyzedPrj == null)
                {
                    Logger.getInstance().log("Analyzed project could not be retrieved.");
                    return;
                }
                #endregion

                double localProgress = minProgress;
                // One eighth of the project's share per sheet, e.g. 12.5 for 8 checked projects.
                double localIncrement = increment / SHEET_COUNT;

                #region Create Excel application with blank workbook and create all the sheets required in the workbook
                // A fresh Excel instance for each project. It is quit at the end of this method,
                // both on success and in the catch block.
                exlApp = new MSExcel.Application();
                exlWorkBook = exlApp.Workbooks.Add(missing);
                // Adds the blank sheets; the create...Sheet helpers below then name and fill fixed
                // positions.
                for (int i = 0; i < SHEET_COUNT; i++)
                {
                    exlWorkBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                }
                #endregion

                #region Export Metrics
                int sheetCounter = 1;
                // Class metrics comes first because its helper adds one more sheet before naming
                // position 1.
                createClassMetricsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);

                createMethodMetricsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);
                #endregion

                #region Export Smells
                createAbstractionSmellsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);

                createEncapsulationSmellsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);

                createModularizationSmellsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);

                createHierarchySmellsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);
                #endregion

                #region Clone
                // Clones are named at position 8 before implementation smells at position 7. Each
                // position is fixed inside its method, so this order does not change the layout.
                createCodeClonesSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);
                #endregion

                #region Implementation Smell
                createImpSmellsSheet(exlWorkBook, ref sheetCounter, prj, analyzedPrj);
                localProgress = reportProgress(worker, localProgress, localIncrement);
                #endregion

                #region Store the analyzed projects into an Excel workbook and release all the objects
                // Each project is written to folderPath\Wellarex_<project>.xls, and exportFileName
                // is not used in this path.
                exlWorkBook.SaveAs(System.IO.Path.Combine(folderPath, "Wellarex_" + prj.name + ".xls"), MSExcel.XlFileFormat.xlWorkbookNormal, missing, missing, missing, missing, MSExcel.XlSaveAsAccessMode.xlExclusive, MSExcel.XlSaveConflictResolution.xlLocalSessionChanges, missing, missing, missing, missing);
                // Saving, closing, quitting and releasing all happen inside the try; if an earlier
                // step throws, the catch block does the cleanup instead.
                exlWorkBook.Close(true, missing, missing);
                exlApp.Quit();
                releaseObject(exlWorkBook);
                releaseObject(exlApp);
                #endregion
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so export's loop carries on. The workbook
                // is released without being closed, and Excel is quit if it was started.
                Logger.getInstance().log("Exception occurred - " + ex.Message);
                if (exlWorkBook != null) releaseObject(exlWorkBook);
                if (exlApp != null)
                {
                    exlApp.Quit();
                    releaseObject(exlApp);
                }
            }
        }

        /// <summary>
        /// Names position 7 after the project, appends the project's implementation smells, and
        /// releases the sheet's COM reference. The other create...Sheet helpers follow the same
        /// pattern for their own sheets.
        /// </summary>
        private void createImpSmellsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet implSheet = createNewWorksheet_ImpSmells(exlWorkBook, prj.name);
            List<ImplSmellItem> implSmellsList = analyzedPrj.getImplSmellList();
            populateImpSmellsSheet(implSheet, implSmellsList);

            releaseObject(implSheet);
        }

        /// <summary>
        /// Six columns per smell, including method name and description, in the header order set by
        /// createNewWorksheet_ImpSmells. Both export paths use this method.
        /// </summary>
        private void populateImpSmellsSheet(MSExcel.Worksheet exlWorksheet, List<ImplSmellItem> smellList)
        {
            int lastEmptyRow = getLastUsedRow(exlWorksheet) + 1;

            foreach (ImplSmellItem si in smellList)
            {
                exlWorksheet.Cells[lastEmptyRow, 1] = si.smellName;
                exlWorksheet.Cells[lastEmptyRow, 2] = si.namespaceName;
                exlWorksheet.Cells[lastEmptyRow, 3] = si.className;
                exlWorksheet.Cells[lastEmptyRow, 4] = si.fileName;
                exlWorksheet.Cells[lastEmptyRow, 5] = si.methodName;
                exlWorksheet.Cells[lastEmptyRow, 6] = si.description;
                lastEmptyRow++;
            }
        }

        /// <summary>
        /// Names position 8 after the project and appends its clone sets, numbered from
        /// cloneSetCounter.
        /// </summary>
        private void createCodeClonesSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet cloneSheet = createNewWorksheet_CodeClones(exlWorkBook, prj.name);
            List<CloneSet> cloneSetList = analyzedPrj.getCloneSetList();
            populateClonesSheet(cloneSheet, cloneSetList);

            releaseObject(cloneSheet);
        }

        /// <summary>
        /// Adds one sheet's share and reports the running total truncated to int, so 28.125 is
        /// reported as 28. The untruncated double is returned, so fractions are not lost between
        /// steps.
        /// </summary>
        private static double reportProgress(BackgroundWorker worker, double localProgress, double localIncrement)
        {
            localProgress = localProgress + localIncrement;
            // Without a worker the running value still advances, but nothing is reported.
            if (worker != null)
            {
                worker.ReportProgress((int)localProgress);
            }
            return localProgress;
        }

        /// <summary>
        /// Names position 2 after the project, appends its method metrics, and releases the sheet.
        /// </summary>
        private void createMethodMetricsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet MethodSheet = createNewWorksheet_MethodMetrics(exlWorkBook, prj.name);
            List<MethodMetricsItem> methodMetricsList = analyzedPrj.getMethodMetricsList();
            populateMethodMetricsSheet(MethodSheet, methodMetricsList);

            releaseObject(MethodSheet);
        }

        /// <summary>
        /// Names position 1 after the project, appends its class metrics, and releases the sheet.
        /// </summary>
        private void createClassMetricsSheet(MSExcel.Workbook exlWorkBook, ref int projectCounter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet classMetricsSheet = createNewWorksheet_ClassMetrics(exlWorkBook, prj.name);
            List<ClassMetricsItem> classMetricsList = analyzedPrj.getClassMetricsList();
            populateClassMetricsSheet(classMetricsSheet, classMetricsList);

            releaseObject(classMetricsSheet);
        }

        /// <summary>
        /// Renames the classMetric sheet
        /// </summary>
        /// <param name="exlWorkBook">Represents a workbook in which the sheets exist.</param>
        /// <param name="prjName"></param>
        /// <returns>Returns the class metric sheet.</returns>
        private MSExcel.Worksheet createNewWorksheet_ClassMetrics(MSExcel.Workbook exlWorkBook, string prjName)
        {
            // Each call adds one more sheet on top of the SHEET_COUNT sheets the callers have
            // already added, and then takes whatever sits at position 1 through Worksheets[1].
            exlWorkBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            MSExcel.Worksheet classMetricsSheet = (MSExcel.Worksheet)exlWorkBook.Worksheets[1];
            classMetricsSheet.Name = makeName(prjName, "_ClassMetrics");
            classMetricsSheet.Cells[1, 1] = STR_TYPE;
            classMetricsSheet.Cells[1, 2] = STR_NOF;
            classMetricsSheet.Cells[1, 3] = STR_NOM;
            classMetricsSheet.Cells[1, 4] = STR_NOP;
            classMetricsSheet.Cells[1, 5] = STR_NOPF;
            classMetricsSheet.Cells[1, 6] = STR_NOPM;
            classMetricsSheet.Cells[1, 7] = STR_LOC;
            classMetricsSheet.Cells[1, 8] = STR_WMC;
            classMetricsSheet.Cells[1, 9] = STR_NC;
            classMetricsSheet.Cells[1, 10] = STR_DIT;
            classMetricsSheet.Cells[1, 11] = STR_LCOM;
            classMetricsSheet.Cells[1, 12] = STR_FAN_OUT;
            classMetricsSheet.Cells[1, 13] = STR_FAN_IN;
            return classMetricsSheet;
        }

        /// <summary>
        /// Names position 6 after the project, appends its hierarchy smells, and releases the
        /// sheet.
        /// </summary>
        private void createHierarchySmellsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet HieSheet = createNewWorksheet_HieSmells(exlWorkBook, prj.name);
            List<DesignSmellItem> hierarchySmellsList = analyzedPrj.getHierarchySmellList();
            populateSmellsSheet(HieSheet, hierarchySmellsList);

            releaseObject(HieSheet);
        }

        /// <summary>
        /// Names position 5 after the project, appends its modularization smells, and releases the
        /// sheet.
        /// </summary>
        private void createModularizationSmellsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet ModSheet = createNewWorksheet_ModSmells(exlWorkBook, prj.name);
            List<DesignSmellItem> ModSmellsList = analyzedPrj.getModularizationSmellList();
            populateSmellsSheet(ModSheet, ModSmellsList);
            releaseObject(ModSheet);
        }

        /// <summary>
        /// Names position 4 after the project, appends its encapsulation smells, and releases the
        /// sheet.
        /// </summary>
        private void createEncapsulationSmellsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet EncSheet = createNewWorksheet_EncSmells(exlWorkBook, prj.name);
            List<DesignSmellItem> EncSmellsList = analyzedPrj.getEncapsulationSmellList();
            populateSmellsSheet(EncSheet, EncSmellsList);

            releaseObject(EncSheet);
        }

        /// <summary>
        /// Names position 3 after the project, appends its abstraction smells, and releases the
        /// sheet.
        /// </summary>
        private void createAbstractionSmellsSheet(MSExcel.Workbook exlWorkBook, ref int counter, Projects prj, AnalyzedProject analyzedPrj)
        {
            MSExcel.Worksheet AbsSheet = createNewWorksheet_AbsSmells(exlWorkBook, prj.name);
            List<DesignSmellItem> abstractionSmellsList = analyzedPrj.getAbstractionSmellList();
            populateSmellsSheet(AbsSheet, abstractionSmellsList);

            releaseObject(AbsSheet);
        }

        /// <summary>
        /// Releases the COM reference held by the runtime wrapper when obj is a COM object, logs
        /// any failure, and forces a garbage collection in every case.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                // Values that are not COM objects skip ReleaseComObject and only trigger the
                // collection.
                if (Marshal.IsComObject(obj))
                    Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                Logger.getInstance().log("An exception occurred while object release. \n" + ex.ToString());
            }
            finally
            {
                // A full collection runs after each release, so one per-project export triggers
                // about ten: eight sheets, the workbook and the application.
                GC.Collect();
            }

        }

        /// <summary>
        /// Makes sheet name by concatenating project name and sheet name truncating the project name to make
        /// the length of the sheet name equal to MAX_SHEET_NAME_LENGTH
        /// </summary>
        /// <param name="prjName"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private string makeName(string prjName, String str)
        {
            // For example, the suffix _MethodMetrics is 14 characters, leaving room for 17. A
            // 20-character project name is cut to its first 17 characters, giving exactly 31.
            int strLen = str.Length;
            string workSheetName;
            // Prefixes that fit in the space left by the suffix pass through whole. A null prefix
            // throws here when Length is read.
            if (prjName.Length > MAX_SHEET_NAME_LENGTH - strLen)
            {
                workSheetName = prjName.Substring(0, (MAX_SHEET_NAME_LENGTH - strLen)) + str;
            }
            else
            {
                workSheetName = prjName + str;
            }
            return workSheetName;
        }

        /// <summary>
        /// Linear search that returns the first analyzed project whose name equals prjName under
        /// case-sensitive ordinal comparison, or null if none does. Both export helpers treat null
        /// as a signal to log and skip the project.
        /// </summary>
        private AnalyzedProject getAnalyzedProject(string prjName)
        {
            foreach (AnalyzedProject eachPrj in analyzedPrjList)
            {
                if (eachPrj.projectName.Equals(prjName))
                    return eachPrj;
            }
            return null;
        }
    }
}
