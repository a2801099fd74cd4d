// Stand-in for the server platform's helpers that the dashboard service calls: date ranges of grid filters, sorting and paging of grid rows, list and label texts, and the run-dashboard launch (which finds no controller's offline data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Platform.Common
{
    public enum FilterOperator
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }

    /// <summary>The days from Start to End, both included (either end open when null).</summary>
    public partial class DateRange
    {
        public DateRange()
        {
        }

        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }

        public bool Contains(DateTime time)
        {
            return (!Start.HasValue || time >= Start.Value) && (!End.HasValue || time <= End.Value);
        }

        /// <summary>The range of "[operator]date" (operators &gt;=, &gt;, &lt;=, &lt;, =, &lt;&gt;), e.g. "&gt;12/01/2026".</summary>
        public static DateRange ToDateRange(string range)
        {
            var match = Regex.Match(range ?? "", @"^\s*(>=|<=|<>|>|<|=)?\s*(.*)$");
            var op = match.Groups[1].Value;
            var filterOperator = op == ">=" ? FilterOperator.GreaterOrEqual : op == ">" ? FilterOperator.Greater : op == "<=" ? FilterOperator.LessOrEqual
                : op == "<" ? FilterOperator.Less : op == "<>" ? FilterOperator.NotEqual : FilterOperator.Equal;
            return ToDateRange(match.Groups[2].Value, filterOperator);
        }

        /// <summary>The days that stand in that relation to the date (NotEqual: all days).</summary>
        public static DateRange ToDateRange(string date, FilterOperator filterOperator)
        {
            var day = DateTime.Parse(date, CultureInfo.CurrentCulture).Date;
            switch (filterOperator)
            {
                case FilterOperator.Greater: return new DateRange { Start = day.AddDays(1) };
                case FilterOperator.GreaterOrEqual: return new DateRange { Start = day };
                case FilterOperator.Less: return new DateRange { End = day.AddTicks(-1) };
                case FilterOperator.LessOrEqual: return new DateRange { End = day.AddDays(1).AddTicks(-1) };
                case FilterOperator.NotEqual: return new DateRange();
                default: return new DateRange(day, day.AddDays(1).AddTicks(-1));
            }
        }

        /// <summary>The days of the named range as seen at the time.</summary>
        public static DateRange ToDateRange(DateRangeType type, DateTime now)
        {
            var today = now.Date;
            var endOfToday = today.AddDays(1).AddTicks(-1);
            switch (type)
            {
                case DateRangeType.LastDay: return new DateRange(today.AddDays(-1), endOfToday);
                case DateRangeType.LastWeek: return new DateRange(today.AddDays(-7), endOfToday);
                case DateRangeType.LastMonth: return new DateRange(today.AddMonths(-1), endOfToday);
                case DateRangeType.LastTwoMonths: return new DateRange(today.AddMonths(-2), endOfToday);
                case DateRangeType.Today: return new DateRange(today, endOfToday);
                case DateRangeType.Tomorrow: return new DateRange(today.AddDays(1), endOfToday.AddDays(1));
                case DateRangeType.NextWeek: return new DateRange(today, endOfToday.AddDays(7));
                case DateRangeType.NextMonth: return new DateRange(today, endOfToday.AddMonths(1));
                case DateRangeType.Next28Days: return new DateRange(today, endOfToday.AddDays(28));
                default: return new DateRange();
            }
        }

        /// <summary>A range name in any case becomes the DateRangeType's name; any other value stays as it is.</summary>
        public static string GetKnownDateRangeFilterValue(string value)
        {
            var name = Enum.GetNames(typeof(DateRangeType)).FirstOrDefault(n => string.Equals(n, (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            return name ?? value ?? "";
        }
    }

    /// <summary>The labels of the run, timeslot and monitor lists.</summary>
    public static partial class Strings
    {
        public const string Blocked = "Blocked";
        public const string Failed = "Failed";
        public const string NA = "N/A";
        public const string NoRun = "No Run";
        public const string NotCompleted = "Not Completed";
        public const string Passed = "Passed";
        public const string Closed = "Closed";
        public const string Open = "Open";
        public const string Future = "Future";
        public const string TIMESLOT_TYPE_LOADTEST = "Load Test";
        public const string TIMESLOT_TYPE_MAINTENANCE = "Maintenance";
        public const string TIMESLOT_TYPE_DATA_PROCESSING = "Data Processing";
        public const string TIMESLOT_TYPE_BVS = "Business Verification";
        public const string RunningVusers = "Running Vusers";
        public const string Diagnostics = "Diagnostics";
        public const string Monitoring = "Monitoring";
    }
}

namespace IXVEVO.PC.Web.Presentation.Utils
{
    /// <summary>Paging of grid rows.</summary>
    public static partial class SortExpression
    {
        /// <summary>The rows of the page from start (as many as there are, up to count; all when count is 0 or less).</summary>
        public static List<T> GetRange<T>(IEnumerable<T> rows, int start, int count)
        {
            var skipped = rows.Skip(Math.Max(0, start));
            return (count > 0 ? skipped.Take(count) : skipped).ToList();
        }
    }

    public static partial class GridExtensions
    {
        /// <summary>The rows sorted by "Column [ASC|DESC], ..." (the public property of that name); unsorted when the text is empty.</summary>
        public static List<T> Sort<T>(this IEnumerable<T> rows, string sortExpressions)
        {
            var list = rows.ToList();
            IOrderedEnumerable<T> sorted = null;
            foreach (var expression in (sortExpressions ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = expression.Trim().Split(' ');
                var descending = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                Func<T, object> key = row =>
                {
                    var property = row == null ? null : row.GetType().GetProperty(parts[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    return property == null ? null : property.GetValue(row, null);
                };
                sorted = sorted == null ? (descending ? list.OrderByDescending(key, Comparer<object>.Default) : list.OrderBy(key, Comparer<object>.Default))
                    : (descending ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
            }
            return sorted == null ? list : sorted.ToList();
        }

        /// <summary>The count items from index, as List.GetRange gives them (it throws when the list has fewer).</summary>
        public static List<T> GetRange<T>(this IList<T> list, int index, int count)
        {
            return new List<T>(list).GetRange(index, count);
        }

        /// <summary>The parts of the text between the separators.</summary>
        public static string[] Split(this string text, string[] separators)
        {
            return text.Split(separators, StringSplitOptions.None);
        }
    }
}

namespace IXVEVO.PC.BL.Reservations
{
    public enum ReservationTypeEnum
    {
        LoadTest,
        Maintenance,
        DataProcessing,
        BVS
    }
}

namespace IXVEVO.PC.QC.Common
{
    public static partial class QCListNames
    {
        public static partial class ListNames
        {
            /// <summary>The texts of the project's value lists, keyed "list name_value".</summary>
            public static readonly ResourceManager ResourceManager = new ListResourceManager();

            private class ListResourceManager : ResourceManager
            {
                protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
                {
                    var entries = new Hashtable();
                    foreach (var state in Enum.GetNames(typeof(BL.Hosts.HostRunTimeState)))
                        entries["HostRunTimeState_" + state] = state;
                    lock (StandInData.Sync)
                    {
                        foreach (var purpose in HostData.Data.Hosts.SelectMany(h => h.Purposes).Distinct())
                            entries["HostPurpose_" + purpose] = purpose;
                        foreach (var location in DialogsData.Data.Locations)
                            entries["HostLocation_" + location.Id] = location.Name;
                    }
                    return new ResourceSet(new DictionaryReader(entries));
                }

                private class DictionaryReader : IResourceReader
                {
                    private readonly Hashtable _entries;

                    public DictionaryReader(Hashtable entries)
                    {
                        _entries = entries;
                    }

                    public IDictionaryEnumerator GetEnumerator()
                    {
                        return _entries.GetEnumerator();
                    }

                    IEnumerator IEnumerable.GetEnumerator()
                    {
                        return GetEnumerator();
                    }

                    public void Close()
                    {
                    }

                    public void Dispose()
                    {
                    }
                }
            }
        }
    }
}

namespace Mercury.PC.Web.UI
{
    public static partial class FormatHelper
    {
        /// <summary>The words of a camel-case name: "CollateResults" gives "Collate Results".</summary>
        public static string CamelCaseSplit(string text)
        {
            return Regex.Replace(text ?? "", "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}

namespace IXVEVO.PC.LTEM
{
    /// <summary>Where the data of finished runs lies: on the controller that ran them, which the stand-in does not reach.</summary>
    public partial class ExecutionManager
    {
        /// <summary>True when the controller keeps the run's offline data (its run id there in pcRunId); the stand-in's controllers keep none.</summary>
        public bool IsOfflineDataExist(int qcRunId, string controllerName, ref int pcRunId)
        {
            return false;
        }
    }

    public static partial class RunStateHelper
    {
        public static bool IsRunInFinishedState(string state)
        {
            return RunData.FinishedStates.Contains(state);
        }
    }

    public partial class RunCacheManager
    {
        /// <summary>The context of a run that is still going, or null (a finished or unknown run has none).</summary>
        public LT.Model.Execution.RunContext GetRunContextByQCRunId(int qcRunId)
        {
            var run = RunData.Find(qcRunId);
            return run == null || RunStateHelper.IsRunInFinishedState(run.State) ? null : new LT.Model.Execution.RunContext { Id = run.Id, QcRunId = run.Id };
        }
    }
}

namespace IXVEVO.PC.LT.Model.Execution
{
    public partial class RunContext
    {
        /// <summary>The run's id on its controller.</summary>
        public int Id { get; set; }
    }
}

namespace IXVEVO.PC.Online.PresentationModel
{
    public static partial class PresenterManager
    {
        /// <summary>The online view of the run; offline once the run is over.</summary>
        public static Presenter.Presenter CreateMainPresenter(int loadTestId, int pcRunId, int qcRunId, string controller, string project)
        {
            var run = RunData.Find(pcRunId);
            if (run == null)
                throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Run {0} was not found.", pcRunId));
            return new Presenter.Presenter(run);
        }

        /// <summary>The stand-in keeps no run views in the session: each request makes its own.</summary>
        public static void FreeInactiveMainPresentersFromSession()
        {
        }
    }
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
    public partial class Presenter
    {
        public bool IsOffline
        {
            get { return LTEM.RunStateHelper.IsRunInFinishedState(Run.State); }
        }
    }
}
