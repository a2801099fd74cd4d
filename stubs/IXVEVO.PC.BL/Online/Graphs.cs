// Stand-in for the online presentation model's graphs: the graphs a running test offers (Vusers, transactions, web resources, errors, and a graph per monitored topology node), built from the in-memory run's measurements, with the user's visible and selected graphs, merged graphs, legends and measurement settings kept in the session.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Online.PresentationModel.Exceptions;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel.Model;

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    public partial class Presenter
    {
        private const int LegendPageSize = 10;

        private static void CreateGraphs(OnlineViewState view)
        {
            view.Graphs = new List<Graph>
            {
                new Graph { ID = "running", Title = "Running Vusers", Category = "Runtime Graphs", Source = "running" },
                new Graph { ID = "trt", Title = "Trans Response Time", Category = "Transaction Graphs", Source = "trt" },
                new Graph { ID = "hits", Title = "Hits per Second", Category = "Web Resources", Source = "hits" },
                new Graph { ID = "throughput", Title = "Throughput", Category = "Web Resources", Source = "throughput" },
                new Graph { ID = "tps", Title = "Trans/Sec (Passed)", Category = "Transaction Graphs", Source = "tps" },
                new Graph { ID = "errors", Title = "Errors per Second", Category = "Errors", Source = "errors" }
            };
            view.VisibleGraphIds = view.Graphs.Take(DefaultVisibleGraphs).Select(g => g.ID).ToList();
            view.SelectedGraphId = view.VisibleGraphIds[0];
        }

        private List<Graph> AllGraphs
        {
            get { return View.Graphs; }
        }

        private Graph Find(string graphId)
        {
            return AllGraphs.FirstOrDefault(g => g.ID == graphId);
        }

        private static List<double[]> Series(IEnumerable<double> values, int count, int interval)
        {
            return values.Take(count).Select((v, i) => new[] { (double)i * interval, v }).ToList();
        }

        /// <summary>The graph's measurements from what the run has measured so far, with the user's settings.</summary>
        private List<Measurement> Build(Graph graph)
        {
            var feed = Feed;
            var interval = Math.Max(1, feed.IntervalSeconds);
            var source = graph.Source ?? string.Empty;
            var measurements = new List<Measurement>();
            switch (source)
            {
                case "running":
                    List<KeyValuePair<double, int>> history;
                    lock (StandInData.Sync)
                        history = LiveRun.StartTime.HasValue ? VuserData.For(LiveRun).RunningHistory.ToList() : new List<KeyValuePair<double, int>>();
                    measurements.Add(new Measurement { ID = "running:Run", Name = "Run", Points = history.Select(p => new[] { Math.Floor(p.Key), (double)p.Value }).ToList() });
                    break;
                case "trt":
                case "tps":
                    foreach (var transaction in feed.Transactions)
                    {
                        var values = source == "trt" ? transaction.Value.ResponseTimes : transaction.Value.Passed.Select(p => (double)p / interval).ToList();
                        measurements.Add(new Measurement { ID = source + ":" + transaction.Key, Name = transaction.Key, Points = Series(values, Samples(values.Count), interval) });
                    }
                    break;
                case "hits":
                case "throughput":
                case "errors":
                    var series = source == "hits" ? feed.Hits : source == "throughput" ? feed.Throughput : feed.Errors;
                    measurements.Add(new Measurement { ID = source + ":" + graph.Title, Name = graph.Title, Points = Series(series, Samples(series.Count), interval) });
                    break;
                default:
                    if (source.StartsWith("node:"))
                        measurements.Add(new Measurement { ID = source, Name = View.TopologyGraphPrefix ?? "max monitor status (Node Status)", Points = new List<double[]> { new[] { Math.Floor(Elapsed), 0d } } });
                    break;
            }
            for (var i = 0; i < measurements.Count; i++)
            {
                Measurement settings;
                measurements[i].Color = Colors[i % Colors.Length];
                if (graph.MeasurementSettings.TryGetValue(measurements[i].ID, out settings))
                {
                    measurements[i].IsVisible = settings.IsVisible;
                    measurements[i].IsBold = settings.IsBold;
                    measurements[i].ShowSleeve = settings.ShowSleeve;
                    measurements[i].IsFavorite = settings.IsFavorite;
                    measurements[i].Color = settings.Color ?? measurements[i].Color;
                }
            }
            graph.Measurements = measurements;
            return measurements;
        }

        private Measurement Setting(Graph graph, string measurementId)
        {
            Measurement settings;
            if (!graph.MeasurementSettings.TryGetValue(measurementId, out settings))
            {
                var built = Build(graph).FirstOrDefault(m => m.ID == measurementId);
                graph.MeasurementSettings[measurementId] = settings = new Measurement { ID = measurementId, IsVisible = true, Color = built == null ? null : built.Color };
            }
            return settings;
        }

        private static ClientGraphMeasurement ToClient(Graph graph, Measurement m)
        {
            var values = m.Points.Select(p => p[1]).ToList();
            return new ClientGraphMeasurement
            {
                GraphId = graph.ID, ID = m.ID, Name = m.Name, Color = m.Color, IsVisible = m.IsVisible, IsBold = m.IsBold, ShowSleeve = m.ShowSleeve, IsFavorite = m.IsFavorite,
                Min = values.Count == 0 ? 0 : values.Min(), Max = values.Count == 0 ? 0 : values.Max(), Avg = values.Count == 0 ? 0 : Math.Round(values.Average(), 3), Last = values.Count == 0 ? 0 : values.Last()
            };
        }

        /// <summary>The graph's measurements whose names contain its filter.</summary>
        private List<Measurement> Filtered(Graph graph)
        {
            return Build(graph).Where(m => string.IsNullOrEmpty(graph.FilterMeasurement) || m.Name.IndexOf(graph.FilterMeasurement, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        private ClientLegendData Legend(Graph graph, int page, SortByColumn sort)
        {
            var measurements = Filtered(graph).Select(m => ToClient(graph, m));
            switch (sort)
            {
                case SortByColumn.Min: measurements = measurements.OrderBy(m => m.Min); break;
                case SortByColumn.Avg: measurements = measurements.OrderBy(m => m.Avg); break;
                case SortByColumn.Max: measurements = measurements.OrderBy(m => m.Max); break;
                case SortByColumn.Last: measurements = measurements.OrderBy(m => m.Last); break;
                default: measurements = measurements.OrderBy(m => m.Name); break;
            }
            var all = measurements.ToList();
            var pages = Math.Max(1, (all.Count + LegendPageSize - 1) / LegendPageSize);
            page = Math.Max(0, Math.Min(page, pages - 1));
            return new ClientLegendData { GraphId = graph.ID, Filter = graph.FilterMeasurement, CurrentPage = page, TotalPages = pages, SortBy = sort, Measurements = all.Skip(page * LegendPageSize).Take(LegendPageSize).ToList() };
        }

        private ClientGraphBoxData Box(Graph graph)
        {
            var measurements = Filtered(graph);
            return new ClientGraphBoxData
            {
                GraphProperties = new ClientGraphProperties { ID = graph.ID, Title = graph.Title, DisplayType = graph.DisplayType, MergedGraphId = graph.MergedGraphId, Granularity = graph.Granularity, TimeDisplayType = graph.TimeDisplayType, ScaleType = graph.ScaleType, LineStyle = graph.LineStyle },
                Legend = Legend(graph, 0, SortByColumn.Name),
                Data = measurements.Where(m => m.IsVisible).Select(m => new ClientGraphMeasurementData { ID = m.ID, Name = m.Name, Points = Granulate(m.Points, graph.Granularity) }).ToList()
            };
        }

        /// <summary>The points averaged over windows of the granularity (in seconds).</summary>
        private static List<double[]> Granulate(List<double[]> points, int granularity)
        {
            if (granularity <= 1)
                return points;
            return points.GroupBy(p => Math.Floor(p[0] / granularity)).Select(g => new[] { g.Key * granularity, g.Average(p => p[1]) }).ToList();
        }

        #region Graphs

        public string GlobalGraphsFilter
        {
            get { return View.GraphsFilter; }
            set { View.GraphsFilter = value ?? string.Empty; }
        }

        public bool IsClientGraphsUsed
        {
            get { return View.IsClientGraphsUsed; }
            set { View.IsClientGraphsUsed = value; }
        }

        public int VisibleGraphsCount
        {
            get { return View.VisibleGraphIds.Count; }
        }

        public Graph GetSelectedGraph()
        {
            return Find(View.SelectedGraphId) ?? Find(View.VisibleGraphIds.FirstOrDefault());
        }

        public List<IGraph> GetVisibleGraphs()
        {
            return View.VisibleGraphIds.Select(Find).Where(g => g != null).Cast<IGraph>().ToList();
        }

        public bool IsInVisibleGraphs(string graphId)
        {
            return View.VisibleGraphIds.Contains(graphId);
        }

        public MergedGraph GetMergedGraph(string mergedGraphId)
        {
            return View.MergedGraphs.FirstOrDefault(m => m.Children.Count > 0 && m.Children[0].MergedGraphId == mergedGraphId);
        }

        public void RefreshGraphListData()
        {
            OnlineRuns.Find(Run.Id);
        }

        public void RefreshOnlineData()
        {
            foreach (var graph in GetVisibleGraphs().Cast<Graph>())
                Build(graph);
        }

        /// <summary>The tree of graphs (titles containing the global filter) and the visible graphs with their data.</summary>
        public ClientOnlineData GetClientData(string selectedMergedGraphId, bool ignoreDataChange)
        {
            var view = View;
            foreach (var merged in view.MergedGraphs)
                merged.IsSelected = merged.Children.Any(c => c.ID == view.SelectedGraphId);
            return new ClientOnlineData
            {
                SelectedGraphId = view.SelectedGraphId,
                ClientTreeData = new ClientTreeData
                {
                    MergedGraphs = view.MergedGraphs,
                    Categories = AllGraphs.Where(g => !g.IsDuplicatedForMergedGraph && g.Title.IndexOf(view.GraphsFilter ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                        .GroupBy(g => g.Category).Select(c => new ClientTreeCategory
                        {
                            Name = c.Key, IsCollapsed = view.CollapsedCategories.Contains(c.Key),
                            Graphs = c.Select(g => new ClientTreeGraph { ID = g.ID, Title = g.Title, IsVisible = view.VisibleGraphIds.Contains(g.ID), IsSelected = g.ID == view.SelectedGraphId }).ToList()
                        }).ToList()
                },
                VisibleGraphs = GetVisibleGraphs().Cast<Graph>().Select(Box).ToList()
            };
        }

        public void ReorderVisibleGraphs(List<string> graphIds)
        {
            var known = graphIds.Where(id => View.VisibleGraphIds.Contains(id)).Distinct().ToList();
            View.VisibleGraphIds = known.Concat(View.VisibleGraphIds.Where(id => !known.Contains(id))).ToList();
            Persist();
        }

        public void SelectGraphWithMeasurement(string graphId, string measurementId)
        {
            var graph = Find(graphId);
            if (graph == null)
                return;
            View.SelectedGraphId = graphId;
            graph.SelectedMsrID = measurementId;
        }

        /// <summary>Selects the graph; one that is not shown takes the selected graph's place.</summary>
        public void SelectGraph(string graphId)
        {
            if (Find(graphId) == null)
                return;
            if (!IsInVisibleGraphs(graphId))
            {
                var index = View.VisibleGraphIds.IndexOf(View.SelectedGraphId);
                if (index < 0)
                    View.VisibleGraphIds.Add(graphId);
                else
                    View.VisibleGraphIds[index] = graphId;
            }
            View.SelectedGraphId = graphId;
            Persist();
        }

        /// <summary>The graph takes the other's place among the shown graphs (a shown graph swaps places) and is selected.</summary>
        public void ReplaceGraph(string graphId, string graphIdToReplace)
        {
            var visible = View.VisibleGraphIds;
            var target = visible.IndexOf(graphIdToReplace);
            if (Find(graphId) == null || target < 0)
                return;
            var current = visible.IndexOf(graphId);
            if (current >= 0)
                visible[current] = graphIdToReplace;
            visible[target] = graphId;
            View.SelectedGraphId = graphId;
            Persist();
        }

        public void ReplaceGraphsPositionOnVisibleGraphs(string graphId, string otherGraphId)
        {
            var visible = View.VisibleGraphIds;
            int a = visible.IndexOf(graphId), b = visible.IndexOf(otherGraphId);
            if (a < 0 || b < 0)
                return;
            visible[a] = otherGraphId;
            visible[b] = graphId;
        }

        /// <summary>More shown graphs take the first graphs not shown; fewer drop the last ones.</summary>
        public void ChangeNumberOfGraphs(int count)
        {
            var visible = View.VisibleGraphIds;
            foreach (var graph in AllGraphs.Where(g => !visible.Contains(g.ID) && !g.IsDuplicatedForMergedGraph).ToList())
            {
                if (visible.Count >= count)
                    break;
                visible.Add(graph.ID);
            }
            while (visible.Count > Math.Max(1, count))
                visible.RemoveAt(visible.Count - 1);
            if (!visible.Contains(View.SelectedGraphId))
                View.SelectedGraphId = visible.LastOrDefault();
            Persist();
        }

        public void ToggleCategory(string categoryName)
        {
            if (!View.CollapsedCategories.Remove(categoryName))
                View.CollapsedCategories.Add(categoryName);
        }

        /// <summary>A copy of the graph: a new graph of its category, or a child of the merged graph (made when it has none).</summary>
        public Graph DuplicateGraph(string graphId, string mergedGraphId)
        {
            var graph = Find(graphId);
            if (graph == null)
                return null;
            var copy = graph.Copy(Guid.NewGuid().ToString());
            if (mergedGraphId == null)
            {
                var title = graph.Title + " (1)";
                for (var n = 2; AllGraphs.Any(g => g.Title == title); n++)
                    title = string.Format("{0} ({1})", graph.Title, n);
                copy.Title = title;
                copy.MergedGraphId = null;
            }
            else
            {
                copy.MergedGraphId = mergedGraphId;
                var merged = GetMergedGraph(mergedGraphId);
                if (merged == null)
                    View.MergedGraphs.Add(merged = new MergedGraph { Title = "Merged Graph " + (View.MergedGraphs.Count + 1) });
                merged.Children.Add(copy);
            }
            AllGraphs.Add(copy);
            return copy;
        }

        public void DeleteGraph(string graphId)
        {
            AllGraphs.RemoveAll(g => g.ID == graphId);
            View.VisibleGraphIds.Remove(graphId);
            foreach (var merged in View.MergedGraphs)
                merged.Children.RemoveAll(g => g.ID == graphId);
            View.MergedGraphs.RemoveAll(m => m.Children.Count == 0);
            if (View.SelectedGraphId == graphId)
                View.SelectedGraphId = View.VisibleGraphIds.FirstOrDefault();
        }

        /// <summary>Renames the graph (or the merged graph); a name must be new and of letters, digits, spaces and ()/_.-</summary>
        public void RenameGraph(string graphId, string newName, bool isMergedGraph)
        {
            if (string.IsNullOrWhiteSpace(newName) || !Regex.IsMatch(newName, @"^[\w \(\)/\.\-]+$"))
                throw new InvalidGraphNameException(string.Format("'{0}' is not a valid graph name.", newName));
            if (AllGraphs.Any(g => g.ID != graphId && g.Title == newName) || View.MergedGraphs.Any(m => m.Title == newName))
                throw new GraphNameAlreadyExistsException(string.Format("A graph named '{0}' exists.", newName));
            if (isMergedGraph)
            {
                var merged = GetMergedGraph(graphId);
                if (merged != null)
                    merged.Title = newName;
                return;
            }
            var graph = Find(graphId);
            if (graph != null)
                graph.Title = newName;
        }

        public ClientGraphMeasurement GetClientMeasurement(string graphId, string measurementId, bool isMergedGraph)
        {
            var graph = Find(graphId);
            var measurement = graph == null ? null : Build(graph).FirstOrDefault(m => m.ID == measurementId);
            return measurement == null ? null : ToClient(graph, measurement);
        }

        /// <summary>The graph's points in the time range "from-to" (seconds; "" or "all": the whole run), only those not sent before when isOnlyDelta.</summary>
        public ClientGraphHistoryView GetTimeRange(string graphId, string timeRange, bool isOnlyDelta, bool isMergedGraph)
        {
            var graph = Find(graphId);
            if (graph == null)
                return null;
            double from = 0, to = double.MaxValue;
            var range = (timeRange ?? string.Empty).Split('-');
            if (range.Length == 2)
            {
                double.TryParse(range[0], NumberStyles.Float, CultureInfo.InvariantCulture, out from);
                if (!double.TryParse(range[1], NumberStyles.Float, CultureInfo.InvariantCulture, out to))
                    to = double.MaxValue;
            }
            double sent;
            if (isOnlyDelta && View.LastSentTime.TryGetValue(graphId, out sent))
                from = Math.Max(from, sent + double.Epsilon);
            var measurements = Build(graph);
            var top = measurements.Select(m => new ClientGraphMeasurementData { ID = m.ID, Name = m.Name, Points = m.Points.Where(p => p[0] >= from && p[0] <= to).ToList() }).ToArray();
            var last = top.SelectMany(m => m.Points).Select(p => p[0]).DefaultIfEmpty(-1).Max();
            if (last >= 0)
                View.LastSentTime[graphId] = last;
            var bottom = measurements.Select(m => new ClientGraphMeasurementData { ID = m.ID, Name = m.Name, Points = m.Points }).ToArray();
            return new ClientGraphHistoryView(graphId, top, bottom);
        }

        public NetworkBreakdownOptions[] GetValidBreakdownOptions(NetworkGraph graph)
        {
            return graph == null ? new NetworkBreakdownOptions[0] : new[] { NetworkBreakdownOptions.FullPath };
        }

        public void ShowNetworkSegmentsAsArea(string measurementId)
        {
            SetDisplay(GraphDisplayType.DetailedArea);
        }

        public void ShowNetworkSegmentsAsPie(string measurementId)
        {
            SetDisplay(GraphDisplayType.DetailedPie);
        }

        public void ShowNetworkFullPath()
        {
            SetDisplay(GraphDisplayType.Line);
        }

        public void ShowNetworkSupPath(string measurementId)
        {
            SetDisplay(GraphDisplayType.Line);
        }

        private void SetDisplay(GraphDisplayType type)
        {
            var graph = GetSelectedGraph() as NetworkGraph;
            if (graph != null)
                graph.DisplayType = type;
        }

        public void UpdateGraphsSettings(string[] graphIds, int granularity, GraphTimeDisplayType timeDisplayType, GraphScaleType scaleType, GraphLineSyle lineStyle)
        {
            foreach (var graph in graphIds.Select(Find).Where(g => g != null))
            {
                graph.Granularity = Math.Max(1, granularity);
                graph.TimeDisplayType = timeDisplayType;
                graph.ScaleType = scaleType;
                graph.LineStyle = lineStyle;
            }
            foreach (var merged in View.MergedGraphs.Where(m => m.Children.Any(c => graphIds.Contains(c.ID))))
            {
                merged.Granularity = Math.Max(1, granularity);
                merged.TimeDisplayType = timeDisplayType;
            }
        }

        public void UpdateGraphsSettings(string[] graphIds, int granularity, GraphTimeDisplayType timeDisplayType, GraphScaleType scaleType, GraphLineSyle lineStyle, bool showDNS)
        {
            UpdateGraphsSettings(graphIds, granularity, timeDisplayType, scaleType, lineStyle);
            foreach (var graph in graphIds.Select(Find).OfType<NetworkGraph>())
                graph.ShowDNS = showDNS;
        }

        public void UpdateGraphsGranularity(int granularity)
        {
            UpdateGraphsSettings(AllGraphs.Select(g => g.ID).ToArray(), granularity, GraphTimeDisplayType.RelativeToRunStart, GraphScaleType.Linear, GraphLineSyle.Solid);
        }

        /// <summary>Refreshes the graphs' time range on the next request.</summary>
        public DataStorageHandler DataStorageHndlr
        {
            get { return new DataStorageHandler(this); }
        }

        #endregion

        #region Legend

        public ClientLegendData UpdateFilter(string graphId, bool isMergedGraph, string filter, bool? isFilterVisible, bool? isFilterHasAnomaly)
        {
            var graph = Find(graphId);
            if (graph == null)
                return null;
            graph.FilterMeasurement = filter ?? string.Empty;
            graph.IsFilterVisible = isFilterVisible ?? graph.IsFilterVisible;
            graph.IsFilterHasAnomaly = isFilterHasAnomaly ?? graph.IsFilterHasAnomaly;
            return Legend(graph, 0, SortByColumn.Name);
        }

        public void UpdateGlobalFilter(string filter, bool? isFilterVisible, bool? isFilterHasAnomaly)
        {
            GlobalGraphsFilter = filter;
        }

        public ClientLegendData LegendCommand(string graphId, bool isMergedGraph, int? currentPage, SortByColumn? sortByColumn)
        {
            var graph = Find(graphId);
            return graph == null ? null : Legend(graph, currentPage ?? 0, sortByColumn ?? SortByColumn.Name);
        }

        /// <summary>The merged graph's box with only the given children's data.</summary>
        public ClientGraphBoxData UpdateFilterMergedGraphEditorLayout(string mergedGraphId, string[] graphIdsToFilter)
        {
            var merged = GetMergedGraph(mergedGraphId);
            if (merged == null)
                return null;
            var children = merged.Children.Where(c => graphIdsToFilter.Contains(c.ID)).ToList();
            return new ClientGraphBoxData
            {
                GraphProperties = merged.GraphProperties,
                Data = children.SelectMany(c => Filtered(c).Where(m => m.IsVisible).Select(m => new ClientGraphMeasurementData { ID = m.ID, Name = c.Title + ": " + m.Name, Points = m.Points })).ToList()
            };
        }

        public List<Measurement> GetLegendData()
        {
            var graph = GetSelectedGraph();
            return graph == null ? new List<Measurement>() : Filtered(graph);
        }

        public void SelectMeasurement(string measurementId)
        {
            var graph = GetSelectedGraph();
            if (graph != null)
                graph.SelectedMsrID = measurementId;
        }

        private ClientMeasurementRequest Change(string measurementId, Action<Measurement> change)
        {
            var graph = GetSelectedGraph();
            if (graph == null)
                return null;
            foreach (var measurement in Build(graph).Where(m => measurementId == null || m.ID == measurementId).ToList())
                change(Setting(graph, measurement.ID));
            return new ClientMeasurementRequest { GraphId = graph.ID, Measurements = Build(graph).Select(m => ToClient(graph, m)).ToList() };
        }

        public ClientMeasurementRequest ShowMeasurement(string measurementId)
        {
            return Change(measurementId, m => { m.IsVisible = true; m.IsBold = false; });
        }

        public ClientMeasurementRequest HideMeasurement(string measurementId)
        {
            return Change(measurementId, m => { m.IsVisible = false; m.IsBold = false; });
        }

        public ClientMeasurementRequest ShowMeasurementSleeve(string measurementId)
        {
            return Change(measurementId, m => m.ShowSleeve = true);
        }

        public ClientMeasurementRequest HideMeasurementSleeve(string measurementId)
        {
            return Change(measurementId, m => m.ShowSleeve = false);
        }

        public ClientMeasurementRequest BoldMeasurement(string measurementId)
        {
            return Change(measurementId, m => { m.IsVisible = true; m.IsBold = true; });
        }

        public ClientMeasurementRequest ShowOnlyGivenMeasurement(string measurementId)
        {
            return Change(null, m => m.IsVisible = m.ID == measurementId);
        }

        public ClientMeasurementRequest HideAllMeasurements()
        {
            return Change(null, m => m.IsVisible = false);
        }

        public ClientMeasurementRequest SetMeasurementAsFavorite(string measurementId)
        {
            return Change(measurementId, m => m.IsFavorite = true);
        }

        public ClientMeasurementRequest RemoveMeasurementFromFavorites(string measurementId)
        {
            return Change(measurementId, m => m.IsFavorite = false);
        }

        /// <summary>Shows the favourite measurements only.</summary>
        public ClientMeasurementRequest ShowFavoriteMeasurements()
        {
            return Change(null, m => m.IsVisible = m.IsFavorite);
        }

        /// <summary>The shown measurements become the favourites.</summary>
        public ClientMeasurementRequest SetMeasurmentsAsFavorites()
        {
            return Change(null, m => m.IsFavorite = m.IsVisible);
        }

        public void ChangeMsrColor(string measurementId, Color color)
        {
            Change(measurementId, m => m.Color = ColorTranslator.ToHtml(color));
        }

        #endregion
    }

    /// <summary>The presenter's store of graph data.</summary>
    public partial class DataStorageHandler
    {
        private readonly Presenter _presenter;

        internal DataStorageHandler(Presenter presenter)
        {
            _presenter = presenter;
        }

        public DataStorageHandler DataStorage
        {
            get { return this; }
        }

        /// <summary>The next time range sent is the whole range again.</summary>
        public void ImmediateTimeRangeUpdate()
        {
            _presenter.View.LastSentTime.Clear();
        }
    }
}
