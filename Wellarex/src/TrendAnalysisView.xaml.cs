/*
 * Shows how code smells change across analysed versions, as a stacked column chart and a read-only
 * grid, for one of three views: all smells, design smells or implementation smells. The view type
 * is fixed in the constructor and decides which counts populate charts and which columns
 * showSummaryGrid builds. showSummaryGrid stores the unit list that queryExecute later searches,
 * so it must run before the chart sends a query. For the design and implementation views, populate
 * hands queryExecute to the chart as its query delegate. A query's version and status code then
 * filter that version's smell list into the grid.
 */
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.TrendAnalysis;
using IxteNor;
using StackedColumn;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace Wellarex
{
    public partial class TrendAnalysisView : UserControl
    {
        /// <summary>
        /// Set once in the constructor; populate, queryExecute and showSummaryGrid all switch on
        /// it.
        /// </summary>
        private TAView viewType;
        /// <summary>
        /// Assigned only by showSummaryGrid; queryExecute searches it by version, so it is null
        /// until that call.
        /// </summary>
        private List<TrendAnalysisUnit> trendAnalysisUnitList;

        public TrendAnalysisView(TAView viewType)
        {
            InitializeComponent();
            // Runs after InitializeComponent because it sets fills on redRect, oraRect and
            // greRect, which exist only once the XAML is loaded.
            init();

            this.viewType = viewType;
            // Only the y-axis label depends on the view type here; a value outside the three cases
            // leaves the label unset.
            switch (viewType)
            {
                case TAView.SUMMARY:
                    chart.yLabel = "#Smells";
                    break;
                case TAView.DESIGNSMELL:
                    chart.yLabel = "#Design Smells";
                    break;
                case TAView.IMPLSMELL:
                    chart.yLabel = "#Implementation Smells";
                    break;
            }
        }

        private void init()
        {
            // Each fill comes from BrushUtils.getBrush with seven numeric arguments; nothing else
            // in this class changes these fills.
            redRect.Fill = BrushUtils.getBrush(255, 241, 148, 138, 203, 67, 53);
            oraRect.Fill = BrushUtils.getBrush(255, 250, 215, 160, 243, 156, 18);
            greRect.Fill = BrushUtils.getBrush(255, 171, 235, 198, 40, 180, 99);
        }

        internal void populate(List<TrendAnalysisUnit> list)
        {
            // One StackColumnSeries is built per unit, in the list's order, so the chart's columns
            // follow the input order of versions.
            List<StackColumnSeries> sList = new List<StackColumnSeries>();

            switch (viewType)
            {
                //Smells
                case TAView.SUMMARY:
                    // The summary view charts total smell counts and sets no query delegate, so
                    // queryExecute is never wired up for it.
                    foreach (TrendAnalysisUnit item in list)
                    {
                        StackColumnSeries s = new StackColumnSeries();
                        s.version = item.version;
                        s.smellsRemoved = item.smellsRemoved;
                        s.smellsRemained = item.smellsRemained;
                        s.smellsIntroduced = item.smellsIntroduced;
                        sList.Add(s);
                    }

                    break;

                //DSmells
                case TAView.DESIGNSMELL:
                    foreach (TrendAnalysisUnit item in list)
                    {
                        StackColumnSeries s = new StackColumnSeries();
                        s.version = item.version;
                        s.smellsRemoved = item.dsmellsRemoved;
                        s.smellsRemained = item.dsmellsRemained;
                        s.smellsIntroduced = item.dsmellsIntroduced;
                        sList.Add(s);
                    }
                    // Lets the chart call back into queryExecute with a Query carrying a version
                    // and a status code.
                    chart.queryDelegate = this.queryExecute;
                    break;

                //ISmells
                case TAView.IMPLSMELL:
                    foreach (TrendAnalysisUnit item in list)
                    {
                        StackColumnSeries s = new StackColumnSeries();
                        s.version = item.version;
                        s.smellsRemoved = item.ismellsRemoved;
                        s.smellsRemained = item.ismellsRemained;
                        s.smellsIntroduced = item.ismellsIntroduced;
                        sList.Add(s);
                    }
                    chart.queryDelegate = this.queryExecute;
                    break;
            }

            // Data is set before show, so the chart draws the series just built.
            chart.setChartData(sList);
            chart.show();
        }


        /// <summary>
        /// Fills the grid with one version's design or implementation smells that have the queried
        /// status; the summary view returns at once and leaves the grid unchanged.
        /// </summary>
        private void queryExecute(Query query)
        {
            switch (viewType)
            {
                //Total Smells
                default: return;

                case TAView.DESIGNSMELL:
                    //code for DSmell
                    foreach (TrendAnalysisUnit item in trendAnalysisUnitList)
                    {
                        // Every unit is compared, not only the first match; if two units share a
                        // version, the later one's rows end in the grid.
                        if (item.version.Equals(query.version))
                        {
                            versionTextBlock.Text = "Detailed information for version: " + query.version;
                            // The DesignSmellItem overload of filter is picked by the list's
                            // element type; status codes follow that method's summary.
                            List<DesignSmellItem> outList = filter(item.dsmellsList, query.smellStatus);

                            dataGrid.ItemsSource = outList;
                        }
                    }
                    break;

                case TAView.IMPLSMELL:
                    //code for ISmell
                    foreach (TrendAnalysisUnit item in trendAnalysisUnitList)
                    {
                        // Same matching as the design smell case, but on the unit's implementation
                        // smell list.
                        if (item.version.Equals(query.version))
                        {
                            versionTextBlock.Text = "Detailed information for version: " + query.version;
                            List<ImplSmellItem> outList = filter(item.ismellsList, query.smellStatus);

                            dataGrid.ItemsSource = outList;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Status codes, as the chart's columns send them: 0 keeps Introduced, 1 keeps Remained,
        /// 2 keeps Removed. Any other code returns an empty list. The input order is kept.
        /// </summary>
        private List<ImplSmellItem> filter(List<ImplSmellItem> inList, int smellStatus)
        {
            List<ImplSmellItem> outList = new List<ImplSmellItem>();

            foreach (ImplSmellItem item in inList)
            {
                // The status switch runs once per item; a code other than 0, 1 or 2 matches no
                // case, so nothing is added.
                switch (smellStatus)
                {
                    //remied
                    case 2:
                        if (item.smellStatus.Equals(SmellStatus.Removed)) outList.Add(item);
                        break;

                    //reamined
                    case 1:
                        if (item.smellStatus.Equals(SmellStatus.Remained)) outList.Add(item);
                        break;

                    //introduced
                    case 0:
                        if (item.smellStatus.Equals(SmellStatus.Introduced)) outList.Add(item);
                        break;
                }
            }
            return outList;
        }

        /// <summary>
        /// Same status codes as the ImplSmellItem overload: 0 Introduced, 1 Remained, 2 Removed,
        /// and anything else gives an empty list.
        /// </summary>
        private List<DesignSmellItem> filter(List<DesignSmellItem> inList, int smellStatus)
        {
            List<DesignSmellItem> outList = new List<DesignSmellItem>();

            foreach (DesignSmellItem item in inList)
            {
                // Same per-item check as the ImplSmellItem overload, here reading
                // DesignSmellItem.smellStatus.
                switch (smellStatus)
                {
                    //remied
                    case 2:
                        if (item.smellStatus.Equals(SmellStatus.Removed)) outList.Add(item);
                        break;

                    //reamined
                    case 1:
                        if (item.smellStatus.Equals(SmellStatus.Remained)) outList.Add(item);
                        break;

                    //introduced
                    case 0:
                        if (item.smellStatus.Equals(SmellStatus.Introduced)) outList.Add(item);
                        break;
                }
            }
            return outList;
        }


        internal DataGrid showSummaryGrid(List<TrendAnalysisUnit> list)
        {
            // Columns are built by hand below, so automatic generation is off and any earlier
            // columns and source are cleared first; without this, repeated calls would stack
            // duplicate columns.
            dataGrid.AutoGenerateColumns = false;
            dataGrid.IsReadOnly = true;
            dataGrid.Columns.Clear();
            dataGrid.ItemsSource = null;
            // Collapsed by default; only the design and implementation views with at least one
            // unit show it again.
            versionTextBlock.Visibility = Visibility.Collapsed;

            // Kept for queryExecute, which later looks up a version's smell list in this same
            // list.
            trendAnalysisUnitList = list;
            switch (viewType)
            {
                //total smells
                case TAView.SUMMARY:
                    // The summary grid binds the units themselves, one row per version; each
                    // column binds a unit property by name.
                    dataGrid.ItemsSource = list;

                    Binding b1 = new Binding("version");
                    DataGridTextColumn col1 = new DataGridTextColumn
                    {
                        Header = "Version",
                        Binding = b1
                    };
                    dataGrid.Columns.Add(col1);

                    Binding b21 = new Binding("smellsIntroduced");
                    DataGridTextColumn col21 = new DataGridTextColumn
                    {
                        Header = "Smells Introduced",
                        Binding = b21
                    };
                    dataGrid.Columns.Add(col21);

                    Binding b22 = new Binding("smellsRemained");
                    DataGridTextColumn col22 = new DataGridTextColumn
                    {
                        Header = "Smells Remained",
                        Binding = b22
                    };
                    dataGrid.Columns.Add(col22);

                    Binding b23 = new Binding("smellsRemoved");
                    DataGridTextColumn col23 = new DataGridTextColumn
                    {
                        Header = "Smells Removed",
                        Binding = b23
                    };
                    dataGrid.Columns.Add(col23);

                    Binding b24 = new Binding("totalSmells");
                    DataGridTextColumn col24 = new DataGridTextColumn
                    {
                        Header = "Total Smells",
                        Binding = b24
                    };
                    dataGrid.Columns.Add(col24);

                    Binding b25 = new Binding("totalLOC");
                    DataGridTextColumn col25 = new DataGridTextColumn
                    {
                        Header = "LOC",
                        Binding = b25
                    };
                    dataGrid.Columns.Add(col25);

                    // The header states the density unit as per KLOC; the value itself is read
                    // from the unit's smellDensity property.
                    Binding b3 = new Binding("smellDensity");
                    DataGridTextColumn col3 = new DataGridTextColumn
                    {
                        Header = "Smell Density (per KLOC)",
                        Binding = b3
                    };
                    dataGrid.Columns.Add(col3);

                    break;

                //dsmells
                case TAView.DESIGNSMELL:
                    // With an empty list the grid stays blank, with no columns and the version
                    // text collapsed.
                    if (list.Count > 0)
                    {
                        versionTextBlock.Visibility = Visibility.Visible;
                        // The last unit in the list is shown first; for example, with units for
                        // versions A, B and C the grid opens on C's design smells.
                        versionTextBlock.Text = "Detailed information for version: " + list[list.Count - 1].version;

                        dataGrid.ItemsSource = list[list.Count - 1].dsmellsList;

                        Binding b11 = new Binding("smellName");
                        DataGridTextColumn col11 = new DataGridTextColumn
                        {
                            Header = "Design Smell",
                            Binding = b11
                        };
                        dataGrid.Columns.Add(col11);

                        Binding b12 = new Binding("namespaceName");
                        DataGridTextColumn col12 = new DataGridTextColumn
                        {
                            Header = "Namespace",
                            Binding = b12
                        };
                        dataGrid.Columns.Add(col12);

                        Binding b13 = new Binding("className");
                        DataGridTextColumn col13 = new DataGridTextColumn
                        {
                            Header = "Class",
                            Binding = b13
                        };
                        dataGrid.Columns.Add(col13);


                        Binding b14 = new Binding("smellStatus");
                        DataGridTextColumn col14 = new DataGridTextColumn
                        {
                            Header = "Smell Status",
                            Binding = b14
                        };
                        dataGrid.Columns.Add(col14);

                        // Row backgrounds are set by smell status through the shared row style.
                        setRowStyle(dataGrid);
                    }
                    break;

                // Mirrors the design smell case, but binds the implementation smell list and adds
                // a Method column.
                case TAView.IMPLSMELL:
                    if (list.Count > 0)
                    {
                        versionTextBlock.Visibility = Visibility.Visible;
                        versionTextBlock.Text = "Detailed information for version: " + list[list.Count - 1].version;

                        // Again the last unit's list is shown until a chart query picks another
                        // version.
                        dataGrid.ItemsSource = list[list.Count - 1].ismellsList;

                        Binding b11 = new Binding("smellName");
                        DataGridTextColumn col11 = new DataGridTextColumn
                        {
                            Header = "Implementation Smell",
                            Binding = b11
                        };
                        dataGrid.Columns.Add(col11);


                        Binding b12 = new Binding("namespaceName");
                        DataGridTextColumn col12 = new DataGridTextColumn
                        {
                            Header = "Namespace",
                            Binding = b12
                        };
                        dataGrid.Columns.Add(col12);


                        Binding b13 = new Binding("className");
                        DataGridTextColumn col13 = new DataGridTextColumn
                        {
                            Header = "Class",
                            Binding = b13
                        };
                        dataGrid.Columns.Add(col13);


                        Binding b14 = new Binding("methodName");
                        DataGridTextColumn col14 = new DataGridTextColumn
                        {
                            Header = "Method",
                            Binding = b14
                        };
                        dataGrid.Columns.Add(col14);


                        Binding b15 = new Binding("smellStatus");
                        DataGridTextColumn col15 = new DataGridTextColumn
                        {
                            Header = "Smell Status",
                            Binding = b15
                        };
                        dataGrid.Columns.Add(col15);

                        // The same row style serves both views, since each row type exposes a
                        // smellStatus property.
                        setRowStyle(dataGrid);
                    }
                    break;
            }
            // Returns the same dataGrid instance this control owns, now configured for the current
            // view.
            return dataGrid;
        }

        private void setRowStyle(DataGrid grid)
        {
            // Builds a DataGridRow style whose Background is bound to each row item's smellStatus.
            Style rowStyle = new Style();
            rowStyle.TargetType = typeof(DataGridRow);
            Setter cellSetter = new Setter();
            cellSetter.Property = Control.BackgroundProperty;
            Binding bClass = new Binding("smellStatus");
            // DSGridFormatConverter maps the status value to the value used as the row background.
            bClass.Converter = new DSGridFormatConverter();
            cellSetter.Value = bClass;
            rowStyle.Setters.Add(cellSetter);
            grid.RowStyle = rowStyle;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls the outer ScrollViewer by the wheel delta itself; for a delta of 120 the
            // offset drops by 120, moving the view up.
            ScrollViewer scv = (ScrollViewer)sender;
            scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
            // Marking the event handled stops controls inside, such as the grid, from taking the
            // wheel, so the whole view scrolls as one.
            e.Handled = true;
        }
    }
}
