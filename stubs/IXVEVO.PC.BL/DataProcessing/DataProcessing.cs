// Stand-in for the server's data-processing queue: tasks kept in memory, seeded from Seed/dataprocessing.json.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.LT.Model
{
    public enum OperationStatus
    {
        Pending,
        InProgress,
        Completed,
        Failed,
        Canceled
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class DPTaskRecord
    {
        public int Id { get; set; }
        public DateTime InsertTime { get; set; }
        public string OperationType { get; set; }
        public string Project { get; set; }
        public int RunId { get; set; }
        public string UserName { get; set; }
        public OperationStatus Status { get; set; }
    }

    public partial class DataProcessingSeed
    {
        public bool HasOperationalDataProcessors = true;
        public List<DPTaskRecord> Tasks = new List<DPTaskRecord>();
    }

    public static partial class DPQueueData
    {
        public static DataProcessingSeed Data
        {
            get { return StandInData.Get<DataProcessingSeed>("dataprocessing"); }
        }

        /// <summary>Queues a task for the current project and user.</summary>
        public static DPTaskRecord Queue(string operationType, int runId)
        {
            var context = Security.SSO.AppContext.Current;
            var task = new DPTaskRecord
            {
                Id = StandInData.NewId(),
                InsertTime = DateTime.Now,
                OperationType = operationType,
                Project = context == null ? null : context.Project,
                RunId = runId,
                UserName = context == null ? null : context.UserName,
                Status = OperationStatus.Pending
            };
            lock (StandInData.Sync)
                Data.Tasks.Add(task);
            return task;
        }
    }
}

namespace IXVEVO.PC.DP.BL
{
    public partial interface IDataProcessorData
    {
        /// <summary>Tasks in any of the states: ID, INSERT_TIME, DP_OPERATION_TYPE, QC_PROJECT, QC_RUN_ID, QC_USERNAME, STATUS.</summary>
        DataTable GetTasksInStatusTable(params OperationStatus[] statuses);
    }

    public partial class DataProcessorData : IDataProcessorData
    {
        public DataTable GetTasksInStatusTable(params OperationStatus[] statuses)
        {
            var table = new DataTable("DP_QUEUE");
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("INSERT_TIME", typeof(DateTime));
            table.Columns.Add("DP_OPERATION_TYPE", typeof(string));
            table.Columns.Add("QC_PROJECT", typeof(string));
            table.Columns.Add("QC_RUN_ID", typeof(int));
            table.Columns.Add("QC_USERNAME", typeof(string));
            table.Columns.Add("STATUS", typeof(string));
            lock (StandInData.Sync)
                foreach (var task in DPQueueData.Data.Tasks.Where(t => statuses.Contains(t.Status)).OrderBy(t => t.InsertTime))
                    table.Rows.Add(task.Id, task.InsertTime, task.OperationType, task.Project, task.RunId, task.UserName, task.Status.ToString());
            return table;
        }
    }
}

namespace IXVEVO.PC.LTEM.Utils
{
    public static partial class ServiceRegistry
    {
        public static readonly StandInContainer Container = new StandInContainer();
    }
}

namespace IXVEVO.PC.DataProcessor
{
    public partial class DataProcessorManager
    {
        /// <summary>Cancels the task when it is still pending; a task already running or done is left as it is.</summary>
        public void CancelPendingDPTask(int taskId)
        {
            lock (StandInData.Sync)
            {
                var task = DPQueueData.Data.Tasks.FirstOrDefault(t => t.Id == taskId);
                if (task != null && task.Status == OperationStatus.Pending)
                    task.Status = OperationStatus.Canceled;
            }
        }
    }
}

namespace IXVEVO.PC.Trending.Business.ProjectManagment
{
    public static partial class ProjectsManager
    {
        public static bool HasOperationalDataProcessors()
        {
            lock (StandInData.Sync)
                return DPQueueData.Data.HasOperationalDataProcessors;
        }
    }
}
