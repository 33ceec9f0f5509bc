/*
 * Shows a list of design smell items in a read-only grid and passes the same items to a sunburst
 * chart. Clicking a chart segment calls back into queryExecute, which narrows the grid. Clicking a
 * grid row writes that smell's definition, cause and instances into the main window's rich text
 * box. The two-argument constructor sets up the grid's columns and click handler.
 * populateDesignSmells must run afterwards to fill the chart and record the unfiltered list that
 * every query filters from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using TelteRex.DesignSmellsNS;
using Sunburst;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for SmellNavigationControl.xaml
    /// </summary>
    public partial class SmellNavigationControl : UserControl
    {

        /// <summary>
        /// Set only by the two-argument constructor; the row click handler replaces this window's
        /// rich text document.
        /// </summary>
        MainWindow mainWindow;
        /// <summary>
        /// The unfiltered list that every chart query starts from. It is assigned in
        /// populateSunburst, so grid filtering relies on populateDesignSmells having run.
        /// </summary>
        List<DesignSmellItem> originalSmellsList;
        List<DesignSmellItem> smellsList;
        public SmellNavigationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AutoGenerateColumns is turned off because populateDesignSmellsData adds the columns by
        /// hand; otherwise each property would also appear as a generated column.
        /// </summary>
        public SmellNavigationControl(MainWindow mainWindow , List<DesignSmellItem> smellsList)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            this.smellDataGrid.AutoGenerateColumns = false;
            this.smellDataGrid.IsReadOnly = true;
            this.smellDataGrid.ItemsSource = smellsList;
            this.smellsList = smellsList;
            populateDesignSmellsData();
        }

        internal void populateDesignSmells()
        {
            populateSunburst();
        }

        /// <summary>
        /// Each item's four name fields are copied into a SmellItem for the chart. The query
        /// delegate is registered before prepare and show run, so segment clicks reach
        /// queryExecute.
        /// </summary>
        private void populateSunburst()
        {
            originalSmellsList = smellsList;
            foreach (DesignSmellItem item in smellsList)
            {
                SmellItem smellItem = new SmellItem();
                smellItem.className = item.className;
                smellItem.fileName = item.fileName;
                smellItem.namespaceName = item.namespaceName;
                smellItem.smellName = item.smellName;
               
                sunburst.addSmell(smellItem);
            }
            sunburst.queryDelegate = new SunburstControl.InvokeQuery(queryExecute);
            sunburst.prepare();
            sunburst.show();
        }

        /// <summary>
        /// Filters always start from the original list, so queries replace each other rather than
        /// compound. Deeper levels chain filters: Namespace applies smell then namespace, and Type
        /// applies smell, namespace and type. For example, a Type query with smellName X, nsName N
        /// and typeName T shows only items matching all three. A query type matching no branch
        /// leaves the grid as it was.
        /// </summary>
        private void queryExecute(Query query)
        {
            if (query.queryType.Equals(QueryType.Principle)){
                List<DesignSmellItem> filteredList = filterListByPrinciple(originalSmellsList, query.pieType);
                this.smellDataGrid.ItemsSource = filteredList;
            }
            if (query.queryType.Equals(QueryType.Smell))
            {
                List<DesignSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                this.smellDataGrid.ItemsSource = filteredList;
            }
            if (query.queryType.Equals(QueryType.Namespace))
            {
                List<DesignSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                filteredList = filterListByNamespace(filteredList, query.nsName);
                this.smellDataGrid.ItemsSource = filteredList;
            }
            if (query.queryType.Equals(QueryType.Type))
            {
                List<DesignSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                filteredList = filterListByNamespace(filteredList, query.nsName);
                filteredList = filterListByType(filteredList, query.typeName);
                this.smellDataGrid.ItemsSource = filteredList;
            }
        }

        /// <summary>
        /// Keeps items whose type name equals typeName, using string.Equals, which is exact and
        /// case-sensitive. The result is a new list, empty if nothing matches.
        /// </summary>
        private List<DesignSmellItem> filterListByType(List<DesignSmellItem> filteredList, string typeName)
        {
            List<DesignSmellItem> typeFilteredList = new List<DesignSmellItem>();
            foreach (DesignSmellItem item in filteredList)
            {
                if (item.type.getName().Equals(typeName))
                {
                    typeFilteredList.Add(item);
                }
            }
            return typeFilteredList;
        }

        /// <summary>
        /// Keeps items whose namespaceName exactly equals nsName, in the same order as the input.
        /// </summary>
        private List<DesignSmellItem> filterListByNamespace(List<DesignSmellItem> filteredList, string nsName)
        {
            List<DesignSmellItem> nsFilteredList = new List<DesignSmellItem>();
            foreach (DesignSmellItem item in filteredList)
            {
                if (item.namespaceName.Equals(nsName))
                {
                    nsFilteredList.Add(item);
                }
            }
            return nsFilteredList;
        }

        /// <summary>
        /// Keeps items whose smellName exactly equals smellName. The parameter shadows the field,
        /// so callers choose which list is filtered.
        /// </summary>
        private List<DesignSmellItem> filterListBySmell(List<DesignSmellItem> originalSmellsList, string smellName)
        {
            List<DesignSmellItem> smellFilteredList = new List<DesignSmellItem>();
            foreach (DesignSmellItem item in originalSmellsList)
            {
                if (item.smellName.Equals(smellName))
                {
                    smellFilteredList.Add(item);
                }
            }
            return smellFilteredList;
        }

        /// <summary>
        /// Maps the pie type to a principle word and keeps items whose smellName contains it as a
        /// case-sensitive substring. For example, ENC gives "Encapsulation", so any smell name with
        /// that word anywhere is kept.
        /// </summary>
        private List<DesignSmellItem> filterListByPrinciple(List<DesignSmellItem> originalSmellsList, PieType sunburstPieType)
        {
            List<DesignSmellItem> filteredList = new List<DesignSmellItem>();

            // Pie types other than the four handled below keep this default, so only smell names
            // containing "Principle" match.
            string principle = "Principle";

            if (sunburstPieType.Equals(PieType.ABS))
            {
                principle = "Abstraction";
            }
            if (sunburstPieType.Equals(PieType.ENC))
            {
                principle = "Encapsulation";
            }
            if (sunburstPieType.Equals(PieType.MOD))
            {
                principle = "Modularization";
            }
            if (sunburstPieType.Equals(PieType.HIE))
            {
                principle = "Hierarchy";
            }

            foreach (DesignSmellItem item in originalSmellsList)
            {
                if (item.smellName.Contains(principle))
                {
                    filteredList.Add(item);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// Adds three visible columns bound by property name, plus hidden columns for cause and
        /// instances.
        /// </summary>
        private void populateDesignSmellsData()
        {
            smellDataGrid.MouseLeftButtonUp += new MouseButtonEventHandler(dsGrid_MouseLeftButtonUp);

            // Turning this off stops the grid from showing an empty new-item row.
            smellDataGrid.CanUserAddRows = false;
            Binding smellName = new Binding("smellName");
            DataGridTextColumn dataColumn = new DataGridTextColumn { Header = "Design Smell", Binding = smellName  };
            this.smellDataGrid.Columns.Add(dataColumn);

            Binding nsName = new Binding("namespaceName");
            DataGridTextColumn dataColumn1 = new DataGridTextColumn { Header = "Namespace", Binding = nsName };
            this.smellDataGrid.Columns.Add(dataColumn1);

            Binding className = new Binding("className");
            DataGridTextColumn dataColumn2 = new DataGridTextColumn { Header = "Class", Binding = className };
            this.smellDataGrid.Columns.Add(dataColumn2);

            // These columns stay hidden. The click handler reads cause and instances straight from
            // the selected item.
            Binding cause = new Binding("cause");
            DataGridTextColumn dataColumn3 = new DataGridTextColumn { Binding = cause };
            dataColumn3.Visibility = Visibility.Hidden;
            this.smellDataGrid.Columns.Add(dataColumn3);

            Binding instances = new Binding("instances");
            DataGridTextColumn dataColumn4 = new DataGridTextColumn { Binding = instances };

            dataColumn4.Visibility = Visibility.Hidden;
            this.smellDataGrid.Columns.Add(dataColumn4);
        }

        /// <summary>
        /// Runs on left button release and reads the current selection. It returns early if nothing
        /// is selected or the selection is not a DesignSmellItem. Otherwise it builds a new
        /// FlowDocument with two paragraphs, which replaces the main window's document on every
        /// click.
        /// </summary>
        private void dsGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataGrid grid = (DataGrid)sender;
            DesignSmellItem smell = null;
            if ((grid.SelectedItem != null) && (grid.SelectedItem is DesignSmellItem))
            {
                smell = (DesignSmellItem)grid.SelectedItem;
            }
            else
            {
                return;
            }

            if (smell != null)
            {
                // The definition is looked up by smell name, and the cause text by the item's
                // cause value.
                string smellDescription = SmellConstants.getSmellDefinition(smell.smellName);
                string smellCause = SmellConstants.getSmellCauseDescription(smell.cause);

                Bold boldTitle = new Bold(new Run(smell.smellName + ": "));
                boldTitle.FontSize = 16;
                var smellDefText = new Run(smellDescription) { FontSize = 13 };
                Bold boldCause = new Bold(new Run("Cause of the smell: "));
                boldCause.FontSize = 14;
                var smellCauseText = new Run(smellCause) { FontSize = 13 };
                // Instance text is shown in red.
                var smellInstanceText = new Run(smell.instances) { FontSize = 13 };
                smellInstanceText.Foreground = Brushes.Red;
                Paragraph pSmellDef = new Paragraph();
                pSmellDef.Inlines.Add(boldTitle);
                pSmellDef.Inlines.Add(new LineBreak());
                pSmellDef.Inlines.Add(smellDefText);

                Paragraph pSmellCause = new Paragraph();
                pSmellCause.Inlines.Add(boldCause);
                pSmellCause.Inlines.Add(new LineBreak());
                pSmellCause.Inlines.Add(smellCauseText);
                // The instances run follows the cause text directly, with no separator or line
                // break.
                pSmellCause.Inlines.Add(smellInstanceText);

                FlowDocument document = new FlowDocument();
                document.Blocks.Add(pSmellDef);
                document.Blocks.Add(pSmellCause);

                mainWindow.MainRichTextbox.Document = document;
            }

        }

        /// <summary>
        /// Moves the offset by the wheel delta; a positive delta of 120 lowers the offset by 120,
        /// scrolling up. Marking the preview event handled stops the inner grid from also
        /// scrolling.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scv = (ScrollViewer)sender;
            scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        
    }
}
