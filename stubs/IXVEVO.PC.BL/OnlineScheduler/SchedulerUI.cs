// Stand-in for the scheduler library (SchedulerUI): what the online scheduler dialog, its grid and its graph call beside the designer's pages, and a schedule written to XML and read back from it.
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SchedulerUI.SchedulerDataModel;

namespace SchedulerUI
{
    public partial interface ISchedulerUIManager
    {
        void RaiseClassicModeChanged(bool isClassic);
        void OnManualSchedulerTypeChanged(object sender, ManualSchedulerEventArgs e);
        void OnActiveGroupChanged(object sender, ActiveGroupChangedEventArgs e);
    }
}

namespace SchedulerUI.SchedulerDataModel
{
    public partial class SchedulersData
    {
        private readonly LTSchedulerData _owner;

        /// <summary>The goal schedule when a goal drives the test, else null.</summary>
        public ManualScheduler GOSScheduler
        {
            get { return _owner != null && _owner.ActiveManualSchedulerType == ManualSchedulerType.Goals ? ActiveManualScheduler : null; }
        }
    }

    public partial class LTSchedulerData
    {
        /// <summary>The schedule of the active group (null when the schedule is the whole test's).</summary>
        public GroupScheduler ActiveGroupScheduler
        {
            get { return ActiveManualSchedulerType == ManualSchedulerType.Group ? ActiveBaseScheduler as GroupScheduler : null; }
        }

        /// <summary>A group joins the schedule with a default schedule of its own.</summary>
        public void GroupAdded(string groupName, int vusersCount, bool isEnabled)
        {
            if (Groups[groupName] != null)
                return;
            var data = new GroupData { GroupName = groupName, VusersQuantity = vusersCount };
            Groups.Add(data);
            var scheduler = new GroupScheduler(this, data);
            scheduler.Reset(SchedulerMode);
            ActiveManualScheduler.GroupsScheduler.Add(scheduler);
        }

