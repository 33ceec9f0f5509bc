/*
 * Shows one row of code metrics per class in a read-only grid, and lets a pie chart narrow that
 * grid to the classes whose chosen metric falls in one colour band. The constructor binds the full
 * list and builds a name column plus twelve metric columns; each metric column gets its cell
 * background from MetricFormatConverter. populateMetrics must run after the constructor: it feeds
 * the same list to the chart and registers queryExecute as its callback. Each query either
 * restores the full list or swaps in a new list filtered from the stored full list.
 * DSGridFormatConverter separately turns a design-smell status into one of three cached brushes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PieMetricChart;
using TelteRex;
using TelteRex.MetricsNS;
using IxteNor;
using System.Globalization;

namespace Wellarex
{
    /// <summary>
    /// Interaction logic for ClassMetricsNavigation.xaml
    /// </summary>
    public partial class ClassMetricsNavigation : UserControl
    {
        MainWindow mainWindow;
        /// <summary>
        /// Full, unfiltered list given to the constructor. Filters always start from it, so
        /// successive pie queries never narrow an already narrowed grid, and a show-all query puts
        /// it back.
        /// </summary>
        List<ClassMetricsItem> metricsList;
        public ClassMetricsNavigation(MainWindow mainWindow, List<ClassMetricsItem> list)
        {
            // The named elements used below, such as classMetricsDataGrid and pieChart, are only
            // assigned once InitializeComponent has loaded the markup.
            InitializeComponent();
            this.mainWindow = mainWindow;
            // Turning off automatic columns stops the grid from adding one column per public
            // property of the item type, so the grid shows the columns built in
            // populateMetricsData.
            classMetricsDataGrid.AutoGenerateColumns = false;
            classMetricsDataGrid.IsReadOnly = true;
            // With CanUserAddRows off, the grid does not append the empty placeholder row used for
            // entering new items.
            classMetricsDataGrid.CanUserAddRows = false;
            // The list itself becomes the source. Filtering is shown later by replacing
            // ItemsSource with another list, not by editing this one.
            classMetricsDataGrid.ItemsSource = list;
            this.metricsList = list;
            // Columns are added after ItemsSource is set, and the already bound rows fill them as
            // they appear.
            populateMetricsData();
        }

        /// <summary>
        /// Adds the class-name column first, then the twelve metric columns, so the grid's column
        /// order follows the call order here.
        /// </summary>
        private void populateMetricsData()
        {
            // The path "name" is resolved against each row's item at run time. A path that matches
            // no property leaves the cell blank rather than throwing.
            Binding nameBinding = new Binding("name");
            DataGridTextColumn nameCoulmn = new DataGridTextColumn()
            {
                Header = "Class",
                Binding = nameBinding
            };
            classMetricsDataGrid.Columns.Add(nameCoulmn);

            // Each call pairs a binding path with the MetricsEnum passed to the colour converter.
            // The path must name a property on ClassMetricsItem, and it also becomes the header.
            configureColumnData(classMetricsDataGrid, "nof", MetricsEnum.NOF);
            configureColumnData(classMetricsDataGrid, "nom", MetricsEnum.NOM);
            configureColumnData(classMetricsDataGrid, "nop", MetricsEnum.NOP);
            configureColumnData(classMetricsDataGrid, "nopf", MetricsEnum.NOPF);
            configureColumnData(classMetricsDataGrid, "nopm", MetricsEnum.NOPM);
            configureColumnData(classMetricsDataGrid, "loc", MetricsEnum.LOC);
            configureColumnData(classMetricsDataGrid, "wmc", MetricsEnum.WMC);
            configureColumnData(classMetricsDataGrid, "nc", MetricsEnum.NC);
            configureColumnData(classMetricsDataGrid, "dit", MetricsEnum.DIT);
            configureColumnData(classMetricsDataGrid, "lcom", MetricsEnum.LCOM);
            configureColumnData(classMetricsDataGrid, "fanIn", MetricsEnum.FANIN);
            configureColumnData(classMetricsDataGrid, "fanOut", MetricsEnum.FANOUT);
        }

        /// <summary>
        /// Builds one text column whose text and background both come from the same property. The
        /// text uses a plain binding, and the background goes through MetricFormatConverter with
        /// mEnum as the parameter.
        /// </summary>
        private void configureColumnData(DataGrid grid, string fieldName, MetricsEnum mEnum)
        {
            Binding metricsBinding = new Binding(fieldName);

            // A new Style per column, so each column's background setter carries its own binding
            // and metric parameter.
            Style cellBackground = new Style();

            Setter cellDataSetter = new Setter();
            cellDataSetter.Property = System.Windows.Controls.Control.BackgroundProperty;
            // A second Binding on the same path is needed because the text binding and the
            // background binding use different converter settings. The setter's binding is
            // evaluated per cell against that row's item.
            Binding cellDataBinding = new Binding(fieldName)
            {
                Converter = new MetricFormatConverter(),
                ConverterParameter = mEnum
            };
            cellDataSetter.Value = cellDataBinding;
            cellBackground.Setters.Add(cellDataSetter);

            DataGridTextColumn metricsCoulmn = new DataGridTextColumn()
            {
                Header = fieldName.ToUpper(),
                Binding = metricsBinding,
                CellStyle = cellBackground,
            };
            grid.Columns.Add(metricsCoulmn);
        }
        /// <summary>
        /// Hands the chart the full list, calls prepare after populate, registers queryExecute as
        /// the callback and opens the chart on WMC.
        /// </summary>
        internal void populateMetrics()
        {
            pieChart.populate(metricsList);
            pieChart.prepare();
            // The delegate is set before show, so it is in place by the time the chart is
            // displayed.
            pieChart.queryDelegate = queryExecute;
            pieChart.show(MetricType.WMC);
        }

        /// <summary>
        /// Callback from the pie chart. A show-all query rebinds the stored full list and stops.
        /// Otherwise the query's metricType picks one filter, and its pie slice and thresholds
        /// decide which rows remain.
        /// </summary>
        private void queryExecute(Query query)
        {
            if (query.isShowAll)
            {
                classMetricsDataGrid.ItemsSource = metricsList;
                return;
            }
            // Stays null only when metricType matches none of the cases below.
            List<ClassMetricsItem> result = null;
            switch (query.metricType)
            {
                case MetricType.DIT:
                    result = filterList_Dit(metricsList, query);
                    break;
                case MetricType.FANIN:
                    result = filterList_Fanin(metricsList, query);
                    break;
                case MetricType.FANOUT:
                    result = filterList_Fanout(metricsList, query);
                    break;
                case MetricType.LCOM:
                    result = filterList_Lcom(metricsList, query);
                    break;
                case MetricType.LOC:
                    result = filterList_Loc(metricsList, query);
                    break;
                case MetricType.NC:
                    result = filterList_Nc(metricsList, query);
                    break;
                case MetricType.NOF:
                    result = filterList_Nof(metricsList, query);
                    break;
                case MetricType.NOM:
                    result = filterList_Nom(metricsList, query);
                    break;
                case MetricType.NOP:
                    result = filterList_Nop(metricsList, query);
                    break;
                case MetricType.NOPF:
                    result = filterList_Nopf(metricsList, query);
                    break;
                case MetricType.NOPM:
                    result = filterList_Nopm(metricsList, query);
                    break;
                case MetricType.WMC:
                    result = filterList_Wmc(metricsList, query);
                    break;
            }
            // A null result leaves the grid unchanged. An empty list is still bound and empties
            // the grid; that happens when no item falls in the band or the pieType is none of the
            // four colours.
            if (result != null)
            {
                // Replaces the grid's source with the new filtered list; the stored full list is
                // never modified.
                classMetricsDataGrid.ItemsSource = result;
            }
        }

        /// <summary>
        /// Splits items into four bands by dit using the query's three thresholds. Green is up to
        /// greenThreshold inclusive, yellow is above that up to yellowThreshold, orange is above
        /// that up to orangeThreshold, and red is above orangeThreshold. With thresholds 2, 4 and
        /// 6, a dit of 4 is yellow, 5 is orange and 7 is red. Returns a new list in source order;
        /// the parameter shadows the field of the same name.
        /// </summary>
        private List<ClassMetricsItem> filterList_Dit(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        // Upper bounds are inclusive, so a value equal to a threshold belongs to
                        // the lower band.
                        if (item.dit <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        // When the thresholds ascend, every value falls in exactly one band. If
                        // yellowThreshold is not above greenThreshold, this band is empty.
                        if (item.dit > query.greenThreshold && item.dit <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.dit > query.yellowThreshold && item.dit <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        // Red has no upper bound, so every value above orangeThreshold lands here
                        // however large.
                        if(item.dit > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same four-band split as filterList_Dit, applied to fanIn. With thresholds 3, 6 and 9, a
        /// fanIn of 3 is green, 6 is yellow, 9 is orange and 10 is red.
        /// </summary>
        private List<ClassMetricsItem> filterList_Fanin(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            // pieType is read once. A value outside the four cases skips every loop and returns
            // the empty list.
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanIn <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanIn > query.greenThreshold && item.fanIn <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanIn > query.yellowThreshold && item.fanIn <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanIn > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on fanOut. Source order is kept because each loop walks metricsList from
        /// start to end and appends.
        /// </summary>
        private List<ClassMetricsItem> filterList_Fanout(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanOut <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanOut > query.greenThreshold && item.fanOut <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanOut > query.yellowThreshold && item.fanOut <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.fanOut > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;

        }

        /// <summary>
        /// Same band split on lcom. Only the chosen band's loop runs, so each call makes one pass
        /// over the list.
        /// </summary>
        private List<ClassMetricsItem> filterList_Lcom(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.lcom <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.lcom > query.greenThreshold && item.lcom <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.lcom > query.yellowThreshold && item.lcom <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.lcom > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on loc. With thresholds 100, 200 and 400, a loc of 150 is yellow, 400 is
        /// orange and 401 is red.
        /// </summary>
        private List<ClassMetricsItem> filterList_Loc(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.loc <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.loc > query.greenThreshold && item.loc <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.loc > query.yellowThreshold && item.loc <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.loc > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on nop, with the same inclusive upper bounds and an open-ended red band.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nop(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nop <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nop > query.greenThreshold && item.nop <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nop > query.yellowThreshold && item.nop <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nop > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on nc. An empty source list gives an empty result, which queryExecute
        /// still binds.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nc(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nc <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nc > query.greenThreshold && item.nc <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nc > query.yellowThreshold && item.nc <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nc > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Same band split on nof, with a value equal to a threshold kept in the lower band.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nof(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nof <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nof > query.greenThreshold && item.nof <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nof > query.yellowThreshold && item.nof <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nof > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on nom; the switch runs one loop, selected by the query's pie slice.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nom(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nom <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nom > query.greenThreshold && item.nom <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nom > query.yellowThreshold && item.nom <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nom > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on nopf, returning a new list and leaving metricsList untouched.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nopf(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopf <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopf > query.greenThreshold && item.nopf <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopf > query.yellowThreshold && item.nopf <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopf > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on nopm; a pieType outside the four colours returns an empty list.
        /// </summary>
        private List<ClassMetricsItem> filterList_Nopm(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopm <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopm > query.greenThreshold && item.nopm <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopm > query.yellowThreshold && item.nopm <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.nopm > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same band split on wmc, the metric the chart opens on in populateMetrics.
        /// </summary>
        private List<ClassMetricsItem> filterList_Wmc(List<ClassMetricsItem> metricsList, Query query)
        {
            List<ClassMetricsItem> result = new List<ClassMetricsItem>();
            PieType pieType = query.pieType;
            switch (pieType)
            {
                case PieType.GREEN:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.wmc <= query.greenThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.YELLOW:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.wmc > query.greenThreshold && item.wmc <= query.yellowThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.ORANGE:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.wmc > query.yellowThreshold && item.wmc <= query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
                case PieType.RED:
                    foreach (ClassMetricsItem item in metricsList)
                    {
                        if (item.wmc > query.orangeThreshold)
                        {
                            result.Add(item);
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Takes over wheel scrolling for the ScrollViewer: one wheel step moves the offset by the
        /// event's Delta. For example, Delta 120 at offset 300 gives 180, so rotating the wheel
        /// away from the user scrolls up.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            // Marking the preview event handled stops the paired bubbling MouseWheel event from
            // reaching handlers in child elements such as the grid. The wheel therefore moves this
            // ScrollViewer and not an inner one.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Maps a design-smell status to a brush for binding. Introduced gives red, Remained gives
    /// orange, Removed gives green, and any other value falls back to red.
    /// </summary>
    class DSGridFormatConverter : IValueConverter
    {
        /// <summary>
        /// Brushes are created once in the constructor and returned on every conversion, so all
        /// cells using one converter instance share the same brush objects.
        /// </summary>
        System.Windows.Media.LinearGradientBrush greenBrush, redBrush, orangeBrush;
        public DSGridFormatConverter()
        {
            redBrush = BrushUtils.getBrush(255, 241, 148, 138, 203, 67, 53);
            orangeBrush = BrushUtils.getBrush(255, 250, 215, 160, 243, 156, 18);
            greenBrush = BrushUtils.getBrush(255, 171, 235, 198, 40, 180, 99);
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast expects a SmellStatus. A value of another type throws
            // InvalidCastException, and null throws NullReferenceException.
            TelteRex.DesignSmellsNS.SmellStatus severity = (TelteRex.DesignSmellsNS.SmellStatus)value;
            switch (severity)
            {
                case TelteRex.DesignSmellsNS.SmellStatus.Introduced:
                    return redBrush;
                case TelteRex.DesignSmellsNS.SmellStatus.Remained:
                    return orangeBrush;
                case TelteRex.DesignSmellsNS.SmellStatus.Removed:
                    return greenBrush;
                default:
                    return redBrush;
            }
        }

        /// <summary>
        /// Conversion runs one way only: ConvertBack returns null for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
