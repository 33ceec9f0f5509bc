/*
 * Shows per-method metrics in a read-only grid whose LOC, CC and PC cells are tinted by
 * MetricFormatConverter, and links that grid to a pie chart so that a query from the chart narrows
 * the visible rows. The constructor binds the full list and builds the columns in code.
 * populateMetrics must then be called to fill the chart and register queryExecute as the chart's
 * query callback. A query either rebinds the full list or picks one of three metric filters, which
 * copy the items whose value falls in the chosen colour band into a new list that replaces the
 * grid's source.
 */
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using PieMetricChart;
using System;
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;



namespace Wellarex
{
    /// <summary>
    /// Interaction logic for MethodMetricsNavigation.xaml
    /// </summary>
    public partial class MethodMetricsNavigation : UserControl
    {
        private MainWindow mainWindow;
        /// <summary>
        /// Full, unfiltered list passed to the constructor; it is never reassigned, so the filters
        /// always read every item and show-all can return to it.
        /// </summary>
        List<MethodMetricsItem> metricsList;

        public MethodMetricsNavigation(MainWindow mainWindow, List<MethodMetricsItem> list)
        {
            this.InitializeComponent();
            this.mainWindow = mainWindow;
            // Columns are added by hand in populateMetricsData; with auto-generation left on, the
            // grid would also add a column of its own for each public property of the items.
            this.methodMetricsDataGrid.AutoGenerateColumns = false;
            this.methodMetricsDataGrid.IsReadOnly = true;
            this.methodMetricsDataGrid.ItemsSource = list;
            this.metricsList = list;
            // Runs after InitializeComponent because methodMetricsDataGrid only exists once the
            // XAML has been loaded.
            populateMetricsData();
        }

        private void populateMetricsData()
        {
            // Binding paths are property names on MethodMetricsItem; the name column gets no cell
            // style, so it keeps the default background.
            Binding methodNameBinding = new Binding("name");
            DataGridTextColumn methodNameColumn = new DataGridTextColumn() { Header = "Method", Binding = methodNameBinding };
            this.methodMetricsDataGrid.Columns.Add(methodNameColumn);

            // The grid's LOC column is tinted against the MLOC threshold, while the CC and PC
            // columns use the entries of the same name.
            this.configureColumnData(this.methodMetricsDataGrid, "loc", MetricsEnum.MLOC);
            this.configureColumnData(this.methodMetricsDataGrid, "cc", MetricsEnum.CC);
            this.configureColumnData(this.methodMetricsDataGrid, "pc", MetricsEnum.PC);
        }

        /// <summary>
        /// Builds one column whose text binds to the property and whose background binds to the
        /// same property through MetricFormatConverter, with mEnum as the parameter that picks the
        /// threshold. The header is the field name upper-cased, so "cc" becomes "CC". The converter
        /// only accepts int or float property values.
        /// </summary>
        private void configureColumnData(DataGrid grid, string fieldName, MetricsEnum mEnum)
        {
            Binding binding = new Binding(fieldName);
            
            // Each column gets its own Style because the background setter carries a metric
            // parameter specific to that column.
            Style style = new Style();
            Setter setterBG = new Setter();
            setterBG.Property = Control.BackgroundProperty;
                        Binding binding2 = new Binding(fieldName);
            binding2.Converter = new MetricFormatConverter();
            binding2.ConverterParameter = mEnum;
            setterBG.Value =binding2;

            style.Setters.Add(setterBG);
            DataGridTextColumn Col = new DataGridTextColumn() { Header = fieldName.ToUpper(), Binding = binding, CellStyle=style };
            
            grid.Columns.Add(Col);
        }
        /// <summary>
        /// Fills the chart with the full list and prepares it, then sets the callback before show,
        /// so queryExecute is in place when the chart is shown with the CC metric selected.
        /// </summary>
        internal void populateMetrics()
        {
            this.pieChart.populate(metricsList);
            this.pieChart.prepare();
            this.pieChart.queryDelegate = new PieChartControlMethod.InvokeQuery(queryExecute);
            this.pieChart.show(MethodMetricType.CC);
        }



        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scroller = (ScrollViewer)sender;
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up: an offset of 300 with a Delta of 120 becomes 180.
            scroller.ScrollToVerticalOffset(scroller.VerticalOffset - e.Delta);
            // Marking the event handled stops controls inside, such as the DataGrid, from taking
            // the wheel, so this viewer scrolls the whole control.
            e.Handled = true;
        }