        /// <summary>The schedule as XML: its kind, mode and start, the groups' Vusers and each schedule's steps.</summary>
        public string GetLoadTestXML()
        {
            var root = new XElement("Scheduler",
                new XAttribute("Type", ActiveManualSchedulerType),
                new XAttribute("Mode", SchedulerMode),
                new XAttribute("StartMode", SchedulersData.SchedulersStartMode.Type),
                new XAttribute("StartDelay", SchedulersData.SchedulersStartMode.DelayInterval),
                new XAttribute("InitAllBeforeStart", ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart),
                new XElement("Groups", Groups.Select(g => new XElement("Group", new XAttribute("Name", g.GroupName), new XAttribute("Vusers", g.VusersQuantity)))),
                Schedule(ActiveManualScheduler.GlobalScheduler, null));
            foreach (var scheduler in ActiveManualScheduler.GroupsScheduler)
                root.Add(Schedule(scheduler, scheduler.GroupData.GroupName));
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The schedule becomes the one the XML gives (GetLoadTestXML's form); groups it names that the schedule lacks are added.</summary>
        public void SetLoadTestXML(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return;
            var root = XElement.Parse(xml);
            SetSchedulerMode(Enum<SchedulerMode>(root, "Mode"));
            foreach (var group in root.Elements("Groups").Elements("Group"))
            {
                GroupAdded((string)group.Attribute("Name"), (int)group.Attribute("Vusers"), true);
                Groups.ChangeGroupVusersQuantity((string)group.Attribute("Name"), (int)group.Attribute("Vusers"));
            }
            SetManualSchedulerType(Enum<ManualSchedulerType>(root, "Type"));
            SchedulersData.SchedulersStartMode.Type = Enum<StartModeType>(root, "StartMode");
            SchedulersData.SchedulersStartMode.DelayInterval = (int)root.Attribute("StartDelay");
            ActiveManualScheduler.GroupsScheduler.IsInitAllBeforeStart = (bool)root.Attribute("InitAllBeforeStart");
            foreach (var schedule in root.Elements("Schedule"))
            {
                var groupName = (string)schedule.Attribute("Group");
                var scheduler = groupName == null ? ActiveManualScheduler.GlobalScheduler : ActiveManualScheduler.GroupsScheduler[Groups[groupName]];
                scheduler.SchedulerRunMode.DurationMode = Enum<DurationMode>(schedule, "DurationMode");
                scheduler.InitializationData.DelayAfterInitialization = (int)schedule.Attribute("DelayAfterInit");
                scheduler.Actions.Clear();
                foreach (var action in schedule.Elements("Action"))
                    scheduler.Actions.Add(new SchedulerAction(Action(action)));
                // a schedule read back has its first step chosen
                scheduler.SelectedAction = scheduler.Actions.FirstOrDefault();
            }
            RaiseSchedulerDataChanged(this, new DataChangedEventArgs(this));
        }

        private static T Enum<T>(XElement element, string name)
        {
            return (T)System.Enum.Parse(typeof(T), (string)element.Attribute(name));
        }

        private static XElement Schedule(BaseScheduler scheduler, string groupName)
        {
            return new XElement("Schedule",
                groupName == null ? null : new XAttribute("Group", groupName),
                new XAttribute("DurationMode", scheduler.SchedulerRunMode.DurationMode),
                new XAttribute("DelayAfterInit", scheduler.InitializationData.DelayAfterInitialization),
                scheduler.Actions.Select(a => Action(a.ActionData)));
        }

        private static XElement Action(ActionTypes.ActionType action)
        {
            var element = new XElement("Action", new XAttribute("Type", action.GetType().Name));
            var batch = action as ActionTypes.IBatch;
            if (batch != null)
            {
                element.Add(new XAttribute("Batch", batch.VusersBatch.VusersCount));
                element.Add(new XAttribute("Interval", batch.VusersBatch.TimeIntervalSecs));
            }
            var total = action is ActionTypes.RampBatchByAmount ? ((ActionTypes.RampBatchByAmount)action).TotalVusersCount
                : action is ActionTypes.Run ? ((ActionTypes.Run)action).TotalVusersCount
                : action is ActionTypes.Stop ? ((ActionTypes.Stop)action).TotalVusersCount : (int?)null;
            if (total != null)
                element.Add(new XAttribute("Vusers", total));
            if (action is ActionTypes.Duration)
                element.Add(new XAttribute("Seconds", ((ActionTypes.Duration)action).RunForSeconds));
            if (action is ActionTypes.StartUpAtScenarioWithDelay)
                element.Add(new XAttribute("Seconds", (int)((ActionTypes.StartUpAtScenarioWithDelay)action).DelayTimeSpan.TotalSeconds));
            if (action is ActionTypes.StartUpAfterGroup && ((ActionTypes.StartUpAfterGroup)action).PreviousGroup != null)
                element.Add(new XAttribute("After", ((ActionTypes.StartUpAfterGroup)action).PreviousGroup.GroupName));
            return element;
        }

        private ActionTypes.ActionType Action(XElement element)
        {
            int batch = (int?)element.Attribute("Batch") ?? 0, interval = (int?)element.Attribute("Interval") ?? 0, vusers = (int?)element.Attribute("Vusers") ?? 0, seconds = (int?)element.Attribute("Seconds") ?? 0;
            switch ((string)element.Attribute("Type"))
            {
                case "StartUpAtScenarioBegining": return new ActionTypes.StartUpAtScenarioBegining();
                case "StartUpAtScenarioWithDelay": return new ActionTypes.StartUpAtScenarioWithDelay(TimeSpan.FromSeconds(seconds));
                case "StartUpAfterGroup": return new ActionTypes.StartUpAfterGroup(Groups[(string)element.Attribute("After") ?? ""]);
                case "InitAll": return new ActionTypes.InitAll();
                case "RampInitAll": return new ActionTypes.RampInitAll(batch, interval);
                case "RampInitAsPartOfRun": return new ActionTypes.RampInitAsPartOfRun();
                case "Run": return new ActionTypes.Run(vusers);
                case "RampUp": return new ActionTypes.RampUp(batch, interval, vusers);
                case "RunAll": return new ActionTypes.RunAll();
                case "RampUpAll": return new ActionTypes.RampUpAll(batch, interval);
                case "Duration": return new ActionTypes.Duration(seconds);
                case "RunUntilComplete": return new ActionTypes.RunUntilComplete();
                case "RunIndefinitely": return new ActionTypes.RunIndefinitely();
                case "Stop": return new ActionTypes.Stop(vusers);
                case "RampDown": return new ActionTypes.RampDown(batch, interval, vusers);
                case "StopAll": return new ActionTypes.StopAll();
                case "RampDownAll": return new ActionTypes.RampDownAll(batch, interval);
                default: throw new XmlException("Unknown schedule step " + (string)element.Attribute("Type"));
            }
        }
    }

    public static partial class ActionTypes
    {
        public partial class RampUp
        {
            /// <summary>Start 10 Vusers, 2 every 15 seconds.</summary>
            public RampUp()
                : this(2, 15, 10)
            {
            }
        }
    }
}

namespace IXVEVO.PC.LT.Model
{
    public partial class ODynamicHostRequestObject
    {
    }
}
