/*
 * Provisions a Docker container to serve as the controller of the load test named by the
 * loadTestId query value. InitProvisionSequence requests one container through DockerProvider and
 * polls until it is ready. It then turns the container's details into an ActualHost, registers
 * that host in the lab and saves it as the test's controller. The fields _dockerController,
 * _hostInLab and _addedToLab record how far this got. RoleBack, reached from the error and cancel
 * handlers and the Cancel button, uses them to remove the container, reset the controller and
 * delete the lab host. When the sequence ends, a client script opens the next run dialog, chosen
 * from the run permissions and the number of test instances.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.PC.BL.Orchestration;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using PC.DynamicHostProvision;
using PC.ElasticProvisionHelper;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.UI;
using IEntity = IXVEVO.PC.BL.Api.IEntity;
using IHost = IXVEVO.PC.Web.Model.Api.IHost;
using IProject = IXVEVO.PC.BL.Projects.IProject;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs
{
    public partial class ProvisionDockerCont : Web.Presentation.Common.iPCPersistPage
    {
        private int _loadTestId = -1;

        private DesignLoadTest _loadTestObject;

        private static ILTLogger _logger = LTLogger.GetLogger(typeof(ProvisionDockerCont));
        /// <summary>
        /// Set by IsAbleToRunTest when the run is blocked, to 1 or 2, and passed as the reason
        /// query value to CanNotStartTest.aspx.
        /// </summary>
        private int _reason;

        private const int ITERATION_SLEEP_TIME = 500; // 0.5 sec
        private const int DEFAULT_TIMEOUT = 300;

        public static string HOST_PURPOSE_CONTROLLER = "Controller";
        public static string ELASTIC = "Elastic";
        private const string WINDOWS = "Windows";

        /// <summary>
        /// Set as soon as the container is requested; RoleBack uses a non-null value to decide whether
        /// the container must be removed.
        /// </summary>
        private ActualHost _dockerController { get; set; }
        /// <summary>
        /// Set only after AddToLab returns, so RoleBack deletes the lab host only when registration
        /// completed.
        /// </summary>
        private bool _addedToLab { get; set; }

        /// <summary>
        /// Host returned by the hosts presenter; its Id is what RemoveFromLab deletes.
        /// </summary>
        private IHost _hostInLab { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        private void InitProvisionSequence()
        {
            try
            {
                // Every step runs under impersonation of the given user and project names, and the
                // scope is disposed even when a step throws.
                using (new BL.Authentication.UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
                {
                    // Order matters: the container must exist before it is registered in the lab,
                    // and the lab flag is set before the test's controller is replaced and saved.
                    _dockerController = ProvideElasticController();
                    CheckLTOPAlive(_dockerController);
                    AddToLab(_dockerController);
                    _addedToLab = true;
                    LoadTestObject.LT.Controller = _dockerController;
                    BLRegistry.Resolve<ILoadTestBL>().Update(LoadTestObject.LT);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to complete elastic controller sequence");
                // Failures are logged and rethrown without undoing steps that already completed.
                throw ex;
            }
        }

        private void ProvisionSequenceActivityError(object sender, PC.Activation.Activities.ErrorEventArgs e)
        {
            RoleBack();
        }

        private void ProvisionSequenceActivityCanceled(object sender, EventArgs e)
        {
            RoleBack();
        }

        /// <summary>
        /// Undoes whatever the fields record, under the same impersonation: first the container if
        /// one was requested, then the lab host if registration finished.
        /// DeprovisionElasticController logs its own errors instead of throwing them, so lab
        /// removal still runs afterwards.
        /// </summary>
        private void RoleBack()
        {
            using (new BL.Authentication.UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
            {
                if (_dockerController != null)
                {
                    DeprovisionElasticController();
                }

                if (_addedToLab && _hostInLab != null)
                {
                    RemoveFromLab(_hostInLab);
                }
            }
        }

        private void ProvisionSequenceActivityEnded(object sender, EventArgs e)
        {
            string radOpenScript;
            // Instances are fetched before the permission check. Exactly one instance opens
            // StartRun.aspx for it directly, while zero or several lead to PreStartRun.aspx.
            var loadTestInstanceSets = TypedSession.iPCPresenter.GetTestSetPresenter().GetAllLoadTestInstances(LoadTestObject.LoadTestID);
            if (!IsAbleToRunTest())
            {
                radOpenScript = String.Format("parent.radopen('/loadtest/PCWeb/Dialogs/CanNotStartTest.aspx?reason={0}', 'StartRun', 500, 230);", _reason);
            }
            else if (loadTestInstanceSets.Count == 1)
            {
                var instanceId = loadTestInstanceSets[0].Id;
                // The dialog height is 500 when the top window is shorter than 800 pixels, and 600
                // otherwise.
                radOpenScript = String.Format("parent.radopen('/loadtest/PCWeb/Dialogs/StartRun.aspx?ShowInstance=true&id={0}&loadTestId={1}', 'StartRun', 750, window.top.innerHeight<800?500:600);",
                    instanceId, LoadTestObject.LoadTestID);
            }
            else
            {
                radOpenScript = String.Format("parent.radopen('/loadtest/PcWeb/Dialogs/PreStartRun.aspx?loadTestId={0}', 'StartRun', 750, 500);",
                 LoadTestObject.LoadTestID);
            }

            ScriptManager.RegisterClientScriptBlock(Page, typeof(object), Guid.NewGuid().ToString(), radOpenScript, true);
        }

        private bool IsAbleToRunTest()
        {
            // Controller options come from the external session; a missing General section or
            // PostRunAction key means no enforcement.
            var options = new PC.RTS.BL.ControlerOptions(TypedSession.ExternalSessionID);
            if (!options.Data.ContainsKey("General") || !options.Data["General"].ContainsKey("General:PostRunAction"))
            {
                return true;
            }
            var postRunAction = options.Data["General"]["General:PostRunAction"];

            if (postRunAction == "No Enforcement")
            {
                return true;
            }
            // Collating requires the collate permission (reason 1), and collating and analysing
            // requires the analyse permission (reason 2). Any other value passes.
            if (postRunAction == "Collate results")
            {
                if (!TypedSession.iPCPresenter.GetRunsPresenter().Permissions.IsAllowCollateResults)
                {
                    _reason = 1;
                    return false;
                }
                return true;
            }
            if (postRunAction == "Collate and analyse results" && !TypedSession.iPCPresenter.GetRunsPresenter().Permissions.IsAllowAnalyzeResults)
            {
                _reason = 2;
                return false;
            }
            return true;
        }

        private void AddToLab(ActualHost dockerController)
        {
            try
            {
                var hostPurposes = new List<string>() { "Controller" };

                var pPage = API.Utils.PcApiServiceRegistry.Container.Resolve<Web.Presentation.Api.IPresenter>();
                IHostsPresenter hostsPresenter = pPage.GetHostsPresenter();
                // Registers the container by name as an idle Windows host with the Controller
                // purpose in the test's project.
                _hostInLab = hostsPresenter.Add(dockerController.Name, "Windows  Host", WINDOWS, BL.Hosts.HostState.Idle,
                    hostPurposes, "", "1000", "", "5", false, CurrentProject);
            }
            catch (PCRemoteException exRemote)
            {
                // Remote errors are logged before being rethrown; other exceptions are rethrown
                // without logging here.
                _logger.Error(exRemote.Message);
                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void RemoveFromLab(IHost dockerController)
        {
            try
            {
                // Deletes the lab host by its id through the host business layer.
                var hostIDs = new List<int>() { dockerController.Id };
                BLRegistry.Resolve<IHostBL>().Delete(hostIDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private ActualHost ProvideElasticController()
        {
            _logger.Entry("ProvideElasticController");

            List<DockerDetails> contMachines = new List<DockerDetails>();
            ActualHost dockerController = new ActualHost();
            int timeout, provisionState = default(int);

            try
            {
                // The timeout counts polling passes, not seconds. The request below sends the
                // memory limit as, for example, 4Gi for a limit of 4, and the CPU limit as its
                // plain number; either is null when the test has no limit.
                timeout = 600;

                // provision docker container for controller
                DockerProvider.CreateMachines(1, DockerContImageName,
                    WINDOWS, DynamicHostProvisionConsts.Purpose.Controller, LoadTestObject.LT.DynamicContMemoryLimit.HasValue ? LoadTestObject.LT.DynamicContMemoryLimit + "Gi" : null,
                    LoadTestObject.LT.DynamicContCpuLimit.HasValue ? LoadTestObject.LT.DynamicContCpuLimit.ToString() : null, false, null);
                // Stored before the wait so that, if polling times out or fails, rollback still
                // removes the requested container.
                _dockerController = dockerController;

                // wait for controller to be created
                int iteration = 0;
                do
                {
                    // The state is read before the timeout test, and iteration is compared before
                    // it is incremented. With a timeout of 600, the loop throws on its 602nd pass,
                    // after 601 sleeps of 500 ms (about 300 seconds).
                    DockerProvider.GetMachinesState(ref provisionState);
                    if (iteration++ > timeout)
                    {
                        var ex = new TimeoutException(string.Format(Globalization.ResourceManager.Messages[Globalization.StringKey.MSG_DRARORO_PC_LG_PROVISION_TIMELIMIT_EXPIRE_EX], LoadTestObject.LT.Name));
                        _logger.ErrorEx("provision elastic controller timed out, cannot provide elastic machines", new[] { ex });
                        throw ex;
                    }
                    Thread.Sleep(ITERATION_SLEEP_TIME);

                } while (provisionState != 1);

                // get created controller
                DockerProvider.GetMachinesDetails(DynamicHostProvisionConsts.Purpose.Controller, ref contMachines);
                // Copies the first reported controller machine into the host created above, which
                // is the same object already held in _dockerController.
                ToActualHost(dockerController, contMachines);
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to provision Dynamic Controller. {e.Message}", e);
                throw;
            }

            _logger.Exit("ProvideElasticController");

            return dockerController;
        }


        /// <summary>
        /// Fills the host from the first list entry only, so an empty list throws
        /// ArgumentOutOfRangeException. The demand uses a Selected allocation, unlike the Any
        /// demand that SetControllerToElasticInTest restores.
        /// </summary>
        private static void ToActualHost(ActualHost dockerHost, List<DockerDetails> dockerMachines)
        {
            dockerHost.Name = dockerMachines[0].name;

            dockerHost.Purpose = HostPurpose.Elastic;

            var ELASTIC_CONT = "ElasticCont1";
            dockerHost.Context = ELASTIC_CONT;
            dockerHost.LogicalName = dockerMachines[0].name;
            dockerHost.IsLG = false;
            dockerHost.Platform = HostPlatform.Undefined;
            dockerHost.RealPurpose = HostPurpose.Elastic;
            dockerHost.Demand = new Demand
            {
                ID = 1,
                Name = HOST_PURPOSE_CONTROLLER,
                Purposes = new HostPurposes(new List<string> { "Controller" }),
                AllocationType = HostAllocationType.Selected,
                Context = "",
            };
        }

        /// <summary>
        /// Deprovision elastic controller. 
        /// </summary>
        public void DeprovisionElasticController()
        {
            _logger.Entry("DeprovisionElasticController");
            // Built by the same domain-project-id rule as DockerProvider: domain DEFAULT, project
            // My_Proj and test 12 give default-my-proj-12. Here it only appears in the log
            // message.
            string elastickControllerName = $"{LoadTestObject.LT.Domain}-{LoadTestObject.LT.Project}-{LoadTestObject.LT.ID}".ToLower().Replace("_", "-");

            try
            {
                // DockerProvider is re-resolved on every access, so this check and the
                // RemoveMachines call each go through the helper's InitElasticProvider.
                if (DockerProvider != null)
                {
                    DockerProvider.RemoveMachines();
                }

                // After the container is removed, the test's controller is reset and saved; any
                // exception from either step is logged and not rethrown.
                SetControllerToElasticInTest(LoadTestObject.LT.ID);
            }
            catch (Exception ex)
            {
                _logger.ErrorEx($"Failed to de-provision  elastic controller for {elastickControllerName} error: {ex.Message}", new[] { ex });
            }

            _logger.Exit("DeprovisionElasticController");
        }

        private bool CheckLTOPAlive(ActualHost dockerController)
        {
            Thread.Sleep(30000);
            return true;
        }

        private void SetControllerToElasticInTest(int loadTestID)
        {
            ILoadTestBL loadTestBl = BLRegistry.Resolve<ILoadTestBL>();

            // Replaces the controller with a placeholder host named Elastic with id 0, whose
            // demand allows any controller host.
            LoadTestObject.LT.Controller = new DockerHost()
            {
                Purposes = new HostPurposes(new List<string> { "Controller" }),
                Name = ELASTIC,
                ID = 0,
                Demand = new Demand
                {
                    ID = 1,
                    Name = HOST_PURPOSE_CONTROLLER,
                    Purposes = new HostPurposes(new List<string> { "Controller" }),
                    AllocationType = HostAllocationType.Any,
                    Context = "",
                },
            };

            loadTestBl.Update(LoadTestObject.LT);
        }


        protected void btnRun_Click(object sender, EventArgs e)
        {
        }


        protected DesignLoadTest LoadTestObject
        {
            get
            {
                // Loaded once per page instance and reused by every later access.
                if (_loadTestObject == null)
                {
                    _loadTestObject = DesignLoadTestManager.GetDesignLoadTest(LoadTestID);
                }

                return _loadTestObject;
            }
        }

        private IProject CurrentProject
        {
            // Not cached: each access looks the project up again from the test's domain and
            // project.
            get { return BLRegistry.Resolve<IProjectBL>().Get(LoadTestObject.LT.Domain, LoadTestObject.LT.Project); }
        }


        protected int LoadTestID
        {
            get
            {
                // -1 marks the id as not yet parsed. A missing or non-numeric loadTestId stores 0,
                // so parsing happens at most once.
                if (_loadTestId == -1)
                {
                    int.TryParse(Request.QueryString["loadTestId"], out _loadTestId);
                }

                return _loadTestId;
            }
        }

        IDynamicHostProvision DockerProvider
        {
            get
            {
                // name must be lowcase, space not allowed as well  as "_"
                var CONT_NAME = $"{LoadTestObject.LT.Domain}-{LoadTestObject.LT.Project}-{LoadTestObject.LT.ID}".ToLower().Replace("_", "-");
                // The helper is chosen by the project's orchestrator type name and initialised
                // with the container name built above.
                return ServiceRegistry.Container.Resolve<IElasticProvisionHelper>(CurrentOrchestrator.OrctTypeName).InitElasticProvider(0, CurrentOrchestrator, CONT_NAME);
            }
        }
        private IBaseOrchestration CurrentOrchestrator
        {
            get
            {
                // Looks up the orchestration configured for the current project by its entity id.
                return BLRegistry.Resolve<IOrchestrationBL>().GetOrchestration(((IEntity)CurrentProject).ID);
            }
        }

        private string DockerContImageName
        {
            get
            {
                // Maps the test's configured controller image id to the orchestrator image name
                // passed to CreateMachines.
                return BLRegistry.Resolve<IDockerImageBL>().GetDockerControllerImage(LoadTestObject.LT.DockerContImageId).OrcImgName;
            }
        }
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            // Cancel rolls back whatever the fields record as provisioned or registered.
            RoleBack();
        }
    }
}