        /// <summary>
        /// Invoked by the pie chart through queryDelegate; it only swaps the grid's ItemsSource and
        /// never changes metricsList.
        /// </summary>
        private void queryExecute(Query query)
        {
            if (query.isShowAll)
            {
                methodMetricsDataGrid.ItemsSource = metricsList;
                return;
            }
            // Stays null for a metric type with no case below, which leaves the grid showing its
            // current rows.
            List<MethodMetricsItem> itemList = null;
            switch (query.methodMetricType)
            {
                case MethodMetricType.CC:
                    itemList = filterList_Cc(metricsList, query);
                    break;
                case MethodMetricType.LOC:
                    itemList = filterList_Loc(metricsList, query);
                    break;
                case MethodMetricType.PC:
                    itemList = filterList_Pc(metricsList, query);
                    break;
            }
            // A filter that matches nothing returns an empty list rather than null, so it is bound
            // and clears the grid.
            if (itemList != null)
            {
                methodMetricsDataGrid.ItemsSource = itemList;
            }

        }


        /// <summary>
        /// Splits items into four bands by pc: green up to greenThreshold, yellow above green up to
        /// yellowThreshold, orange above yellow up to orangeThreshold, red above orange. A value
        /// equal to a threshold falls in the lower band. The parameter hides the field of the same
        /// name.
        /// </summary>
        private List<MethodMetricsItem> filterList_Pc(List<MethodMetricsItem> metricsList, Query query)
        {
            List<MethodMetricsItem> itemList = new List<MethodMetricsItem>();

            // A pieType outside these four cases returns the empty list.
            switch (query.pieType)
            {
                case PieType.GREEN:
                    foreach (var item in metricsList)
                    {
                        if (item.pc <= query.greenThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (var item in metricsList)
                    {
                        if (item.pc > query.greenThreshold &&
                            item.pc <= query.yellowThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (var item in metricsList)
                    {
                        if (item.pc > query.yellowThreshold &&
                            item.pc <= query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (var item in metricsList)
                    {
                        if (item.pc > query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
            }
            return itemList;
        }



        /// <summary>
        /// Same bands as filterList_Pc applied to loc: with thresholds 10, 20 and 30, a loc of 20
        /// is yellow and 31 is red.
        /// </summary>
        private List<MethodMetricsItem> filterList_Loc(List<MethodMetricsItem> metricsList, Query query)
        {
            List<MethodMetricsItem> itemList = new List<MethodMetricsItem>();

            switch (query.pieType)
            {
                case PieType.GREEN:
                    foreach (var item in metricsList)
                    {
                        if (item.loc <= query.greenThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (var item in metricsList)
                    {
                        if (item.loc > query.greenThreshold &&
                            item.loc <= query.yellowThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (var item in metricsList)
                    {
                        if (item.loc > query.yellowThreshold &&
                            item.loc <= query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (var item in metricsList)
                    {
                        if (item.loc > query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
            }
            return itemList;
        }


        /// <summary>
        /// Same bands applied to cc: with thresholds 5, 10 and 20, a cc of 5 is green and 11 is
        /// orange.
        /// </summary>
        private List<MethodMetricsItem> filterList_Cc(List<MethodMetricsItem> metricsList, Query query)
        {
            List<MethodMetricsItem> itemList = new List<MethodMetricsItem>();

            switch (query.pieType)
            {
                case PieType.GREEN:
                    foreach (var item in metricsList)
                    {
                        if (item.cc <= query.greenThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (var item in metricsList)
                    {
                        if (item.cc > query.greenThreshold &&
                            item.cc <= query.yellowThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (var item in metricsList)
                    {
                        if (item.cc > query.yellowThreshold &&
                            item.cc <= query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (var item in metricsList)
                    {
                        if (item.cc > query.orangeThreshold)
                        {
                            itemList.Add(item);
                        }
                    }
                    break;
            }
            return itemList;
        }
    }
}
