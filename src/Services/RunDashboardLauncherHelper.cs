/*
 * Builds the settings the client dashboard needs to open a run. The constructor refreshes the
 * session's runs, looks the run up by its QC run ID and records its test, topology, controller and
 * project. GetResult then resolves the PC run ID, from the offline-data check for finished runs
 * and from the run cache otherwise. It creates and configures the main presenter and packs
 * everything into a ClientDashboardSettings. When the run is missing or no positive PC run ID is
 * found, no presenter is created and the result carries the error message with Success false.
 */
extern alias GlobalResources;
using System;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.PC.API.Utils;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.Online.PresentationModel.Presenter;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Topology.Model;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.LTEM;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LTOM.Model;

namespace Services
{
    internal class RunDashboardLauncherHelper
    {
        private static ILTLogger _logger = LTLogger.GetLogger(typeof(OnlineGraphsService));

        private readonly IRun _currentRunData;
        private readonly string _controller;
        private readonly string _project;
        private readonly int _qcRunId;
        private Presenter _presenter;
        /// <summary>
        /// Stays -1 until GetResult resolves it; GetPcRunIdInOffline writes it directly through the
        /// out parameter.
        /// </summary>
        private int _myPcRunId = -1;

        /// <summary>
        /// Sent as Message whenever no positive PC run ID was found; the test and topology IDs
        /// below stay -1 when the run, its load test or its topology is missing.
        /// </summary>
        private readonly string _errorMessage = GlobalResources::Resources.JSResource.RunDataNotFound;
        private readonly int _testId = -1;
        private readonly int _topologyId = -1;

        internal RunDashboardLauncherHelper(int qcRunId)
        {
            _qcRunId = qcRunId;
            IRunsPresenter runsPresenter = IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter.GetRunsPresenter();

            runsPresenter.Refresh();
            _currentRunData = runsPresenter.Get(qcRunId);

            if (_currentRunData != null)
            {
                var bl = BLRegistry.Resolve<ILoadTestBL>();
                LoadTest loadTest = bl.Get(_currentRunData.TestId);
                if (loadTest != null && loadTest.Topology != null)
                {
                    _topologyId = loadTest.Topology.ID;
                }

                _controller = _currentRunData.ControllerName;
                _project = AppContext.Current.Project;
                _testId = _currentRunData.TestId;
            }
        }

        internal ClientDashboardSettings GetResult()
        {
            if (_currentRunData != null)
            {
                _myPcRunId = RunStateHelper.IsRunInFinishedState(_currentRunData.StateValue) ? 
                                GetPcRunIdInOffline() : 
                                RunCacheManager.Instance.GetRunContextByQCRunId(_qcRunId).Id;
               
                // Only a positive PC run ID leads to a presenter; -1 from a failed offline check
                // or a non-positive cached ID skips creation, leaving Success and Online false.
                if (_myPcRunId > 0)
                {
                    _presenter = PresenterManager.CreateMainPresenter(_testId, _myPcRunId, _qcRunId, _controller, _project);
                    OnlineServiceHelper.ConfigurePresenter(_presenter, _currentRunData);
                }
            }

            return new ClientDashboardSettings
                {
                    Message = _myPcRunId > 0 ? String.Empty : _errorMessage,
                    PcRunId = _myPcRunId,
                    RunName = _currentRunData != null ? _currentRunData.CleanName : String.Empty,
                    Success = _presenter != null && _currentRunData != null,
                    Online = _presenter != null && !_presenter.IsOffline,
                    TestId = _testId,
                    TopologyId = _topologyId
                };
        }
        
        private int GetPcRunIdInOffline()
        {
            IsOfflineDataExist(_qcRunId, _currentRunData.ControllerName, out _myPcRunId);
            return _myPcRunId;
        }


        /// <summary>
        /// Returns whether offline data exists and, through myPcRunId, the PC run ID the execution
        /// manager reports; an empty controller name yields false with -1, and an exception is
        /// logged by its message and yields false.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint")]
        internal static bool IsOfflineDataExist(int qcRunId, string controllerName, out int myPcRunId)
        {
            bool isOfflineDataExist = false;
            myPcRunId = -1;
            try
            {
                if (!String.IsNullOrEmpty(controllerName))
                {
                    ExecutionManager service = new ExecutionManager();
                    isOfflineDataExist = service.IsOfflineDataExist(qcRunId, controllerName, ref myPcRunId);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
            return isOfflineDataExist;
        }

    }
}
