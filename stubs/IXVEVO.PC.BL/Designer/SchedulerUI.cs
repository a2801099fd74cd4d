// Stand-in for the server's scheduler library (SchedulerUI): a test's schedule kept as lists of actions (start the group, initialize, start Vusers, run, stop Vusers) for the whole test or for each group, the rules an edit of it must keep, and the adaptor that shows a schedule in a page's grid and graph and applies the page's choices to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dundas.Charting.WebControl;
using SchedulerUI.Adaptors.GraphAdaptor;
using SchedulerUI.Events;
using SchedulerUI.SchedulerDataModel;

namespace SchedulerUI.SchedulerDataModel
{
    /// <summary>Whose schedule is edited: the whole test's, each group's, or none (a goal drives the test).</summary>
    public enum ManualSchedulerType
    {
        Global,
        Group,
        Goals,
        ScenarioSchedulerByLoadTest = Global,
        ScenarioSchedulerByGroup = Group,
        PerGroup = Group,
        Edit = Group,
        Duration = Group,
        GroupsScheduler = Group,
        /// <summary>A schedule kept as it was run (the run-time dialog never sets it).</summary>
        SAVePERMANENTLY
    }

    /// <summary>Simple: all the group's Vusers start, run and stop together; real-world: any number of start, run and stop steps.</summary>
    public enum SchedulerMode
    {
        SimpleScheduler,
        RealScenario,
        Goals
    }

    public enum DurationMode
    {
        DurationSeconds,
        RunUntilComplete,
        RunIndefinitely,
        ByIterationCount,
        UnlimitedRun = RunIndefinitely,
        Indefinitely = RunUntilComplete,
        FixedDuration = DurationSeconds,
        DurationAction = DurationSeconds
    }

    public enum StartModeType
    {
        Normal,
        DelayStart
    }

    /// <summary>What an edit of a schedule came to.</summary>
    public enum ActionOperationStatus
    {
        Valid,
        Success = Valid,
        NoChange,
        ActionNotFound,
        FixedAction,
        CannotSplit,
        NoVusersToStop,
        TooManyVusersToStop,
        ActionsAfterRunUntilComplete
    }

    /// <summary>When the schedule starts once the test runs.</summary>
    public partial class StartMode
    {
        public StartModeType Type { get; set; }
        /// <summary>The delay in seconds.</summary>
        public int DelayInterval { get; set; }
    }

    public partial class RunMode
    {
        public SchedulerMode SchedulerMode { get; set; }
        public DurationMode DurationMode { get; set; }
    }

    /// <summary>A group as the schedule knows it: its name and Vusers.</summary>
    public partial class Group
    {
        public string GroupName { get; set; }
        public int VusersQuantity { get; set; }
    }

    public partial class GroupData : Group
    {
    }

    public partial class SynchronizeVusersNumberEventArgs : EventArgs
    {
        public SynchronizeVusersNumberEventArgs(Group group, int vusersAmount)
        {
            Group = group;
            VusersAmount = vusersAmount;
        }

        /// <summary>The group whose schedule changed its Vusers; null for the whole test's schedule.</summary>
        public Group Group { get; private set; }
        public int VusersAmount { get; private set; }
    }

    public partial class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(LTSchedulerData data)
        {
            Data = data;
        }

