using System;
using System.ComponentModel;
using System.Linq;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.DP.BL;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.Trending.Business.ProjectManagment;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
	/// <summary>What the SLA pages ask of runs, tests and the data processors.</summary>
	public static class SLAUtils
	{
		public static IRun GetRun(int runId)
		{
			return BLRegistry.Resolve<IRunBL>().Get(runId);
		}

		public static ITest GetTest(int testId)
		{
			return BLRegistry.Resolve<ITestBL>().Get(testId);
		}

		public static bool IsDataProcessorAvailable()
		{
			return ProjectsManager.HasOperationalDataProcessors();
		}

		/// <summary>The run's SLA recalculation that is waiting or running, or null.</summary>
		public static DPTaskProperties GetExecutingSLATaskByQCRunId(int runId)
		{
			return ServiceRegistry.Container.Resolve<IDataProcessorData>().GetTasks(runId)
				.LastOrDefault(t => t.DpOperation == Operation.SLA && IsTaskInProgress(t));
		}

		public static DPTaskProperties GetSLATask(int taskId)
		{
			return ServiceRegistry.Container.Resolve<IDataProcessorData>().GetTask(taskId);
		}

		public static bool IsTaskInProgress(DPTaskProperties task)
		{
			return task != null && (task.ProgerssStatus == OperationStatus.Pending || task.ProgerssStatus == OperationStatus.InProgress);
		}

		/// <summary>A task in the given publish state and progress, for trying the progress display without a data processor.</summary>
		public static DPTaskProperties Mock_GetSLACalcDPTask(string state, int totalProgress, int stepProgress)
		{
			return new DPTaskProperties
			{
				DpOperation = Operation.SLA,
				ProgerssStatus = totalProgress < 100 ? OperationStatus.InProgress : OperationStatus.Completed,
				ProgressSubStatus = totalProgress < 100 ? OperationStep.CALCULATE : OperationStep.DONE,
				SlaPublishState = state,
				SlaTotalProgress = totalProgress,
				SlaStepProgress = stepProgress
			};
		}

		/// <summary>The measurement of an SLA result, by name or by description (case ignored).</summary>
		public static SlaMeasurement ResolveMeasurementType(string measurementType)
		{
			foreach (SlaMeasurement measurement in Enum.GetValues(typeof(SlaMeasurement)))
			{
				var field = typeof(SlaMeasurement).GetField(measurement.ToString());
				var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
				if (string.Equals(measurement.ToString(), measurementType, StringComparison.OrdinalIgnoreCase)
					|| (description != null && string.Equals(description.Description, measurementType, StringComparison.OrdinalIgnoreCase)))
					return measurement;
			}
			throw new ArgumentException(string.Format("Unknown SLA measurement: {0}", measurementType));
		}
	}
}
