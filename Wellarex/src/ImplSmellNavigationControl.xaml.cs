/*
 * Lists implementation smell records in a read-only grid and shows the details of a clicked row in
 * the main window's rich text box. The constructor stores the list, builds five bound text columns
 * with the description column hidden, and hooks the click handler. populateSmells copies each
 * record into the sunburst chart, registers queryExecute as the chart's query callback, then
 * prepares and shows the chart. Each chart query swaps the grid's ItemsSource for a new list
 * filtered from originalSmellsList, which populateSmells sets before it registers the callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TelteRex.ImplSmellsNS;
using Sunburst;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for ImplSmellNavigationControl.xaml
    /// </summary>
    public partial class ImplSmellNavigationControl : UserControl
    {
        /// <summary>
        /// Window whose MainRichTextbox receives the detail document built when a row is clicked.
        /// </summary>
        MainWindow mainWindow;
        private List<ImplSmellItem> smellsList;
        /// <summary>
        /// Unfiltered list that every chart query starts from. Because of this, drilling into one
        /// node and then another does not narrow the results cumulatively.
        /// </summary>
        private List<ImplSmellItem> originalSmellsList;
        

        /// <summary>
        /// Builds only the XAML content and leaves mainWindow and both lists null.
        /// </summary>
        public ImplSmellNavigationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subtracting the delta moves the view opposite the wheel's turn. Marking the event
        /// handled stops the bubbling wheel event, so child elements never scroll it themselves.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollviewer = (ScrollViewer)sender;
            scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        public ImplSmellNavigationControl(Wellarex.MainWindow mainWindow, List<ImplSmellItem> smellsList)
        {
            this.mainWindow = mainWindow;
            this.smellsList = smellsList;
            
            InitializeComponent();
            smellDataGrid.AutoGenerateColumns = false;
            smellDataGrid.IsReadOnly = true;

            // The grid first shows the caller's list object itself. Later queries replace it with
            // new filtered lists.
            smellDataGrid.ItemsSource = smellsList;
            this.smellsList = smellsList;
            // Must follow InitializeComponent, which creates smellDataGrid.
            populateSmellsData();

        }
       

        private void populateSmellsData()
        {
            smellDataGrid.MouseLeftButtonUp += dsGrid_MouseLeftButtonUp;
            smellDataGrid.CanUserAddRows = false;

            // Binding paths are matched to ImplSmellItem properties by name at runtime. A misspelt
            // path leaves the column empty and does not cause a compile error.
            Binding smellBinding = new Binding("smellName");
            DataGridTextColumn smellTextColumn = new DataGridTextColumn() { Header = "Implementation Smell", Binding = smellBinding }; 
            smellDataGrid.Columns.Add(smellTextColumn);

            Binding nsBinding = new Binding("namespaceName");
            DataGridTextColumn nsTextColumn = new DataGridTextColumn() { Header = "Namespace", Binding = nsBinding }; 
            smellDataGrid.Columns.Add(nsTextColumn);

            Binding classBinding = new Binding("className");
            DataGridTextColumn classTextColumn = new DataGridTextColumn() { Header = "Class", Binding = classBinding }; 
            smellDataGrid.Columns.Add(classTextColumn);

            Binding methodBinding = new Binding("methodName");
            DataGridTextColumn methodTextColumn = new DataGridTextColumn() { Header = "Method", Binding = methodBinding }; 
            smellDataGrid.Columns.Add(methodTextColumn);

            Binding descBinding = new Binding("description");
            // This column has no header and is hidden. The description appears instead, in red, in
            // the detail pane.
            DataGridTextColumn descTextColumn = new DataGridTextColumn() { Binding = descBinding }; 
            descTextColumn.Visibility = Visibility.Hidden;
            smellDataGrid.Columns.Add(descTextColumn);
        }


        /// <summary>
        /// Renders the selected row as a FlowDocument: a bold 16-point name with its 13-point
        /// definition on the next line, then the description in red.
        /// </summary>
        private void dsGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            ImplSmellItem ss = null;
            // If the click leaves no ImplSmellItem selected, the handler returns and the text box
            // keeps its current document.
            if (dataGrid.SelectedItem != null && dataGrid.SelectedItem is ImplSmellItem)
            {
                ss = (ImplSmellItem)dataGrid.SelectedItem;
            }
            else
            {
                return;
            }
            

            if (ss != null)
            {
                // The definition text comes from a lookup on the smell name alone. Rows with the
                // same smell therefore share the same definition.
                string definition = ImpSmellConstants.getSmellDefinition(ss.smellName);
                Bold smellNameInline = new Bold(new Run(ss.smellName + ": ")); 
                smellNameInline.FontSize = 16.0;
                Run defRun = new Run(definition); 
                defRun.FontSize = 13.0;

                Run descRun = new Run(ss.description); 
                descRun.FontSize = 13.0;
                descRun.Foreground = Brushes.Red;

                Paragraph p1 = new Paragraph();
                p1.Inlines.Add(smellNameInline); 
                p1.Inlines.Add(new LineBreak()); 
                p1.Inlines.Add(defRun); 

                Paragraph p2 = new Paragraph();
                p2.Inlines.Add(descRun);

                FlowDocument fd = new FlowDocument();
                fd.Blocks.Add(p1);
                fd.Blocks.Add(p2);


                // Assigning a new document replaces whatever the text box showed before.
                mainWindow.MainRichTextbox.Document = fd;  

            }
        }

       

        /// <summary>
        /// Feeds every record to the sunburst chart and wires its clicks back to the grid. It needs
        /// the list from the two-argument constructor.
        /// </summary>
        internal void populateSmells()
        {
            // Both fields now point to the same list object. The grid's filtered lists are always
            // separate copies.
            originalSmellsList = smellsList;
            foreach (ImplSmellItem ss in smellsList)
            {
                // Only five identifying fields are copied, so the chart never sees the
                // description.
                SmellItem ssItem = new SmellItem();
                ssItem.className = ss.className;
                ssItem.fileName = ss.fileName;
                ssItem.namespaceName = ss.namespaceName;
                ssItem.smellName = ss.smellName;
                ssItem.methodName = ss.methodName;
                sunburst.addSmell(ssItem); 
            }

            // The callback is set before prepare and show, so any query from the displayed chart
            // reaches queryExecute.
            sunburst.queryDelegate = new ImplSunburst.InvokeQuery(queryExecute); 
            sunburst.prepare();
            sunburst.show();
        }



        private void queryExecute(Sunburst.Query query)
        {
            // Each deeper level reapplies every outer filter from the full list. For example, an
            // Method click shows only rows matching its smell, namespace, class and method
            // together. The checks are independent ifs, so a query type not listed here leaves the
            // grid as it is.
            if (query.queryType.Equals(QueryType.Smell))
            {
                List<ImplSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                smellDataGrid.ItemsSource = filteredList;
            }

            if (query.queryType.Equals(QueryType.Namespace))
            {
                List<ImplSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                filteredList = filterListByNamespace(filteredList, query.nsName);
                smellDataGrid.ItemsSource = filteredList;
            }

            if (query.queryType.Equals(QueryType.Type))
            {
                List<ImplSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                filteredList = filterListByNamespace(filteredList, query.nsName);
                filteredList = filterListByType(filteredList, query.typeName);
                smellDataGrid.ItemsSource = filteredList;
            }

            if (query.queryType.Equals(QueryType.Method))
            {
                List<ImplSmellItem> filteredList = filterListBySmell(originalSmellsList, query.smellName);
                filteredList = filterListByNamespace(filteredList, query.nsName);
                filteredList = filterListByType(filteredList, query.typeName);
                filteredList = filterListByMethod(filteredList, query.methodName);
                smellDataGrid.ItemsSource = filteredList;
            }
        }



        /// <summary>
        /// Keeps items whose methodName exactly equals the argument, using an ordinal
        /// case-sensitive comparison. It returns a new list in the original order, and empty input
        /// gives an empty list.
        /// </summary>
        private List<ImplSmellItem> filterListByMethod(List<ImplSmellItem> filteredList, string methodName)
        {
            List<ImplSmellItem> fList = new List<ImplSmellItem>();
            foreach (ImplSmellItem ss in filteredList)
            {
                if (ss.methodName.Equals(methodName))
                {
                    fList.Add(ss);
                }
            }
            return fList;
        }

        /// <summary>
        /// Same approach as the method filter, applied to className. Query type names are compared
        /// with class names.
        /// </summary>
        private List<ImplSmellItem> filterListByType(List<ImplSmellItem> filteredList, string typeName)
        {
            List<ImplSmellItem> fList = new List<ImplSmellItem>();
            foreach (ImplSmellItem ss in filteredList)
            {
                if (ss.className.Equals(typeName))
                {
                    fList.Add(ss);
                }
            }
            return fList;
        }

        /// <summary>
        /// Same approach, applied to namespaceName. It runs after the smell filter, so only the
        /// namespaces of that smell remain.
        /// </summary>
        private List<ImplSmellItem> filterListByNamespace(List<ImplSmellItem> filteredList, string nsName)
        {
            List<ImplSmellItem> fList = new List<ImplSmellItem>();
            foreach (ImplSmellItem ss in filteredList)
            {
                if (ss.namespaceName.Equals(nsName))
                {
                    fList.Add(ss);
                }
            }
            return fList;
        }

        /// <summary>
        /// Filter smells by the smell name.
        /// </summary>
        private List<ImplSmellItem> filterListBySmell(List<ImplSmellItem> originalSmellsList, string smellName)
        {
            // Always the first filter in queryExecute. It is given the full list, so each query
            // result is rebuilt from scratch.
            List<ImplSmellItem> fList = new List<ImplSmellItem>();
            foreach (ImplSmellItem ss in originalSmellsList)
            {
                if (ss.smellName.Equals(smellName))
                {
                    fList.Add(ss);
                }
            }
            return fList;
        }

    }
}