        public LTSchedulerData Data { get; private set; }
    }

    /// <summary>The test's groups as the schedule knows them, and the one whose schedule is shown.</summary>
    public partial class GroupsCollection : IEnumerable<Group>
    {
        private readonly List<Group> _groups = new List<Group>();
        private Group _activeGroup;

        public int Count
        {
            get { return _groups.Count; }
        }

        public Group this[string groupName]
        {
            get { return _groups.FirstOrDefault(g => g.GroupName == groupName); }
        }

        /// <summary>The group whose schedule is shown; the first group when none was chosen.</summary>
        public Group ActiveGroup
        {
            get { return _activeGroup != null && _groups.Contains(_activeGroup) ? _activeGroup : _groups.FirstOrDefault(); }
            set { _activeGroup = value; }
        }

        public void ChangeGroupVusersQuantity(string groupName, int vusersAmount)
        {
            var group = this[groupName];
            if (group != null)
                group.VusersQuantity = vusersAmount;
        }

        internal void Add(Group group)
        {
            _groups.Add(group);
        }

        internal void Remove(Group group)
        {
            _groups.Remove(group);
        }

        public IEnumerator<Group> GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The settings of all the test's schedules.</summary>
    public partial class SchedulersData
    {
        internal SchedulersData(LTSchedulerData owner)
        {
            _owner = owner;
            SchedulersStartMode = new StartMode();
            ActiveManualScheduler = new ManualScheduler(owner);
        }

        public StartMode SchedulersStartMode { get; private set; }
        public ManualScheduler ActiveManualScheduler { get; private set; }
    }

    /// <summary>The schedules: the whole test's one and one for each group.</summary>
    public partial class ManualScheduler
    {
        internal const string GlobalSchedulerName = "Global Schedule";
        private readonly LTSchedulerData _owner;

        internal ManualScheduler(LTSchedulerData owner)
        {
            _owner = owner;
            GlobalScheduler = new BaseScheduler(owner, GlobalSchedulerName);
            GroupsScheduler = new GroupsScheduler(owner);
        }

        public BaseScheduler GlobalScheduler { get; private set; }
        public GroupsScheduler GroupsScheduler { get; private set; }

        /// <summary>The schedules in force: the whole test's, or the groups' ones.</summary>
        public List<BaseScheduler> GetBaseSchedulers()
        {
            return _owner.ActiveManualSchedulerType == ManualSchedulerType.Group
                ? GroupsScheduler.Cast<BaseScheduler>().ToList()
                : new List<BaseScheduler> { GlobalScheduler };
        }
    }

    /// <summary>The group schedules, in the groups' order.</summary>
    public partial class GroupsScheduler : IEnumerable<GroupScheduler>
    {
        private readonly LTSchedulerData _owner;
        private readonly List<GroupScheduler> _schedulers = new List<GroupScheduler>();

        internal GroupsScheduler(LTSchedulerData owner)
        {
            _owner = owner;
        }

        /// <summary>All groups are initialized before any of them starts.</summary>
        public bool IsInitAllBeforeStart { get; set; }

        public int NumberOfGroupSchedulers
        {
            get { return _schedulers.Count; }
        }

        public GroupScheduler this[Group group]
        {
            get { return _schedulers.FirstOrDefault(s => s.GroupData == group); }
        }

        /// <summary>The groups that the group may start after: those that do not (directly or through others) start after it, and that end.</summary>
        public GroupsScheduler GetValidPreviousGroups(GroupScheduler groupScheduler)
        {
            var valid = new GroupsScheduler(_owner);
            foreach (var candidate in _schedulers)
                if (candidate != groupScheduler && !candidate.StartsAfter(groupScheduler) && candidate.Ends)
                    valid._schedulers.Add(candidate);
            return valid;
        }

        /// <summary>The target group's schedule becomes a copy of the source's (its own start kept).</summary>
        public void CopyGroupScheduler(GroupScheduler target, GroupScheduler source)
        {
            if (target == null || source == null || target == source)
                return;
            var start = target.Actions.FirstOrDefault(a => a.ActionData is ActionTypes.StartUpType);
            target.Actions.Clear();
            foreach (var action in source.Actions)
                target.Actions.Add(action.ActionData is ActionTypes.StartUpType && start != null ? start : new SchedulerAction(action.ActionData.Copy()));
            target.SchedulerRunMode.DurationMode = source.SchedulerRunMode.DurationMode;
            target.InitializationData.DelayAfterInitialization = source.InitializationData.DelayAfterInitialization;
            target.SelectedAction = target.Actions.FirstOrDefault();
            target.SynchronizeVusersAmount();
            _owner.RaiseSchedulerDataChanged(this, new DataChangedEventArgs(_owner));
        }

        internal void Add(GroupScheduler scheduler)
        {
            _schedulers.Add(scheduler);
        }

        internal void Remove(GroupScheduler scheduler)
        {
            _schedulers.Remove(scheduler);
            foreach (var other in _schedulers)
                foreach (var action in other.Actions.Where(a => a.ActionData is ActionTypes.StartUpAfterGroup).ToList())
                    if (((ActionTypes.StartUpAfterGroup)action.ActionData).PreviousGroup == scheduler.GroupData)
                        action.ActionData = new ActionTypes.StartUpAtScenarioBegining();
        }

        public IEnumerator<GroupScheduler> GetEnumerator()
        {
            return _schedulers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class InitializationData
    {
        private readonly BaseScheduler _scheduler;

        internal InitializationData(BaseScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        /// <summary>Seconds to wait once the Vusers are initialized.</summary>
        public int DelayAfterInitialization { get; set; }

        /// <summary>How the Vusers are initialized.</summary>
        public SchedulerAction InitAction
        {
            get { return _scheduler.Actions.FirstOrDefault(a => a.ActionData is ActionTypes.InitType) ?? new SchedulerAction(new ActionTypes.InitAll()); }
        }
    }

}

namespace SchedulerUI
{
    using SchedulerUI.SchedulerDataModel;

    /// <summary>What the page has chosen in the schedule.</summary>
    public partial class SelectionState
    {
        private readonly LTSchedulerData _data;

        internal SelectionState(LTSchedulerData data)
        {
            _data = data;
        }

        public ManualScheduler SelectedManualScheduler
        {
            get { return _data.ActiveManualScheduler; }
        }

        /// <summary>The group schedules when the groups have their own, else the test's schedule.</summary>
        public object SelectedScheduler
        {
            get { return _data.ActiveManualSchedulerType == ManualSchedulerType.Group ? (object)_data.ActiveManualScheduler.GroupsScheduler : _data.ActiveManualScheduler.GlobalScheduler; }
        }

        public BaseScheduler SelectedBaseScheduler
        {
            get { return _data.ActiveBaseScheduler; }
        }

        public SchedulerAction SelectedAction
        {
            get { return _data.ActiveAction; }
        }
    }

}

namespace SchedulerUI.SchedulerDataModel
{
    /// <summary>The schedules of a test.</summary>
    public partial class LTSchedulerData
    {
        private ManualSchedulerType _type;
        private SchedulerMode _mode;

        public LTSchedulerData()
        {
            Groups = new GroupsCollection();
            SchedulersData = new SchedulersData(this);
            SetSchedulerMode(SchedulerMode.SimpleScheduler);
        }

        public event EventHandler<SynchronizeVusersNumberEventArgs> SynchronizeVusersNumber;
        public event EventHandler<DataChangedEventArgs> SchedulerDataChanged;

        public GroupsCollection Groups { get; private set; }
        public SchedulersData SchedulersData { get; private set; }
        public bool EnableScheduleByGroup { get; set; }
        /// <summary>False once the schedule was edited.</summary>
        public bool IsDefault { get; private set; }

        public ManualScheduler ActiveManualScheduler
        {
            get { return SchedulersData.ActiveManualScheduler; }
        }

        public ManualScheduler CurrentScheduler
        {
            get { return SchedulersData.ActiveManualScheduler; }
        }

        public ManualSchedulerType ActiveManualSchedulerType
        {
            get { return _type; }
        }

        public SchedulerMode SchedulerMode
        {
            get { return _mode; }
        }

        /// <summary>The schedule shown: the test's, the active group's, or none for a goal.</summary>
        public BaseScheduler ActiveBaseScheduler
        {
            get
            {
                switch (_type)
                {
                    case ManualSchedulerType.Global:
                        return ActiveManualScheduler.GlobalScheduler;
                    case ManualSchedulerType.Group:
                        return Groups.ActiveGroup == null ? null : ActiveManualScheduler.GroupsScheduler[Groups.ActiveGroup];
                    default:
                        return null;
                }
            }
        }

        public SchedulerAction ActiveAction
        {
            get { return ActiveBaseScheduler == null ? null : ActiveBaseScheduler.SelectedAction; }
        }

        public SelectionState Selection
        {
            get { return new SelectionState(this); }
        }

        public void GroupVusersQuantityChanged(string groupName, int vusersAmount)
        {
            Groups.ChangeGroupVusersQuantity(groupName, vusersAmount);
        }

        /// <summary>The test's, the groups' or no schedule is edited from now on.</summary>
        public void SetManualSchedulerType(ManualSchedulerType type)
        {
            if (_type == type)
                return;
            _type = type;
            RaiseSchedulerDataChanged(this, new DataChangedEventArgs(this));
        }

        /// <summary>Every schedule starts over with the default steps of the mode.</summary>
        public void SetSchedulerMode(SchedulerMode mode)
        {
            _mode = mode == SchedulerMode.Goals ? SchedulerMode.SimpleScheduler : mode;
            ActiveManualScheduler.GlobalScheduler.Reset(_mode);
            foreach (var scheduler in ActiveManualScheduler.GroupsScheduler)
                scheduler.Reset(_mode);
            IsDefault = true;
            RaiseSchedulerDataChanged(this, new DataChangedEventArgs(this));
            IsDefault = true;
        }

        /// <summary>The schedule's groups become the given ones (name, Vusers): new groups get a default schedule, gone ones lose theirs.</summary>
        public void SynchronizeGroups(IList<KeyValuePair<string, int>> groups)
        {
            foreach (var gone in Groups.Where(g => groups.All(n => n.Key != g.GroupName)).ToList())
            {
                Groups.Remove(gone);
                ActiveManualScheduler.GroupsScheduler.Remove(ActiveManualScheduler.GroupsScheduler[gone]);
            }
            foreach (var group in groups)
            {
                if (Groups[group.Key] != null)
                    continue;
                var data = new GroupData { GroupName = group.Key, VusersQuantity = group.Value };
                Groups.Add(data);
                var scheduler = new GroupScheduler(this, data);
                scheduler.Reset(_mode);
                ActiveManualScheduler.GroupsScheduler.Add(scheduler);
            }
        }

        public void RaiseSchedulerDataChanged(object sender, DataChangedEventArgs e)
        {
            IsDefault = false;
            var handler = SchedulerDataChanged;
            if (handler != null)
                handler(sender, e);
        }

        internal void RaiseSynchronizeVusersNumber(Group group, int amount)
        {
            var handler = SynchronizeVusersNumber;
            if (handler != null)
                handler(this, new SynchronizeVusersNumberEventArgs(group, amount));
        }

        /// <summary>Drops the handlers the request's page attached.</summary>
        public void DetachEvents()
        {
            SynchronizeVusersNumber = null;
            SchedulerDataChanged = null;
        }
    }

    /// <summary>One step of a schedule.</summary>
    public partial class SchedulerAction
    {
        public SchedulerAction()
        {
            ActionVector = new List<DataPoint>();
        }

        public SchedulerAction(ActionTypes.ActionType actionData)
            : this()
        {
            ActionData = actionData;
        }

        public ActionTypes.ActionType ActionData { get; set; }

        public ActionTypes.ActionType.TypeEnum Type
        {
            get { return ActionData.Type; }
        }

        /// <summary>The action as the schedule keeps it.</summary>
        public ActionTypes.ActionType CheckedAction
        {
            get { return ActionData; }
        }

        /// <summary>The graph's points of the step (time as an OLE date from DateTimeConverter.InitDateTime, Vusers running).</summary>
        public List<DataPoint> ActionVector { get; internal set; }
    }

    /// <summary>Checks what may follow an action.</summary>
    public partial class SchedulerValidator
    {
        private readonly BaseScheduler _scheduler;

        internal SchedulerValidator(BaseScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        /// <summary>How many Vusers a step after the action may start, and how many it may stop (those running then).</summary>
        public void GetFollowingActionValidRampData(SchedulerAction action, out int startVusers, out int stopVusers)
        {
            var index = action == null ? _scheduler.Actions.Count - 1 : _scheduler.Actions.IndexOf(action);
            stopVusers = _scheduler.RunningAfter(index);
            startVusers = _scheduler.IsClassicMode ? Math.Max(0, _scheduler.TargetVusers - stopVusers) : int.MaxValue;
        }
    }

    /// <summary>A schedule: the whole test's (named "Global Schedule") or a group's.</summary>
    public partial class BaseScheduler : IEnumerable<SchedulerAction>
    {
        private readonly LTSchedulerData _owner;

        internal BaseScheduler(LTSchedulerData owner, string name)
        {
            _owner = owner;
            BaseSchedulerName = name;
            Actions = new List<SchedulerAction>();
            SchedulerRunMode = new RunMode();
            InitializationData = new InitializationData(this);
        }

        public string BaseSchedulerName { get; protected set; }
        public SchedulerAction SelectedAction { get; set; }
        public RunMode SchedulerRunMode { get; private set; }
        public InitializationData InitializationData { get; private set; }
        internal List<SchedulerAction> Actions { get; private set; }

        internal LTSchedulerData Owner
        {
            get { return _owner; }
        }

        public bool IsClassicMode
        {
            get { return SchedulerRunMode.SchedulerMode == SchedulerMode.SimpleScheduler; }
        }

        /// <summary>The Vusers the schedule runs in simple mode: the group's, or all the test's.</summary>
        internal virtual int TargetVusers
        {
            get { return _owner.Groups.Sum(g => g.VusersQuantity); }
        }

        /// <summary>The Vusers the schedule runs: in simple mode its group's (or the test's), else the ones its steps start.</summary>
        public int GetVusersAmount()
        {
            if (IsClassicMode)
                return TargetVusers;
            return Actions.Select(a => a.ActionData).OfType<ActionTypes.IStartsVusers>().Sum(a => a.TotalVusersCount);
        }

        /// <summary>In real-world mode the group (or test) gets the Vusers its schedule starts.</summary>
        public void SynchronizeVusersAmount()
        {
            if (!IsClassicMode)
                _owner.RaiseSynchronizeVusersNumber(this is GroupScheduler ? ((GroupScheduler)this).GroupData : null, GetVusersAmount());
        }

        public SchedulerAction GetLastAction()
        {
            return Actions.LastOrDefault();
        }

        public SchedulerValidator GetValidator()
        {
            return new SchedulerValidator(this);
        }

        /// <summary>Steps that belong to every schedule (the group's start, the initialization) cannot be moved, split or deleted.</summary>
        public bool IsFixedAction(SchedulerAction action)
        {
            return action == null || action.ActionData is ActionTypes.StartUpType || action.ActionData is ActionTypes.InitType;
        }

        /// <summary>"Run until complete" may end the schedule: always in simple mode, else only as its last step.</summary>
        public bool CanReplaceSelectedActionByRunUntilComplete()
        {
            return SelectedAction != null && (IsClassicMode || SelectedAction == GetLastAction());
        }

        /// <summary>Vusers are started and then stopped with no time to run in between.</summary>
        public bool HasRampUpAndImmediatelyRampDown()
        {
            for (var i = 1; i < Actions.Count; i++)
            {
                var start = Actions[i - 1].ActionData;
                var stop = Actions[i].ActionData;
                if ((start is ActionTypes.IStartsVusers || start is ActionTypes.RunAll || start is ActionTypes.RampUpAll)
                    && (stop is ActionTypes.IStopsVusers || stop is ActionTypes.StopAll || stop is ActionTypes.RampDownAll))
                    return true;
            }
            return false;
        }

        public ActionOperationStatus ReplaceAction(SchedulerAction oldAction, SchedulerAction newAction)
        {
            var index = Actions.IndexOf(oldAction);
            if (index < 0 || newAction == null || newAction.ActionData == null)
                return ActionOperationStatus.ActionNotFound;
            var status = Check(index, newAction.ActionData, true);
            if (status != ActionOperationStatus.Valid)
                return status;
            Actions[index] = newAction;
            if (SelectedAction == oldAction)
                SelectedAction = newAction;
            Changed();
            return ActionOperationStatus.Valid;
        }

        /// <summary>Adds the action after the given one (at the end when none is given).</summary>
        public ActionOperationStatus InsertAction(SchedulerAction newAction, SchedulerAction afterAction)
        {
            if (newAction == null || newAction.ActionData == null)
                return ActionOperationStatus.ActionNotFound;
            var index = afterAction == null ? Actions.Count : Actions.IndexOf(afterAction) + 1;
            if (index <= 0)
                return ActionOperationStatus.ActionNotFound;
            if (Actions.Take(index).Any(a => a.ActionData is ActionTypes.RunUntilComplete || a.ActionData is ActionTypes.RunIndefinitely))
                return ActionOperationStatus.ActionsAfterRunUntilComplete;
            var stopsAll = newAction.ActionData as ActionTypes.Stop;
            if (stopsAll != null && stopsAll.TotalVusersCount < 0)
                stopsAll.TotalVusersCount = RunningAfter(index - 1);
            var status = Check(index, newAction.ActionData, false);
            if (status != ActionOperationStatus.Valid)
                return status;
            Actions.Insert(index, newAction);
            SelectedAction = newAction;
            Changed();
            return ActionOperationStatus.Valid;
        }

        public ActionOperationStatus DeleteAction(SchedulerAction action)
        {
            var index = Actions.IndexOf(action);
            if (index < 0)
                return ActionOperationStatus.ActionNotFound;
            if (IsFixedAction(action))
                return ActionOperationStatus.FixedAction;
            Actions.RemoveAt(index);
            if (Stopped(Actions) < 0)
            {
                Actions.Insert(index, action);
                return ActionOperationStatus.TooManyVusersToStop;
            }
            SelectedAction = Actions[Math.Max(0, index - 1)];
            Changed();
            return ActionOperationStatus.Valid;
        }

        /// <summary>Splits a step in two halves: a run time, or the Vusers a step starts or stops.</summary>
        public ActionOperationStatus SplitAction(SchedulerAction action)
        {
            var index = Actions.IndexOf(action);
            if (index < 0)
                return ActionOperationStatus.ActionNotFound;
            if (IsFixedAction(action))
                return ActionOperationStatus.FixedAction;
            var halves = action.ActionData.Split();
            if (halves == null)
                return ActionOperationStatus.CannotSplit;
            Actions[index] = new SchedulerAction(halves[0]);
            Actions.Insert(index + 1, new SchedulerAction(halves[1]));
            SelectedAction = Actions[index];
            Changed();
            return ActionOperationStatus.Valid;
        }

        public static string ParseActionOperationStatus(ActionOperationStatus status)
        {
            switch (status)
            {
                case ActionOperationStatus.Valid:
                case ActionOperationStatus.NoChange:
                    return string.Empty;
                case ActionOperationStatus.FixedAction:
                    return "This step belongs to every schedule: it cannot be deleted or split.";
                case ActionOperationStatus.CannotSplit:
                    return "This step cannot be split.";
                case ActionOperationStatus.NoVusersToStop:
                    return "No Vusers are running at this point of the schedule.";
                case ActionOperationStatus.TooManyVusersToStop:
                    return "The schedule would stop more Vusers than are running.";
                case ActionOperationStatus.ActionsAfterRunUntilComplete:
                    return "Nothing can follow a step that runs until completion or indefinitely.";
                default:
                    return "The step was not found in the schedule.";
            }
        }

        /// <summary>The Vusers running once the action at the index is done (none before the first).</summary>
        internal int RunningAfter(int index)
        {
            return Math.Max(0, Running(Actions.Take(index + 1)));
        }

        /// <summary>The schedule in the mode's default steps.</summary>
        internal virtual void Reset(SchedulerMode mode)
        {
            SchedulerRunMode.SchedulerMode = mode;
            SchedulerRunMode.DurationMode = DurationMode.DurationSeconds;
            InitializationData.DelayAfterInitialization = 0;
            Actions.Clear();
            Actions.Add(new SchedulerAction(new ActionTypes.InitAll()));
            if (mode == SchedulerMode.SimpleScheduler)
            {
                Actions.Add(new SchedulerAction(new ActionTypes.RampUpAll()));
                Actions.Add(new SchedulerAction(new ActionTypes.Duration(300)));
                Actions.Add(new SchedulerAction(new ActionTypes.RampDownAll()));
            }
            else
            {
                Actions.Add(new SchedulerAction(new ActionTypes.RampUp(2, 15, Math.Max(1, TargetVusers))));
                Actions.Add(new SchedulerAction(new ActionTypes.Duration(300)));
                Actions.Add(new SchedulerAction(new ActionTypes.StopAll()));
            }
            SelectedAction = Actions[0];
        }

        /// <summary>A step at the index (a new one, or one replacing the step there) keeps the schedule valid.</summary>
        private ActionOperationStatus Check(int index, ActionTypes.ActionType data, bool replace)
        {
            if (replace && IsFixedAction(Actions[index]) != (data is ActionTypes.StartUpType || data is ActionTypes.InitType))
                return ActionOperationStatus.FixedAction;
            var steps = Actions.Select(a => a.ActionData).ToList();
            if (replace)
                steps[index] = data;
            else
                steps.Insert(index, data);
            var running = Running(steps.Take(index));
            if (data is ActionTypes.IStopsVusers && running <= 0)
                return ActionOperationStatus.NoVusersToStop;
            return Stopped(steps.Select(s => new SchedulerAction(s))) < 0 ? ActionOperationStatus.TooManyVusersToStop : ActionOperationStatus.Valid;
        }

        /// <summary>The Vusers left running after the steps; negative when a step stops more than run.</summary>
        private int Stopped(IEnumerable<SchedulerAction> actions)
        {
            var running = 0;
            foreach (var data in actions.Select(a => a.ActionData))
            {
                running = Next(running, data);
                if (running < 0)
                    return running;
            }
            return running;
        }

        private int Running(IEnumerable<SchedulerAction> actions)
        {
            return Running(actions.Select(a => a.ActionData));
        }

        private int Running(IEnumerable<ActionTypes.ActionType> steps)
        {
            var running = 0;
            foreach (var data in steps)
                running = Math.Max(0, Next(running, data));
            return running;
        }

        private int Next(int running, ActionTypes.ActionType data)
        {
            if (data is ActionTypes.RunAll || data is ActionTypes.RampUpAll)
                return Math.Max(running, TargetVusers);
            if (data is ActionTypes.StopAll || data is ActionTypes.RampDownAll)
                return 0;
            var starts = data as ActionTypes.IStartsVusers;
            if (starts != null)
                return running + starts.TotalVusersCount;
            var stops = data as ActionTypes.IStopsVusers;
            if (stops != null)
                return running - stops.TotalVusersCount;
            return running;
        }

        /// <summary>When the schedule's steps start, in seconds from the test's start.</summary>
        internal virtual int StartSeconds
        {
            get { return 0; }
        }

        /// <summary>When the schedule ends, in seconds from the test's start.</summary>
        internal int EndSeconds
        {
            get
            {
                Vectors();
                var last = Actions.SelectMany(a => a.ActionVector).LastOrDefault();
                return last == null ? StartSeconds : (int)Math.Round((DateTime.FromOADate(last.XValue) - DateTimeConverter.InitDateTime).TotalSeconds);
            }
        }

        /// <summary>Each step's graph points, from the Vusers running and the time when it starts.</summary>
        internal DataPoint Vectors()
        {
            var seconds = StartSeconds;
            var running = 0;
            Func<int, int, DataPoint> point = (s, v) => new DataPoint(DateTimeConverter.InitDateTime.AddSeconds(s).ToOADate(), v);
            var origin = point(seconds, 0);
            foreach (var action in Actions)
            {
                var vector = new List<DataPoint>();
                var data = action.ActionData;
                var batch = data as ActionTypes.IBatch;
                var next = Math.Max(0, Next(running, data));
                if (data is ActionTypes.InitType)
                {
                    if (action == Actions.LastOrDefault(a => a.ActionData is ActionTypes.InitType))
                        seconds += InitializationData.DelayAfterInitialization;
                    vector.Add(point(seconds, running));
                }
                else if (batch != null && batch.VusersBatch.VusersCount > 0 && next != running)
                {
                    vector.Add(point(seconds, running));
                    var steps = (Math.Abs(next - running) + batch.VusersBatch.VusersCount - 1) / batch.VusersBatch.VusersCount;
                    seconds += steps * batch.VusersBatch.TimeIntervalSecs;
                    vector.Add(point(seconds, next));
                }
                else if (next != running)
                {
                    vector.Add(point(seconds, running));
                    vector.Add(point(seconds, next));
                }
                else
                {
                    var duration = data as ActionTypes.Duration;
                    if (duration != null)
                        seconds += duration.RunForSeconds;
                    vector.Add(point(seconds, running));
                }
                running = next;
                action.ActionVector = vector;
            }
            return origin;
        }

        private void Changed()
        {
            var last = GetLastAction();
            if (last != null && last.ActionData is ActionTypes.RunUntilComplete)
                SchedulerRunMode.DurationMode = DurationMode.RunUntilComplete;
            else if (last != null && last.ActionData is ActionTypes.RunIndefinitely)
                SchedulerRunMode.DurationMode = DurationMode.RunIndefinitely;
            SynchronizeVusersAmount();
        }

        public IEnumerator<SchedulerAction> GetEnumerator()
        {
            return Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A group's schedule: it first says when the group starts.</summary>
    public partial class GroupScheduler : BaseScheduler
    {
        internal GroupScheduler(LTSchedulerData owner, Group group)
            : base(owner, group.GroupName)
        {
            GroupData = group;
        }

        public Group GroupData { get; private set; }

        internal override int TargetVusers
        {
            get { return GroupData.VusersQuantity; }
        }

        internal override void Reset(SchedulerMode mode)
        {
            base.Reset(mode);
            Actions.Insert(0, new SchedulerAction(new ActionTypes.StartUpAtScenarioBegining()));
            SelectedAction = Actions[0];
        }

        /// <summary>The group waits (directly or through others) for the given group's end.</summary>
        internal bool StartsAfter(GroupScheduler other)
        {
            var seen = new HashSet<GroupScheduler>();
            for (var current = this; current != null && seen.Add(current); current = current.PreviousScheduler)
                if (current.PreviousScheduler == other)
                    return true;
            return false;
        }

        /// <summary>The group's schedule has an end (it does not run until completion or indefinitely).</summary>
        internal bool Ends
        {
            get { return !Actions.Any(a => a.ActionData is ActionTypes.RunUntilComplete || a.ActionData is ActionTypes.RunIndefinitely); }
        }

        private GroupScheduler PreviousScheduler
        {
            get
            {
                var after = Actions.Select(a => a.ActionData).OfType<ActionTypes.StartUpAfterGroup>().FirstOrDefault();
                return after == null || after.PreviousGroup == null ? null : Owner.ActiveManualScheduler.GroupsScheduler[after.PreviousGroup];
            }
        }

        internal override int StartSeconds
        {
            get
            {
                var start = Actions.Select(a => a.ActionData).OfType<ActionTypes.StartUpType>().FirstOrDefault();
                var delay = start as ActionTypes.StartUpAtScenarioWithDelay;
                if (delay != null)
                    return (int)delay.DelayTimeSpan.TotalSeconds;
                var previous = PreviousScheduler;
                return previous != null && !previous.StartsAfter(this) && previous != this ? previous.EndSeconds : 0;
            }
        }
    }

    /// <summary>The kinds of schedule steps.</summary>
    public static partial class ActionTypes
    {
        public partial class VusersBatch
        {
            public VusersBatch(int vusersCount, int timeIntervalSecs)
            {
                VusersCount = vusersCount;
                TimeIntervalSecs = timeIntervalSecs;
            }

            public int VusersCount { get; set; }
            public int TimeIntervalSecs { get; set; }
        }

        internal interface IStartsVusers
        {
            int TotalVusersCount { get; }
        }

        internal interface IStopsVusers
        {
            int TotalVusersCount { get; }
        }

        internal interface IBatch
        {
            VusersBatch VusersBatch { get; }
        }

        public abstract partial class ActionType
        {
            public enum TypeEnum
            {
                StartUpAtScenarioBegining,
                StartUpAtScenarioWithDelay,
                StartUpAfterGroup,
                InitAll,
                RampInitAll,
                RampInitAsPartOfRun,
                ActiveOnStart,
                Run,
                RampUp,
                RunAll,
                RampUpAll,
                Duration,
                RunUntilComplete,
                RunIndefinitely,
                Stop,
                RampDown,
                StopAll,
                RampDownAll,
                // the names the page's choice lists give the steps
                START_UP_AT_SCENARIO_BEGINING = StartUpAtScenarioBegining,
                START_UP_AT_SCENARIO_WITH_DELAY = StartUpAtScenarioWithDelay,
                START_UP_AFTER_GROUP = StartUpAfterGroup,
                INIT_ALL = InitAll,
                RAMP_INIT_ALL = RampInitAll,
                RAMP_INIT_AS_PART_OF_RUN = RampInitAsPartOfRun,
                RAMP_UP = RampUp,
                RUN_ALL = RunAll,
                RAMP_UP_ALL = RampUpAll,
                UNTIL_COMPLETE = RunUntilComplete,
                DurationEx = Duration,
                INDEFINITELY = RunIndefinitely,
                RAMP_DOWN = RampDown,
                STOP_ALL = StopAll,
                RAMP_DOWN_ALL = RampDownAll
            }

            public abstract TypeEnum Type { get; }

            /// <summary>The step's name in the schedule's grid.</summary>
            public abstract string GetName();

            /// <summary>What the step does, in words.</summary>
            public abstract string GetProperty();

            internal ActionType Copy()
            {
                return (ActionType)MemberwiseClone();
            }

            /// <summary>Two halves of the step, or null when it cannot be split.</summary>
            internal virtual ActionType[] Split()
            {
                return null;
            }

            internal static string Time(int seconds)
            {
                var span = TimeSpan.FromSeconds(seconds);
                return span.Days > 0
                    ? string.Format(CultureInfo.InvariantCulture, "{0}d {1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds)
                    : string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
            }
        }

        public abstract partial class StartUpType : ActionType
        {
            public override string GetName()
            {
                return "Start Group";
            }
        }

        public abstract partial class InitType : ActionType
        {
            public override string GetName()
            {
                return "Initialize";
            }
        }

        public partial class StartUpAtScenarioBegining : StartUpType
        {
            public override TypeEnum Type { get { return TypeEnum.StartUpAtScenarioBegining; } }

            public override string GetProperty()
            {
                return "Start immediately after the scenario begins";
            }
        }

        public partial class StartUpAtScenarioWithDelay : StartUpType
        {
            public StartUpAtScenarioWithDelay()
                : this(TimeSpan.Zero)
            {
            }

            public StartUpAtScenarioWithDelay(TimeSpan delayTimeSpan)
            {
                DelayTimeSpan = delayTimeSpan;
            }

            public TimeSpan DelayTimeSpan { get; set; }
            public override TypeEnum Type { get { return TypeEnum.StartUpAtScenarioWithDelay; } }

            public override string GetProperty()
            {
                return "Start " + Time((int)DelayTimeSpan.TotalSeconds) + " (HH:MM:SS) after the scenario begins";
            }
        }

        public partial class StartUpAfterGroup : StartUpType
        {
            public StartUpAfterGroup(Group previousGroup)
            {
                PreviousGroup = previousGroup;
            }

            public Group PreviousGroup { get; set; }
            public override TypeEnum Type { get { return TypeEnum.StartUpAfterGroup; } }

            public override string GetProperty()
            {
                return PreviousGroup == null ? "Start when the previous group finishes" : "Start when group " + PreviousGroup.GroupName + " finishes";
            }
        }

        public partial class InitAll : InitType
        {
            public override TypeEnum Type { get { return TypeEnum.InitAll; } }

            public override string GetProperty()
            {
                return "Initialize all Vusers simultaneously";
            }
        }

        public partial class RampInitAll : InitType, IBatch
        {
            public RampInitAll()
                : this(2, 15)
            {
            }

            public RampInitAll(int vusersCount, int timeIntervalSecs)
            {
                VusersBatch = new VusersBatch(vusersCount, timeIntervalSecs);
            }

            public VusersBatch VusersBatch { get; set; }
            public override TypeEnum Type { get { return TypeEnum.RampInitAll; } }

            public override string GetProperty()
            {
                return string.Format("Initialize {0} Vusers every {1} (HH:MM:SS)", VusersBatch.VusersCount, Time(VusersBatch.TimeIntervalSecs));
            }
        }

        public partial class RampInitAsPartOfRun : InitType
        {
            public override TypeEnum Type { get { return TypeEnum.RampInitAsPartOfRun; } }

            public override string GetProperty()
            {
                return "Initialize each Vuser just before it runs";
            }
        }

        /// <summary>A step that starts or stops a number of Vusers in batches.</summary>
        public abstract partial class RampBatchByAmount : ActionType, IBatch
        {
            protected RampBatchByAmount(int vusersCount, int timeIntervalSecs, int totalVusersCount)
            {
                VusersBatch = new VusersBatch(vusersCount, timeIntervalSecs);
                TotalVusersCount = totalVusersCount;
            }

            public VusersBatch VusersBatch { get; set; }
            public int TotalVusersCount { get; set; }

            internal override ActionType[] Split()
            {
                if (TotalVusersCount < 2)
                    return null;
                var first = (RampBatchByAmount)Copy();
                var second = (RampBatchByAmount)Copy();
                first.VusersBatch = new VusersBatch(VusersBatch.VusersCount, VusersBatch.TimeIntervalSecs);
                second.VusersBatch = new VusersBatch(VusersBatch.VusersCount, VusersBatch.TimeIntervalSecs);
                first.TotalVusersCount = TotalVusersCount / 2;
                second.TotalVusersCount = TotalVusersCount - first.TotalVusersCount;
                return new ActionType[] { first, second };
            }
        }

        public partial class Run : ActionType, IStartsVusers
        {
            public Run()
                : this(10)
            {
            }

            public Run(int totalVusersCount)
            {
                TotalVusersCount = totalVusersCount;
            }

            public int TotalVusersCount { get; set; }
            public override TypeEnum Type { get { return TypeEnum.Run; } }

            public override string GetName()
            {
                return "Start Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Start {0} Vusers simultaneously", TotalVusersCount);
            }

            internal override ActionType[] Split()
            {
                return TotalVusersCount < 2 ? null : new ActionType[] { new Run(TotalVusersCount / 2), new Run(TotalVusersCount - TotalVusersCount / 2) };
            }
        }

        public partial class RampUp : RampBatchByAmount, IStartsVusers
        {
            public RampUp(int vusersCount, int timeIntervalSecs, int totalVusersCount)
                : base(vusersCount, timeIntervalSecs, totalVusersCount)
            {
            }

            public override TypeEnum Type { get { return TypeEnum.RampUp; } }

            public override string GetName()
            {
                return "Start Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Start {0} Vusers: {1} every {2} (HH:MM:SS)", TotalVusersCount, VusersBatch.VusersCount, Time(VusersBatch.TimeIntervalSecs));
            }
        }

        public partial class RunAll : ActionType
        {
            public override TypeEnum Type { get { return TypeEnum.RunAll; } }

            public override string GetName()
            {
                return "Start Vusers";
            }

            public override string GetProperty()
            {
                return "Start all Vusers simultaneously";
            }
        }

        public partial class RampUpAll : ActionType, IBatch
        {
            public RampUpAll()
                : this(2, 15)
            {
            }

            public RampUpAll(int vusersCount, int timeIntervalSecs)
            {
                VusersBatch = new VusersBatch(vusersCount, timeIntervalSecs);
            }

            public VusersBatch VusersBatch { get; set; }
            public override TypeEnum Type { get { return TypeEnum.RampUpAll; } }

            public override string GetName()
            {
                return "Start Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Start all Vusers: {0} every {1} (HH:MM:SS)", VusersBatch.VusersCount, Time(VusersBatch.TimeIntervalSecs));
            }
        }

        public partial class Duration : ActionType
        {
            public Duration(int runForSeconds)
            {
                RunForSeconds = runForSeconds;
            }

            public int RunForSeconds { get; set; }
            public override TypeEnum Type { get { return TypeEnum.Duration; } }

            public override string GetName()
            {
                return "Duration";
            }

            public override string GetProperty()
            {
                return "Run for " + Time(RunForSeconds) + " (HH:MM:SS)";
            }

            internal override ActionType[] Split()
            {
                return RunForSeconds < 2 ? null : new ActionType[] { new Duration(RunForSeconds / 2), new Duration(RunForSeconds - RunForSeconds / 2) };
            }
        }

        public partial class RunUntilComplete : ActionType
        {
            public override TypeEnum Type { get { return TypeEnum.RunUntilComplete; } }

            public override string GetName()
            {
                return "Duration";
            }

            public override string GetProperty()
            {
                return "Run until completion";
            }
        }

        public partial class RunIndefinitely : ActionType
        {
            public override TypeEnum Type { get { return TypeEnum.RunIndefinitely; } }

            public override string GetName()
            {
                return "Duration";
            }

            public override string GetProperty()
            {
                return "Run indefinitely";
            }
        }

        public partial class Stop : ActionType, IStopsVusers
        {
            /// <summary>Stops all the Vusers running where the step is added.</summary>
            public Stop()
                : this(-1)
            {
            }

            public Stop(int totalVusersCount)
            {
                TotalVusersCount = totalVusersCount;
            }

            public int TotalVusersCount { get; set; }
            public override TypeEnum Type { get { return TypeEnum.Stop; } }

            public override string GetName()
            {
                return "Stop Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Stop {0} Vusers simultaneously", Math.Max(0, TotalVusersCount));
            }

            internal override ActionType[] Split()
            {
                return TotalVusersCount < 2 ? null : new ActionType[] { new Stop(TotalVusersCount / 2), new Stop(TotalVusersCount - TotalVusersCount / 2) };
            }
        }

        public partial class RampDown : RampBatchByAmount, IStopsVusers
        {
            public RampDown(int vusersCount, int timeIntervalSecs, int totalVusersCount)
                : base(vusersCount, timeIntervalSecs, totalVusersCount)
            {
            }

            public override TypeEnum Type { get { return TypeEnum.RampDown; } }

            public override string GetName()
            {
                return "Stop Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Stop {0} Vusers: {1} every {2} (HH:MM:SS)", TotalVusersCount, VusersBatch.VusersCount, Time(VusersBatch.TimeIntervalSecs));
            }
        }

        public partial class StopAll : ActionType
        {
            public override TypeEnum Type { get { return TypeEnum.StopAll; } }

            public override string GetName()
            {
                return "Stop Vusers";
            }

            public override string GetProperty()
            {
                return "Stop all Vusers simultaneously";
            }
        }

        public partial class RampDownAll : ActionType, IBatch
        {
            public RampDownAll()
                : this(5, 30)
            {
            }

            public RampDownAll(int vusersCount, int timeIntervalSecs)
            {
                VusersBatch = new VusersBatch(vusersCount, timeIntervalSecs);
            }

            public VusersBatch VusersBatch { get; set; }
            public override TypeEnum Type { get { return TypeEnum.RampDownAll; } }

            public override string GetName()
            {
                return "Stop Vusers";
            }

            public override string GetProperty()
            {
                return string.Format("Stop all Vusers: {0} every {1} (HH:MM:SS)", VusersBatch.VusersCount, Time(VusersBatch.TimeIntervalSecs));
            }
        }
    }
}
