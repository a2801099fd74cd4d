/*
 * Exposes a script-callable web service that a browser page uses to edit one load test's design.
 * The service covers choosing the test, its load generator hosts, group assignments, terminal
 * sessions, Docker images and resource limits. Nearly every call reaches the test through
 * selectedLoadTest, which gets it from a Presenter held in the AllPresenters dictionary and caches
 * it in an instance field. Orchestration and project id are cached the same way, so within one
 * service instance the first test id and project seen are the ones used. Load or reload methods
 * are expected to run first so that a presenter exists for the test.
 */
using System;
using System.Web;
using System.Web.Services;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.LT.Design.Presentation.Workload.Impl;
using IXVEVO.PC.LTOM.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Linq;
using IXVEVO.PC.BL.Orchestration;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Locations;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.Web.UI.UserSite.General;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.Api.Common;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.LT.Logger;

namespace Services
{
    /// <summary>
    /// ScriptService lets client script call these methods with JSON, and WebMethod(true) turns
    /// session state on for each method, so Session and the session-backed presenters are
    /// available.
    /// </summary>
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.ScriptService]

    public class TestService : System.Web.Services.WebService
    {

        /// <summary>
        /// One shared logger for the type; most methods wrap their work in Entry/Exit calls on it.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestService));
        /// <summary>
        /// Filled lazily by GetOrchestration; a null result is not cached, so a project without
        /// orchestration is queried again on each call.
        /// </summary>
        IBaseOrchestration _selectedOrchestration = null;
        /// <summary>
        /// -1 marks "not yet resolved"; GetCurrentProjectId replaces it with the current project's
        /// id on first use.
        /// </summary>
        int _projectId = -1;
        /// <summary>
        /// Set on the first selectedLoadTest call and then returned for every later call on this
        /// instance, whatever test id is passed.
        /// </summary>
        DesignLoadTest _selectedLoadTest = null;

        [WebMethod(true)]
        public string LoadTestData(int loadTestID, string pageNameReq, string readOnlyReq, string testVersionReq, string startRunReq)
        {
            // Empty page name defaults to Management.aspx, which also decides whether the extra
            // ActiveTab call below runs.
            string toPageName = string.IsNullOrEmpty(pageNameReq) ? "Management.aspx" : pageNameReq;
            string readOnly = string.IsNullOrEmpty(readOnlyReq) ? string.Empty : readOnlyReq;
            // Convert.ToInt32 throws FormatException on a non-numeric version, and that exception
            // reaches the caller; -1 is passed on when no version is given.
            int testVersion = string.IsNullOrEmpty(testVersionReq) ? -1 : Convert.ToInt32(testVersionReq);
            // TryParse leaves startRun false for null, empty or unparseable input, so the URL
            // always carries StartRun=False in those cases.
            bool startRun; bool.TryParse(startRunReq, out startRun);
            DesignLoadTest selectedLoadTest = null;

            // Dropping the cached presenter first means the next GetPresenter call builds a new
            // Presenter around the freshly loaded test instead of reusing stale state.
            RemovePresenter(loadTestID);

            // Unlike ReloadTestData, this passes true as the third argument to GetDesignLoadTest.
            selectedLoadTest = DesignLoadTestManager.GetDesignLoadTest(loadTestID, testVersion, true);

            if (!toPageName.Equals("Management.aspx"))
            {
                DesignLoadTestManager.GetDesignLoadTest(loadTestID).ActiveTab = "general";
            }


            if (selectedLoadTest != null)
            {
                // Opens the test on the workload tab; read-only is set when the user lacks Edit
                // permission on "Test", while script editing is always flagged as allowed.
                selectedLoadTest.ActiveTab = "workload";
                var iAuthManager = BLRegistry.Resolve<IAuthorizationManager>();
                selectedLoadTest.GroupsData.IsLoggedUserCanEditScript = true;
                selectedLoadTest.IsReadOnly = !iAuthManager.IsAuthorized("Test", PermissionTypes.Edit);
            }




            // readOnly is added to the query string only when the caller supplied it.
            if (!string.IsNullOrEmpty(@readOnly))
            {
                // Example: page "Design.aspx", id 7, readOnly "1", startRun true gives
                // "Design.aspx?testID=7&readOnly=1&StartRun=True", since a bool formats as
                // True/False.
                return string.Format("{0}?testID={1}&readOnly={2}&StartRun={3}", toPageName, loadTestID, @readOnly, startRun);
            }
            // Example: empty page name, id 5, startRun unparseable gives
            // "Management.aspx?testID=5&StartRun=False".
            return string.Format("{0}?testID={1}&StartRun={2}", toPageName, loadTestID, startRun);
        }


        [WebMethod(true)]
        public object CheckTestPermissions()
        {
            var authManager = BLRegistry.Resolve<IAuthorizationManager>();
            var view = authManager.IsAuthorized("Test", PermissionTypes.View);
            var edit = authManager.IsAuthorized("Test", PermissionTypes.Edit);
            var execute = authManager.IsAuthorized("Test", PermissionTypes.Execute);

            // Returned as an anonymous object serialized to JSON; CanIncrease reflects the Execute
            // permission, not a separate right.
            return new
            {
                CanView = view,
                CanEdit = edit,
                CanIncrease = execute
            };
        }


        [WebMethod(true)]
        public object LoadTestDataPcx(int testId, int version)
        {
            DesignLoadTest selectedLoadTest = null;

            // Same reset-then-load sequence as LoadTestData, but it returns data instead of a URL.
            RemovePresenter(testId);

            version = (version == -1) ? -1 : version;

            // -1 is passed through as the version when the client has no specific version.
            selectedLoadTest = DesignLoadTestManager.GetDesignLoadTest(testId, version, true);

            if (selectedLoadTest != null)
            {
                selectedLoadTest.ActiveTab = "workload";
                var iAuthManager = BLRegistry.Resolve<IAuthorizationManager>();
                selectedLoadTest.GroupsData.IsLoggedUserCanEditScript = true;
                selectedLoadTest.IsReadOnly = !iAuthManager.IsAuthorized("Test", PermissionTypes.Edit);

                // Only the id and name go back to the client; the test itself stays on the server.
                return new
                {
                    TestID = testId,
                    TestName = selectedLoadTest.LT.Name
                };
            }

            // A test that cannot be loaded yields null, which the client receives as a null
            // result.
            return null;
        }

        [WebMethod(true)]
        public bool HasDockerLg(int testId)
        {
            _logger.Entry("HasDockerLg");
            // True when the test has at least one Docker host; goes through the cached test, so
            // the testId only matters on the first lookup for this instance.
            bool hasDockerHost = selectedLoadTest(testId).GetDockerHosts().Any();
            _logger.Exit("HasDockerLg");
            return hasDockerHost;
        }

        [WebMethod(true)]
        public string ReloadTestData(int loadTestID, string pageNameReq, string readOnlyReq, string testVersionReq, string startRunReq)
        {
            string toPageName = string.IsNullOrEmpty(pageNameReq) ? "Management.aspx" : pageNameReq;
            string readOnly = string.IsNullOrEmpty(readOnlyReq) ? string.Empty : readOnlyReq;
            int testVersion = string.IsNullOrEmpty(testVersionReq) ? -1 : Convert.ToInt32(testVersionReq);
            bool startRun; bool.TryParse(startRunReq, out startRun);
            // Reloads without removing the presenter and passes false as the third argument; the
            // query-string building below matches LoadTestData.
            DesignLoadTest selectedLoadTest = DesignLoadTestManager.GetDesignLoadTest(loadTestID, testVersion, false);

            if (selectedLoadTest != null)
            {
                selectedLoadTest.ActiveTab = "workload";
                var iAuthManager = BLRegistry.Resolve<IAuthorizationManager>();
                selectedLoadTest.GroupsData.IsLoggedUserCanEditScript = true;
                selectedLoadTest.IsReadOnly = !iAuthManager.IsAuthorized("Test", PermissionTypes.Edit);
            }

            if (!string.IsNullOrEmpty(@readOnly))
            {
                return string.Format("{0}?testID={1}&readOnly={2}&StartRun={3}", toPageName, loadTestID, @readOnly, startRun);
            }
            return string.Format("{0}?testID={1}&StartRun={2}", toPageName, loadTestID, startRun);
        }

        [WebMethod(true)]
        public void AssignLgsToGroups(string GroupsNames, string SelectedHosts, string testId)
        {
            // Both inputs are JSON arrays of objects: groups need a "Name" property, hosts need
            // "recid" (numeric id) and "Type".
            List<JObject> GroupsNamesList = JsonConvert.DeserializeObject<List<JObject>>(GroupsNames);
            List<JObject> SelectedHostsList = JsonConvert.DeserializeObject<List<JObject>>(SelectedHosts);
            foreach (JObject jGroup in GroupsNamesList)
            {
                string groupName = jGroup.GetValue("Name").ToString();
                // testId arrives as a string and is converted once per group; a non-numeric value
                // throws before any host is assigned.
                AssignLgsToGroup(groupName, SelectedHostsList, Convert.ToInt32(testId));
            }
        }

        [WebMethod(true)]
        public void PerformLGAssignemmentChange(int testId, string changes)
        {
            _logger.Entry("PerformLGAssignemmentChange");
            try
            {
                DesignLoadTest desLt = selectedLoadTest(testId);
                // Group-to-host edits apply only in GroupAssignment mode, so the test is switched
                // to it first and the toolbar is told to show that mode.
                if (HostDistributionModes.GroupAssignment != desLt.LT.HostDistributionMode)
                {
                    desLt.LT.HostDistributionMode = HostDistributionModes.GroupAssignment;
                }
                GetPresenter(testId).GetToolbarPresenter().UpdateDistributionMode(HostDistributionModes.GroupAssignment);
                Dictionary<string, string[]> dictChanges = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(changes);
                foreach (string gName in dictChanges.Keys)
                {
                    // Each group is handled in its own try block, so a failure on one group is
                    // logged and the remaining groups are still processed.
                    SetLGToGroupAssignemnet(dictChanges[gName], gName, testId);
                }
            }
            catch (Exception exc)
            {
                // Any error (bad JSON, missing presenter) is logged and swallowed; the client sees
                // the call succeed.
                _logger.Error("Unable to perform change of LGs assignemnt. Reason:" + exc.Message, exc);
            }
            _logger.Exit("PerformLGAssignemmentChange");

        }
        private void SetLGToGroupAssignemnet(string[] lgList, string groupName, int testId)
        {
            _logger.Entry("SetLGToGroupAssignemnet");
            try
            {
                DesignLoadTest desLt = selectedLoadTest(testId);
                // GroupsData is cast to GroupDataManagerBase to reach the lookup by name; an
                // object of another type throws InvalidCastException, which the catch logs.
                var grp = ((GroupDataManagerBase)desLt.GroupsData).getGroupDataByName(groupName);
                // The group's hosts are cleared before the new list is added, so this replaces the
                // assignment rather than merging with it.
                desLt.GroupsData.RemoveHostsFromGroup(grp);
                foreach (string host in lgList)
                {
                    // Hosts are found by name here, unlike the add and remove paths, which look up
                    // by numeric id and type.
                    var hb = desLt.HostManager.GetHost(host);
                    desLt.GroupsData.AddHostToGroup(grp, hb);
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Unable to set LGs assignemnt. Reason:" + exc.Message, exc);
            }

            _logger.Exit("SetLGToGroupAssignemnet");
        }

        [WebMethod(true)]
        public void RemoveLgsFromGroups(string GroupsNames, string SelectedHosts, string testId)
        {
            List<JObject> GroupsNamesList = JsonConvert.DeserializeObject<List<JObject>>(GroupsNames);
            List<JObject> SelectedHostsList = JsonConvert.DeserializeObject<List<JObject>>(SelectedHosts);

            foreach (JObject jGroup in GroupsNamesList)
            {
                string groupName = jGroup.GetValue("Name").ToString();
                // Mirrors AssignLgsToGroups, but removes the selected hosts from each named group.
                RemoveLgsFromGroup(groupName, SelectedHostsList, Convert.ToInt32(testId));

            }
        }

        private void RemoveLgsFromGroup(string GroupName, List<JObject> hostsList, int testId)
        {
            _logger.Entry("RemoveLgsFromGroup");

            DesignLoadTest desLt = selectedLoadTest(testId);
            Group selectedGroup = ((GroupDataManagerBase)desLt.GroupsData).getGroupDataByName(GroupName);

            // Declared outside the loop and reassigned for each JSON entry according to its Type.
            HostBase host = null;
            foreach (JObject jHost in hostsList)
            {
                var hostId = Convert.ToInt32(jHost.GetValue("recid").ToString());
                var hostType = jHost.GetValue("Type").ToString();
                // Type is compared case-sensitively against "AutoMatch", "Specific" and "Docker";
                // each picks the matching HostType for the id lookup.
                if (hostType == "AutoMatch")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.AutoMatch);
                }

                if (hostType == "Specific")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.Specific);
                }

                if (hostType == "Docker")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.Docker);
                }
                // Unlike SetLGToGroupAssignemnet, this method has no try/catch, so lookup or
                // removal errors reach the web caller.
                desLt.GroupsData.RemoveHostFromGroup(selectedGroup, host);
            }

            _logger.Exit("RemoveLgsFromGroup");
        }

        [WebMethod(true)]
        public object GetHosts(int testID)
        {
            _logger.Entry("GetHosts");
            object result = null;
            try
            {
                // Actual hosts are initialized on the host manager and then fetched on the test
                // before the lists are read.
                selectedLoadTest(testID).HostManager.InitActualHosts();
                selectedLoadTest(testID).LT.GetActualHosts();
                _logger.Exit("GetHosts");
                // Bundles actual hosts, virtual hosts and project host locations into one JSON
                // object so the page can fill its grids in a single round trip.
                result = new
                {
                    actualHosts = selectedLoadTest(testID).HostManager.ActualHosts.ToList(),
                    virtualHosts = selectedLoadTest(testID).HostManager.VirtualHosts.ToList(),
                    virtualLocations = GetVirtualLocations(testID)
                };
            }
            catch (Exception exc)
            {
                // On any failure the error is logged and null is returned instead of throwing.
                _logger.Error("Failed to get Hosts. Reason:" + exc.Message, exc);
            }
            return result;
        }

        [WebMethod(true)]
        public HostBase GetTestRelatedHostInfo(int testID, string hostName)
        {
            // Looks up by host name; what is returned for an unknown name depends on
            // HostManager.GetHost.
            return selectedLoadTest(testID).HostManager.GetHost(hostName);
        }

        [WebMethod(true)]
        public IList<DockerHost> GetDockerHosts(int testID)
        {
            // ToList copies the sequence into a list so the serializer gets a concrete IList.
            return selectedLoadTest(testID).HostManager.DockerHosts.ToList();
        }

        [WebMethod(true)]
        public IList<VirtualHost> GetVirtualHosts(int testID)
        {
            return selectedLoadTest(testID).HostManager.VirtualHosts.ToList();
        }

        [WebMethod(true)]
        public IList<ILocation> GetVirtualLocations(int testID)
        {
            // Project host locations stand in for "virtual locations"; GetHosts reuses this for
            // its virtualLocations field.
            return selectedLoadTest(testID).HostManager.ProjectHostLocations.ToList();
        }

        [WebMethod(true)]
        public void AddVirtualHosts(int testID, int hostNumber)
        {
            // hostNumber is passed straight to the host manager, which decides what count is
            // valid.
            selectedLoadTest(testID).HostManager.AddVirtualHosts(hostNumber);
        }

        [WebMethod(true)]
        public void AddDockerHosts(int testID, int hostNumber)
        {
            selectedLoadTest(testID).HostManager.AddDockerHosts(hostNumber);
        }


        [WebMethod(true)]
        public void RemoveVirtualHosts(int testID, string hostsToRemove)
        {
            // hostsToRemove is a JSON array of host names.
            List<string> lstHosts = JsonConvert.DeserializeObject<List<string>>(hostsToRemove);
            selectedLoadTest(testID).HostManager.RemoveVirtualHosts(lstHosts);
        }

        [WebMethod(true)]
        public void RemoveDockerHosts(int testID, string hostsToRemove)
        {
            List<string> lstHosts = JsonConvert.DeserializeObject<List<string>>(hostsToRemove);
            selectedLoadTest(testID).HostManager.RemoveDockerHosts(lstHosts);
        }

        [WebMethod(true)]
        public void ChangeMachines(int testId, string hostList)
        {
            _logger.Entry("ChangeMachines");
            try
            {
                // hostList is a JSON object whose values are host objects; the keys are ignored
                // and only the values are processed, in dictionary order.
                Dictionary<string, JObject> SelectedHosts = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(hostList);
                foreach (JObject jHost in SelectedHosts.Values)
                {
                    ChangeHost(jHost, testId);
                }
                _logger.Exit("ChangeMachines");
            }
            catch (Exception exc)
            {
                // Any exception stops the loop at the failing host and is logged; hosts already
                // changed keep their changes.
                _logger.Error("Failed to enable Terminal Service. Reason:" + exc.Message, exc);
            }
        }

        private void ChangeHost(JObject jHost, int testId)
        {
            _logger.Entry("ChangeHost");
            try
            {
                // Null means no terminal service was sent, which later clears the host's terminal
                // session.
                JObject jTerminalService = null;
                bool bUseRDP = false;
                DesignLoadTest desLt = selectedLoadTest(testId);
                // "-1" is the sentinel for "no location", checked in SetHostProperties.
                string hostLocation = "-1";
                List<string> hostProperties = new List<string>();
                string hostName = jHost.GetValue("name").ToString();
                string hostType = jHost.GetValue("type").ToString();
                if (jHost["terminalService"] != null)
                {
                    // terminalService is turned back into text and parsed again into a standalone
                    // JObject for SetTerminalService.
                    jTerminalService = JsonConvert.DeserializeObject<JObject>(jHost.GetValue("terminalService").ToString());
                }
                if (jHost["bUseRDP"] != null)
                {
                    // A cast from the JSON token; a non-boolean value throws and the whole host
                    // change is logged and skipped.
                    bUseRDP = (bool)jHost.GetValue("bUseRDP");
                }
                HostBase host = desLt.HostManager.GetHost(hostName);
                // Changing a host switches the test to GroupAssignment mode, just as
                // PerformLGAssignemmentChange does.
                if (desLt.LT.HostDistributionMode != HostDistributionModes.GroupAssignment)
                {
                    desLt.LT.HostDistributionMode = HostDistributionModes.GroupAssignment;
                }
                // Properties and location are rewritten only for hosts whose type is the lowercase
                // "automatch"; other types keep their demand properties.
                if (hostType == "automatch")
                {
                    JToken jHostProperties;
                    if (jHost.TryGetValue("properties", out jHostProperties))
                    {
                        hostProperties = JsonConvert.DeserializeObject<List<string>>(jHostProperties.ToString());
                    }
                    JToken jsonHostLocation;
                    int intLocationID = 0;
                    // A location is taken only if it parses as an integer: "12" is stored as "12",
                    // while "abc" leaves "-1" and no location is added.
                    if (jHost.TryGetValue("location", out jsonHostLocation) && Int32.TryParse(jsonHostLocation.ToString(), out intLocationID))
                    {
                        hostLocation = jsonHostLocation.ToString();
                    }
                    SetHostProperties(hostProperties, hostLocation, host);
                }

                // Terminal service and RDP settings are applied to every host type, then
                // ApplyChanges commits the edits made to the host object.
                SetTerminalService(jTerminalService, host);
                SetUseRDP(bUseRDP, host);
                desLt.HostManager.ApplyChanges();

            }
            catch (Exception exc)
            {
                _logger.Error("Failed to change host. Reason:" + exc.Message, exc);
            }
        }

        private void SetUseRDP(bool bUseRDP, HostBase host)
        {
            _logger.Entry("SetUseRDP");
            // Assigned even when bUseRDP was absent from the JSON, so a missing field sets UseRDP
            // to false.
            host.UseRDP = bUseRDP;
        }

        private void SetTerminalService(JObject jTerminalService, HostBase host)
        {
            _logger.Entry("SetTerminalService");
            try
            {
                if (jTerminalService != null)
                {
                    // Existing settings are reused when present, so credential or domain fields
                    // not overwritten below keep their earlier values.
                    TerminalSessionSettings terminalSessionSettings = host.TerminalSession ?? new TerminalSessionSettings();

                    // TerminalServiceNo and VuserMax are required; a missing key or non-numeric
                    // value throws and is logged by the catch, leaving the host's session
                    // unchanged.
                    int sessionCount = Convert.ToInt32(jTerminalService.GetValue("TerminalServiceNo").ToString());
                    int vuserCount = Convert.ToInt32(jTerminalService.GetValue("VuserMax").ToString());
                    JObject jSession = JsonConvert.DeserializeObject<JObject>(jTerminalService.GetValue("Session").ToString());
                    // A Session entry that parses to null means "use the existing session", and no
                    // credentials or colour depth are set in that case.
                    bool useExist = (jSession == null);
                    terminalSessionSettings.VuserLimitPerSession = vuserCount;
                    terminalSessionSettings.SessionCount = sessionCount;
                    terminalSessionSettings.UseExisting = useExist;
                    if (!useExist)
                    {
                        string password = jSession.GetValue("Password").ToString();
                        string userName = jSession.GetValue("UserName").ToString();
                        string domainName = jSession.GetValue("Domain").ToString();
                        string strBitLevel = jSession.GetValue("BitLevel").ToString();
                        int bitLevelDefaultValue = 16;

                        // Credentials are stored only when both user name and password are
                        // non-blank; the password goes through EncryptData before being stored.
                        if (!String.IsNullOrWhiteSpace(password) && !String.IsNullOrWhiteSpace(userName))
                        {
                            terminalSessionSettings.UserName = userName;
                            IXVEVO.PC.Common.Security.Cryptography crypt = new IXVEVO.PC.Common.Security.Cryptography();
                            terminalSessionSettings.Password = crypt.EncryptData(password);
                            // A blank domain leaves any previous DomainName in place.
                            if (!String.IsNullOrWhiteSpace(domainName))
                            {
                                terminalSessionSettings.DomainName = domainName;
                            }
                        }
                        // Colour depth defaults to 16 when BitLevel is blank.
                        if (String.IsNullOrWhiteSpace(strBitLevel))
                        {
                            terminalSessionSettings.CollorDepth = bitLevelDefaultValue;
                        }
                        else
                        {
                            Int32.TryParse(strBitLevel, out bitLevelDefaultValue);
                            // TryParse writes 0 on failure, so out-of-range or bad input falls
                            // back to 16: "24" gives 24, "64" gives 16, "abc" gives 16.
                            terminalSessionSettings.CollorDepth = (bitLevelDefaultValue > 0 && bitLevelDefaultValue <= 32) ? bitLevelDefaultValue : 16;
                        }
                    }
                    host.TerminalSession = terminalSessionSettings;
                }
                else
                {
                    // No terminal service object means terminal sessions are turned off for this
                    // host.
                    host.TerminalSession = null;
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Failed to set Terminal service. Reason:" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Replaces the host's demand properties: all are cleared, each property string is added
        /// under HOST_PROP1, and the location under HOST_LOCATION_ID unless it is the "-1"
        /// sentinel.
        /// </summary>
        private static void SetHostProperties(List<string> hostProperties, string hostLocation, HostBase host)
        {
            // Clearing first means an empty or null list removes every property the host had.
            host.Demand.HostProperties.Properties.Clear();

            if (hostProperties != null)
            {
                foreach (string prop in hostProperties)
                {
                    host.Demand.HostProperties.Add("HOST_PROP1", prop);
                }
            }
            if (hostLocation != "-1")
            {
                host.Demand.HostProperties.Add("HOST_LOCATION_ID", hostLocation);
            }
        }

        /// <summary>
        /// Dictionary-based form of SetTerminalService: the caller decides UseExisting through
        /// currentSession, and missing dictionary keys throw KeyNotFoundException because nothing
        /// here catches.
        /// </summary>
        private static void SetTerminalSession(Dictionary<string, string> terminalServiceObject, Dictionary<string, string> sessionObject, bool isTSEnabled, bool currentSession, HostBase host, string hostID)
        {

            if (isTSEnabled)
            {
                TerminalSessionSettings terminalSessionSettings = host.TerminalSession;

                if (terminalSessionSettings == null)
                {
                    terminalSessionSettings = new TerminalSessionSettings();
                }

                // Unlike SetTerminalService, bad counts do not throw: TryParse leaves 0 in
                // sessionCount and vuserCount.
                int sessionCount; Int32.TryParse(terminalServiceObject["TerminalServiceNo"], out sessionCount);

                terminalSessionSettings.SessionCount = sessionCount;
                int vuserCount; Int32.TryParse(terminalServiceObject["VuserMax"], out vuserCount);

                terminalSessionSettings.VuserLimitPerSession = vuserCount;
                terminalSessionSettings.UseExisting = currentSession;

                if (!currentSession)
                {
                    // Same rule as SetTerminalService: credentials only when both user name and
                    // password are non-blank, and the password is encrypted before storing.
                    if (!String.IsNullOrWhiteSpace(sessionObject["Password"]) && !String.IsNullOrWhiteSpace(sessionObject["UserName"]))
                    {
                        terminalSessionSettings.UserName = sessionObject["UserName"];
                        IXVEVO.PC.Common.Security.Cryptography crypt = new IXVEVO.PC.Common.Security.Cryptography();
                        terminalSessionSettings.Password = crypt.EncryptData(sessionObject["Password"]);
                        if (!String.IsNullOrWhiteSpace(sessionObject["Domain"]))
                        {
                            terminalSessionSettings.DomainName = sessionObject["Domain"];
                        }
                    }
                    if (String.IsNullOrWhiteSpace(sessionObject["BitLevel"]))
                    {
                        terminalSessionSettings.CollorDepth = 16;
                    }
                    else
                    {
                        int bitLevel;
                        Int32.TryParse(sessionObject["BitLevel"], out bitLevel);
                        // Same range rule: 1 to 32 kept as is, anything else becomes 16.
                        terminalSessionSettings.CollorDepth = (bitLevel > 0 && bitLevel <= 32) ? bitLevel : 16;
                    }

                }
                host.TerminalSession = terminalSessionSettings;
            }
            else
            {
                host.TerminalSession = null;
            }
        }


        [WebMethod(true)]
        public ArrayList GetHostsProperties(string testId)
        {
            // Returns the project-level values stored under HOST_PROP1; the indexer result depends
            // on that key being present in Properties.
            return selectedLoadTest(Convert.ToInt32(testId)).HostManager.ProjectHostProperties.Properties["HOST_PROP1"];
        }

        /// <summary>
        /// Public but not a web method; AssignLgsToGroups calls it once per group with the parsed
        /// host list.
        /// </summary>
        public void AssignLgsToGroup(string GroupName, List<JObject> SelectedHosts, int testId)
        {
            _logger.Entry("AssignLgsToGroup");
            DesignLoadTest desLt = selectedLoadTest(testId);
            // The group is looked up once per call; every selected host is then added to it.
            Group selectedGroup = ((GroupDataManagerBase)desLt.GroupsData).getGroupDataByName(GroupName);

            HostBase host = null;
            foreach (JObject jHost in SelectedHosts)
            {
                var hostId = Convert.ToInt32(jHost.GetValue("recid").ToString());
                var hostType = jHost.GetValue("Type").ToString();
                // Type selects the HostType used for the id lookup, compared case-sensitively as
                // in RemoveLgsFromGroup.
                if (hostType == "AutoMatch")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.AutoMatch);
                }

                if (hostType == "Specific")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.Specific);
                }

                if (hostType == "Docker")
                {
                    host = desLt.HostManager.GetHost(hostId, HostType.Docker);
                }
                // No try/catch here, so a failed lookup or add reaches the web caller.
                desLt.GroupsData.AddHostToGroup(selectedGroup, host);
            }
            _logger.Exit("AssignLgsToGroup");
        }

        [WebMethod(true)]
        public void SetLimits(int testId, int? selectedMemoryLimit, int? selectedCpuLimit)
        {
            _logger.Entry("SetLimits");
            DesignLoadTest selectedLoadTest = this.selectedLoadTest(testId);
            selectedLoadTest.LT.DynamicCpuLimit = selectedCpuLimit;
            selectedLoadTest.LT.DynamicMemoryLimit = selectedMemoryLimit;
            _logger.Exit("SetLimits");
        }

        [WebMethod(true)]
        public object GetLimits(int testId)
        {
            _logger.Entry("GetLimits");
            int projectID = GetCurrentProjectId();
            IBaseOrchestration selectedOrchestration = GetOrchestration(projectID);
            DesignLoadTest selectedLoadTest = this.selectedLoadTest(testId);
            // Limits are reported only when orchestration exists and both CPU and memory limits
            // are set on it; otherwise the client gets null.
            if (selectedOrchestration == null || !selectedOrchestration.OrcCPULimit.HasValue || !selectedOrchestration.OrcMemoryLimit.HasValue)
            {
                _logger.Debug("No Limits define in PC Admin.");
                return null;
            }
            _logger.Debug(string.Format("Limits values: PC Admin Cpu Limit {0}, PC Admin Memory Limit {1}, LoadTest CPU Limit {2}, LoadTest Memory Limit{3}",
                 selectedOrchestration.OrcCPULimit, selectedOrchestration.OrcMemoryLimit, selectedLoadTest.LT.DynamicCpuLimit, selectedLoadTest.LT.DynamicMemoryLimit));

            _logger.Exit("GetLimits");
            // The test-level limits may still be null in the returned object even when the
            // orchestration limits are present.
            return new
            {
                //Orc_CpuLimit
                orcCpuLimit = selectedOrchestration.OrcCPULimit,
                //Orc_MemoryLimit
                orcMemoryLimit = selectedOrchestration.OrcMemoryLimit,
                //LT_CpuLimit
                ltCpuLimit = selectedLoadTest.LT.DynamicCpuLimit,
                //LT_MemoryLimit
                ltMemoryLimit = selectedLoadTest.LT.DynamicMemoryLimit
            };
        }

        [WebMethod(true)]
        public IList<IDockerImage> GetDockerImages()
        {
            _logger.Entry("GetDockerImages");
            int projectId = GetCurrentProjectId();
            IBaseOrchestration selectedOrchestration = GetOrchestration(projectId);

            if (selectedOrchestration == null)
            {
                _logger.Debug(string.Format("Failed to get Orchestration for project ID: {0}. ", projectId));
                return null;
            }

            IList<IDockerImage> images = null;
            // The system scope is entered first and the user scope inside it; they are disposed in
            // reverse order when the block ends.
            using (new SystemImpersonationScope())
            using (new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
            {
                var dockerImagebl = BLRegistry.Resolve<IDockerImageBL>();
                // One image lookup per image id configured on the orchestration; ToList runs the
                // lookups inside the impersonation scopes instead of deferring them.
                images = selectedOrchestration.OrcImages.Select(imageId => dockerImagebl.GetDockerImage(imageId)).ToList();
            }

            _logger.Exit("GetDockerImages");
            return images;
        }

        [WebMethod(true)]
        public IList<IDockerImage> GetDockerControllerImages()
        {
            _logger.Entry("GetDockerControllerImages");
            int projectId = GetCurrentProjectId();
            IBaseOrchestration selectedOrchestration = GetOrchestration(projectId);

            if (selectedOrchestration == null)
            {
                _logger.Debug(string.Format("Failed to get Orchestration for project ID: {0}. ", projectId));
                return null;
            }

            IList<IDockerImage> images = null;
            using (new SystemImpersonationScope())
            using (new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
            {
                var dockerImagebl = BLRegistry.Resolve<IDockerImageBL>();
                // Same flow as GetDockerImages, but each id is resolved with
                // GetDockerControllerImage.
                images = selectedOrchestration.OrcImages.Select(imageId => dockerImagebl.GetDockerControllerImage(imageId)).ToList();
            }

            _logger.Exit("GetDockerControllerImages");
            return images;
        }


        [WebMethod(true)]
        public IList<IDockerImage> GetDockerLGImages()
        {
            _logger.Entry("GetDockerControllerImages");
            int projectId = GetCurrentProjectId();
            IBaseOrchestration selectedOrchestration = GetOrchestration(projectId);

            if (selectedOrchestration == null)
            {
                _logger.Debug(string.Format("Failed to get Orchestration for project ID: {0}. ", projectId));
                return null;
            }

            IList<IDockerImage> images = null;
            using (new SystemImpersonationScope())
            using (new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
            {
                var dockerImagebl = BLRegistry.Resolve<IDockerImageBL>();
                // Same flow, resolving each id with GetDockerLGImage.
                images = selectedOrchestration.OrcImages.Select(imageId => dockerImagebl.GetDockerLGImage(imageId)).ToList();
            }

            _logger.Exit("GetDockerControllerImages");
            return images;
        }

        [WebMethod(true)]
        public int GetSelectedImage(int testId)
        {
            // Reads the image id stored on the cached test; SaveSelectedImage writes the same
            // property.
            return selectedLoadTest(testId).LT.DockerImageId;
        }

        [WebMethod(true)]
        public void SaveSelectedImage(int selectedImageId, int testId)
        {
            selectedLoadTest(testId).LT.DockerImageId = selectedImageId;
        }

        [WebMethod(true)]
        public bool ShowCollateMessage(int testId)
        {
            _logger.Entry("ShowCollateMessage");
            try
            {
                // The collate prompt is considered only for tests that have Docker load
                // generators; otherwise the answer is false.
                if (HasDockerLg(testId))
                {
                    var personalizationBL = BLRegistry.Resolve<IPersonalizationBL>();
                    // The stored preference is keyed by the current user name plus the
                    // ConfirmCollateSettings key.
                    var persona = personalizationBL.Get(IXVEVO.PC.Security.SSO.AppContext.Current.UserName, PersistentHelper.GenerateKey(PersistencyKeys.ConfirmCollateSettings, IXVEVO.PC.Security.SSO.AppContext.Current.UserName), 152);
                    // No stored preference means the user has not opted out, so the message is
                    // shown.
                    if (persona == null)
                    {
                        _logger.Exit("ShowCollateMessage");
                        return true;
                    }
                    else
                    {
                        bool res;
                        // TryParse leaves res false for unparseable data, so a corrupt preference
                        // hides the message.
                        Boolean.TryParse(persona.Data, out res);
                        _logger.Exit("ShowCollateMessage");
                        return res;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Failed to get Collate message settings for user: " + IXVEVO.PC.Security.SSO.AppContext.Current.UserName + ". Reason:" + exc.Message, exc);
                // On error the method falls back to showing the message.
                return true;
            }
        }

        [WebMethod(true)]
        public bool IsOrchestrationDefinedForProject()
        {
            int projectId = -1;
            try
            {
                projectId = GetCurrentProjectId();
                // Any exception, for example no current project, is logged and treated as "not
                // defined".
                return GetOrchestration(projectId) != null;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Failed to get response for IsOrchestrationDefinedForProject. Project: {0}", projectId), e);
                return false;
            }
        }

        private IBaseOrchestration GetOrchestration(int projectID)
        {
            // Only the first project id matters per instance: once an orchestration is cached,
            // later calls return it even for another projectID.
            if (_selectedOrchestration == null)
            {
                // The orchestration lookup runs inside system and user impersonation scopes, the
                // same pair used for the Docker image lookups.
                using (new SystemImpersonationScope())
                using (new UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
                {
                    IOrchestrationBL orchestrationBL = BLRegistry.Resolve<IOrchestrationBL>();
                    _selectedOrchestration = orchestrationBL.GetOrchestration(projectID);
                }
            }
            return _selectedOrchestration;
        }

        private int GetCurrentProjectId()
        {
            if (_projectId == -1)
            {
                // The current project is resolved once; if GetCurrent returns null, reading ID
                // throws NullReferenceException.
                IProject project = BLRegistry.Resolve<IProjectBL>().GetCurrent();
                _projectId = project.ID;
            }
            return _projectId;
        }

        public Presenter GetPresenter(int testId)
        {
            _logger.Entry("GetPresenter");
            _logger.Debug("testId=" + testId);
            Presenter presenter;

            // Reuses the presenter registered for this test; otherwise builds one around the test
            // from DesignLoadTestManager and registers it so later calls share it.
            if (AllPresenters.ContainsKey(testId))
            {
                presenter = AllPresenters[testId];
            }
            else
            {
                presenter = new Presenter(DesignLoadTestManager.GetDesignLoadTest(testId));
                AddPresenter(testId, presenter);
            }

            _logger.Exit("GetPresenter");
            return presenter;
        }

        public static void AddPresenter(int testId, Presenter presenter)
        {
            _logger.Entry("AddPresenter");
            // Removing before adding replaces an existing entry, because Dictionary.Add throws
            // ArgumentException on a duplicate key.
            if (AllPresenters.ContainsKey(testId))
            {
                AllPresenters.Remove(testId);
            }
            AllPresenters.Add(testId, presenter);
            _logger.Exit("AddPresenter");
        }

        [WebMethod(true)]
        public void AddSelectedNodeToSession(int entityId)
        {
            // HttpSessionState.Add overwrites an existing value, so the session always holds the
            // most recently selected node id.
            this.Session.Add("currentSelectedNodeId", entityId);

        }

        public static void RemovePresenter(int testId)
        {
            _logger.Entry("RemovePresenter");
            // Removing a missing id is a no-op; LoadTestData and LoadTestDataPcx call this so the
            // next GetPresenter builds a new presenter.
            if (AllPresenters.ContainsKey(testId))
            {
                AllPresenters.Remove(testId);
            }
            _logger.Exit("RemovePresenter");
        }
        /// <summary>
        /// All presenter storage goes through TypedSession.DLTPresenters, keyed by test id.
        /// </summary>
        public static Dictionary<int, Presenter> AllPresenters
        {
            get
            {
                return IXVEVO.PC.Web.UI.UserSite.TypedSession.DLTPresenters;
            }
        }

        /// <summary>
        /// The first call fetches the test from that id's presenter (creating the presenter if
        /// needed) and caches it; every later call on this instance returns the cached test, even
        /// for a different id.
        /// </summary>
        public DesignLoadTest selectedLoadTest(int testId)
        {
            if (_selectedLoadTest == null)
            {
                DesignLoadTest test = GetPresenter(testId).GetDesignLoadTest();
                _selectedLoadTest = test;
            }
            return _selectedLoadTest;
        }
    }
}
