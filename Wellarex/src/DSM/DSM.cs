/*
 * Holds a square string matrix of reference counts between analysed items (types, namespaces or
 * projects) plus the row header names for it, and hands both to a Grid2D for display. The caller
 * first gives each item a DSM index, creates the object with the item count, calls the populateDSM
 * overload once per referring item, then calls the populateGrid variant of the same granularity.
 * populateDSM writes into array2D. The populateGrid methods build rowHeaderNames by walking
 * projects, namespaces and types in the same nesting order the caller used for indexing, so header
 * i labels row and column i.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TelteRex;
using SourceModel.DSM;
using SourceModel;
using RaldeRel;

namespace Wellarex.DSM
{
    public class DSM
    {

        /// <summary>
        /// Side of the square matrix and length of the header array; populateDSM skips any index
        /// outside 0..size-1.
        /// </summary>
        int size = 0;
        /// <summary>
        /// Indexed [referred item, referring item]; a cell holds the reference count as text, and
        /// pairs with no count stay null.
        /// </summary>
        public string[,] array2D;
        IDSM_MsgUpdate dsmCallback;
        public string[] rowHeaderNames;

        /// <summary>
        /// size fixes the matrix for the object's lifetime; 0 gives an empty matrix that
        /// populateDSM never writes to.
        /// </summary>
        public DSM(int size)
        {
            this.size = size;
            createDSMArray();
        }

        private void createDSMArray()
        {
            array2D = new string[size, size];
        }

        /// <summary>
        /// Fills the referring type's column: each list entry gives a referred type's row and its
        /// count, e.g. a type at index 2 referring three times to the type at index 0 sets
        /// array2D[0, 2] to "3". A later entry for the same row overwrites an earlier one.
        /// </summary>
        public void populateDSM(List<SM_RefCountType> refCountList, SM_Type type)
        {
            foreach (SM_RefCountType refcountInfo in refCountList)
            {
                int row = refcountInfo.type.getDSMIndex();
                int col = type.getDSMIndex();
                if (row >= 0 && col >= 0 && row < size && col < size)
                {
                    array2D[row, col] = refcountInfo.refCount.ToString();
                }
            }
        }

        /// <summary>
        /// populateDSM must run for every item first, as array2D is passed as it stands; dsmDoc
        /// reaches the grid wrapped in a fresh DSMCallback.
        /// </summary>
        internal void populateGrid(ListBox dataMatrix, ListBox columnHeader, ListBox rowHeader, Grid2D dataGrid, List<AnalyzedProject> analyzedPrjList, MainWindow.updateDSMDoc dsmDoc)
        {
            rowHeaderNames = getRowHeaderNames(analyzedPrjList);
            dsmCallback = new DSMCallback(dsmDoc);
            dataGrid.populate(this.array2D, rowHeaderNames, dataMatrix, columnHeader, rowHeader, dsmCallback);
        }

        /// <summary>
        /// Walks projects, namespaces and types in the order the caller numbered them, so slot i
        /// names the type with DSM index i; unused slots stay null.
        /// </summary>
        private string[] getRowHeaderNames(List<AnalyzedProject> analyzedPrjList)
        {
            int i = 0;
            string[] rowHeaderNames = new string[size];
            foreach (AnalyzedProject prj in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in prj.getProject().getAllNamespaces())
                {
                    foreach (SM_Type aType in aNS.getAllTypes())
                    {
                        rowHeaderNames[i++] = aType.getName();
                    }
                }
            }
            return rowHeaderNames;
        }

        internal void populateGrid(ListBox dataMatrix, ListBox columnHeader, ListBox rowHeader, Grid2D dataGrid, SM_Project prj, MainWindow.updateDSMDoc dsmDoc)
        {
            rowHeaderNames = getRowHeaderNames(prj);
            dsmCallback = new DSMCallback(dsmDoc);
            dataGrid.populate(this.array2D, rowHeaderNames, dataMatrix, columnHeader, rowHeader, dsmCallback);
        }

        private string[] getRowHeaderNames(SM_Project prj)
        {
            int i = 0;
            string[] rowHeaderNames = new string[size];
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                foreach (SM_Type aType in aNS.getAllTypes())
                {
                    rowHeaderNames[i++] = aType.getName();
                }
            }
            return rowHeaderNames;
        }

        /// <summary>
        /// Namespace version of the column fill: row from the referred namespace, column from ns.
        /// </summary>
        internal void populateDSM(List<SM_RefCountNs> refCountList, SM_Namespace ns)
        {
            foreach (SM_RefCountNs refcountInfo in refCountList)
            {
                int row = refcountInfo.referredNs.getDSMIndex();
                int col = ns.getDSMIndex();
                if (row >= 0 && col >= 0 && row < size && col < size)
                {
                    array2D[row, col] = refcountInfo.refCount.ToString();
                }
            }
        }

        internal void populateGridForNS(ListBox dataMatrix, ListBox columnHeader, ListBox rowHeader, Grid2D dataGrid, List<AnalyzedProject> analyzedPrjList, MainWindow.updateDSMDoc dsmDoc)
        {
            rowHeaderNames = getRowHeaderNamesNS(analyzedPrjList);
            dsmCallback = new DSMCallback(dsmDoc);
            dataGrid.populate(this.array2D, rowHeaderNames, dataMatrix, columnHeader, rowHeader, dsmCallback);
        }

        /// <summary>
        /// Names namespaces rather than types, in project-then-namespace order.
        /// </summary>
        private string[] getRowHeaderNamesNS(List<AnalyzedProject> analyzedPrjList)
        {
            int i = 0;
            string[] rowHeaderNames = new string[size];
            foreach (AnalyzedProject prj in analyzedPrjList)
            {
                foreach (SM_Namespace aNS in prj.getProject().getAllNamespaces())
                {
                    rowHeaderNames[i++] = aNS.getName();
                }
            }
            return rowHeaderNames;
        }

        internal void populateGridForNS(ListBox dataMatrix, ListBox columnHeader, ListBox rowHeader, Grid2D dataGrid, SM_Project prj, MainWindow.updateDSMDoc dsmDoc)
        {
            rowHeaderNames = getRowHeaderNamesNS(prj);
            dsmCallback = new DSMCallback(dsmDoc);
            dataGrid.populate(this.array2D, rowHeaderNames, dataMatrix, columnHeader, rowHeader, dsmCallback);
        }

        private string[] getRowHeaderNamesNS(SM_Project prj)
        {
            int i = 0;
            string[] rowHeaderNames = new string[size];
            foreach (SM_Namespace aNS in prj.getAllNamespaces())
            {
                rowHeaderNames[i++] = aNS.getName();
            }
            return rowHeaderNames;
        }

        /// <summary>
        /// Project-level column fill: row from the referred project, column from prj.
        /// </summary>
        internal void populateDSM(List<SM_RefCountPrj> refCountList, SM_Project prj)
        {
            foreach (SM_RefCountPrj refCountInfo in refCountList)
            {
                int row = refCountInfo.referredPrj.getDSMIndex();
                int col = prj.getDSMIndex();
                if (row >= 0 && col >= 0 && row < size && col < size)
                {
                    array2D[row, col] = refCountInfo.refCount.ToString();
                }
            }
        }

        /// <summary>
        /// Projects are numbered by list position, so the i-th project's name heads row i.
        /// </summary>
        private string[] getRowHeaderNamesPrj(List<AnalyzedProject> analyzedPrjList)
        {
            int i = 0;
            string[] rowHeaderNames = new string[size];
            foreach (AnalyzedProject prj in analyzedPrjList)
            {                
                    rowHeaderNames[i++] = prj.getProject().name;
            }
            return rowHeaderNames;
        }

        internal void populateGridForProjects(ListBox dataMatrix, ListBox columnHeader, ListBox rowHeader, Grid2D dataGrid, List<AnalyzedProject> analyzedPrjList, MainWindow.updateDSMDoc dsmDoc)
        {
            rowHeaderNames = getRowHeaderNamesPrj(analyzedPrjList);
            dsmCallback = new DSMCallback(dsmDoc);
            dataGrid.populate(this.array2D, rowHeaderNames, dataMatrix, columnHeader, rowHeader, dsmCallback);
        }
    }
}
